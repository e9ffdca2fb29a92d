/*
 * Supplies the shared behaviour of the DevExpress position grids: a derived control returns its
 * grid from Grid, and the members here reach it through View, the grid's main view cast to
 * GridView, with many of them doing nothing while that is null. Column defaults are applied once
 * by EnsureColumns, on load or just before Deserialize reads a saved layout, and Serialise writes
 * the layout back in the same XML shape. Bound-list changes stamp rows into a caller-owned
 * SortedList keyed by list index, and FlashTick later clears stamps older than FLASHAGE. Group
 * summaries for opening price, currency totals and net size all pass through Summarise, which
 * keeps running sums per group row handle across the grid's Start, Calculate and Finalize calls.
 * Work from other threads (controller session resets, filter statistics, regrouping after a
 * rebind) is posted to the UI thread with BeginInvoke, and only once the window handle exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.Positions;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.CommonControls.ThemeFactory;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using DevExpress.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Positions.Adapters;
using Positions.Filtering;

namespace CALRIRIX.Positions
{
    /// <summary>The default place, caption and width of a grid column.</summary>
    public class ColumnDescriptor
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// InitTableDimensions sets each column named in _visibleColumns back to this width.
        /// </summary>
        public int Width { get; set; }
    }

    /// <summary>
    /// The DevExpress twin of PositionsControlBase: what the open positions, working orders and
    /// portfolio grids share (rendering, flashing, group summaries, filter headers, font sizes,
    /// grouping, selection, export and the layout they save).
    /// </summary>
    public class PositionsControlBaseDex : UserControl
    {
        /// <summary>
        /// Normal returns to the size first read from the view; Medium, Large and Largest map to
        /// 12, 14 and 17 points in SetFontSize.
        /// </summary>
        public enum FontRowSizeTypes { Normal, Medium, Large, Largest }

        /// <summary>
        /// SetGroupingType stores one of these in the protected _groupingType field.
        /// </summary>
        public enum EGroupingType { None = 0, Month = 1, Asset = 2, Summary = 3, IGUSWorkingOrders = 4 }

        public delegate void FontSizeUpdateDelegate(FontRowSizeTypes type);

        protected delegate void BestFitColumnsDelegate();

        /// <summary>
        /// Field names the grid columns bind to. Two constant names differ from their fields:
        /// COL_Latest binds to CurrentPrice and COL_TradeDate binds to Date.
        /// </summary>
        protected const string COL_Account = "Account";
        protected const string COL_AccountName = "AccountName";
        protected const string COL_AssetType = "AssetType";
        protected const string COL_AutoRoll = "AutoRoll";
        protected const string COL_BS = "BS";
        protected const string COL_Channel = "Channel";
        protected const string COL_Consideration = "Consideration";
        protected const string COL_ContractExpiryDate = "ContractExpiryDate";
        protected const string COL_DailyPL = "DailyPL";
        protected const string COL_Deposit = "Deposit";
        protected const string COL_DisplayKnockoutLevel = "DisplayKnockoutLevel";
        protected const string COL_GoodUntil = "GoodUntil";
        protected const string COL_IGUSParentId = "IGUSParentID";
        protected const string COL_IGUSPartOfOTOOrOCO = "IGUSPartOfOTOOrOCO";
        protected const string COL_Isin = "Isin";
        protected const string COL_Latest = "CurrentPrice";
        protected const string COL_LimitDistance = "LimitDistance";
        protected const string COL_LimitPrice = "LimitPrice";
        protected const string COL_OpenPrice = "OpenPrice";
        protected const string COL_OrderType = "OrderType";
        protected const string COL_Period = "Period";
        protected const string COL_ProfitLoss = "ProfitLoss";
        protected const string COL_ProfitLossPerc = "ProfitLossPerc";
        protected const string COL_Size = "Size";
        protected const string COL_StopDistance = "StopDistance";
        protected const string COL_StopPrice = "StopPrice";
        protected const string COL_StopType = "StopType";
        protected const string COL_TradeDate = "Date";
        protected const string COL_WorkingIndicator = "WorkingIndicator";

        /// <summary>
        /// Stop and limit captions: the working-order pair names distances and the open-position
        /// pair names levels, matching the Distance and Price fields that the stop and limit
        /// renderers choose between.
        /// </summary>
        protected const string STOP_TEXT_WORKING_ORDERS = "Stop Dist.";
        protected const string LIMIT_TEXT_WORKING_ORDERS = "Limit Dist.";
        protected const string STOP_TEXT_OPEN_POSITIONS = "Stop Lvl.";
        protected const string LIMIT_TEXT_OPEN_POSITIONS = "Limit Lvl.";
        protected const string INVALID_PNL_TEXT = "Unavailable";

        protected readonly string DEAL_STATE_IDX_CALL = "1";
        protected readonly string DEAL_STATE_IDX_CLOSED = "0";
        protected readonly string DEAL_STATE_IDX_CLOSED_EDITS = "3";
        protected readonly string DEAL_STATE_IDX_OPEN = "2";

        /// <summary>
        /// Milliseconds a row stays flashing: on a FlashTick, a row stamped 1200 ms earlier is
        /// cleared, while one stamped 800 ms earlier keeps flashing.
        /// </summary>
        public static readonly int FLASHAGE = 1000;

        protected readonly IUserManager _userManager;
        protected readonly ITheme _theme;
        /// <summary>
        /// A shared controller instance. The constructor subscribes to its SessionsReset event and
        /// Dispose unsubscribes, so the control is not left on the controller's handler list.
        /// </summary>
        protected PositionsController _positionsController = PositionsController.Instance;
        protected EGroupingType _groupingType = EGroupingType.None;
        /// <summary>
        /// Maps each font size to its menu item. It may stay null, and then SetFontSize and
        /// CheckMenuItem leave the menus alone.
        /// </summary>
        protected Dictionary<FontRowSizeTypes, ToolStripMenuItem> _toolStripMenuItemLookup;
        /// <summary>
        /// Default descriptors keyed by field name. InitTableDimensions restores widths from it and
        /// skips names the view has no column for.
        /// </summary>
        protected Dictionary<string, ColumnDescriptor> _visibleColumns = new Dictionary<string, ColumnDescriptor>();
        protected PositionRowObject _editStopLimitsRow;

        /// <summary>
        /// Running sums per group row handle while the grid computes a custom group summary. An
        /// entry lives from the first Calculate step until Finalize, and Start discards any
        /// leftover entry for the same handle.
        /// </summary>
        private readonly Dictionary<int, decimal[]> _summaries = new Dictionary<int, decimal[]>();
        private DisplayCurrencyModes _displayCurrencyMode;
        private IAccountDetails _accountDetails = new AccountDetails();
        /// <summary>
        /// The single margin window. GetMarginAmount closes the previous one before opening
        /// another, and the window's FormClosed handler clears this field.
        /// </summary>
        private Form _marginAmountForm;
        /// <summary>
        /// Starts as an empty array so that PaintFilterableHeaders can call Contains before
        /// ConfigureFilterableColumns has run.
        /// </summary>
        private string[] _filterableColumns = new string[0];
        /// <summary>
        /// The grouping last asked for, or null for none. RestoreGrouping reapplies it after the
        /// list is rebound.
        /// </summary>
        private string[] _groupedColumns;
        private FontRowSizeTypes _fontSize = FontRowSizeTypes.Normal;
        /// <summary>
        /// Read from the view on the first SetFontSize call while it is still 0. Later calls keep
        /// that value even after the row font has grown, so Normal always returns to the original
        /// size.
        /// </summary>
        private float _defaultFontSize;
        /// <summary>
        /// Set once InitColumns has run, so the defaults are applied only a single time.
        /// </summary>
        private bool _columnsReady;

        public event FilterStatsChanged OnFilterStatsChanged;
        public event MethodInvoker PositionUpdateEvent;
        /// <summary>
        /// Lets a peer grid follow a size change; FontSizeUpdateMenuItems receives the same size as
        /// its enum name.
        /// </summary>
        public event FontSizeUpdateDelegate FontSizeUpdate;
        public event StringDelegate FontSizeUpdateMenuItems;

        /// <summary>
        /// Adds itself to the designer container when one is given, takes the default theme for
        /// every colour used here, and subscribes to controller resets.
        /// </summary>
        protected PositionsControlBaseDex(IContainer container, IUserManager userManager)
        {
            container?.Add(this);
            _userManager = userManager;
            _theme = new ThemeFactory().GetTheme(ThemeType.Default);
            _positionsController.SessionsReset += OnControllerReset;
        }

        /// <summary>
        /// Derived controls override this to return their grid. While it returns null, View is null
        /// too.
        /// </summary>
        public virtual GridControl Grid => null;

        /// <summary>
        /// Null when there is no grid or when the grid's main view is not a GridView.
        /// </summary>
        protected GridView View => Grid?.MainView as GridView;

        public IAccountDetails AccountDetails
        {
            get { return _accountDetails; }
            set { _accountDetails = value; }
        }

        public virtual bool IsValidAccount => AccountDetails != null && !AccountDetails.IsEmptyAccount;

        protected bool IsDepositColumnSupported => _userManager.IGUser;

        protected bool IsIgUS => AccountDetails != null && AccountDetails.IsIGUSAccount;

        /// <summary>Prices the working orders' delete tickets carry; none are kept here.</summary>
        protected PriceUpdateL1 LatestPrices => null;

        protected virtual int BoundListCount => 0;

        protected Color _crFlashRow => _theme.STATUS_COLOR_NEW;

        protected Color _ProfitText => _theme.Sell;

        /// <summary>
        /// Read by the deposit renderer and the currency summaries to choose between base-currency
        /// and order-currency values.
        /// </summary>
        public DisplayCurrencyModes GetDisplayCurrency()
        {
            return _displayCurrencyMode;
        }

        /// <summary>
        /// Virtual, so a derived grid can refresh itself when the mode changes.
        /// </summary>
        public virtual void SetDisplayCurrency(DisplayCurrencyModes value)
        {
            _displayCurrencyMode = value;
        }

        /// <summary>Repaints the rows with their latest prices; the grids add their own work.</summary>
        public virtual void SampleModel()
        {
            // Does nothing before the window handle exists or while there is no view.
            if (IsHandleCreated && View != null)
                View.RefreshData();
        }

        /// <summary>
        /// May be called from any thread. It is ignored until the handle exists, because
        /// BeginInvoke needs one. Otherwise it re-posts itself to the UI thread and raises
        /// OnFilterStatsChanged there.
        /// </summary>
        protected void UpdateFilterStats(FilterSetStats stats)
        {
            if (!IsHandleCreated)
                return;
            if (InvokeRequired)
                BeginInvoke(new Action<FilterSetStats>(UpdateFilterStats), stats);
            else
                OnFilterStatsChanged?.Invoke(stats);
        }

        #region Selection

        protected List<PositionRowObject> GetSelectedRows(out bool sameInstrumentSideOTTIF, out bool sameInstrument)
        {
            // Passes checkOTTIF as false, so order type and period are not compared.
            return GetSelectedRows(out sameInstrumentSideOTTIF, false, out sameInstrument);
        }

        /// <summary>The selected rows, one per deal; null when nothing is selected. The flags tell whether
        /// they share symbol, direction and stop type (and, with checkOTTIF, order type and period).</summary>
        protected List<PositionRowObject> GetSelectedRows(out bool sameInstrumentSideOTTIF, bool checkOTTIF, out bool sameInstrument)
        {
            // Both flags start true, so a single selected row counts as matching itself.
            sameInstrument = true;
            sameInstrumentSideOTTIF = true;
            // Handles whose row is not a PositionRowObject, such as group rows, drop out. Grouping
            // by DealID keeps only the first row of each deal, so a deal that appears twice in the
            // selection counts once.
            var rows = View?.GetSelectedRows().Select(h => View.GetRow(h) as PositionRowObject).Where(r => r != null)
                .GroupBy(r => r.DealID).Select(g => g.First()).ToList();
            // Also returns null when there is no view.
            if (rows == null || rows.Count == 0)
                return null;
            var first = rows[0];
            // Each row is compared with the first. For example, a buy and a sell on the same
            // symbol leave sameInstrument true but make sameInstrumentSideOTTIF false.
            foreach (var row in rows.Skip(1))
            {
                sameInstrument &= first.Symbol == row.Symbol;
                sameInstrumentSideOTTIF &= first.bDirection == row.bDirection && first.Symbol == row.Symbol && first.StopType == row.StopType;
                var firstWO = first as WorkingOrderRowObject;
                var rowWO = row as WorkingOrderRowObject;
                // Order type and period are compared only when both rows are working orders. A
                // pair with an open position skips this check.
                if (checkOTTIF && firstWO != null && rowWO != null)
                    sameInstrumentSideOTTIF &= firstWO.OrderType == rowWO.OrderType && firstWO.Period == rowWO.Period;
            }
            return rows;
        }

        /// <summary>
        /// Prefers the position's own symbol when it is set, and falls back to the row's symbol
        /// when it is empty or there is no position.
        /// </summary>
        protected object GetInstrumentSymbol(PositionRowObject row)
        {
            return row.Position != null && !string.IsNullOrEmpty(row.Position.Symbol) ? row.Position.Symbol : row.Symbol;
        }

        /// <summary>
        /// Falls back to the row's symbol when there is no instrument or its display symbol is
        /// null.
        /// </summary>
        protected object GetInstrumentAltSymbol(PositionRowObject row)
        {
            return row.Instrument?.DisplaySymbol ?? row.Symbol;
        }

        #endregion

        #region Rules

        public bool CheckPhysicalAccount(PositionDefinition positionDefinition)
        {
            // True only for open positions on a physical account. GridView1_CustomRowCellEdit uses
            // it to remove the close button from those rows.
            return positionDefinition is OpenPositionDefinition && AccountDetails != null && AccountDetails.IsPhysicalAccount;
        }

        protected bool StopLimitDisabled(PositionRowObject row)
        {
            return false;
        }

        protected bool DeleteWorkingOrderDisabled(PositionRowObject row)
        {
            return false;
        }

        public static bool CanAmendLockedRow(bool isBetInputUser)
        {
            return isBetInputUser;
        }

        protected Color ColourSize(decimal val)
        {
            // Positive sizes take the buy colour, negative sizes the sell colour, and zero the
            // theme's zero colour.
            return val > 0 ? _theme.Buy : val < 0 ? _theme.Sell : _theme.Zero;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Empty here; derived grids override it to carry out the close.
        /// </summary>
        protected virtual void OnClosePositionEvent(List<PositionDefinition> pos, bool showPricesFromPermissions)
        {
        }

        protected virtual void OnEditStopLimitEvent(PositionDefinition pos, IAccountDetails accDetails, bool showPricesFromPermissions, List<string> iGUSPositionIds)
        {
        }

        /// <summary>
        /// Hands the row's position and its permission flag to OnEditStopLimitEvent. Nothing
        /// happens when either the row or the account is null.
        /// </summary>
        protected void DoStopsLimitsWithAccount(PositionRowObject posRow, IAccountDetails accDetails, List<string> iGUSPositionIds)
        {
            if (posRow != null && accDetails != null)
                OnEditStopLimitEvent(posRow.Position, accDetails, posRow.ShowPricesFromPermissions, iGUSPositionIds);
        }

        protected void GetMarginAmount(string account, string dealID, string symbol, string currency)
        {
            // Closing the old window runs its FormClosed handler, which nulls the field. The new
            // form is assigned only after that, so the handler cannot wipe the new reference.
            if (_marginAmountForm != null)
                _marginAmountForm.Close();
            _marginAmountForm = new PositionMarginAmount(account, dealID, symbol, currency);
            _marginAmountForm.FormClosed += (s, e) => _marginAmountForm = null;
            _marginAmountForm.Show();
        }

        /// <summary>Writes the shown rows to the file chosen: tab-delimited text, or (.xls) the same text.</summary>
        protected void OnExcelExport()
        {
            try
            {
                // FilterIndex 1 preselects the .xls entry, and AddExtension appends .xls when the
                // user types a name without an extension.
                using (var dialog = new SaveFileDialog { DefaultExt = "xls", Filter = "Excel files (*.xls)|*.xls|Tab Delimited Text files (*.txt)|*.txt", FilterIndex = 1, RestoreDirectory = true, Title = "Export to...", AddExtension = true })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    if (dialog.FileName.EndsWith(".xls"))
                        View.ExportToXls(dialog.FileName);
                    else if (dialog.FileName.EndsWith(".txt"))
                        View.ExportToText(dialog.FileName);
                }
            }
            catch (Exception ex)
            {
                // Any failure, in the dialog or in the export, is logged and not shown to the
                // user.
                Logger.Log(LogLevel.Error, "Error Exporting Open Positions Table", ex);
            }
        }

        /// <summary>Copies the selected rows' shown cells (and the grid's hidden headers) as tab-delimited text.</summary>
        protected virtual void CopySelectionItemClick(object sender, EventArgs e)
        {
            // The header line holds the visible columns' captions in display order, followed by
            // whatever AppendHiddenHeaders adds. After it comes one line per selected data row,
            // using the cells' display text.
            var columns = View.VisibleColumns.ToList();
            var sb = new StringBuilder(string.Join("\t", columns.Select(c => c.GetCaption())));
            AppendHiddenHeaders(ref sb);
            sb.Append(Environment.NewLine);
            // IsDataRow drops group rows from the selection.
            foreach (int handle in View.GetSelectedRows().Where(View.IsDataRow))
                sb.Append(string.Join("\t", columns.Select(c => View.GetRowCellDisplayText(handle, c)))).Append(Environment.NewLine);
            // Passing true keeps the text on the clipboard after the application exits.
            Clipboard.SetDataObject(new DataObject(sb.ToString()), true);
        }

        protected virtual void AppendHiddenHeaders(ref StringBuilder sb)
        {
        }

        #endregion

        #region Font sizes and layout

        /// <summary>
        /// These go through ChangeFontSize so that peers and menus are told. SetFontSize alone
        /// raises no events, so a FontSizeUpdate handler can call it without echoing the change
        /// back.
        /// </summary>
        protected void SetFontSizeNormal() { ChangeFontSize(FontRowSizeTypes.Normal); }
        protected void SetFontSizeMedium() { ChangeFontSize(FontRowSizeTypes.Medium); }
        protected void SetFontSizeLarge() { ChangeFontSize(FontRowSizeTypes.Large); }
        protected void SetFontSizeLargest() { ChangeFontSize(FontRowSizeTypes.Largest); }

        /// <summary>Sets the size and tells the other grid (FontSizeUpdate) and the menus.</summary>
        private void ChangeFontSize(FontRowSizeTypes type)
        {
            SetFontSize(type);
            FontSizeUpdate?.Invoke(type);
            FontSizeUpdateMenuItems?.Invoke(type.ToString());
        }

        public void SetFontSize(FontRowSizeTypes type)
        {
            if (View == null)
                return;
            if (_defaultFontSize == 0)
                _defaultFontSize = GetFontSize();
            _fontSize = type;
            // For example, Large gives 14 points, while Normal gives the size captured in
            // _defaultFontSize.
            float size = type == FontRowSizeTypes.Medium ? 12 : type == FontRowSizeTypes.Large ? 14 : type == FontRowSizeTypes.Largest ? 17 : _defaultFontSize;
            // The new font keeps the control's own font family and changes only the size. It is
            // applied to rows, headers and group rows alike.
            var font = new Font(Font.FontFamily, size);
            View.Appearance.Row.Font = font;
            View.Appearance.HeaderPanel.Font = font;
            View.Appearance.GroupRow.Font = font;
            // Normal writes 0 rather than a computed height. The larger sizes use the font's line
            // height plus 6 pixels, so a font 22 pixels high gives rows 28 pixels high.
            View.RowHeight = type == FontRowSizeTypes.Normal ? 0 : font.Height + 6;
            ToolStripMenuItem item;
            if (_toolStripMenuItemLookup != null && _toolStripMenuItemLookup.TryGetValue(type, out item))
                CheckMenuItem(item);
        }

        public float GetFontSize()
        {
            // Falls back to the control's font when there is no view or the row appearance has no
            // font.
            return View?.Appearance.Row.Font?.Size ?? Font.Size;
        }

        /// <summary>Back to the normal font and the columns' default widths.</summary>
        public void InitTableDimensions()
        {
            SetFontSize(FontRowSizeTypes.Normal);
            foreach (var pair in _visibleColumns)
            {
                var column = View?.Columns[pair.Key];
                if (column != null)
                    column.Width = pair.Value.Width;
            }
        }

        /// <summary>
        /// Makes the menu behave like a radio group: only the given item stays checked. If the item
        /// is not in the lookup, all items end up unchecked.
        /// </summary>
        protected virtual void CheckMenuItem(ToolStripMenuItem item)
        {
            if (_toolStripMenuItemLookup == null)
                return;
            foreach (var menuItem in _toolStripMenuItemLookup.Values)
                menuItem.Checked = menuItem == item;
        }

        protected void MenuItemCheckedChanged(object sender, EventArgs e)
        {
            // Keeps CheckState in step with Checked.
            var item = (ToolStripMenuItem)sender;
            item.CheckState = item.Checked ? CheckState.Checked : CheckState.Unchecked;
        }

        protected void BestFitColumns()
        {
            View?.BestFitColumns();
        }

        /// <summary>Writes the font size and the shown columns in order with their widths.</summary>
        public void Serialise(XmlDocument doc, XmlNode node)
        {
            // Stored as the enum name, which Deserialize parses back with Enum.TryParse.
            AddNodeWithValue(doc, node, "FontSize", _fontSize.ToString());
            XmlElement columns = doc.CreateElement("VisibleColumns");
            node.AppendChild(columns);
            // VisibleColumns lists columns in display order, so the order of the Column elements
            // records that order.
            foreach (GridColumn column in View.VisibleColumns)
            {
                XmlElement element = doc.CreateElement("Column");
                element.SetAttribute("Name", column.FieldName);
                // Width is written with the invariant culture, and Deserialize parses it the same
                // way, so the value round-trips across locales.
                element.SetAttribute("Width", column.Width.ToString(CultureInfo.InvariantCulture));
                columns.AppendChild(element);
            }
        }

        public void Deserialize(XmlNode node)
        {
            // The defaults are applied first, so the saved layout overrides them. Because
            // _columnsReady is then set, the later call from OnLoad does not run InitColumns again
            // and overwrite the layout.
            EnsureColumns();
            foreach (XmlNode child in node.ChildNodes)
            {
                FontRowSizeTypes size;
                // A missing or unknown size value is ignored, and the current font stays.
                if (child.Name == "FontSize" && Enum.TryParse(child.Attributes?["Value"]?.Value, out size))
                    SetFontSize(size);
                else if (child.Name == "VisibleColumns")
                {
                    int index = 0;
                    var named = child.ChildNodes.OfType<XmlElement>().Select(e => e.GetAttribute("Name")).ToList();
                    // Every visible column that the saved layout does not name is hidden.
                    foreach (GridColumn column in View.Columns.Where(c => c.Visible && !named.Contains(c.FieldName)).ToList())
                        column.Visible = false;
                    // Named columns are shown in saved order. The index counts only columns the
                    // view has, so an unknown name leaves no gap: saved A, X (missing), B places A
                    // at 0 and B at 1.
                    foreach (XmlElement element in child.ChildNodes.OfType<XmlElement>())
                    {
                        var column = View.Columns[element.GetAttribute("Name")];
                        int width;
                        if (column == null)
                            continue;
                        column.VisibleIndex = index++;
                        // A width that does not parse leaves the column's current width unchanged.
                        if (int.TryParse(element.GetAttribute("Width"), NumberStyles.Integer, CultureInfo.InvariantCulture, out width))
                            column.Width = width;
                    }
                }
            }
        }

        private static void AddNodeWithValue(XmlDocument doc, XmlNode parent, string name, string value)
        {
            XmlElement element = doc.CreateElement(name);
            // The value goes into a Value attribute, which is where Deserialize reads it from.
            element.SetAttribute("Value", value);
            parent.AppendChild(element);
        }

        public void RemoveAccountNameCol()
        {
            var column = View?.Columns[COL_AccountName];
            if (column != null)
                column.Visible = false;
        }

        /// <summary>
        /// Called at most once, by EnsureColumns, before any saved layout is applied.
        /// </summary>
        protected virtual void InitColumns(GridView view)
        {
        }

        /// <summary>The columns get their default places once, before a saved layout is applied.</summary>
        private void EnsureColumns()
        {
            // The flag is set before InitColumns runs. With no view yet, the flag stays false, so
            // a later call tries again.
            if (_columnsReady || View == null)
                return;
            _columnsReady = true;
            InitColumns(View);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureColumns();
        }

        /// <summary>
        /// Raised from the view's EndSorting handler once no sorted columns remain.
        /// </summary>
        protected virtual void OnSortingCleared()
        {
        }

        #endregion

        #region Grouping

        public void AggregateFull()
        {
            // Forgetting the columns stops RestoreGrouping from grouping the rows again.
            _groupedColumns = null;
            View?.ClearGrouping();
        }

        /// <summary>Groups the rows by the columns, in order.</summary>
        public void AggregateEnter(IEnumerable<string> groupedColumns)
        {
            // Kept even when there is no view yet, so RestoreGrouping can apply it later.
            _groupedColumns = groupedColumns.ToArray();
            if (View == null)
                return;
            // BeginUpdate and EndUpdate batch the changes so the view regroups once. GroupIndex
            // counts only columns the view has, so unknown names are skipped without leaving a
            // gap.
            View.BeginUpdate();
            View.ClearGrouping();
            int index = 0;
            foreach (string name in _groupedColumns)
            {
                var column = View.Columns[name];
                if (column != null)
                    column.GroupIndex = index++;
            }
            View.EndUpdate();
        }

        public void CollapseAll()
        {
            View?.CollapseAllGroups();
        }

        public void ExpandAll()
        {
            View?.ExpandAllGroups();
        }

        public void SetGroupingType(EGroupingType groupingType)
        {
            _groupingType = groupingType;
        }

        /// <summary>Groups the rows again as they were before the list was rebound.</summary>
        protected void RestoreGrouping()
        {
            if (_groupedColumns == null || !IsHandleCreated)
                return;
            // Posted so it runs after the current rebind work has finished. The lambda checks
            // _groupedColumns again because AggregateFull may have cleared it in the meantime.
            BeginInvoke((MethodInvoker)(() => { if (_groupedColumns != null) AggregateEnter(_groupedColumns); }));
        }

        /// <summary>
        /// Shows both IG US columns only for IG US accounts and hides them otherwise, skipping
        /// columns the view lacks.
        /// </summary>
        protected void SetIGUSColumns(GridView view, bool isIGUS)
        {
            foreach (string name in new[] { COL_IGUSParentId, COL_IGUSPartOfOTOOrOCO })
            {
                var column = view.Columns[name];
                if (column != null)
                    column.Visible = isIGUS;
            }
        }

        #endregion

        #region Filters

        public void CancelFilters()
        {
            FilterForm.CancelAll(this);
            // An empty string clears the find-panel filter.
            View?.ApplyFindFilter(string.Empty);
        }

        /// <summary>Paints the filterable headers in their own colour and keeps track of the sort.</summary>
        protected void ConfigureFilterableColumns(GridView view, string searchColumn, string[] filterableColumns)
        {
            _filterableColumns = filterableColumns;
            // Call this once per view, because each call adds another pair of handlers.
            view.CustomDrawColumnHeader += (s, e) => PaintFilterableHeaders(e);
            view.EndSorting += (s, e) => { if (view.SortedColumns.Count == 0) OnSortingCleared(); };
        }

        protected virtual void PaintFilterableHeaders(ColumnHeaderCustomDrawEventArgs e)
        {
            // e.Column is null for the empty header area, which keeps its default colour.
            if (e.Column != null)
                e.Appearance.ForeColor = _filterableColumns.Contains(e.Column.FieldName) ? _theme.HeaderTextFilterable : _theme.HeaderTextNonFilterable;
        }

        /// <summary>A click on the search column's header shows or hides the find panel; one on a
        /// filterable header opens its filter. Returns whether the find panel is shown.</summary>
        protected bool CheckColumnHeaderClicked(bool showFindPanel, string columnName, GridView view, Point pt)
        {
            GridHitInfo hit = view.CalcHitInfo(pt);
            // Clicks outside a column header leave the find-panel state as it was.
            if (!hit.InColumn || hit.Column == null)
                return showFindPanel;
            if (hit.Column.FieldName == columnName)
            {
                if (showFindPanel)
                    view.HideFindPanel();
                else
                    view.ShowFindPanel();
                return !showFindPanel;
            }
            // FilterForm.Find may return null, and then nothing opens. The grid-relative click
            // point is converted to screen coordinates for ShowAt.
            FilterForm.Find(this, hit.Column.FieldName)?.ShowAt(Grid.PointToScreen(pt));
            return showFindPanel;
        }

        protected Point GetCellPoint(GridCellInfo cell, Point pt)
        {
            // Converts a grid point to one relative to the cell: a point at (130,45) in a cell at
            // (100,40) gives (30,5).
            return new Point(pt.X - cell.Bounds.X, pt.Y - cell.Bounds.Y);
        }

        private void OnControllerReset(object sender, EventArgs e)
        {
            // The controller may raise this on another thread, so it is posted to the UI thread.
            // It is dropped when no handle exists yet.
            if (IsHandleCreated)
                BeginInvoke(new EventHandler(OnPosKeeperReset), sender, e);
        }

        protected virtual void OnPosKeeperReset(object sender, EventArgs e)
        {
        }

        #endregion

        #region Flashing

        /// <summary>An added or changed row flashes; additions and removals flash the section.</summary>
        protected void OnBoundListChanged(object sender, ListChangedEventArgs e, IBindingList list, SortedList<int, DateTime> flashingRows, GridView view)
        {
            // The index check skips changes whose NewIndex falls outside the list.
            if ((e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemChanged) && e.NewIndex >= 0 && e.NewIndex < list.Count)
            {
                // The stamp is keyed by list index, and FlashTick ages it out after FLASHAGE.
                flashingRows[e.NewIndex] = DateTime.Now;
                ((PositionRowObject)list[e.NewIndex]).Flash = true;
            }
            // Only additions and removals raise PositionUpdateEvent; value changes do not.
            if (e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemDeleted)
                PositionUpdateEvent?.Invoke();
            // Deleting a row or resetting the list shifts or voids the indices, so every stamp is
            // dropped rather than left pointing at the wrong rows.
            if (e.ListChangedType == ListChangedType.ItemDeleted || e.ListChangedType == ListChangedType.Reset)
                flashingRows.Clear();
            view.RefreshData();
        }

        protected void FlashTick(SortedList<int, DateTime> flashingRows, GridView view, IBindingList list)
        {
            // Expired entries are copied with ToList first, because removing from the SortedList
            // while enumerating it would throw.
            foreach (var pair in flashingRows.Where(p => (DateTime.Now - p.Value).TotalMilliseconds > FLASHAGE).ToList())
            {
                // If the list has shrunk below the index, only the stamp is removed.
                if (pair.Key < list.Count)
                    ((PositionRowObject)list[pair.Key]).Flash = false;
                flashingRows.Remove(pair.Key);
            }
        }

        #endregion

        #region Rendering

        /// <summary>The Market column shows a close image on each row.</summary>
        protected void InitMarketIcons()
        {
            var column = View?.Columns["DisplayName"];
            if (column != null)
                column.ColumnEdit = new RepositoryItemButtonEdit { ContextImage = global::Positions.Properties.Resources.Remove_Filter };
        }

        protected void GridView1_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            var row = ((GridView)sender).GetRow(e.RowHandle) as PositionRowObject;
            // Locked positions and open positions on a physical account get no editor, so their
            // row shows no close button.
            if (e.Column.FieldName == "DisplayName" && row != null && (row.Position.IsPositionLocked || CheckPhysicalAccount(row.Position)))
                e.RepositoryItem = null;
        }

        /// <summary>Sizes in the buy or sell colour, losses in the loss colour.</summary>
        protected virtual void RenderColumn(RowCellCustomDrawEventArgs e, GridView gridView)
        {
            var row = gridView.GetRow(e.RowHandle) as PositionRowObject;
            // Rows that are not PositionRowObject keep the default appearance. Of the cell
            // colours, only the Size column is set here.
            if (row == null)
                return;
            if (e.Column.FieldName == COL_Size)
                e.Appearance.ForeColor = ColourSize(row.Size);
        }

        protected void RenderColumnSize(CustomColumnDisplayTextEventArgs e, PositionRowObject row)
        {
            // Signed with up to four decimals: 2.5 shows "+2.5", -1000 shows "-1,000", and 0 shows
            // "0".
            e.DisplayText = row.Size.ToString("+#,0.####;-#,0.####;0");
        }

        protected void RenderColumnDeposit(CustomColumnDisplayTextEventArgs e, PositionRowObject row)
        {
            decimal deposit = GetDisplayCurrency() == DisplayCurrencyModes.BaseCurrency ? row.BaseCurrencyDeposit : row.Deposit;
            Currency currency = GetDisplayCurrency() == DisplayCurrencyModes.BaseCurrency ? row.BaseCurrency : row.OrderCurrency;
            // "Margined" takes precedence, and a zero deposit shows blank. Otherwise the
            // currency's prefix and postfix wrap the number, so a prefix of "$" turns 1234.5 into
            // "$1,234.50".
            e.DisplayText = row.IsMargined ? "Margined" : deposit == 0 ? string.Empty : deposit.ToString(currency.Prefix + "#,0.00" + currency.Postfix);
        }

        protected void RenderColumnOpening(CustomColumnDisplayTextEventArgs e, PositionRowObject row)
        {
            e.DisplayText = FormatPrice(row, row.OpenPrice);
        }

        protected void RenderColumnCurrentPrice(CustomColumnDisplayTextEventArgs e, PositionRowObject row)
        {
            // The NoPrice value shows as "-".
            e.DisplayText = row.CurrentPrice == PositionRowObject.NoPrice ? "-" : FormatPrice(row, row.CurrentPrice);
        }

        protected void RenderColumnLimitPositions(GridView view, CustomColumnDisplayTextEventArgs e, PositionRowObject row)
        {
            // One renderer serves both the distance column and the level column, chosen by field
            // name. Zero shows blank, so an unset limit leaves the cell empty.
            decimal value = e.Column.FieldName == COL_LimitDistance ? row.LimitDistance : row.LimitPrice;
            e.DisplayText = value == 0 ? string.Empty : FormatPrice(row, value);
        }

        protected void RenderColumnStopPositions(GridView view, CustomColumnDisplayTextEventArgs e, PositionRowObject row)
        {
            // Works like the limit renderer: distance or level is chosen by field name, and zero
            // shows blank.
            decimal value = e.Column.FieldName == COL_StopDistance ? row.StopDistance : row.StopPrice;
            e.DisplayText = value == 0 ? string.Empty : FormatPrice(row, value);
        }

        private static string FormatPrice(PositionRowObject row, decimal price)
        {
            // Uses the instrument's own price formatting when an instrument is present. Without
            // one, it shows up to five decimals in the current culture, so 1.234567 shows
            // "1.23457".
            return row.Instrument != null ? row.Instrument.FormatPriceAsString((double)price) : price.ToString("0.#####", CultureInfo.CurrentCulture);
        }

        protected void FormatGroupedSizeCell(RowGroupRowCellEventArgs e, decimal value)
        {
            // Uses the same signed format as the size cells, so group rows match their rows.
            e.DisplayText = value.ToString("+#,0.####;-#,0.####;0");
        }

        #endregion

        #region Summaries

        /// <summary>The group's opening price: the average of its rows' opening prices weighted by size.</summary>
        protected void CalculateOpenPriceSummary(GridView view, CustomSummaryEventArgs e)
        {
            if (((GridGroupSummaryItem)e.Item).FieldName != COL_OpenPrice)
                return;
            // Sizes count as absolute values, so short rows weigh positively. Rows at 100 with
            // size 2 and at 110 with size -3 give (200+330)/5 = 106. A total size of zero yields
            // no value.
            Summarise(e, row => new[] { row.OpenPrice * Math.Abs(row.Size), Math.Abs(row.Size) }, sums => sums[1] == 0 ? (object)null : sums[0] / sums[1]);
        }

        /// <summary>A currency column's group total in the display currency; none when a row has no value.</summary>
        protected void CalculateCurrencySummary(string fieldName, GridView view, CustomSummaryEventArgs e)
        {
            if (fieldName != COL_Consideration && fieldName != COL_ProfitLoss && fieldName != COL_Deposit)
                return;
            bool baseCurrency = GetDisplayCurrency() == DisplayCurrencyModes.BaseCurrency;
            Summarise(e, row =>
            {
                var open = row as OpenPositionRowObject;
                // Deposit comes from every row, but P/L and consideration come only from
                // open-position rows. Other rows add 0 to those columns.
                decimal value = fieldName == COL_Deposit ? (baseCurrency ? row.BaseCurrencyDeposit : row.Deposit)
                    : open == null ? 0 : fieldName == COL_ProfitLoss ? (baseCurrency ? open.BaseCurrencyProfitLoss : open.ProfitLoss)
                    : baseCurrency ? open.BaseCurrencyConsideration : open.Consideration;
                // The second slot counts rows that have no price, and any such row makes the group
                // total empty. Values 50 and -20 give 30, while 50, -20 and a missing price give
                // nothing.
                return new[] { value == PositionRowObject.NoPrice ? 0 : value, value == PositionRowObject.NoPrice ? 1m : 0 };
            }, sums => sums[1] > 0 ? (object)null : sums[0]);
        }

        /// <summary>The net size of the group's orders.</summary>
        protected void CalculateIGUSSizeSummary(GridView view, CustomSummaryEventArgs e)
        {
            if (((GridGroupSummaryItem)e.Item).FieldName != COL_Size)
                return;
            // A signed sum: orders of +5 and -3 give 2.
            Summarise(e, row => new[] { row.Size }, sums => sums[0]);
        }

        private void Summarise(CustomSummaryEventArgs e, Func<PositionRowObject, decimal[]> values, Func<decimal[], object> result)
        {
            // Sums are keyed only by group row handle, not by summary item, so each item's Start,
            // Calculate and Finalize run for a handle must finish before another item's begins.
            int key = e.GroupRowHandle;
            decimal[] sums;
            switch (e.SummaryProcess)
            {
                case CustomSummaryProcess.Start:
                    _summaries.Remove(key);
                    break;
                case CustomSummaryProcess.Calculate:
                    var row = e.Row as PositionRowObject;
                    if (row == null)
                        break;
                    decimal[] add = values(row);
                    // Adds arrays element by element. Zip stops at the shorter array, so each
                    // calculator must return arrays of the same length on every call.
                    _summaries[key] = _summaries.TryGetValue(key, out sums) ? sums.Zip(add, (a, b) => a + b).ToArray() : add;
                    break;
                case CustomSummaryProcess.Finalize:
                    // A group with no PositionRowObject rows has no entry and gets a null total.
                    // Removing the entry keeps the dictionary from growing with group handles.
                    e.TotalValue = _summaries.TryGetValue(key, out sums) ? result(sums) : null;
                    _summaries.Remove(key);
                    break;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes from the shared controller so it no longer holds or calls back into
                // this control. The margin window, if open, is closed as well.
                _positionsController.SessionsReset -= OnControllerReset;
                _marginAmountForm?.Close();
            }
            base.Dispose(disposing);
        }
    }
}
