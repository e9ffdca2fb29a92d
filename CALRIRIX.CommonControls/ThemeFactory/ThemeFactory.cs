/*
 * Supplies the grid colours through ITheme: callers get a theme from ThemeFactory.GetTheme and
 * read its properties, each of which returns a fixed Color.
 */
using System.Drawing;

namespace CALRIRIX.CommonControls.ThemeFactory
{
  public enum ThemeType
  {
    Default
  }

  /// <summary>The colours of the grids.</summary>
  public interface ITheme
  {
    Color RowBack { get; }
    Color RowBackAlternating { get; }
    Color RowText { get; }
    Color HeaderBack { get; }
    Color Buy { get; }
    Color Sell { get; }
    Color Zero { get; }
    Color STATUS_COLOR_NEW { get; }
    Color HeaderTextFilterable { get; }
    Color HeaderTextNonFilterable { get; }
    Color HeaderTextPortfolioFilterable { get; }
  }

  public class ThemeFactory
  {
    public ITheme GetTheme(ThemeType type)
    {
      // Returns a new DefaultTheme whatever type is passed, so Default is the only theme it gives,
      // and each call builds a fresh instance.
      return new DefaultTheme();
    }

    /// <summary>
    /// Private, so callers only ever see it through ITheme; its colours are expression-bodied and
    /// built again on every read.
    /// </summary>
    private class DefaultTheme : ITheme
    {
      public Color RowBack => Color.FromArgb(34, 34, 34);
      public Color RowBackAlternating => Color.FromArgb(46, 46, 46);
      public Color RowText => Color.White;
      public Color HeaderBack => Color.FromArgb(64, 64, 64);
      public Color Buy => Color.FromArgb(0, 84, 166);
      public Color Sell => Color.FromArgb(192, 48, 48);
      public Color Zero => Color.FromArgb(90, 90, 90);
      public Color STATUS_COLOR_NEW => Color.FromArgb(120, 110, 20);
      public Color HeaderTextFilterable => Color.Gold;
      public Color HeaderTextNonFilterable => Color.White;
      public Color HeaderTextPortfolioFilterable => Color.Gold;
    }
  }
}
