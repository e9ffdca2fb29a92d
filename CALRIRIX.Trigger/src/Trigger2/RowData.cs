/*
 * Holds the state of one row of the symbol board and turns it into paint decisions. ProcessPrice
 * stores each level-1 update and marks a flash when the last price moves. The colour and text
 * getters read that state per column, and the static comparers sort rows by a single field. The
 * flash stays on until StopFlashing is called, and DateTimeOfLastPriceChange lets the caller
 * decide when to call it. Direction is static, so one setting orders every row.
 */
namespace CALRIRIX.Trigger.Trigger2
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using CALRIRIX.Business;
    using CALRIRIX.Business.Pricing.L1;

    /// <summary>
    /// One symbol of the board: its instrument, its latest level-1 prices, the flash after its last
    /// price changes, and the comparers that order the board in the shared Direction.
    /// </summary>
    internal class RowData
    {
        /// <summary>
        /// Listed in the same order as the column numbers 0 to 6 that GetTextForColumnNumber
        /// handles.
        /// </summary>
        internal enum ESortMode { Symbol, Name, Bid, Ask, Last, Chg, PChg }
        internal enum EDirection { ASC, DESC }

        private static readonly Brush UpBrush = new SolidBrush(Highlighter.colBlue);
        private static readonly Brush DownBrush = new SolidBrush(Highlighter.colRed);
        private static readonly Brush GainBrush = new SolidBrush(Highlighter.colGreen);

        /// <summary>
        /// NaN means no price has been received yet, and such a field shows as empty text.
        /// </summary>
        private double _bid = double.NaN, _ask = double.NaN, _last = double.NaN, _chg = double.NaN, _pChg = double.NaN;
        private bool _flashUp;

        public RowData(string symbol)
        {
            Symbol = symbol;
        }

        internal static int RowHeight => 22;
        internal static int HeaderRowHeight => 22;
        internal static EDirection Direction { get; set; }

        public string Symbol { get; }
        public InstrumentDefinitionClass Instrument { get; set; }
        public bool IsFlashing { get; private set; }
        public DateTime DateTimeOfLastPriceChange { get; private set; }

        public string ToolTipText => Instrument == null ? Symbol
            : Instrument.Symbol + " - " + Instrument.Name + Environment.NewLine + Instrument.Exchange?.DisplayName + " " + Instrument.Type + " " + Instrument.Currency;

        /// <summary>Takes the update's prices; a change of the last price starts a flash (up or down).</summary>
        public void ProcessPrice(PriceUpdateL1 update)
        {
            var l1 = update.L1;
            // The first update never flashes, because the old last price is still NaN. An update
            // with no last trade neither flashes nor keeps the old price: the price is stored as
            // NaN, so the next real price does not flash either. A move from 10 to 10.5 gives an
            // up flash.
            if (!double.IsNaN(_last) && !double.IsNaN(l1.LastTradePrice) && l1.LastTradePrice != _last)
            {
                _flashUp = l1.LastTradePrice > _last;
                IsFlashing = true;
                DateTimeOfLastPriceChange = DateTime.Now;
            }
            _bid = l1.BestBid;
            _ask = l1.BestAsk;
            _last = l1.LastTradePrice;
            _chg = l1.LastPriceNetChangeOnDay;
            _pChg = l1.PercentageNetChange;
        }

        public void StopFlashing()
        {
            IsFlashing = false;
        }

        /// <summary>
        /// The Spacer column keeps a black background even during a flash.
        /// </summary>
        public Brush GetBackColourForColumn(Column column)
            => !IsFlashing || column.Name == "Spacer" ? Brushes.Black : _flashUp ? UpBrush : DownBrush;

        public Brush GetForeColourForColumn(Column column)
        {
            double change = column.Name == "Chg" ? _chg : column.Name == "PChg" ? _pChg : double.NaN;
            // Only Chg and PChg get gain or loss colours, and a flash turns them back to
            // WhiteSmoke. A fall uses the same red as a down flash.
            return IsFlashing || double.IsNaN(change) || change == 0 ? Brushes.WhiteSmoke : change > 0 ? GainBrush : DownBrush;
        }

        /// <summary>The text of the column of that Ordering (TriggerControl.InitColumns).</summary>
        public string GetTextForColumnNumber(int ordering)
        {
            switch (ordering)
            {
                case 0: return Symbol;
                case 1: return Instrument?.Name ?? string.Empty;
                case 2: return FormatPrice(_bid);
                case 3: return FormatPrice(_ask);
                case 4: return FormatPrice(_last);
                case 5: return FormatPrice(_chg);
                // A value of 1.234 shows as 1.23% in the current culture.
                case 6: return double.IsNaN(_pChg) ? string.Empty : _pChg.ToString("0.00", CultureInfo.CurrentCulture) + "%";
                default: return string.Empty;
            }
        }

        private string FormatPrice(double price)
            => double.IsNaN(price) ? string.Empty : Instrument != null ? Instrument.FormatPriceAsString(price) : price.ToString(CultureInfo.CurrentCulture);

        /// <summary>
        /// Negates the comparison for DESC, reversing the ascending order.
        /// </summary>
        private static int Directed(int result) => Direction == EDirection.ASC ? result : -result;

        public static int CompareOnSymbol(RowData a, RowData b) => Directed(string.Compare(a.Symbol, b.Symbol, StringComparison.OrdinalIgnoreCase));
        public static int CompareOnName(RowData a, RowData b) => Directed(string.Compare(a.GetTextForColumnNumber(1), b.GetTextForColumnNumber(1), StringComparison.CurrentCultureIgnoreCase));
        /// <summary>
        /// double.CompareTo puts NaN before every number, so rows without a price come first when
        /// ascending and last when descending.
        /// </summary>
        public static int CompareOnBid(RowData a, RowData b) => Directed(a._bid.CompareTo(b._bid));
        public static int CompareOnAsk(RowData a, RowData b) => Directed(a._ask.CompareTo(b._ask));
        public static int CompareOnLast(RowData a, RowData b) => Directed(a._last.CompareTo(b._last));
        public static int CompareOnChg(RowData a, RowData b) => Directed(a._chg.CompareTo(b._chg));
        public static int CompareOnPChg(RowData a, RowData b) => Directed(a._pChg.CompareTo(b._pChg));
    }
}
