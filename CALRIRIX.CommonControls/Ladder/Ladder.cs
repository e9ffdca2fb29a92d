namespace CALRIRIX.CommonControls.Ladder
{
  public class Ladder
  {
    /// <summary>How a ladder draws its levels.</summary>
    public enum GFX_MODE
    {
      DEPTH_LADDER_GRAPHICS
    }
  }
}
