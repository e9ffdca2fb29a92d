/*
 * Holds the row objects that the dictionary grids bind to. PricingRowObject keeps the last bid and
 * ask itself, but reads net change, high, low and volumes live from the latest level 1 update.
 * Each new update moves bid and ask through Move, stamps the time and raises PropertyChanged. The
 * grid calls GetTextColor and GetBackColor for each column to colour the net change and flash
 * moved prices. OTCRowObject adds market, period and type from the definition, and
 * EquitiesRowObject is a fixed record with no prices.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CALRIRIX.Business;
using CALRIRIX.Business.Instruments;
using CALRIRIX.Business.Pricing.L1;

namespace CALRIRIX.DictionaryViewer.Grids
{
    /// <summary>
    /// A row of a pricing grid: the instrument and its latest level 1 prices.
    /// </summary>
    public interface IInstrumentPricingRow
    {
        string Symbol { get; set; }
        string SymbolSfx { get; set; }
        bool IsOTC { get; set; }
        bool IsShare { get; set; }
        double ScaleVal { get; set; }
        FormatString FormatString { get; set; }
        PriceUpdateL1 L1Update { get; set; }
        FlashTimer FlashTimer { get; set; }
        double Bid { get; }
        double Ask { get; }
        double Net { get; }
        double High { get; }
        double Low { get; }
        void Init(SymbolSearchResultElement definition);
        Color GetTextColor(string column);
        Color GetBackColor(string column);
    }

    /// <summary>
    /// Prices of one instrument for the grid. A bid or ask that moved shows green (up) or red
    /// (down) for a second; the net change shows green or red by its sign.
    /// </summary>
    public class PricingRowObject : IInstrumentPricingRow, INotifyPropertyChanged
    {
        private static readonly TimeSpan FlashTime = TimeSpan.FromSeconds(1);
        private PriceUpdateL1 _l1Update;
        /// <summary>
        /// NaN means no price yet; the first real price is stored without a move, so a row does not
        /// flash on its first update.
        /// </summary>
        private double _bid = double.NaN, _ask = double.NaN;
        private int _bidMove, _askMove;
        private DateTime _bidMoved, _askMoved;

        public event PropertyChangedEventHandler PropertyChanged;

        [Browsable(false)] public string Symbol { get; set; }
        [Browsable(false)] public string SymbolSfx { get; set; }
        [Browsable(false)] public bool IsOTC { get; set; }
        [Browsable(false)] public bool IsShare { get; set; }
        [Browsable(false)] public double ScaleVal { get; set; } = 1;
        [Browsable(false)] public FormatString FormatString { get; set; }
        [Browsable(false)] public FlashTimer FlashTimer { get; set; }

        public string Epic => Symbol;
        public string Name { get; private set; }
        public double Bid => _bid;
        public double Ask => _ask;
        /// <summary>
        /// Read live from the current update on every call, and NaN when there is no update or the
        /// update has no L1.
        /// </summary>
        public double Net => Data?.LastPriceNetChangeOnDay ?? double.NaN;
        public double High => Data?.TradeHigh ?? double.NaN;
        public double Low => Data?.TradeLow ?? double.NaN;
        public long BidVol => Data?.BestBidVolume ?? 0;
        public long AskVol => Data?.BestAskVolume ?? 0;
        public string Time { get; private set; } = string.Empty;

        private PriceDataL1 Data => _l1Update?.L1;

        [Browsable(false)]
        public PriceUpdateL1 L1Update
        {
            get { return _l1Update; }
            set
            {
                _l1Update = value;
                // An update with no L1 is stored but changes nothing else and raises no event, so
                // Net, High and Low then read NaN.
                if (value?.L1 == null) return;
                Move(ref _bid, value.L1.BestBid, ref _bidMove, ref _bidMoved);
                Move(ref _ask, value.L1.BestAsk, ref _askMove, ref _askMoved);
                // This is the local clock time of receipt, not a time taken from the update.
                Time = DateTime.Now.ToString("HH:mm:ss");
                // One event, naming Bid, is raised per update, whatever actually changed.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Bid)));
            }
        }

        public virtual void Init(SymbolSearchResultElement definition)
        {
            Name = definition.Name;
        }

        public Color GetTextColor(string column)
        {
            // A Net of 0.5 gives Green and -0.5 gives Red; zero or NaN gives Color.Empty.
            if (column == "Net" && !double.IsNaN(Net) && Net != 0)
                return Net > 0 ? Color.Green : Color.Red;
            return Color.Empty;
        }

        public Color GetBackColor(string column)
        {
            var now = DateTime.Now;
            // Worked example: a bid of 100 followed by 101 sets _bidMove to +1 and stamps the
            // time, so for one second the Bid cell reads LightGreen and then Color.Empty again.
            // The colour is worked out at call time, so it only changes when the grid asks again.
            if (column == "Bid" && _bidMove != 0 && now - _bidMoved < FlashTime)
                return _bidMove > 0 ? Color.LightGreen : Color.LightCoral;
            if (column == "Ask" && _askMove != 0 && now - _askMoved < FlashTime)
                return _askMove > 0 ? Color.LightGreen : Color.LightCoral;
            return Color.Empty;
        }

        private static void Move(ref double price, double newPrice, ref int move, ref DateTime moved)
        {
            // A NaN or unchanged price leaves the last move and its time as they were.
            if (double.IsNaN(newPrice) || newPrice == price) return;
            if (!double.IsNaN(price))
            {
                // Math.Sign can only give +1 or -1 here, because equal prices returned above.
                move = Math.Sign(newPrice - price);
                moved = DateTime.Now;
            }
            price = newPrice;
        }
    }

    public class FuturesRowObject : PricingRowObject { }

    public class FXRowObject : PricingRowObject { }

    public class HSRowObject : PricingRowObject { }

    public class OTCRowObject : PricingRowObject
    {
        public string Market { get; set; }
        public string InstrumentType { get; set; }
        public string Period { get; private set; }

        public override void Init(SymbolSearchResultElement definition)
        {
            base.Init(definition);
            Market = definition.Name;
            InstrumentType = definition.InstrumentType;
            // Period shows the definition's expiry date string as it is.
            Period = definition.ExpiryDate;
        }
    }

    /// <summary>A row of the equities grid (no prices).</summary>
    public class EquitiesRowObject
    {
        public EquitiesRowObject(string symbol, string name, string isin, string currency, string expireDate)
        {
            Symbol = symbol;
            Name = name;
            ISIN = isin;
            Currency = currency;
            ExpireDate = expireDate;
        }

        public string Symbol { get; }
        public string Name { get; }
        public string ISIN { get; }
        public string Currency { get; }
        public string ExpireDate { get; }
    }
}
