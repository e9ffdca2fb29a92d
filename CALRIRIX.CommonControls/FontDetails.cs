namespace CALRIRIX.CommonControls
{
  /// <summary>The font sizes a screen offers, from the smallest to the largest.</summary>
  public class FontDetails
  {
    public enum EFontModes
    {
      Normal,
      Medium,
      Large,
      Largest
    }
  }
}
