using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>
  /// A GraphicsButton that switches Toggle on each click, before the Click handlers run, and draws
  /// Image centred over its button images.
  /// </summary>
  public class ActionButton : GraphicsButton
  {
    private Image m_image;
    private bool m_toggle;

    public Image Image
    {
      get { return m_image; }
      set { m_image = value; Invalidate(); }
    }

    public bool Toggle
    {
      get { return m_toggle; }
      set { m_toggle = value; Invalidate(); }
    }

    protected override void OnClick(EventArgs e)
    {
      Toggle = !m_toggle;
      base.OnClick(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (m_image != null)
        e.Graphics.DrawImage(m_image, (Width - m_image.Width) / 2, (Height - m_image.Height) / 2, m_image.Width, m_image.Height);
    }
  }
}
