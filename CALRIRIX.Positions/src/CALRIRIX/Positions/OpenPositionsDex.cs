/*
 * Shows open positions in a DevExpress grid and turns grid clicks and context-menu picks into
 * close, delete, split, auto-roll and stop/limit requests. The constructor binds the grid to an
 * adapted position list wrapped by a filter set, and BindToPositions later subscribes that list to
 * each account of a profile. SampleModel applies the filters, totals base-currency profit/loss for
 * visible rows and raises OnProfitChange, while OnLoad wires grid events and group summaries.
 * Stop/limit edits either use the current AccountDetails or wait for an asynchronous account
 * lookup that reads rows parked in _editStopLimitsRows. DisposeCore unhooks and disposes all of
 * this once.
 */
namespace CALRIRIX.Positions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using CALRIRIX.Business;
    using CALRIRIX.Business.AccountManagement;
    using CALRIRIX.Business.BetInputAccountService;
    using CALRIRIX.Business.Positions;
    using CALRIRIX.Business.Positions.Binding;
    using CALRIRIX.Business.Pricing.Common;
    using CALRIRIX.CommonControls;
    using CALRIRIX.CommonControls.BetSplits;
    using CALRIRIX.GeneralFunctionLibrary;
    using CALRIRIX.GeneralFunctionLibrary.Delegates;
    using CALRIRIX.GeneralFunctionLibrary.Logger;
    using DevExpress.Data;
    using DevExpress.Utils;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraEditors.ViewInfo;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using CALRIRIX.Business.Positions.Repository;
    using CALRIRIX.GeneralFunctionLibrary.Translator;
    using CALRIRIX.IECtrl;
    using global::Positions;
    using global::Positions.Filtering;
    using global::Positions.Adapters;

    public partial class OpenPositionsDex : PositionsControlBaseDex
    {

        /// <summary>
        /// Signature of a callback that receives a single allocation identifier.
        /// </summary>
        private delegate void BindToPositionsDel(IAllocationIdentifier theAllocID);

        /// <summary>
        /// This nested Action hides System.Action inside the class; ShowNoPositions and
        /// HideNoPositions use it to post themselves back onto the UI thread through BeginInvoke.
        /// </summary>
        private delegate void Action();

        /// <summary>
        /// Feature-flag name read in OpenPositionsMenu_Opening; together with bet-input and IG user
        /// status it decides whether Correct Trade replaces Delete Position in the menu.
        /// </summary>
        private const string TradeCorrectionFeatureName = "TradeCorrection";
        /// <summary>
        /// Grid data source and the list that filters, profit totals and IG US stop/limit lookups
        /// read. It is built once in the constructor and disposed in DisposeCore.
        /// </summary>
        private AdaptedPositionList<OpenPositionRowObject> _adaptedPositionList;
        /// <summary>
        /// Each filter form is keyed by the row property it filters on. All four are added to
        /// _filterSet in the constructor and disposed one by one in DisposeCore.
        /// </summary>
        private readonly FilterForm _filterFormAccount = new FilterForm("Account");
        private readonly FilterForm _filterFormAccountName = new FilterForm("AccountName");
        private readonly FilterForm _filterFormSymbol = new FilterForm("Name");
        private readonly FilterForm _filterFormAsset = new FilterForm("AssetType");
        /// <summary>
        /// Applies the four filter forms to _adaptedPositionList; SampleModel calls ApplyFilters on
        /// every pass and uses the returned stats to choose between the grid and the empty-state
        /// picture.
        /// </summary>
        private FilterSet<OpenPositionRowObject> _filterSet;
        /// <summary>
        /// Headers of these columns are painted in the filterable colour by PaintFilterableHeaders.
        /// DisplayName gets the same treatment there and is passed separately to
        /// ConfigureFilterableColumns in OnLoad.
        /// </summary>
        private readonly string[] FilterableColumns = new[]
        {
            "Account",
            "AssetType"
        };

        /// <summary>
        /// Rows waiting for a stop/limit edit while account details are fetched asynchronously;
        /// AccountRequesterResultFound reads them back. Each new request replaces the list, so a
        /// lookup that returns late acts on the most recent request's rows.
        /// </summary>
        private List<PositionRowObject> _editStopLimitsRows = null;
        /// <summary>
        /// Clear Filter item handed in through SetMenu; its click handler is removed in
        /// DisposeCore.
        /// </summary>
        private ToolStripMenuItem _clearFilterItem1;
        /// <summary>
        /// Trade correction windows opened from this control; DisposeGrid disposes each of them.
        /// </summary>
        private readonly List<Control> _webControls = new List<Control>();

        /// <summary>
        /// Raised near the end of every SampleModel pass that passes the handle and disposed check,
        /// carrying the profit total, whether that total is usable and its currency.
        /// </summary>
        public EventHandler OnProfitChange;
        /// <summary>
        /// Passed to OnBoundListChanged and FlashTick, which maintain it; GridView1_RowStyle
        /// colours the rows whose Flash flag is set.
        /// </summary>
        private readonly SortedList<int, DateTime> _flashingRows = new SortedList<int, DateTime>();
        /// <summary>
        /// Volatile because SampleModel can run on a sampler thread (it catches
        /// ThreadAbortException) and reads this flag, which DisposeCore sets on the UI side.
        /// </summary>
        private volatile bool _disposed;
        /// <summary>
        /// State toggled by CheckColumnHeaderClicked when the DisplayName header is clicked; the
        /// returned value is stored back here each time.
        /// </summary>
        private bool _showFindPanel = false;
        /// <summary>
        /// Column whose header click toggles the find panel and which FormatColumn and
        /// OnSortingCleared sort ascending by default.
        /// </summary>
        private const string SearchColName = "DisplayName";
        /// <summary>
        /// Set through ColumnToBeSorted; clearFilterItem1_Click compares it with the asset type and
        /// account column names to pick which filter to cancel.
        /// </summary>
        private string _columnToBeSorted = "";
        private Translator _translator = Translator.Instance;
        /// <summary>
        /// At most one split window exists: SplitPositionItem_Click returns early while this is
        /// set, the menu disables Split while it is set, and splitWindow_FormClosed clears it.
        /// </summary>
        private Form _splitWindow;
        /// <summary>
        /// At most one auto-roll form exists: AutoRollItem_Click returns early while this is set
        /// and autoRollFormWindow_FormClosed clears it.
        /// </summary>
        private AutoRollForm _autoRollForm;
        /// <summary>
        /// Backing flag for ShowingConsideration; ConsiderationColShowHide keeps the column
        /// visibility and the menu check mark in step with it.
        /// </summary>
        private bool _showingConsideration = false;
        /// <summary>
        /// Two-pixel black pen created in OnLoad and used by GridView1_CustomDrawGroupRow to
        /// outline every group row it paints.
        /// </summary>
        private Pen borderPan;
        /// <summary>
        /// Child rows of a right-clicked group, kept by OpenPositionsMenu_Opening when nothing is
        /// selected so StopLimitsItem_Click can act on the whole group; reset to null at each menu
        /// opening.
        /// </summary>
        private List<PositionRowObject> selectedChildRows;

        /// <summary>
        /// Uses the UserManager singleton as the user manager.
        /// </summary>
        public OpenPositionsDex(IContainer container) : this(container, UserManager.Instance) { }

        public OpenPositionsDex(IContainer container, IUserManager userManager) : base(container, userManager)
        {
            // InitializeComponent must run first, since every following line uses gridView1 or
            // gridControl1 that it creates.
            InitializeComponent();

            this.gridView1.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.GridView1_CustomDrawCell);
            // The mask passes added, deleted, moved, reset and changed notifications from the
            // adapted list, so the grid and BoundList_ListChanged see each kind of change.
            _adaptedPositionList =
                new AdaptedPositionList<OpenPositionRowObject>(new PosScreenOpenPositionAdapterFactory(),
                                                               ListChangedTypeMask.GetMask(
                                                                   ListChangedType.ItemAdded,
                                                                   ListChangedType.ItemDeleted,
                                                                   ListChangedType.ItemMoved,
                                                                   ListChangedType.Reset,
                                                                   ListChangedType.ItemChanged)
                    );
            // BoundList returns _adaptedPositionList, so the grid shows exactly the list that
            // filters, profit totals and stop/limit lookups walk.
            gridControl1.DataSource = BoundList;
            // The filter set wraps the same list the grid binds to, so filtering works on the
            // shown rows rather than on a copy.
            _filterSet = new FilterSet<OpenPositionRowObject>(_adaptedPositionList, this);
            _filterSet.Add(_filterFormAccount);
            _filterSet.Add(_filterFormAccountName);
            _filterSet.Add(_filterFormSymbol);
            _filterSet.Add(_filterFormAsset);
        }

        /// <summary>
        /// Maps a size name to its main-menu item and passes it to CheckMenuItem, which checks the
        /// matching item in both font-size menus. Any other value, including null, falls back to
        /// Normal. Only check marks change here; the SetFontSize methods are not called.
        /// </summary>
        public void SetFontSizeUpdateMenuItems(string param)
        {
            switch (param)
            {
                case "Largest":
                    CheckMenuItem(largestToolStripMenuItem);
                    break;
                case "Large":
                    CheckMenuItem(largeToolStripMenuItem);
                    break;
                case "Medium":
                    CheckMenuItem(mediumToolStripMenuItem);
                    break;
                default:
                    CheckMenuItem(normalToolStripMenuItem);
                    break;
            }
        }

        public override GridControl Grid
        {
            get { return this.gridControl1; }
        }

        public IBindingList BoundList
        {
            get { return _adaptedPositionList; }
        }

        /// <summary>
        /// Runs one refresh pass: filters, profit summary, filter stats, empty-state picture, row
        /// flashing and the profit event, in that order.
        /// </summary>
        public override void SampleModel()
        {
            // The base pass runs first, even when the checks below then stop the rest.
            base.SampleModel();
            FilterSetStats stats = null;
            decimal total_profit = 0m;
            bool create_profit_summary = false;
            Currency currency_profit = null;

            // Stops before the window handle exists or after disposal, because the later steps
            // touch controls; the profit event is not raised in that case either.
            if (!IsHandleCreated || _disposed)
                return;
            try
            {
                // ApplyFilters runs before the loop, whose rows are skipped when Visible is 0.
                stats = _filterSet.ApplyFilters();

                // Sums BaseCurrencyProfitLoss over visible rows and stops at the first row without
                // a price or with a different base ISO code, clearing create_profit_summary.
                // Example: GBP rows of 100 then -40 give 60 and true; a USD row after them breaks
                // out with false while total_profit stays 60.
                foreach (OpenPositionRowObject row in _adaptedPositionList)
                {
                    if (row.Visible == 0)
                        continue;
                    // The absolute value is compared, so the NoPrice sentinel is caught whichever
                    // sign it carries.
                    if (Math.Abs(row.BaseCurrencyProfitLoss) != PositionRowObject.NoPrice)
                    {
                        if (currency_profit == null)
                        {
                            //Currency used for the profit summary - the current position's currency.
                            currency_profit = row.BaseCurrency;
                        }
                        else if (currency_profit.IsoCode != row.BaseCurrency.IsoCode)
                        {
                            //We have positions denominated in a different currency, so indicate that we're unable to create a profit summary.
                            create_profit_summary = false;
                            break;
                        }
                        total_profit += row.BaseCurrencyProfitLoss;

                        //Indicate that we are interested in showing a profit summary - we have a correctly derived total profit figure.
                        create_profit_summary = true;
                    }
                    else
                    {
                        //We have positions that do not have a valid price, so indicate that we're unable to create a profit summary.
                        create_profit_summary = false;
                        break;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                Logger.LogDebug("Sampler thread exiting");
            }
            catch (Exception ex)
            {
                Logger.LogInfo("Error updating Open Positions grid, window maybe shutting down - " + ex.Message);
            }

            // stats stays null when ApplyFilters threw, so filter stats, the empty-state picture
            // and flashing are left as they were for this pass.
            if (stats != null)
            {
                UpdateFilterStats(stats);
                // A zero TotalSize shows the No Open Positions picture instead of the grid; row
                // flashing only runs when there are rows.
                if (stats.TotalSize > 0)
                {
                    HideNoPositions();
                    FlashTick(_flashingRows, gridView1
                              , BoundList);
                }
                else
                {
                    ShowNoPositions();
                }
            }

            // Still raised after a caught non-abort exception, with whatever total had accumulated
            // and create_profit_summary as last set.
            if (OnProfitChange != null)
            {
                OnProfitChange(this, new ProfitCalculationEventArgs(total_profit, create_profit_summary, currency_profit));
            }
        }


        /// <summary>
        /// False when the bound list is missing or empty.
        /// </summary>
        public bool HasData
        {
            get { return (BoundList != null && BoundList.Count > 0); }
        }


        /// <summary>
        /// The setter goes through ConsiderationColShowHide, so column visibility and the menu
        /// check follow the value.
        /// </summary>
        public bool ShowingConsideration
        {
            get { return _showingConsideration; }
            set { ConsiderationColShowHide(value); }
        }


        /// <summary>
        /// Collects the Position of every non-null selected row and opens a trade correction panel;
        /// with no rows selected nothing opens.
        /// </summary>
        private void TradeCorrectionItem_Click(object sender, EventArgs e)
        {
            bool isParent, allSameSymbol;
            List<PositionRowObject> rows = GetSelectedRows(out isParent, out allSameSymbol);
            List<PositionDefinition> positionsToBeCorrected = new List<PositionDefinition>();
            if (rows != null && rows.Count > 0)
            {
                foreach (PositionRowObject row in rows)
                {
                    if (row != null)
                    {
                        positionsToBeCorrected.Add(row.Position);
                    }
                }
                OpenTradeCorrectionPanel(positionsToBeCorrected, AccountDetails);
            }
        }

		/// <summary>
		/// Opens a new TradeCorrectionWebControl on every call and keeps it in _webControls so
		/// DisposeGrid disposes it along with this control.
		/// </summary>
		private void OpenTradeCorrectionPanel(IList<PositionDefinition> positions, IAccountDetails accountDetails)
		{
			TradeCorrectionWebControl tradeCorrectionWebcontrol = new TradeCorrectionWebControl();
			tradeCorrectionWebcontrol.Show();
			this._webControls.Add(tradeCorrectionWebcontrol);
		}

        /// <summary>
        /// Raised by DeleteOrderItem_Click with the positions of the selected rows.
        /// </summary>
        public event SingleParamDelegate<List<PositionDefinition>> DeletePositionEvent;

        /// <summary>
        /// Gathers the Position of each non-null selected row into one list and raises
        /// DeletePositionEvent once for the list; an empty or null selection raises nothing.
        /// </summary>
        private void DeleteOrderItem_Click(object sender, EventArgs e)
        {
            bool isParent, allSameSymbol;
            List<PositionRowObject> rows = GetSelectedRows(out isParent, out allSameSymbol);
            List<PositionDefinition> positionsToBeDeleted = new List<PositionDefinition>();
            if (rows != null && rows.Count > 0)
            {
                foreach (PositionRowObject row in rows)
                {
                    if (row != null)
                    {
                        positionsToBeDeleted.Add(row.Position);
                    }
                }
                DeletePositionEvent(positionsToBeDeleted);
            }
        }

        /// <summary>
        /// Opens a BetSplitForm only when exactly one row is selected; more or fewer rows do
        /// nothing, and a click while a split window is open returns at once.
        /// </summary>
        private void SplitPositionItem_Click(object sender, EventArgs e)
        {
            if (_splitWindow != null)
                return;
            bool isParent, allSameSymbol;
            List<PositionRowObject> rows = GetSelectedRows(out isParent, out allSameSymbol);

            if (rows != null && rows.Count == 1)
            {
                _splitWindow = new BetSplitForm(rows[0].Position);
                _splitWindow.FormClosed += splitWindow_FormClosed;
                _splitWindow.Show();
            }
        }

        /// <summary>
        /// Opens one AutoRollForm for all selected rows, placed on the mouse pointer and kept on
        /// top, and remembers it until it closes.
        /// </summary>
        private void AutoRollItem_Click(object sender, EventArgs e)
        {
            if (_autoRollForm != null)
                return;
            bool isParent, allSameSymbol;
            List<PositionRowObject> rows = GetSelectedRows(out isParent, out allSameSymbol);
            if (rows != null)
            {
                _autoRollForm = new AutoRollForm(rows, AccountDetails);
                _autoRollForm.StartPosition = FormStartPosition.Manual;
                // Centres the form on the pointer: with the pointer at (800, 500) and a 300 by 200
                // form, its top-left corner goes to (650, 400).
                _autoRollForm.Location = new Point(Control.MousePosition.X - _autoRollForm.Width / 2, Control.MousePosition.Y - _autoRollForm.Height / 2);
                _autoRollForm.FormClosed += autoRollFormWindow_FormClosed;
                _autoRollForm.TopMost = true;
                _autoRollForm.Show();
            }
        }

        /// <summary>
        /// Unhooks itself and clears the field, which lets SplitPositionItem_Click and the menu
        /// offer Split again.
        /// </summary>
        private void splitWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            _splitWindow.FormClosed -= splitWindow_FormClosed;
            _splitWindow = null;
        }

        /// <summary>
        /// Unhooks itself and clears the field so AutoRollItem_Click can open a new form.
        /// </summary>
        private void autoRollFormWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            _autoRollForm.FormClosed -= autoRollFormWindow_FormClosed;
            _autoRollForm = null;
        }

        /// <summary>
        /// Flips the flag and applies it; CheckOnClick on the item also toggles its check, which
        /// ConsiderationColShowHide then sets to the same value.
        /// </summary>
        private void ShowConsiderationItem_Click(object sender, EventArgs e)
        {
            _showingConsideration = !_showingConsideration;
            ConsiderationColShowHide(_showingConsideration);
        }


        /// <summary>
        /// Also called by the ShowingConsideration setter, so it stores the flag itself. When the
        /// main view is not a GridView the flag is still stored but neither the column nor the menu
        /// check changes.
        /// </summary>
        private void ConsiderationColShowHide(bool showing)
        {
            _showingConsideration = showing;
            GridView gv;
            gv = Grid.MainView as GridView;
            if (gv != null)
            {
                GridColumn col = gv.Columns[COL_Consideration];
                if (col != null)
                    col.Visible = showing;
                ShowConsiderationItem.Checked = showing;
            }
        }


        /// <summary>
        /// Rebinding is handed to PositionsController.DispatchCommand instead of running inline.
        /// BindToPositions only rebinds for a ProfileDefinition, so any other identifier ends with
        /// the list unsubscribed and not bound again.
        /// </summary>
        public void SetAllocationIdentifier(IAllocationIdentifier theAllocID)
        {
            PositionsController.DispatchCommand<IAllocationIdentifier>(BindToPositions,
                                                                       theAllocID);
        }

        /// <summary>
        /// Unsubscribing first detaches the list from the previous accounts; each account in the
        /// profile map is then bound, so the list collects open positions across all of them.
        /// Grouping is restored last.
        /// </summary>
        private void BindToPositions(object theAllocID)
        {
            //Remove 'this' from its previous bindings.
            _positionsController.Unsubscribe(_adaptedPositionList);

            //Bind this to the new stuff.
            ProfileDefinition theProfileID = theAllocID as ProfileDefinition;
            if (theProfileID != null)
            {
                foreach (AccountDefinition account in theProfileID.map.Keys)
                {
                    // Accounts with an empty account string are skipped rather than bound.
                    if (account.Account == "")
                        continue;

                    _positionsController.BindToOpenPositions(_adaptedPositionList, account.Account);
                }
            }
            RestoreGrouping();
        }

        /// <summary>
        /// Finishes setup once the control loads: data change hook, menus, appearance,
        /// translations, group summaries, grid event handlers and the font-size lookup.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitMarketIcons();
            // Subscribed here and removed in DisposeGrid; the handler refreshes the market cell on
            // MarketStatus changes and passes every other change to OnBoundListChanged.
            BoundList.ListChanged += BoundList_ListChanged;
            // The grid gets the positions menu while the control keeps the font-size menu set in
            // InitializeComponent, so a right click outside the grid offers only font sizes.
            gridControl1.ContextMenuStrip = OpenPositionsMenu;
            PositionsGridHelper.Appearance(gridControl1, gridView1, _theme);
            gridView1.MouseUp += GridView1_MouseUp;
            gridView1.RowStyle += GridView1_RowStyle;
            // The empty-state picture starts visible; SampleModel hides it once the filter stats
            // report any rows.
            NoOpenPositions.Visible = true;
            _filterResetControl.Visible = false;
            _filterResetControl.Size = new Size(14, 14);
            // The reset-filter button is placed at the grid's top-left corner and kept hidden
            // here.
            _filterResetControl.Location = Grid.Location;
            _filterResetControl.BackColor = Color.Black;
            PerformTranslations();

            // Adds a column named for the knockout level, which InitColumns lists among the
            // default columns.
            gridView1.Columns.Add(new GridColumn { Name = COL_DisplayKnockoutLevel });

            // Group rows get eight summaries: Custom ones for open price, consideration,
            // profit/loss and deposit are filled by GridView1_CalculateCustomSummary, size and
            // deposit are summed, latest and profit/loss averaged. The size format shows a sum of
            // 2.5 as +2.5, -3 as -3.0 and 0 as 0.0.
            GridGroupSummaryItem gridGroupSummaryItem1 = new GridGroupSummaryItem(SummaryItemType.Custom, gridView1.Columns[COL_OpenPrice].FieldName, gridView1.Columns[COL_OpenPrice], "");
            gridView1.GroupSummary.Add(gridGroupSummaryItem1);
            GridGroupSummaryItem gridGroupSummaryItem2 = new GridGroupSummaryItem(SummaryItemType.Sum, gridView1.Columns[COL_Size].FieldName, gridView1.Columns[COL_Size], "{0:+0.0##;-0.0##;0.0}");
            gridView1.GroupSummary.Add(gridGroupSummaryItem2);
            GridGroupSummaryItem gridGroupSummaryItem3 = new GridGroupSummaryItem(SummaryItemType.Sum, gridView1.Columns[COL_Deposit].FieldName, gridView1.Columns[COL_Deposit], "{0:C2}");
            gridView1.GroupSummary.Add(gridGroupSummaryItem3);
            GridGroupSummaryItem gridGroupSummaryItem4 = new GridGroupSummaryItem(SummaryItemType.Average, gridView1.Columns[COL_Latest].FieldName, gridView1.Columns[COL_Latest], "{0:0.0##}");
            gridView1.GroupSummary.Add(gridGroupSummaryItem4);
            GridGroupSummaryItem gridGroupSummaryItem4a = new GridGroupSummaryItem(SummaryItemType.Average, gridView1.Columns[COL_ProfitLoss].FieldName, gridView1.Columns[COL_ProfitLoss], "{0:C2}");
            gridView1.GroupSummary.Add(gridGroupSummaryItem4a);
            GridGroupSummaryItem gridGroupSummaryItem5 = new GridGroupSummaryItem(SummaryItemType.Custom, gridView1.Columns[COL_Consideration].FieldName, gridView1.Columns[COL_Consideration], "{0:C2}");
            gridView1.GroupSummary.Add(gridGroupSummaryItem5);
            GridGroupSummaryItem gridGroupSummaryItem6 = new GridGroupSummaryItem(SummaryItemType.Custom, gridView1.Columns[COL_ProfitLoss].FieldName, gridView1.Columns[COL_ProfitLoss], "{0:C2}");
            gridView1.GroupSummary.Add(gridGroupSummaryItem6);
            GridGroupSummaryItem gridGroupSummaryItem7 = new GridGroupSummaryItem(SummaryItemType.Custom, gridView1.Columns[COL_Deposit].FieldName, gridView1.Columns[COL_Deposit], "{0:C2}");
            gridView1.GroupSummary.Add(gridGroupSummaryItem7);

            // Each of these handlers is removed again in DisposeGrid.
            gridView1.CustomSummaryCalculate += GridView1_CalculateCustomSummary;
            gridView1.CustomDrawGroupRowCell += GridView1_CustomDrawGroupRowCell;
            gridView1.CustomDrawGroupRow += GridView1_CustomDrawGroupRow;
            gridView1.GroupRowExpanded += GridView1_GroupRowExpanded;
            gridView1.CustomRowCellEdit += GridView1_CustomRowCellEdit;
            gridView1.CustomColumnDisplayText += GridView1_CustomColumnDisplayText;
            // Maps every font size to its item in the grid menu's font-size submenu.
            _toolStripMenuItemLookup = new Dictionary<FontRowSizeTypes, ToolStripMenuItem>
                                           { { FontRowSizeTypes.Normal, normalToolStripMenuItem },
                                             { FontRowSizeTypes.Medium, mediumToolStripMenuItem },
                                             { FontRowSizeTypes.Large, largeToolStripMenuItem },
                                             { FontRowSizeTypes.Largest, largestToolStripMenuItem } };
            // Grid_Layout removes itself after its first call, so columns are best-fitted once, on
            // the first layout.
            Grid.Layout += Grid_Layout;

            GridViewInfo gvi  = gridView1.GetViewInfo() as GridViewInfo;
            // Pen used to outline group rows in GridView1_CustomDrawGroupRow.
            this.borderPan = new Pen(Color.Black,2.0f);
            // Enables header filtering for DisplayName plus the columns listed in
            // FilterableColumns.
            this.ConfigureFilterableColumns(gridView1,"DisplayName", this.FilterableColumns);
        }

        /// <summary>
        /// In Summary or Month grouping, expanding a group also expands its direct children;
        /// BeginInvoke posts that work so it runs after the current expand event returns.
        /// </summary>
        void GridView1_GroupRowExpanded(object sender, RowEventArgs e)
        {
            if (_groupingType == EGroupingType.Summary || _groupingType == EGroupingType.Month)
            {
                BeginInvoke(new MethodInvoker(() =>
                    {
						ExpandAllChildren(e.RowHandle, sender as L2GridView);
						
                    }));
            }

        }


		/// <summary>
		/// Expands each immediate child of a group row by handle; a null view or a handle that is
		/// not a group row does nothing.
		/// </summary>
		private void ExpandAllChildren(int rowHandle, L2GridView view)
        {

            if (view != null)
            {
                if (view.IsGroupRow(rowHandle))
                {
                    int childRows = view.GetChildRowCount(rowHandle);
                    for (int i = 0; i < childRows; i++)
                    {
                        int childRow = view.GetChildRowHandle(rowHandle, i);
                        view.ExpandGroupRow(childRow);
                    }
                }
            }
        }

        /// <summary>
        /// Invoke runs BestFitColumns synchronously on the grid's UI thread, after which the
        /// handler unsubscribes itself.
        /// </summary>
        private void Grid_Layout(object sender, LayoutEventArgs e)
        {
            Grid.Invoke(new BestFitColumnsDelegate(BestFitColumns));
            Grid.Layout -= Grid_Layout;
        }

        /// <summary>
        /// A MarketStatus change refreshes only that row's DisplayName cell; every other change,
        /// including other property changes, goes to OnBoundListChanged together with the
        /// flashing-row table.
        /// </summary>
        private void BoundList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null && e.PropertyDescriptor.DisplayName == "MarketStatus")
            {
                // NewIndex is a list index; FindRow maps the row object to the view's row handle,
                // which differs whenever the view is sorted, grouped or filtered.
                int curhandle = gridView1.FindRow(BoundList[e.NewIndex]);
                gridView1.RefreshRowCell(curhandle, gridView1.Columns["DisplayName"]);
            }
            else
                OnBoundListChanged(sender, e, BoundList, _flashingRows, gridView1);
        }

        /// <summary>
        /// Rows with Flash set get the flash background with high priority so it wins over other
        /// appearance settings; all other rows drop that priority.
        /// </summary>
        private void GridView1_RowStyle(object sender, RowStyleEventArgs e)
        {
            OpenPositionRowObject row = (OpenPositionRowObject)(gridView1.GetRow(e.RowHandle));
            if (row == null) return;
            if (row != null && row.Flash)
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
        /// Sets display text per column. Limit, stop, deposit, opening, size and latest go to
        /// shared renderers, while profit/loss, profit/loss % and latest are blanked for symbols
        /// starting with "FM". ListSourceRowIndex is a data-source index, so it is turned into a
        /// row handle first.
        /// </summary>
        private void GridView1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            GridView gridView = (GridView)sender;
            int view_row = gridView.GetRowHandle(e.ListSourceRowIndex);
            OpenPositionRowObject row = gridView.GetRow(view_row) as OpenPositionRowObject;
            if (row == null) return;
            if (e.Column.FieldName == COL_LimitPrice || e.Column.FieldName == COL_LimitDistance)
            {
                RenderColumnLimitPositions((GridView) gridView1, e,(PositionRowObject) row);
            }
            else if (e.Column.FieldName == COL_StopDistance || e.Column.FieldName == COL_StopPrice)
            {
                RenderColumnStopPositions((GridView)gridView1,e, (PositionRowObject) row);
            }
            else if (e.Column.FieldName == COL_Deposit)
            {
                RenderColumnDeposit(e, (PositionRowObject)row);
            }
            else if (e.Column.FieldName == COL_OpenPrice)
            {
                this.RenderColumnOpening(e,(PositionRowObject) row);
            }
            else if (e.Column.FieldName == COL_Size)
            {
                RenderColumnSize(e, (PositionRowObject)row);
            }
            else if (e.Column.FieldName == COL_ProfitLoss)
            {
                if (row.Symbol != null && row.Symbol.StartsWith("FM"))
                {
                    e.DisplayText = string.Empty;
                }
                else
                {
                    RenderPLs(e, row);
                }
            }
            else if (e.Column.FieldName == COL_ProfitLossPerc)
            {
                if (row.Symbol != null && row.Symbol.StartsWith("FM"))
                {
                    e.DisplayText = string.Empty;
                }
                else
                {
                    RenderPLPerc(e, row);
                }
            }
            else if (e.Column.FieldName == COL_Consideration)
            {
                // Consideration follows the display-currency mode: Default uses the order amount
                // and currency, BaseCurrency uses the base amount and, only when the conversion is
                // valid, the base currency. Example: prefix "£", empty postfix and 1234.5 give
                // "£1,234.50".
                string format = "#,0.00";
                decimal consideration = 0.00M;
                Currency currency = null;
                if (GetDisplayCurrency() == DisplayCurrencyModes.Default)
                {
                    consideration = row.Consideration;
                    currency = row.OrderCurrency;
                }
                else if (GetDisplayCurrency() == DisplayCurrencyModes.BaseCurrency)
                {
                    consideration = row.BaseCurrencyConsideration;
                    if (row.Position.IsBaseCurrencyConversionValid)
                    {
                        currency = row.BaseCurrency;
                    }
                    else
                    {
                        CheckCurrencyModeAndDisplayError(e, row);
                    }
                }
                // A NoPrice amount shows as an empty cell.
                if (Math.Abs(consideration) == PositionRowObject.NoPrice)
                {
                    e.DisplayText = string.Empty;
                    return;
                }

                if (currency != null)
                {
                    format = currency.Prefix + format + currency.Postfix;
                }
                e.DisplayText = consideration.ToString(format);
            }
            else if (e.Column.FieldName == COL_Latest)
            {
                if (row.Symbol != null && row.Symbol.StartsWith("FM"))
                {
                    e.DisplayText = string.Empty;
                }
                else
                {
                    RenderColumnCurrentPrice(e, (PositionRowObject)row);
                }
            }
        }

        /// <summary>
        /// On a collapsed group the size summary is painted as a coloured cell; consideration,
        /// profit/loss and deposit summaries are formatted in a currency; on an expanded group
        /// everything else, size included, is blanked. Every cell then takes the current font size.
        /// </summary>
        private void GridView1_CustomDrawGroupRowCell(object sender, RowGroupRowCellEventArgs e)
        {
            GroupRowInfo gri = ((GridRowInfo)e.GroupRow).RowKey as GroupRowInfo;
            if (!gri.Expanded && e.SummaryItem.FieldName == COL_Size)
            {
                PaintGroupedSizeCell(e);
            }
            else if (e.SummaryItem.FieldName == COL_Consideration || e.SummaryItem.FieldName == COL_ProfitLoss || e.SummaryItem.FieldName == COL_Deposit)
            {
                PaintGroupedCurrencyCell(e);
            }
            else if (gri.Expanded)
            {
                e.DisplayText = string.Empty;
            }
			e.Appearance.Font = new Font(e.Appearance.Font.FontFamily, GetFontSize());
		}

        /// <summary>
        /// An empty summary text counts as zero. The colour comes from ColourSize, the same helper
        /// that colours BUY (1) and SELL (-1) group rows.
        /// </summary>
        private void PaintGroupedSizeCell(RowGroupRowCellEventArgs e)
        {
            if (e.Value == null)
                return;

            decimal val = e.Value.ToString() == string.Empty ? 0m : Convert.ToDecimal(e.Value);
            Color color = ColourSize(val);
            e.Appearance.BackColor = color;
            // Fills the cell with the chosen colour before FormatGroupedSizeCell writes the value.
            e.Appearance.FillRectangle(e.Cache, e.Bounds);
            e.Appearance.ForeColor = _theme.RowText;
            FormatGroupedSizeCell(e, val);
        }

        /// <summary>
        /// Formats a currency summary with the currency of the group's first leaf row, order or
        /// base currency by display mode, and colours negative totals. Example: -250.5 with prefix
        /// "$" shows "-$250.50" in the loss colour.
        /// </summary>
        private void PaintGroupedCurrencyCell(RowGroupRowCellEventArgs e)
        {
            // The cast unboxes, so a non-null summary value has to be a decimal.
            var val = e.Value == null ? 0 : (decimal)e.Value;
            var format = "#,0.00";
            int childHandle = gridView1.GetChildRowHandle(e.RowHandle, 0);
            // Descends through first children until a handle is a data row, since nested groups
            // carry no row object.
            while (gridView1.IsGroupRow(childHandle))
                childHandle = gridView1.GetChildRowHandle(childHandle, 0);
            OpenPositionRowObject row = gridView1.GetRow(childHandle) as OpenPositionRowObject;
            if (row == null) return;
            var currency = GetDisplayCurrency() == DisplayCurrencyModes.Default ? row.OrderCurrency : row.BaseCurrency;
            if (currency == null) return;
            var prefixPostFix = currency.Prefix + format + currency.Postfix;	
            e.DisplayText = val.ToString(prefixPostFix);
            if (val < 0)
                e.Appearance.ForeColor = _ProfitText;            
        }

        /// <summary>
        /// DisplayName and the columns in FilterableColumns get the filterable header colour; every
        /// other header gets the non-filterable colour.
        /// </summary>
        protected override void PaintFilterableHeaders(ColumnHeaderCustomDrawEventArgs e)
        {
        if(e.Column != null && (FilterableColumns.Contains(e.Column.FieldName) || e.Column.FieldName == "DisplayName"))
            {
                e.Appearance.ForeColor = _theme.HeaderTextFilterable;
            } else 
            {
               e.Appearance.ForeColor = _theme.HeaderTextNonFilterable;
            }
        }

        /// <summary>
        /// Paints group rows itself: direction groups are coloured as BUY or SELL, then text colour
        /// and font are set, the background is filled, the default painter draws the content and a
        /// two-pixel border is drawn around the bounds.
        /// </summary>
        private void GridView1_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            GridView gridView = sender as GridView;
            GridGroupRowInfo info = e.Info as GridGroupRowInfo;
            //Color the group rows that spell out the direction (BUY or SELL) of the trades within the group.
            if (info.Column.FieldName == COL_BS)
            {
                // ToUpper makes the test case-insensitive, so "Buy" counts as BUY; any other value
                // takes the -1 colour.
                string direction_text = gridView.GetGroupRowValue(e.RowHandle, info.Column).ToString();
                if (direction_text.ToUpper() == "BUY")
                {
                    info.Appearance.BackColor = ColourSize(1);
                }
                else
                {
                    info.Appearance.BackColor = ColourSize(-1);
                }
            }
            e.Appearance.ForeColor = _theme.RowText;
            e.Appearance.Font = new Font(e.Appearance.Font.FontFamily, GetFontSize());
            e.Appearance.FillRectangle(e.Cache, e.Bounds);
            e.Painter.DrawObject(e.Info);
            e.Graphics.DrawRectangle(this.borderPan, e.Bounds);
        }

        /// <summary>
        /// Both calculators run for every custom summary item; CalculateCurrencySummary also gets
        /// the item's field name.
        /// </summary>
        private void GridView1_CalculateCustomSummary(object sender, CustomSummaryEventArgs e)
        {
            CalculateOpenPriceSummary((GridView)sender, e);
            CalculateCurrencySummary(((GridGroupSummaryItem)e.Item).FieldName, (GridView)sender, e);
        }

        /// <summary>
        /// A left click either toggles the find panel (when no cell is hit) or acts on the clicked
        /// cell; any other button refreshes the positions menu through OpenPositionsMenu_Opening.
        /// </summary>
        private void GridView1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                GridViewInfo gridViewInfo = gridView1.GetViewInfo() as GridViewInfo;
                if (gridViewInfo == null)
                    return;
                GridHitInfo hitInfo = gridView1.CalcHitInfo(e.Location);
                GridCellInfo gridCellInfo = gridViewInfo.GetGridCellInfo(hitInfo);
                // No cell under the pointer means a header or empty area was hit; a click on the
                // DisplayName header toggles the find panel state.
                if (gridCellInfo == null || gridCellInfo.Column == null || gridCellInfo.Column.View == null)
                {
                    _showFindPanel = CheckColumnHeaderClicked(_showFindPanel, SearchColName, gridView1, e.Location);
                }
                else
                {
                    // GetCellPoint gives the point used to test the button editor's context image.
                    Point pt = GetCellPoint(gridCellInfo, e.Location);
                    ButtonEditViewInfo editViewInfo = gridCellInfo.ViewInfo as ButtonEditViewInfo;
                    OpenPositionRowObject row = (OpenPositionRowObject)(gridView1.GetRow(hitInfo.RowInfo.RowHandle));
                    PositionDefinition position = row.Position;
                    if (editViewInfo != null)
                    {
                        // A click on the context image closes that single position when it is not
                        // locked, not disabled for close/edit, CheckPhysicalAccount returns false,
                        // the market is tradeable or the user is a bet-input user, and the account
                        // is not IG US.
                        bool is_inside = editViewInfo.ContextImageBounds.Contains(pt);
                        if (is_inside)
                        {
                            if (position == null || position.IsPositionLocked || position.DisableCloseEditForIGFX)
                                return;
                            if(CheckPhysicalAccount(position))
                                return;
                            if (row.MarketStatus == MarketStatus.Tradeable || _userManager.IsBetInputUser)
                            {
                                if (AccountDetails.IsIGUSAccountInstance(AccountDetails))
                                    return;
                                List<PositionDefinition> list = new List<PositionDefinition>();
                                list.Add(position);
                                // The close goes out only when the row's ShowPricesFromPermissions
                                // is true, as OnClosePositionEvent checks.
                                OnClosePositionEvent(list, row.ShowPricesFromPermissions);
                                return;
                            }

                        }
                    }
                    // A click on a stop or limit price cell edits that one row; with more than one
                    // row selected nothing happens.
                    if (hitInfo.InRow && (hitInfo.Column.FieldName == COL_StopPrice || hitInfo.Column.FieldName == COL_LimitPrice))
                    {
                        if (gridView1.SelectedRowsCount > 1)
                        {
                            return;
                        }

                        if (!StopLimitDisabled(row))
                        {
							// True when the market is Closed or the column's Name equals any of
							// the four stop/limit text constants. Example: on a Tradeable market a
							// click only opens the editor if the column Name is one of those
							// constants.
							if (!(row.MarketStatus != MarketStatus.Closed 
								&& !(hitInfo.Column.Name == STOP_TEXT_OPEN_POSITIONS) 
								&& !(hitInfo.Column.Name == LIMIT_TEXT_OPEN_POSITIONS) 
								&& !(hitInfo.Column.Name == STOP_TEXT_WORKING_ORDERS))
								|| hitInfo.Column.Name == LIMIT_TEXT_WORKING_ORDERS)
                            {
                                // Bet-input users with a valid current account go straight to the
                                // three-argument DoStopsLimitsWithAccount; otherwise the row is
                                // parked and details are requested for the position's account.
                                if (_userManager.IsBetInputUser && IsValidAccount)
                                {
                                    DoStopsLimitsWithAccount(row, AccountDetails, null);
                                }
                                else
                                {
                                    _editStopLimitsRows = new List<PositionRowObject> { row };
                                    AccountRequester.Instance.GetDetailsForAccount(
                                        position.Account,
                                        AccountRequesterResultFound,
                                        AccountRequesterResultNotFound);
                                }
                            }
                        }
                    }
                    else if (hitInfo.Column.FieldName == COL_Deposit && row.IsMargined)
                    {
                        // For margined rows a deposit cell click requests the margin for this deal
                        // and symbol in the current account's currency.
                        GetMarginAmount(row.Account, row.DealID, row.Instrument.Symbol, AccountDetails.Currency);
                    }
                }
            }
            else
            {
                // For IG US, a non-left click on a group row collects that group's direct
                // children; if the handle is not a group row, its parent group is used. Otherwise
                // childRows stays null.
                GridHitInfo gridHitInfo = gridView1.CalcHitInfo(e.Location);
                List<PositionRowObject> childRows = null;
                if (gridHitInfo.InGroupRow && IsIgUS)
                {                    
                    childRows = new List<PositionRowObject>();
                    var rootGroup = gridView1.IsGroupRow(gridHitInfo.RowHandle) ? gridHitInfo.RowHandle : gridView1.GetParentRowHandle(gridHitInfo.RowHandle);                    
                    for (var j = 0; j < gridView1.GetChildRowCount(rootGroup); j++)
                        childRows.Add(gridView1.GetRow(gridView1.GetChildRowHandle(rootGroup, j)) as PositionRowObject); //Gets the child rows of a group
                }
                OpenPositionsMenu_Opening(childRows); // pass in a null list if it's not a group
            }
        }

        /// <summary>
        /// Applies per-column format and visibility once InitColumns has placed the column: account
        /// name hidden for IG or single-account users, direction always hidden, channel and
        /// auto-roll shown only to bet-input users, DisplayName sorted ascending.
        /// </summary>
        private void FormatColumn(GridColumn col)
        {
            if (col.FieldName == COL_AccountName)
            {
                if (((UserManager)AccountManager.Instance).IGUser || _userManager.HasFeature("SingleAccountMode"))
                {
                    col.Visible = false;
                }
            }
            else if (col.FieldName == COL_LimitPrice)
            {
                col.DisplayFormat.FormatType = FormatType.Custom;
                col.DisplayFormat.FormatString = "d2";
            }
            else if (col.FieldName == COL_StopPrice)
            {
                col.DisplayFormat.FormatType = FormatType.Numeric;
                // Three sections with an empty zero section, so 12.34 shows as 12.3 and a zero
                // stop shows as an empty cell.
                col.DisplayFormat.FormatString = ("{0:##.#;;\"\"}");
            }
            else if (col.FieldName == COL_StopType)
            {
                col.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            }
            else if (col.FieldName == COL_Period)
            {
                col.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            }
            else if (col.FieldName == SearchColName)
            {
                col.SortOrder = ColumnSortOrder.Ascending;
            }
            else if (col.FieldName == COL_BS)
            {
                col.Visible = false;
            }
            else if (col.FieldName == COL_Size)
            {
                col.DisplayFormat.FormatType = FormatType.Numeric;
                // Same format as the size group summary: 1.25 shows as +1.25, -0.5 as -0.5 and
                // zero as 0.0.
                col.DisplayFormat.FormatString = "{0:+0.0##;-0.0##;0.0}";
            }
            else if (col.FieldName == COL_Channel)
            {
                col.Visible = _userManager.IsBetInputUser;
            }
            else if (col.FieldName == COL_AutoRoll)
            {
                col.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
                col.Visible = _userManager.IsBetInputUser;
            }
            else if (col.FieldName == COL_Latest)
            {
                col.DisplayFormat.FormatType = FormatType.Numeric;
                col.DisplayFormat.FormatString = "{0.00####}";
            }
        }

        /// <summary>
        /// After sorting is cleared, DisplayName goes back to ascending, plus the column that
        /// matches the current grouping: account for Summary, period for Month, asset type for
        /// Asset.
        /// </summary>
        protected override void OnSortingCleared()
        {
            GridColumn searchCol = gridView1.Columns[SearchColName];
            if (searchCol != null)
            {
                searchCol.SortOrder = ColumnSortOrder.Ascending;
            }
            if (_groupingType == EGroupingType.Summary)
            {
                GridColumn col = gridView1.Columns[COL_Account];
                if (col != null)
                {
                    col.SortOrder = ColumnSortOrder.Ascending;
                }
            }
            else if (_groupingType == EGroupingType.Month)
            {
                GridColumn col = gridView1.Columns[COL_Period];
                if (col != null)
                {
                    col.SortOrder = ColumnSortOrder.Ascending;
                }
            }
            else if (_groupingType == EGroupingType.Asset)
            {
                GridColumn col = gridView1.Columns[COL_AssetType];
                if (col != null)
                {
                    col.SortOrder = ColumnSortOrder.Ascending;
                }
            }
        }

        /// <summary>
        /// Builds the default layout: every column is first hidden, then each listed column present
        /// in the view gets caption, position and width from its descriptor and is passed to
        /// FormatColumn. Listed names missing from the view are skipped.
        /// </summary>
        protected override void InitColumns(GridView view)
        {
            // Create a default ordering for the columns - can be overridden by setting the layout.
            this._visibleColumns = new Dictionary<string, ColumnDescriptor>();
            this._visibleColumns.Add(SearchColName, new ColumnDescriptor() { FieldName = SearchColName, Caption = this._translator.GetWord("PositionsGrid_Market"), Index = 0, Width = 200});
            
            this._visibleColumns.Add(COL_ContractExpiryDate, new ColumnDescriptor { FieldName = COL_ContractExpiryDate, Caption = "Expiry Date", Index = 1, Width = 100});
            
            this._visibleColumns.Add(COL_Account, new ColumnDescriptor() { FieldName = COL_Account, Caption = this._translator.GetWord("PositionsGrid_Account"), Index = 2,Width =55});
            this._visibleColumns.Add(COL_AccountName, new ColumnDescriptor() { FieldName = COL_AccountName, Caption = this._translator.GetWord("PositionsGrid_Name"), Index = 3,Width = 100});
            this._visibleColumns.Add(COL_Period, new ColumnDescriptor() { FieldName = COL_Period, Caption = this._translator.GetWord("PositionsGrid_Period"), Index = 4, Width = 65 });
            this._visibleColumns.Add(COL_TradeDate, new ColumnDescriptor() { FieldName = COL_TradeDate, Caption = this._translator.GetWord("PositionsGrid_TradeDate"), Index = 5, Width = 80 });
            this._visibleColumns.Add(COL_OpenPrice, new ColumnDescriptor() { FieldName = COL_OpenPrice, Caption = this._translator.GetWord("PositionsGrid_Opening"), Index = 6, Width = 65 });
            this._visibleColumns.Add(COL_Size, new ColumnDescriptor() { FieldName = COL_Size, Caption = this._translator.GetWord("PositionsGrid_Size"), Index = 7, Width = 65 });
            // The deposit column is part of the default layout only when IsDepositColumnSupported;
            // otherwise it stays hidden.
            if (IsDepositColumnSupported)
            {
                this._visibleColumns.Add(COL_Deposit, new ColumnDescriptor() { FieldName = COL_Deposit, Caption = this._translator.GetWord("PositionsGrid_Deposit"), Index = 8, Width = 65 });
            }
            this._visibleColumns.Add(COL_StopPrice, new ColumnDescriptor() { FieldName = COL_StopPrice, Caption = this._translator.GetWord("PositionsGrid_StopLvl"), Index = 9, Width = 65 });
            this._visibleColumns.Add(COL_StopType, new ColumnDescriptor() { FieldName = COL_StopType, Caption = this._translator.GetWord("PositionsGrid_Type"), Index = 10, Width = 40 });
            this._visibleColumns.Add(COL_LimitPrice, new ColumnDescriptor() { FieldName = COL_LimitPrice, Caption = this._translator.GetWord("PositionsGrid_LimitLvl"), Index = 11, Width = 65 });
			this._visibleColumns.Add(COL_Latest, new ColumnDescriptor() { FieldName = COL_Latest, Caption = this._translator.GetWord("PositionsGrid_Latest"), Index = 12, Width = 80 });
			this._visibleColumns.Add(COL_ProfitLoss, new ColumnDescriptor() { FieldName = COL_ProfitLoss, Caption = this._translator.GetWord("PositionsGrid_ProfitLoss"), Index = 13, Width = 80 });
			this._visibleColumns.Add(COL_ProfitLossPerc, new ColumnDescriptor() { FieldName = COL_ProfitLossPerc, Caption = "Profit / Loss %", Index = 14, Width = 80 });
			this._visibleColumns.Add(COL_AssetType, new ColumnDescriptor() { FieldName = COL_AssetType, Caption = "Asset Type", Index = 15, Width = 100 });
            this._visibleColumns.Add(COL_Channel, new ColumnDescriptor() { FieldName = COL_Channel, Caption = this._translator.GetWord("PositionsGrid_Channel"), Index = 16, Width = 100 });
            this._visibleColumns.Add(COL_AutoRoll, new ColumnDescriptor() { FieldName = COL_AutoRoll, Caption = "Auto Roll?", Index = 17, Width = 65 });
            this._visibleColumns.Add(COL_DisplayKnockoutLevel, new ColumnDescriptor() { FieldName = COL_DisplayKnockoutLevel, Caption = "Knockout Level", Index = 18, Width = 65 });
            this._visibleColumns.Add(COL_Consideration, new ColumnDescriptor() { FieldName = COL_Consideration, Caption = this._translator.GetWord("PositionsGrid_Consideration"), Index = 19, Width = 100 });
            this._visibleColumns.Add(COL_BS, new ColumnDescriptor() { FieldName = COL_BS, Caption = "Direction", Index = 20, Width = 100 });
            this._visibleColumns.Add(COL_Isin, new ColumnDescriptor() { FieldName = COL_Isin, Caption = "ISIN", Index = 21, Width = 100 });
			this._visibleColumns.Add("DisplayStrikeLevel", new ColumnDescriptor() { FieldName = "DisplayStrikeLevel", Caption = "Strike", Index = 21, Width = 65 });
			
            foreach (GridColumn col in view.Columns)
            {
                // A VisibleIndex of -1 hides the column, so any column not listed above stays
                // hidden.
                col.VisibleIndex = -1;
            }
            foreach (KeyValuePair<string, ColumnDescriptor> kvp in this._visibleColumns)
            {
                GridColumn col = view.Columns[kvp.Key];
                if (col != null)
                {
                    col.Caption = this._visibleColumns[col.FieldName].Caption;
                    col.VisibleIndex = this._visibleColumns[col.FieldName].Index;
                    col.Width = this._visibleColumns[col.FieldName].Width;
                    FormatColumn(col);
                }
            }
            // Consideration is hidden after the loop, so its descriptor only supplies caption,
            // index and width for when ShowingConsideration turns it on.
            gridView1.Columns[COL_Consideration].Visible = false;
        }

        public override void SetDisplayCurrency(DisplayCurrencyModes value)
        {
            base.SetDisplayCurrency(value);
        }

        /// <summary>
        /// Split is offered only to bet-input users on positions without a trailing stop, where an
        /// empty string or a value parsing to zero both count as none. Example: "0" counts as no
        /// trailing stop, "5" does not.
        /// </summary>
        private bool IsBetSplitOptionAvailable(PositionDefinition position)
        {
            var trailingStopDistance = position.TrailingStopDistance;
            var isTrailingStopEmpty = string.IsNullOrEmpty(trailingStopDistance) || (Math.Abs(0.0 - double.Parse(trailingStopDistance)) < double.Epsilon);
            var isBetinputUser = _userManager.IsBetInputUser;
            return isTrailingStopEmpty && isBetinputUser;
        }

        /// <summary>
        /// Rebuilds the positions menu for the current selection or, when nothing is selected, for
        /// the group rows passed in. With a parent selection it reorders items, adds L2 items and
        /// enables them by permissions, market status, locks and user type. Later blocks narrow
        /// Split, Auto Roll and IG US items.
        /// </summary>
        private void OpenPositionsMenu_Opening(List<PositionRowObject> childRows)
        {
            bool isParent, allSameSymbol;
            List<PositionRowObject> rows = GetSelectedRows(out isParent, out allSameSymbol);
            selectedChildRows = null;
            // Trade correction needs all three: bet-input user, IG user and the feature flag.
            bool tradeCorrectionFeatureEnabled = _userManager.IsBetInputUser && _userManager.IGUser && _userManager.HasFeatureFlag(TradeCorrectionFeatureName);

            if (rows == null && childRows != null)
            {
                rows = childRows;
                selectedChildRows = childRows;
            }

            // Computed after the child-row fallback; Split is later enabled only when this is
            // false, that is for exactly one row.
            bool isNullOrHasMoreThanOneEntry = rows == null || rows.Count > 1;
            // Symbols are cleared on every opening so the L2 items carry a symbol only when all
            // selected rows share one.
            OpenPositionsMenu.Symbols.Clear();
            OpenPositionsMenu.AltSymbols.Clear();
            if (rows != null && isParent)
            {
                if (allSameSymbol)
                {
                    OpenPositionsMenu.Symbols.Add(GetInstrumentSymbol(rows[0]).ToString());
                    OpenPositionsMenu.AltSymbols.Add(GetInstrumentAltSymbol(rows[0]).ToString());
                }

                // The menu is emptied and refilled so the action items come first, then L2 items,
                // then view items; only one of Delete and Correct Trade is kept, chosen by the
                // feature flag.
                OpenPositionsMenu.Items.Clear();
                OpenPositionsMenu.Items.AddRange(new ToolStripItem[]{StopLimitsItem,
                                                                     CloseOrderItem,
                                                                     CorrectTradeItem,
                                                                     DeleteOrderItem,
                                                                     SplitPositionItem,
                                                                     AutoRollItem
                                                                                        });
                if (tradeCorrectionFeatureEnabled)
                {
                    OpenPositionsMenu.Items.Remove(DeleteOrderItem);
                }
                else
                {
                    OpenPositionsMenu.Items.Remove(CorrectTradeItem);
                }

                // Adds the L2 items, then removes the edit-time, close and live-production entries
                // from them.
                OpenPositionsMenu.AddL2Items();
                OpenPositionsMenu.RemoveL2Item(L2ContextMenuItemIDs.EditTimePosition);                
                OpenPositionsMenu.RemoveL2Item(L2ContextMenuItemIDs.Close);
                OpenPositionsMenu.RemoveL2Item(L2ContextMenuItemIDs.IGLiveProduction);                
				OpenPositionsMenu.Items.AddRange(new ToolStripItem[] {
                                                     ShowConsiderationItem,
                                                     ExportItem,
                                                     copySelectionItem,
                                                     selectAllToolStripMenuItem,
                                                     fontSizeToolStripMenuItem});

                // If the first row's prices are not permitted, or a non-bet-input user cannot view
                // an option instrument, all close/edit and L2 items are disabled, Auto Roll is
                // hidden and the method returns before the later blocks.
                if (rows[0].ShowPricesFromPermissions == false ||
                    !_userManager.IsBetInputUser && rows[0].Instrument!= null && !rows[0].Instrument.CanView && InstrumentDefinitionClass.IsOption(rows[0].Instrument.SymbolSfx))
                {
                    DisableCloseEditPosition(false);
                    AutoRollItem.Enabled = AutoRollItem.Visible = false;
                    OpenPositionsMenu.EnableOrDisableL2Items(false);
                    return;
                }

                ToolStripMenuItem editStopLimitsItem = StopLimitsItem;
				ToolStripMenuItem closeOrderItem = CloseOrderItem;
                ToolStripMenuItem correctTradeItem = CorrectTradeItem;
                ToolStripMenuItem deleteOrderItem = DeleteOrderItem;
                bool canEdit, canClose;
                // The chained assignments give Split, Delete, Correct Trade, Close and Edit
                // Stops/Limits the IsBetInputUser value; the switch below then adjusts them.
                SplitPositionItem.Enabled = canClose = _userManager.IsBetInputUser;
                deleteOrderItem.Enabled = canEdit = canClose;
                correctTradeItem.Enabled = canClose = canEdit;
                closeOrderItem.Enabled = canEdit = canClose;
                editStopLimitsItem.Enabled = canEdit;


                // The first row's status picks the images: Tradeable enables every action, Closed
                // and AtCange enable stops/limits for any user, and the other statuses only change
                // images.
                switch (rows[0].MarketStatus)
                {
                    case MarketStatus.Closed:
                        StopLimitsItem.Enabled = true;
                        StopLimitsItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED_EDITS];
                        CloseOrderItem.Image = CorrectTradeItem.Image = DeleteOrderItem.Image = SplitPositionItem.Image = DealStateImages.Images[_userManager.IsBetInputUser ? DEAL_STATE_IDX_CLOSED_EDITS : DEAL_STATE_IDX_CLOSED];
                        break;
                    case MarketStatus.Tradeable:
                        SplitPositionItem.Enabled = StopLimitsItem.Enabled = DeleteOrderItem.Enabled = CorrectTradeItem.Enabled = CloseOrderItem.Enabled = true;
                        StopLimitsItem.Image = DealStateImages.Images[DEAL_STATE_IDX_OPEN];
                        CloseOrderItem.Image = CorrectTradeItem.Image = DeleteOrderItem.Image = SplitPositionItem.Image = DealStateImages.Images[DEAL_STATE_IDX_OPEN];
                        break;
                    case MarketStatus.Call:
                        StopLimitsItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CALL];
                        CloseOrderItem.Image = CorrectTradeItem.Image = DeleteOrderItem.Image = SplitPositionItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CALL];
                        break;
                    case MarketStatus.Unknown:
                    case MarketStatus.HaltedDelayed:
                    case MarketStatus.Postponed:
                    case MarketStatus.SessionsSuspended:
                        StopLimitsItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED];
                        CloseOrderItem.Image = CorrectTradeItem.Image = DeleteOrderItem.Image = SplitPositionItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED];
                        break;
                    case MarketStatus.AtCange:
                        StopLimitsItem.Enabled = true;
                        StopLimitsItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED_EDITS];
                        CloseOrderItem.Image = CorrectTradeItem.Image = DeleteOrderItem.Image = SplitPositionItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED_EDITS];
                        break;
                    default:
                        StopLimitsItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED];
                        CloseOrderItem.Image = CorrectTradeItem.Image = DeleteOrderItem.Image = SplitPositionItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED];
                        break;
                }
				// Correct Trade and Delete visibility exclude each other: the feature flag shows
				// Correct Trade, otherwise bet-input users see Delete.
				CorrectTradeItem.Visible = tradeCorrectionFeatureEnabled;
				DeleteOrderItem.Visible = _userManager.IsBetInputUser && !tradeCorrectionFeatureEnabled;
                SplitPositionItem.Visible = IsBetSplitOptionAvailable(rows[0].Position);
                PositionDefinition position = rows[0].Position;
                if (position != null)
                {
                    // Locked, IGFX-disabled and physical-account positions override the
                    // status-based enabling; the checks run in order, so a later match overrides
                    // an earlier one, and each re-enables the L2 items.
                    if (position.IsPositionLocked)
                    {
                        DisableCloseEditPosition(CanAmendLockedRow(_userManager.IsBetInputUser));
                        EnableDisableContextMenuItems(true);
                    }

                    if (position.DisableCloseEditForIGFX)
                    {
                        DisableCloseEditPosition(false);
                        EnableDisableContextMenuItems(true);
                    }
					if (CheckPhysicalAccount(position))
                    {
                        DisableCloseEditPosition(true);
                        EnableDisableContextMenuItems(true);
                    }

                }

            }

            else
            {
                // Uses the named arguments: stops/limits off, Close set from isParent, and the
                // other items take the false default.
                DisableCloseEditPosition(false, false, isParent);
            }
            // This also covers the parent path, so the CALRIRIX items end up following isParent
            // even after the earlier calls.
            EnableDisableContextMenuItems(isParent);
            // Split stays enabled only for a single row while no split window is open.
            SplitPositionItem.Enabled = SplitPositionItem.Enabled && !isNullOrHasMoreThanOneEntry && _splitWindow == null;

            if (rows != null)
            {
                // Auto Roll is shown and enabled only for bet-input users when every row passes
                // CanShowAutoRoll.
                bool areAllRowsAutoRollable = true;
                rows.ForEach(r =>
                {
                    if (!PositionRowObject.CanShowAutoRoll(r.Position))
                    {
                        areAllRowsAutoRollable = false;
                    }
                });
                AutoRollItem.Visible = AutoRollItem.Enabled = _userManager.IsBetInputUser & areAllRowsAutoRollable;
                // Any knockout row disables Split, and for non-bet-input users also stops/limits.
                bool isAnyRowAKnockout = false;
                rows.ForEach(r =>
                {
                    if (r.Position.Instrument != null && r.Position.Instrument.IsKnockout)
                    {
                        isAnyRowAKnockout = true;
                    }
                });
                if(isAnyRowAKnockout)
                {
                    SplitPositionItem.Enabled = false;
                    if(!_userManager.IsBetInputUser) StopLimitsItem.Enabled = false;
                }
                // IG US rules run last so they can only narrow what the earlier steps enabled.
                AdjustIGUSSettings(AccountDetails.IsIGUSAccountInstance(AccountDetails), isAnyRowAKnockout);
            }
            else
            {
                // With no rows at all, L2 items and the delete, correct and close items are
                // disabled.
                EnableDisableContextMenuItems(false);
                DeleteOrderItem.Enabled = CorrectTradeItem.Enabled = CloseOrderItem.Enabled = false;
            }
        }

        /// <summary>
        /// Only turns items off. On an IG US account Split and Close are disabled, and enabled
        /// stops/limits stay on only for a bet-input user without a knockout. Example: IG US,
        /// bet-input and a knockout turn stops/limits off; a non-IG US account leaves all three
        /// untouched.
        /// </summary>
        private void AdjustIGUSSettings(bool isIGUS, bool isKnockout)
        {
            if (SplitPositionItem.Enabled) SplitPositionItem.Enabled = !isIGUS;
            if (CloseOrderItem.Enabled) CloseOrderItem.Enabled = !isIGUS;
            if (StopLimitsItem.Enabled & isIGUS) StopLimitsItem.Enabled = _userManager.IsBetInputUser && !(isIGUS & isKnockout); 
            
        }

        private void EnableDisableContextMenuItems(bool enabled)
        {
            OpenPositionsMenu.EnableOrDisableL2Items(enabled);
        }

        /// <summary>
        /// enabled is the default for each item and each optional argument overrides one item; the
        /// delete argument drives both Correct Trade and Delete. Example: (false, false, true)
        /// enables only Close.
        /// </summary>
        private void DisableCloseEditPosition(bool enabled, bool? stopsLimits = null, bool? close = null, bool? delete = null, bool? split = null)
        {
            StopLimitsItem.Enabled = stopsLimits.HasValue ? stopsLimits.Value : enabled;
            CloseOrderItem.Enabled = close.HasValue ? close.Value : enabled;
            CorrectTradeItem.Enabled = delete.HasValue ? delete.Value : enabled;
            DeleteOrderItem.Enabled = delete.HasValue ? delete.Value : enabled;
            SplitPositionItem.Enabled = split.HasValue ? split.Value : enabled;

        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            gridView1.SelectAll();
        }

        private void copySelectionItem_Click(object sender, EventArgs e)
        {
            CopySelectionItemClick(sender, e);
        }

        /// <summary>
        /// Raised through OnClosePositionEvent with the positions to close.
        /// </summary>
        public event SingleParamDelegate<List<PositionDefinition>> ClosePositionEvent;
        /// <summary>
        /// Carries the AccountAndPosObj built by OnEditStopLimitEvent.
        /// </summary>
        public event SingleParamDelegate<object> EditStopLimitEvent;

        /// <summary>
        /// Closing needs the permission flag to be true; a null list or no subscribers means
        /// nothing is raised.
        /// </summary>
        protected override void OnClosePositionEvent(List<PositionDefinition> pos, bool showPricesFromPermissions)
        {
            if (showPricesFromPermissions)
            {
                if (pos != null && ClosePositionEvent != null)
                {
                    ClosePositionEvent(pos);
                }
            }
        }

		/// <summary>
		/// Single-position overload; both overloads wrap account, positions and IG US deal ids in
		/// AccountAndPosObj and go through FireStopLimitEvent.
		/// </summary>
		protected override void OnEditStopLimitEvent(PositionDefinition pos, IAccountDetails accDetails, bool showPricesFromPermissions,List<string> iGUSPositionIds)
		{
			var accountAndPosition = new AccountAndPosObj(accDetails, pos, iGUSPositionIds);
			FireStopLimitEvent(accountAndPosition, showPricesFromPermissions);
		}

		protected void OnEditStopLimitEvent(List<OpenPositionDefinition> positions, IAccountDetails accDetails, bool showPricesFromPermissions, List<string> iGUSPositionIds)
		{
			var accountAndPosition = new AccountAndPosObj(accDetails, positions, iGUSPositionIds);
			FireStopLimitEvent(accountAndPosition, showPricesFromPermissions);
		}

        /// <summary>
        /// Nothing is raised when permissions hide prices or no handler is attached.
        /// </summary>
        private void FireStopLimitEvent(AccountAndPosObj accAndPosition, bool showPricesFromPermissions)
        {
            if (showPricesFromPermissions)
            {
                if (accAndPosition != null && EditStopLimitEvent != null)
                {
					EditStopLimitEvent(accAndPosition);
                }
            }
        }


        /// <summary>
        /// With no selection, falls back to the group children remembered by the last menu opening.
        /// </summary>
        private void StopLimitsItem_Click(object sender, EventArgs e)
        {
            bool isParent, allSameSymbol;
            List<PositionRowObject> rows = GetSelectedRows(out isParent, out allSameSymbol);
            if (rows == null && selectedChildRows != null)
                rows = selectedChildRows;
            DoStopsLimits(rows);
        }

        /// <summary>
        /// Null or empty selections are ignored. Bet-input users with a valid account use the
        /// current AccountDetails; others look up the first row's account asynchronously and finish
        /// in AccountRequesterResultFound.
        /// </summary>
        private void DoStopsLimits(List<PositionRowObject> rows)
        {
            if (rows != null && rows.Count > 0)
            {
                if (_userManager.IsBetInputUser && IsValidAccount)
                {
                    DoStopsLimitsWithAccount(rows, AccountDetails);
                }
                else
                {
                    _editStopLimitsRows = rows;
                    AccountRequester.Instance.GetDetailsForAccount(
                        rows[0].Account,
                        AccountRequesterResultFound,
                        AccountRequesterResultNotFound);
                }
            }
        }

        /// <summary>
        /// The first row's permission flag governs the whole selection.
        /// </summary>
        private void DoStopsLimitsWithAccount(List<PositionRowObject> rows, IAccountDetails accDetails)
        {
            if (rows == null || accDetails == null)
                return;
            bool show = rows[0].ShowPricesFromPermissions;
            List<string> iGUSPositionIds = new List<string>();

			// On IG US accounts, collects each distinct deal ID in the whole list that shares the
			// first selected row's symbol, selected or not. Example: same-symbol rows with deals
			// A, B, A give [A, B].
			if(AccountDetails.IsIGUSAccount && !String.IsNullOrWhiteSpace(rows[0].Symbol))
	        {
                foreach (OpenPositionRowObject row in _adaptedPositionList)
                {
                    if(!String.IsNullOrWhiteSpace(row.Symbol) && rows[0].Symbol == row.Symbol && !iGUSPositionIds.Contains(row.DealID))
                        iGUSPositionIds.Add(row.DealID);
                }
	        }

            // StopLimitDisabled filtering applies only to multi-row selections; the remaining rows
            // are cast to OpenPositionDefinition for the list overload.
            if (rows.Count == 1)
            {
                OnEditStopLimitEvent(rows[0].Position, accDetails, show, iGUSPositionIds);

            }
            else
            {
                List<OpenPositionDefinition> pos = new List<OpenPositionDefinition>();
                foreach (OpenPositionRowObject row in rows)
                {
                    if (StopLimitDisabled(row))
                        continue;
                    pos.Add((OpenPositionDefinition)row.Position);
                }
                OnEditStopLimitEvent(pos, accDetails, show, iGUSPositionIds);
            }
        }

        /// <summary>
        /// Callback of the asynchronous lookup; works on whatever rows were last parked in
        /// _editStopLimitsRows.
        /// </summary>
        private void AccountRequesterResultFound(AccountDetails accDetails)
        {
            DoStopsLimitsWithAccount(_editStopLimitsRows, accDetails);
        }

        /// <summary>
        /// A failed lookup is only logged; the parked rows stay until the next request replaces
        /// them.
        /// </summary>
        private void AccountRequesterResultNotFound(string account)
        {
            Logger.LogError(string.Format("Could not obtain details for account: {0}", account));
        }


        /// <summary>
        /// Closes the positions of all non-null selected rows as one list, gated by the first row's
        /// permission flag.
        /// </summary>
        private void CloseOrderItem_Click(object sender, EventArgs e)
        {
			bool isParent, allSameSymbol;
            List<PositionRowObject> rows = GetSelectedRows(out isParent, out allSameSymbol);
            List<PositionDefinition> positionsToBeClosed = new List<PositionDefinition>();
            if (rows != null && rows.Count > 0)
            {
                bool showPricesFromPermissions = rows[0].ShowPricesFromPermissions;
                foreach (PositionRowObject row in rows)
                {
                    if (row != null)
                    {
                        positionsToBeClosed.Add(row.Position);
                    }
                }
                OnClosePositionEvent(positionsToBeClosed, showPricesFromPermissions);
            }
        }

        private void ExportItem_Click(object sender, EventArgs e)
        {
            OnExcelExport();
        }

        #region Font Size Methods

        /// <summary>
        /// Checks the item whose Text matches and unchecks the rest, in both the grid menu's
        /// font-size submenu and the control's font-size menu. Matching by Text lets an item from
        /// either menu check its twin, which works because PerformTranslations gives twins the same
        /// translated text.
        /// </summary>
        protected override void CheckMenuItem(ToolStripMenuItem checked_item)
        {
            foreach (ToolStripItem item in fontSizeToolStripMenuItem.DropDownItems)
            {
                if (item is ToolStripMenuItem)
                {
                    ToolStripMenuItem tsi = item as ToolStripMenuItem;
                    tsi.Checked = tsi.Text == checked_item.Text;
                }
            }
            foreach (ToolStripItem item in toolStripMenuItem1.DropDownItems)
            {
                if (item is ToolStripMenuItem)
                {
                    ToolStripMenuItem tsi = item as ToolStripMenuItem;
                    tsi.Checked = tsi.Text == checked_item.Text;
                }
            }
        }

        /// <summary>
        /// The main menu's size items and their twins in the font-size menu share these handlers,
        /// so either menu sets the same size.
        /// </summary>
        private void normalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetFontSizeNormal();
        }

        private void mediumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetFontSizeMedium();
        }

        private void largeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetFontSizeLarge();
        }

        private void largestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetFontSizeLargest();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Removes the grid handlers added in the constructor and OnLoad, disposes the trade
        /// correction windows and detaches from list changes; Dispose reaches it through
        /// DisposeCore before the components are disposed.
        /// </summary>
        private void DisposeGrid()
        {
            if (gridControl1 == null)
                return;
            gridView1.CustomSummaryCalculate -= GridView1_CalculateCustomSummary;
            gridView1.CustomDrawGroupRowCell -= GridView1_CustomDrawGroupRowCell;
            gridView1.CustomDrawGroupRow -= GridView1_CustomDrawGroupRow;
            gridView1.CustomRowCellEdit -= GridView1_CustomRowCellEdit;
            gridView1.CustomColumnDisplayText -= GridView1_CustomColumnDisplayText;
            gridView1.CustomDrawCell -= GridView1_CustomDrawCell;
            gridView1.MouseUp -= GridView1_MouseUp;
            gridView1.RowStyle -= GridView1_RowStyle;
	        gridView1.GroupRowExpanded -= GridView1_GroupRowExpanded;
            Grid.Layout -= Grid_Layout;
            foreach (Control c in _webControls)
                c.Dispose();
            BoundList.ListChanged -= BoundList_ListChanged;
        }

        #endregion

        #region No Open Positions

        /// <summary>
        /// May be called from the sampler thread: off the UI thread it posts itself back with
        /// BeginInvoke, and without a handle it does nothing. BringToFront puts the picture above
        /// the grid, which fills the same area.
        /// </summary>
        private void ShowNoPositions()
        {
            if (IsHandleCreated)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new Action(ShowNoPositions));
                }
                else
                {
                    if (!NoOpenPositions.Visible)
                    {
                        NoOpenPositions.Visible = true;
                        NoOpenPositions.BringToFront();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of ShowNoPositions; SendToBack puts the picture behind the grid so the grid is
        /// seen again.
        /// </summary>
        private void HideNoPositions()
        {
            if (IsHandleCreated)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new Action(HideNoPositions));
                }
                else
                {
                    if (NoOpenPositions.Visible)
                    {
                        NoOpenPositions.Visible = false;
                        NoOpenPositions.SendToBack();
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Runs once: _disposed, set at the end, stops repeat calls and makes SampleModel return
        /// early. Filters, list and grid hooks are released only when disposing is true; the
        /// translator reference is dropped either way.
        /// </summary>
        private void DisposeCore(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                this._headerContextMenuStrip = null;
                if (_clearFilterItem1 != null)
                {
                    _clearFilterItem1.Click -= clearFilterItem1_Click;
                }
                
                if (_filterFormAccount != null)
                {
                    _filterFormAccount.Dispose();
                }
                if (_filterFormSymbol != null)
                {
                    _filterFormSymbol.Dispose();
                }
                if (_filterFormAccountName != null)
                {
                    _filterFormAccountName.Dispose();
                }
                if (_filterFormAsset != null)
                {
                    _filterFormAsset.Dispose();
                }
                _filterSet.Dispose();
                _adaptedPositionList.Dispose();	    
                DisposeGrid();
            }
            _translator = null;
            _disposed = true;
        }

			/// <summary>
			/// Takes a Clear Filter item owned elsewhere, hooks its click to this control and
			/// starts it disabled.
			/// </summary>
			public void SetMenu(ToolStripMenuItem clearFiltertoolStripMenuItem1)
		{
			this._clearFilterItem1 = clearFiltertoolStripMenuItem1;
			this._clearFilterItem1.Click += new EventHandler(clearFilterItem1_Click);
			this._clearFilterItem1.Enabled = false;
		}

		/// <summary>
		/// Cancels the filter matching ColumnToBeSorted: asset type or account; any other value
		/// cancels the symbol filter.
		/// </summary>
		private void clearFilterItem1_Click(object sender, EventArgs e)
		{
			if(string.Compare(this._columnToBeSorted, COL_AssetType) == 0)
			{
				this._filterFormAsset.CancelFilter();
			}
			else if (string.Compare(this._columnToBeSorted, COL_Account) == 0)
			{
				this._filterFormAccount.CancelFilter();
			}
			else
			{
				this._filterFormSymbol.CancelFilter();
			}

		}

        /// <summary>
        /// Rendering errors are logged rather than left to escape the paint event.
        /// </summary>
        private void GridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            try
            {
                RenderColumn(e, gridView1);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, "Error", ex);
            }
        }

        /// <summary>
        /// A position keeper reset cancels all filters.
        /// </summary>
        protected override void OnPosKeeperReset(object sender, EventArgs e)
        {
            CancelFilters();
        }

        /// <summary>
        /// Adjusts text or colour for some columns and then always calls the base renderer, except
        /// for "FM" symbols in period, opening, size, stop type and latest, which are blanked and
        /// return early. Profit/loss and daily P/L get the loss colour through RenderPLs.
        /// </summary>
        protected override void RenderColumn(DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e, DevExpress.XtraGrid.Views.Grid.GridView gridView)
        {
            OpenPositionRowObject row = (OpenPositionRowObject)(gridView1.GetRow(e.RowHandle));
            if (row != null)
            {
                switch (e.Column.FieldName)
                {
                    case COL_Period:
                    case COL_OpenPrice:
                    case COL_Size:
                    case COL_StopType:
					case COL_Latest:
						if (row.Symbol != null && row.Symbol.StartsWith("FM"))
                        {
                            // For symbols starting with "FM", these columns are painted blank,
                            // and the base renderer is skipped for that cell.
                            e.DisplayText = string.Empty;
                            return;
                        }

                        break;
                    case COL_ProfitLoss:
                        if (row.Symbol == null || !row.Symbol.StartsWith("FM"))
                        {
                            RenderPLs(e, row);
                        }
                        break;
                    case COL_ProfitLossPerc:
                        if (row.Symbol == null || !row.Symbol.StartsWith("FM"))
                        {
                            RenderPLPerc(e, row);
                        }
                        break;
                    case COL_DailyPL:
                        if (row.Symbol != null && row.Symbol.StartsWith("FM"))
                        {
                            e.DisplayText = string.Empty;
                        }
                        else
                        {
                            RenderPLs(e, row);
                        }
                        break;
                    case COL_Consideration:
                        {
                            if (Math.Abs(row.Consideration) != PositionRowObject.NoPrice)
                            {
                                string format = "#,0.00";
                                Currency currency = null;
                                if (GetDisplayCurrency() == DisplayCurrencyModes.Default)
                                {
                                    currency = row.OrderCurrency;
                                }
                                else if (GetDisplayCurrency() == DisplayCurrencyModes.BaseCurrency)
                                {
                                    if (row.Position.IsBaseCurrencyConversionValid)
                                    {
                                        currency = row.BaseCurrency;
                                    }
                                }
                                 if (currency != null)
                                {
                                    format = currency.Prefix + format + currency.Postfix;
                                }

                            }
							break;
						}
					// The midnight check happens before conversion: a value with no time part
					// shows as "dd MMM yy", any other as "dd MMM yy HH:mm:ss", both in local time.
					case COL_TradeDate:
						if (row.Date == null)
						{
							e.DisplayText = string.Empty;
						}
						else
						{
							if (row.Date.Value == row.Date.Value.Date) 
							{
								e.DisplayText= row.Date.Value.ToLocalTime().ToString("dd MMM yy");
							}
							else
							{
								e.DisplayText= row.Date.Value.ToLocalTime().ToString("dd MMM yy HH:mm:ss");
							}
						}
						break;
				}
			}
            base.RenderColumn(e, gridView);
        }

        /// <summary>
        /// Only colours negative percentages; the text comes from the display-text overload.
        /// </summary>
        private void RenderPLPerc(DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e, OpenPositionRowObject row)
        {
            decimal amount = row.ProfitLossPerc;

            if (amount < 0)
            {
                e.Appearance.ForeColor = _ProfitText;
            }
        }

        /// <summary>
        /// NoPrice shows as an empty cell; other values are formatted from e.Value with thousands
        /// separators and two decimals, so 1234.567 becomes "1,234.57".
        /// </summary>
        private void RenderPLPerc(CustomColumnDisplayTextEventArgs e, OpenPositionRowObject row)
        {
            string format = "#,0.00";
            decimal pg = row.ProfitLossPerc;

            if (Math.Abs(pg) == PositionRowObject.NoPrice)
            {
                e.DisplayText = string.Empty;
            }
            else
            {
                e.DisplayText = ((decimal)e.Value).ToString(format);
            }
        }

        /// <summary>
        /// Only colours negative amounts; the text comes from the display-text overload.
        /// </summary>
        private void RenderPLs(DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e, OpenPositionRowObject row)
        {
            decimal amount = row.ProfitLoss;

            if (amount < 0)
            {
                e.Appearance.ForeColor = _ProfitText;
            }
        }

        /// <summary>
        /// Picks amount and currency by display mode as the consideration column does. Without a
        /// currency (base mode, invalid conversion) the text stays as the error check or the grid
        /// left it. Example: ProfitLoss -12.5 with prefix "€" shows "-€12.50".
        /// </summary>
        private void RenderPLs(CustomColumnDisplayTextEventArgs e, OpenPositionRowObject row)
        {
            string format = "#,0.00";
            decimal pg = 0.00M;
            Currency currency = null;
            if (GetDisplayCurrency() == DisplayCurrencyModes.Default)
            {
                pg = row.ProfitLoss;
                currency = row.OrderCurrency;
            }
            else if (GetDisplayCurrency() == DisplayCurrencyModes.BaseCurrency)
            {
                pg = row.BaseCurrencyProfitLoss;
                if (row.Position.IsBaseCurrencyConversionValid)
                {
                    currency = row.BaseCurrency;
                }
                else
                {
                    CheckCurrencyModeAndDisplayError(e, row);

                }
            }

            if (Math.Abs(pg) == PositionRowObject.NoPrice)
            {
                e.DisplayText = string.Empty;
                CheckCurrencyModeAndDisplayError(e, row);
                return;
            }
            if (currency != null)
            {
                string prefixPostFix = currency.Prefix + format + currency.Postfix;
                e.DisplayText = pg.ToString(prefixPostFix);
            }
        }
        
        /// <summary>
        /// In base-currency mode, a row whose conversion is not yet valid and whose order and base
        /// currencies differ shows "Attempting to process".
        /// </summary>
        private void CheckCurrencyModeAndDisplayError(CustomColumnDisplayTextEventArgs e, OpenPositionRowObject row)
        {
            if (GetDisplayCurrency() == DisplayCurrencyModes.BaseCurrency)
            {
                if (!row.Position.IsBaseCurrencyConversionValid && row.OrderCurrency != row.BaseCurrency)
                {
                    e.DisplayText = "Attempting to process";
                }
            }
        }

        #region Public Methods
        /// <summary>
        /// Rebuilds only the account filter's list.
        /// </summary>
        public void RebuildFilterList()
        {
            _filterFormAccount.RebuildFilterList();
        }

        public ContextMenuStrip HeaderContextMenuStrip
        {
            get { return _headerContextMenuStrip; }
            set { _headerContextMenuStrip = value; }
        }

        public string ColumnToBeSorted
        {
            get { return this._columnToBeSorted; }
            set { this._columnToBeSorted = value; }
        }

        #endregion

        /// <summary>
        /// Gives twin items in the grid menu and the font-size menu the same translated text, which
        /// CheckMenuItem relies on to match them.
        /// </summary>
        private void PerformTranslations()
        {
            this.StopLimitsItem.Text = this._translator.GetWord("Positions_EditStopsLimits");
            this.CloseOrderItem.Text = this._translator.GetWord("Positions_CloseOrder");
            this.ShowConsiderationItem.Text = this._translator.GetWord("Positions_ShowConsideration");
            this.ExportItem.Text = this._translator.GetWord("Positions_Export");
            this.copySelectionItem.Text = this._translator.GetWord("Positions_CopySelection");
            this.fontSizeToolStripMenuItem.Text = this._translator.GetWord("Positions_FontSize");
            this.normalToolStripMenuItem.Text = this._translator.GetWord("Positions_FontSizeNormal");
            this.mediumToolStripMenuItem.Text = this._translator.GetWord("Positions_FontSizeMedium");
            this.largeToolStripMenuItem.Text = this._translator.GetWord("Positions_FontSizeLarge");
            this.largestToolStripMenuItem.Text = this._translator.GetWord("Positions_FontSizeLargest");
			this.toolStripMenuItem1.Text = this._translator.GetWord("Positions_FontSize");
			this.toolStripMenuItem2.Text = this._translator.GetWord("Positions_FontSizeNormal");
			this.toolStripMenuItem3.Text = this._translator.GetWord("Positions_FontSizeMedium");
			this.toolStripMenuItem4.Text = this._translator.GetWord("Positions_FontSizeLarge");
			this.toolStripMenuItem5.Text = this._translator.GetWord("Positions_FontSizeLargest");
        }

        /// <summary>
        /// Shows the expiry date column, which InitColumns places second by default.
        /// </summary>
        public void ShowContractExpriryDate()
        {
            gridView1.Columns[COL_ContractExpiryDate].Visible = true;
        }

        public void HideContractExpriryDate()
        {
            gridView1.Columns[COL_ContractExpiryDate].Visible = false;
        }

        /// <summary>
        /// Installs the parent's PositionAddedOrRemoved as add and remove handler only where none
        /// is set, so later calls or another parent do not replace an existing handler.
        /// </summary>
        internal void RegisterSoundPlayerInterest(PositionsFormDex parent)
            {
                if(this._filterSet.AddedHandler == null)
                    this._filterSet.AddedHandler = parent.PositionAddedOrRemoved;
                if (this._filterSet.RemovedHandler == null)
                this._filterSet.RemovedHandler = parent.PositionAddedOrRemoved;
            }

        /// <summary>
        /// Touches each row's position so the deposit and profit/loss values recompute.
        /// </summary>
        internal void RefreshDepositAndPnL()
        {
            foreach (OpenPositionRowObject openPositionRowObject in this._adaptedPositionList)
            {
                // Touch the Deposit property to cause the update of Margin Requirement prices.
                // Touch the Bid property to cause the update of Profit/Loss prices.
                openPositionRowObject.Position.TouchProperty(COL_Deposit);
                openPositionRowObject.Position.TouchProperty("Bid");
            }
        }

        /// <summary>
        /// True only for an IG US account holding at least one knockout instrument; the scan stops
        /// at the first one found.
        /// </summary>
        internal bool AreKnockoutsPresentOnIGUSAccount() 
		{
            if (AccountDetails.IsIGUSAccountInstance(AccountDetails))
            {
                foreach (OpenPositionRowObject row in _adaptedPositionList)
                {
                    if (row.Instrument != null && row.Instrument.IsKnockout)
                        return true;
                }
            }
            return false;
        }

    }
}
