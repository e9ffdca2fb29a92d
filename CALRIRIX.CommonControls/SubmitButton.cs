namespace CALRIRIX.CommonControls
{
  /// <summary>A GraphicsButton used for dialog actions; its images are drawn rectangular.</summary>
  public class SubmitButton : GraphicsButton
  {
    public enum EButtonStyle
    {
      Rectangular
    }

    public EButtonStyle ButtonStyle { get; set; }
  }
}
