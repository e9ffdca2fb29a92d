/*
 * Turns one position row into a flat object of string columns for a bound grid. DisplayName gives
 * the column headings, and Browsable(false) hides Position from the grid while keeping it with the
 * row. The constructor needs row.Position to be a PosKeeperEntry, because the cast throws
 * otherwise. It also needs row.Instrument to be an InstrumentDefinitionOTC, because a failed "as"
 * leaves null and reading PeriodPrompt then throws.
 */
using System.ComponentModel;
using CALRIRIX.Business;
using CALRIRIX.Business.Positions.XMLBinding;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;

namespace Positions
{
	public class AutoRollRow
	{
		private string _marketNameColumn;
		private string _promptColumn;
		private string _currencyColumn;
		private string _netSizeColumn;		
		private PositionDefinition _position;
		private string _autoRollColumn;
		
		public AutoRollRow(CALRIRIX.Positions.PositionRowObject row)
		{
            var netSizeDecimal = ((PosKeeperEntry)row.Position).OpenSizeDecimal;

			// A direction of "-" flips the sign, so an open size of 5 is stored in NetSize as
			// "-5".
			if (row.Direction == "-")
				netSizeDecimal = -(netSizeDecimal);

			MarketName = ((PosKeeperEntry)row.Position).MarketName;
			Prompt = (row.Instrument as InstrumentDefinitionOTC).PeriodPrompt;
			Currency = row.Position.Currency.IsoCode;
			NetSize = netSizeDecimal.ToString();
			Position = row.Position;
			AutoRoll = row.AutoRoll;
		}

		[DisplayName("Market Name")]
		public string MarketName
		{
			get { return _marketNameColumn; }
			set { _marketNameColumn = value; }
		}

		public string Prompt
		{
			get { return _promptColumn; }
			set { _promptColumn = value; }
		}

		public string Currency
		{
			get { return _currencyColumn; }
			set { _currencyColumn = value; }
		}

		[DisplayName("Net Size")]
		public string NetSize
		{
			get { return _netSizeColumn; }
			set { _netSizeColumn = value; }
		}

		[Browsable(false)]
		public PositionDefinition Position
		{
			get { return _position; }
			set { _position = value; }
		}

		[DisplayName("Auto Roll")]
		public string AutoRoll
		{
			get { return _autoRollColumn; }
			set { _autoRollColumn = value; }
		}
	}
}
