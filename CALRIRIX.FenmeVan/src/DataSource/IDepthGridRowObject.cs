/*
 * Contract for one depth grid row that pairs a bid and an ask depth item. Init sets both sides for
 * a row index, and each side can be updated on its own with a source index, returning a Boolean.
 * Read-only price, volume, market maker, order id and entry count exist for both sides. FlashState
 * is asked per property name.
 */
using System;
using CALRIRIX.Business.Pricing.Level2;

namespace CALRIRIX.FenmeVan.DataSource
{
    public interface IDepthGridRowObject
    {
        void Init(Int32 i, IDepthItem BidDepth, IDepthItem AskDepth);

        Boolean Bid_UpdateDepth(Int32 sourceIndex, IDepthItem BidDepth);
        Boolean Ask_UpdateDepth(Int32 sourceIndex, IDepthItem AskDepth);

        Double Ask_Price { get; }
        Decimal Ask_Volume { get; }
        String Ask_MarketMaker { get; }
        String Ask_OrderId { get; }

        Double Bid_Price { get; }
        Decimal Bid_Volume { get; }
        String Bid_MarketMaker { get; }
        String Bid_OrderId { get; }
        Int64 Bid_Entries { get; }

        Int64 Ask_Entries { get; }
        bool FlashState(string Property);
    }
}
