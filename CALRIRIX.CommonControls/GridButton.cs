namespace CALRIRIX.CommonControls
{
  /// <summary>The image button of the grid screens' button bars.</summary>
  public class GridButton : GraphicsButton
  {
  }
}
