/*
 * Background colours, one per order status, held as public static fields that any code can read or
 * reassign. Some related statuses share a hue at different strengths: filled and partially filled
 * are both greens, and new and placing are both yellows.
 */
using System.Drawing;

namespace CALRIRIX.VisualStyle.PreDefinedColours
{
  public static class OrderStatusColours
  {
    public static Color filledColour = Color.FromArgb(128, 255, 128);
    public static Color partiallyFilledColour = Color.FromArgb(192, 255, 192);
    public static Color parkedColour = Color.SandyBrown;
    public static Color replacedColour = Color.LightCyan;
    public static Color expiredColour = Color.FromArgb(192, 128, 255);
    public static Color doneForDayColour = Color.PowderBlue;
    public static Color cancelledColour = Color.FromArgb(255, 192, 128);
    public static Color stoppedColour = Color.Gray;
    public static Color rejectedColour = Color.FromArgb(255, 128, 128);
    public static Color suspendedColour = Color.MistyRose;
    public static Color newColour = Color.FromArgb(255, 255, 128);
    public static Color placingColour = Color.FromArgb(255, 255, 0);
    public static Color removedColour = Color.FromArgb(153, 134, 117);
    public static Color pendingNewColour = Color.NavajoWhite;
  }
}
