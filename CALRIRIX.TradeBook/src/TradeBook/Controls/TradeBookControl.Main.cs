using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Text;
using System.Windows.Forms;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.TradeBook.Communication;
using CALRIRIX.TradeBook.Controls.Filters;
using CALRIRIX.TradeBook.HistoryWindow;
using CALRIRIX.TradeBook.Utils;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.TradeBook.Controls
{
    /// <summary>
    /// One trade book view: live orders above, completed orders below, with their child orders and
    /// trades nested, filters per column, summary views and the order summary of the selection.
    /// </summary>
    public partial class TradeBookControl : UserControl
    {
        #region Constants
        // Column names of TradeBookDataSet (Orders, ChildOrders, Trades, ChildTrades).
        private const string COLUMN_CLIENT = "v_Client";
        private const string COLUMN_ISIN = "v_Isin";
        private const string COLUMN_SYMBOL = "v_Symbol";
        private const string COLUMN_SECURITY_DESC = "v_Security_desc";
        private const string COLUMN_ACCOUNT = "v_Account";
        private const string COLUMN_ACCOUNT_SITETYPE = "v_Account_site_type";
        private const string COLUMN_ORDER_ID = "v_Order_id";
        private const string COLUMN_EXPIRY_DATE_TIME = "v_Expiry_date_time";
        private const string COLUMN_INSTRUMENT_EXPIRE_DATE = "v_Instrument_expire_date";
        private const string COLUMN_TYPE = "v_Type";
        private const string COLUMN_CHANNEL = "v_Channel";
        private const string COLUMN_STATUS = "v_Status";
        private const string COLUMN_CURRENCY = "v_Currency";
        private const string COLUMN_SIZE_FILLED = "v_Size_filled";
        private const string COLUMN_SIZE_LEFT = "v_Size_left";
        private const string COLUMN_TICKS_DELTA = "v_Ticks_delta";
        private const string COLUMN_AVERAGE_PRICE = "v_Average_price";
        private const string COLUMN_STOP_PRICE = "v_Stop_price";
        private const string COLUMN_ORDER_DATE = "v_Order_date";
        private const string COLUMN_LAST_UPDATE = "v_Last_update";
        private const string COLUMN_TRADE_REPORT = "v_Trade_report";
        private const string COLUMN_REJECTION_REASON = "v_Rejection_reason";

        private const string TRADE_COLUMN_DATE = "t_Date";
        private const string TRADE_COLUMN_HEDGE_ID = "t_Hedge_id";
        private const string TRADE_COLUMN_ACCOUNT = "t_Account";
        private const string TRADE_COLUMN_EXECUTION_ID = "t_Execution_id";

        private const string INV_SYMBOL_COLUMN = "inv_Symbol";
        private const string INV_SYMBOL_SFX_COLUMN = "inv_Symbol_sfx";
        private const string INV_FILTER_SYMBOL_SFX_COLUMN = "inv_Filter_symbol_sfx";
        private const string INV_STATUS_COLUMN = "inv_Status";
        private const string INV_SIZE_COLUMN = "inv_Size";
        private const string INV_SIZE_FILLED_COLUMN = "inv_Size_filled";
        private const string INV_SIZE_LEFT_COLUMN = "inv_Size_left";
        private const string INV_PRICE_COLUMN = "inv_Price";
        private const string INV_AVERAGE_PRICE_COLUMN = "inv_Average_price";
        private const string INV_STOP_PRICE_COLUMN = "inv_Stop_price";
        private const string INV_TICKS_CHANGED_COLUMN = "inv_Ticks_Changed";
        private const string INV_TICKS_DELTA_COLUMN = "inv_Ticks_delta";
        private const string INV_SYMBOL_PRICE_COLUMN = "inv_Symbol_price";
        private const string INV_ICEBERG_PUBLIC_COLUMN = "inv_Iceberg_public";

        // Nested tables go by the names of the DataSet relations that lead to them.
        private const string TRADES_TABLE_NAME = "Orders_Trades";
        private const string CHILD_ORDERS_TABLE_NAME = "Orders_ChildOrders";
        private const string CHILD_TRADES_TABLE_NAME = "ChildOrders_ChildTrades";
        private const string EXCHANGE_FILTER_NAME = "Exchange";

        /// <summary>
        /// Day first, 24-hour clock.
        /// </summary>
        private const string DATE_FORMAT = "dd/MM/yyyy HH:mm:ss";
        private const string FONT_FAMILY_NAME = "Tahoma";
        /// <summary>
        /// SetFontSize ticks Normal only at exactly this size.
        /// </summary>
        private const float NORMAL_FONT_SIZE = 8.25F;
        private const string DIRECTION_BUY = "BUY";

        private const int CHILD_ORDERS_TABLE_INDENT = 18;
        private const int CHILD_ORDERS_COLUMN_WIDTH_CLIENT = 37;
        private const int COLUMN_WIDTH_ORDER_ID = 110;

        private static readonly Color BACK_COLOR = Theme.RowBack;
        private static readonly Color FILTERED_COLUMN_COLOR = Theme.HeaderTextFiltered;
        private static readonly Color FILTERABLE_COLUMN_COLOR = Theme.HeaderTextFilterable;
        private static readonly Color TOUCH_PRICE_COLOR = Theme.TOUCH_PRICE_COLOR;
        private static readonly Color STATUS_COLOR_REJECTED = Theme.STATUS_COLOR_REJECTED;
        private static readonly Color STATUS_COLOR_DONE_FOR_DAY = Theme.STATUS_COLOR_DONE_FOR_DAY;

        /// <summary>
        /// Translated once, when the class is first used.
        /// </summary>
        private static readonly string TRANSLATED_DIRECTION_BUY = Translator.Instance.GetSafeWord(DIRECTION_BUY);
        private static readonly string TRANSLATED_DIRECTION_SELL = Translator.Instance.GetSafeWord("SELL");
        #endregion

        #region Fields
        private readonly TradeBookTheme _theme = new TradeBookTheme();
        private readonly BusinessLayer _businessLayer = new BusinessLayer();
        private readonly TradeBookForm _parentForm;
        private TradeBookConfiguration _configuration;

        /// <summary>
        /// ApplyConfiguration and UpdateColumnFilterControl index this directly, so it needs an
        /// entry for every FilterName they can reach.
        /// </summary>
        private readonly Dictionary<FilterName, ORCondition> _filters = new Dictionary<FilterName, ORCondition>();
        /// <summary>
        /// Columns missing here have no filter pop-up. Their headers sort on click, and
        /// ReloadDataGrid matches them by equality.
        /// </summary>
        private readonly Dictionary<string, FilterName> _filterByColumnName = new Dictionary<string, FilterName>();
        /// <summary>
        /// Read by the header menu. A column not listed counts as unfiltered.
        /// </summary>
        private readonly Dictionary<string, bool> _columnFilterState = new Dictionary<string, bool>();
        private DataTable _statusesTable;
        private DataTable _directionsTable;
        private DataTable _tickDeltaTable;

        private readonly FilterForm _textBoxFilterControlFilterForm;
        private readonly FilterForm _textBoxLessFilterControlFilterForm;
        private readonly FilterForm _regexFilterForm;
        private FilterForm _lastFilterForm;
        private readonly ResetFilterControl _filterResetControl = new ResetFilterControl();
        private bool _filterDialogIsVisible;

        private OrderDateCondition _conditionOrderDate;
        private LastUpdateCondition _conditionLastUpdate;

        private DataView _workingOrdersDataView;
        private DataView _historyOrdersDataView;
        private DataView _summaryDataView;

        private readonly TextNumberComparer _textNumberComparer = new TextNumberComparer();
        private readonly TickDeltaComparer _tickDeltaComparer = new TickDeltaComparer();
        private GridSummaryColumnDescriptor _lastUpdateColumnSummaryDescriptor;
        private GridSummaryColumnDescriptor _orderDateColumnSummaryDescriptor;

        /// <summary>
        /// Widths in pixels, keyed by column name.
        /// </summary>
        private readonly IDictionary<string, int> _defaultColumnWidths = new Dictionary<string, int>
        {
            { COLUMN_CLIENT, 55 }, { COLUMN_ISIN, 90 }, { COLUMN_SYMBOL, 90 }, { COLUMN_SECURITY_DESC, 120 },
            { COLUMN_ACCOUNT, 80 }, { COLUMN_ACCOUNT_SITETYPE, 70 }, { "v_Order_ref", 90 }, { COLUMN_ORDER_ID, COLUMN_WIDTH_ORDER_ID },
            { "v_Buy_Sell", 40 }, { "v_Price", 70 }, { COLUMN_TICKS_DELTA, 60 }, { "v_Size", 70 },
            { COLUMN_SIZE_FILLED, 60 }, { COLUMN_SIZE_LEFT, 60 }, { COLUMN_AVERAGE_PRICE, 70 }, { COLUMN_STOP_PRICE, 70 },
            { COLUMN_STATUS, 90 }, { COLUMN_TYPE, 60 }, { COLUMN_CHANNEL, 60 }, { COLUMN_CURRENCY, 50 },
            { COLUMN_EXPIRY_DATE_TIME, 80 }, { COLUMN_INSTRUMENT_EXPIRE_DATE, 80 }, { COLUMN_ORDER_DATE, 120 }, { COLUMN_LAST_UPDATE, 120 }
        };

        private bool _groupingStyleSet;
        private bool _addWaveButtonTooltipShowing;
        private bool multiplyFXSize;
        private readonly object multiplyFXSizeLock = new object();
        private readonly Pen _redArrowPen = new Pen(Color.Red);
        private readonly Color _unknownDirectionColor = Color.Gray;
        private readonly GridBorder _filteredColumnStyle = new GridBorder(GridBorderStyle.Solid, Theme.HeaderTextFilterable, GridBorderWeight.Thin);

        private bool _isDestroyed;
        private int _lastNumberOfSelectedRecords;
        private GridGroupingControl _lastSelectionGrid;
        /// <summary>
        /// The last SizeFilled seen for each ClientOrderId, shared by every grid of this view.
        /// </summary>
        private readonly Dictionary<string, decimal> _filledSizes = new Dictionary<string, decimal>();

        /// <summary>
        /// These fields are set by mouse-down and ExtractCellDetails, and read by the menus and
        /// clicks that follow.
        /// </summary>
        private object _cellValue;
        private string _filterColumn;
        private string _headerText;
        private string _columnToBeSorted;
        private GridGroupingControl _gridToBeSorted;
        private GridTableCellStyleInfoIdentity _cellClickedIdentity;

        private CALRIRIX.CommonControls.SubmitButton blinkSubmitButton;
        private CALRIRIX.CommonControls.GraphicsButton collapseAllGraphicsButton;
        private CALRIRIX.CommonControls.L2ContextMenu contextMenuStrip;
        private System.Windows.Forms.Timer dateTimer;
        private CALRIRIX.CommonControls.SubmitButton dealTicketTest;
        private CALRIRIX.CommonControls.SubmitButton dumpOrdersSubmitButton;
        private System.Windows.Forms.Button exchangeFilterGraphicsButton;
        private CALRIRIX.CommonControls.GraphicsButton expandAllButton;
        private System.Windows.Forms.ToolTip filterToolTip;
        private System.Windows.Forms.ContextMenuStrip headerContextMenuStrip;
        private CALRIRIX.CommonControls.ExtendedDateTimePicker historyDateTimePicker;
        private CALRIRIX.CommonControls.L2GridGroupingControl historyOrdersGridGroupingControl;
        private CALRIRIX.CommonControls.SectionControl historyOrdersSectionControl;
        private System.Windows.Forms.CheckBox historyOrdersSummaryViewCheckBox;
        private System.Windows.Forms.SplitContainer horizontalSplitContainer;
        private System.Windows.Forms.Label lblOrdersLoading;
        private CALRIRIX.CommonControls.SubmitButton openTestFormSubmitButton;
        private CALRIRIX.CommonControls.ScrollableLabel orderStatusLabelList;
        private CALRIRIX.CommonControls.PanelWithBorder orderStatusPanel;
        private System.Windows.Forms.PictureBox orderStatusPictureBox;
        private CALRIRIX.CommonControls.PanelWithBorder orderSummaryGridPanel;
        private CALRIRIX.CommonControls.PanelWithBorder orderSummaryPanel;
        private CALRIRIX.CommonControls.SectionControl orderSummarySectionControl;
        private System.Windows.Forms.Button resetLayoutGraphicsButton;
        private System.Windows.Forms.Timer selectionTimer;
        private CALRIRIX.CommonControls.SubmitButton showHistoryOrdersDesignerButton;
        private CALRIRIX.CommonControls.SubmitButton showStatisticsSubmitButton;
        private CALRIRIX.CommonControls.SubmitButton showWorkingOrdersDesignerButton;
        private CALRIRIX.CommonControls.ActionButton soundGraphicsButton;
        private System.Windows.Forms.ContextMenuStrip splitterContextMenuStrip;
        private System.Windows.Forms.Timer startupTimer;
        private CALRIRIX.CommonControls.SubmitButton submitButton1;
        private CALRIRIX.CommonControls.L2GridGroupingControl summaryGridGroupingControl;
        private CALRIRIX.CommonControls.PanelWithBorder summaryViewsClientPanel;
        private CALRIRIX.CommonControls.PanelWithBorder summaryViewsPanel;
        private CALRIRIX.CommonControls.SectionControl summaryViewsSectionControl;
        private CALRIRIX.CommonControls.SubmitButton switchLoggingSubmitButton;
        private CALRIRIX.CommonControls.SubmitButton testPerformanceSubmitButton;
        private System.Windows.Forms.ToolTip toolTip;
        private CALRIRIX.CommonControls.SubmitButton traceOrdersButton;
        private CALRIRIX.CommonControls.L2GridGroupingControl workingOrdersGridGroupingControl;
        private CALRIRIX.CommonControls.SectionControl workingOrdersSectionControl;
        private System.Windows.Forms.CheckBox workingOrdersSummaryViewCheckBox;
        private System.Windows.Forms.ToolStripMenuItem addCommentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addToL2ScreenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem amendToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem auditToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autoFillToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cellFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defaultSortingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem displayTickChartToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToExcelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fontSizeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem largeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem largestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem launchNewsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem launchReutersFundamentalsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem launchTimeSalesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem manualFillToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mediumToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newAlertToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem normalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectColumnsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectColumnsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem sendWaveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showGroupingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sortAscendingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sortDescendingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem splitter30ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem splitter50ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem splitter70ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        #endregion

        /// <summary>
        /// A lazy view loads its data when its tab is first selected; any other loads it when it is
        /// first shown, at once when forceLoadOnDemand is set, else a second later.
        /// </summary>
        public TradeBookControl(TradeBookForm parent, string name, TradeBookConfiguration configuration, bool useLazyLoading, bool forceLoadOnDemand, IL2LocalConfigRepositoryPluginHandle options)
        {
            _parentForm = parent;
            // Without a saved configuration the view starts from defaults under the given name.
            _configuration = configuration ?? new TradeBookConfiguration { Name = name };
            _useLazyLoading = useLazyLoading;
            _forceLoadOnDemand = forceLoadOnDemand;
            InitializeComponent();
            // Only the exact text "True" turns the FX notional on. Any other text, or none, leaves
            // it off.
            multiplyFXSize = options.GetOption("FXNotional") == "True";

            // One form per kind of filter control, shared by all columns of that kind.
            _textBoxFilterControlFilterForm = CreateFilterForm(new TextBoxFilterControl());
            _textBoxLessFilterControlFilterForm = CreateFilterForm(new TextBoxLessFilterControl());
            _regexFilterForm = CreateFilterForm(new FilterRegExpCtrl());
            _filterResetControl.Visible = false;
            Controls.Add(_filterResetControl);
            PrepareFilterControls();

            // No future day can be picked, and the completed grid starts on today's orders.
            historyDateTimePicker.MaxDate = DateTime.Today;
            historyDateTimePicker.Value = DateTime.Today;
            SetDateFilter(DateTime.Today);

            SetBaseGridStyles(workingOrdersGridGroupingControl);
            SetBaseGridStyles(historyOrdersGridGroupingControl);
            SetBaseGridStyles(summaryGridGroupingControl);
            UseSoundNotification = true;
            normalToolStripMenuItem.Checked = true;
        }

        private readonly bool _useLazyLoading;
        private readonly bool _forceLoadOnDemand;

        public bool IsLoaded { get; private set; }

        private void TradeBookControl_Load(object sender, EventArgs e)
        {
            // A lazy view waits for LoadData from its tab.
            if (!_useLazyLoading)
                LoadData(_forceLoadOnDemand);
        }

        private void startupTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the tick loads once.
            startupTimer.Stop();
            LoadData(true);
        }

        /// <summary>
        /// Binds the grids to the trade book's orders and applies the saved view. Without
        /// loadNow the binding waits for the startup timer, leaving the loading label up meanwhile.
        /// </summary>
        public void LoadData(bool loadNow)
        {
            // IsLoaded is set before binding, so a second call, even one made during the binding,
            // returns here.
            if (IsLoaded || _isDestroyed)
                return;
            if (!loadNow)
            {
                startupTimer.Start();
                return;
            }
            IsLoaded = true;
            // Order updates reach the data set on the window's thread, where the grids read it.
            _businessLayer.TradeBook.SynchronizingObject = _parentForm;
            TradeBookDataSet dataSet = _businessLayer.TradeBook.DataSet;
            // Separate views of one table let each grid keep its own row filter and sort.
            _workingOrdersDataView = new DataView(dataSet.Orders);
            _historyOrdersDataView = new DataView(dataSet.Orders);
            // "1=0" matches no row, so the summary stays empty until a selection fills it.
            _summaryDataView = new DataView(dataSet.Orders) { RowFilter = "1=0" };
            workingOrdersGridGroupingControl.DataSource = _workingOrdersDataView;
            historyOrdersGridGroupingControl.DataSource = _historyOrdersDataView;
            summaryGridGroupingControl.DataSource = _summaryDataView;
            UpdateGridStyles(workingOrdersGridGroupingControl, false);
            UpdateGridStyles(historyOrdersGridGroupingControl, true);
            SetupSummaryGrid();
            SetHeatmapMode(TradeBookOptions.ShowHeatmap);
            // Applied after the grids are bound and styled, because it sets their columns and
            // sorting.
            ApplyConfiguration(_configuration);
            lblOrdersLoading.Visible = false;
            workingOrdersSectionControl.Enabled = true;
            historyOrdersSectionControl.Enabled = true;
        }

        /// <summary>
        /// The configuration of a view never loaded is the one it was created with, so its tab
        /// keeps its saved state.
        /// </summary>
        public TradeBookConfiguration GetConfiguration()
        {
            // After Destroy this returns the configuration Destroy captured.
            if (_isDestroyed || !IsLoaded)
                return _configuration;
            var filters = new List<GridFilterConfiguration>();
            foreach (KeyValuePair<FilterName, ORCondition> filter in _filters)
                FilterUtils.SaveFilterIfChanged(filters, filter.Key, filter.Value);
            return new TradeBookConfiguration
            {
                Name = _configuration.Name,
                Filters = filters.ToArray(),
                WorkingColumns = GetVisibleColumns(workingOrdersGridGroupingControl),
                HistoryColumns = GetVisibleColumns(historyOrdersGridGroupingControl),
                WorkingSortedColumns = GetSortedColumns(workingOrdersGridGroupingControl),
                HistorySortedColumns = GetSortedColumns(historyOrdersGridGroupingControl),
                WorkingSummaryView = workingOrdersSummaryViewCheckBox.Checked,
                HistorySummaryView = historyOrdersSummaryViewCheckBox.Checked,
                SplitterDistance = horizontalSplitContainer.SplitterDistance,
                FontSize = workingOrdersGridGroupingControl.Appearance.AnyCell.Font.Size
            };
        }

        private static ColumnConfiguration[] GetVisibleColumns(GridGroupingControl grid)
        {
            var columns = new List<ColumnConfiguration>();
            for (int i = 0; i < grid.TableDescriptor.VisibleColumns.Count; i++)
            {
                string name = grid.TableDescriptor.VisibleColumns[i].Name;
                // The width is read from Columns, not from the visible-column entry.
                columns.Add(new ColumnConfiguration { Name = name, Width = grid.TableDescriptor.Columns[name].Width });
            }
            return columns.ToArray();
        }

        private static SortedColumnConfiguration[] GetSortedColumns(GridGroupingControl grid)
        {
            var columns = new List<SortedColumnConfiguration>();
            foreach (SortColumnDescriptor sorted in grid.TableDescriptor.SortedColumns)
                columns.Add(new SortedColumnConfiguration { Name = sorted.Name, Direction = sorted.SortDirection });
            return columns.ToArray();
        }

        private void ApplyConfiguration(TradeBookConfiguration configuration)
        {
            if (configuration.Filters != null)
                foreach (GridFilterConfiguration filter in configuration.Filters)
                {
                    FilterName filterName;
                    // Names that no longer parse as a FilterName are skipped. Loaded conditions
                    // are added to those already present.
                    if (Enum.TryParse(filter.Name, out filterName))
                        _filters[filterName].Conditions.AddRange(FilterUtils.LoadListState(filter).Conditions);
                }
            SetVisibleColumns(workingOrdersGridGroupingControl, configuration.WorkingColumns, configuration.WorkingSortedColumns);
            SetVisibleColumns(historyOrdersGridGroupingControl, configuration.HistoryColumns, configuration.HistorySortedColumns);
            workingOrdersSummaryViewCheckBox.Checked = configuration.WorkingSummaryView;
            historyOrdersSummaryViewCheckBox.Checked = configuration.HistorySummaryView;
            // A value of 0 or less means none was saved, and the current splitter stays.
            if (configuration.SplitterDistance > 0)
                horizontalSplitContainer.SplitterDistance = configuration.SplitterDistance;
            if (configuration.FontSize > 0)
                SetFontSize(configuration.FontSize);
            ApplyFilters();
        }

        private void SetVisibleColumns(GridGroupingControl grid, ColumnConfiguration[] columns, SortedColumnConfiguration[] sortedColumns)
        {
            // A null or empty list keeps the grid's current columns. Saved names the grid no
            // longer has are dropped.
            if (columns != null && columns.Length > 0)
            {
                grid.TableDescriptor.VisibleColumns.Clear();
                foreach (ColumnConfiguration column in columns)
                    if (grid.TableDescriptor.Columns[column.Name] != null)
                    {
                        grid.TableDescriptor.VisibleColumns.Add(new GridVisibleColumnDescriptor(column.Name));
                        grid.TableDescriptor.Columns[column.Name].Width = column.Width;
                    }
            }
            // A null or empty list keeps the grid's current sort.
            if (sortedColumns != null && sortedColumns.Length > 0)
            {
                grid.TableDescriptor.SortedColumns.Clear();
                foreach (SortedColumnConfiguration sorted in sortedColumns)
                    grid.TableDescriptor.SortedColumns.Add(new SortColumnDescriptor(sorted.Name, sorted.Direction));
            }
        }

        /// <summary>Puts the view back to its defaults: no filters, default columns, sorting, font and splitter.</summary>
        private void ResetConfiguration()
        {
            // Before loading there are no grids bound to reset.
            if (!IsLoaded)
                return;
            ResetFilters();
            workingOrdersSummaryViewCheckBox.Checked = false;
            historyOrdersSummaryViewCheckBox.Checked = false;
            SetupOrdersTable(workingOrdersGridGroupingControl, false);
            SetupOrdersTable(historyOrdersGridGroupingControl, true);
            SetHeatmapMode(TradeBookOptions.ShowHeatmap);
            ResetGridSorting(workingOrdersGridGroupingControl);
            ResetGridSorting(historyOrdersGridGroupingControl);
            SetFontSize(NORMAL_FONT_SIZE);
            SetSplitter(50);
            ApplyFilters();
        }

        /// <summary>Keeps the view's configuration for a later save, then lets go of the data.</summary>
        public void Destroy()
        {
            // Captured before _isDestroyed is set, because GetConfiguration stops reading the
            // grids once it is.
            _configuration = GetConfiguration();
            _isDestroyed = true;
            // Cleared only while it is still this view's form, so a form set by someone else
            // stays.
            if (_businessLayer.TradeBook.SynchronizingObject == _parentForm)
                _businessLayer.TradeBook.SynchronizingObject = null;
            startupTimer.Stop();
            selectionTimer.Stop();
            dateTimer.Stop();
            // The pop-ups are separate forms, so disposing the view does not dispose them. Dispose
            // runs this again, and a second Dispose of a form does nothing.
            DisposeFilterForms();
            // Detaching the sources stops the grids from reading the data set after destruction.
            workingOrdersGridGroupingControl.DataSource = null;
            historyOrdersGridGroupingControl.DataSource = null;
            summaryGridGroupingControl.DataSource = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                _redArrowPen.Dispose();
                DisposeFilterForms();
            }
            base.Dispose(disposing);
        }

        /// <summary>The filter pop-ups are forms of their own, not children of the view.</summary>
        private void DisposeFilterForms()
        {
            foreach (FilterForm form in new[] { _textBoxFilterControlFilterForm, _textBoxLessFilterControlFilterForm, _regexFilterForm })
                form.Dispose();
        }

        #region Options pushed by the form
        /// <summary>Shows or hides the ticks-delta column and switches the live prices it needs.</summary>
        public void SetHeatmapMode(bool show)
        {
            // Prices flow only while the ticks-delta column is wanted.
            _businessLayer.TradeBook.EnablePriceUpdates = show;
            foreach (GridGroupingControl grid in new GridGroupingControl[] { workingOrdersGridGroupingControl, historyOrdersGridGroupingControl })
            {
                GridVisibleColumnDescriptorCollection columns = grid.TableDescriptor.VisibleColumns;
                // Inserted before v_Size, or first when v_Size is hidden, because IndexOf gives -1
                // and Max turns it into 0.
                if (!show)
                    columns.Remove(COLUMN_TICKS_DELTA);
                else if (!columns.Contains(COLUMN_TICKS_DELTA))
                    columns.Insert(Math.Max(0, columns.IndexOf("v_Size")), new GridVisibleColumnDescriptor(COLUMN_TICKS_DELTA));
                SetColumnWidthsForTrades(grid, _defaultColumnWidths);
                SetColumnWidthsForChildTradesTable(grid, _defaultColumnWidths);
            }
            // Filters are applied again because the visible columns changed.
            ApplyFilters();
        }

        /// <summary>The launcher's diff-from-touch option is the heatmap's ticks-delta view.</summary>
        public void UpdateDiffFromTouch(string key, string val)
        {
            bool show;
            // Accepts "true" or "false" in any case. Other text changes nothing.
            if (!bool.TryParse(val, out show))
                return;
            // Stored globally, so views loaded later take it in LoadData.
            TradeBookOptions.ShowHeatmap = show;
            if (IsLoaded)
                SetHeatmapMode(show);
        }

        /// <summary>The option is in seconds; the blink code counts milliseconds.</summary>
        public void UpdateBlinkInterval(string key, string val)
        {
            int seconds;
            // Example: "3" becomes 3000. Text that is not a whole number changes nothing.
            if (int.TryParse(val, out seconds))
                TradeBookOptions.BlinkInterval = seconds * 1000;
        }

        public void UpdateCustomSoundOrders(string key, string val)
        {
            // A null or empty path turns the custom sound off.
            TradeBookOptions.UseCustomSoundFile = !string.IsNullOrEmpty(val);
            TradeBookOptions.CustomSoundFile = val;
        }

        public void UpdateCustomSoundTradeReport(string key, string val)
        {
            TradeBookOptions.UseCustomOCSoundFile = !string.IsNullOrEmpty(val);
            TradeBookOptions.CustomOCSoundFile = val;
        }
        #endregion

        #region Grid helpers
        /// <summary>The order behind an order or child-order record; null for trades, captions and the like.</summary>
        private BaseOrder GetModelOrder(Element element)
        {
            Record record = element == null ? null : element.GetRecord();
            DataRowView view = record == null ? null : record.GetData() as DataRowView;
            if (view == null)
                return null;
            // Order rows and child-order rows carry an order. Trade rows and anything else give
            // null.
            if (view.Row is TradeBookDataSet.OrdersRow)
                return ((TradeBookDataSet.OrdersRow)view.Row).Order;
            TradeBookDataSet.ChildOrdersRow child = view.Row as TradeBookDataSet.ChildOrdersRow;
            return child == null ? null : child.Order;
        }

        private List<BaseOrder> GetSelectedOrders(GridGroupingControl grid)
        {
            var orders = new List<BaseOrder>();
            foreach (SelectedRecord selected in grid.Table.SelectedRecords)
            {
                BaseOrder order = GetModelOrder(selected.Record);
                if (order != null)
                    orders.Add(order);
            }
            return orders;
        }

        private static IEnumerable<Record> ShownRecords(GridGroupingControl grid)
        {
            // Only records in the display, so rows that are filtered out or collapsed away are
            // left out.
            return grid.Table.DisplayElements.OfType<GridRecordRow>().Select(row => row.GetRecord());
        }

        private int GetSelectedOrdersCount(GridGroupingControl grid)
        {
            return GetSelectedOrders(grid).Count;
        }

        /// <summary>The right-clicked order, or the first one selected.</summary>
        private BaseOrder GetContextOrder()
        {
            // The right-clicked cell comes first. Otherwise the first selected order of the grid
            // pressed last is used.
            BaseOrder order = _cellClickedIdentity == null ? null : GetModelOrder(_cellClickedIdentity.DisplayElement);
            if (order == null && _gridToBeSorted != null)
                order = GetSelectedOrders(_gridToBeSorted).FirstOrDefault();
            return order;
        }

        private bool IsWaveOrderSendingAllowed(BaseOrder order)
        {
            // Only parent orders with size left can send a wave.
            return order.IsParentOrder && order.SizeLeft > 0;
        }

        private bool IsGridInSummaryView(GridGroupingControl grid)
        {
            // Any other grid, such as the summary grid, is never in summary view.
            return grid == workingOrdersGridGroupingControl ? workingOrdersSummaryViewCheckBox.Checked
                : grid == historyOrdersGridGroupingControl && historyOrdersSummaryViewCheckBox.Checked;
        }

        private void TranslateGrid(GridTableDescriptor descriptor)
        {
            foreach (GridColumnDescriptor column in descriptor.Columns)
                column.HeaderText = Translator.Instance.GetSafeWord(column.Name);
        }

        private void HideSiteTypeColumn(GridGroupingControl grid)
        {
            grid.GetTableDescriptor(TRADES_TABLE_NAME).VisibleColumns.Remove(COLUMN_ACCOUNT_SITETYPE);
        }

        private Rectangle GetCellRectangle(GridTableControl tableControl, int rowIndex, int colIndex)
        {
            GridTableCellStyleInfo style = tableControl.GetTableViewStyleInfo(rowIndex, colIndex);
            return tableControl.GetCellRenderer(rowIndex, colIndex).GetCellClientRectangle(rowIndex, colIndex, style, false);
        }

        /// <summary>Screen point under the cell's left edge, moved left when a form of that width would leave the screen.</summary>
        private Point GetCellBottomLeftPoint(GridTableControlCellClickEventArgs e, int width)
        {
            Rectangle cell = GetCellRectangle(e.TableControl, e.Inner.RowIndex, e.Inner.ColIndex);
            Point point = e.TableControl.PointToScreen(new Point(cell.Left, cell.Bottom));
            // Only the right edge is kept on screen. Example: working-area right 1920 and width
            // 200 put X at most at 1720.
            point.X = Math.Min(point.X, Screen.FromControl(this).WorkingArea.Right - width);
            return point;
        }

        /// <summary>Point in this control offset pixels in from the cell's right edge, centred for a 14-pixel button.</summary>
        private Point GetCellRightAlignedPoint(GridTableControlCellMouseEventArgs e, int offset)
        {
            Rectangle cell = GetCellRectangle(e.TableControl, e.Inner.RowIndex, e.Inner.ColIndex);
            // Centres a 14-pixel button: top 100 and height 20 give y = 103.
            return PointToClient(e.TableControl.PointToScreen(new Point(cell.Right - offset, cell.Top + (cell.Height - 14) / 2)));
        }

        private void InitTooltip(GridTableControl tableControl, int rowIndex, int colIndex)
        {
            string text = GetTooltipText(tableControl.GetTableViewStyleInfo(rowIndex, colIndex), tableControl.GroupingControl);
            tableControl.CellToolTip.SetToolTip(tableControl, text);
            // The tooltip is switched off when there is no text, so no empty tip shows.
            tableControl.CellToolTip.Active = !string.IsNullOrEmpty(text);
        }

        private void commonGridGroupingControl_TableControl_ActivateToolTip(object sender, GridActivateToolTipEventArgs e)
        {
            InitTooltip((GridTableControl)sender, e.RowIndex, e.ColIndex);
        }

        private void PrepareViewStyleInfo(object sender, GridPrepareViewStyleInfoEventArgs e)
        {
            e.Style.BackColor = Theme.GroupDropBack;
            e.Style.TextColor = Theme.GroupDropText;
        }

        private void SetupSummaryGrid()
        {
            GridTableDescriptor descriptor = summaryGridGroupingControl.TableDescriptor;
            descriptor.VisibleColumns.Clear();
            foreach (string column in new[] { COLUMN_SYMBOL, "v_Buy_Sell", "v_Size", COLUMN_SIZE_FILLED, "v_Price", COLUMN_STATUS })
                descriptor.VisibleColumns.Add(new GridVisibleColumnDescriptor(column));
            summaryGridGroupingControl.TableOptions.ShowRowHeader = false;
            summaryGridGroupingControl.ShowNavigationBar = false;
            TranslateGrid(descriptor);
        }
        #endregion

        #region Filters and cell values
        /// <summary>Shows the orders of the day picked; an earlier day's orders are asked of the server.</summary>
        private void SetHistoryData(DateTime date)
        {
            // The whole DateTime is compared, so today matches only when the picker carries no
            // time of day.
            if (date != DateTime.Today)
                _businessLayer.TradeBook.RequestOrders(date);
            SetDateFilter(date);
            ApplyFilters();
            UpdateDatePicker();
        }

        /// <summary>Makes the filter of the captured column the captured cell value alone.</summary>
        private void UpdateColumnFilterControl()
        {
            FilterName filterName;
            if (!_filterByColumnName.TryGetValue(_filterColumn, out filterName))
                return;
            // Needs _filterColumn and a non-null _cellValue from ExtractCellDetails.
            ORCondition condition = _filters[filterName];
            // The cell value replaces every earlier condition of that column.
            condition.Conditions.Clear();
            ConditionBase single = FilterUtils.CreateSingleCondition(filterName.ToString(), SelectionType.Is, _cellValue.ToString());
            // If no condition is created, the column is left unfiltered.
            if (single != null)
                condition.Conditions.Add(single);
        }

        /// <summary>
        /// Filters the grid's view by its column filters; a column without a filter of its own is
        /// matched to the value directly.
        /// </summary>
        private void ReloadDataGrid(DataView view, GridGroupingControl grid, string column, string value)
        {
            // Rebuilt from all column filters every time, so a direct match made earlier is not
            // kept.
            string criteria = (grid == historyOrdersGridGroupingControl ? BuildHistoryFilter() : BuildWorkingFilter()).ToSQL();
            // Quotes are doubled for the DataView expression, e.g. it's becomes 'it''s'. The
            // brackets allow any column name.
            if (!_filterByColumnName.ContainsKey(column))
                criteria = "(" + criteria + ") AND [" + column + "]='" + value.Replace("'", "''") + "'";
            view.RowFilter = criteria;
            grid.Refresh();
        }

        private void cellFilterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Captures the clicked cell first, because building the filter reads _cellValue and
            // _filterColumn.
            ExtractCellDetails();
            CreateFilterByCellValue();
        }

        private void clearFilterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FilterName filterName;
            // _columnToBeSorted is the column pressed last. Only columns with a filter can be
            // cleared.
            if (_columnToBeSorted != null && _filterByColumnName.TryGetValue(_columnToBeSorted, out filterName))
                ResetFilter(filterName);
        }
        #endregion

        #region Grid events
        private void commonGridGroupingControl_TableControlMouseDown(object sender, GridTableControlMouseEventArgs e)
        {
            int row, col;
            // Every press records the grid and, inside a cell, the cell, for the menus and clicks
            // that follow. A press outside every cell clears the cell but keeps the last column.
            _gridToBeSorted = (GridGroupingControl)sender;
            _cellClickedIdentity = null;
            if (e.TableControl.PointToRowCol(new Point(e.Inner.X, e.Inner.Y), out row, out col))
            {
                _cellClickedIdentity = e.TableControl.GetTableViewStyleInfo(row, col).TableCellIdentity;
                if (_cellClickedIdentity.Column != null)
                    _columnToBeSorted = _cellClickedIdentity.Column.Name;
            }
        }

        /// <summary>A header click opens the column's filter; a click on the wave icon of a parent order sends a wave.</summary>
        private void commonGridGroupingControl_TableControlCellClick(object sender, GridTableControlCellClickEventArgs e)
        {
            GridTableCellStyleInfo style = e.TableControl.GetTableViewStyleInfo(e.Inner.RowIndex, e.Inner.ColIndex);
            GridTableCellStyleInfoIdentity identity = style.TableCellIdentity;
            if (identity.Column == null)
                return;
            // Only a header whose table descriptor has an empty name opens a filter. Nested tables
            // go by relation names, so their headers keep the grid's own click.
            if (identity.TableCellType == GridTableCellType.ColumnHeaderCell)
            {
                // A filterable header opens its filter instead of sorting; sorting is on the header menu.
                if (((SourceListDescriptor)identity.Table.TableDescriptor).Name == string.Empty && _filterByColumnName.ContainsKey(identity.Column.Name))
                {
                    // Cancelling stops the grid's own header-click sort.
                    e.Inner.Cancel = true;
                    ShowFilter(identity.Column.Name, e, identity);
                }
            }
            else if (identity.Column.Name == COLUMN_SYMBOL && style.CellType == "ParentSymbolCell")
            {
                Rectangle icon = ParentSymbolCellRenderer.GetIconRectangle(GetCellRectangle(e.TableControl, e.Inner.RowIndex, e.Inner.ColIndex));
                BaseOrder order = GetModelOrder(identity.DisplayElement);
                // The click counts only inside the wave icon. The cursor is read at the time this
                // runs.
                if (order != null && icon.Contains(e.TableControl.PointToClient(Control.MousePosition)))
                    _businessLayer.SendWaveOrder(order);
            }
        }

        private void commonGridGroupingControl_TableControlCellDoubleClick(object sender, GridTableControlCellClickEventArgs e)
        {
            GridTableCellStyleInfoIdentity identity = e.TableControl.GetTableViewStyleInfo(e.Inner.RowIndex, e.Inner.ColIndex).TableCellIdentity;
            Order order = GetModelOrder(identity.DisplayElement) as Order;
            // Only the live grid amends on double-click, and only orders that can still be
            // deleted, the same test the context menu uses.
            if (sender == workingOrdersGridGroupingControl && order != null && order.CanBeDeleted)
                _businessLayer.AmendOrder(order);
        }

        private void commonGridGroupingControl_TableControlCurrentCellDeactivating(object sender, GridTableControlCancelEventArgs e)
        {
            // A right click on the selection keeps the current cell where it is.
            e.Inner.Cancel = DoNotChangeSelection((GridGroupingControl)sender);
        }

        private void commonGridGroupingControl_RecordExpanding(object sender, RecordEventArgs e)
        {
            // Trades are requested on every expansion so the nested rows are current.
            BaseOrder order = GetModelOrder(e.Record);
            if (order != null)
                _businessLayer.RequestTrades(order.ClientOrderId);
        }

        private void commonGridGroupingControl_RecordExpanded(object sender, RecordEventArgs e)
        {
            InvalidateSummaryPanel();
        }

        private void commonGridGroupingControl_RecordCollapsing(object sender, RecordEventArgs e)
        {
            HideFilterResetControl();
        }

        /// <summary>A fill that has not been heard yet rings once, whichever grid sees it first.</summary>
        private void commonGridGroupingControl_SourceListRecordChanged(object sender, RecordChangedEventArgs e)
        {
            // Deletions are ignored and leave their entries in place.
            if (e.Action != RecordChangedType.Add && e.Action != RecordChangedType.Changed)
                return;
            BaseOrder order = GetModelOrder(e.Record);
            if (order == null)
                return;
            decimal filled;
            // An order's first sighting only records its fill, so orders that arrive already
            // filled stay quiet.
            bool known = _filledSizes.TryGetValue(order.ClientOrderId, out filled);
            // Stored before the check, so a second grid reporting the same change finds it known
            // at the new size and stays quiet. Example: 0 then 100 rings once, and 100 again does
            // not.
            _filledSizes[order.ClientOrderId] = order.SizeFilled;
            if (known && order.SizeFilled > filled && UseSoundNotification && !_isDestroyed)
                PlayFillSound(e.Record);
        }

        private void PlayFillSound(Record record)
        {
            // A non-empty trade report selects the trade-report sound settings.
            bool isTradeReport = !string.IsNullOrEmpty(((DataRowView)record.GetData()).Row[COLUMN_TRADE_REPORT] as string);
            bool useCustom = isTradeReport ? TradeBookOptions.UseCustomOCSoundFile : TradeBookOptions.UseCustomSoundFile;
            string file = isTradeReport ? TradeBookOptions.CustomOCSoundFile : TradeBookOptions.CustomSoundFile;
            // A custom file that is missing falls back to the system sound. Errors while playing
            // are logged rather than thrown into the grid event.
            try
            {
                if (useCustom && File.Exists(file))
                    new SoundPlayer(file).Play();
                else
                    SystemSounds.Asterisk.Play();
            }
            catch (Exception ex)
            {
                Logger.LogError("Cannot play the trade book sound " + file, ex);
            }
        }

        private void commonGridGroupingControl_SelectedRecordsChanged(object sender, SelectedRecordsChangedEventArgs e)
        {
            _lastSelectionGrid = (GridGroupingControl)sender;
            // Restarting the timer folds a burst of selection changes into one update on its tick.
            selectionTimer.Stop();
            selectionTimer.Start();
        }

        private void selectionTimer_Tick(object sender, EventArgs e)
        {
            selectionTimer.Stop();
            // The timer may tick after Destroy, and must do nothing then.
            if (_isDestroyed || _lastSelectionGrid == null)
                return;
            _lastNumberOfSelectedRecords = GetSelectedOrdersCount(_lastSelectionGrid);
            InvalidateSummaryPanel();
        }

        /// <summary>Shows the selected orders of the last grid used in the order summary.</summary>
        private void InvalidateSummaryPanel()
        {
            if (!IsLoaded || _isDestroyed)
                return;
            var ids = new List<string>();
            // Ids are quoted and escaped for the IN list, e.g. ids A and B give [ClOrdID] IN
            // ('A','B').
            if (_lastSelectionGrid != null)
                foreach (BaseOrder order in GetSelectedOrders(_lastSelectionGrid))
                    ids.Add("'" + order.ClientOrderId.Replace("'", "''") + "'");
            _summaryDataView.RowFilter = ids.Count == 0 ? "1=0" : "[ClOrdID] IN (" + string.Join(",", ids) + ")";
            // Example: three orders give "3 " plus the translated word "Order".
            orderSummarySectionControl.TitleCenter = ids.Count == 0 ? string.Empty : ids.Count + " " + Translator.Instance.GetWord("Order");
            summaryGridGroupingControl.Refresh();
        }

        private void summaryGridGroupingControl_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            // Only record cells are recoloured, not headers or captions.
            if (e.TableCellIdentity.TableCellType != GridTableCellType.RecordFieldCell && e.TableCellIdentity.TableCellType != GridTableCellType.AlternateRecordFieldCell)
                return;
            string columnName = e.TableCellIdentity.Column.Name;
            if (columnName == "v_Buy_Sell")
            {
                string text;
                e.Style.BackColor = GetDirectionColorAndText(e.Style.Text, out text);
                e.Style.Text = text;
            }
            else if (columnName == COLUMN_STATUS)
            {
                BaseOrder order = GetModelOrder(e.TableCellIdentity.DisplayElement);
                if (order != null)
                {
                    e.Style.BackColor = GetOrderStatusColor(order);
                    e.Style.Text = OrderStatusName.GetSafeTranslatedStatus(order.StatusName);
                }
            }
        }
        #endregion

        #region Context menus
        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // A right click on a column header gets the header menu instead.
            if (_cellClickedIdentity != null && _cellClickedIdentity.TableCellType == GridTableCellType.ColumnHeaderCell)
            {
                e.Cancel = true;
                headerContextMenuStrip.Show(Control.MousePosition);
                return;
            }
            // Captured before the items below read _cellValue and _headerText.
            ExtractCellDetails();
            BaseOrder order = GetContextOrder();
            Order liveOrder = order as Order;
            // Amend and delete need the live grid and an order that can still be deleted.
            bool working = _gridToBeSorted == workingOrdersGridGroupingControl && liveOrder != null && liveOrder.CanBeDeleted;
            string symbol = order == null ? null : order.SymbolSfx;
            viewToolStripMenuItem.Enabled = order != null;
            sendWaveToolStripMenuItem.Enabled = order != null && IsWaveOrderSendingAllowed(order);
            amendToolStripMenuItem.Enabled = working;
            deleteToolStripMenuItem.Enabled = working;
            auditToolStripMenuItem.Enabled = order != null;
            addCommentToolStripMenuItem.Enabled = order != null;
            newAlertToolStripMenuItem.Enabled = symbol != null;
            addToL2ScreenToolStripMenuItem.Enabled = symbol != null && _businessLayer.IsInstrumentAccessAllowedL2(symbol);
            displayTickChartToolStripMenuItem.Enabled = symbol != null && _businessLayer.IsInstrumentAccessAllowedL1(symbol);
            // Time and sales needs the L1 right and an installed component of that name.
            launchTimeSalesToolStripMenuItem.Enabled = displayTickChartToolStripMenuItem.Enabled && L2Application.FindComponent("TIME_AND_SALES") != null;
            launchNewsToolStripMenuItem.Enabled = symbol != null && _businessLayer.CanLaunchNewsFund(symbol);
            launchReutersFundamentalsToolStripMenuItem.Enabled = launchNewsToolStripMenuItem.Enabled;
            // Null and DBNull cells cannot be filtered by.
            cellFilterToolStripMenuItem.Enabled = _cellValue != null && _cellValue != DBNull.Value;
            cellFilterToolStripMenuItem.Text = Translator.Instance.GetWord("FilterBy") + " " + _headerText + " = " + _cellValue;
        }

        private void headerContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            bool filtered;
            // No grid or column has been pressed yet, so there is nothing for the menu to act on.
            if (_gridToBeSorted == null || _columnToBeSorted == null)
            {
                e.Cancel = true;
                return;
            }
            clearFilterToolStripMenuItem.Enabled = _columnFilterState.TryGetValue(_columnToBeSorted, out filtered) && filtered;
            showGroupingToolStripMenuItem.Checked = _gridToBeSorted.ShowGroupDropArea;
        }

        private void sortAscendingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SortGrid(ListSortDirection.Ascending);
        }

        private void sortDescendingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SortGrid(ListSortDirection.Descending);
        }

        private void defaultSortingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ResetGridSorting(_gridToBeSorted);
        }

        private void showGroupingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _gridToBeSorted.ShowGroupDropArea = showGroupingToolStripMenuItem.Checked;
        }

        /// <summary>Lets the user tick the columns of the grid right-clicked last; the ticked ones keep their order.</summary>
        private void selectColumnsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GridGroupingControl grid = _gridToBeSorted ?? workingOrdersGridGroupingControl;
            var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            // Only "v_" columns are offered; the t_ and inv_ columns never are.
            foreach (GridColumnDescriptor column in grid.TableDescriptor.Columns)
                if (column.Name.StartsWith("v_"))
                    list.Items.Add(new ColumnItem(column), grid.TableDescriptor.VisibleColumns.Contains(column.Name));
            if (ShowDialog(Translator.Instance.GetWord("SelectColumns"), list) != DialogResult.OK)
                return;
            // Only changes are applied. Kept columns stay in place, and new ones are added at the
            // end.
            foreach (ColumnItem item in list.Items)
            {
                bool visible = grid.TableDescriptor.VisibleColumns.Contains(item.Column.Name);
                bool wanted = list.CheckedItems.Contains(item);
                if (visible && !wanted)
                    grid.TableDescriptor.VisibleColumns.Remove(item.Column.Name);
                else if (wanted && !visible)
                    grid.TableDescriptor.VisibleColumns.Add(new GridVisibleColumnDescriptor(item.Column.Name));
            }
        }

        private sealed class ColumnItem
        {
            public readonly GridColumnDescriptor Column;
            public ColumnItem(GridColumnDescriptor column) { Column = column; }
            public override string ToString() { return Column.HeaderText; }
        }

        /// <summary>A plain OK/Cancel dialog around one control.</summary>
        private DialogResult ShowDialog(string title, Control content)
        {
            // There is no Cancel button: closing the window returns Cancel.
            using (var form = new Form { Text = title, Size = new Size(260, 320), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(content);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                return form.ShowDialog(ParentForm);
            }
        }

        private void viewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BaseOrder order = GetContextOrder();
            if (order == null)
                return;
            // Trades are requested before the record expands, so they can fill the nested table.
            _businessLayer.RequestTrades(order.ClientOrderId);
            Record record = _cellClickedIdentity == null || _cellClickedIdentity.DisplayElement == null ? null : _cellClickedIdentity.DisplayElement.GetRecord();
            if (record != null)
                record.IsExpanded = true;
        }

        private void sendWaveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BaseOrder order = GetContextOrder();
            if (order != null && IsWaveOrderSendingAllowed(order))
                _businessLayer.SendWaveOrder(order);
        }

        private void amendToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BaseOrder order = GetContextOrder();
            if (order != null)
                _businessLayer.AmendOrder(order);
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Acts on the whole selection and skips orders that can no longer be deleted.
            foreach (BaseOrder order in GetSelectedOrders(_gridToBeSorted))
            {
                Order liveOrder = order as Order;
                if (liveOrder != null && liveOrder.CanBeDeleted)
                    _businessLayer.DeleteOrder(order);
            }
        }

        private void auditToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BaseOrder order = GetContextOrder();
            if (order != null)
                _businessLayer.RequestAudit(order.ClientOrderId);
        }

        private void addCommentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BaseOrder order = GetContextOrder();
            if (order == null)
                return;
            var text = new TextBox { Dock = DockStyle.Fill, Multiline = true, Text = _businessLayer.TradeBook.GetOrderComment(order.ClientOrderId) };
            if (ShowDialog(Translator.Instance.GetWord("Comment"), text) != DialogResult.OK)
                return;
            _businessLayer.TradeBook.SetOrderComment(order.ClientOrderId, text.Text);
            // Both grids are refreshed because the order may show in either.
            workingOrdersGridGroupingControl.Refresh();
            historyOrdersGridGroupingControl.Refresh();
        }

        // Auto and manual fills are hidden in the designer and nothing shows them; the order
        // server takes no fill requests from a client.
        private void autoFillToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void manualFillToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void LaunchForSymbol(string componentName)
        {
            BaseOrder order = GetContextOrder();
            // The parameters are a Symbol element holding the order's symbol and suffix.
            if (order != null)
                L2Application.CreateComponent(componentName, "<Symbol>" + order.SymbolSfx + "</Symbol>");
        }

        private void newAlertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LaunchForSymbol("ALERT_EDITNEW");
        }

        private void addToL2ScreenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LaunchForSymbol("L2_SCREEN");
        }

        private void displayTickChartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BaseOrder order = GetContextOrder();
            if (order != null)
                CALRIRIX.CommonControls.CommonCommands.ShowTickChart(order.SymbolSfx);
        }

        private void launchNewsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BaseOrder order = GetContextOrder();
            if (order != null)
                CALRIRIX.CommonControls.CommonCommands.ShowReutersNews(order.SymbolSfx);
        }

        private void launchReutersFundamentalsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BaseOrder order = GetContextOrder();
            // The symbol is escaped so XML-special characters cannot break the document.
            if (order != null)
                L2Application.CreateComponent(CALRIRIX.CommonControls.CommonCommands.WebPageComponent, "", "<DOC><TYPE>ReutersNewsFundamental</TYPE><SYMBOL>"
                    + System.Security.SecurityElement.Escape(order.SymbolSfx) + "</SYMBOL></DOC>");
        }

        private void launchTimeSalesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LaunchForSymbol("TIME_AND_SALES");
        }

        /// <summary>Tab-separated text of the records under the grid's visible column headers.</summary>
        private string GetRecordsText(GridGroupingControl grid, IEnumerable<DataRowView> rows)
        {
            GridVisibleColumnDescriptorCollection columns = grid.TableDescriptor.VisibleColumns;
            var text = new StringBuilder();
            // Header first, with tabs between cells. Every row starts a new line, so there is no
            // trailing newline: columns A, B with one row 1, 2 give "A\tB" + newline + "1\t2".
            for (int i = 0; i < columns.Count; i++)
                text.Append(i == 0 ? string.Empty : "\t").Append(grid.TableDescriptor.Columns[columns[i].Name].HeaderText);
            foreach (DataRowView row in rows)
            {
                text.AppendLine();
                for (int i = 0; i < columns.Count; i++)
                    text.Append(i == 0 ? string.Empty : "\t").Append(Convert.ToString(row[columns[i].Name]));
            }
            return text.ToString();
        }

        private void CopyRecords(GridGroupingControl grid)
        {
            var rows = new List<DataRowView>();
            // Every selected record must carry a DataRowView, or the cast throws.
            foreach (SelectedRecord selected in grid.Table.SelectedRecords)
                rows.Add((DataRowView)selected.Record.GetData());
            if (rows.Count > 0)
                Clipboard.SetText(GetRecordsText(grid, rows));
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopyRecords(_gridToBeSorted ?? workingOrdersGridGroupingControl);
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GridGroupingControl grid = _gridToBeSorted ?? workingOrdersGridGroupingControl;
            // Only displayed records are added, and ones already selected are skipped.
            foreach (Record record in ShownRecords(grid))
                if (!record.IsSelected())
                    grid.Table.SelectedRecords.Add(record);
            grid.Refresh();
        }

        private void exportToExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GridGroupingControl grid = _gridToBeSorted ?? workingOrdersGridGroupingControl;
            using (var dialog = new SaveFileDialog { Filter = "Excel (*.xls)|*.xls|Text (*.txt)|*.txt", FileName = "TradeBook.xls" })
            {
                if (dialog.ShowDialog(ParentForm) != DialogResult.OK)
                    return;
                // Whatever the extension, the file is tab-separated UTF-8 text. Rows follow the
                // DataView's filter and order, not the grid's sort or grouping.
                File.WriteAllText(dialog.FileName, GetRecordsText(grid, ((DataView)grid.DataSource).Cast<DataRowView>()), Encoding.UTF8);
            }
        }

        /// <summary>Heatmap, blink interval and the two custom sound files, for every tab.</summary>
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var heatmap = new CheckBox { Text = Translator.Instance.GetWord("TradeBook_Heatmap"), Checked = TradeBookOptions.ShowHeatmap, AutoSize = true };
            // NumericUpDown throws for a value above Maximum, so longer intervals show as 60, e.g.
            // 90000 ms.
            var blink = new NumericUpDown { Minimum = 0, Maximum = 60, Value = Math.Min(60, TradeBookOptions.BlinkInterval / 1000) };
            var sound = new TextBox { Text = TradeBookOptions.CustomSoundFile, Width = 220 };
            var ocSound = new TextBox { Text = TradeBookOptions.CustomOCSoundFile, Width = 220 };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] {
                heatmap, new Label { Text = Translator.Instance.GetWord("TradeBook_BlinkInterval"), AutoSize = true }, blink,
                new Label { Text = Translator.Instance.GetWord("TradeBook_CustomSoundOrders"), AutoSize = true }, sound,
                new Label { Text = Translator.Instance.GetWord("TradeBook_CustomSoundTradeReport"), AutoSize = true }, ocSound });
            if (ShowDialog(Translator.Instance.GetWord("TradeBook_Options"), panel) != DialogResult.OK)
                return;
            // Passed through the option handlers, so seconds are turned into milliseconds there.
            UpdateBlinkInterval(null, blink.Value.ToString());
            UpdateCustomSoundOrders(null, sound.Text);
            UpdateCustomSoundTradeReport(null, ocSound.Text);
            _parentForm.ShowHeatmap = heatmap.Checked;
        }
        #endregion

        #region Font size, splitter and sections
        private void SetFontSize(float size)
        {
            foreach (GridGroupingControl grid in new GridGroupingControl[] { workingOrdersGridGroupingControl, historyOrdersGridGroupingControl })
            {
                grid.Appearance.AnyCell.Font.Size = size;
                // Rows are twice the font size, truncated: 8.25 gives 16 and 12 gives 24.
                grid.TableOptions.RecordRowHeight = (int)(size * 2);
                grid.Refresh();
            }
            // Exact comparisons: only the menu sizes tick an item, so a saved size of 11 ticks
            // none.
            largestToolStripMenuItem.Checked = size == 12F;
            largeToolStripMenuItem.Checked = size == 10F;
            mediumToolStripMenuItem.Checked = size == 9F;
            normalToolStripMenuItem.Checked = size == NORMAL_FONT_SIZE;
        }

        private void largestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetFontSize(12F);
        }

        private void largeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetFontSize(10F);
        }

        private void mediumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetFontSize(9F);
        }

        private void normalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetFontSize(NORMAL_FONT_SIZE);
        }

        private void MenuItemCheckedChanged(object sender, EventArgs e)
        {
            var item = (ToolStripMenuItem)sender;
            item.Image = item.Checked ? CALRIRIX.CommonControls.Properties.Resources.Check_Box : null;
        }

        /// <summary>Gives the live section that share of the height, the completed section the rest.</summary>
        private void SetSplitter(int percent)
        {
            // The splitter's own width is left out and the result is kept within both panels'
            // minimums. Example: height 600 and splitter 4 give 596, and 30% gives 178.
            int height = horizontalSplitContainer.Height - horizontalSplitContainer.SplitterWidth;
            horizontalSplitContainer.SplitterDistance = Math.Max(horizontalSplitContainer.Panel1MinSize,
                Math.Min(height - horizontalSplitContainer.Panel2MinSize, height * percent / 100));
        }

        private void splitter30ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetSplitter(30);
        }

        private void splitter50ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetSplitter(50);
        }

        private void splitter70ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetSplitter(70);
        }

        private void workingOrdersSectionControl_ExpansionChanged(object sender, CALRIRIX.CommonControls.SectionClickedEventArgs e)
        {
            // 0 shrinks the live section to its minimum size.
            SetSplitter(e.NewState == CALRIRIX.CommonControls.SectionControl.State.Collapsed ? 0 : 50);
        }

        private void historyOrdersSectionControl_ExpansionChanged(object sender, CALRIRIX.CommonControls.SectionClickedEventArgs e)
        {
            // 100 shrinks the completed section to its minimum size.
            SetSplitter(e.NewState == CALRIRIX.CommonControls.SectionControl.State.Collapsed ? 100 : 50);
        }
        #endregion

        #region Hidden diagnostics
        private IEnumerable<TradeBookDataSet.OrdersRow> AllOrderRows()
        {
            return _businessLayer.TradeBook.DataSet.Orders.Rows.Cast<TradeBookDataSet.OrdersRow>();
        }

        private void traceOrdersButton_Click(object sender, EventArgs e)
        {
            // The child row names are the DataSet relation names used for the nested tables.
            foreach (TradeBookDataSet.OrdersRow row in AllOrderRows())
                CALRIRIX.Business.TradeBook.TradeBook.WriteDebugLine(row.Order.ClientOrderId + " " + row.Order.StatusName + " children: " + row.GetChildRows("Orders_ChildOrders").Length + " trades: " + row.GetChildRows("Orders_Trades").Length);
        }

        private void ShowGridDesigner(GridGroupingControl grid)
        {
            var form = new Form { Text = grid.Name, Size = new Size(400, 600) };
            form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = grid });
            form.Show(ParentForm);
        }

        private void showWorkingOrdersDesignerButton_Click(object sender, EventArgs e)
        {
            ShowGridDesigner(workingOrdersGridGroupingControl);
        }

        private void showHistoryOrdersDesignerButton_Click(object sender, EventArgs e)
        {
            ShowGridDesigner(historyOrdersGridGroupingControl);
        }

        private void showStatisticsSubmitButton_Click(object sender, EventArgs e)
        {
            TradeBookDataSet dataSet = _businessLayer.TradeBook.DataSet;
            MessageBox.Show(this, string.Format("Orders: {0}\r\nChild orders: {1}\r\nTrades: {2}\r\nLive rows: {3}\r\nCompleted rows: {4}",
                dataSet.Orders.Rows.Count, dataSet.ChildOrders.Rows.Count, dataSet.Trades.Rows.Count,
                _workingOrdersDataView == null ? 0 : _workingOrdersDataView.Count, _historyOrdersDataView == null ? 0 : _historyOrdersDataView.Count), "Statistics");
        }

        private void blinkSubmitButton_Click(object sender, EventArgs e)
        {
            // Only records in the display, whose symbol starts with the prefix in any case, are
            // blinked.
            foreach (Record record in ShownRecords(workingOrdersGridGroupingControl))
            {
                BaseOrder order = GetModelOrder(record);
                if (order != null && order.SymbolSfx.StartsWith("VOD", StringComparison.OrdinalIgnoreCase))
                    ((TradeBookGridEngine)record.Engine).BlinkElement(record);
            }
        }

        // Generating local orders needs an order source inside the business layer, which the
        // server-fed trade book does not have; the button stays a no-op.
        private void testPerformanceSubmitButton_Click(object sender, EventArgs e)
        {
        }

        private void dumpOrdersSubmitButton_Click(object sender, EventArgs e)
        {
            foreach (TradeBookDataSet.OrdersRow row in AllOrderRows())
                Logger.LogInfo("Order " + row.Order.ClientOrderId + " " + row.Order.SymbolSfx + " " + row.Order.Direction + " " + row.Order.SizeTotal + " filled " + row.Order.SizeFilled + " " + row.Order.StatusName);
        }

        private bool _loggingEnabled;

        private void switchLoggingSubmitButton_Click(object sender, EventArgs e)
        {
            // Each click flips message logging and the tooltip names the next action.
            _loggingEnabled = !_loggingEnabled;
            _businessLayer.EnableLogging(_loggingEnabled);
            toolTip.SetToolTip(switchLoggingSubmitButton, _loggingEnabled ? "Disable order message logging" : "Enable order message logging");
        }

        private void dealTicketTest_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void submitButton1_Click(object sender, EventArgs e)
        {
            L2Application.CreateComponent("DictionaryViewer", string.Empty);
        }

        private void openTestFormSubmitButton_Click(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
