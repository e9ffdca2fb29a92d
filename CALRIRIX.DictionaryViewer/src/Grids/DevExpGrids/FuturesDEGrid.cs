/*
 * Sets up the futures pricing grid on top of the generic pricing grid, which binds
 * FuturesDERowObject rows. Its only logic is InitializeGrid. It runs the base setup and common
 * styling first, then names the cells that tick and hides the helper columns. Last, it lays out
 * Epic, Bid, Ask, Net, High, Low and Time from left to right.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using DevExpress.XtraGrid.Columns;
using CALRIRIX.Business.Dictionary;
using CALRIRIX.Business.Dictionary.DataModel;

namespace CALRIRIX.DictionaryViewer.Grids.DevExpGrids
{
    public class FuturesDEGrid : InstrumentPricingDEGrid<FuturesDERowObject>
    {
        public FuturesDEGrid(Control parentCtrl)
            : base(parentCtrl)
        {
        }

        /// <summary>
        /// Initializes the grid control and sets up default values.
        /// </summary>
        protected override void InitializeGrid()
        {
            // Base setup must run before any View.Columns lookup below so that the columns exist
            // and the layout set here replaces the base defaults.
            base.InitializeGrid();
            SetBaseGridStyles();

            // Net ticks alongside Bid and Ask in this grid, and no FlashTrigger is assigned here.
            TickCells = new List<string> { BidColumnName, AskColumnName, NetColumnName };
            // Symbol and its suffix are hidden along with the tick, flash, format and type-flag
            // columns, which leaves Epic as the only identifying column on screen.
            MakeColumnsInvisible(new List<String> { L1UpdateColumnName,
                                                                    ScaleValColumnName,
                                                                    FormatStringColumnName,
                                                                    SymbolSfxColumnName,
                                                                    SymbolColumnName,
                                                                    TickColumnName,
                                                                    FlashColumnName,
                                                                    TickColorColumnName,
                                                                    IsOTCColumnName,
                                                                    IsShareColumnName });

            // Epic gets the wider 120-pixel slot, and every price column after it is 70 pixels
            // wide.
            View.Columns[EpicColumnName].VisibleIndex = (1);
            View.Columns[EpicColumnName].Width = (120);

            View.Columns[BidColumnName].VisibleIndex = (2);
            View.Columns[BidColumnName].Width = (70);

            View.Columns[AskColumnName].VisibleIndex = (3);
            View.Columns[AskColumnName].Width = (70);

            View.Columns[NetColumnName].VisibleIndex= (4);
            View.Columns[NetColumnName].Width= (70);

            View.Columns[HighColumnName].VisibleIndex = (5);
            View.Columns[HighColumnName].Width = (70);

            View.Columns[LowColumnName].VisibleIndex = (6);
            View.Columns[LowColumnName].Width = (70);
            
            View.Columns[TimeColumnName].VisibleIndex = (7);
            View.Columns[TimeColumnName].Width = (70);
        }
    }
}
