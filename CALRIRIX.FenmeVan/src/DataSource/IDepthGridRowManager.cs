/*
 * Contract for supplying a depth grid with ask and bid rows, each read as a window given by a
 * start index and a count, for one instrument definition; disposable.
 */
using System;
using System.Collections.Generic;
using Syncfusion.Windows.Forms.Grid.Grouping;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.Business;

namespace CALRIRIX.FenmeVan.DataSource
{
    public interface IDepthGridRowManager : IDisposable
    {
        GridGroupingControl Grid { get; set; }

        List<PriceDepthItem> GetAskRows(Int32 start, Int32 count);
        List<PriceDepthItem> GetBidRows(Int32 start, Int32 count);

        InstrumentDefinitionClass Definition { get; set; }
    }
}
