/*
 * Specialises the pricing grid for OTC rows: it picks which columns show, their order and widths,
 * draws a deal state icon in the Market cell and loads a fixed list of default instruments. Bid,
 * Ask and Net are the tick columns that the base styling handler colours. Loading defaults clears
 * the grid, resolves the symbols through the definition service, completes their rendering data
 * and passes each one to InstrumentDefinitionUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.Dictionary.DataModel;
using DevExpress.XtraGrid.Views.Grid;
using System.Drawing;
using DevExpress.XtraGrid.Columns;
using CALRIRIX.DictionaryViewer.Properties;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using CALRIRIX.Business.Instruments;
using DevExpress.XtraGrid.Views.Base;

namespace CALRIRIX.DictionaryViewer.Grids.DevExpGrids
{
    public class OTCDEGrid : InstrumentPricingDEGrid<OTCDERowObject>
    {
        /// <summary>
        /// Keeps the image list from being disposed twice.
        /// </summary>
        private bool _disposed = false;
	
		protected ImageList DealStateImages { get { return _dealStateImages; } set { _dealStateImages = value; } }
        private ImageList _dealStateImages;
	
        private CALRIRIX.GeneralFunctionLibrary.Translator.Translator _translator = CALRIRIX.GeneralFunctionLibrary.Translator.Translator.Instance;
        /// <summary>
        /// Symbols loaded by LoadDefaultInstruments; subclasses replace the array in their
        /// constructor, and null or empty entries are skipped.
        /// </summary>
        protected string[] _defaultInstruments = { 
                                                   "IX.D.FTSE.CFD.IP",
                                                   "PB.D.FTUPDN.TEST.IP",
                                                   "IX.D.DAX.IFD.IP",
                                                   "CS.D.EURUSD.CFD.IP",
                                                   "CS.D.GBPUSD.CFD.IP",
                                                   "IX.D.DOW.IFD.IP"
                                                 };

        public OTCDEGrid(Control parentCtrl)
            : base(parentCtrl)
        {     
            _dealStateImages = new ImageList();
            _dealStateImages.ColorDepth = ColorDepth.Depth32Bit;
            // The order matters, since the draw handler indexes this list with OTCState cast to
            // int: 0 market closed, 1 call, 2 market open, 3 closed with edits.
            _dealStateImages.Images.AddRange(new Image[] { Resources.StateMarketClosed, Resources.StateCall, Resources.StateMarketOpen, Resources.StateClosedWithEdits });
            // Replaces the base class's empty list, so these three columns get flash and Net
            // colouring.
            TickCells = new List<string> { BidColumnName, AskColumnName, NetColumnName };
        }

        protected override void InitializeGrid()
        {
            base.InitializeGrid();
            SetBaseGridStyles();
            // Hides bookkeeping fields that are on the row but not meant to be read, including the
            // flash and tick colour state.
            MakeColumnsInvisible(new List<string> { L1UpdateColumnName, OTCStateColumnName, IsPermissionedColumnName,
                ScaleValColumnName, FormatStringColumnName, SymbolSfxColumnName, IsOTCColumnName, IsShareColumnName, SymbolColumnName, 
		TickColumnName, FlashColumnName, TickColorColumnName });

            View.Columns[MarketColumnName].Width = 200;

            View.Columns[EpicColumnName].VisibleIndex = 1;
            View.Columns[EpicColumnName].Width = 120;

            View.Columns[PeriodColumnName].VisibleIndex = 2;
            View.Columns[PeriodColumnName].Width = 67;
            
            View.Columns[BidColumnName].VisibleIndex = 3;
            View.Columns[BidColumnName].Width = 70;

            View.Columns[AskColumnName].VisibleIndex = 4;
            View.Columns[AskColumnName].Width = 70;

            View.Columns[NetColumnName].VisibleIndex = 5;
            View.Columns[NetColumnName].Width = 70;

            View.Columns[HighColumnName].VisibleIndex = 6;
            View.Columns[HighColumnName].Width = 70;

            View.Columns[LowColumnName].VisibleIndex = 7;
            View.Columns[LowColumnName].Width = 70;

            View.Columns[TimeColumnName].VisibleIndex = 8;
            View.Columns[TimeColumnName].Width = 70;

            View.Columns[InstrumentTypeColumnName].VisibleIndex = 9;
            View.Columns[InstrumentTypeColumnName].Caption = "Type";
            View.Columns[InstrumentTypeColumnName].Width = 125;

            // Added alongside the base class's draw handler; both run for each painted cell.
            View.CustomDrawCell += View_CustomDrawCell;

            // Looked up by literal name; if the column is missing the existing sort is left as it
            // is.
            GridColumn primarySortColumn = View.Columns["Epic"];
            if (primarySortColumn != null)
            {
                View.ClearSorting();
                primarySortColumn.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            }
        }

        /// <summary>
        /// For the Market cell, picks the icon matching the row's OTCState and recalculates the
        /// cell layout so the text makes room for it.
        /// </summary>
        private void View_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (e.Column.FieldName == MarketColumnName)
            {
                var vi = e.Cell as GridCellInfo;
                var editVi = vi.ViewInfo as TextEditViewInfo;
                var row = (OTCDERowObject)View.GetRow(e.RowHandle);
                if (editVi != null)
                {
                    editVi.ContextImage = _dealStateImages.Images[(int)row.OTCState];
                    editVi.CalcViewInfo();
                }
            }
        }

        /// <summary>
        /// Callers on other threads are marshalled to the UI thread. Data is completed here
        /// directly, because InstrumentDefinitionUpdated is used instead of AddInstruments.
        /// </summary>
        public override void LoadDefaultInstruments()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(LoadDefaultInstruments), null);
            }
            else
            {
                ClearInstruments();

                List<string> definitionsToLoad = new List<string>();
                foreach (var instrument in _defaultInstruments)
                {
                    if (!String.IsNullOrEmpty(instrument)) definitionsToLoad.Add(instrument);
                }

                List<SymbolSearchResultElement> viewableInstruments =
                    InstrumentDefinitionService.Instance.GetSymbolSearchInstruments(definitionsToLoad).ToList();
                CompleteInstrumentDataForRendering(viewableInstruments);
                foreach (var symbolSearchResultElement in viewableInstruments)
                {
                    InstrumentDefinitionUpdated(symbolSearchResultElement);
                }
            }
        }

        /// <summary>
        /// The image list is disposed only for an explicit dispose; a second call returns without
        /// reaching the base dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (_dealStateImages != null)
                {
                    _dealStateImages.Dispose();
                }

            }
            _disposed = true;
            _dealStateImages = null;
            base.Dispose(disposing);
        }
    }
}
