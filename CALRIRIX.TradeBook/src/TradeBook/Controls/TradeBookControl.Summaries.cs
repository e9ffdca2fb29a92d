/*
 * Groups the working-orders and history-orders grids into summary views, builds their caption
 * summary rows and styles their cells, and wires up toolbar, date-picker, filter and selection
 * handlers on the same control. ConfigureSummaries registers one summary row per grid with custom
 * summary descriptors. The grid then raises QueryCustomSummary, and
 * commonGridGroupingControl_QueryCustomSummary picks a summary factory per column for it.
 * QueryCoveredRange merges caption cells so that grouped rows show their summaries in spans.
 * UpdateGridSummaryView groups a grid by symbol and then side, and changes the widths of both
 * grids together, so each call depends on whether the other grid is already grouped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.CommonControls;
using CALRIRIX.TradeBook.Properties;
using CALRIRIX.TradeBook.Controls.Filters;
using CALRIRIX.TradeBook.Utils;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Point = System.Drawing.Point;
using System.Runtime.CompilerServices;

namespace CALRIRIX.TradeBook.Controls
{
    public partial class TradeBookControl : UserControl
    {
        /// <summary>
        /// Applies the blink highlight only to elements that implement IBlinkingTradeBookElement
        /// and whose engine reports the blink state as on. Other elements keep the style they
        /// already have. The element's engine is cast to TradeBookGridEngine, so it must be of that
        /// type.
        /// </summary>
        private void Blink(Element element, GridTableCellStyleInfo style)
        {
            if (element is IBlinkingTradeBookElement)
            {
                var elem = (IBlinkingTradeBookElement)element;
                var eng = (TradeBookGridEngine)element.Engine;
                if (eng.GetBlinkState(elem))
                {
                    style.BackColor = _theme.STATUS_COLOR_PENDING_NEW;
                    // Inner display elements swap the row background into the text color, which
                    // inverts them against the highlight. Other cell types use the grid's normal
                    // fore color instead.
                    if (style.TableCellIdentity.TableCellType == GridTableCellType.InnerDisplayElement)
                    {
                        style.TextColor = _theme.RowBack;
                    }
                    else
                    {
                        style.TextColor = eng.GroupingControl.ForeColor;
                    }

                    // For record rows, the model order's status can replace the pending color. A
                    // value of "8" in either status field selects the rejected color. A value of
                    // "3" in currentOrderStatus alone selects the done-for-day color. Any other
                    // status keeps the pending color, and so does a missing order.
                    if (element.IsRecord())
                    {
                        var order = GetModelOrder(element);
                        if (order != null)
                        {
                            if (order.currentOrderStatus == "8" || order.StatusCode == "8") style.BackColor = STATUS_COLOR_REJECTED;
                            else if (order.currentOrderStatus == "3") style.BackColor = STATUS_COLOR_DONE_FOR_DAY;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Lists the working grid's summary columns. Merged caption spans end at these columns, so
        /// each of their summaries stays visible in its own span.
        /// </summary>
        private void workingOrdersGridGroupingControl_QueryCoveredRange(object sender, GridTableQueryCoveredRangeEventArgs e)
        {
            MergeGapsBetweenSummaryCellsForDefaultGroups(e, new string[]
            {
                "v_Buy_Sell",
                "v_Price",
                "v_Size",
                COLUMN_SIZE_FILLED,
                COLUMN_SIZE_LEFT,
                COLUMN_ORDER_DATE
            });
        }


        /// <summary>
        /// Lists the history grid's summary columns. This is the same kind of list as the working
        /// grid's, but it fits the smaller history summary set built in ConfigureSummaries.
        /// </summary>
        private void historyOrdersGridGroupingControl_QueryCoveredRange(object sender, GridTableQueryCoveredRangeEventArgs e)
        {
            MergeGapsBetweenSummaryCellsForDefaultGroups(e, new string[]
            {
                "v_Buy_Sell",
                COLUMN_SIZE_FILLED,
                COLUMN_AVERAGE_PRICE,
                COLUMN_LAST_UPDATE
            });
        }

        /// <summary>
        /// Only caption rows are affected. In a collapsed symbol or side group, the row is split
        /// into spans, and each span ends at the grid column of one summary column in summaryCells.
        /// In every other caption row, one span covers the whole width. Setting Handled with a
        /// range tells the grid to draw those cells as a single merged cell.
        /// </summary>
        private void MergeGapsBetweenSummaryCellsForDefaultGroups(GridTableQueryCoveredRangeEventArgs e, params string[] summaryCells)
        {
            var displayElement = e.Table.DisplayElements[e.RowIndex];
            if (displayElement != null && displayElement.IsCaption()) // summary row
            {
                // Every index here is a visible-column position, and "indent" is the number of
                // grouped columns. The span arithmetic below adds indent + 1 to turn a visible
                // position into a grid column index.
                var columnIndexEnd = e.Table.TableDescriptor.VisibleColumns.Count;
                var indent = displayElement.ParentTableDescriptor.GroupedColumns.Count;
                var columnIndexStart = 1 + displayElement.GroupLevel;

                if (!displayElement.ParentGroup.IsExpanded &&
                    (displayElement.ParentGroup.Name == COLUMN_SYMBOL || displayElement.ParentGroup.Name == "v_Buy_Sell"))
                {
                    // The list is sized for one entry per summary column plus the closing entry
                    // for the end of the row.
                    var ranges = new List<int>(summaryCells.Length + 1);
                    var lengthCacheRanges = ranges.Count;
                    var columnStart = columnIndexStart;
                    // Keeps the visible positions of the summary columns in visible-column order,
                    // so the spans come out left to right however summaryCells is ordered. Names
                    // that are not visible add no entry.
                    for (var i = 0; i < e.Table.TableDescriptor.VisibleColumns.Count; i++)
                    {
                        var columnName = e.Table.TableDescriptor.VisibleColumns[i].Name;
                        for (int j = 0, length = summaryCells.Length; j < length; j++)
                        {
                            var cell = summaryCells[j];
                            if (columnName == cell)
                            {
                                ranges.Add(i);
                                break;
                            }
                        }
                    }
                    // The last span always runs to the end of the visible columns, so cells after
                    // the last summary column are merged as well.
                    ranges.Add(columnIndexEnd);

                    lengthCacheRanges = ranges.Count;
                    // Worked example: GroupLevel 1 gives a start of 2, indent is 2, and the
                    // summary columns sit at visible positions 2 and 5 out of 8 columns, so ranges
                    // = [2, 5, 8]. The spans are then 2..5, 7..8 and 10..11. Grid columns 6 and 9
                    // fall into no span. The loop stops at the first span that contains
                    // e.ColIndex.
                    for (var i = 0; i < lengthCacheRanges; i++)
                    {
                        var columnEnd = ranges[i] + indent + 1;
                        if (e.ColIndex >= columnStart && e.ColIndex <= columnEnd)
                        {
                            e.Range = GridRangeInfo.Cells(e.RowIndex, columnStart, e.RowIndex, columnEnd);
                            e.Handled = true;
                            break;
                        }

                        columnStart = columnEnd + 2; //cell index diff between instrument in header row ->show 2 empty column gap
                    }
                }
                else
                {
                    // Expanded groups, and groups on any other column, merge from the level-based
                    // start to the last visible column shifted by the indent. Their caption then
                    // reads as one continuous band.
                    columnIndexEnd += 1 + indent;

                    if (e.ColIndex >= columnIndexStart && e.ColIndex <= columnIndexEnd)
                    {
                        e.Range = GridRangeInfo.Cells(e.RowIndex, columnIndexStart, e.RowIndex, columnIndexEnd);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one custom summary row for the grid and shows it only inside child group
        /// captions. The history flag picks the column set: symbol, side, filled size, average
        /// price and last update for history; symbol, side, price, size, filled, left and order
        /// date for working orders. It also stores the date descriptor of the chosen set in a field
        /// for later use. Calling it twice on the same grid adds a second summary row.
        /// </summary>
        private void ConfigureSummaries(GridGroupingControl grid, bool history)
        {
            GridSummaryColumnDescriptor symbolSummaryDescr = new GridSummaryColumnDescriptor(
                COLUMN_SYMBOL,
                SummaryType.Custom,
                COLUMN_SYMBOL,
                "{FirstItem}"
            );
            GridSummaryColumnDescriptor buySellSummaryDescr = new GridSummaryColumnDescriptor(
                "v_Buy_Sell",
                SummaryType.Custom,
                "v_Buy_Sell",
                "{Value}"
            );
            buySellSummaryDescr.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Center;

            GridSummaryColumnDescriptor orderSizeSummaryDescr = new GridSummaryColumnDescriptor
            (
                "v_Size",
                SummaryType.Custom,
                "v_Size",
                history ? string.Empty : "{TotalAsString}"
            );
            orderSizeSummaryDescr.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Right;

            GridSummaryColumnDescriptor filledSizeSummaryDescr = new GridSummaryColumnDescriptor
            (
                COLUMN_SIZE_FILLED,
                SummaryType.Custom,
                COLUMN_SIZE_FILLED,
                "{TotalAsString}"
            );
            filledSizeSummaryDescr.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Right;

            GridSummaryColumnDescriptor leftSizeSummaryDescr = new GridSummaryColumnDescriptor(
                COLUMN_SIZE_LEFT,
                SummaryType.Custom,
                COLUMN_SIZE_LEFT,
                history ? string.Empty : "{TotalAsString}"
            );
            leftSizeSummaryDescr.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Right;

            GridSummaryColumnDescriptor priceSummaryDescription = new GridSummaryColumnDescriptor(
                "v_Price",
                SummaryType.Custom,
                "v_Price",
                history ? string.Empty : "{TotalAsString}"
            );

            priceSummaryDescription.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Right;

            GridSummaryColumnDescriptor commentSummaryDescription = new GridSummaryColumnDescriptor(
                COLUMN_EXPIRY_DATE_TIME,
                SummaryType.Custom,
                COLUMN_EXPIRY_DATE_TIME,
                string.Empty
            );

            commentSummaryDescription.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Right;

            GridSummaryColumnDescriptor averagePriceSummaryDescription = new GridSummaryColumnDescriptor(
                COLUMN_AVERAGE_PRICE,
                SummaryType.Custom,
                COLUMN_AVERAGE_PRICE,
                "{TotalAsString}"
            );

            averagePriceSummaryDescription.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Right;

            GridSummaryColumnDescriptor[] summaryDescriptorsColl;

            if (history)
            {
                _lastUpdateColumnSummaryDescriptor = new GridSummaryColumnDescriptor
                (
                    COLUMN_LAST_UPDATE,
                    SummaryType.Custom,
                    COLUMN_LAST_UPDATE,
                    "{Value}"
                );

                summaryDescriptorsColl = new GridSummaryColumnDescriptor[]
                {
                    symbolSummaryDescr,
                    buySellSummaryDescr,
                    filledSizeSummaryDescr,
                    averagePriceSummaryDescription,
                    _lastUpdateColumnSummaryDescriptor
                };
            }
            else
            {
                _orderDateColumnSummaryDescriptor = new GridSummaryColumnDescriptor
                (
                    COLUMN_ORDER_DATE,
                    SummaryType.Custom,
                    COLUMN_ORDER_DATE,
                    "{Value}"
                );

                summaryDescriptorsColl = new GridSummaryColumnDescriptor[]
                {
                    symbolSummaryDescr,
                    buySellSummaryDescr,
                    priceSummaryDescription,
                    orderSizeSummaryDescr,
                    filledSizeSummaryDescr,
                    leftSizeSummaryDescr,
                    _orderDateColumnSummaryDescriptor
                };
            }

            // The name "SummaryRow" must match CaptionSummaryRow below, or the captions cannot
            // find this row.
            GridSummaryRowDescriptor summaryRowDescriptor = new GridSummaryRowDescriptor("SummaryRow", "Weighted Summary",
                summaryDescriptorsColl
            );

            Color captionRowsColor = _theme.RowBackAlternating;
            grid.Appearance.GroupCaptionSummaryCell.BackColor = captionRowsColor;

            grid.TableDescriptor.SummaryRows.Add(summaryRowDescriptor);

            // Grand-total and per-group footer summaries are hidden. Summaries appear only as
            // cells in each child group's caption row, and the caption text is left empty so the
            // summary cells are all it shows.
            grid.TopLevelGroupOptions.ShowSummaries = false;

            grid.ChildGroupOptions.ShowCaptionSummaryCells = true;
            grid.ChildGroupOptions.CaptionSummaryRow = "SummaryRow";
            grid.ChildGroupOptions.CaptionText = string.Empty;
            grid.ChildGroupOptions.ShowSummaries = false;

            // Static caption cells with a solid top border, painted in the alternating row color,
            // make each group caption look like a separator row that matches the summary cells.
            grid.Appearance.GroupCaptionCell.CellType = GridCellTypeName.Static;
            grid.Appearance.GroupCaptionCell.BackColor = captionRowsColor;
            grid.Appearance.GroupCaptionCell.Borders.Top = new GridBorder(GridBorderStyle.Solid);
            grid.Appearance.GroupCaptionCell.Enabled = true;
        }


        /// <summary>
        /// Only descriptors of type Custom are handled, and for them Handled is always set. The
        /// grid that sent the event selects the column-to-factory map. Any sender other than the
        /// history grid is treated as the working grid. Columns not listed in the switch keep
        /// whatever CreateSummaryMethod they already had.
        /// </summary>
        private void commonGridGroupingControl_QueryCustomSummary(object sender, GridQueryCustomSummaryEventArgs e)
        {
            if (e.SummaryDescriptor.SummaryType == SummaryType.Custom)
            {
                var showHistory = sender == historyOrdersGridGroupingControl;
                if (showHistory)
                {
                    switch (e.SummaryColumn.Name)
                    {
                        // In history, the order size, left size and price columns join the columns
                        // that summarise to nothing. Only the last update, symbol, side, filled
                        // size and average price columns get real summaries.
                        case COLUMN_CLIENT:
                        case COLUMN_ACCOUNT:
                        case "v_Order_ref":
                        case COLUMN_SECURITY_DESC:
                        case COLUMN_EXPIRY_DATE_TIME:
                        case COLUMN_STATUS:
                        case COLUMN_TYPE:
                        case COLUMN_ORDER_ID:
                        case COLUMN_CURRENCY:
                        case "v_Size":
                        case COLUMN_SIZE_LEFT:
                        case COLUMN_STOP_PRICE:
                        case "v_Price":
                        case COLUMN_INSTRUMENT_EXPIRE_DATE:
                            e.SummaryDescriptor.CreateSummaryMethod = EmptySummary.CreateSummaryMethod;
                            break;
                        case COLUMN_LAST_UPDATE:
                            e.SummaryDescriptor.CreateSummaryMethod = LastUpdateSummary.CreateSummaryMethod;
                            break;
                        case COLUMN_SYMBOL:
                            e.SummaryDescriptor.CreateSummaryMethod = FirstItemSummary.CreateSummaryMethod;
                            break;
                        case "v_Buy_Sell":
                            e.SummaryDescriptor.CreateSummaryMethod = BuySellSummaryHistory.CreateSummaryMethod;
                            break;
                        case COLUMN_SIZE_FILLED:
                            e.SummaryDescriptor.CreateSummaryMethod = FilledSizeSummaryHistory.CreateSummaryMethod;
                            break;
                        case COLUMN_AVERAGE_PRICE:
                            e.SummaryDescriptor.CreateSummaryMethod = AveragePriceSummary.CreateSummaryMethod;
                            break;
                    }
                }
                else
                {
                    switch (e.SummaryColumn.Name)
                    {
                        // Working orders give size, left size, price and order date their own
                        // summaries, and they use working-specific side and filled-size factories
                        // in place of the history ones.
                        case COLUMN_CLIENT:
                        case COLUMN_ACCOUNT:
                        case "v_Order_ref":
                        case COLUMN_SECURITY_DESC:
                        case COLUMN_EXPIRY_DATE_TIME:
                        case COLUMN_STATUS:
                        case COLUMN_TYPE:
                        case COLUMN_ORDER_ID:
                        case COLUMN_CURRENCY:
                        case COLUMN_STOP_PRICE:
                        case COLUMN_INSTRUMENT_EXPIRE_DATE:
                            e.SummaryDescriptor.CreateSummaryMethod = EmptySummary.CreateSummaryMethod;
                            break;
                        case COLUMN_ORDER_DATE:
                            e.SummaryDescriptor.CreateSummaryMethod = OrderDateSummary.CreateSummaryMethod;
                            break;
                        case "v_Size":
                            e.SummaryDescriptor.CreateSummaryMethod = SizeSummary.CreateSummaryMethod;
                            break;
                        case COLUMN_SIZE_LEFT:
                            e.SummaryDescriptor.CreateSummaryMethod = LeftSizeSummary.CreateSummaryMethod;
                            break;
                        case COLUMN_SYMBOL:
                            e.SummaryDescriptor.CreateSummaryMethod = FirstItemSummary.CreateSummaryMethod;
                            break;
                        case "v_Buy_Sell":
                            e.SummaryDescriptor.CreateSummaryMethod = BuySellSummaryWorking.CreateSummaryMethod;
                            break;
                        case COLUMN_SIZE_FILLED:
                            e.SummaryDescriptor.CreateSummaryMethod = FilledSizeSummaryWorking.CreateSummaryMethod;
                            break;
                        case "v_Price":
                            e.SummaryDescriptor.CreateSummaryMethod = PriceSummary.CreateSummaryMethod;
                            break;
                    }
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Switches one grid between flat and grouped (symbol, then side) layout. It then
        /// reconciles column widths with the other grid, and the result depends on whether that
        /// grid is itself in summary view. The widths keep client width plus order-id width plus
        /// grouping indent the same in both grids, so the order-id columns line up.
        /// </summary>
        private void UpdateGridSummaryView(GridGroupingControl grid, bool summaryView)
        {
            // Grouping is always cleared first, so leaving summary view needs no further step to
            // ungroup, and entering it does not stack duplicate groups.
            grid.TableDescriptor.GroupedColumns.Clear();

            var restGrid = grid == historyOrdersGridGroupingControl
                ? workingOrdersGridGroupingControl
                : historyOrdersGridGroupingControl;

            var restGridInSummary = IsGridInSummaryView(restGrid);

            var primaryTableDescriptor = grid.GetTableDescriptor(TRADES_TABLE_NAME);
            var restTableDescriptor = restGrid.GetTableDescriptor(TRADES_TABLE_NAME);

            if (summaryView)
            {
                // The symbol group gets its sort order from UpdateGroupSorting before it is added.
                // The side group is added with no such call.
                var sortColumnItem = new SortColumnDescriptor(COLUMN_SYMBOL);
                UpdateGroupSorting(grid, sortColumnItem);
                grid.TableDescriptor.GroupedColumns.Add(sortColumnItem);

                sortColumnItem = new SortColumnDescriptor("v_Buy_Sell");
                grid.TableDescriptor.GroupedColumns.Add(sortColumnItem);

                // With two grouped columns the indent is twice IndentWidth. If IndentWidth were
                // 12, indent would be 24 and the order-id column would shrink by 24 pixels.
                var indent = grid.TableDescriptor.TableOptions.IndentWidth *
                             grid.TableDescriptor.GroupedColumns.Count;

                grid.TableDescriptor.Columns[COLUMN_CLIENT].Width = 55;
                grid.TableDescriptor.Columns[COLUMN_ORDER_ID].Width = COLUMN_WIDTH_ORDER_ID - indent;
                primaryTableDescriptor.TableOptions.RowHeaderWidth = 55;

                var childTableDesc = grid.GetTableDescriptor(CHILD_ORDERS_TABLE_NAME);
                childTableDesc.Columns[COLUMN_CLIENT].Width = 37;
                childTableDesc.Columns[COLUMN_ORDER_ID].Width = COLUMN_WIDTH_ORDER_ID - indent;

                var childDescriptor = grid.GetTableDescriptor(CHILD_TRADES_TABLE_NAME);
                childDescriptor.TableOptions.RowHeaderWidth = 37;

                // TranslateGrid is called on each child descriptor whose widths just changed.
                TranslateGrid(childTableDesc);
                TranslateGrid(childDescriptor);

                // A flat other grid is widened by the same indent. In the 24-pixel example, its
                // client column and row header become 79 and its order-id column shrinks by 24, so
                // its columns stay level with this grid's grouped columns.
                if (!restGridInSummary)
                {
                    restGrid.TableDescriptor.Columns[COLUMN_CLIENT].Width = 55 + indent;
                    restGrid.TableDescriptor.Columns[COLUMN_ORDER_ID].Width = COLUMN_WIDTH_ORDER_ID - indent;
                    restTableDescriptor.TableOptions.RowHeaderWidth = 55 + indent;

                    // Child tables in the other grid subtract CHILD_ORDERS_TABLE_INDENT from the
                    // indent before the same widening is applied.
                    var childIndent = indent - CHILD_ORDERS_TABLE_INDENT;
                    var childTableDescriptorHistory = restGrid.GetTableDescriptor(CHILD_ORDERS_TABLE_NAME);
                    childTableDescriptorHistory.Columns[COLUMN_CLIENT].Width =
                        55 + childIndent;
                    childTableDescriptorHistory.Columns[COLUMN_ORDER_ID].Width =
                        COLUMN_WIDTH_ORDER_ID - childIndent;

                    var childDescriptorHistory = restGrid.GetTableDescriptor(CHILD_TRADES_TABLE_NAME);
                    childDescriptorHistory.TableOptions.RowHeaderWidth =
                        55 + childIndent;

                    TranslateGrid(childTableDescriptorHistory);
                    TranslateGrid(childDescriptorHistory);
                }
            }
            else
            {
                //restore default
                if (restGridInSummary)
                {
                    var restIndent = restGrid.TableDescriptor.TableOptions.IndentWidth *
                                     restGrid.TableDescriptor.GroupedColumns.Count;
                    grid.TableDescriptor.Columns[COLUMN_CLIENT].Width = 55 + restIndent;
                    grid.TableDescriptor.Columns[COLUMN_ORDER_ID].Width = COLUMN_WIDTH_ORDER_ID - restIndent;
                    primaryTableDescriptor.TableOptions.RowHeaderWidth = 55 + restIndent;

                    var childTableDescriptor = grid.GetTableDescriptor(CHILD_ORDERS_TABLE_NAME);
                    childTableDescriptor.Columns[COLUMN_CLIENT].Width = 37 + restIndent;
                    childTableDescriptor.Columns[COLUMN_ORDER_ID].Width = COLUMN_WIDTH_ORDER_ID - restIndent;

                    var childDescriptor = grid.GetTableDescriptor(CHILD_TRADES_TABLE_NAME);
                    childDescriptor.TableOptions.RowHeaderWidth = 37 + restIndent;

                    TranslateGrid(childTableDescriptor);
                    TranslateGrid(childDescriptor);
                }
                else
                {
                    // When both grids are flat, top-level widths go back to 55 and
                    // COLUMN_WIDTH_ORDER_ID on both grids, and the other grid's child tables go
                    // back to 37.
                    grid.TableDescriptor.Columns[COLUMN_CLIENT].Width = 55;
                    grid.TableDescriptor.Columns[COLUMN_ORDER_ID].Width = COLUMN_WIDTH_ORDER_ID;
                    restGrid.TableDescriptor.Columns[COLUMN_CLIENT].Width = 55;
                    restGrid.TableDescriptor.Columns[COLUMN_ORDER_ID].Width = COLUMN_WIDTH_ORDER_ID;
                    restTableDescriptor.TableOptions.RowHeaderWidth = 55;

                    var indentWidth = 37;

                    var childTableDescriptor = restGrid.GetTableDescriptor(CHILD_ORDERS_TABLE_NAME);
                    childTableDescriptor.Columns[COLUMN_CLIENT].Width = indentWidth;
                    childTableDescriptor.Columns[COLUMN_ORDER_ID].Width = COLUMN_WIDTH_ORDER_ID;

                    var childDescriptor = restGrid.GetTableDescriptor(CHILD_TRADES_TABLE_NAME);
                    childDescriptor.TableOptions.RowHeaderWidth = indentWidth;

                    TranslateGrid(childTableDescriptor);
                    TranslateGrid(childDescriptor);
                }
            }
        }

        /// <summary>
        /// Shift+Ctrl double-click toggles a set of hidden buttons. Every button gets the negation
        /// of traceOrdersButton's visibility, so they all end up in the same state even if they did
        /// not match before.
        /// </summary>
        private void TradeBookControl_DoubleClick(object sender, EventArgs e)
        {
            if ((ModifierKeys & (Keys.Shift | Keys.Control)) == (Keys.Shift | Keys.Control))
            {
                var visible = !traceOrdersButton.Visible;
                traceOrdersButton.Visible = visible;
                showWorkingOrdersDesignerButton.Visible = visible;
                showHistoryOrdersDesignerButton.Visible = visible;
                showStatisticsSubmitButton.Visible = visible;
                blinkSubmitButton.Visible = visible;
                testPerformanceSubmitButton.Visible = visible;
                dumpOrdersSubmitButton.Visible = visible;
                openTestFormSubmitButton.Visible = visible;
                switchLoggingSubmitButton.Visible = visible;
                dealTicketTest.Visible = visible;
                submitButton1.Visible = visible;
            }
        }

        #region Change view
        private void historyDateTimePicker_CloseUp(object sender, EventArgs e)
        {
            // Only the date part of the picked value is passed, so history is loaded for a whole
            // day.
            SetHistoryData(historyDateTimePicker.Value.Date);
        }

        private void soundGraphicsButton_Click(object sender, EventArgs e)
        {
            // The new toggle state is passed to the parent form. Any further handling of it
            // happens through the parent form's UseSoundNotification.
            _parentForm.UseSoundNotification = soundGraphicsButton.Toggle;
        }

        public bool UseSoundNotification
        {
            get
            {
                return soundGraphicsButton.Toggle;
            }
            // The setter updates both the toggle state and the image that shows it.
            set
            {
                soundGraphicsButton.Toggle = value;
                soundGraphicsButton.Image = value ? Resources.Sound_Icon : Resources.Sound_Off_Icon;
                soundGraphicsButton.Depressed = Resources.Sound_Icon;
                soundGraphicsButton.Highlit = Resources.Sound_Icon;
                soundGraphicsButton.Normal = Resources.Sound_Icon;
            }
        }

        private void resetLayoutGraphicsButton_Click(object sender, EventArgs e)
        {
            ResetConfiguration();
        }

        private void expandAllButton_Click(object sender, EventArgs e)
        {
            // Both grids are expanded together, so the two views stay in step.
            workingOrdersGridGroupingControl.Table.ExpandAllGroups();
            historyOrdersGridGroupingControl.Table.ExpandAllGroups();
        }

        private void collapseAllGraphicsButton_Click(object sender, EventArgs e)
        {
            workingOrdersGridGroupingControl.Table.CollapseAllGroups();
            historyOrdersGridGroupingControl.Table.CollapseAllGroups();
        }

        private void workingOrdersSummaryViewCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateGridSummaryView(workingOrdersGridGroupingControl, workingOrdersSummaryViewCheckBox.Checked);
        }

        private void historyOrdersSummaryViewCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateGridSummaryView(historyOrdersGridGroupingControl, historyOrdersSummaryViewCheckBox.Checked);
        }
        #endregion

        #region filter by column value

        #region Filter by exchange, order type, and eligible for option

        /// <summary>
        /// The event arguments are cast to MouseEventArgs, so the handler expects to be raised by a
        /// mouse click. A middle click resets the exchange filter, but only when its state is
        /// recorded as on and no filter dialog is open. Any other button opens the filter dialog.
        /// </summary>
        private void exchangeFilterGraphicsButton_Click(object sender, EventArgs e)
        {
            var mouseArgs = (MouseEventArgs)e;
            if (mouseArgs.Button == MouseButtons.Middle)
            {
                bool isFilterOn;
                if (_columnFilterState.TryGetValue(EXCHANGE_FILTER_NAME, out isFilterOn))
                {
                    if (isFilterOn && _filterDialogIsVisible == false)
                        ResetFilter(_filterByColumnName[EXCHANGE_FILTER_NAME]);
                }
            }
            else
            {
                FilterForm filterForm = CreateFilterForm(EXCHANGE_FILTER_NAME);
                if (filterForm != null)
                {
                    BindFilterControl(filterForm, EXCHANGE_FILTER_NAME);
                    Point offset = exchangeFilterGraphicsButton.Location;
                    // Moving the offset up by the form's height puts the dialog's bottom edge at
                    // the button's top.
                    offset.Y -= filterForm.Height;

                    Point location = PointToScreen(offset);

                    // The reset control is hidden and the visible flag is set before the dialog is
                    // shown. While the flag is set, middle clicks cannot reset the filter.
                    HideFilterResetControl();
                    _filterDialogIsVisible = true;
                    filterForm.ShowFilter(ParentForm, location);
                }
            }
        }
        #endregion
        #endregion

        #region 

        private void HideFilterResetControl()
        {
            _filterResetControl.Hide();
        }
        #endregion

        #region Set history datepicker


        /// <summary>
        /// Each tick refreshes the picker, so MaxDate moves forward when the day changes.
        /// </summary>
        private void dateTimer_Tick(object sender, EventArgs e)
        {
            UpdateDatePicker();
        }

        private void UpdateDatePicker()
        {
            // Yellow marks the picker whenever its value is not today, so the user can see that
            // the history shown is for another date.
            historyDateTimePicker.BackColor = historyDateTimePicker.Value == DateTime.Today ? SystemColors.Window : Color.Yellow;
            historyDateTimePicker.MaxDate = DateTime.Today;
        }
        #endregion

        #region Selection change
        /// <summary>
        /// Records the selected-order count and the grid that gained focus, then redraws the
        /// summary panel from them. Once the control is marked destroyed, focus events change
        /// nothing.
        /// </summary>
        private void commonGridGroupingControl_Enter(object sender, EventArgs e)
        {
            if (!_isDestroyed)
            {
                var grid = (GridGroupingControl)sender;
                _lastNumberOfSelectedRecords = GetSelectedOrdersCount(grid);
                _lastSelectionGrid = grid;
                InvalidateSummaryPanel();
            }
        } 
        #endregion

        #region  Reslog grid filter by column

        /// <summary>
        /// Uses the column and value stored by ExtractCellDetails, so that method must run first.
        /// Both grids are reloaded with the same column filter, matched on the value's string form,
        /// and then the summary panel is redrawn.
        /// </summary>
        private void CreateFilterByCellValue()
        {
            if (_cellValue != null && !string.IsNullOrEmpty(_filterColumn))
            {
                UpdateColumnFilterControl();

                ReloadDataGrid(_workingOrdersDataView, workingOrdersGridGroupingControl, _filterColumn, _cellValue.ToString());
                ReloadDataGrid(_historyOrdersDataView, historyOrdersGridGroupingControl, _filterColumn, _cellValue.ToString());
                InvalidateSummaryPanel();
            }
        }

        /// <summary>
        /// Stores the clicked cell's column name, header text and record value for
        /// CreateFilterByCellValue. If no record is under the cell, or any part of the identity is
        /// null, the fields keep the values from the previous click.
        /// </summary>
        private void ExtractCellDetails()
        {
            if (_cellClickedIdentity != null && _cellClickedIdentity.DisplayElement != null && _cellClickedIdentity.Column != null)
            {
                var rec = _cellClickedIdentity.DisplayElement.GetRecord();
                if (rec != null)
                {
                    _filterColumn = _cellClickedIdentity.Column.Name;
                    _headerText = _cellClickedIdentity.Column.HeaderText;
                    _cellValue = rec.GetValue(_filterColumn);
                    _columnToBeSorted = _cellClickedIdentity.Column.Name;
                }
            }
        }
        #endregion


    }
}
