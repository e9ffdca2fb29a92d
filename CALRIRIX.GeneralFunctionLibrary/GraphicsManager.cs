using System.Collections.Generic;
using System.Drawing;

namespace CALRIRIX.GeneralFunctionLibrary
{
  /// <summary>
  /// Shared cache of GDI objects, so that paint code does not create a pen on every paint.
  /// </summary>
  public class GraphicsManager
  {
    private static readonly GraphicsManager s_instance = new GraphicsManager();
    private readonly Dictionary<KeyValuePair<Color, float>, Pen> m_pens = new Dictionary<KeyValuePair<Color, float>, Pen>();

    public static GraphicsManager Instance
    {
      get { return s_instance; }
    }

    public Pen CreatePen(Color colour, float width)
    {
      lock (m_pens)
      {
        var key = new KeyValuePair<Color, float>(colour, width);
        Pen pen;
        if (!m_pens.TryGetValue(key, out pen))
        {
          pen = new Pen(colour, width);
          m_pens.Add(key, pen);
        }
        return pen;
      }
    }

    /// <summary>A one pixel frame of the given colour round the rectangle (the L2 screens' border).</summary>
    public void DrawL2Border(Graphics g, int x, int y, int width, int height, Color colour)
    {
      g.DrawRectangle(CreatePen(colour, 1), x, y, width, height);
    }

    /// <summary>Fills the rectangle with a gradient from one colour to the other along the angle (degrees).</summary>
    public void RenderBackground(Graphics g, Rectangle bounds, Color from, Color to, float angle, bool gammaCorrection)
    {
      using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, from, to, angle) { GammaCorrection = gammaCorrection })
        g.FillRectangle(brush, bounds);
    }
  }
}
