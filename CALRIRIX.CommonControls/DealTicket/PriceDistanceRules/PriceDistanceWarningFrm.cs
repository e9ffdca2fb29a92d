using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls.DealTicket.PriceDistanceRules
{
  /// <summary>Asks whether a price far from the market is meant: Yes authorises it.</summary>
  public class PriceDistanceWarningFrm : Form
  {
    public Label WarningText = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter };

    public PriceDistanceWarningFrm()
    {
      Text = "Price distance";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MinimizeBox = MaximizeBox = ShowInTaskbar = false;
      ClientSize = new Size(260, 75);
      var yes = new Button { Text = "Yes", DialogResult = DialogResult.Yes, Location = new Point(50, 45) };
      var no = new Button { Text = "No", DialogResult = DialogResult.No, Location = new Point(135, 45) };
      Controls.AddRange(new Control[] { WarningText, yes, no });
      AcceptButton = yes;
      CancelButton = no;
    }
  }
}
