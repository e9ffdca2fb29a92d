using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>A message with an icon and an OK button, shown as a dialog in front of the other windows.</summary>
  public class MessageForm : Form
  {
    public MessageForm(string text, Icon icon)
    {
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterScreen;
      MinimizeBox = MaximizeBox = ShowInTaskbar = false;
      ClientSize = new Size(360, 110);
      var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(275, 78), Name = "okButton" };
      Controls.Add(new PictureBox { Image = icon.ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) });
      Controls.Add(new Label { Text = text, Location = new Point(56, 12), Size = new Size(292, 60), Name = "messageLabel" });
      Controls.Add(ok);
      AcceptButton = ok;
    }

    /// <summary>Brings the dialog in front of the other windows when it is shown.</summary>
    public void SetForegroundWindow()
    {
      TopMost = true;
    }
  }
}
