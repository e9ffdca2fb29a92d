/*
 * Shows a window onto a larger strip bitmap supplied by the controller, as an opaque,
 * double-buffered panel. Each paint copies the strip into a panel-sized back buffer at the given
 * offset, then blits the clipped region to the screen. Resizing replaces that buffer with a black
 * one. The strip bitmap is also the lock object the controller holds while drawing into it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.Ticker.Internal.Controls
{

  public class AnimationPanel : UserControl
  {
    private Bitmap _fullBitmap;
    private Bitmap _sizedBitmap;
    private Graphics _sizedBitmapGraphics;
    /// <summary>
    /// An offset of exactly (0, 0) equals Point.Empty and is treated as no offset.
    /// </summary>
    private Point _offset = Point.Empty;

    public AnimationPanel()
    {
      InitializeComponent();
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle(ControlStyles.Opaque, true);
      SetStyle(ControlStyles.ResizeRedraw, true);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.Name = "AnimationPanel";
      this.Resize += new System.EventHandler(this.AnimationPanelResize);
      this.ResumeLayout(false);

    }

    public Bitmap FullBitmap
    {
      set { _fullBitmap = value; }
    }

    public Point FullBitmapOffset
    {
      set { _offset = value; }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      try
      {
        // Without a strip, or with an empty offset, the back buffer's previous contents are shown
        // again.
        if (_fullBitmap == null || _offset == Point.Empty)
        {
          base.OnPaint(e);
          e.Graphics.DrawImage(_sizedBitmap, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
          return;
        }

        lock (_fullBitmap)
        {
          // The strip is drawn unscaled, so a negative offset shifts it left or up; areas it no
          // longer covers keep earlier pixels.
          _sizedBitmapGraphics.DrawImageUnscaled(_fullBitmap, _offset);
        }

        e.Graphics.DrawImage(_sizedBitmap, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);

      }
      catch
      {
        // ignore whatever exeption as the operations is done in so many threads it's not practical otherwise
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "_offset")]
    private void AnimationPanelResize(object sender, EventArgs e)
    {
      try
      {
        // A zero size would make the Bitmap constructor throw, so the old buffer is kept.
        if (Width == 0 || Height == 0)
          return;

        if (_sizedBitmap != null)
        {
          _sizedBitmapGraphics.Dispose();
          _sizedBitmapGraphics = null;
          _sizedBitmap.Dispose();
          _sizedBitmap = null;
        }

        _sizedBitmap = new Bitmap(Width, Height);
        _sizedBitmapGraphics = Graphics.FromImage(_sizedBitmap);
        _sizedBitmapGraphics.FillRectangle(new SolidBrush(Color.Black), ClientRectangle);

      }
      catch
      {
        // ignore whatever exeption as the operations is done in so many threads it's not practical otherwise
      }
    }

    public void PaintBlackBackground()
    {
      // Clearing _fullBitmap makes OnPaint fall back to this black buffer until a new strip is
      // assigned.
      _sizedBitmapGraphics.FillRectangle(new SolidBrush(Color.Black), ClientRectangle);
      _fullBitmap = null;
      Refresh();
    }

  }
}
