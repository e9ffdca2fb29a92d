/*
 * Lays out the HSDEGrid columns over the generic pricing grid for HSDERowObject rows. After base
 * setup it hides InstrumentType and orders Epic, Bid, Ask, BidVol, AskVol and Time. It looks
 * columns up by literal field names and, unlike the futures and FX grids, does not call
 * SetBaseGridStyles.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using CALRIRIX.Business.Dictionary;
using CALRIRIX.DictionaryViewer.Grids.DevExpGrids;

namespace CALRIRIX.DictionaryViewer.Grids
{
    public class HSDEGrid : InstrumentPricingDEGrid<HSDERowObject>
    {
        public HSDEGrid(Control parentCtrl)
            : base(parentCtrl)
        {
        }

        /// <summary>
        /// Initializes the grid control and sets up default values.
        /// </summary>
        protected override void InitializeGrid()
        {
            base.InitializeGrid();

            MakeColumnsInvisible(new List<String> { "InstrumentType" });
            // Each literal must match a column's field name exactly, because the lookup is by
            // string.
            View.Columns["Epic"].VisibleIndex=(1);
            View.Columns["Epic"].Width=(120);

            View.Columns["Bid"].VisibleIndex=(2);
            View.Columns["Bid"].Width=(70);

            View.Columns["Ask"].VisibleIndex=(3);
            View.Columns["Ask"].Width=(70);

            View.Columns["BidVol"].VisibleIndex=(4);
            View.Columns["BidVol"].Width=(70);

            View.Columns["AskVol"].VisibleIndex=(5);
            View.Columns["AskVol"].Width=(70);

            View.Columns["Time"].VisibleIndex=(6);
            View.Columns["Time"].Width=(70);
        }
    }
}
