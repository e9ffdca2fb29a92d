/*
 * Fill colours for the buy and sell sides, plus a neutral green.
 */
using System.Drawing;

namespace CALRIRIX.VisualStyle.PreDefinedColours
{
  public static class L2TradeColours
  {
    public static Color Buy = Color.FromArgb(50, 50, 255);
    public static Color Sell = Color.Red;
    public static Color Neutral = Color.FromArgb(51, 150, 0);
  }
}
