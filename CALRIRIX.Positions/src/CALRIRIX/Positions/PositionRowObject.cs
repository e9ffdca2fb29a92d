/*
 * Wraps a position keeper entry for the grids and keeps each row's level-1 prices current through
 * one price handler shared by all rows. Rows register in a static map keyed by symbol: the
 * constructor adds a row and Dispose removes it. A symbol is subscribed when its first row
 * arrives, and the subscription is dropped with its last row. Each price update replaces the
 * shared price object of every row of that symbol. Prices, P/L and base currency values are
 * computed from that object each time they are read, with NoPrice marking any value that cannot be
 * worked out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.Pricing.Common;
using CALRIRIX.Business.Pricing.L1;

namespace CALRIRIX.Positions
{
    /// <summary>
    /// A row of the positions grids: the position keeper's entry with the latest level-1 price of its
    /// instrument (one shared subscription per symbol), its P/L and its values in the account's base
    /// currency. A missing price or FX rate gives NoPrice.
    /// </summary>
    public class PositionRowObject : IDisposable
    {
        /// <summary>
        /// A marker, not a price: every derived value checks for it with == before any arithmetic
        /// and passes it on, so the grids can tell a missing value from zero.
        /// </summary>
        public static readonly decimal NoPrice = decimal.MaxValue;

        /// <summary>
        /// Rows by symbol, compared without case, so "abc" and "ABC" share one subscription; all
        /// access happens under a lock on this map, which also guards s_prices.
        /// </summary>
        private static readonly Dictionary<string, List<PositionRowObject>> s_rows = new Dictionary<string, List<PositionRowObject>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Created with the first row that has a symbol; its OnPrices callback feeds every row.
        /// </summary>
        private static PriceHandlerL1 s_prices;

        /// <summary>
        /// The latest level-1 data of the symbol, the same object for all of its rows; OnPrices
        /// swaps it, so readers copy it to a local before use.
        /// </summary>
        private PriceDataL1 _prices;

        public PositionRowObject(PositionDefinition pos)
        {
            Position = pos;
            Visible = 1;
            // Registration happens here, so each row must be disposed to release its symbol's
            // subscription.
            Watch(this, true);
        }

        public static bool CanShowAutoRoll(PositionDefinition position)
        {
            // Only OTC instruments with an expiry date have an auto roll value; AutoRoll is empty
            // for all others.
            return position.Instrument is InstrumentDefinitionOTC && position.Instrument.ExpiryDate.HasValue;
        }

        public PositionDefinition Position { get; }
        public InstrumentDefinitionClass Instrument => Position.Instrument;
        public string Symbol => Position.Symbol;
        public string DealID => Position.DealID;
        public string Account => Position.Account;
        public string AccountName => Position.AccountName;
        public string DisplayName => Position.MarketName;
        public string Name => Position.MarketName;
        public string Direction => Position.Direction;
        /// <summary>
        /// Only "+" counts as bought; any other direction is treated as sold.
        /// </summary>
        public bool bDirection => Position.Direction == "+";
        public string BS => bDirection ? "Buy" : "Sell";
        public string StopType => Position.StopType;
        public string Period => Position.Period;
        public string AssetType => Position.AssetType;
        public string Channel => Position.Channel;
        public string Isin => Instrument?.Isin ?? string.Empty;
        public string AutoRoll => CanShowAutoRoll(Position) ? (Position.AutoRoll ? "Yes" : "No") : string.Empty;
        public string ContractExpiryDate => Instrument?.ExpiryDate?.ToString("dd MMM yy") ?? string.Empty;
        public string DisplayKnockoutLevel => string.Empty;
        public string DisplayStrikeLevel => string.Empty;
        public DateTime? Date => Position.Date;
        public bool ShowPricesFromPermissions => true;
        public bool IsMargined => false;
        public bool Flash { get; set; }
        public int Visible { get; set; }
        public decimal OpenPrice => Position.OpenPrice;
        public decimal StopPrice => Position.StopLevel;
        public decimal LimitPrice => Position.LimitLevel;
        /// <summary>
        /// Zero means no stop is set; otherwise the gap is unsigned, so an open price of 100 and a
        /// stop of 95 give 5.
        /// </summary>
        public decimal StopDistance => StopPrice == 0 ? 0 : Math.Abs(OpenPrice - StopPrice);
        public decimal LimitDistance => LimitPrice == 0 ? 0 : Math.Abs(LimitPrice - OpenPrice);
        public decimal Deposit => 0;
        public decimal BaseCurrencyDeposit => 0;
        public Currency OrderCurrency => Position.Currency;
        /// <summary>
        /// Falls back to the order currency, in which case ToBase converts into the same currency.
        /// </summary>
        public Currency BaseCurrency => Position.BaseCurrency ?? Position.Currency;

        /// <summary>Signed: bought positive, sold negative.</summary>
        public virtual decimal Size => bDirection ? Position.OpenSizeDecimal : -Position.OpenSizeDecimal;

        /// <summary>The market's state; for a working order, the order's (pending new, cancel or amend, or open).</summary>
        public MarketStatus MarketStatus
        {
            get
            {
                var order = (Position as WorkingOrderDefinition)?.Order;
                // A working order's own status comes first: "A" maps to pending open, "6" to
                // pending close, "E" to amend sent, and any other code to STATUS_O.
                if (order != null)
                    return order.currentOrderStatus == "A" ? MarketStatus.STATUS_PEND_OPEN : order.currentOrderStatus == "6" ? MarketStatus.STATUS_PEND_CLOSE
                        : order.currentOrderStatus == "E" ? MarketStatus.STATUS_AMENDSEND : MarketStatus.STATUS_O;
                // Without prices the status is Unknown; an Open market is reported as Tradeable,
                // and any other state is passed on unchanged.
                var status = _prices?.MarketStatus ?? MarketStatus.Unknown;
                return status == MarketStatus.Open ? MarketStatus.Tradeable : status;
            }
        }

        /// <summary>The price the position would close at: the bid of a bought position, the ask of a sold one.</summary>
        public decimal CurrentPrice
        {
            get
            {
                var prices = _prices;
                // Copied once so the null check and the read use the same object even if an update
                // swaps it in between. A bought position reads the bid, a sold one the ask.
                double price = prices == null ? double.NaN : bDirection ? prices.BestBid : prices.BestAsk;
                // A NaN price, like a row without prices, gives NoPrice.
                return double.IsNaN(price) ? NoPrice : (decimal)price;
            }
        }

        /// <summary>The previous close, for the day's P/L.</summary>
        protected decimal ClosingPrice
        {
            get
            {
                var prices = _prices;
                // A row without prices or a NaN close gives NoPrice.
                return prices == null || double.IsNaN(prices.ClosingPrice) ? NoPrice : (decimal)prices.ClosingPrice;
            }
        }

        /// <summary>An amount in the order currency converted to the base currency; NoPrice when it cannot be.</summary>
        protected decimal ToBase(decimal amount)
        {
            if (amount == NoPrice)
                return NoPrice;
            // NoPrice passes through unconverted, and a conversion that returns null also gives
            // NoPrice.
            return OrderCurrency.ConvertTo(amount, BaseCurrency) ?? NoPrice;
        }

        public void Dispose()
        {
            // Removes the row; the symbol's subscription is dropped along with its last row.
            Watch(this, false);
        }

        private static void Watch(PositionRowObject row, bool add)
        {
            // Rows without a symbol are never registered and so never get prices.
            if (string.IsNullOrEmpty(row.Symbol))
                return;
            PriceUpdateL1 latest = null;
            lock (s_rows)
            {
                List<PositionRowObject> rows;
                if (!s_rows.TryGetValue(row.Symbol, out rows))
                {
                    // Removing a row whose symbol has no entry does nothing.
                    if (!add)
                        return;
                    s_rows[row.Symbol] = rows = new List<PositionRowObject>();
                }
                if (!add)
                {
                    rows.Remove(row);
                    // Once the last row of a symbol goes, both the map entry and the price
                    // interest are dropped, so a later row subscribes afresh.
                    if (rows.Count == 0)
                    {
                        s_rows.Remove(row.Symbol);
                        s_prices.RemoveInterest(row.Symbol);
                    }
                    return;
                }
                rows.Add(row);
                if (s_prices == null)
                    s_prices = new PriceHandlerL1(new L1PriceUpdateDelegate(OnPrices));
                // The first row of a symbol subscribes and gets the latest snapshot back; later
                // rows copy the first row's prices so they show a price before the next update.
                if (rows.Count == 1)
                    latest = s_prices.AddInterest(row.Symbol, string.Empty);
                else
                    row._prices = rows[0]._prices;
            }
            // The snapshot is applied after the lock is released, through OnPrices, which takes
            // the lock again; a null snapshot leaves the row without prices until the first
            // update.
            if (latest != null)
                OnPrices(new List<PriceUpdateL1> { latest });
        }

        private static void OnPrices(List<PriceUpdateL1> updates)
        {
            // Updates without level-1 data are skipped, as are symbols with no rows; every row of
            // a symbol gets the same data object.
            lock (s_rows)
                foreach (var update in updates.Where(u => u.L1 != null))
                {
                    List<PositionRowObject> rows;
                    if (s_rows.TryGetValue(update.Symbol, out rows))
                        foreach (var row in rows)
                            row._prices = update.L1;
                }
        }
    }

    /// <summary>
    /// Adds the P/L and consideration values of an open position; each is NoPrice when a price or
    /// conversion it needs is missing.
    /// </summary>
    public class OpenPositionRowObject : PositionRowObject
    {
        public OpenPositionRowObject(OpenPositionDefinition pos) : base(pos)
        {
        }

        /// <summary>
        /// Lets subclasses wrap other position definitions.
        /// </summary>
        protected OpenPositionRowObject(PositionDefinition pos) : base(pos)
        {
        }

        /// <summary>
        /// Size is signed, so one formula fits both sides: an open price of 100, a bid of 105 and
        /// 10 bought give 50, while the same open price, an ask of 105 and 10 sold give -50.
        /// </summary>
        public decimal ProfitLoss => CurrentPrice == NoPrice ? NoPrice : (CurrentPrice - OpenPrice) * Size;
        public decimal BaseCurrencyProfitLoss => ToBase(ProfitLoss);
        /// <summary>
        /// Relative to the absolute open value: a P/L of 50 on an open price of 100 and a size of
        /// 10 gives 5. A zero open price or size gives NoPrice instead of dividing by zero.
        /// </summary>
        public decimal ProfitLossPerc => ProfitLoss == NoPrice || OpenPrice == 0 || Size == 0 ? NoPrice : ProfitLoss * 100 / Math.Abs(OpenPrice * Size);
        /// <summary>
        /// Measured from the previous close: a close of 102, a current price of 105 and a size of
        /// 10 give 30.
        /// </summary>
        public decimal DailyProfitLoss => CurrentPrice == NoPrice || ClosingPrice == NoPrice ? NoPrice : (CurrentPrice - ClosingPrice) * Size;
        /// <summary>
        /// Always positive: the open value of the position, whichever its side.
        /// </summary>
        public decimal Consideration => Math.Abs(OpenPrice * Size);
        public decimal BaseCurrencyConsideration => ToBase(Consideration);
    }
}
