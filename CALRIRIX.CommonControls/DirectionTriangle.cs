using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>An up (green) or down (red) triangle for the last move of a value: bright for
  /// TimeHighlighted milliseconds after the move, then faded.</summary>
  public class DirectionTriangle : Control
  {
    private readonly Timer m_Timer = new Timer();
    private decimal? m_Previous;
    private int m_Direction;
    private bool m_Highlighted;

    public DirectionTriangle()
    {
      SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
      m_Timer.Tick += (s, e) => { m_Timer.Stop(); m_Highlighted = false; Invalidate(); };
    }

    public uint TimeFadeOut { get; set; }
    public uint TimeHighlighted { get; set; } = 300;

    public decimal NextValue
    {
      set
      {
        if (m_Previous.HasValue && value != m_Previous.Value)
        {
          m_Direction = value > m_Previous.Value ? 1 : -1;
          m_Highlighted = true;
          m_Timer.Interval = (int)Math.Max(1, TimeHighlighted);
          m_Timer.Stop();
          m_Timer.Start();
          Invalidate();
        }
        m_Previous = value;
      }
    }

    public decimal PreviousValueReset
    {
      set
      {
        m_Previous = value;
        m_Direction = 0;
        Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if (m_Direction == 0)
        return;
      int w = Width - 1, h = Height - 1;
      Point[] points = m_Direction > 0
        ? new[] { new Point(w / 2, 2), new Point(w - 2, h - 3), new Point(2, h - 3) }
        : new[] { new Point(2, 3), new Point(w - 2, 3), new Point(w / 2, h - 2) };
      Color colour = m_Direction > 0 ? Color.LimeGreen : Color.Red;
      using (var brush = new SolidBrush(m_Highlighted ? colour : Color.FromArgb(110, colour)))
        e.Graphics.FillPolygon(brush, points);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        m_Timer.Dispose();
      base.Dispose(disposing);
    }
  }
}
