/*
 * Sets up the FX pricing grid, the FXDERowObject variant of the generic pricing grid.
 * InitializeGrid runs the base setup and common styling. It marks Bid and Ask as ticking cells
 * with Ask as the flash trigger and hides the helper columns together with Net, High and Low. The
 * visible columns are then ordered Epic, Bid, Ask, BidVol, AskVol. The grid also reports a fixed
 * DisplayDepth of -1, the same value the equities grid returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using CALRIRIX.Business.Dictionary;
using CALRIRIX.Business.Dictionary.DataModel;

namespace CALRIRIX.DictionaryViewer.Grids.DevExpGrids
{
    public class FXDEGrid : InstrumentPricingDEGrid<FXDERowObject>
    {

        /// <summary>
        /// Overrides the base depth with a constant, so it does not vary with the rows loaded.
        /// </summary>
        public override int DisplayDepth
        {
            get { return -1; }
        }
        #region Construction, Destruction and Disposal

        /// <summary>
        /// Creates a new FX data entry grid instance.
        /// </summary>
        /// <param name="parentCtrl">The parent of the grid instance.</param>
        public FXDEGrid(Control parentCtrl)
            : base(parentCtrl)
        {
        }

        #endregion Construction, Destruction and Disposal


        /// <summary>
        /// Initializes the grid control and sets up default values.
        /// </summary>
        protected override void InitializeGrid()
        {
            base.InitializeGrid();
            SetBaseGridStyles();

            TickCells = new List<string> { BidColumnName, AskColumnName };
            // Both Bid and Ask are tick cells, but only a change in the Ask column is named as the
            // flash trigger.
            FlashTrigger = AskColumnName;

            // Unlike the futures grid, Net, High and Low are hidden here, so the visible layout
            // shows only quotes and volumes.
            MakeColumnsInvisible(new List<String> { L1UpdateColumnName,
                                                                    ScaleValColumnName,
                                                                    FormatStringColumnName,
                                                                    SymbolSfxColumnName,
                                                                    SymbolColumnName,
                                                                    TickColumnName,
                                                                    FlashColumnName,
                                                                    TickColorColumnName,
                                                                    IsOTCColumnName,
                                                                    IsShareColumnName,
                                                                    NetColumnName,
                                                                    HighColumnName,
                                                                    LowColumnName});

            View.Columns[EpicColumnName].VisibleIndex = (1);
            View.Columns[EpicColumnName].Width = (120);

            View.Columns[BidColumnName].VisibleIndex = (2);
            View.Columns[BidColumnName].Width = (70);

            View.Columns[AskColumnName].VisibleIndex = (3);
            View.Columns[AskColumnName].Width = (70);

            // The volume columns take indexes 4 and 5, where the futures grid places Net and High,
            // and Time is given no position in this grid.
            View.Columns[BidVolColumnName].VisibleIndex = (4);
            View.Columns[BidVolColumnName].Width = (70);

            View.Columns[AskVolColumnName].VisibleIndex = (5);
            View.Columns[AskVolColumnName].Width = (70);
        }
 
    }
}
