/*
 * Shows portfolio holdings in a DevExpress grid bound to an AdaptedPositionList of
 * PortfolioRowObject rows, with filter forms, per-column display text, cell colours, a context
 * menu rebuilt on each opening and three running totals. The constructor builds the list and its
 * FilterSet, and OnLoad binds the grid, runs InitColumns and only then attaches the grid and list
 * handlers. SetAllocationIdentifier dispatches BindToHoldings, which unsubscribes the list and
 * binds it to each account of a ProfileDefinition. Each SampleModel applies the filters, works out
 * the single base currency, sums P&L, daily P&L and market value, shows or hides the no-positions
 * picture through BeginInvoke, and raises the three totals events. Dispose runs DisposeCore, which
 * sets the volatile _disposed flag before it frees the filters and the list and detaches the
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.Positions;
using CALRIRIX.Business.Positions.Binding;
using CALRIRIX.Business.Positions.Repository;
using CALRIRIX.Business.Positions.Updates;
using CALRIRIX.Business.Positions.XMLBinding;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.Positions;
using Positions.Filtering;

namespace Positions.Portfolio
{
    /// <summary>
    /// Overrides hooks of PositionsControlBaseDex such as Grid, InitColumns, RenderColumn,
    /// SampleModel, CheckMenuItem and PaintFilterableHeaders. It also uses the base's COL_ column
    /// names, theme colours and render helpers.
    /// </summary>
    public class PortfolioCtlDex : PositionsControlBaseDex
    {
        /// <summary>
        /// Instrument types for which the context menu leaves out Amend Book Cost. IsMtfInstrument
        /// checks membership with an exact, case-sensitive match, so a row with no instrument or no
        /// type is not in the set.
        /// </summary>
        private static readonly string[] validETPInstrumentTypes = new[]
        {

            "ConstantLeverageTradeable",
            "WarrantTradeable",
            "CoveredWarrantTradeable",
        };


        #region Variables

        /// <summary>
        /// Thousands separators and exactly two decimals. For example, 1234.5 formats as "1,234.50"
        /// and -7 formats as "-7.00". Currency prefix and postfix text is wrapped around this
        /// pattern.
        /// </summary>
        private const string STYLE_NUMERIC = "#,0.00";

        /// <summary>
        /// Rows the grid is bound to. The filter set and the totals in SampleModel read from this
        /// same list.
        /// </summary>
        private AdaptedPositionList<PortfolioRowObject> _adaptedPositionList;
        /// <summary>
        /// Built over _adaptedPositionList in the constructor and holding the three filter forms.
        /// ApplyFilters on it is the first step of each SampleModel, and the stats it returns
        /// decide whether the no-positions picture shows.
        /// </summary>
        private FilterSet<PortfolioRowObject> _filterSet;
        /// <summary>
        /// Toggle state passed into CheckColumnHeaderClicked and replaced by its result on each
        /// left click that lands outside a data cell.
        /// </summary>
        private bool _showFindPanel;
        /// <summary>
        /// Field name of the stock description column. It is the default sort column, the column
        /// whose header click may toggle the find panel, and it is one of the headers painted as
        /// filterable.
        /// </summary>
        private const string SearchColName = "DisplayName";
       

        /// <summary>
        /// Totals of base-currency P&amp;L, daily P&amp;L and market value. Each is
        /// PositionRowObject.NoPrice when it cannot be computed, and the Raise calls pass a
        /// matching isValid flag.
        /// </summary>
        private decimal _dBalance;
        private decimal _dDailyBalance;
        private decimal _dAggregateValueOfHoldings;
        /// <summary>
        /// The one base currency shared by every row. It is null when the list is empty or the rows
        /// use more than one base currency, and then all totals become NoPrice.
        /// </summary>
        private Currency _accountCurrency;

        /// <summary>
        /// Filter forms keyed by the row property names Account, AccountName and Name. OnLoad sets
        /// the account flag on the first and sorting on the other two, and ClearFilterItem1Click
        /// cancels either the account form or the symbol form.
        /// </summary>
        private readonly FilterForm _filterFormAccount = new FilterForm("Account");
        private readonly FilterForm _filterFormAccountName = new FilterForm("AccountName");
        private readonly FilterForm _filterFormSymbol = new FilterForm("Name");

        /// <summary>
        /// Supplied from outside through SetMenu, so it stays null until that call. DisposeCore
        /// detaches its Click handler only when it was set.
        /// </summary>
        private ToolStripMenuItem _clearFilterItem1;

        /// <summary>
        /// Volatile because SampleModel reads it on the sampler thread while DisposeCore sets it on
        /// the UI thread.
        /// </summary>
        private volatile bool _disposed = false;


        /// <summary>
        /// Row timestamps used by FlashTick to end a row's flash highlight. The base class fills it
        /// from OnBoundListChanged.
        /// </summary>
        private readonly SortedList<int, DateTime> _flashingRows = new SortedList<int, DateTime>();

        /// <summary>
        /// Holds the last argument given to BindToHoldings when that argument was a
        /// ProfileDefinition, and null otherwise.
        /// </summary>
        private ProfileDefinition _theAcc;

        /// <summary>
        /// Records whether the Consideration column should be visible. Only
        /// ConsiderationColShowHide and ShowConsiderationItemClick change it.
        /// </summary>
        private bool _showingConsideration;

        /// <summary>
        /// Columns painted with the filterable header colour, together with SearchColName.
        /// </summary>
        private string[] FilterableColumns = new string[]
            {"Account", "AccountName"};

        /// <summary>
        /// Exposed through HeaderContextMenuStrip and set to null in DisposeCore.
        /// </summary>
        private ContextMenuStrip _headerContextMenuStrip;

        /// <summary>
        /// Written from outside through ColumnToBeSorted. ClearFilterItem1Click compares it with
        /// COL_Account to pick the filter to cancel, and the empty starting value picks the symbol
        /// filter.
        /// </summary>
        private string _columnToBeSorted = string.Empty;


        /// <summary>
        /// Shared Translator used for the column captions in InitColumns and the menu texts in
        /// PerformTranslations.
        /// </summary>
        private readonly Translator _translator = Translator.Instance;

        /// <summary>
        /// Owns the image list and the two context menus made in InitializeComponent. Dispose
        /// disposes it only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ImageList DealStateImages;
        private ContextMenuStrip FontSizeMenuStrip;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        /// <summary>
        /// Context menu given to the grid in OnLoad. OpenPositionsMenuOpening clears and refills
        /// its items each time it opens.
        /// </summary>
        private L2ContextMenu OpenPositionsMenu;
        private ToolStripMenuItem AmendBookCostItem;
        private ToolStripMenuItem ShowConsiderationItem;
        private ToolStripMenuItem ExportItem;
        private ToolStripMenuItem copySelectionItem;
        private ToolStripMenuItem fontSizeToolStripMenuItem;
        private ToolStripMenuItem normalToolStripMenuItem;
        private ToolStripMenuItem mediumToolStripMenuItem;
        private ToolStripMenuItem largeToolStripMenuItem;
        private ToolStripMenuItem largestToolStripMenuItem;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        /// <summary>
        /// Picture docked over the whole control. ShowNoPositions and HideNoPositions switch its
        /// visibility from SampleModel.
        /// </summary>
        private PictureBox NoOpenPositions;
        private ResetFilterControl _filterResetControl;
        /// <summary>
        /// Exposed as Grid. gridView1 is its main view and the only view in its collection.
        /// </summary>
        private L2GridControl gridControl1;
        private L2GridView gridView1;

        #endregion

        #region Events

        /// <summary>
        /// Raised by FireBookCostUpdate, with a BookCostUpdate as the object argument, when Amend
        /// Book Cost is clicked for a single portfolio row.
        /// </summary>
        public event SingleParamDelegate<object> AmendBookCostEvent;

        #endregion

        #region Constructor

        /// <summary>
        /// Uses the shared UserManager. The second constructor takes an IUserManager so the user
        /// source can be supplied.
        /// </summary>
        public PortfolioCtlDex(System.ComponentModel.IContainer container) : this(container, UserManager.Instance)
        {
        }

        /// <summary>
        /// Every filter and list field is created here, so OnLoad, SampleModel and DisposeCore can
        /// use them without null checks on the list or filter set.
        /// </summary>
        public PortfolioCtlDex(System.ComponentModel.IContainer container, IUserManager userManager) : base(container, userManager)
        {
            // Creates the grid, menus, picture box and reset control that OnLoad configures later.
            InitializeComponent();
            // The filter set wraps the adapted list, so the list must exist before the filter set
            // is created. All three filter forms must be added before OnLoad configures them.
            _positionsController = PositionsController.Instance;
            _adaptedPositionList =
                new AdaptedPositionList<PortfolioRowObject>(new PosScreenPortfolioAdapterFactory(),
                                                            ListChangedTypeMask.All, null);
            _filterSet = new FilterSet<PortfolioRowObject>(_adaptedPositionList, this);

            // All three forms belong to the one filter set, so the ApplyFilters call in
            // SampleModel covers them together.
            _filterSet.Add(_filterFormAccount);
            _filterSet.Add(_filterFormAccountName);
            _filterSet.Add(_filterFormSymbol);
        }

        #endregion

        #region Properties

        /// <summary>
        /// ConsiderationColShowHide and OnLoad reach the grid through this property, for example by
        /// reading Grid.MainView and Grid.Location.
        /// </summary>
        public override GridControl Grid => gridControl1;

     


        /// <summary>
        /// Returns _adaptedPositionList as a BindingList. BoundList_ListChanged indexes it with
        /// e.NewIndex, and FlashTick and OnBoundListChanged receive it.
        /// </summary>
        public BindingList<PortfolioRowObject> BoundList
        {
            get { return _adaptedPositionList; }
        }

        /// <summary>
        /// Returns false for a null list and for a list with no rows. For example, a list holding
        /// three rows gives true.
        /// </summary>
        public bool HasData
        {
            get { return (_adaptedPositionList != null) && (_adaptedPositionList.Count > 0); }
        }

        public bool ShowingConsideration
        {
            get { return _showingConsideration; }
            // Both setting the property and the menu click go through ConsiderationColShowHide, so
            // the flag and the column visibility stay in step.
            set { ConsiderationColShowHide(value); }
        }

        /// <summary>
        /// Does nothing to the grid when the main view is not a GridView or the column is not
        /// found, but the flag is still stored.
        /// </summary>
        private void ConsiderationColShowHide(bool showing)
        {
            _showingConsideration = showing;
            var view = Grid.MainView as GridView;
            if (view != null)
            {
                // The column is looked up by the string COL_Consideration. A null result leaves
                // the grid's visibility as it was.
                GridColumn col = view.Columns[COL_Consideration];
                if (col != null) col.Visible = showing;
            }
        }

        #endregion

        #region Override Methods


        #region Loading Columns


        /// <summary>
        /// Binding, appearance and InitColumns must run before the handlers are attached, so the
        /// custom draw and display-text handlers only ever see configured columns.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // InitColumns below configures whatever columns view.Columns holds after this binding,
            // so the binding has to come first.
            gridControl1.DataSource = _adaptedPositionList;

            // The grid gets OpenPositionsMenu, while the control itself keeps FontSizeMenuStrip as
            // set in InitializeComponent.
            gridControl1.ContextMenuStrip = OpenPositionsMenu;

            // Theme appearance is applied before InitColumns, so the per-column alignment and
            // format settings made there come afterwards.
            PositionsGridHelper.Appearance(gridControl1, gridView1, _theme);
            InitColumns(gridView1);

            // Setting Checked to true and then false makes CheckedChanged fire for
            // MenuItemCheckedChanged even when the item starts unchecked. The item ends unchecked,
            // which matches the hidden Consideration column.
            ShowConsiderationItem.Checked = true;
            ShowConsiderationItem.Checked = false;

            // CheckMenuItem checks only the item whose Text matches and unchecks the rest, so the
            // last call wins. Normal ends up checked, and the same text is matched in both
            // font-size menus.
            CheckMenuItem(largestToolStripMenuItem);
            CheckMenuItem(largeToolStripMenuItem);
            CheckMenuItem(mediumToolStripMenuItem);
            CheckMenuItem(normalToolStripMenuItem);

            // Stays visible until the first SampleModel finds rows and calls HideNoPositions.
            NoOpenPositions.Visible = true;

            // Each handler attached here is removed in DisposeGrid, so a new handler added here
            // needs a matching removal there.
            gridView1.CustomRowCellEdit += GridView1_CustomRowCellEdit;
            gridView1.RowStyle += GridView1_RowStyle;
            gridView1.CustomColumnDisplayText += GridView1_CustomColumnDisplayText;
            gridView1.CustomDrawCell += GridView1_CustomDrawCell;
            gridView1.MouseUp += GridView1_MouseUp;

            // List changes either repaint one description cell or go to the base flash handling;
            // see BoundList_ListChanged.
            BoundList.ListChanged += BoundList_ListChanged;

            // The forms are configured here, after the constructor has already added them to the
            // filter set.
            _filterFormAccount.SetAccountFlag();
            _filterFormSymbol.SetSorting();
            _filterFormAccountName.SetSorting();

            _filterResetControl.Visible = false;
            // Placed over the grid's top-left corner. It stays hidden until a filter is active.
            _filterResetControl.Size = new Size(14, 14);
            _filterResetControl.Location = Grid.Location;
            _filterResetControl.BackColor = Color.Black;

            // After this call, the items under fontSizeToolStripMenuItem carry translated text,
            // while those under toolStripMenuItem1 keep their designer text. CheckMenuItem
            // compares Text, so the two menus match only where the words are equal.
            PerformTranslations();
            // Hides the Consideration column again after InitColumns made it visible at index 18.
            ShowingConsideration = false;

            // Passes the same column set that PaintFilterableHeaders colours: SearchColName and
            // the two FilterableColumns.
            ConfigureFilterableColumns(gridView1, SearchColName, FilterableColumns);

        }

        /// <summary>
        /// A left click that lands outside any data cell, such as on a column header, may toggle
        /// the find panel. Clicks on cells are ignored here.
        /// </summary>
        private void GridView1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // If the view info is not a GridViewInfo, the click is ignored.
                var info = gridView1.GetViewInfo() as GridViewInfo;
                GridHitInfo hit1 = gridView1.CalcHitInfo(e.Location);
                if (info != null)
                {
                    // A null cell, or a cell with no column or no view, counts as a click outside
                    // the data area, such as on a header or on empty space.
                    GridCellInfo cell = info.GetGridCellInfo(hit1);
                    if (!(cell?.Column != null && cell.Column.View != null))
                    {
                        // The returned value replaces the stored toggle, so the next such click
                        // starts from the new state.
                        _showFindPanel = CheckColumnHeaderClicked(_showFindPanel, SearchColName, gridView1, e.Location);
                    }
                }
            }
        }

        /// <summary>
        /// When sorting is cleared, the grid falls back to ascending order by stock description,
        /// the same default set in InitColumns.
        /// </summary>
        protected override void OnSortingCleared()
        {
            var searchCol = gridView1.Columns[SearchColName];
            if (searchCol != null)
            {
                searchCol.SortOrder = ColumnSortOrder.Ascending;
            }
        }

        private void GridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // All per-cell painting goes through the overridden RenderColumn, which calls the base
            // version at its end.
            RenderColumn(e, gridView1);
        }

        /// <summary>
        /// Runs for every painted cell. Symbols starting with "FM" get no P&amp;L colouring, and
        /// their daily P&amp;L cell is blanked.
        /// </summary>
        protected override void RenderColumn(RowCellCustomDrawEventArgs e, GridView gridView)
        {
            // The cast throws for a row that is not an OpenPositionRowObject. A null row skips the
            // switch and goes straight to the base call.
            var entry = (OpenPositionRowObject)gridView1.GetRow(e.RowHandle);

            if (entry != null)
            {
                switch (e.Column.FieldName)
                {
                    case COL_ProfitLoss:
                        // A null symbol counts as not starting with "FM", so such rows still get
                        // RenderPL.
                        if (entry.Symbol == null || !entry.Symbol.StartsWith("FM"))
                        {
                            RenderPL(e, entry);
                        }
                        break;
                    case "DailyProfitLoss":
                        // Here too a null symbol falls through to RenderDailyPL, so only non-null
                        // "FM" symbols are blanked.
                        if (entry.Symbol != null && entry.Symbol.StartsWith("FM"))
                        {
                            e.DisplayText = string.Empty;
                        }
                        else
                        {
                            RenderDailyPL(e, entry);
                        }
                        break;
                    case COL_Consideration:
                        // The comparison uses Math.Abs because the NoPrice sentinel can appear
                        // with either sign.
                        if (Math.Abs(entry.Consideration) != PositionRowObject.NoPrice)
                        {
                            string styleStringConsideration = STYLE_NUMERIC;
                            Currency currency = null;

                            if (GetDisplayCurrency() == Positions.Adapters.DisplayCurrencyModes.Default)
                            {
                                currency = entry.OrderCurrency;
                            }
                            else if (GetDisplayCurrency() == Positions.Adapters.DisplayCurrencyModes.BaseCurrency &&
                                     entry.Position.IsBaseCurrencyConversionValid)
                            {
                                currency = entry.BaseCurrency;
                            }

                            if (currency != null)
                            {
                                styleStringConsideration = currency.Prefix + styleStringConsideration +
                                                           currency.Postfix;
                            }

                        }
                        break;
                }
            }

            // The base version runs after the switch for every column, including columns this
            // switch does not handle.
            base.RenderColumn(e, gridView);
        }


        /// <summary>
        /// Negative P&amp;L is shown in _ProfitText. Zero and positive values keep the default
        /// colour.
        /// </summary>
        private void RenderPL(RowCellCustomDrawEventArgs e, OpenPositionRowObject row)
        {
            var profitLoss = row.ProfitLoss;
            if (profitLoss < 0)
            {
                e.Appearance.ForeColor = _ProfitText;
            }
        }

        private void RenderDailyPL(RowCellCustomDrawEventArgs e, OpenPositionRowObject row)
        {
            // Same rule as RenderPL, applied to DailyProfitLoss. For example, -0.01 gets
            // _ProfitText and 0 keeps the default colour.
            var dailyProfitLoss = row.DailyProfitLoss;
            if (dailyProfitLoss < 0)
            {
                e.Appearance.ForeColor = _ProfitText;
            }
        }

        /// <summary>
        /// HighPriority lets the flash colour override other row appearances. Rows that are not
        /// flashing give up that priority so normal styling applies.
        /// </summary>
        private void GridView1_RowStyle(object sender, RowStyleEventArgs e)
        {
            // Flash is read from the row object. FlashTick, called from SampleModel, ends a row's
            // flash using _flashingRows.
            var entry = (PositionRowObject)gridView1.GetRow(e.RowHandle);

            if (entry == null) return;

            if (entry != null && entry.Flash)
            {
                e.Appearance.BackColor = _crFlashRow;
                e.HighPriority = true;
            }
            else
            {
                e.HighPriority = false;
            }
        }

        /// <summary>
        /// A MarketStatus change only repaints the description cell, and it skips the flash
        /// handling that other changes go through.
        /// </summary>
        private void BoundList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged &&
                e.PropertyDescriptor != null &&                
                e.PropertyDescriptor.DisplayName == "MarketStatus")
            {
                // FindRow maps the list item at e.NewIndex to its grid row handle, which can
                // differ from the list index when the grid is sorted or filtered.
                int row = gridView1.FindRow(BoundList[e.NewIndex]);
                // The cell is found by the field name DisplayName, which is the same string as
                // SearchColName.
                gridView1.RefreshRowCell(row, gridView1.Columns["DisplayName"]);
            }
            else
            {
                // All other changes, including adds, removes and other property changes, go to the
                // base handler along with the flash list and the view.
                OnBoundListChanged(sender, e, BoundList, _flashingRows, gridView1);
            }
        }

        /// <summary>
        /// Display text is looked up from the list-source index, so formatting follows the row
        /// object even when the grid is sorted or filtered.
        /// </summary>
        private void GridView1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // The list index is turned into a handle and back into a row. A row the view cannot
            // resolve gives null, and the grid's own text is then kept.
            var rowHandle = gridView1.GetRowHandle(e.ListSourceRowIndex);
            var row = gridView1.GetRow(rowHandle) as PortfolioRowObject;

            // Rows that are not PortfolioRowObject also keep the default text.
            if (row == null) return;

            // Quantity text comes from the base RenderColumnSize.
            if (e.Column.FieldName == COL_Size)
            {
                RenderColumnSize(e, row);
            }else if (e.Column.FieldName == "MarketValue" || e.Column.FieldName == "BookCost")
            {
                // MarketValue and BookCost must hold boxed decimals for SetNumericStyle's casts.
                SetNumericStyle(e, row);
            }
            else if (e.Column.FieldName == "DailyProfitLoss" || e.Column.FieldName == COL_ProfitLoss)
            {
                // When permissions hide prices, both P&L columns show INVALID_PNL_TEXT and no
                // number.
                if (!row.ShowPricesFromPermissions)
                {
                    e.DisplayText = INVALID_PNL_TEXT;
                }
                else
                {
                    RenderPLs(e, row);
                }
            }
            else if (e.Column.FieldName == COL_Consideration)
            {
                // In Default mode this shows the order-currency consideration, and in BaseCurrency
                // mode the base-currency figure. Any other mode shows 0.00 with no currency text.
                string styleString = STYLE_NUMERIC;
                decimal consideration = 0;
                Currency currency = null;
                if (GetDisplayCurrency() == Positions.Adapters.DisplayCurrencyModes.Default)
                {
                    consideration = row.Consideration;
                    currency = row.OrderCurrency;
                }
                else if (GetDisplayCurrency() == Positions.Adapters.DisplayCurrencyModes.BaseCurrency)
                {
                    currency = row.BaseCurrency;
                    consideration = row.BaseCurrencyConsideration;
                }

                if (currency != null)
                {
                    styleString = currency.Prefix + styleString + currency.Postfix;
                }

                // For example, a Prefix of "$" and an empty Postfix give "$#,0.00", so 1234.5
                // shows as "$1,234.50".
                e.DisplayText = consideration.ToString(styleString);
            }
            else if (e.Column.FieldName == COL_Latest)
            {
                // Rows whose symbol starts with "FM" show no market price, in line with their P&L
                // handling.
                if (row.Symbol != null && row.Symbol.StartsWith("FM"))
                {
                    e.DisplayText = string.Empty;
                }
                else
                {
                    // All other rows get their price text from the base RenderColumnCurrentPrice.
                    RenderColumnCurrentPrice(e, row);
                }
            }

        }

        /// <summary>
        /// NoPrice and negative values show as blank. With no currency, styleString stays empty and
        /// decimal.ToString("") uses the general format, so 1234.5 shows as "1234.5".
        /// </summary>
        private void SetNumericStyle(CustomColumnDisplayTextEventArgs e, PortfolioRowObject row)
        {
            string styleString = String.Empty;
            Currency currency = null;

            // The casts assume the column holds decimal values. Any other boxed type throws here.
            if (PositionRowObject.NoPrice == (decimal)e.Value || (decimal)e.Value < 0)
            {
                // For example, a value of -5 shows blank, so negative market values and book costs
                // are never displayed.
                e.DisplayText = string.Empty;
            }
            else
            {
                // The display mode decides whether the order currency or the base currency is
                // wrapped around the number.
                if (GetDisplayCurrency() == Positions.Adapters.DisplayCurrencyModes.Default)
                {
                    currency = row.OrderCurrency;
                }
                else if (GetDisplayCurrency() == Positions.Adapters.DisplayCurrencyModes.BaseCurrency)
                {
                    currency = row.BaseCurrency;
                }

                if (currency != null)
                {
                    // With a Prefix of "$" and an empty Postfix, 250 shows as "$250.00".
                    styleString = currency.Prefix + STYLE_NUMERIC + currency.Postfix;

                }
                e.DisplayText = ((decimal)e.Value).ToString(styleString);
            }           
        }

        /// <summary>
        /// When no currency is chosen, DisplayText is left as the grid's own formatted text.
        /// </summary>
        private void RenderPLs(CustomColumnDisplayTextEventArgs e, OpenPositionRowObject row)
        {

            // e.Value must be a boxed decimal, or the cast throws. Unlike SetNumericStyle,
            // negative values are kept, and only the exact NoPrice value is blanked.
            var value = (decimal) e.Value;
            if (value == PositionRowObject.NoPrice)
            {
                e.DisplayText = string.Empty;
            }
            else
            {
                Currency currency = null;
                if (GetDisplayCurrency() == Positions.Adapters.DisplayCurrencyModes.Default)
                {
                    currency = row.OrderCurrency;
                }
                else if (GetDisplayCurrency() == Positions.Adapters.DisplayCurrencyModes.BaseCurrency)
                {
                    currency = row.BaseCurrency;
                }

                if (currency != null)
                {
                    // For example, -12.3 with a Prefix of "$" shows as "-$12.30", because a
                    // one-section custom format puts the minus sign in front of the whole result.
                    string styleString = currency.Prefix + STYLE_NUMERIC + currency.Postfix;
                    e.DisplayText = value.ToString(styleString);
                }
            }
        }

        /// <summary>
        /// Matches on FieldName, except for the two branches that check column.Name. Renamed
        /// columns keep these Names, and other code looks them up by them. VisibleIndex values set
        /// the order of the visible columns.
        /// </summary>
        protected override void InitColumns(GridView view)
        {
            // Each column takes only the first branch that matches. The Name-based checks further
            // down therefore apply only to columns whose FieldName matched no earlier branch.
            foreach (GridColumn column in view.Columns)
            {
                if (column.FieldName == "LastModifiedDate")
                {
                    column.Caption = "Last Trade Date";
                    column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
                }
                else if (column.FieldName == "MarketValueBaseCurrency")
                {
                    // This base-currency market value is hidden from view, but
                    // UpdateAggregateValueOfHoldings still sums it from each row object.
                    column.Visible = false;
                }
                else if (column.FieldName == "BookCost")
                {
                    column.Caption = "Book Cost";
                    column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
                }
                else if (column.FieldName == "StockCode")
                {
                    column.Caption = "Stock Code";
                    column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
                }
                else if (column.FieldName == "MarketValue")
                {
                    column.Caption = "Market Value";
                    column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
                    // "0.00##" keeps two to four decimals. For example, 1.5 shows as "1.50" and
                    // 1.23456 shows as "1.2346".
                    column.DisplayFormat.FormatString = "0.00##";
                }
                else if (column.FieldName == COL_LimitPrice)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == COL_StopPrice)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == COL_TradeDate)
                {
                    // Translated captions are looked up by key on every InitColumns call, while
                    // the other branches set fixed English captions.
                    column.Caption = _translator.GetWord("PositionsGrid_TradeDate");
                    column.Name = COL_TradeDate;
                    column.Width = 80;
                    // The VisibleIndex values used here are 0 for description, 2 for account, 4
                    // for trade date, 5 for average price, 7 for quantity, 11 for market price, 12
                    // for P&L, 15 for channel and 18 for consideration.
                    column.VisibleIndex = 4;
                }
                else if (column.FieldName == COL_ProfitLoss)
                {
                    column.Caption = _translator.GetWord("PositionsGrid_ProfitLoss");
                    column.Name = "PL";
                    column.Width = 80;
                    column.VisibleIndex = 12;
                }
                else if (column.FieldName == COL_ProfitLossPerc)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == COL_Consideration)
                {
                    column.Caption = _translator.GetWord("PositionsGrid_Consideration");
                    column.Name = COL_Consideration;
                    column.Width = 100;
                    column.VisibleIndex = 18;
                    column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
                }
                else if (column.FieldName == COL_AssetType)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == COL_Latest)
                {
                    // FM rows show this column blank; see GridView1_CustomColumnDisplayText.
                    column.Caption = "Market Price";
                    column.Name = COL_Latest;
                    column.Width = 65;
                    column.VisibleIndex = 11;
                    column.DisplayFormat.FormatString = "0.00##";
                }
                else if (column.FieldName == COL_ContractExpiryDate)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "InstrumentExpireDate")
                {
                    // Made visible with a fixed width but no VisibleIndex, so its position is left
                    // to the grid.
                    column.Visible = true;
                    column.Width = 140;
                    column.Caption = "Instrument Expire Date";
                }
                else if (column.FieldName == COL_Period)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == COL_Account)
                {
                    column.Caption = _translator.GetWord("PositionsGrid_Account");
                    column.Name = COL_Account;
                    column.Width = 55;
                    column.VisibleIndex = 2;
                }
                else if (column.FieldName == COL_AccountName)
                {
                    column.Caption = _translator.GetWord("PositionsGrid_Name");
                    column.Name = COL_AccountName;
                    column.Visible = true;
                    column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
                }
                else if (column.FieldName == SearchColName)
                {
                    column.Caption = "Stock Description";
                    column.Name = "Market";
                    column.Width = 200;
                    column.VisibleIndex = 0;
                    // This is the default sort, and OnSortingCleared restores it.
                    column.SortOrder = ColumnSortOrder.Ascending;
                    column.OptionsColumn.AllowEdit = true;
                    column.OptionsColumn.ReadOnly = false;
                }
                else if (column.FieldName == COL_BS)
                {
                    column.Caption = _translator.GetWord("PositionsGrid_BuySell");
                    column.Name = "BuySell";
                    column.Visible = false;
                }
                else if (column.FieldName == COL_Deposit)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == COL_Size)
                {
                    column.Caption = "Quantity";
                    column.Name = COL_Size;
                    column.Width = 65;
                    column.VisibleIndex = 7;
                    // The format string applies only when FormatType is Numeric, which is why both
                    // are set.
                    column.DisplayFormat.FormatType = FormatType.Numeric;
                    // Whole numbers with thousands separators. For example, 1234567.8 shows as
                    // "1,234,568".
                    column.DisplayFormat.FormatString = "#,###,###,###,###,##0";
                }
                else if (column.FieldName == COL_OpenPrice)
                {
                    column.Caption = "Average Price";
                    column.Name = "Opening";
                    column.Width = 65;
                    column.VisibleIndex = 5;
                    column.DisplayFormat.FormatString = "0.00##";
                }
                else if (column.FieldName == COL_StopType)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == COL_Channel)
                {
                    column.Caption = _translator.GetWord("PositionsGrid_Channel");
                    column.Name = COL_Channel;
                    column.Width = 100;
                    column.VisibleIndex = 15;
                    column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
                    // The channel column is shown only to bet input users.
                    column.Visible = _userManager.IsBetInputUser;
                }
                else if (column.FieldName == COL_DisplayKnockoutLevel)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == COL_AutoRoll)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "Visible")
                {
                    column.Visible = false;
                }
                else if (column.Name == COL_Channel)
                {
                    column.Visible = false;
                }
                else if (column.Name == COL_DisplayKnockoutLevel)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "DailyProfitLoss")
                {
                    // Its text comes from RenderPLs, or from INVALID_PNL_TEXT when prices are
                    // hidden by permissions.
                    column.Visible = true;
                    column.Caption = _translator.GetWord("PositionsGrid_DailyPL");
                }
                else if (column.FieldName == "BaseCurrencyProfitLoss")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "BaseCurrencyDailyProfitLoss")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "BaseCurrencyConsideration")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "PrimaryKey")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "Age")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "InsertRow")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "Instrument")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "ShowPricesFromPermissions")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "DealID")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "Symbol")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "Direction")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "bDirection")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "BaseCurrencyDeposit")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "IsMargined")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == COL_StopDistance)
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "TrailingStopDistance")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "TrailingStopIncrement")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "OrderCurrency")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "BaseCurrency")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "Position")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "MarketStatus")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "BaseElement")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "VWAPPrice")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "Flash")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == "BaseExchangeRate")
                {
                    column.Visible = false;
                }
                else if (column.FieldName == COL_Isin)
                {
                    // Shown without a VisibleIndex, like InstrumentExpireDate.
                    column.Visible = true;
                    column.Caption = "ISIN";
                }
            }
        }

        /// <summary>
        /// Acts only when exactly one row is selected and its position is a PortfolioDefinition.
        /// Otherwise nothing is raised.
        /// </summary>
        private void AmendBookCostItemClick(object sender, EventArgs e)
        {
            // Both flags from GetSelectedRows are discarded here, and only the row list is used.
            var selectedPositions = GetSelectedRows(out _, out _);
            if (selectedPositions != null && selectedPositions.Count == 1)
            {
                var portfolio = selectedPositions[0].Position as CALRIRIX.Business.PortfolioDefinition;
                if (portfolio != null)
                {
                    string bookCost = portfolio.BookCost;
                    double costVal;
                    // A numeric book cost is reformatted, so "1234.5" becomes "1,234.50". Text
                    // that does not parse is passed on unchanged. Parsing follows the current
                    // culture.
                    if (double.TryParse(portfolio.BookCost, out costVal))
                    {
                        bookCost = string.Format("{0:#,0.00}", costVal);
                    }
                    // The update carries the formatted book cost together with the account, name,
                    // quantity, currency and deal ID of the selected position.
                    var bookCostUpdate = new BookCostUpdate(bookCost, portfolio.Account, portfolio.Name, portfolio.Quantity, portfolio.Currency, portfolio.DealID);
                    FireBookCostUpdate(bookCostUpdate);
                }
            }
        }

        #endregion


        /// <summary>
        /// The delegate is copied first so that unsubscribing on another thread cannot null it
        /// between the check and the call.
        /// </summary>
        private void FireBookCostUpdate(BookCostUpdate bookCostUpdate)
        {
            SingleParamDelegate<object> ev = AmendBookCostEvent;
            ev?.Invoke(bookCostUpdate);
        }

        private void ShowConsiderationItemClick(object sender, EventArgs e)
        {
            // The click flips the stored flag instead of reading Checked. CheckOnClick also flips
            // Checked, so the two stay in step as long as nothing sets only one of them.
            _showingConsideration = !_showingConsideration;
            ConsiderationColShowHide(_showingConsideration);
        }

        /// <summary>
        /// Order matters here. Filters are applied first, then the account currency is set, because
        /// UpdatePL and UpdateAggregateValueOfHoldings both read _accountCurrency.
        /// </summary>
        public override void SampleModel()
        {
           // The base sample runs before the handle and disposal check, so it runs even when this
           // control returns early.
           base.SampleModel();

            FilterSetStats stats = null;

            // Skipped before the handle exists or after DisposeCore, since the grid and controls
            // may not be usable.
            if (!IsHandleCreated || _disposed) return;
            try
            {
                // The stats returned here are used below, after the totals are computed.
                stats = _filterSet.ApplyFilters();

                UpdateAccountCurrency(_adaptedPositionList);
                UpdatePL(_adaptedPositionList);
                UpdateAggregateValueOfHoldings(_adaptedPositionList);
            }
            catch (ThreadAbortException)
            {
                // The runtime raises ThreadAbortException again at the end of this catch, so the
                // code after the try block does not run in that case.
                Logger.LogDebug("Sampler thread exiting");
            }
            catch (Exception ex)
            {
                // Other exceptions are logged at info level and not rethrown. Any total not yet
                // recomputed keeps its value from the previous sample.
                Logger.LogInfo("Error updating Open Positions grid, window maybe shutting down - " + ex.Message);
            }

            // stats stays null when an exception was caught. In that case the filter stats and the
            // no-positions image are left as they were, but the totals events below still fire.
            if (stats != null)
            {
                // Filter stats are updated only after ApplyFilters succeeded.
                UpdateFilterStats(stats);

                // A TotalSize above zero hides the picture and advances flashing. Zero shows the
                // picture and skips FlashTick.
                if (stats.TotalSize > 0 )
                {
                    HideNoPositions();
                    FlashTick(_flashingRows, gridView1, BoundList);

                }
                else
                {
                    ShowNoPositions();
                }
            }

            // These events are raised on every sample, even if nothing changed. isValid is false
            // whenever the total holds the NoPrice sentinel.
            RaiseAggregateValueOfHoldingsChanged(_dAggregateValueOfHoldings, _dAggregateValueOfHoldings != PositionRowObject.NoPrice, _accountCurrency);
            // Each event is raised on the thread that ran SampleModel and is not marshalled to the
            // UI thread. The currency passed is null for mixed currencies or an empty list.
            RaiseBalanceChanged(_dBalance, Math.Abs(_dBalance) != PositionRowObject.NoPrice, _accountCurrency);
            RaiseDailyBalanceChanged(_dDailyBalance, Math.Abs(_dDailyBalance) != PositionRowObject.NoPrice, _accountCurrency);
        }

        /// <summary>
        /// BindToHoldings goes through PositionsController.DispatchCommand rather than running
        /// directly on the calling thread.
        /// </summary>
        public void SetAllocationIdentifier(IAllocationIdentifier theAllocID)
        {
           PositionsController.DispatchCommand<IAllocationIdentifier>(BindToHoldings, theAllocID);         
        }


        private delegate void BindToPositionsDel(IAllocationIdentifier theAllocID);

        /// <summary>
        /// Local delegate type that hides System.Action inside this class. ShowNoPositions and
        /// HideNoPositions wrap themselves in it for BeginInvoke.
        /// </summary>
        private delegate void Action();

        /// <summary>
        /// Unsubscribing first clears the bindings for the previous profile, so its rows do not mix
        /// with the new one. A non-ProfileDefinition argument leaves the list unbound.
        /// </summary>
        private void BindToHoldings(object theAllocID)
        {
            _theAcc = theAllocID as ProfileDefinition;

            _positionsController.Unsubscribe<PortfolioRowObject>(_adaptedPositionList);

            var profileDefinition = theAllocID as ProfileDefinition;
            // Every account key in the profile's map is bound into the same _adaptedPositionList.
            // A null Account is not equal to "", so it is passed on to BindToPhysicalHoldings.
            if (profileDefinition != null)
                foreach (var acc in profileDefinition.map.Keys)
                {
                    // Entries with an empty account string are not bound.
                    if (acc.Account == "")
                        continue;
                    else _positionsController.BindToPhysicalHoldings(_adaptedPositionList, acc.Account);
                }
        }

        /// <summary>
        /// A single row with a different ISO code clears the currency. For example, GBP, GBP, USD
        /// gives null. An empty list also leaves it null.
        /// </summary>
        private void UpdateAccountCurrency(IEnumerable<PortfolioRowObject> entries)
        {
            // Reset on every sample, so a currency from an earlier sample never carries over.
            _accountCurrency = null;
            foreach (var entry in entries)
            {
                if (_accountCurrency == null)
                {
                    // A first row with a null BaseCurrency leaves the field null, and the next row
                    // sets it instead. A later null BaseCurrency throws on IsoCode; SampleModel
                    // catches that, and the two total updates are skipped for that sample.
                    _accountCurrency = entry.BaseCurrency;
                }
                else if (_accountCurrency.IsoCode != entry.BaseCurrency.IsoCode)
                {
                    _accountCurrency = null;
                    break;
                }
            }
        }

        /// <summary>
        /// Sums base-currency P&amp;L, for example 10.50 + -3.00 = 7.50. One entry without a value
        /// sets that total to NoPrice; the other total still sums every entry.
        /// </summary>
        private void UpdatePL(IEnumerable<PortfolioRowObject> entries)
        {
            // The sums are kept in locals and written to the fields only after the loop ends. If
            // the loop fails partway, the catch sets both fields to NoPrice instead.
            decimal dBalance = 0;
            decimal dDailyBalance = 0;
            if (_accountCurrency == null)
            {
                _dBalance = PositionRowObject.NoPrice;
                _dDailyBalance = PositionRowObject.NoPrice;
            }
            else
            {
                try
                {
                    foreach (var entry in entries)
                    {
                        // Once a sum becomes NoPrice, it stays NoPrice for the rest of the loop.
                        // For example, rows of 5, NoPrice and 2 give NoPrice, not 7.
                        if (dBalance != PositionRowObject.NoPrice && Math.Abs(entry.BaseCurrencyProfitLoss) != PositionRowObject.NoPrice)
                        {
                            // A decimal OverflowException from this addition is caught below, and
                            // both totals then become NoPrice.
                            dBalance += entry.BaseCurrencyProfitLoss;
                        }
                        else
                        {
                            dBalance = PositionRowObject.NoPrice;
                        }

                        if (dDailyBalance != PositionRowObject.NoPrice && Math.Abs(entry.BaseCurrencyDailyProfitLoss) != PositionRowObject.NoPrice)
                        {
                            dDailyBalance += entry.BaseCurrencyDailyProfitLoss;
                        }
                        else
                        {
                            dDailyBalance = PositionRowObject.NoPrice;
                        }

                    }

                    _dBalance = dBalance;
                    _dDailyBalance = dDailyBalance;
                }
                catch (Exception)
                {
                    _dBalance = PositionRowObject.NoPrice;
                    _dDailyBalance = PositionRowObject.NoPrice;
                }
            }
        }

        /// <summary>
        /// Sums base-currency market values in the same way. The total becomes NoPrice when the
        /// currency is mixed or any row has no value.
        /// </summary>
        private void UpdateAggregateValueOfHoldings(IEnumerable<PortfolioRowObject> entries)
        {
            decimal dValueOfHoldings = 0;
            if (null == _accountCurrency)
            {
                _dAggregateValueOfHoldings = PositionRowObject.NoPrice;
            }
            else
            {
                try
                {
                    foreach (var entry in entries)
                    {
                        // Unlike UpdatePL, this loop stops at the first row without a value, and
                        // an overflow here is caught and gives NoPrice.
                        if (Math.Abs(entry.MarketValueBaseCurrency) != PositionRowObject.NoPrice)
                        {
                            dValueOfHoldings += entry.MarketValueBaseCurrency;
                        }
                        else
                        {
                            dValueOfHoldings = PositionRowObject.NoPrice;
                            break;
                        }
                    }

                    _dAggregateValueOfHoldings = dValueOfHoldings;
                }
                catch (Exception)
                {
                    _dAggregateValueOfHoldings = PositionRowObject.NoPrice;
                }
            }
        }

        public override void SetDisplayCurrency(Positions.Adapters.DisplayCurrencyModes value)
        {
            base.SetDisplayCurrency(value);
        }

        #region Handle Context Menu



        /// <summary>
        /// The menu is rebuilt on every opening, so the items depend on the current selection. With
        /// no closed components selected, only the L2 items are disabled and the list is not
        /// rebuilt.
        /// </summary>
        private void OpenPositionsMenuOpening(object sender, CancelEventArgs e)
        {
            bool hasClosedComponents;
            bool hasOpenComponents;
            var selectedPositions = GetSelectedRows(out hasClosedComponents, out hasOpenComponents);

            // Both symbol lists are cleared on every opening, so a selection without open
            // components leaves them empty.
            OpenPositionsMenu.Symbols.Clear();
            OpenPositionsMenu.AltSymbols.Clear();

            if (selectedPositions != null && hasClosedComponents)
            {
                if (hasOpenComponents)
                {                    
                    // Only the first selected row supplies StockCode and Symbol, even when several
                    // rows are selected.
                    var sc = selectedPositions[0] as PortfolioRowObject;
                    if (sc != null)
                    {
                        OpenPositionsMenu.Symbols.Add(sc.StockCode);
                        OpenPositionsMenu.AltSymbols.Add(sc.Symbol);
                    }
                }
                // Clearing removes every item, including the designer ones, and the code below
                // adds them back in a fixed order.
                OpenPositionsMenu.Items.Clear();
                // Amend Book Cost is left out for the instrument types in validETPInstrumentTypes.
                if (!IsMtfInstrument(selectedPositions[0]))
                {
                    OpenPositionsMenu.Items.AddRange(new ToolStripItem[]
                    {
                        AmendBookCostItem
                    });
                }
                
                OpenPositionsMenu.AddL2Items();
                // The standard L2 items are added and then these three are removed, so each
                // rebuild gives the same set.
                OpenPositionsMenu.RemoveL2Item(L2ContextMenuItemIDs.Line_1);
                OpenPositionsMenu.RemoveL2Item(L2ContextMenuItemIDs.AllPrices);
                OpenPositionsMenu.RemoveL2Item(L2ContextMenuItemIDs.SetStop);
                
                
                OpenPositionsMenu.Items.AddRange(new ToolStripItem[]
                {
                    ShowConsiderationItem,                   
                    ExportItem,
                    copySelectionItem,
                    selectAllToolStripMenuItem,
                    fontSizeToolStripMenuItem,
                });
                // Only the first selected row's position decides the L2 enabling below, and each
                // check guards against a null position.
                PositionDefinition pdRow = selectedPositions[0].Position;
                // Any of these three conditions calls EnableOrDisableL2Items(true) for the first
                // selected row.
                if (pdRow != null && pdRow.IsPositionLocked) // Checks if the open position is locked
                {
                    OpenPositionsMenu.EnableOrDisableL2Items(true);                    
                }
                if (pdRow != null && pdRow.DisableCloseEditForIGFX)
                {
                    OpenPositionsMenu.EnableOrDisableL2Items(true);
                }
                if (pdRow != null && CheckPhysicalAccount(pdRow))
                {
                    OpenPositionsMenu.EnableOrDisableL2Items(true);                    
                }
            }
            else
            {
                // Here the Items collection keeps whatever the last opening built.
                OpenPositionsMenu.EnableOrDisableL2Items(false);
            }
        }

        private bool IsMtfInstrument(PositionRowObject positionRowObject)
        {
            var instrumentType = positionRowObject.Instrument?.InstrumentType;
            return validETPInstrumentTypes.Contains(instrumentType);
        }

        private void SelectAllToolStripMenuItemClick(object sender, EventArgs e)
        {
            gridView1.SelectAll();
        }

        protected override void CopySelectionItemClick(object sender, EventArgs e)
        {
            gridView1.CopyToClipboard();
        }

        /// <summary>
        /// Closing positions and editing stops or limits are not offered from this screen, so these
        /// overrides do nothing.
        /// </summary>
        protected override void OnClosePositionEvent(List<PositionDefinition> pos,
                                                     bool showPricesFromPermissions)
        {
        }

        protected override void OnEditStopLimitEvent(PositionDefinition pos, IAccountDetails accDetails,
                                                     bool showPricesFromPermissions,
                                                     List<string> talsaNiaPositionIds)
        {
        }


        #endregion

        #region paintheader changes

        protected override void PaintFilterableHeaders(DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e)
        {
            // FieldName is compared, not Name, so the names set in InitColumns do not change which
            // headers are coloured.
            if (e.Column != null && (FilterableColumns.Contains(e.Column.FieldName) ||
                                     e.Column.FieldName ==
                                     SearchColName))
            {
                e.Appearance.ForeColor = _theme.HeaderTextPortfolioFilterable;
            }
            else
            {
                e.Appearance.ForeColor = _theme.HeaderTextNonFilterable;
            }
        }

        #endregion

        #region ContextMenu Toggle Commands

        private void ExportItemClick(object sender, EventArgs e)
        {
            OnExcelExport();
        }

        /// <summary>
        /// Each of these four handlers is attached to one item in each font-size menu, so both
        /// menus lead to the same font size.
        /// </summary>
        private void NormalToolStripMenuItemClick(object sender, EventArgs e)
        {
            CheckMenuItem(normalToolStripMenuItem);
            SetFontSizeNormal();
        }

        private void MediumToolStripMenuItemClick(object sender, EventArgs e)
        {
            CheckMenuItem(mediumToolStripMenuItem);
            SetFontSizeMedium();
        }

        private void LargeToolStripMenuItemClick(object sender, EventArgs e)
        {
            CheckMenuItem(largeToolStripMenuItem);
            SetFontSizeLarge();
        }

        private void LargestToolStripMenuItemClick(object sender, EventArgs e)
        {
            CheckMenuItem(largestToolStripMenuItem);
            SetFontSizeLargest();
        }

        /// <summary>
        /// Items are matched by Text, so each font-size menu item needs a distinct caption. Both
        /// font-size menus are updated together.
        /// </summary>
        protected override void CheckMenuItem(ToolStripMenuItem checked_item)
        {
            // Only ToolStripMenuItem entries are touched; separators and other item types are
            // skipped.
            foreach (var item in fontSizeToolStripMenuItem.DropDownItems)
            {
                if (item is ToolStripMenuItem)
                {
                    var tsmi = item as ToolStripMenuItem;
                    tsmi.Checked = tsmi.Text == checked_item.Text;
                }
            }

            // toolStripMenuItem1 is the Font Size entry of FontSizeMenuStrip, the control's own
            // context menu.
            foreach (var item in toolStripMenuItem1.DropDownItems)
            {
                if (item is ToolStripMenuItem)
                {
                    var tsmi = item as ToolStripMenuItem;
                    tsmi.Checked = tsmi.Text == checked_item.Text;
                }
            }
        }

        /// <summary>
        /// Extra tab-separated header names added to the exported header line, after the visible
        /// columns.
        /// </summary>
        protected override void AppendHiddenHeaders(ref StringBuilder sb)
        {
            // The leading tab on each name separates it from the header before it, giving
            // "...\tOrder Currency\tBase Exchange Rate\tLot Size".
            sb.Append("\tOrder Currency");
            sb.Append("\tBase Exchange Rate");
            sb.Append("\tLot Size");
        }

        protected override void OnPosKeeperReset(object sender, EventArgs e)
        {          
            // A reset of the position keeper cancels the active filters through the base
            // CancelFilters.
            CancelFilters();

        }

        #endregion

        /// <summary>
        /// Detaches everything OnLoad attached. The null check allows it to be called when the grid
        /// was never created.
        /// </summary>
        public void DisposeGrid()
        {

            // gridView1 is created alongside gridControl1 in InitializeComponent, so checking the
            // control covers both.
            if (gridControl1 == null) return;

            
            gridView1.CustomRowCellEdit -= GridView1_CustomRowCellEdit;
            gridView1.RowStyle -= GridView1_RowStyle;
            gridView1.CustomColumnDisplayText -= GridView1_CustomColumnDisplayText;
            gridView1.CustomDrawCell -= GridView1_CustomDrawCell;
            gridView1.MouseUp -= GridView1_MouseUp;

            BoundList.ListChanged -= BoundList_ListChanged;

        }

        /// <summary>
        /// BeginInvoke needs a window handle, so nothing happens before one exists. Calls from the
        /// sampler thread are re-posted to the UI thread.
        /// </summary>
        private void ShowNoPositions()
        {
            if (!IsHandleCreated)
            {
                return;
            }

            if (InvokeRequired)
            {
                // The posted call runs this method again on the UI thread, where InvokeRequired is
                // false and the else branch sets visibility.
                BeginInvoke(new Action(ShowNoPositions));
            }
            else
            {
                // Visible is changed only when it differs, so repeated samples with no rows do not
                // set it again.
                if (!NoOpenPositions.Visible)
                {
                    NoOpenPositions.Visible = true;
                }
            }

        }

        private void HideNoPositions()
        {
            if (!IsHandleCreated)
            {
                return;
            }

            if (InvokeRequired)
            {
                BeginInvoke(new Action(HideNoPositions));
            }
            else
            {
                if (NoOpenPositions.Visible)
                {
                    NoOpenPositions.Visible = false;
                }
            }
        }

        /// <summary>
        /// _disposed is set first so that a SampleModel running at the same time returns early.
        /// </summary>
        private void DisposeCore()
        {
            _disposed = true;
            _headerContextMenuStrip = null;

            // SetMenu may never have been called, so the item can still be null.
            if (_clearFilterItem1 != null)
            {
                _clearFilterItem1.Click -= ClearFilterItem1Click;
            }

            _filterFormAccount?.Dispose();

            _filterFormSymbol?.Dispose();
            _filterFormAccountName?.Dispose();

            // The filter set is disposed before the list it wraps, and DisposeGrid runs last.
            _filterSet.Dispose();
            _adaptedPositionList.Dispose();

            DisposeGrid();
        }

        public void SetMenu(ToolStripMenuItem clearFiltertoolStripMenuItem1)
        {
            // The item is kept so that DisposeCore can detach the handler later, and it starts
            // disabled.
            _clearFilterItem1 = clearFiltertoolStripMenuItem1;
            _clearFilterItem1.Click += ClearFilterItem1Click;
            _clearFilterItem1.Enabled = false;
        }

        /// <summary>
        /// Clears the account filter when the chosen column is Account, and otherwise the symbol
        /// filter. The comparison is ordinal and case-sensitive.
        /// </summary>
        private void ClearFilterItem1Click(object sender, EventArgs e)
        {
            if (String.Compare(_columnToBeSorted, COL_Account) == 0)
            {
                _filterFormAccount.CancelFilter();
            }
            else
            {
                _filterFormSymbol.CancelFilter();
            }
        }


        /// <summary>
        /// Counts every row in the adapted list.
        /// </summary>
        protected override int BoundListCount
        {
            get
            {
                return _adaptedPositionList.Count;
            }
        }

        /// <summary>
        /// These return the totals from the last SampleModel, and each may hold NoPrice.
        /// </summary>
        public decimal DailyBalance
        {
            get { return _dDailyBalance; }
        }

        public decimal Balance
        {
            get { return _dBalance; }
        }

        public decimal ValueOfHoldings
        {
            get { return _dAggregateValueOfHoldings; }
        }

        /// <summary>
        /// Carries the P&amp;L total, its validity flag and the shared currency at the end of each
        /// SampleModel that gets past the handle and disposal check.
        /// </summary>
        public event EventHandler<Positions.Adapters.ProfitCalculationEventArgs> BalanceChanged;
        private void RaiseBalanceChanged(decimal balance, bool isValid, Currency currency)
        {
            // Uses the same copy-then-invoke pattern as FireBookCostUpdate. DailyBalanceChanged
            // and AggregateValueOfHoldingsChanged below follow it too.
            var ev = BalanceChanged;
            if (ev != null)
            {
                ev(this, new Positions.Adapters.ProfitCalculationEventArgs(balance, isValid, currency));
            }
        }

        public event EventHandler<Positions.Adapters.ProfitCalculationEventArgs> DailyBalanceChanged;
        private void RaiseDailyBalanceChanged(decimal balance, bool isValid, Currency currency)
        {
            var ev = DailyBalanceChanged;
            if (ev != null)
            {
                ev(this, new Positions.Adapters.ProfitCalculationEventArgs(balance, isValid, currency));
            }
        }

        public event EventHandler<Positions.Adapters.ProfitCalculationEventArgs> AggregateValueOfHoldingsChanged;
        private void RaiseAggregateValueOfHoldingsChanged(decimal balance, bool isValid, Currency currency)
        {
            var ev = AggregateValueOfHoldingsChanged;
            if (ev != null) ev(this, new Positions.Adapters.ProfitCalculationEventArgs(balance, isValid, currency));
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public Currency OutputCurrency
        {
            get { return null; }
        }

        public ContextMenuStrip HeaderContextMenuStrip
        {
            get { return _headerContextMenuStrip; }
            set { _headerContextMenuStrip = value; }
        }

        public string ColumnToBeSorted
        {
            get { return _columnToBeSorted; }
            set { _columnToBeSorted = value; }
        }

        /// <summary>
        /// Only the items under fontSizeToolStripMenuItem and the main menu items are translated.
        /// The FontSizeMenuStrip items and AmendBookCostItem keep their designer text.
        /// </summary>
        private void PerformTranslations()
        {
            ShowConsiderationItem.Text = _translator.GetWord("Positions_ShowConsideration");
            ExportItem.Text = _translator.GetWord("Positions_Export");
            copySelectionItem.Text = _translator.GetWord("Positions_CopySelection");             
            fontSizeToolStripMenuItem.Text = _translator.GetWord("Positions_FontSize");
            normalToolStripMenuItem.Text = _translator.GetWord("Positions_FontSizeNormal");
            mediumToolStripMenuItem.Text = _translator.GetWord("Positions_FontSizeMedium");
            largeToolStripMenuItem.Text = _translator.GetWord("Positions_FontSizeLarge");
            largestToolStripMenuItem.Text = _translator.GetWord("Positions_FontSizeLargest");
        }


        #endregion

        /// <summary>
        /// DisposeCore runs whether or not disposing is true, and always before the base class
        /// releases the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DisposeCore();
            // components is disposed only on explicit disposal, not on the finalizer path.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, picture box, grid and reset control and wires their Click and
        /// CheckedChanged handlers; each checkable item shares MenuItemCheckedChanged. The order of
        /// Controls.Add sets z-order, with the first control added in front, so NoOpenPositions
        /// covers the grid while it is visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PortfolioCtlDex));
            this._filterResetControl = new ResetFilterControl();
            this.DealStateImages = new System.Windows.Forms.ImageList(this.components);
            this.FontSizeMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenPositionsMenu = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.AmendBookCostItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowConsiderationItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copySelectionItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fontSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mediumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NoOpenPositions = new System.Windows.Forms.PictureBox();
            this.gridControl1 = new L2GridControl();
            this.gridView1 = new L2GridView();
            this.FontSizeMenuStrip.SuspendLayout();
            this.OpenPositionsMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NoOpenPositions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // _filterResetControl
            // 
            this._filterResetControl.BackColor = System.Drawing.Color.DimGray;
            this._filterResetControl.FilterName = null;
            this._filterResetControl.Location = new System.Drawing.Point(0, 0);
            this._filterResetControl.Name = "_filterResetControl";
            this._filterResetControl.ResetFilterCallback = null;
            this._filterResetControl.Size = new System.Drawing.Size(14, 14);
            this._filterResetControl.TabIndex = 2;
            // 
            // DealStateImages
            // 
            this.DealStateImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DealStateImages.ImageStream")));
            this.DealStateImages.TransparentColor = System.Drawing.Color.Transparent;
            this.DealStateImages.Images.SetKeyName(0, "Market Closed.png");
            this.DealStateImages.Images.SetKeyName(1, "Call.png");
            this.DealStateImages.Images.SetKeyName(2, "Market Open.png");
            this.DealStateImages.Images.SetKeyName(3, "Closed with Edits.png");
            this.DealStateImages.Images.SetKeyName(4, "Market Open - Lit.png");
            this.DealStateImages.Images.SetKeyName(5, "Closed with Edits - Lit.png");
            // 
            // FontSizeMenuStrip
            // 
            this.FontSizeMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.FontSizeMenuStrip.Name = "FontSizeMenuStrip";
            this.FontSizeMenuStrip.Size = new System.Drawing.Size(122, 26);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4,
            this.toolStripMenuItem5});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(119, 22);
            this.toolStripMenuItem1.Text = "Font Size";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.CheckOnClick = true;
            this.toolStripMenuItem5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem2.Image")));
            this.toolStripMenuItem5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(111, 22);
            this.toolStripMenuItem2.Text = "Normal";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.NormalToolStripMenuItemClick);
            this.toolStripMenuItem2.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.CheckOnClick = true;
            this.toolStripMenuItem5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem3.Image")));
            this.toolStripMenuItem5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(111, 22);
            this.toolStripMenuItem3.Text = "Medium";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.MediumToolStripMenuItemClick);
            this.toolStripMenuItem3.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.CheckOnClick = true;
            this.toolStripMenuItem5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem4.Image")));
            this.toolStripMenuItem5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(111, 22);
            this.toolStripMenuItem4.Text = "Large";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.LargeToolStripMenuItemClick);
            this.toolStripMenuItem4.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.CheckOnClick = true;
            this.toolStripMenuItem5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem5.Image")));
            this.toolStripMenuItem5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(111, 22);
            this.toolStripMenuItem5.Text = "Largest";
            this.toolStripMenuItem5.Click += new System.EventHandler(this.LargestToolStripMenuItemClick);
            this.toolStripMenuItem5.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // OpenPositionsMenu
            // 
            this.OpenPositionsMenu.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OpenPositionsMenu.InstitutionalMode = true;
            this.OpenPositionsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AmendBookCostItem,
            this.ShowConsiderationItem,
            this.ExportItem,
            this.copySelectionItem,
            this.selectAllToolStripMenuItem,
            this.fontSizeToolStripMenuItem});
            this.OpenPositionsMenu.Name = "OpenPositionsMenu";
            this.OpenPositionsMenu.Size = new System.Drawing.Size(183, 136);
            this.OpenPositionsMenu.SymbolLimit = 5;
            this.OpenPositionsMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OpenPositionsMenuOpening);
            // 
            // AmendBookCostItem
            // 
            this.AmendBookCostItem.Name = "AmendBookCostItem";
            this.AmendBookCostItem.Size = new System.Drawing.Size(182, 22);
            this.AmendBookCostItem.Text = "Amend Book Cost";
            this.AmendBookCostItem.Click += new System.EventHandler(this.AmendBookCostItemClick);
            // 
            // ShowConsiderationItem
            // 
            this.ShowConsiderationItem.CheckOnClick = true;
            this.ShowConsiderationItem.Image = ((System.Drawing.Image)(resources.GetObject("ShowConsiderationItem.Image")));
            this.ShowConsiderationItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.ShowConsiderationItem.Name = "ShowConsiderationItem";
            this.ShowConsiderationItem.Size = new System.Drawing.Size(182, 22);
            this.ShowConsiderationItem.Text = "Show Consideration";
            this.ShowConsiderationItem.Click += new System.EventHandler(this.ShowConsiderationItemClick);
            this.ShowConsiderationItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // ExportItem
            // 
            this.ExportItem.Name = "ExportItem";
            this.ExportItem.Size = new System.Drawing.Size(182, 22);
            this.ExportItem.Text = "Export";
            this.ExportItem.Click += new System.EventHandler(this.ExportItemClick);
            // 
            // copySelectionItem
            // 
            this.copySelectionItem.Image = global::Positions.Properties.Resources.Copy;
            this.copySelectionItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.copySelectionItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.copySelectionItem.Name = "copySelectionItem";
            this.copySelectionItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.copySelectionItem.Size = new System.Drawing.Size(182, 22);
            this.copySelectionItem.Text = "Copy Selection";
            this.copySelectionItem.Click += new System.EventHandler(this.CopySelectionItemClick);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)));
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.selectAllToolStripMenuItem.Text = "Select All";
            this.selectAllToolStripMenuItem.Visible = false;
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.SelectAllToolStripMenuItemClick);
            // 
            // fontSizeToolStripMenuItem
            // 
            this.fontSizeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.normalToolStripMenuItem,
            this.mediumToolStripMenuItem,
            this.largeToolStripMenuItem,
            this.largestToolStripMenuItem});
            this.fontSizeToolStripMenuItem.Name = "fontSizeToolStripMenuItem";
            this.fontSizeToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.fontSizeToolStripMenuItem.Text = "Font Size";
            // 
            // normalToolStripMenuItem
            // 
            this.normalToolStripMenuItem.CheckOnClick = true;
            this.normalToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("normalToolStripMenuItem.Image")));
            this.normalToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.normalToolStripMenuItem.Name = "normalToolStripMenuItem";
            this.normalToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.normalToolStripMenuItem.Text = "Normal";
            this.normalToolStripMenuItem.Click += new System.EventHandler(this.NormalToolStripMenuItemClick);
            this.normalToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // mediumToolStripMenuItem
            // 
            this.mediumToolStripMenuItem.CheckOnClick = true;
            this.mediumToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("mediumToolStripMenuItem.Image")));
            this.mediumToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mediumToolStripMenuItem.Name = "mediumToolStripMenuItem";
            this.mediumToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.mediumToolStripMenuItem.Text = "Medium";
            this.mediumToolStripMenuItem.Click += new System.EventHandler(this.MediumToolStripMenuItemClick);
            this.mediumToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // largeToolStripMenuItem
            // 
            this.largeToolStripMenuItem.CheckOnClick = true;
            this.largeToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("largeToolStripMenuItem.Image")));
            this.largeToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.largeToolStripMenuItem.Name = "largeToolStripMenuItem";
            this.largeToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.largeToolStripMenuItem.Text = "Large";
            this.largeToolStripMenuItem.Click += new System.EventHandler(this.LargeToolStripMenuItemClick);
            this.largeToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // largestToolStripMenuItem
            // 
            this.largestToolStripMenuItem.CheckOnClick = true;
            this.largestToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("largestToolStripMenuItem.Image")));
            this.largestToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.largestToolStripMenuItem.Name = "largestToolStripMenuItem";
            this.largestToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.largestToolStripMenuItem.Text = "Largest";
            this.largestToolStripMenuItem.Click += new System.EventHandler(this.LargestToolStripMenuItemClick);
            this.largestToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // NoOpenPositions
            // 
            this.NoOpenPositions.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.NoOpenPositions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.NoOpenPositions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NoOpenPositions.Image = global::Positions.Properties.Resources.No_Open_Positions;
            this.NoOpenPositions.Location = new System.Drawing.Point(0, 0);
            this.NoOpenPositions.Name = "NoOpenPositions";
            this.NoOpenPositions.Size = new System.Drawing.Size(735, 800);
            this.NoOpenPositions.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.NoOpenPositions.TabIndex = 13;
            this.NoOpenPositions.TabStop = false;
            this.NoOpenPositions.Visible = false;
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(735, 800);
            this.gridControl1.TabIndex = 14;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            // 
            // PortfolioCtlDex
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ContextMenuStrip = this.FontSizeMenuStrip;
            this.Controls.Add(this.NoOpenPositions);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this._filterResetControl);
            this.Name = "PortfolioCtlDex";
            this.Size = new System.Drawing.Size(735, 800);
            this.FontSizeMenuStrip.ResumeLayout(false);
            this.OpenPositionsMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.NoOpenPositions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
