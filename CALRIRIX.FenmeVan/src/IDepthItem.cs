/*
 * Contract for one price level in the depth book. It carries price, volume, side, market maker,
 * entries and own-order data, and Items holds child PriceDepthItem entries. Insert and Update
 * return item lists, and Delete reports with a Boolean. MultiItemSupport is a flag. A trade pad
 * handler can be attached and removed, and items are cloneable and comparable to PriceDepthItem.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.FenmeVan
{
    public interface IDepthItem : ICloneable, IComparable<PriceDepthItem>
    {
        List<PriceDepthItem> Items { get; }
        string OrderId { get; }
        double Price { get; }
        decimal Volume { get; }
        Direction Side { get; }
        string MarketMaker { get;}
        Int64 Entries { get; }
        bool OwnOrder { get; }
        decimal OwnOrderVolume { get; }

        List<PriceDepthItem> Insert(PriceDepthItem ud);
        List<PriceDepthItem> Update(PriceDepthItem ud);
        Boolean Delete(PriceDepthItem ud);
        bool MultiItemSupport { get; }

        void AddTradePad(TradePadHandler tp);
        
        void RemoveTradePad();
    }
}
