using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>Lets the user drag a screen's symbol out of its controls (as text) onto other screens.</summary>
  public class DragDropSupport
  {
    private readonly Control m_Owner;
    private readonly string m_Symbol;
    private Point m_Down;

    public DragDropSupport(Control owner, string symbol)
    {
      m_Owner = owner;
      m_Symbol = symbol;
    }

    /// <summary>Makes the control a drag source of the symbol, with its children when asked.</summary>
    public void AddControl(Control control, bool withChildren)
    {
      control.MouseDown += (s, e) => m_Down = e.Location;
      control.MouseMove += (s, e) =>
      {
        if (e.Button == MouseButtons.Left && (System.Math.Abs(e.X - m_Down.X) > SystemInformation.DragSize.Width || System.Math.Abs(e.Y - m_Down.Y) > SystemInformation.DragSize.Height))
          m_Owner.DoDragDrop(m_Symbol, DragDropEffects.Copy);
      };
      if (withChildren)
        foreach (Control child in control.Controls)
          AddControl(child, true);
    }
  }
}
