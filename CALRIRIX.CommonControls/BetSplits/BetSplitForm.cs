using System;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.Positions;

namespace CALRIRIX.CommonControls.BetSplits
{
  /// <summary>Splits a position in two: the size given becomes a new position, the rest stays.</summary>
  public class BetSplitForm : Form
  {
    private readonly PositionDefinition _position;
    private readonly NumericUpDown _size = new NumericUpDown { DecimalPlaces = 2, Location = new Point(90, 12), Width = 100 };

    public BetSplitForm(PositionDefinition position)
    {
      _position = position;
      Text = "Split Position - " + position.MarketName;
      FormBorderStyle = FormBorderStyle.FixedToolWindow;
      ClientSize = new Size(280, 80);
      _size.Maximum = Math.Max(0, position.OpenSizeDecimal - 0.01m);
      _size.Value = Math.Round(position.OpenSizeDecimal / 2, 2);
      var ok = new Button { Text = "Split", Location = new Point(110, 45), DialogResult = DialogResult.OK };
      ok.Click += (s, e) => { if (_size.Value > 0) PositionsController.Instance.SplitPosition(_position, _size.Value); Close(); };
      Controls.Add(new Label { Text = "Split off size", Location = new Point(10, 14), AutoSize = true });
      Controls.Add(_size);
      Controls.Add(ok);
      AcceptButton = ok;
    }
  }
}
