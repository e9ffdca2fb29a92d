/*
 * Contract for one side of a depth book for a symbol. Batches of updates go in through
 * UpdateItems, and rows come out as a full list or a start and count window. SortUpdatedEvent
 * signals sort changes, and Clear and Tick are also provided.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.FenmeVan
{
    public interface IDepthList
    {
        String Symbol
        {
            get;
            set;
        }

        Direction Side
        {
            set;
        }

        event EventHandler SortUpdatedEvent;

        List<IDepthItem> GetList();
        List<PriceDepthItem> GetList(Int32 start, Int32 count);
        Boolean UpdateItems(List<PriceDepthItemUpdate> update);
        void Clear();
        void Tick();
    }
}
