/*
 * Shows a level-2 market depth table in a grid with four visible columns (bid quantity, bid price,
 * ask price, ask quantity). The rows come from a depth row manager that is built in the
 * constructor and given the grid only when the control loads. The Instrument property is stored on
 * that manager and is read back while each price cell is styled, to choose its number format.
 * Cells are styled on demand through the grid's cell-style query, which blanks empty levels, shows
 * market orders as "MO", colours own orders and greys flashing cells. A cell double-click turns
 * the clicked row and column into a list of depth rows on one side and raises
 * DoubleClickDepth_Event with it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;
using CALRIRIX.Business;
using Pricing = CALRIRIX.Business.Pricing;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.FenmeVan.DataSource;
using PriceDepthItem = CALRIRIX.Business.Pricing.Level2.PriceDepthItem;

namespace CALRIRIX.FenmeVan {

    /// <summary>
    /// 
    /// Summary description for MarketDepthGrid.
    /// 
    /// 
    /// 
    /// </summary>
    public class MarketDepthGrid : UserControl {
        /// <summary>
        /// Holds the depth data and the instrument definition. It is assigned once in the
        /// constructor, answers GetBidRows and GetAskRows for double-clicks, and is disposed with
        /// the control.
        /// </summary>
        readonly IDepthGridRowManager _manager = null;

        /// <summary>
        /// Shared drawing helper used only by the Paint handler. Dispose sets it to null, which is
        /// why Paint checks it before drawing.
        /// </summary>
        private GraphicsManager _graphicsManager;

        /// <summary> Required designer variable. </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created in InitializeComponent, so it is null until that call returns. Its double-click
        /// and cell-style events are wired there to this control's handlers.
        /// </summary>
        private GridGroupingControl grid;


        /// <summary>
        /// Raised on a cell double-click with the depth rows up to the clicked level and the
        /// clicked column's mapping name.
        /// </summary>
        public event TwoParamsDelegate<List<PriceDepthItem>, string> DoubleClickDepth_Event;

        /// <summary>
        /// InitializeComponent has to run first because it creates the grid that the next statement
        /// configures.
        /// </summary>
        public MarketDepthGrid() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Normal scrolling is set after InitializeComponent so the designer settings do not
            // replace it.
            grid.TableControl.VScrollBehavior = Syncfusion.Windows.Forms.Grid.GridScrollbarMode.Normal;

            // The manager is created here but receives the grid only on Load, so it must not use
            // the grid before the control loads.
            _manager = new DepthGridRowManager<SimpleDepthGridRowObject, SortedDepth<AggregateDepthItem>>(this);
            _graphicsManager = GraphicsManager.Instance;
        }


        [Browsable(false)]
        public Business.InstrumentDefinitionClass Instrument {
            // _manager is assigned in the constructor, so it is not null when this getter runs,
            // even before Load.
            get {
                // Instrument is held by the manager, not by this control.
                return _manager.Definition;
            }
            set {
                // The value is not checked here and is passed to the manager as it is.
                _manager.Definition = value;
            }
        }

        /// <summary>
        /// Load fires before the control is first shown, so the grid already exists and has
        /// finished its designer initialisation here.
        /// </summary>
        private void MarketDepthGrid_Load(object sender, System.EventArgs e) {
            _manager.Grid = grid;
        }

        #region private functions

        private void MarketDepthGrid_DoubleClick(object sender, EventArgs e) {
            // Double-clicking the control's own surface, outside the grid, opens a schema browser
            // for the grid.
            new GridGroupingControlSchemaBrowser(grid).Show();
        }
        #endregion


        /// <summary>
        /// With the designer size of 254 by 148, the two calls receive (-1, -1, 255, 149) and (0,
        /// -1, 253, 148).
        /// </summary>
        private void MarketDepth_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            if (_graphicsManager != null) {
                // Two borders are drawn: one a pixel outside the client area and one inset on the
                // right and bottom, both in the same grey as the header border.
                _graphicsManager.DrawL2Border(e.Graphics, -1, -1, Width + 1, Height + 1, Color.FromArgb(130, 130, 130));
                _graphicsManager.DrawL2Border(e.Graphics, 0, -1, Width - 1, Height, Color.FromArgb(130, 130, 130));
            }
        }

        #region grid events

        private void grid_TableControlCellDoubleClick(object sender, GridTableControlCellClickEventArgs e) {
            // The delegate is copied to a local before the null check, so a handler removed in
            // between cannot make the call below fail.
            var iInvocationList = DoubleClickDepth_Event;
            if (iInvocationList != null) {
                List<PriceDepthItem> items = null;
                // Inside this method this local hides the Instrument property and holds the
                // clicked column's mapping name. It stays empty when no column is found.
                String Instrument = "";
                // The grid's row index is offset by 2 to get the depth level passed to
                // GetBidRows/GetAskRows as the last level wanted.
                int iRow = e.Inner.RowIndex - 2;
                int iCol;
                // Unknown means no side was found, so neither branch below fills items.
                Pricing.UpdateType updateType = Pricing.UpdateType.Unknown;

                // The clicked column index is mapped to a field index before looking up the
                // visible column, so the lookup matches the VisibleColumns order: BidVolume,
                // BidPrice, AskPrice, AskVolume.
                iCol = e.TableControl.TableDescriptor.ColIndexToField(e.Inner.ColIndex);

                GridVisibleColumnDescriptor iVisibleColOfKeyPrice = e.TableControl.TableDescriptor.VisibleColumns[iCol];

                if (iVisibleColOfKeyPrice != null) {	////bug report #3968
                    // The visible column's name is resolved to its full descriptor, for example
                    // "BidPrice" to the column whose MappingName is "Bid_Price".
                    GridColumnDescriptor column = e.TableControl.TableDescriptor.Columns[iVisibleColOfKeyPrice.Name];

                    if (column != null) {		//bug report #3811
                        // The side comes from the column's mapping name: "Bid_*" columns give bid
                        // rows and "Ask_*" columns give ask rows. Any other column leaves items
                        // null, and the event is still raised with null and the mapping name.
                        Instrument = column.MappingName;
                        // With the designer's visible columns, every reachable mapping name
                        // contains either "Bid" or "Ask". The hidden "Index" column cannot be
                        // clicked.
                        if (Instrument.Contains("Bid")) {
                            Instrument.Remove(0, 3);
                            updateType = Pricing.UpdateType.DepthBid;
                        }
                        else if (Instrument.Contains("Ask")) {
                            Instrument.Remove(0, 3);
                            updateType = Pricing.UpdateType.DepthAsk;
                        }
                    }
                }
                // Items run from level 0 down to the clicked level on the chosen side.
                if (updateType == Pricing.UpdateType.DepthAsk) {
                    // For example, a click on grid row index 4 gives iRow 2, so ask rows for
                    // levels 0 to 2 are requested.
                    items = _manager.GetAskRows(0, iRow);
                }
                else if (updateType == Pricing.UpdateType.DepthBid) {
                    items = _manager.GetBidRows(0, iRow);
                }
                iInvocationList(items, Instrument);
            }
        }

        /// <summary>
        /// The grid asks for each cell's style as it draws that cell. Only record cells on normal
        /// and alternate rows are styled here, so header cells keep their designer appearance.
        /// </summary>
        private void grid_QueryCellStyleInfo(Object sender, GridTableCellStyleInfoEventArgs e) {
            switch (e.TableCellIdentity.TableCellType) {
                case GridTableCellType.RecordFieldCell:
                case GridTableCellType.AlternateRecordFieldCell:
                    RenderColumn(e);
                    break;
            }
        }

        /// <summary>
        /// Formats the price and volume cells of a depth row, marking market
        /// orders, own orders and flashing cells.
        /// </summary>
        /// <param name="e"></param>
        protected void RenderColumn(GridTableCellStyleInfoEventArgs e) {

            Record rec = e.Style.TableCellIdentity.DisplayElement.GetRecord();
            // Records are bound to IDepthGridRowObject; own-order marking applies only when the
            // row also implements IDepthGridOwnOrders.
            IDepthGridRowObject oRow = (IDepthGridRowObject)rec.GetData();
            // A record whose data is null keeps the column defaults. Data of a type other than
            // IDepthGridRowObject would already have failed the cast above.
            if (oRow != null) {
                IDepthGridOwnOrders oPriceLevel = oRow as IDepthGridOwnOrders;
                // The case labels must equal the designer MappingName values. A column whose
                // mapping matches none of them gets only the designer formatting and the flash
                // check below.
                switch (e.TableCellIdentity.Column.MappingName) {
                    case "Bid_Price":
                        // NaN means no price at this level, so the cell is blanked.
                        if (double.IsNaN(oRow.Bid_Price)) {
                            e.Style.Text = "";
                        }
                        else {
                            // A zero price or the market-order sentinel shows as "MO"; the cell
                            // type is switched to string so the text is not parsed as a number.
                            if (oRow.Bid_Price == 0 || oRow.Bid_Price == EquityHelpers.mo_Bid) {
                                e.Style.CellValueType = typeof(System.String);
                                e.Style.Text = "MO";
                            }
                            else if (Instrument != null) {
                                // Without an Instrument the column's default formatting is kept.
                                e.Style.Format = Instrument.PriceFormatSpecifier(oRow.Bid_Price, 10);
                            }
                        }
                        // Own bid orders get blue text and own ask orders red text, whether the
                        // price cell was blanked, set to "MO" or formatted.
                        if (oPriceLevel != null && oPriceLevel.Bid_OwnOrder) {
                            e.Style.TextColor = Color.DodgerBlue;
                        }
                        break;

                    case "Ask_Price":
                        if (double.IsNaN(oRow.Ask_Price)) {
                            e.Style.Text = "";
                        }
                        else {
                            if (oRow.Ask_Price == 0 || oRow.Ask_Price == EquityHelpers.mo_Ask) {
                                e.Style.CellValueType = typeof(System.String);
                                e.Style.Text = "MO";
                            }
                            else if (Instrument != null) {
                                e.Style.Format = Instrument.PriceFormatSpecifier(oRow.Ask_Price, 10);
                            }
                        }
                        if (oPriceLevel != null && oPriceLevel.Ask_OwnOrder) {
                            e.Style.TextColor = Color.Red;
                        }
                        break;

                    case "Bid_Volume":
                        // Blanking happens before the own-order check, so a positive own-order
                        // volume below still replaces the blank text.
                        if (oRow.Bid_Volume == 0) {
                            e.Style.Text = "";
                        }
                        if (oPriceLevel != null && oPriceLevel.Bid_OwnOrder) {
                            e.Style.TextColor = Color.DodgerBlue;
                            if (oPriceLevel.Bid_OwnOrderVolume > 0) {
                                e.Style.CellValueType = typeof(System.String);
                                // Bid volume shows the total followed by the own portion in
                                // brackets, e.g. 12,000(500).
                                e.Style.Text = oRow.Bid_Volume.ToString("#,#") + "(" + oPriceLevel.Bid_OwnOrderVolume.ToString("#,#") + ")";
                            }
                        }
                        break;

                    case "Ask_Volume":
                        if (oRow.Ask_Volume == 0) {
                            e.Style.Text = "";
                        }
                        if (oPriceLevel != null && oPriceLevel.Ask_OwnOrder) {
                            e.Style.TextColor = Color.Red;

                            if (oPriceLevel.Ask_OwnOrderVolume > 0) {
                                e.Style.CellValueType = typeof(System.String);
                                // Ask volume mirrors the bid side, with the own portion first,
                                // e.g. (500)12,000.
                                e.Style.Text = "(" + oPriceLevel.Ask_OwnOrderVolume.ToString("#,#") + ")" + oRow.Ask_Volume.ToString("#,#");
                            }
                        }
                        break;
                }

                // The flash check runs last so it overrides the own-order text colour for a
                // flashing cell.
                if (oRow.FlashState(e.TableCellIdentity.Column.MappingName)) {
                    e.Style.BackColor = Color.FromArgb(130, 130, 130);
                    e.Style.TextColor = Color.Black;
                }
            }
        }

        #endregion grid events


        #region Component Designer generated code

        /// <summary>
         /// Clean up any resources being used.
         /// </summary>
        protected override void Dispose(bool disposing) {
            // With disposing false, only the graphics reference is cleared before the base call.
            if (disposing) {
                if (components != null)
                    components.Dispose();
                // The manager is disposed only on an explicit Dispose, after the designer
                // components.
                _manager.Dispose();
            }
            // The graphics manager is a shared instance, so it is only dropped here and not
            // disposed.
            _graphicsManager = null;

            // The base call comes after the manager is disposed, so the grid, a child control that
            // the base class disposes, still exists while the manager shuts down.
            base.Dispose(disposing);
        }

        #region "Component Designer generated code"
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Derived from Designer")]
        private void InitializeComponent() {
            Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor gridColumnDescriptor1 = new Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor();
            Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor gridColumnDescriptor2 = new Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor();
            Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor gridColumnDescriptor3 = new Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor();
            Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor gridColumnDescriptor4 = new Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor();
            Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor gridColumnDescriptor5 = new Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor();
            this.grid = new Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowedOptimizations = ((Syncfusion.Grouping.EngineOptimizations)((Syncfusion.Grouping.EngineOptimizations.SortedInsertion | (Syncfusion.Grouping.EngineOptimizations.Sorting | Syncfusion.Grouping.EngineOptimizations.VirtualizationCopyOnWrite))));
            this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Top)));
            this.grid.Appearance.AlternateRecordFieldCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.FromArgb(32, 32, 32));
            this.grid.Appearance.AnyCell.CellType = "Static";
            this.grid.Appearance.AnyCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Black);
            this.grid.Appearance.AnyHeaderCell.AutoSize = true;
            this.grid.Appearance.AnyHeaderCell.Borders.Bottom = new Syncfusion.Windows.Forms.Grid.GridBorder(((Syncfusion.Windows.Forms.Grid.GridBorderStyle)(((Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid | Syncfusion.Windows.Forms.Grid.GridBorderStyle.Bold) 
            | Syncfusion.Windows.Forms.Grid.GridBorderStyle.Bold))), System.Drawing.Color.FromArgb(130, 130, 130));
            this.grid.Appearance.AnyHeaderCell.Borders.Top = new Syncfusion.Windows.Forms.Grid.GridBorder();
            this.grid.Appearance.AnyHeaderCell.CellType = "Static";
            this.grid.Appearance.AnyHeaderCell.Clickable = false;
            this.grid.Appearance.AnyHeaderCell.Font.Bold = true;
            this.grid.Appearance.AnyHeaderCell.Font.Size = 8F;
            this.grid.AutoPopulateRelations = false;
            this.grid.BackColor = System.Drawing.Color.Black;
            this.grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.grid.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grid.ForeColor = System.Drawing.Color.White;
            this.grid.Location = new System.Drawing.Point(2, 3);
            this.grid.Margin = new System.Windows.Forms.Padding(0);
            this.grid.Name = "grid";
            this.grid.ShowNestedPropertiesFields = false;
            this.grid.ShowRelationFields = Syncfusion.Grouping.ShowRelationFields.None;
            this.grid.Size = new System.Drawing.Size(250, 142);
            this.grid.TabIndex = 0;
            this.grid.TableDescriptor.AllowEdit = false;
            this.grid.TableDescriptor.AllowNew = false;
            this.grid.TableDescriptor.AllowRemove = false;
            this.grid.TableDescriptor.ChildGroupOptions.ShowCaption = false;
            gridColumnDescriptor1.AllowDropDownCell = false;
            gridColumnDescriptor1.AllowGroupByColumn = false;
            gridColumnDescriptor1.MappingName = "Index";
            gridColumnDescriptor1.Name = "Index";
            gridColumnDescriptor1.ReadOnly = true;
            gridColumnDescriptor2.AllowBlink = false;
            gridColumnDescriptor2.AllowDropDownCell = false;
            gridColumnDescriptor2.AllowGroupByColumn = false;
            gridColumnDescriptor2.AllowSort = false;
            gridColumnDescriptor2.Appearance.AlternateRecordFieldCell.Clickable = false;
            gridColumnDescriptor2.Appearance.AlternateRecordFieldCell.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
            gridColumnDescriptor2.Appearance.AlternateRecordFieldCell.TextAlign = Syncfusion.Windows.Forms.Grid.GridTextAlign.Left;
            gridColumnDescriptor2.Appearance.AlternateRecordFieldCell.TextColor = System.Drawing.Color.Lime;
            gridColumnDescriptor2.Appearance.RecordFieldCell.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
            gridColumnDescriptor2.Appearance.RecordFieldCell.TextColor = System.Drawing.Color.Lime;
            gridColumnDescriptor2.Appearance.AnyRecordFieldCell.Format = "#,#";
            gridColumnDescriptor2.HeaderText = "Qty";
            gridColumnDescriptor2.MappingName = "Bid_Volume";
            gridColumnDescriptor2.Name = "BidVolume";
            gridColumnDescriptor2.ReadOnly = true;
            gridColumnDescriptor2.Width = 56;
            gridColumnDescriptor3.AllowBlink = false;
            gridColumnDescriptor3.AllowDropDownCell = false;
            gridColumnDescriptor3.AllowGroupByColumn = false;
            gridColumnDescriptor3.AllowSort = false;
            gridColumnDescriptor3.Appearance.AnyRecordFieldCell.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
            gridColumnDescriptor3.Appearance.AnyRecordFieldCell.TextColor = System.Drawing.Color.Gold;
            gridColumnDescriptor3.Appearance.RecordFieldCell.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
            gridColumnDescriptor3.Appearance.RecordFieldCell.TextColor = System.Drawing.Color.Gold;
            gridColumnDescriptor3.HeaderText = "Bid";
            gridColumnDescriptor3.MappingName = "Bid_Price";
            gridColumnDescriptor3.Name = "BidPrice";
            gridColumnDescriptor3.ReadOnly = true;
            gridColumnDescriptor3.Width = 60;
            gridColumnDescriptor4.AllowBlink = false;
            gridColumnDescriptor4.AllowDropDownCell = false;
            gridColumnDescriptor4.AllowGroupByColumn = false;
            gridColumnDescriptor4.AllowSort = false;
            gridColumnDescriptor4.Appearance.AlternateRecordFieldCell.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
            gridColumnDescriptor4.Appearance.AlternateRecordFieldCell.TextColor = System.Drawing.Color.Gold;
            gridColumnDescriptor4.Appearance.RecordFieldCell.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
            gridColumnDescriptor4.Appearance.RecordFieldCell.TextColor = System.Drawing.Color.Gold;
            gridColumnDescriptor4.HeaderText = "Ask";
            gridColumnDescriptor4.MappingName = "Ask_Price";
            gridColumnDescriptor4.Name = "AskPrice";
            gridColumnDescriptor4.ReadOnly = true;
            gridColumnDescriptor4.Width = 60;
            gridColumnDescriptor5.AllowBlink = false;
            gridColumnDescriptor5.AllowDropDownCell = false;
            gridColumnDescriptor5.AllowGroupByColumn = false;
            gridColumnDescriptor5.AllowSort = false;
            gridColumnDescriptor5.Appearance.AlternateRecordFieldCell.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
            gridColumnDescriptor5.Appearance.AlternateRecordFieldCell.TextColor = System.Drawing.Color.Lime;
            gridColumnDescriptor5.Appearance.RecordFieldCell.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
            gridColumnDescriptor5.Appearance.RecordFieldCell.TextColor = System.Drawing.Color.Lime;
            gridColumnDescriptor5.Appearance.AnyRecordFieldCell.Format = "#,#";
            gridColumnDescriptor5.HeaderText = "Qty";
            gridColumnDescriptor5.MappingName = "Ask_Volume";
            gridColumnDescriptor5.Name = "AskVolume";
            gridColumnDescriptor5.ReadOnly = true;
            gridColumnDescriptor5.Width = 56;
            this.grid.TableDescriptor.Columns.AddRange(new Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor[] {
            gridColumnDescriptor1,
            gridColumnDescriptor2,
            gridColumnDescriptor3,
            gridColumnDescriptor4,
            gridColumnDescriptor5});
            this.grid.TableDescriptor.TableOptions.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.None;
            this.grid.TableDescriptor.TableOptions.ColumnHeaderRowHeight = 17;
            this.grid.TableDescriptor.TableOptions.DefaultColumnWidth = 50;
            this.grid.TableDescriptor.TableOptions.DrawTextWithGdiInterop = true;
            this.grid.TableDescriptor.TableOptions.GridLineBorder = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.None);
            this.grid.TableDescriptor.TableOptions.ListBoxSelectionColorOptions = Syncfusion.Windows.Forms.Grid.Grouping.GridListBoxSelectionColorOptions.Disabled;
            this.grid.TableDescriptor.TableOptions.ListBoxSelectionCurrentCellOptions = Syncfusion.Windows.Forms.Grid.Grouping.GridListBoxSelectionCurrentCellOptions.Disabled;
            this.grid.TableDescriptor.TableOptions.RecordRowHeight = 15;
            this.grid.TableDescriptor.VisibleColumns.AddRange(new Syncfusion.Windows.Forms.Grid.Grouping.GridVisibleColumnDescriptor[] {
            new Syncfusion.Windows.Forms.Grid.Grouping.GridVisibleColumnDescriptor("BidVolume"),
            new Syncfusion.Windows.Forms.Grid.Grouping.GridVisibleColumnDescriptor("BidPrice"),
            new Syncfusion.Windows.Forms.Grid.Grouping.GridVisibleColumnDescriptor("AskPrice"),
            new Syncfusion.Windows.Forms.Grid.Grouping.GridVisibleColumnDescriptor("AskVolume")});
            this.grid.TableOptions.AllowDragColumns = false;
            this.grid.TableOptions.AllowDropDownCell = false;
            this.grid.TableOptions.AllowMultiColumnSort = false;
            this.grid.TableOptions.AllowSortColumns = false;
            this.grid.TableOptions.CaptionRowHeight = -1;
            this.grid.TableOptions.ColumnHeaderRowHeight = -1;
            this.grid.TableOptions.IndentWidth = 0;
            this.grid.TableOptions.ListBoxSelectionColorOptions = Syncfusion.Windows.Forms.Grid.Grouping.GridListBoxSelectionColorOptions.Disabled;
            this.grid.TableOptions.ListBoxSelectionCurrentCellOptions = Syncfusion.Windows.Forms.Grid.Grouping.GridListBoxSelectionCurrentCellOptions.Disabled;
            this.grid.TableOptions.ShowRecordPlusMinus = false;
            this.grid.TableOptions.ShowRowHeader = false;
            this.grid.TableOptions.ShowTableIndent = false;
            this.grid.Text = "Level2";
            this.grid.ThemesEnabled = false;
            this.grid.TopLevelGroupOptions.ShowCaption = false;
            this.grid.TopLevelGroupOptions.ShowColumnHeaders = true;
            this.grid.TopLevelGroupOptions.ShowStackedHeaders = false;
            this.grid.TopLevelGroupOptions.ShowSummaries = false;
            this.grid.UpdateDisplayFrequency = 0;
            this.grid.UseDefaultsForFasterDrawing = true;
            this.grid.InvalidateAllWhenListChanged = true;
            this.grid.BindToCurrencyManager = true;
            this.grid.CacheRecordValues = false;
            this.grid.VersionInfo = "6.102.0.34";
            this.grid.TableControlCellDoubleClick += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellClickEventHandler(this.grid_TableControlCellDoubleClick);
            this.grid.QueryCellStyleInfo += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableCellStyleInfoEventHandler(this.grid_QueryCellStyleInfo);
            // 
            // MarketDepthGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.grid);
            this.Name = "MarketDepthGrid";
            this.Size = new System.Drawing.Size(254, 148);
            this.Load += new System.EventHandler(this.MarketDepthGrid_Load);
            this.DoubleClick += new System.EventHandler(this.MarketDepthGrid_DoubleClick);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MarketDepth_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion Component Designer generated code
    }
}
