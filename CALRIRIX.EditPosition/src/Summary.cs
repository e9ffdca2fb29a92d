/*
 * Shows a position summary in three labels. Instrument and Period write their labels directly.
 * Size, opening level and type are kept in fields, and each of their setters rebuilds the details
 * line from all three.
 */
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.EditPosition
{
	/// <summary>The position summary at the top of a ticket: market and period, then size, opening level and unit.</summary>
	public class Summary : UserControl
	{
		private readonly Label _lblInstrument = new Label { Location = new Point(3, 2), Size = new Size(200, 13), AutoEllipsis = true };
		private readonly Label _lblPeriod = new Label { Location = new Point(205, 2), Size = new Size(72, 13), TextAlign = ContentAlignment.TopRight };
		private readonly Label _lblDetails = new Label { Location = new Point(3, 15), Size = new Size(274, 13), AutoEllipsis = true };
		/// <summary>
		/// These are kept apart because the details label holds a composed string, not any single
		/// value.
		/// </summary>
		private string _positionSize, _openedAt, _positionType;

		public Summary()
		{
			Controls.AddRange(new Control[] { _lblInstrument, _lblPeriod, _lblDetails });
		}

		public string Instrument
		{
			get { return _lblInstrument.Text; }
			set { _lblInstrument.Text = value; }
		}

		public string Period
		{
			get { return _lblPeriod.Text; }
			set { _lblPeriod.Text = value; }
		}

		public string PositionSize
		{
			get { return _positionSize; }
			set { _positionSize = value; UpdateDetails(); }
		}

		public string OpenedAt
		{
			get { return _openedAt; }
			set { _openedAt = value; UpdateDetails(); }
		}

		public string PositionType
		{
			get { return _positionType; }
			set { _positionType = value; UpdateDetails(); }
		}

		private void UpdateDetails()
		{
			// Size "5", type "Buy" and opened at "1.2345" give "5 Buy at 1.2345", with "at"
			// translated. An empty opening level gives "5 Buy". Null parts come out as empty text.
			_lblDetails.Text = string.IsNullOrEmpty(_openedAt)
				? _positionSize + " " + _positionType
				: string.Format("{0} {1} {2} {3}", _positionSize, _positionType, Translator.Instance.GetWord("at"), _openedAt);
		}
	}
}
