/*
 * Styles and configures the grouping grids of this user control. It also draws a colored border
 * around status cells. SetBaseGridStyles applies the shared base look: read-only tables, themed
 * colors and fonts, tooltip timing, list-box selection and two custom cell models. It also hooks
 * the group drop areas through SetGroupingStyle. UpdateGridStyles then sets up the orders, child
 * orders, trades and child trades tables in that order, adds summaries and event handlers, and
 * puts a status filter on the child orders table. The methods share the _theme colors, the two
 * order grids and the _groupingStyleSet flag.
 */
using CALRIRIX.TradeBook.Utils;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business.TradeBook.DataModel;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.TradeBook.Controls
{
    public partial class TradeBookControl : UserControl
    {
        /// <summary>
        /// Applies the base look and behavior to the grid passed in. The SetGroupingStyle call near
        /// the end acts on both order grids, whichever grid is passed, and the flag inside it
        /// limits that hooking to one time.
        /// </summary>
        private void SetBaseGridStyles(CommonControls.L2GridGroupingControl grid)
        {
            grid.AllowRowResize = false;
            // Tooltip timings are in milliseconds: 750 ms before a tooltip shows, 20 s before it
            // hides, and 200 ms between tooltips when moving from cell to cell.
            grid.TableControl.CellToolTip.InitialDelay = 750;
            grid.TableControl.CellToolTip.IsBalloon = true;
            grid.TableControl.CellToolTip.AutomaticDelay = 750;
            grid.TableControl.CellToolTip.AutoPopDelay = 20000;
            grid.TableControl.CellToolTip.ReshowDelay = 200;
            grid.TableControl.CellToolTip.ShowAlways = true;
            grid.TableControl.CellToolTip.UseAnimation = false;
            grid.TableControl.CellToolTip.UseFading = false;
            grid.TableControl.CellToolTip.ToolTipIcon = ToolTipIcon.Info;

            // With AllowEdit, AllowNew and AllowRemove all false, users cannot change, add or
            // delete records through the grid.
            grid.TableDescriptor.ForceEmptyColumns = false;
            grid.TableDescriptor.ForceEmptyVisibleColumns = false;
            grid.TableDescriptor.ForceEmptyRelations = false;
            grid.TableDescriptor.AllowEdit = false;
            grid.TableDescriptor.AllowNew = false;
            grid.TableDescriptor.AllowRemove = false;

            grid.Appearance.AnyRecordFieldCell.BorderMargins.Left = 1;
            grid.Appearance.AnyRecordFieldCell.BorderMargins.Right = 1;

            grid.Appearance.RecordFieldCell.BackColor = _theme.RowBack;
            grid.Appearance.AlternateRecordFieldCell.BackColor = _theme.RowBackAlternating;
            // The system visual style is used with Syncfusion themes turned off, so the theme
            // colors set here are not replaced by a skin.
            grid.GridVisualStyles = GridVisualStyles.SystemTheme;
            grid.ThemesEnabled = false;

            grid.Appearance.AnyCell.Font.Facename = FONT_FAMILY_NAME;
            grid.Appearance.AnyCell.Font.Size = NORMAL_FONT_SIZE;

            grid.Appearance.AnyHeaderCell.BackColor = _theme.HeaderBack;
            grid.Appearance.AnyHeaderCell.TextColor = _theme.HeaderTextNonFilterable;
            grid.Appearance.AnyHeaderCell.Font.Bold = true;
            // Grid lines take the normal row background color. They therefore blend into plain
            // rows and show only against the alternating row color.
            grid.TableOptions.GridLineBorder = new GridBorder(GridBorderStyle.Solid, _theme.RowBack, GridBorderWeight.Thin);

            grid.ForeColor = _theme.RowText;

            OptimizeGrid(grid);

            // A blink time of zero turns off the grid's change-highlight blinking.
            grid.BlinkTime = 0;
            ResetGridSorting(grid);

            // Record cells use the Static cell type so they show values without an editor. The
            // plus/minus cells become push buttons.
            grid.TableDescriptor.Appearance.AnyRecordFieldCell.CellType = GridCellTypeName.Static;
            grid.TableDescriptor.Appearance.RecordPlusMinusCell.CellType = GridCellTypeName.PushButton;

            // Registering a cell model only when its key is absent stops a second call on the same
            // grid from adding the same key twice.
            if (!grid.TableModel.CellModels.ContainsKey("PartialFillCell"))
                grid.TableModel.CellModels.Add("PartialFillCell", new PartialFillCell(grid.TableModel, _theme));

            if (!grid.TableModel.CellModels.ContainsKey("ParentSymbolCell"))
                grid.TableModel.CellModels.Add("ParentSymbolCell", new ParentSymbolCell(grid.TableModel));

            grid.TableOptions.ColumnsMaxLengthStrategy = GridColumnsMaxLengthStrategy.MaxValueLength;
            grid.TableDescriptor.Name = string.Empty;
            grid.TableOptions.ShowTableIndent = false;
            // The height change is relative: each call takes 3 more pixels off the panel's current
            // height.
            grid.GroupDropPanel.Height -= 3;

            SetGroupingStyle();

            grid.ShowNavigationBarToolTips = true;
            // Cell-range selection is off. Whole records can still be selected list-box style,
            // with Ctrl and Shift for multiple rows, and selected rows show only a background
            // color.
            grid.TableOptions.AllowSelection = GridSelectionFlags.None;
            grid.TableOptions.ListBoxSelectionMode = SelectionMode.MultiExtended;
            grid.TableOptions.ListBoxSelectionColorOptions = GridListBoxSelectionColorOptions.ShowBackgroundColor;
            grid.TableOptions.ListBoxSelectionCurrentCellOptions = GridListBoxSelectionCurrentCellOptions.None;
            grid.TableOptions.ShowTreeLines = false;

            // The navigation bar label comes from the translator at setup time, so it follows the
            // language active when this method runs.
            grid.RecordNavigationBar.Label = Translator.Instance.GetWord("Order");
            grid.RecordNavigationBar.Font = new Font(FONT_FAMILY_NAME, 9, FontStyle.Bold);

            grid.Appearance.GroupCaptionPlusMinusCell.BorderMargins = new GridMarginsInfo(3, 2, 3, 2);
            grid.Appearance.GroupCaptionPlusMinusCell.Trimming = StringTrimming.None;
            grid.Appearance.GroupCaptionPlusMinusCell.WrapText = false;
            grid.Appearance.GroupCaptionPlusMinusCell.BackColor = _theme.RowBackAlternating;
            // Caption text uses the normal row color on the alternating background, which gives
            // inverted contrast.
            grid.Appearance.GroupCaptionPlusMinusCell.TextColor = _theme.RowBack;
            grid.Appearance.GroupCaptionPlusMinusCell.Borders.Top = new GridBorder(GridBorderStyle.Standard);
            grid.Appearance.GroupCaptionPlusMinusCell.Borders.Right = new GridBorder(GridBorderStyle.None);
            grid.Appearance.GroupCaptionPlusMinusCell.Borders.Bottom = new GridBorder(GridBorderStyle.Standard);
            
            // The group footer, row header and top-left header cells get the same flat look: fixed
            // background, static type, disabled and borderless.
            foreach (var groupCell in new[] { grid.Appearance.GroupFooterSectionCell, grid.Appearance.GroupFooterRowHeaderCell, grid.Appearance.RowHeaderCell, grid.Appearance.TopLeftHeaderCell })
            {
                groupCell.BackColor = BACK_COLOR;
                groupCell.CellType = GridCellTypeName.Static;
                groupCell.Enabled = false;
                groupCell.Borders.All = new GridBorder(GridBorderStyle.None);
            }
            
            // The top-level group starts collapsed.
            grid.Table.TopLevelGroup.IsExpanded = false;
        }

        /// <summary>
        /// Runs after a cell is drawn. For record cells of the status column only, it draws a
        /// one-pixel outline in the color picked for the row's order status, then sets Cancel on
        /// the event. GetModelOrder and GetOrderStatusColor supply the order and its color.
        /// </summary>
        private void Grid_TableControlCellDrawn(object sender, GridTableControlDrawCellEventArgs e)
        {
            var gridStyleInfo = (GridTableCellStyleInfo)e.Inner.Style;
            var cellBounds = e.Inner.Bounds;

            if (gridStyleInfo.TableCellIdentity.Column?.Name == COLUMN_STATUS &&
                (gridStyleInfo.TableCellIdentity.TableCellType == GridTableCellType.RecordFieldCell
                || gridStyleInfo.TableCellIdentity.TableCellType == GridTableCellType.AlternateRecordFieldCell))
            {
                var identity = gridStyleInfo.CellIdentity as GridTableCellStyleInfoIdentity;
                var record = identity.DisplayElement.GetRecord();
                var modelOrder = GetModelOrder(record);
                var cellColor = GetOrderStatusColor(modelOrder);

                using (var borderPen = new Pen(cellColor, 1.0f))
                {
                    // GDI+ DrawRectangle covers Width+1 by Height+1 pixels. Taking 2 off each side
                    // keeps the outline inside the cell. For example, 100x16 bounds give a 98x14
                    // rectangle that covers 99x15 pixels.
                    cellBounds.Width -= 2;
                    cellBounds.Height -= 2;
                    e.Inner.Graphics.DrawRectangle(borderPen, cellBounds);

                    e.Inner.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Subscribes PrepareViewStyleInfo on every GridGroupDropArea currently in the drop panels
        /// of the history and working order grids. The _groupingStyleSet flag makes the hookup
        /// happen once, so repeated calls from SetBaseGridStyles do not add duplicate handlers.
        /// Drop areas added to the panels after that first call are not hooked.
        /// </summary>
        private void SetGroupingStyle()
        {
            if (!_groupingStyleSet)
            {
                foreach (var control in historyOrdersGridGroupingControl.GroupDropPanel.Controls)
                {
                    if (control is GridGroupDropArea gridGroupDropArea)
                    {
                        gridGroupDropArea.PrepareViewStyleInfo += PrepareViewStyleInfo;
                    }
                }

                foreach (var control in workingOrdersGridGroupingControl.GroupDropPanel.Controls)
                {
                    if (control is GridGroupDropArea gridGroupDropArea)
                    {
                        gridGroupDropArea.PrepareViewStyleInfo += PrepareViewStyleInfo;
                    }
                }

                _groupingStyleSet = true;
            }
        }

        /// <summary>
        /// Removes the PrepareViewStyleInfo handlers from the drop areas of both grids. It leaves
        /// _groupingStyleSet true, so a later SetGroupingStyle call will not subscribe them again.
        /// </summary>
        private void UnsetGroupingStyle()
        {
            foreach (var control in historyOrdersGridGroupingControl.GroupDropPanel.Controls)
            {
                if (control is GridGroupDropArea gridGroupDropArea)
                {
                    gridGroupDropArea.PrepareViewStyleInfo -= PrepareViewStyleInfo;
                }
            }

            foreach (var control in workingOrdersGridGroupingControl.GroupDropPanel.Controls)
            {
                if (control is GridGroupDropArea gridGroupDropArea)
                {
                    gridGroupDropArea.PrepareViewStyleInfo -= PrepareViewStyleInfo;
                }
            }
        }

        /// <summary>
        /// Sets the row heights first. It then configures the four table levels and the summaries
        /// before attaching handlers. The sort handler for the trades table needs the descriptor
        /// that SetUpTradesTable returns. The history flag selects which setup and which child
        /// status filter apply.
        /// </summary>
        private void UpdateGridStyles(GridGroupingControl grid, bool history)
        {
            grid.NestedTableGroupOptions.ShowGroupFooter = true;
            grid.TopLevelGroupOptions.ShowCaption = false;
            grid.TableOptions.RecordRowHeight = 16;
            grid.TableOptions.CaptionRowHeight = 16;
            grid.TableOptions.ColumnHeaderRowHeight = CHILD_ORDERS_TABLE_INDENT;

            SetupOrdersTable(grid, history);
            SetupChildOrdersTable(grid, history);
            var tradesTable = SetUpTradesTable(grid);
            SetupChildTradesTable(grid);
            ConfigureSummaries(grid, history);

            grid.GetTableModel(TRADES_TABLE_NAME).QueryColWidth += commonGridGroupingControl_Trades_TableModel_QueryColWidth;
            grid.TableModel.ClipboardCopy += commonGridGroupingControl_TableModel_ClipboardCopy;
            grid.TableDescriptor.VisibleColumns.Changed += commonGridGroupingControl_VisibleColumns_Changed;
            grid.TableDescriptor.SortedColumns.Changing += OrderSortedColumns_Changing;
            tradesTable.SortedColumns.Changing += TradeSortedColumns_Changing;
            grid.TableDescriptor.GroupedColumns.Changed += commonGridGroupingControl_GroupedColumns_Changed;
            grid.TableControl.ActivateToolTip += commonGridGroupingControl_TableControl_ActivateToolTip;
            // The replace turns each equality test in the filter into a LIKE test. For example,
            // "[X]='A'" becomes "[X]LIKE'A'", so values in the filter string are matched as
            // patterns.
            string filter = GetChildOrdersStatusFilter(history);
            filter = filter.Replace("]='", "]LIKE'");
            grid.GetTableDescriptor(CHILD_ORDERS_TABLE_NAME).RecordFilters.Add(filter);


            // Translation runs last so that it sees the columns as the setup calls above left
            // them.
            TranslateGrid(grid.TableDescriptor);
        }

        /// <summary>
        /// Mirrors SetUpTradesTable for the trades nested under child orders. The descriptor comes
        /// from CHILD_TRADES_TABLE_NAME and the width links from the ChildOrders_ChildTrades
        /// relation. Unlike the trades setup, it does not call HideSiteTypeColumn.
        /// </summary>
        private void SetupChildTradesTable(GridGroupingControl grid)
        {
            var childOrdersTable = grid.GetTableDescriptor(CHILD_TRADES_TABLE_NAME);
            GridTableDescriptor tradesTable = childOrdersTable;

            // Sorting by trade date, descending, puts the newest trade first inside each child
            // order.
            var sortByTradeTime = new SortColumnDescriptor(TRADE_COLUMN_DATE, ListSortDirection.Descending);
            tradesTable.SortedColumns.Add(sortByTradeTime);

            tradesTable.TopLevelGroupOptions.ShowCaption = false;
            tradesTable.TableOptions.AllowDragColumns = false;

            tradesTable.AllowEdit = false;
            tradesTable.AllowNew = false;
            tradesTable.AllowRemove = false;

            // Removing a column from VisibleColumns only hides it. The field stays in Columns.
            tradesTable.VisibleColumns.Remove("ClOrdID");
            tradesTable.VisibleColumns.Remove(TRADE_COLUMN_EXECUTION_ID);

            SetColumnWidthsForChildTradesTable(grid, _defaultColumnWidths);

            var buySellColumn = tradesTable.Columns["v_Buy_Sell"];
            buySellColumn.Appearance.AnyRecordFieldCell.TextColor = _theme.RowText;
            buySellColumn.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;

            var priceAppearance = tradesTable.Columns["v_Price"].Appearance.AnyRecordFieldCell;
            priceAppearance.HorizontalAlignment = GridHorizontalAlignment.Center;

            var sizeAppearance = tradesTable.Columns["v_Size"].Appearance.AnyRecordFieldCell;
            sizeAppearance.HorizontalAlignment = GridHorizontalAlignment.Center;

            tradesTable.Columns[TRADE_COLUMN_DATE].Appearance.AnyRecordFieldCell.Format = DATE_FORMAT;

            tradesTable.Appearance.AnyRecordFieldCell.BackColor = _theme.RowBack;
            tradesTable.Appearance.ColumnHeaderCell.BackColor = _theme.RowBack;
            tradesTable.Appearance.ColumnHeaderCell.Font.Bold = false;

            // TrackWidthOfParentColumn makes each listed child column follow the width of a parent
            // column, so nested rows line up under their parents. The hedge id column follows the
            // symbol column.
            var childRelation = grid.GetTableDescriptor(CHILD_ORDERS_TABLE_NAME).Relations["ChildOrders_ChildTrades"];

            childRelation.ChildTableDescriptor.Columns[TRADE_COLUMN_ACCOUNT].TrackWidthOfParentColumn = COLUMN_ACCOUNT;
            childRelation.ChildTableDescriptor.Columns["v_Order_ref"].TrackWidthOfParentColumn = "v_Order_ref";
            childRelation.ChildTableDescriptor.Columns[TRADE_COLUMN_HEDGE_ID].TrackWidthOfParentColumn = COLUMN_SYMBOL;
            childRelation.ChildTableDescriptor.Columns["v_Buy_Sell"].TrackWidthOfParentColumn = "v_Buy_Sell";
            childRelation.ChildTableDescriptor.Columns["v_Price"].TrackWidthOfParentColumn = "v_Price";
        }

        /// <summary>
        /// Sets up the trades table nested under top-level orders and returns its descriptor to
        /// UpdateGridStyles, which hooks its SortedColumns.Changing event.
        /// </summary>
        private GridTableDescriptor SetUpTradesTable(GridGroupingControl grid)
        {
            var tradesTable = grid.GetTableDescriptor(TRADES_TABLE_NAME);

            var sortByTradeTime = new SortColumnDescriptor(TRADE_COLUMN_DATE, ListSortDirection.Descending);
            tradesTable.SortedColumns.Add(sortByTradeTime);

            tradesTable.TopLevelGroupOptions.ShowCaption = false;
            tradesTable.TableOptions.AllowDragColumns = false;

            tradesTable.AllowEdit = false;
            tradesTable.AllowNew = false;
            tradesTable.AllowRemove = false;

            tradesTable.VisibleColumns.Remove("ClOrdID");
            tradesTable.VisibleColumns.Remove(TRADE_COLUMN_EXECUTION_ID);
            // Hides the site type column through HideSiteTypeColumn. Only this trades setup makes
            // that call.
            HideSiteTypeColumn(grid);

            SetColumnWidthsForTrades(grid, _defaultColumnWidths);

            var buySellColumn = tradesTable.Columns["v_Buy_Sell"];
            buySellColumn.Appearance.AnyRecordFieldCell.TextColor = _theme.RowText;
            buySellColumn.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;

            var priceAppearance = tradesTable.Columns["v_Price"].Appearance.AnyRecordFieldCell;
            priceAppearance.HorizontalAlignment = GridHorizontalAlignment.Center;

            var sizeAppearance = tradesTable.Columns["v_Size"].Appearance.AnyRecordFieldCell;
            sizeAppearance.HorizontalAlignment = GridHorizontalAlignment.Center;

            tradesTable.Columns[TRADE_COLUMN_DATE].Appearance.AnyRecordFieldCell.Format = DATE_FORMAT;

            tradesTable.Appearance.AnyRecordFieldCell.BackColor = _theme.RowBack;
            tradesTable.Appearance.ColumnHeaderCell.BackColor = _theme.RowBack;
            tradesTable.Appearance.ColumnHeaderCell.Font.Bold = false;

            // The width links here come from the Orders_Trades relation on the top-level
            // descriptor, not from the child orders table.
            var childRelation = grid.TableDescriptor.Relations["Orders_Trades"];

            childRelation.ChildTableDescriptor.Columns[TRADE_COLUMN_ACCOUNT].TrackWidthOfParentColumn = COLUMN_ACCOUNT;
            childRelation.ChildTableDescriptor.Columns["v_Order_ref"].TrackWidthOfParentColumn = "v_Order_ref";
            childRelation.ChildTableDescriptor.Columns[TRADE_COLUMN_HEDGE_ID].TrackWidthOfParentColumn = COLUMN_SYMBOL;
            childRelation.ChildTableDescriptor.Columns["v_Buy_Sell"].TrackWidthOfParentColumn = "v_Buy_Sell";
            childRelation.ChildTableDescriptor.Columns["v_Price"].TrackWidthOfParentColumn = "v_Price";

            return tradesTable;
        }
    }
}
