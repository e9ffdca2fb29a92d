using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>
  /// A window that, while dragged, snaps to the edges of its screen's working area and to the edges of
  /// the other open snapable windows when it comes within SnapDistance pixels of them.
  /// </summary>
  public class SnapableForm : Form
  {
    private static readonly List<SnapableForm> s_openForms = new List<SnapableForm>();
    private bool m_snapping;

    public SnapableForm()
    {
      SnapDistance = 10;
    }

    public int SnapDistance { get; set; }

    /// <summary>Handles a window message as the window itself would (a caption drag snaps as it moves).</summary>
    protected void StickyWndProc(ref Message m)
    {
      WndProc(ref m);
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      if (!s_openForms.Contains(this))
        s_openForms.Add(this);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      s_openForms.Remove(this);
      base.OnFormClosed(e);
    }

    protected override void Dispose(bool disposing)
    {
      s_openForms.Remove(this);
      base.Dispose(disposing);
    }

    protected override void OnMove(EventArgs e)
    {
      base.OnMove(e);
      if (m_snapping || WindowState != FormWindowState.Normal || Control.MouseButtons != MouseButtons.Left)
        return;
      Point snapped = SnapLocation(Bounds);
      if (snapped != Location)
      {
        m_snapping = true;
        try { Location = snapped; }
        finally { m_snapping = false; }
      }
    }

    /// <summary>Where a window with these bounds goes: each axis moved to the nearest edge within reach.</summary>
    public Point SnapLocation(Rectangle bounds)
    {
      List<Rectangle> targets = new List<Rectangle>();
      foreach (SnapableForm other in s_openForms)
        if (other != this && other.Visible && other.WindowState == FormWindowState.Normal)
          targets.Add(other.Bounds);

      Rectangle screen = Screen.FromRectangle(bounds).WorkingArea;
      int bestX = SnapDistance + 1, bestY = SnapDistance + 1;
      int x = bounds.X, y = bounds.Y;
      // Inside the screen: left edge to left edge, right edge to right edge.
      Consider(screen.Left - bounds.Left, ref bestX, ref x, bounds.X);
      Consider(screen.Right - bounds.Right, ref bestX, ref x, bounds.X);
      Consider(screen.Top - bounds.Top, ref bestY, ref y, bounds.Y);
      Consider(screen.Bottom - bounds.Bottom, ref bestY, ref y, bounds.Y);
      foreach (Rectangle other in targets)
      {
        bool overlapY = bounds.Bottom >= other.Top - SnapDistance && bounds.Top <= other.Bottom + SnapDistance;
        bool overlapX = bounds.Right >= other.Left - SnapDistance && bounds.Left <= other.Right + SnapDistance;
        if (overlapY)
        {
          // Side by side, and aligned left or right edges.
          Consider(other.Right - bounds.Left, ref bestX, ref x, bounds.X);
          Consider(other.Left - bounds.Right, ref bestX, ref x, bounds.X);
          Consider(other.Left - bounds.Left, ref bestX, ref x, bounds.X);
          Consider(other.Right - bounds.Right, ref bestX, ref x, bounds.X);
        }
        if (overlapX)
        {
          Consider(other.Bottom - bounds.Top, ref bestY, ref y, bounds.Y);
          Consider(other.Top - bounds.Bottom, ref bestY, ref y, bounds.Y);
          Consider(other.Top - bounds.Top, ref bestY, ref y, bounds.Y);
          Consider(other.Bottom - bounds.Bottom, ref bestY, ref y, bounds.Y);
        }
      }
      return new Point(x, y);
    }

    private void Consider(int offset, ref int best, ref int result, int start)
    {
      if (Math.Abs(offset) <= SnapDistance && Math.Abs(offset) < best)
      {
        best = Math.Abs(offset);
        result = start + offset;
      }
    }
  }
}
