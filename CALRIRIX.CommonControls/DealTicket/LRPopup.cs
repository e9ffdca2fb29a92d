using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls.DealTicket
{
  /// <summary>A small window of explanation (limited risk, stop rules) shown over a ticket without taking the focus.</summary>
  public class LRPopup : Form
  {
    private readonly Label m_text = new Label { Dock = DockStyle.Fill, ForeColor = Color.Black, Padding = new Padding(4) };

    public LRPopup()
    {
      FormBorderStyle = FormBorderStyle.None;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.Manual;
      TopMost = true;
      BackColor = Color.LightYellow;
      Size = new Size(260, 70);
      Controls.Add(m_text);
    }

    protected override bool ShowWithoutActivation => true;

    public void SetPopupText(string text)
    {
      m_text.Text = text;
    }
  }
}
