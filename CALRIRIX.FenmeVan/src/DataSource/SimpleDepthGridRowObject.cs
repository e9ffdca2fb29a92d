/*
 * Holds one depth-grid row as two immutable Level snapshots, one for the bid and one for the ask.
 * Init replaces both without flashing. The update methods compare the new level with the current
 * one, flash the changed Price or Volume cell by property name, and return whether anything the
 * row tracks changed. The getters read whichever snapshot is current.
 */
using System;

namespace CALRIRIX.FenmeVan.DataSource
{
    /// <summary>
    /// A row of the depth grid: the bid and the ask level of one depth position (NaN price and zero
    /// volume for none). A changed price or volume flashes its cell.
    /// </summary>
    public class SimpleDepthGridRowObject : IDepthGridRowObject, IDepthGridOwnOrders, IGridRowFlashEnabled
    {
        private readonly GridRowFlashProperty _flash = new GridRowFlashProperty();
        /// <summary>
        /// Level(null) is the empty level: NaN price, zero volumes, empty strings and zero entries.
        /// </summary>
        private Level _bid = new Level(null), _ask = new Level(null);

        private class Level
        {
            /// <summary>
            /// A null item returns from the constructor early, so these initial values remain.
            /// </summary>
            public readonly double Price = double.NaN;
            public readonly decimal Volume, OwnVolume;
            public readonly string MarketMaker = "", OrderId = "";
            public readonly long Entries;
            public readonly bool Own;

            public Level(IDepthItem item)
            {
                if (item == null) return;
                Price = item.Price;
                Volume = item.Volume;
                MarketMaker = item.MarketMaker;
                OrderId = item.OrderId;
                Entries = item.Entries;
                Own = item.OwnOrder;
                OwnVolume = item.OwnOrderVolume;
            }
        }

        public Int32 Index { get; private set; }

        public GridRowFlashProperty FlashProperties
        {
            get { return _flash; }
        }

        /// <summary>
        /// Init sets both sides outright, with no flash and no change result.
        /// </summary>
        public void Init(Int32 i, IDepthItem BidDepth, IDepthItem AskDepth)
        {
            Index = i;
            _bid = new Level(BidDepth);
            _ask = new Level(AskDepth);
        }

        public Boolean Bid_UpdateDepth(Int32 sourceIndex, IDepthItem BidDepth)
        {
            return Update(ref _bid, new Level(BidDepth), "Bid_");
        }

        public Boolean Ask_UpdateDepth(Int32 sourceIndex, IDepthItem AskDepth)
        {
            return Update(ref _ask, new Level(AskDepth), "Ask_");
        }

        private bool Update(ref Level level, Level next, string prefix)
        {
            // Equals is used because NaN != NaN is true. A side that stays empty (NaN to NaN)
            // therefore neither flashes nor counts as a price change.
            bool price = !next.Price.Equals(level.Price), volume = next.Volume != level.Volume;
            // Own-order flag, own volume and order id count as changes but do not flash.
            // MarketMaker and Entries are stored but are not compared.
            bool changed = price || volume || next.Own != level.Own || next.OwnVolume != level.OwnVolume || next.OrderId != level.OrderId;
            level = next;
            // The prefix gives names such as "Bid_Price" and "Ask_Volume", which match the getters
            // queried through FlashState.
            if (price) _flash.FlashProperty(prefix + "Price");
            if (volume) _flash.FlashProperty(prefix + "Volume");
            return changed;
        }

        public Double Bid_Price { get { return _bid.Price; } }
        public Decimal Bid_Volume { get { return _bid.Volume; } }
        public String Bid_MarketMaker { get { return _bid.MarketMaker; } }
        public String Bid_OrderId { get { return _bid.OrderId; } }
        public Int64 Bid_Entries { get { return _bid.Entries; } }
        public bool Bid_OwnOrder { get { return _bid.Own; } }
        public decimal Bid_OwnOrderVolume { get { return _bid.OwnVolume; } }

        public Double Ask_Price { get { return _ask.Price; } }
        public Decimal Ask_Volume { get { return _ask.Volume; } }
        public String Ask_MarketMaker { get { return _ask.MarketMaker; } }
        public String Ask_OrderId { get { return _ask.OrderId; } }
        public Int64 Ask_Entries { get { return _ask.Entries; } }
        public bool Ask_OwnOrder { get { return _ask.Own; } }
        public decimal Ask_OwnOrderVolume { get { return _ask.OwnVolume; } }

        public bool FlashState(string Property)
        {
            return _flash.FlashState(Property);
        }
    }
}
