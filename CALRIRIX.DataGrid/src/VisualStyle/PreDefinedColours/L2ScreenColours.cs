/*
 * Shared grid palette: black background and white text, cream and white data rows, greys for
 * shading and outlines, and orange for the current-cell border.
 */
using System.Drawing;

namespace CALRIRIX.VisualStyle.PreDefinedColours
{
  public static class L2ScreenColours
  {
    public static Color L2Orange = Color.FromArgb(224, 128, 064);

    public static Color L2LightGrey = Color.FromArgb(102, 102, 102);

    public static Color L2DarkGrey = Color.FromArgb(075, 075, 075);

    public static Color L2BackColor = Color.Black;

    public static Color L2ForeColor = Color.White;

    public static Color L2GridRowBackGround1 = Color.FromArgb(254, 249, 206);
    /// <summary>
    /// The cell viewers compare a cell's colour with this one to pick L2LightGrey over L2DarkGrey,
    /// so changing it changes which rows get each shade.
    /// </summary>
    public static Color L2GridRowBackGround2 = Color.White;

    public static Color L2GridSelectionBackColor = Color.LightGray;
    public static Color L2GridSelectionForeColor = Color.Black;

    public static Color L2GridInactiveSelBackColor = Color.LightGray;
    public static Color L2GridInactiveSelForeColor = Color.Black;

    public static Color L2GridLineColor = Color.Black;
    public static Color L2GridOutlineColor = Color.Gray;
  }
}
