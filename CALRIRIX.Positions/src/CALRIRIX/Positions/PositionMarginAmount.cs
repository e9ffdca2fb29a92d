/*
 * Shows a small fixed dialog, centred on its parent, with a position's account, deal and margin
 * currency.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.Positions
{
    /// <summary>The margin (deposit) details of a margined position.</summary>
    public class PositionMarginAmount : Form
    {
        public PositionMarginAmount(string account, string dealId, string symbol, string isoCurrency)
        {
            // The symbol appears only in the title; the label fills the window with the other
            // three values on two lines.
            Text = "Margin - " + symbol;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(260, 120);
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = "Account " + account + ", deal " + dealId + "\r\nMargin currency " + isoCurrency
            });
        }
    }
}
