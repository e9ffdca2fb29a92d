/*
 * Shows working orders in a DevExpress grid bound to an AdaptedPositionList of
 * WorkingOrderRowObject, which the positions controller fills for each account of a
 * ProfileDefinition after SetAllocationIdentifier dispatches BindToOrders. A FilterSet built over
 * that same list holds account-name, account and symbol filters. Each SampleModel call applies
 * those filters, then shows or hides the empty-state picture and advances row flashing. OnLoad
 * wires grid events that format cell text, paint group rows and summaries, and route clicks. The
 * context menu's Opening handler decides whether Edit and Delete are enabled, and their click
 * handlers raise EditStopLimitEvent or delete orders through L2OrderManager. DisposeCore unhooks
 * handlers and disposes the filters and the list once, guarded by _disposed.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.Business.Positions;
using CALRIRIX.Business.Positions.Binding;
using CALRIRIX.Business.Pricing.Common;
using CALRIRIX.Business.Rest.Session;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.Positions;
using Positions.Filtering;
using Positions.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business.Positions.Repository;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace Positions
{
    /// <summary>
    /// Working-orders view over PositionsControlBaseDex. The grid, BoundList, the filters and every
    /// row lookup all read the single _adaptedPositionList, so replacing that list would have to
    /// rewire all of them.
    /// </summary>
    public class WorkingOrdersDex : PositionsControlBaseDex
    {
        #region private vars

        /// <summary>
        /// Toggle state passed into and returned from CheckColumnHeaderClicked on each left click
        /// that lands outside a cell, so its value carries from one click to the next.
        /// </summary>
        private bool _showFindPanel;
        /// <summary>
        /// Field name of the market column. It is the search column handed to
        /// ConfigureFilterableColumns, gets the filterable header colour, is sorted ascending by
        /// default and is placed first in InitColumns.
        /// </summary>
        private const string SearchColName = "DisplayName";

        /// <summary>
        /// Built in the constructor over _adaptedPositionList. SampleModel applies it on every
        /// sample and its stats drive the empty-state picture.
        /// </summary>
        private Filtering.FilterSet<WorkingOrderRowObject> _filterSet;
        /// <summary>
        /// Set once by DisposeCore and checked by SampleModel before filters are applied; volatile
        /// so that a read on another thread sees the latest write.
        /// </summary>
        private volatile bool _disposed;
        /// <summary>
        /// Only read in DeleteWorkingItemClick, where IsMifid2Compliant decides whether the delete
        /// confirmation and deletion run at all.
        /// </summary>
        private readonly MainSessionView _mainSession;
        /// <summary>
        /// Created in OnLoad and used by GridView1_CustomDrawGroupRow to outline each group row; it
        /// is null until OnLoad has run.
        /// </summary>
        private Pen borderPen;
        /// <summary>
        /// Supplied by SetMenu; DisposeCore detaches its Click handler when it has been set.
        /// </summary>
        private ToolStripMenuItem _clearFilterItem1;
        /// <summary>
        /// Holds whatever HeaderContextMenuStrip is given; DisposeCore drops the reference.
        /// </summary>
        private ContextMenuStrip _headerContextMenuStrip;
        /// <summary>
        /// Compared with COL_Account in ClearFilterItem1Click; the empty default means the symbol
        /// filter is the one cancelled.
        /// </summary>
        private string _columnToBeSorted = "";

        #endregion
        /// <summary>
        /// Convenience constructor that takes the UserManager singleton as the IUserManager.
        /// </summary>
        public WorkingOrdersDex(IContainer container) : this(container, (IUserManager)UserManager.Instance)
        {
            
        }

        #region "Initialization"
        /// <summary>
        /// Columns whose headers PaintFilterableHeaders draws in the filterable colour, besides
        /// SearchColName; also handed to ConfigureFilterableColumns.
        /// </summary>
        private string[] FilterableColumns = { "Account" };


        /// <summary>
        /// Three filters keyed by field name. The constructor adds all three to _filterSet, OnLoad
        /// configures them, and DisposeCore disposes them.
        /// </summary>
        private readonly FilterForm _filterFormAccountName = new FilterForm("AccountName");
        private readonly FilterForm _filterFormAccount = new FilterForm("Account");
        private readonly FilterForm _filterFormSymbol = new FilterForm("Name");

        /// <summary>
        /// Single data source for the grid and the filters; BoundList exposes it as a BindingList.
        /// </summary>
        private AdaptedPositionList<WorkingOrderRowObject> _adaptedPositionList;
        /// <summary>
        /// Shared between OnBoundListChanged, which gets it on each list change, and FlashTick,
        /// which gets it on each sample that has rows. Keys and times are managed by those two
        /// calls.
        /// </summary>
        private readonly System.Collections.Generic.SortedList<int, DateTime> _flashingRows = new System.Collections.Generic.SortedList<int, DateTime>();
        /// <summary>
        /// Supplies the translated column captions in InitColumns; DisposeCore sets it to null.
        /// </summary>
        private Translator _translator = Translator.Instance;

        /// <summary>
        /// Builds the list, the filter set and the data binding; grid event wiring is left to
        /// OnLoad.
        /// </summary>
        public WorkingOrdersDex(IContainer container, IUserManager userManager) : base(container, userManager)
        {
            // Must run first: gridControl1 and WorkingPositionsMenu are created here and used a
            // few lines below.
            InitializeComponent();
            // The mask names the five ListChangedType kinds the list is to pass on (added,
            // deleted, moved, reset, changed); other kinds are left out of it.
            _adaptedPositionList = new AdaptedPositionList<WorkingOrderRowObject>(new PosScreenWorkingOrderAdapterFactory(),
                ListChangedTypeMask.GetMask(ListChangedType.ItemAdded,
                    ListChangedType.ItemDeleted,
                    ListChangedType.ItemMoved,
                    ListChangedType.Reset,
                    ListChangedType.ItemChanged));

            // The filter set wraps the same list the grid binds to, so filters work on the rows
            // the grid shows.
            _filterSet = new FilterSet<WorkingOrderRowObject>(_adaptedPositionList, this);
            _filterSet.Add(_filterFormAccountName);
            _filterSet.Add(_filterFormAccount);
            _filterSet.Add(_filterFormSymbol);

            // Binding to the adapted list is what lets BoundList_ListChanged and the grid see the
            // same change notifications.
            gridControl1.DataSource = _adaptedPositionList;
            gridControl1.ContextMenuStrip = WorkingPositionsMenu;

            // Cached once; only DeleteWorkingItemClick reads it.
            _mainSession = MainSessionView.Instance;
        }


        #endregion

        #region events
        // fires when user performs Edit Stop Limit action
        public event SingleParamDelegate<object> EditStopLimitEvent;
        #endregion

        #region "set methods"
  
        /// <summary>
        /// Maps a stored size name to its menu item's check mark. Any other string, null included,
        /// falls to Normal. Only check marks change here; the font itself is left as it is.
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
                case "Normal":
                default:
                    CheckMenuItem(normalToolStripMenuItem);
                    break;
            }
        }


        /// <summary>
        /// Checks the item whose Text equals checked_item's Text and unchecks the others. The match
        /// is by text, not by reference, so two items sharing a caption would both end up checked.
        /// </summary>
        protected override void CheckMenuItem(ToolStripMenuItem checked_item)
        {
            // Clear the checkmarks all of the "font size" menu items.
            foreach (var obj in fontSizeToolStripMenuItem.DropDownItems)
            {
                // Separators or other non-menu items in the drop-down are skipped.
                if (obj is ToolStripMenuItem)
                {
                    var item = obj as ToolStripMenuItem;
                    item.Checked = item.Text == checked_item.Text;
                }
            }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// On a position-keeper reset, every filter is cleared through CancelFilters.
        /// </summary>
        protected override void OnPosKeeperReset(object sender, EventArgs e)
        {
           CancelFilters();
        }

        /// <summary>
        /// Runs base.OnLoad first, then styles the grid, wires all grid events and registers group
        /// summaries. Every handler wired here except Grid_Layout is unhooked again in DisposeGrid.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            PositionsGridHelper.Appearance(gridControl1, gridView1, _theme);
            // The empty-state picture starts visible; the first sample with rows hides it through
            // HideNoPositions.
            NoOpenPositions.Visible = true;
            _filterResetControl.Visible = false;
            // The reset control is a 14×14 black square at the grid's top-left and stays hidden
            // until something shows it.
            _filterResetControl.Size = new Size(14, 14);
            _filterResetControl.Location = Grid.Location;
            _filterResetControl.BackColor = Color.Black;

            _filterFormAccount.SetAccountFlag();
            _filterFormSymbol.SetSorting();
            _filterFormAccountName.SetSorting();
            
            // Market icons have to be ready before the first cell is painted by the CustomDrawCell
            // handler wired next.
            InitMarketIcons();
            gridView1.CustomColumnDisplayText += GridView1_CustomColumnDisplayText;
            gridView1.CustomDrawCell += GridView1_CustomDrawCell;

            // BoundList_ListChanged narrows MarketStatus changes to one cell refresh and hands
            // every other change to OnBoundListChanged.
            BoundList.ListChanged += BoundList_ListChanged;
            gridView1.CustomRowCellEdit += GridView1_CustomRowCellEdit;
            gridView1.RowStyle += GridView1_RowStyle;
            gridView1.MouseUp += GridView1_MouseUp;
            
            // Lookup from FontRowSizeTypes to the four menu items, so a size value can be turned
            // into its menu item.
            _toolStripMenuItemLookup = new Dictionary<FontRowSizeTypes, ToolStripMenuItem>
                                           {
                                               { FontRowSizeTypes.Normal, normalToolStripMenuItem },
                                               { FontRowSizeTypes.Medium, mediumToolStripMenuItem },
                                               { FontRowSizeTypes.Large, largeToolStripMenuItem },
                                               { FontRowSizeTypes.Largest, largestToolStripMenuItem }
                                           };

            // One-shot handler: Grid_Layout removes itself after its first run.
            Grid.Layout += Grid_Layout;

            // add all available summary items
            var positionsSummaryGroupItem1 = new GridGroupSummaryItem()
            { SummaryType = SummaryItemType.Custom, FieldName = gridView1.Columns[COL_OpenPrice].FieldName, Column = gridView1.Columns[COL_OpenPrice], DisplayFormat = "" };
            // Registers two Custom summaries, for open price and size, whose values
            // GridView1_CalculateCustomSummary supplies. The size format shows 2.5 as "+2.5",
            // -1.25 as "-1.25" and 0 as "0.0".
            gridView1.GroupSummary.Add(positionsSummaryGroupItem1);
            // Deposit is a plain Sum with a currency format. For collapsed groups PaintDepositCell
            // replaces that text with the currency of the group's first row.
            var positionsSummaryGroupItem2 = new GridGroupSummaryItem()
            { SummaryType = SummaryItemType.Custom, FieldName = gridView1.Columns[COL_Size].FieldName, Column = gridView1.Columns[COL_Size], DisplayFormat = "{0:+0.0##;-0.0##;0.0}" };
            gridView1.GroupSummary.Add(positionsSummaryGroupItem2);
            var positionsSummaryGroupItem3 = new GridGroupSummaryItem()
            { SummaryType = SummaryItemType.Sum, FieldName = gridView1.Columns[COL_Deposit].FieldName, Column = gridView1.Columns[COL_Deposit], DisplayFormat = "{0:C2}" };

            gridView1.GroupSummary.Add(positionsSummaryGroupItem3);
            
            // Latest is averaged over the group; for example, 1.2 and 1.25 average to 1.225 and
            // show as "1.225".
            var positionsSummaryGroupItem5 = new GridGroupSummaryItem()
            { SummaryType = SummaryItemType.Average, FieldName = gridView1.Columns[COL_Latest].FieldName, Column = gridView1.Columns[COL_Latest], DisplayFormat = "{0:0.0##}" };

            gridView1.GroupSummary.Add(positionsSummaryGroupItem5);

            //group footer calcs
            gridView1.CustomSummaryCalculate += GridView1_CalculateCustomSummary;
            // Group-row cells show the summaries only when the group is collapsed; see
            // GridView1_CustomDrawGroupRowCell.
            gridView1.CustomDrawGroupRowCell += GridView1_CustomDrawGroupRowCell;

            //group row painting
            gridView1.CustomDrawGroupRow += GridView1_CustomDrawGroupRow;
            // Footers are kept only for the top grouping level; see GridView1_ShowGroupFooter.
            gridView1.ShowGroupFooter += GridView1_ShowGroupFooter;

            var gridViewInfo = gridView1.GetViewInfo() as GridViewInfo;
            // A one-pixel black pen, kept for the life of the control, that outlines each group
            // row.
            borderPen = new Pen(Color.Black, 1.0f);


            // Configures the filterable columns with DisplayName as the search column and Account
            // as the only extra filterable column.
            ConfigureFilterableColumns(gridView1, SearchColName, FilterableColumns);


        }

        #region custom summary calculations
        /// <summary>
        /// Forwards every custom-summary event to both the open-price and the size calculator.
        /// OnLoad registers exactly two Custom items, one for each of those columns.
        /// </summary>
        private void GridView1_CalculateCustomSummary(object sender, CustomSummaryEventArgs e)
        {
            CalculateOpenPriceSummary((GridView)sender, e);
            CalculateIGUSSizeSummary((GridView)sender, e);
        }


        #endregion custom summary calculations
        #region Groupfooter row cell painting
        /// <summary>
        /// For a collapsed group, Size cells get a coloured background and Deposit cells get
        /// currency text. For an expanded group, the summary text is blanked, so totals are visible
        /// only while a group is collapsed. When the row key is not a GroupRowInfo, only the font
        /// is set.
        /// </summary>
        private void GridView1_CustomDrawGroupRowCell(object sender, RowGroupRowCellEventArgs e)
        {

            var info = (GridRowInfo)e.GroupRow;
            var rowKey = info.RowKey as GroupRowInfo;
            if (rowKey != null && (!rowKey.Expanded && e.SummaryItem.FieldName == COL_Size))
            {
                this.PaintSizeCell(e);
            }

            else if (rowKey != null && (!rowKey.Expanded && e.SummaryItem.FieldName == COL_Deposit))
            {
                this.PaintDepositCell(e);
            }
            else if (rowKey != null && rowKey.Expanded)
            {
                e.DisplayText = string.Empty;

            }

            // A new Font at the current GetFontSize size is applied on every draw, so a size
            // change reaches group rows the next time they are painted.
            e.Appearance.Font = new Font(e.Appearance.Font.FontFamily, GetFontSize());

        }



        /// <summary>
        /// Colours a collapsed group's size total. An empty value counts as 0, the background comes
        /// from ColourSize and is filled before the text is drawn, and zero shows as "0" instead of
        /// the column format's "0.0".
        /// </summary>
        private void PaintSizeCell(RowGroupRowCellEventArgs e)
        {
            if (e.Value != null)
            {
                // A value whose text is empty is treated as 0; anything else goes through
                // Convert.ToDecimal.
                var value = (e.Value.ToString() == string.Empty) ? (decimal)0 : Convert.ToDecimal(e.Value);
                var displayColour = ColourSize(value);
                e.Appearance.BackColor = displayColour;
                e.Appearance.FillRectangle(e.Cache, e.Bounds);
                e.Appearance.ForeColor = _theme.RowText;

                // Overrides the format's "0.0" so a flat total reads as "0".
                if (value == 0)
                {
                    e.DisplayText = "0";
                }
            }
        }

        /// <summary>
        /// Writes a collapsed group's deposit total in the currency of the group's first leaf row.
        /// With a Prefix of "$" and an empty Postfix, 1234.5 shows as "$1,234.50".
        /// </summary>
        private void PaintDepositCell(RowGroupRowCellEventArgs e)
        {
           
            if (e.Value != null)
            {
                var value = (e.Value.ToString() == string.Empty) ? (decimal)0 : Convert.ToDecimal(e.Value);
                const string padding = "#,0.00";
                // Takes the first child of each nested group until it reaches a data row, so
                // groups nested several levels deep still find a row to take the currency from.
                var rowhandle = gridView1.GetChildRowHandle(e.RowHandle, 0);
                while (gridView1.IsGroupRow(rowhandle))
                    rowhandle = gridView1.GetChildRowHandle(rowhandle, 0);
                var workingOrderRowObject = gridView1.GetRow(rowhandle) as WorkingOrderRowObject;
                // In the Default display mode the order's own currency is used; in any other mode
                // the base currency is used.
                var currency = (GetDisplayCurrency() == Positions.Adapters.DisplayCurrencyModes.Default) ? workingOrderRowObject.OrderCurrency : workingOrderRowObject.BaseCurrency;
                // Prefix and postfix are placed around "#,0.00", giving thousands separators and
                // two decimals.
                var currencyFormat = currency.Prefix + padding + currency.Postfix;
                e.DisplayText = value.ToString(currencyFormat);
            }
        }
        #endregion

        #region group row painting

        /// <summary>
        /// Fills the group row's background, lets the painter draw the default content, then draws
        /// the black border over the same bounds. ForeColor and Font are set after the painter has
        /// drawn.
        /// </summary>
        private void GridView1_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {

            e.Appearance.FillRectangle(e.Cache, e.Bounds);
            e.Painter.DrawObject(e.Info);
            e.Graphics.DrawRectangle(borderPen, e.Bounds);
            e.Appearance.ForeColor = _theme.RowText;

            e.Appearance.Font = new Font(e.Appearance.Font.FontFamily, GetFontSize());

        }
        #endregion group row painting
        #region show footer events
       

        /// <summary>
        /// Hides footers below the top grouping level, so only level-0 groups show a footer.
        /// </summary>
        private void GridView1_ShowGroupFooter(object sender, ShowGroupFooterEventArgs e)
        {
            if (e.FooterLevel > 0)
                e.Visible = false;
        }

        #endregion

        /// <summary>
        /// Restores the default sort when sorting is cleared: market ascending, then the working
        /// indicator descending. Each column is set only if the view has it.
        /// </summary>
        protected override void OnSortingCleared()
        {
            var column = gridView1.Columns["DisplayName"];

            if (column != null)
                column.SortOrder = ColumnSortOrder.Ascending;

            column = gridView1.Columns[COL_WorkingIndicator];
            if (column != null)
                column.SortOrder = ColumnSortOrder.Descending;
        }

        /// <summary>
        /// Account and DisplayName headers get the filterable text colour; every other header gets
        /// the non-filterable colour.
        /// </summary>
        protected override void PaintFilterableHeaders(ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column != null && (FilterableColumns.Contains(e.Column.FieldName) ||
                                     e.Column.FieldName == SearchColName))
            {
                e.Appearance.ForeColor = _theme.HeaderTextFilterable;
            }
            else
            {
                e.Appearance.ForeColor = _theme.HeaderTextNonFilterable;
            }
        }

        /// <summary>
        /// On the grid's first layout, runs BestFitColumns synchronously through Invoke, then
        /// unsubscribes so later layouts leave column widths alone.
        /// </summary>
        private void Grid_Layout(object sender, LayoutEventArgs e)
        {
            Grid.Invoke(new BestFitColumnsDelegate(BestFitColumns));
            Grid.Layout -= Grid_Layout;

        }

        /// <summary>
        /// Handles left-button releases only. A release outside any cell goes to
        /// CheckColumnHeaderClicked for the market header. A release on a cell's button-edit
        /// context image starts the close flow for that row's position.
        /// </summary>
        private void GridView1_MouseUp(object sender, MouseEventArgs e)
        {
                if (e.Button == MouseButtons.Left)
                {
                    var gridInfo = gridView1.GetViewInfo() as GridViewInfo;
                    var info = gridView1.CalcHitInfo(e.Location);
                    if (gridInfo != null)
                    {
                        var cellInfo = gridInfo.GetGridCellInfo(info);
                        // A miss on the cells, such as a header, a blank area or a row without a
                        // column, is treated as a possible header click.
                        if (cellInfo == null || cellInfo.Column == null || cellInfo.Column.View == null)
                        {
                            _showFindPanel = CheckColumnHeaderClicked(_showFindPanel, "DisplayName", gridView1, e.Location);
                        }
                        else
                        {
                            // The mouse location is converted to a point relative to the cell
                            // before it is tested against the editor's context-image bounds.
                            var contextBoxPoint = GetCellPoint(cellInfo, e.Location);
                            var edit = cellInfo.ViewInfo as ButtonEditViewInfo;
                            // The row is cast to PositionRowObject because only Position,
                            // MarketStatus and ShowPricesFromPermissions are needed here.
                            var obj = (PositionRowObject)gridView1.GetRow(info.RowInfo.RowHandle);
                            var posDefinition = obj.Position;
                            if (edit != null)
                            {
                                var insideImageBounds = edit.ContextImageBounds.Contains(contextBoxPoint);
                                if (insideImageBounds)
                                {
                                    // Nothing happens when there is no position, the position is
                                    // locked, DisableCloseEditForIGFX is set or
                                    // CheckPhysicalAccount accepts it.
                                    if (posDefinition == null || posDefinition.IsPositionLocked ||
                                        posDefinition.DisableCloseEditForIGFX || CheckPhysicalAccount(posDefinition)) return;

                                    // The close flow needs the market open (STATUS_O) or a
                                    // bet-input user, and is skipped entirely for IGUS account
                                    // instances.
                                    if (obj.MarketStatus == MarketStatus.STATUS_O || _userManager.IsBetInputUser)
                                    {
                                        if (!AccountDetails.IsIGUSAccountInstance(AccountDetails))
                                        {
                                            var positionList = new List<PositionDefinition> { posDefinition };
                                            // This control's OnClosePositionEvent override raises
                                            // EditStopLimitEvent with this one-item list instead
                                            // of closing anything.
                                            OnClosePositionEvent(positionList, obj.ShowPricesFromPermissions);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Flashing rows get _crFlashRow with HighPriority so the colour wins over other appearance
        /// settings. Every other row has HighPriority cleared.
        /// </summary>
        private void GridView1_RowStyle(object sender, RowStyleEventArgs e)
        {
            var posRow = (PositionRowObject)gridView1.GetRow(e.RowHandle);
            if (posRow == null) return;

            // The null check repeats the early return above; Flash alone decides the branch.
            if (posRow != null && posRow.Flash)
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
        /// A change whose property is MarketStatus only repaints the DisplayName cell of that item.
        /// Every other change, including adds, deletes and resets, goes to OnBoundListChanged with
        /// the flashing-row list.
        /// </summary>
        private void BoundList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null && e.PropertyDescriptor.DisplayName == "MarketStatus")
            {
                // BoundList[e.NewIndex] is turned into the grid's current row handle, which can
                // differ from the list index once rows are sorted or grouped.
                var rowHandle = gridView1.FindRow(BoundList[e.NewIndex]);
                gridView1.RefreshRowCell(rowHandle, gridView1.Columns["DisplayName"]);
            }
            else
            {
                OnBoundListChanged(sender, e, BoundList, _flashingRows, gridView1);
            }
        }
        #endregion


        #region Columns/Headers
        /// <summary>
        /// All cell painting goes through the shared RenderColumn.
        /// </summary>
        private void GridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            RenderColumn(e, gridView1);
        }

        /// <summary>
        /// Rewrites cell text by column. The field checks are independent ifs, so each column is
        /// handled only by its own block. Rows that are not PositionRowObject keep the grid's
        /// default text.
        /// </summary>
        private void GridView1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Display text arrives with a data-source index, so it is mapped to a row handle
            // before the row object is fetched.
            var rowHandle = gridView1.GetRowHandle(e.ListSourceRowIndex);

            var row = gridView1.GetRow(rowHandle) as PositionRowObject;

            if (row == null) return;

            if (e.Column.FieldName == COL_Size)
            {
                RenderColumnSize(e, row);
            }

            if (e.Column.FieldName == COL_Deposit)
            {
                RenderColumnDeposit(e, row);
            }

            if (e.Column.FieldName == COL_StopDistance ||
                e.Column.FieldName == COL_LimitPrice)
            {
                // Stop distance and limit cells are both blanked when StopPrice is 0; the limit
                // cell is also driven by the stop price here.
                if (row.StopPrice == 0)
                {
                    e.DisplayText = string.Empty;
                }
            }

            if (e.Column.FieldName == COL_Latest)
            {
                // Symbols starting with "FM" show no latest price; every other row goes through
                // RenderColumnCurrentPrice.
                if (row.Symbol != null && row.Symbol.StartsWith("FM"))
                {
                    e.DisplayText = string.Empty;
                }
                else
                {
                    RenderColumnCurrentPrice(e, row);
                }
            }

            // Only group rows on the IGUS parent-id column get a caption; it names the order
            // linkage of that parent's orders.
            if (e.Column.FieldName == COL_IGUSParentId && e.IsForGroupRow && row is WorkingOrderRowObject)
            {
                var workingOrderRowObject = row as WorkingOrderRowObject;
                
                e.DisplayText = GetIgUsCaption(workingOrderRowObject.IGUSParentID);
            }

            // A value with no time part shows as a date only ("dd MMM yy"). Any other value adds
            // "HH:mm:ss". The midnight test runs on the stored value, before ToLocalTime.
            if (e.Column.FieldName == COL_TradeDate)
            {
                var rowData = row;
                if (!rowData.Date.HasValue)
                {
                    e.DisplayText = string.Empty;
                    return;
                }
                if (rowData.Date.Value == rowData.Date.Value.Date)
                {
                    e.DisplayText = rowData.Date.Value.ToLocalTime().ToString("dd MMM yy");
                }
                else
                {
                    e.DisplayText = rowData.Date.Value.ToLocalTime().ToString("dd MMM yy HH:mm:ss");
                }
            }
        }

        /// <summary>
        /// Scans every order sharing parentId. Any "OTO" member gives "OTO/OCO", otherwise any
        /// "OCO" gives "OCO", otherwise "Single Orders"; a group holding one OCO and one OTO order
        /// therefore reads "OTO/OCO". The whole list is scanned on each call.
        /// </summary>
        private string GetIgUsCaption(string parentId)
        {
            var caption = "Single Orders";
            var orders = _adaptedPositionList.Where(wo => wo.IGUSParentID == parentId);
            if (orders.Any(wo => wo.IGUSPartOfOTOOrOCO == "OTO"))
            {
                caption = "OTO/OCO";
            }
            else if (orders.Any(wo => wo.IGUSPartOfOTOOrOCO == "OCO"))
            {
                caption = "OCO";
            }
            return caption;
        }

        /// <summary>
        /// Applies per-column visibility, alignment and formats. InitColumns calls it after setting
        /// Visible to true, so a false set here is final. Columns not named here keep InitColumns'
        /// settings.
        /// </summary>
        private void FormatColumn(GridColumn col)
        {
            if (col.FieldName == COL_AccountName)
            {
                // Account name is hidden for IG users and for users with the SingleAccountMode
                // feature.
                if (((UserManager)AccountManager.Instance).IGUser || _userManager.HasFeature("SingleAccountMode"))
                {
                    col.Visible = false;
                }
            }
            else if (col.FieldName == COL_Channel)
            {
                // The channel column is shown only to bet-input users.
                col.Visible = _userManager.IsBetInputUser;
            }
            else if (col.FieldName == COL_GoodUntil)
            {
                col.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            }
            else if (col.FieldName == COL_OrderType)
            {
                col.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            }
            else if (col.FieldName == COL_IGUSParentId)
            {
                // Both IGUS linkage columns start hidden; the parent id is also put on
                // ColumnsToNeverShow at the end of InitColumns.
                col.Visible = false;
            }
            else if (col.FieldName == COL_IGUSPartOfOTOOrOCO)
            {
                col.Visible = false;
            }
            else if (col.FieldName == COL_WorkingIndicator)
            {
                // The working indicator is visible only when IsIgUS is true.
                col.Visible = IsIgUS;
            }
            else if (col.FieldName == COL_LimitPrice)
            {
                col.DisplayFormat.FormatType = FormatType.Custom;
                col.DisplayFormat.FormatString = "d2";
            }
            else if (col.FieldName == COL_StopDistance)
            {
                col.DisplayFormat.FormatType = FormatType.Numeric;
                // The stop-distance format has an empty zero section, so 0 shows as blank; 12.34
                // shows as "12.3" and 0.5 as ".5".
                col.DisplayFormat.FormatString = "{0:##.#;;\"\"}";
            }
            else if (col.FieldName == COL_StopType)
            {
                col.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            }
            else if (col.FieldName == COL_Period)
            {
                col.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            }
            else if (col.FieldName == SearchColName)
            {
                col.SortOrder = ColumnSortOrder.Ascending;
            }
            else if (col.FieldName == COL_Size)
            {
                col.DisplayFormat.FormatType = FormatType.Numeric;
                // Same signed format as the size group summary, so rows and totals read alike.
                col.DisplayFormat.FormatString = "{0:+0.0##;-0.0##;0.0}";

            }
            else if (col.FieldName == COL_Latest)
            {
                col.DisplayFormat.FormatType = FormatType.Numeric;
                col.DisplayFormat.FormatString = "{0.00####}";
            }
            else if (col.FieldName == COL_BS)
            {
                // Buy/sell starts hidden, with its caption set to "Direction".
                col.Visible = false;
                col.Caption = "Direction";
            }
        }

        /// <summary>
        /// Defines the visible column set with captions, order and widths. Every grid column is
        /// hidden first, then only the listed ones are shown and passed to FormatColumn. A field
        /// the view lacks is skipped without error.
        /// </summary>
        protected override void InitColumns(GridView view)
        {
            _visibleColumns = new Dictionary<string, ColumnDescriptor>();

            _visibleColumns.Add(SearchColName, new ColumnDescriptor
            {
                FieldName = SearchColName,
                Caption = _translator.GetWord("PositionsGrid_Market"),
                Index = 0,
                Width = 200
            });

            _visibleColumns.Add(COL_Period, new ColumnDescriptor
            {
                FieldName = COL_Period,
                Caption = _translator.GetWord("PositionsGrid_Period"),
                Index = 1,
                Width = 65
            });
           
            _visibleColumns.Add(COL_Account, new ColumnDescriptor
            {
                FieldName = COL_Account,
                Caption = _translator.GetWord("PositionsGrid_Account"),
                Index = 2,
                Width = 55
            });
            
            _visibleColumns.Add(COL_AccountName, new ColumnDescriptor
            {
                FieldName = COL_AccountName,
                Caption = _translator.GetWord("PositionsGrid_Name"),
                Index = 3,
                Width = 100
            });
            
            _visibleColumns.Add(COL_OpenPrice, new ColumnDescriptor
            {
                FieldName = COL_OpenPrice,
                Caption =  _translator.GetWord("PositionsGrid_Opening"),
                Index = 4,
                Width = 65
            });
            _visibleColumns.Add(COL_Size, new ColumnDescriptor
            {
                FieldName = COL_Size,
                Caption = _translator.GetWord("PositionsGrid_Size"),
                Index = 5,
                Width = 65
            });
            // Deposit is listed only when IsDepositColumnSupported; without it, index 6 stays
            // unused and the later columns keep their numbers.
            if (IsDepositColumnSupported)
            {
                _visibleColumns.Add(COL_Deposit, new ColumnDescriptor
                {
                    FieldName = COL_Deposit,
                    Caption = _translator.GetWord("PositionsGrid_Deposit"),
                    Index = 6,
                    Width = 65
                });
            }
            _visibleColumns.Add(COL_TradeDate, new ColumnDescriptor
            {
                FieldName = COL_TradeDate,
                Caption = _translator.GetWord("PositionsGrid_TradeDate"),
                Index = 7,
                Width = 80
            });
            
            _visibleColumns.Add(COL_Latest, new ColumnDescriptor
            {
                FieldName = COL_Latest,
                Caption = _translator.GetWord("PositionsGrid_Latest"),
                Index = 8,
                Width = 65
            });
            
            _visibleColumns.Add(COL_BS, new ColumnDescriptor
            {
                FieldName = COL_BS,
                Caption = _translator.GetWord("PositionsGrid_BuySell"),
                Index = 9,
                Width = 65
            });
            
            _visibleColumns.Add(COL_StopDistance, new ColumnDescriptor
            {
                FieldName = COL_StopDistance,
                Caption = _translator.GetWord("PositionsGrid_StopDist"),
                Index = 10,
                Width = 65
            });
            
            _visibleColumns.Add(COL_LimitPrice, new ColumnDescriptor
            {
                FieldName = COL_LimitPrice,
                Caption = _translator.GetWord("PositionsGrid_LimitDist"),
                Index = 11,
                Width = 65
            });
            
            _visibleColumns.Add(COL_StopType, new ColumnDescriptor
            {
                FieldName = COL_StopType,
                Caption = _translator.GetWord("PositionsGrid_Type"),
                Index = 12,
                Width = 40
            });
            
            _visibleColumns.Add(COL_GoodUntil, new ColumnDescriptor
            {
                FieldName = COL_GoodUntil,
                Caption = _translator.GetWord("PositionsGrid_GoodTill"),
                Index = 13,
                Width = 70
            });
            _visibleColumns.Add(COL_OrderType, new ColumnDescriptor
            {
                FieldName = COL_OrderType,
                Caption = _translator.GetWord("PositionsGrid_OrderType"),
                Index = 14,
                Width = 70
            });
            _visibleColumns.Add(COL_Channel, new ColumnDescriptor
            {
                FieldName = COL_Channel,
                Caption = _translator.GetWord("PositionsGrid_Channel"),
                Index = 15,
                Width = 100
            });
            // The Type and Active captions are fixed English strings; the other captions come from
            // the translator.
            _visibleColumns.Add(COL_IGUSPartOfOTOOrOCO, new ColumnDescriptor
            {
                FieldName = COL_IGUSPartOfOTOOrOCO,
                Caption = "Type",
                Index = 16,
                Width = 40
            });
            
            _visibleColumns.Add(COL_WorkingIndicator, new ColumnDescriptor
            {
                FieldName = COL_WorkingIndicator,
                Caption = "Active",
                Index = 17,
                Width = 65
            });

            // VisibleIndex -1 hides every column, so anything not in _visibleColumns stays out of
            // view.
            foreach (GridColumn column in view.Columns)
                column.VisibleIndex = -1;

            foreach (var kvp in _visibleColumns)
            {
                var column = view.Columns[kvp.Key];
                if (column != null)
                {
                    // The values are looked up again by column.FieldName, which is the same key as
                    // kvp.Key.
                    column.Caption = _visibleColumns[column.FieldName].Caption;
                    column.VisibleIndex = _visibleColumns[column.FieldName].Index;
                    column.Width = _visibleColumns[column.FieldName].Width;
                    column.Visible = true;
                    FormatColumn(column);
                }
            }

            // Adding the parent id to ColumnsToNeverShow keeps it out of view, while it still
            // serves as the field for IGUS grouping captions.
            var igUserColumn = gridView1.Columns[COL_IGUSParentId];
            if (igUserColumn != null)
            {
                gridView1.ColumnsToNeverShow.Add(igUserColumn);
            }
        }
        #endregion


        #region SampleModel implementation

        /// <summary>
        /// Runs the base sample, then applies the filters. Filters are applied only once the window
        /// handle exists and the control is not disposed. If filtering is skipped or throws, stats
        /// stay null and the panel and flashing are left untouched.
        /// </summary>
        public override void SampleModel()
        {
            base.SampleModel();

            FilterSetStats stats = null;
            if (IsHandleCreated && !_disposed)
            {
                try
                {
                    stats = _filterSet.ApplyFilters();
                }
                catch (ThreadAbortException)
                {
                    // A ThreadAbortException is logged at debug level as the sampler thread
                    // exiting; other exceptions are logged at info level with their message.
                    Logger.LogDebug("Sampler thread exiting");
                }
                catch (Exception ex)
                {
                    Logger.LogInfo("Error updating Working Orders grid, window maybe shutting down - " + ex.Message);
                }
            }

            if (stats != null)
            {
                UpdateFilterStats(stats);
                // Any filtered rows hide the empty picture and advance flashing; zero rows show
                // the picture. FlashTick runs only when there are rows.
                if (stats.TotalSize > 0)
                {
                    HideNoPositions();
                    FlashTick(_flashingRows, gridView1, BoundList);
                }
                else
                {
                    ShowNoPositions();
                }
            }
        }

        #endregion

        #region IDisposable impl
        /// <summary>
        /// Runs once, guarded by _disposed. It clears event subscribers, disposes the three
        /// filters, detaches the clear-filter click, then disposes the filter set before the list
        /// it wraps, and unhooks grid handlers last.
        /// </summary>
        private void DisposeCore(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;

            // Clearing the event drops every external subscriber, so no edit requests are raised
            // after disposal.
            EditStopLimitEvent = null;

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
            if (_clearFilterItem1 != null)
            {
                _clearFilterItem1.Click -= ClearFilterItem1Click;
            }

            // The filter set is disposed before _adaptedPositionList because it was built over
            // that list.
            _filterSet.Dispose();
            _adaptedPositionList.Dispose();

            // DisposeGrid still reaches BoundList to unhook ListChanged; the field keeps its
            // reference after the list is disposed.
            DisposeGrid();
            _headerContextMenuStrip = null;
            _translator = null;
        }
        #endregion

        #region protected properties

        public override GridControl Grid
        {
            get
            {
                return gridControl1;
            }
        }

        /// <summary>
        /// The adapted list exposed as a BindingList; every row lookup in this control goes through
        /// it.
        /// </summary>
        public BindingList<WorkingOrderRowObject> BoundList
        {
            get
            {
                return _adaptedPositionList;
            }
        }

        /// <summary>
        /// True only when the list exists and holds at least one row, whatever the filters hide.
        /// </summary>
        public bool HasData
        {
            get
            {
                return BoundList != null && BoundList.Count > 0;
            }
        }

        #endregion protected properties

        #region public methods
        private delegate void BindToPositionsDel(IAllocationIdentifier theAllocID);

        /// <summary>
        /// Hands BindToOrders and the identifier to PositionsController.DispatchCommand instead of
        /// binding directly.
        /// </summary>
        public void SetAllocationIdentifier(IAllocationIdentifier theAllocID)
        {
            PositionsController.DispatchCommand<IAllocationIdentifier>(BindToOrders, theAllocID);
        }

        /// <summary>
        /// Always unsubscribes the list from its previous accounts first. Only a ProfileDefinition
        /// rebinds it, one binding per account with a non-empty Account; any other identifier
        /// leaves the list unbound. The IGUS columns are then reset from the current
        /// AccountDetails.
        /// </summary>
        private void BindToOrders(object theAllocID)
        {
            _positionsController.Unsubscribe(_adaptedPositionList);

            if (theAllocID is ProfileDefinition)
            {
                var profile = (ProfileDefinition)theAllocID;
                foreach (AccountDefinition account in profile.map.Keys)
                {
                    // Accounts with an empty Account string are skipped.
                    if (account.Account == "") continue;
                    _positionsController.BindToWorkingOrders(_adaptedPositionList, account.Account);
                }
            }
            SetIGUSColumns(gridView1, AccountDetails.IsIGUSAccountInstance(AccountDetails));
        }

        #endregion

        #region working Orders context menu options

        /// <summary>
        /// Rebuilds the context menu on every open. Symbols come from the first selected row when
        /// the selection is stop/limit. Edit and Delete go first, the L2 items follow (bar chart,
        /// level 2 and liquidity heatmap removed), then export, font size and copy. Select All is
        /// added only when the first row is not DMA.
        /// </summary>
        private void WorkingPositionsMenuOpening(object sender, CancelEventArgs e)
        {
            bool isClose, isStopLimit;
            var selectedRows = GetSelectedRows(out isClose, true, out isStopLimit);

            // Both symbol lists are cleared each time, so no symbol carries over from an earlier
            // opening.
            WorkingPositionsMenu.Symbols.Clear();
            WorkingPositionsMenu.AltSymbols.Clear();

            if (selectedRows != null)
            {
                if (isStopLimit)
                {
                    WorkingPositionsMenu.Symbols.Add(GetInstrumentSymbol(selectedRows[0]).ToString());
                    WorkingPositionsMenu.AltSymbols.Add(GetInstrumentAltSymbol(selectedRows[0]).ToString());
                }

                WorkingPositionsMenu.Items.AddRange(new ToolStripItem[] {EditWorkingItem, DeleteWorkingItem});

                WorkingPositionsMenu.AddL2Items();
                WorkingPositionsMenu.RemoveL2Item(L2ContextMenuItemIDs.BarChart);
                WorkingPositionsMenu.RemoveL2Item(L2ContextMenuItemIDs.Level2);
                WorkingPositionsMenu.RemoveL2Item(L2ContextMenuItemIDs.LiquidityHeatmap);
                
                if (selectedRows[0].Position.IsDMA)
                {
                    WorkingPositionsMenu.Items.AddRange(new ToolStripItem[] { exportItem, fontSizeToolStripMenuItem, copySelectionItem });
                }
                else
                {
                    WorkingPositionsMenu.Items.AddRange(new ToolStripItem[] { exportItem, fontSizeToolStripMenuItem, copySelectionItem, selectAllToolStripMenuItem});
                }

                // Everything is disabled when the first row lacks price permission, or when a
                // non-bet-input user has selected an option instrument they cannot view. In that
                // case the item images are also removed.
                if (!selectedRows[0].ShowPricesFromPermissions ||
                    (!_userManager.IsBetInputUser && selectedRows[0].Instrument != null &&
                     !selectedRows[0].Instrument.CanView &&
                     InstrumentDefinitionClass.IsOption(selectedRows[0].Instrument.SymbolSfx)))
                {
                    EditWorkingItem.Enabled = false;
                    EditWorkingItem.Image = null;
                    DeleteWorkingItem.Enabled = false;
                    DeleteWorkingItem.Image = null;
                    WorkingPositionsMenu.EnableOrDisableL2Items(false);
                }
                else
                {
                    // Chooses images by the first row's status. The Enabled values set here are
                    // replaced by the lock check below, so the images are this switch's lasting
                    // effect. A status not listed keeps the images from the previous opening.
                    switch (selectedRows[0].MarketStatus)
                    {
                        case MarketStatus.STATUS_AMENDSEND:       //edit sent to server & server acknowledgement not received hence status = amend_sent
                            EditWorkingItem.Enabled = isClose;
                            EditWorkingItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED_EDITS];
                            DeleteWorkingItem.Enabled = true;
                            DeleteWorkingItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED];
                            break;
                        case MarketStatus.STATUS_O:               //status open
                            EditWorkingItem.Enabled = isClose;
                            EditWorkingItem.Image = DealStateImages.Images[DEAL_STATE_IDX_OPEN];
                            DeleteWorkingItem.Enabled = true;
                            DeleteWorkingItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED];
                            break;
                        case MarketStatus.STATUS_PEND_OPEN:       //status pend_open
                            EditWorkingItem.Enabled = _userManager.IsBetInputUser;
                            EditWorkingItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CALL];
                            DeleteWorkingItem.Enabled = _userManager.IsBetInputUser;
                            DeleteWorkingItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED];
                            break;
                        case MarketStatus.STATUS_PEND_AMENDSEND:  //edit send & acknowledge recieved, cancel response received
                        case MarketStatus.STATUS_PEND_CLOSE:      //status pend_close or failed proves valid to show X mark
                        case MarketStatus.STATUS_F:
                        case MarketStatus.STATUS_C:
                            EditWorkingItem.Enabled = _userManager.IsBetInputUser;
                            EditWorkingItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED];
                            DeleteWorkingItem.Enabled = _userManager.IsBetInputUser;
                            DeleteWorkingItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED];
                            break;
                        case MarketStatus.PRESENDING:
                            EditWorkingItem.Enabled = isClose;
                            EditWorkingItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED_EDITS];
                            DeleteWorkingItem.Enabled = true;
                            DeleteWorkingItem.Image = DealStateImages.Images[DEAL_STATE_IDX_CLOSED];
                            break;
                    }
                    // With any locked row, Edit needs CanAmendLockedRow and a stop/limit
                    // selection, and Delete needs CanAmendLockedRow. Without locks, Edit follows
                    // isStopLimit and Delete is always on.
                    var lockedRows = selectedRows.FindAll(row => row.Position != null && row.Position.IsPositionLocked);
                    if (lockedRows.Count > 0)
                    {
                        EditWorkingItem.Enabled = CanAmendLockedRow(_userManager.IsBetInputUser) && isStopLimit;
                        DeleteWorkingItem.Enabled = CanAmendLockedRow(_userManager.IsBetInputUser);
                    }
                    else
                    {
                        EditWorkingItem.Enabled = isStopLimit;
                        DeleteWorkingItem.Enabled = true;
                    }

                    // The L2 items are enabled only when the selection counts as stop/limit.
                    WorkingPositionsMenu.EnableOrDisableL2Items(isStopLimit);

                    // One knockout instrument in the selection disables both Edit and Delete for
                    // users who are not bet-input users.
                    var isAnyRowAKnockout = false;
                    selectedRows.ForEach(r =>
                    {
                        if (r.Position.Instrument != null && r.Position.Instrument.IsKnockout)
                        {
                            isAnyRowAKnockout = true;
                        }
                    });

                    if (isAnyRowAKnockout && !_userManager.IsBetInputUser)
                        EditWorkingItem.Enabled = DeleteWorkingItem.Enabled = false;

                    // On an IGUS account, any selected row whose working indicator is "N" disables
                    // both Edit and Delete.
                    if (AccountDetails.IsIGUSAccountInstance(AccountDetails))
                    {
                        selectedRows.ForEach(r =>
                        {
                            if (!string.IsNullOrWhiteSpace(r.Position.WorkingIndicator) && r.Position.WorkingIndicator.Equals("N"))
                            {
                                EditWorkingItem.Enabled = DeleteWorkingItem.Enabled = false;
                            }
                        });

                    }
                }
            }
            else
            {
                // No selection: Edit, Delete and the L2 items are all disabled.
                EditWorkingItem.Enabled = false;
                DeleteWorkingItem.Enabled = false;
                WorkingPositionsMenu.EnableOrDisableL2Items(false);
            }
        }

        /// <summary>
        /// Selects every row; its menu item is shown only for non-DMA first rows.
        /// </summary>
        private void SelectAllToolStripMenuItemClick(object sender, EventArgs e)
        {
            gridView1.SelectAll();
        }

        /// <summary>
        /// Gathers the selection and passes it to DoStopLimits; the two flags are not used here.
        /// </summary>
        private void StopLimitsItemClick(object sender, EventArgs e)
        {
            bool isClose, isStopLimit;
            var rows = GetSelectedRows(out isClose, out isStopLimit);
            DoStopLimits(rows);
        }

        /// <summary>
        /// Does nothing for a null list. One row raises the edit event with its position. Several
        /// rows build an L2Order_OTC for each row that StopLimitDisabled does not exclude, and
        /// raise the event once with a MultipleOrder.
        /// </summary>
        private void DoStopLimits(List<PositionRowObject> rows)
        {
            if (rows != null)
            {
                if (rows.Count == 1)
                {
                    // Resolves to the one-argument private overload, which also hooks Amended when
                    // the position is a WorkingOrderDefinition.
                    OnEditStopLimitEvent(rows[0].Position);
                }
                else
                {
                    var orders = new List<L2Order_OTC>();
                    // The foreach casts each row to WorkingOrderRowObject.
                    foreach (WorkingOrderRowObject row in rows)
                    {
                        if (!StopLimitDisabled(row))
                        {
                            orders.Add(L2OrderManager.GetInstance(false).NewOrder(row.Position) as L2Order_OTC);
                        }
                    }

                    OnEditStopLimitEvent(new MultipleOrder(orders, _userManager));
                }
            }
        }

        /// <summary>
        /// Deletion needs either a MiFID II-compliant session or a selection where every row with a
        /// position passes InstrumentDefinitionClass.IsTest. Otherwise nothing happens: no prompt
        /// and no delete. After a Yes, each row that DeleteWorkingOrderDisabled does not exclude is
        /// deleted.
        /// </summary>
        private void DeleteWorkingItemClick(object sender, EventArgs e)
        {
            bool isClose, isStopLimit;
            bool allRowFutureInstruments = true;
            var rows = GetSelectedRows(out isClose, out isStopLimit);
            if (rows == null || rows.Count < 1) return;

            foreach (PositionRowObject row in rows)
            {
                // Null rows and rows without a position do not clear the flag; only a position
                // whose instrument fails IsTest does.
                if (row != null && row.Position != null && !InstrumentDefinitionClass.IsTest(row.Position.Instrument))
                {
                    allRowFutureInstruments = false;
                    break;
                }
            }

            if (_mainSession.IsMifid2Compliant || allRowFutureInstruments)
            {
                // Three rows give "Are you sure you want to delete the selected 3 orders?"; one
                // row gives "Are you sure you want to delete the selected order?".
                var sCompileString = string.Format("Are you sure you want to delete the selected{0} order{1}?", (rows.Count > 1 ? " " + rows.Count : ""), (rows.Count > 1 ? "s" : ""));
                var res = MessageBox.Show(this, sCompileString, "Confirm delete", MessageBoxButtons.YesNo);

                if (res == DialogResult.Yes)
                {
                    foreach (PositionRowObject row in rows)
                    {
                        if (row != null && !DeleteWorkingOrderDisabled(row))
                        {
                            DeleteWorkingOrder(row.Position, LatestPrices);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Export goes through the base OnExcelExport.
        /// </summary>
        private void ExportItemClick(object sender, EventArgs e)
        {
            OnExcelExport();
        }

        /// <summary>
        /// The four font-size handlers call the matching base setter; check marks change through
        /// CheckOnClick and MenuItemCheckedChanged.
        /// </summary>
        private void NormalToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetFontSizeNormal();
        }

        private void MediumToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetFontSizeMedium();
        }

        private void LargeToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetFontSizeLarge();
        }

        private void LargestToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetFontSizeLargest();
        }

        #endregion working Orders context menu options

        #region excel export
        /// <summary>
        /// Adds no hidden headers to the export text.
        /// </summary>
        protected override void AppendHiddenHeaders(ref StringBuilder sb)
        {
           // Not required for Open Positions
        }

        #endregion excel export

        #region disposal

        /// <summary>
        /// Unhooks every grid handler that OnLoad wired, plus the list's ListChanged. Grid_Layout
        /// is absent because it removes itself after its first run. Nothing is done when the grid
        /// control is null.
        /// </summary>
        private void DisposeGrid()
        {
            if (gridControl1 == null) return;
            gridView1.CustomColumnDisplayText -= GridView1_CustomColumnDisplayText;
            gridView1.CustomDrawCell -= GridView1_CustomDrawCell;
            gridView1.CustomRowCellEdit -= GridView1_CustomRowCellEdit;
            gridView1.RowStyle -= GridView1_RowStyle;
            gridView1.MouseUp -= GridView1_MouseUp;
            gridView1.ShowGroupFooter -= GridView1_ShowGroupFooter;
            gridView1.CustomDrawGroupRowCell -= GridView1_CustomDrawGroupRowCell;
            gridView1.CustomSummaryCalculate -= GridView1_CalculateCustomSummary;
            gridView1.CustomDrawGroupRow -= GridView1_CustomDrawGroupRow;
            BoundList.ListChanged -= BoundList_ListChanged;            

        }

        #endregion

        #region Helpers

        #region show/hide NoPositions Panel
        /// <summary>
        /// A private delegate type named Action; inside this class it takes precedence over
        /// System.Action.
        /// </summary>
        private delegate void Action();

        /// <summary>
        /// Called from SampleModel; when off the UI thread it re-queues itself with BeginInvoke.
        /// Before the handle exists it does nothing, and the Visible test avoids redundant property
        /// sets.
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
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of ShowNoPositions: marshals to the UI thread and hides the picture only if it is
        /// showing.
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
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Events Callbacks

        /// <summary>
        /// Overridden so that a close request from a cell button raises EditStopLimitEvent with the
        /// position list. The price-permission flag is not passed on.
        /// </summary>
        protected override void OnClosePositionEvent(List<PositionDefinition> pos, bool showPricesFromPermissions)
        {
            if (pos != null && EditStopLimitEvent != null)
            {
                EditStopLimitEvent(pos);
            }
        }
        #endregion


      

        /// <summary>
        /// Wraps the position and account details in an AccountAndPosObj, with null as its third
        /// argument, before raising the event. The permission flag and the IGUS id list are not
        /// passed on.
        /// </summary>
        protected override void OnEditStopLimitEvent(PositionDefinition pos, IAccountDetails accDetails, bool showPricesFromPermissions, List<string> iGUSPositionIds)
        {
            if (pos != null && EditStopLimitEvent != null)
            {
                var accountAndPosObj = new AccountAndPosObj(accDetails, pos, null);
                EditStopLimitEvent(accountAndPosObj);
            }
        }

        /// <summary>
        /// Hooks Amended when the object is a WorkingOrderDefinition, so PosAmended runs after an
        /// amend. The handler is copied to a local before the call, so a subscriber removed between
        /// the check and the call cannot cause a null invocation.
        /// </summary>
        private void OnEditStopLimitEvent(object obj)
        {
            if (obj != null)
            {
                if (obj is WorkingOrderDefinition)
                {
                    var order = (WorkingOrderDefinition) obj;
                    order.Amended += PosAmended;
                }

                var editStopLimitHandler = EditStopLimitEvent;
                if (editStopLimitHandler != null)
                {
                    editStopLimitHandler(obj);
                }
            }
        }

        /// <summary>
        /// Unhooks itself first so it runs once per order, then deletes the order that raised
        /// Amended, using the latest prices.
        /// </summary>
        private void PosAmended(object sender, EventArgs e)
        {
                var order = (WorkingOrderDefinition)sender;
                order.Amended -= PosAmended;
                DeleteWorkingOrder(order, LatestPrices);
        }

        /// <summary>
        /// DMA positions are rebuilt from the trade book order with the same DealID; other
        /// positions are built directly. The order gets the latest prices before DeleteOrder is
        /// called. A null position is ignored.
        /// </summary>
        private void DeleteWorkingOrder(PositionDefinition pos, CALRIRIX.Business.Pricing.L1.PriceUpdateL1 latestPrices)
        {
            if (pos != null)
            {
                L2Order_Fix delOrder;
                if (pos.IsDMA)
                {
                    var posOrder = TradeBook.Instance.Repository.GetOrder(pos.DealID);
                    delOrder = L2OrderManager.GetInstance(false).NewOrder(posOrder) as L2Order_Fix;
                }
                else
                {
                    delOrder = L2OrderManager.GetInstance(false).NewOrder(pos) as L2Order_Fix;
                }

                delOrder.MarketPrices = latestPrices;
                delOrder.DeleteOrder();
            }
        }

        /// <summary>
        /// Row count of the adapted list, before any filter is applied.
        /// </summary>
        protected override int BoundListCount
        {
            get { return BoundList.Count; }
        }

        public ContextMenuStrip HeaderContextMenuStrip
        {
            get
            {
                return _headerContextMenuStrip;
            }
            set
            {
                _headerContextMenuStrip = value;
            }
        }

        /// <summary>
        /// Read by ClearFilterItem1Click to decide which filter to cancel.
        /// </summary>
        public String ColumnToBeSorted
        {
            get
            {
                return _columnToBeSorted;
            }
            set
            {
                _columnToBeSorted = value;
            }
        }

        /// <summary>
        /// Keeps the clear-filter menu item, routes its clicks to ClearFilterItem1Click and starts
        /// it disabled.
        /// </summary>
        public void SetMenu(ToolStripMenuItem clearFiltertoolStripMenuItem1)
        {
            _clearFilterItem1 = clearFiltertoolStripMenuItem1;
            _clearFilterItem1.Click += ClearFilterItem1Click;
            _clearFilterItem1.Enabled = false;
        }

        /// <summary>
        /// Cancels the account filter when the stored column is COL_Account; any other value,
        /// including the empty default, cancels the symbol filter. The account-name filter is never
        /// cleared here.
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
        /// For non-IGUS accounts, removes all grouping and hides the OTO/OCO type column; for IGUS
        /// accounts nothing changes.
        /// </summary>
        internal void SetIGUSSortOrder(bool isIGUS)
        {
            if (!isIGUS)
            {
                gridView1.ClearGrouping();
                var column = gridView1.Columns[COL_IGUSPartOfOTOOrOCO];
                if (column != null)
                    column.Visible = false;
            }               
        }

        #region InitializeComponent

        /// <summary>
        /// Container that owns the image list and context menu; Dispose releases it after
        /// DisposeCore.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ImageList DealStateImages;
        private CALRIRIX.CommonControls.L2ContextMenu WorkingPositionsMenu;
        private System.Windows.Forms.ToolStripMenuItem EditWorkingItem;
        private System.Windows.Forms.ToolStripMenuItem DeleteWorkingItem;
        private System.Windows.Forms.ToolStripMenuItem exportItem;
        private System.Windows.Forms.ToolStripMenuItem fontSizeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem normalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mediumToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem largeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem largestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copySelectionItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.PictureBox NoOpenPositions;
        private CALRIRIX.Positions.ResetFilterControl _filterResetControl;
        private CALRIRIX.Positions.L2GridControl gridControl1;
        private CALRIRIX.Positions.L2GridView gridView1;

        /// <summary>
        /// Order matters: DisposeCore unhooks and releases this control's own objects before the
        /// components are disposed and the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DisposeCore(disposing);
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style construction of the menu, the images, the picture and the grid. The reset
        /// control, the picture and the grid are added in that order, so the reset control sits
        /// frontmost and the grid at the back; the picture and grid both fill the control. Normal
        /// starts checked and Select All starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkingOrdersDex));
            this._filterResetControl = new CALRIRIX.Positions.ResetFilterControl();
            this.DealStateImages = new System.Windows.Forms.ImageList(this.components);
            this.WorkingPositionsMenu = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.EditWorkingItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteWorkingItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fontSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mediumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copySelectionItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NoOpenPositions = new System.Windows.Forms.PictureBox();
            this.gridControl1 = new CALRIRIX.Positions.L2GridControl();
            this.gridView1 = new CALRIRIX.Positions.L2GridView();
            this.WorkingPositionsMenu.SuspendLayout();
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
            this._filterResetControl.TabIndex = 1;
            // 
            // DealStateImages
            // 
            this.DealStateImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.DealStateImages.ImageSize = new System.Drawing.Size(17, 17);
            this.DealStateImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // WorkingPositionsMenu
            // 
            this.WorkingPositionsMenu.Font = new System.Drawing.Font("Arial", 8.25F);
            this.WorkingPositionsMenu.InstitutionalMode = true;
            this.WorkingPositionsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.EditWorkingItem,
            this.DeleteWorkingItem,
            this.exportItem,
            this.fontSizeToolStripMenuItem,
            this.copySelectionItem,
            this.selectAllToolStripMenuItem});
            this.WorkingPositionsMenu.Name = "OpenPositionsMenu";
            this.WorkingPositionsMenu.Size = new System.Drawing.Size(183, 136);
            this.WorkingPositionsMenu.SymbolLimit = 5;
            this.WorkingPositionsMenu.Opening += new System.ComponentModel.CancelEventHandler(this.WorkingPositionsMenuOpening);
            // 
            // EditWorkingItem
            // 
            this.EditWorkingItem.Image = global::Positions.Properties.Resources.CircleArrow_Icon_Dark;
            this.EditWorkingItem.Name = "EditWorkingItem";
            this.EditWorkingItem.Size = new System.Drawing.Size(182, 22);
            this.EditWorkingItem.Text = "Edit Working Orders";
            this.EditWorkingItem.Click += new System.EventHandler(this.StopLimitsItemClick);
            // 
            // DeleteWorkingItem
            // 
            this.DeleteWorkingItem.Image = global::Positions.Properties.Resources.CircleArrow_Icon_Dark;
            this.DeleteWorkingItem.Name = "DeleteWorkingItem";
            this.DeleteWorkingItem.Size = new System.Drawing.Size(182, 22);
            this.DeleteWorkingItem.Text = "Delete working order";
            this.DeleteWorkingItem.Click += new System.EventHandler(this.DeleteWorkingItemClick);
            // 
            // exportItem
            // 
            this.exportItem.Name = "exportItem";
            this.exportItem.Size = new System.Drawing.Size(182, 22);
            this.exportItem.Text = "Export";
            this.exportItem.Click += new System.EventHandler(this.ExportItemClick);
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
            this.normalToolStripMenuItem.Checked = true;
            this.normalToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            this.normalToolStripMenuItem.CheckOnClick = true;
            this.normalToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.normalToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("normalToolStripMenuItem.Image")));
            this.normalToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.normalToolStripMenuItem.Name = "normalToolStripMenuItem";
            this.normalToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.normalToolStripMenuItem.Text = "Normal";
            this.normalToolStripMenuItem.Click += new System.EventHandler(this.NormalToolStripMenuItemClick);
            // 
            // mediumToolStripMenuItem
            // 
            this.mediumToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            this.mediumToolStripMenuItem.CheckOnClick = true;
            this.mediumToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("mediumToolStripMenuItem.Image")));
            this.mediumToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mediumToolStripMenuItem.Name = "mediumToolStripMenuItem";
            this.mediumToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.mediumToolStripMenuItem.Text = "Medium";
            this.mediumToolStripMenuItem.Click += new System.EventHandler(this.MediumToolStripMenuItemClick);
            // 
            // largeToolStripMenuItem
            // 
            this.largeToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            this.largeToolStripMenuItem.CheckOnClick = true;
            this.largeToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("largeToolStripMenuItem.Image")));
            this.largeToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.largeToolStripMenuItem.Name = "largeToolStripMenuItem";
            this.largeToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.largeToolStripMenuItem.Text = "Large";
            this.largeToolStripMenuItem.Click += new System.EventHandler(this.LargeToolStripMenuItemClick);
            // 
            // largestToolStripMenuItem
            // 
            this.largestToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            this.largestToolStripMenuItem.CheckOnClick = true;
            this.largestToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("largestToolStripMenuItem.Image")));
            this.largestToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.largestToolStripMenuItem.Name = "largestToolStripMenuItem";
            this.largestToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.largestToolStripMenuItem.Text = "Largest";
            this.largestToolStripMenuItem.Click += new System.EventHandler(this.LargestToolStripMenuItemClick);
            // 
            // copySelectionItem
            // 
            this.copySelectionItem.Name = "copySelectionItem";
            this.copySelectionItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.copySelectionItem.Size = new System.Drawing.Size(182, 22);
            this.copySelectionItem.Text = "Copy Selection";
            this.copySelectionItem.Click += new System.EventHandler(this.CopySelectionItemClick);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.selectAllToolStripMenuItem.Text = "Select All";
            this.selectAllToolStripMenuItem.Visible = false;
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.SelectAllToolStripMenuItemClick);
            // 
            // NoOpenPositions
            // 
            this.NoOpenPositions.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.NoOpenPositions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NoOpenPositions.Image = global::Positions.Properties.Resources.No_Orders_To_Open;
            this.NoOpenPositions.Location = new System.Drawing.Point(0, 0);
            this.NoOpenPositions.Name = "NoOpenPositions";
            this.NoOpenPositions.Size = new System.Drawing.Size(880, 349);
            this.NoOpenPositions.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.NoOpenPositions.TabIndex = 12;
            this.NoOpenPositions.TabStop = false;
            this.NoOpenPositions.Visible = false;
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "WorkingOrdersGridControl";
            this.gridControl1.Size = new System.Drawing.Size(880, 349);
            this.gridControl1.TabIndex = 13;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            // 
            // WorkingOrdersDex
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._filterResetControl);
            this.Controls.Add(this.NoOpenPositions);
            this.Controls.Add(this.gridControl1);
            this.Name = "WorkingOrdersDex";
            this.Size = new System.Drawing.Size(880, 349);
            this.WorkingPositionsMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.NoOpenPositions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
