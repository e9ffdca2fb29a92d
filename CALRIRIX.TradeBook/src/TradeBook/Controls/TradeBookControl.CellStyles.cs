/*
 * Per-cell styling, tooltips and custom drawing for the order grids of the trade book control,
 * driven by grid events. The QueryCellStyleInfo handler works by cell type. Record cells get
 * status colours, direction colours, size and account text, and blink effects. Column headers get
 * filter highlighting. Group captions and group summaries get direction colours and row striping,
 * and the row holding the current cell gets the selection colour. GetTooltipText follows the same
 * column and view rules, so a cell's tooltip matches what the style handler paints. The cell-drawn
 * handler and the order-reference tooltip both read the same per-order comment.
 */
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.TradeBook.Utils;
using Syncfusion.Grouping;
using CALRIRIX.Business.TradeBook.DataModel;
using System.Data.Common;
using System.Collections.Generic;
using System.Globalization;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.TradeBook.Controls
{
    public partial class TradeBookControl : UserControl
    {
        /// <summary>
        /// Runs after the grid paints a cell and adds a red corner mark to the order-reference cell
        /// of any order that has a non-empty comment. The tooltip for that column shows the same
        /// comment text.
        /// </summary>
        private void commonGridGroupingControl_TableControlCellDrawn(object sender, GridTableControlDrawCellEventArgs e)
        {
            GridTableCellStyleInfo gridCell = e.Inner.Style as GridTableCellStyleInfo;
            // Only data cells are marked, in both normal and alternating rows; headers and
            // captions are skipped.
            if (gridCell.TableCellIdentity.TableCellType == GridTableCellType.RecordFieldCell ||
                gridCell.TableCellIdentity.TableCellType == GridTableCellType.AlternateRecordFieldCell)
            {
                string columnName = gridCell.TableCellIdentity.Column.Name;
                if (columnName == "v_Order_ref")
                {
                    Syncfusion.Grouping.Record record = gridCell.TableCellIdentity.DisplayElement.GetRecord() as Syncfusion.Grouping.Record;
                    // The lookup gives null when the record has no order behind it, and then
                    // nothing is drawn.
                    BaseOrder order = GetModelOrder(record);
                    if (order != null)
                    {
                        string comment = _businessLayer.TradeBook.GetOrderComment(order.ClientOrderId);

                        if (!string.IsNullOrEmpty(comment))
                        {
                            // The five lines fill a small right triangle in the top-right corner.
                            // Each line starts one pixel further right on the top edge and ends
                            // one pixel higher on the vertical line at verticeX + 5. For example,
                            // with Bounds.Right = 100, verticeX is 94, so the lines start at x =
                            // 94..98 on the top row and end at x = 99 at heights 5 down to 1.
                            int verticeX = e.Inner.Bounds.Right - 6;
                            int verticeY = e.Inner.Bounds.Top;

                            e.Inner.Graphics.DrawLine(_redArrowPen, verticeX, verticeY, verticeX + 5, verticeY + 5);
                            e.Inner.Graphics.DrawLine(_redArrowPen, verticeX + 1, verticeY, verticeX + 5, verticeY + 4);
                            e.Inner.Graphics.DrawLine(_redArrowPen, verticeX + 2, verticeY, verticeX + 5, verticeY + 3);
                            e.Inner.Graphics.DrawLine(_redArrowPen, verticeX + 3, verticeY, verticeX + 5, verticeY + 2);
                            e.Inner.Graphics.DrawLine(_redArrowPen, verticeX + 4, verticeY, verticeX + 5, verticeY + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps an order's status code to a theme colour and returns Color.Empty for codes it does
        /// not list. The QueryCellStyleInfo handler uses it only for the status column, when the
        /// pending-cancel, pending-replace and "4" overrides do not apply.
        /// </summary>
        private Color GetOrderStatusColor(BaseOrder order)
        {
            switch (order.StatusCode)
            {
                case "0":
                    Color color = _theme.STATUS_COLOR_NEW;
                    // For code "0" the checks are tried in order: a deletable parent order, then a
                    // parked iceberg order, then the WORKING status name. The first match wins, so
                    // a parked parent always gets the parked colour even if its status name is
                    // WORKING. The cast to Order runs only when IsParentOrder is true, because &&
                    // stops at the first false test.
                    if (order.IsParentOrder && ((Order)order).CanBeDeleted)
                    {
                        color = _theme.STATUS_COLOR_PARKED;
                    }
                    else if (order.IsIcebergParked)
                    {
                        color = _theme.STATUS_COLOR_PARKED;
                    }
                    else if (order.StatusName == "WORKING")
                    {
                        color = _theme.STATUS_COLOR_WORKING;
                    }
                    return color;
                case "1":
                    return _theme.STATUS_COLOR_PARTIAL_FILL;
                case "2":
                // These three codes share the fill colour.
                case "U2":
                case "U4":
                    return _theme.STATUS_COLOR_FILL;
                case "4":
                    return _theme.STATUS_COLOR_CANCELLED;
                case "8":
                    return _theme.STATUS_COLOR_REJECTED;
                case "3":
                    return _theme.STATUS_COLOR_DONE_FOR_DAY;
                case "5":
                    return _theme.STATUS_COLOR_REPLACED;
                case "6":
                    return _theme.STATUS_COLOR_PENDING_CANCEL;
                case "7":
                    return _theme.STATUS_COLOR_STOPPED;
                case "9":
                    return _theme.STATUS_COLOR_SUSPENDED;
                case "A":
                    return _theme.STATUS_COLOR_PENDING_NEW;
                case "B":
                    return _theme.STATUS_COLOR_CALCULATED;
                case "C":
                    return _theme.STATUS_COLOR_EXPIRED;
                case "D":
                    return _theme.STATUS_COLOR_ACCEPTED_FOR_BIDDING;
                case "E":
                    return _theme.STATUS_COLOR_PENDING_REPLACE;
                case "U0":
                    return _theme.STATUS_COLOR_PENDING_TRADE_REPORT;
                case "U8":
                    return _theme.STATUS_COLOR_PENDING_CASH;
                default:
                    // Any unmapped code gives no specific colour.
                    return Color.Empty;
            }
        }

        // RT-10598 started
        private Color GetDirectionColor(string direction)
        {
            // Wrapper for callers that only need the colour; the translated text is discarded.
            string text;
            return GetDirectionColorAndText(direction, out text);
        }

        /// <summary>
        /// Accepts either a plain direction value or a value of the form direction_word. The part
        /// before the first underscore picks the colour, and the part after it is translated into
        /// the display text. Without an underscore, the whole value is both compared and
        /// translated. Parts after the second underscore are ignored. Only DIRECTION_BUY gives the
        /// buy colour and only "-" gives the unknown colour; any other value, including an empty
        /// one, gets the sell colour.
        /// </summary>
        private Color GetDirectionColorAndText(string direction, out string text)
        {
            string[] parts = direction.Split('_');
            if (parts.Length > 1)
            {
                direction = parts[0];
                text = text = Translator.Instance.GetWord(parts[1]);

                return direction == DIRECTION_BUY ? _theme.Buy
                    : direction == "-" ? _unknownDirectionColor
                    : _theme.Sell;
            }
            else
            {
                text = Translator.Instance.GetWord(direction);

                return direction == DIRECTION_BUY ? _theme.Buy
                    : direction == "-" ? _unknownDirectionColor
                    : _theme.Sell;
            }
        }
        // RT-10598 ended

        private string GetTooltipText(GridTableCellStyleInfo style, GridGroupingControl senderGridGroupingControl)
        {
            // Cells that match none of the branches below get an empty tooltip.
            string toolTipText = string.Empty;

            if (style.TableCellIdentity.TableCellType == GridTableCellType.RecordFieldCell || style.TableCellIdentity.TableCellType == GridTableCellType.AlternateRecordFieldCell)
            {
                string columnName = style.TableCellIdentity.Column.Name;
                // The price and ticks-delta tooltips apply only while price updates are enabled.
                // When updates are off, a v_Price cell matches none of the later branches and gets
                // an empty tooltip.
                if (_businessLayer.TradeBook.EnablePriceUpdates && (columnName == "v_Price" || columnName == COLUMN_TICKS_DELTA )) // RT-10110
                {
                    // In summary view there is no per-order price, so there is no tooltip. The
                    // ticks-delta text is set to "-" here as well, matching the style handler.
                    if (IsGridInSummaryView(senderGridGroupingControl))
                    {
                        if (columnName == COLUMN_TICKS_DELTA)
                        {
                            style.Text = "-";
                        }
                        toolTipText = string.Empty;
                    }
                    else
                    {
                        // RT-9857
                        Syncfusion.Grouping.Record record = style.TableCellIdentity.DisplayElement.GetRecord() as Syncfusion.Grouping.Record;
                        BaseOrder order = GetModelOrder(record);
                        bool haveTooltip = false;
                        if (order != null)
                        {
                            if (order.NeedsPricingInformation)
                            {
                                decimal price = order.CurrentSymbolPrice;
                                // Sell orders show the current bid label; every other direction
                                // shows the ask label.
                                string bidPart = (order.Direction == TradeDirection.Sell) ? Translator.Instance.GetWord("CurrentBidPrice") : Translator.Instance.GetWord("CurrentAskPrice") + " ";
                                // A zero price is shown as the translated no-price word. The
                                // v_Price column formats through the overload that also takes the
                                // order, while the ticks-delta column uses the symbol-only
                                // overload.
                                string priceValue = price == decimal.Zero ? Translator.Instance.GetWord("NoPrice") :
                                    columnName == "v_Price" ? CALRIRIX.Business.TradeBook.DataModel.Utils.FormatPrice(order.SymbolSfx, price.ToString(), order) :
                                    CALRIRIX.Business.TradeBook.DataModel.Utils.FormatPrice(order.SymbolSfx, price.ToString());
                                toolTipText = bidPart + priceValue;
                                haveTooltip = true;
                            }
                        }
                        // Clears the tooltip when there is no order or the order needs no pricing
                        // information.
                        if (!haveTooltip)
                        {
                            toolTipText = string.Empty;
                        }
                    }
                }
                else if (columnName == COLUMN_STATUS)
                {
                    Syncfusion.Grouping.Record record = style.TableCellIdentity.DisplayElement.GetRecord() as Syncfusion.Grouping.Record;
                    BaseOrder order = GetModelOrder(record);
                    if (order != null)
                    {
                        // A status row can come from the orders table or the child orders table;
                        // both carry the filled size as a string.
                        DataRowView recordDataRowView = record.GetData() as DataRowView;
                        DataRow row = recordDataRowView.Row;
                        string v_Size_filled;
                        if (recordDataRowView.Row is TradeBookDataSet.OrdersRow)
                        {
                            v_Size_filled = (row as TradeBookDataSet.OrdersRow).v_Size_filled;
                        }
                        else
                        {
                            v_Size_filled = (row as TradeBookDataSet.ChildOrdersRow).v_Size_filled;
                        }
                        // Only partial fills (code "1") get a status tooltip. It shows "100%" when
                        // nothing is left. Otherwise it shows filled/total with a percentage
                        // rounded to two places; for example, 250 filled of 1000 gives "250/1000
                        // (25%)" and 1 of 3 gives 33.33%.
                        if (order.StatusCode == "1")
                        {
                            string sizeTotal = CALRIRIX.Business.TradeBook.DataModel.Utils.SizeToString(order.SizeTotal);
                            toolTipText = OrderStatusName.GetSafeTranslatedStatus("FILLED") + " " + (order.SizeLeft == 0 ? "100%" : (v_Size_filled + "/" + sizeTotal + " (" + Math.Round(order.SizeFilled / order.SizeTotal * 100m, 2) + "%)"));
                        }
                    }
                }
                else if (columnName == "v_Order_ref")
                {
                    Syncfusion.Grouping.Record record = style.TableCellIdentity.DisplayElement.GetRecord() as Syncfusion.Grouping.Record;
                    BaseOrder order = GetModelOrder(record);
                    if (order != null)
                    {
                        string comment = _businessLayer.TradeBook.GetOrderComment(order.ClientOrderId);

                        if (!string.IsNullOrEmpty(comment))
                        {
                            toolTipText = comment;
                        }
                    }
                }
            }
            else if (style.TableCellIdentity.TableCellType == GridTableCellType.ColumnHeaderCell)
            {
                // Filter tooltips apply only to headers of the top-level table, whose descriptor
                // name is empty. _columnFilterState lists the filterable columns and whether a
                // filter is active on each; unlisted columns keep an empty tooltip.
                if ((style.TableCellIdentity.Table.TableDescriptor as SourceListDescriptor).Name == string.Empty)
                {
                    string columnName = style.TableCellIdentity.Column.Name;
                    if (_columnFilterState.TryGetValue(columnName, out bool isColumnFiltered))
                    {
                        if (isColumnFiltered)
                        {
                            toolTipText = GetFilterToolTip(columnName);
                        }
                        else
                        {
                            toolTipText = string.Empty;
                        }
                    }
                }
            }
            // RT-12256
            else if (style.TableCellIdentity.TableCellType == GridTableCellType.GroupCaptionSummaryCell)
            {
                // Make the tooltip empty. Otherwise all summary view cells have the words "footer row" as the tooltip
                toolTipText = null;
            }
            // The result is empty for most cells and null for group caption summary cells.
            return toolTipText;
        }

        /// <summary>
        /// Grid hook that sets the style of each cell before it is drawn. Where a branch sets
        /// e.Handled, the handler marks its own styling as final for that cell. Record cells are
        /// styled by column first, and Blink is applied afterwards. For group captions and
        /// summaries, the current-row selection colour is set last so that it overrides the
        /// striping and direction colours.
        /// </summary>
        private void commonGridGroupingControl_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            if (e.TableCellIdentity.TableCellType == GridTableCellType.RecordFieldCell || e.TableCellIdentity.TableCellType == GridTableCellType.AlternateRecordFieldCell)// RT-15327
            {
                string columnName = e.Style.TableCellIdentity.Column.Name;
                // Uses the same gate as GetTooltipText, so price tooltips and price styling appear
                // together.
                if (_businessLayer.TradeBook.EnablePriceUpdates && (columnName == "v_Price" || columnName == COLUMN_TICKS_DELTA)) // RT-10110
                {
                    if (IsGridInSummaryView((GridGroupingControl) sender))
                    {
                        if (columnName == COLUMN_TICKS_DELTA) e.Style.Text = "-";
                    }
                    else
                    {
                        Syncfusion.Grouping.Record record = e.Style.TableCellIdentity.DisplayElement.GetRecord() as Syncfusion.Grouping.Record;
                        BaseOrder order = GetModelOrder(record);
                        if (order != null)
                        {
                            if (order.NeedsPricingInformation)
                            {

                                // paint touches differently
                                if(columnName == "v_Price" && order.TicksDelta == 0) e.Style.BackColor = TOUCH_PRICE_COLOR;
                                // The ticks-delta column shows the order's formatted delta in
                                // place of the bound value.
                                if (columnName == COLUMN_TICKS_DELTA)
                                {
                                    e.Style.Text = order.TicksDeltaAsString;
                                }
                            }
                        }
                    }
                }
                else if (columnName == COLUMN_STATUS)
                {
                    Syncfusion.Grouping.Record record = e.Style.TableCellIdentity.DisplayElement.GetRecord() as Syncfusion.Grouping.Record;
                    BaseOrder order = GetModelOrder(record);
                    if (order != null)
                    {
                        DataRowView recordDataRowView = record.GetData() as DataRowView;
                        DataRow row = recordDataRowView.Row;
                        // A partial fill switches the cell to the custom PartialFillCell renderer.
                        // CellValue is set first because Text is translated from it. The tag gives
                        // the renderer the order and whether it is a parked parent.
                        if (order.StatusCode == "1")
                        {
                            e.Style.CellType = "PartialFillCell";
                            e.Style.CellValue = "PARTIAL FILL";
                            e.Style.Text = OrderStatusName.GetSafeTranslatedStatus((string)e.Style.CellValue);
                            // Parked-parent partial fills are only recognised in the working
                            // orders grid; in other grids the flag is always false.
                            bool isParkedParent = sender == workingOrdersGridGroupingControl && order.IsParentOrder ? ((Order)order).CanBeDeleted : false;
                            e.Style.Tag = new TradeBookPartialFillOrderStatusDescriptor(order, isParkedParent);
                            // A pending replace or pending cancel in currentOrderStatus overrides
                            // the partial-fill colour, while the status code stays "1".
                            switch (order.currentOrderStatus) // RT-10735
                            {
                                case "E":
                                    e.Style.BackColor = _theme.STATUS_COLOR_PENDING_REPLACE;
                                    break;
                                case "6":
                                    e.Style.BackColor = _theme.STATUS_COLOR_PENDING_CANCEL;
                                    break;
                                default:
                                    e.Style.BackColor = isParkedParent ? _theme.STATUS_COLOR_PARKED_PARENT_PARTIAL_FILL : _theme.STATUS_COLOR_PARTIAL_FILL;
                                    break;
                            }
                        }
                        else
                        {
                            // Pending cancel, pending replace and "4" get fixed labels and
                            // colours. Any other status translates the bound value and takes its
                            // colour from GetOrderStatusColor.
                            switch (order.currentOrderStatus) // RT-10735
                            {
                                case "6":
                                    e.Style.BackColor = _theme.STATUS_COLOR_PENDING_CANCEL;
                                    e.Style.Text = OrderStatusName.GetSafeTranslatedStatus("DELETING");
                                    break;
                                case "E":
                                    e.Style.BackColor = _theme.STATUS_COLOR_PENDING_REPLACE;
                                    e.Style.Text = OrderStatusName.GetSafeTranslatedStatus("REPLACING");
                                    break;
                                case "4":
                                    e.Style.BackColor = _theme.STATUS_COLOR_CANCELLED;
                                    e.Style.Text = OrderStatusName.GetSafeTranslatedStatus("DELETED");
                                    break;
                                default:
                                    e.Style.Text = OrderStatusName.GetSafeTranslatedStatus(e.Style.CellValue.ToString());
                                    e.Style.BackColor = GetOrderStatusColor(order);
                                    break;
                            }
                        }
                    }
                    // The status cell is marked handled even when no order is found.
                    e.Handled = true;
                }
                else if (columnName == COLUMN_SYMBOL)
                {
                    Syncfusion.Grouping.Record record = e.Style.TableCellIdentity.DisplayElement.GetRecord() as Syncfusion.Grouping.Record;
                    BaseOrder order = GetModelOrder(record);
                    if (order != null)
                    {
                        // Orders that allow wave sending are drawn with the ParentSymbolCell
                        // renderer; others keep the default symbol cell.
                        if (IsWaveOrderSendingAllowed(order))
                        {
                            e.Style.CellType = "ParentSymbolCell";
                            e.Handled = true;
                        }
                    }
                }
                else if (columnName == "v_Buy_Sell")
                {
                    // The raw bound text decides the colour and is then replaced by its translated
                    // label.
                    e.Style.BackColor = GetDirectionColorAndText(e.Style.Text, out string text);// RT-10598
                    e.Style.Text = text;
                    e.Handled = true;
                }
                else if (columnName == COLUMN_ACCOUNT)
                {
                    Syncfusion.Grouping.Record record = e.Style.TableCellIdentity.DisplayElement.GetRecord() as Syncfusion.Grouping.Record;
                    BaseOrder order = GetModelOrder(record);
                    if (order != null)
                    {
                        // IG and IG omnibus accounts show a fixed label in place of the account;
                        // other accounts keep the bound text.
                        if (CALRIRIX.Business.TradeBook.TradeBook.Instance.IsIGAccount(order.Account))
                        {
                            e.Style.Text = "IGINDEX";
                        }
                        else if (CALRIRIX.Business.TradeBook.TradeBook.Instance.IsIGOmnibusAccount(order.Account))
                        {
                            e.Style.Text = "OMNIBUS";
                        }
                    }
                    e.Handled = true;
                }
                else if (columnName == "v_Size" || columnName == COLUMN_SIZE_FILLED || columnName == COLUMN_SIZE_LEFT)
                {
                    Syncfusion.Grouping.Record record = e.Style.TableCellIdentity.DisplayElement.GetRecord() as Syncfusion.Grouping.Record;
                    BaseOrder order = GetModelOrder(record);
                    if (order != null)
                    {
                        // The size comes from the model order for the column shown. Only FX orders
                        // are reformatted, scaled by MultiplyFXSize; other orders keep the grid's
                        // own text.
                        decimal size = 0;
                        switch (columnName)
                        {
                            case "v_Size":
                                size = order.SizeTotal;
                                break;
                            case COLUMN_SIZE_FILLED:
                                size = order.SizeFilled;
                                break;
                            case COLUMN_SIZE_LEFT:
                                size = order.SizeLeft;
                                break;
                        }
                        if (order.IsFX)
                        {
                            e.Style.Text = TradeBookUtils.FormatFX(size, MultiplyFXSize);
                        }
                    }
                    else
                    {
                        // With no order behind the record, the row may be a trade. Only the size
                        // column is reformatted, parsed with the invariant culture and formatted
                        // as FX or as a plain size according to the trade's parent order.
                        TradeBookDataSet.TradesRow tradesRow = TradeBookUtils.GetTrade(record);
                        if (tradesRow != null)
                        {
                            if (columnName == "v_Size")
                            {
                                BaseOrder tradeOrder = TradeBookUtils.GetModelOrder(tradesRow.OrdersRow);
                                if (tradeOrder != null)
                                {
                                    decimal size = decimal.Parse(tradesRow.v_Size, System.Globalization.CultureInfo.InvariantCulture);
                                    if (tradeOrder.IsFX)
                                    {
                                        e.Style.Text = TradeBookUtils.FormatFX(size, MultiplyFXSize);
                                    }
                                    else
                                    {
                                        e.Style.Text = CALRIRIX.Business.TradeBook.DataModel.Utils.SizeToString(size);
                                    }
                                }
                            }
                        }
                    }
                }

                // Direction and status cells keep their own colours, so Blink is applied to every
                // other order cell after the column styling above.
                if (columnName != "v_Buy_Sell" && columnName != COLUMN_STATUS)
                {
                    Syncfusion.Grouping.Record record = e.Style.TableCellIdentity.DisplayElement.GetRecord() as Syncfusion.Grouping.Record;
                    BaseOrder order = GetModelOrder(record);
                    if (order != null) Blink(record, e.Style);
                }
            }
            else if (e.TableCellIdentity.TableCellType == GridTableCellType.ColumnHeaderCell)
            {
                // Top-level headers show filter state: an active filter gets the filtered border
                // on all four sides and the filtered text colour, and a filterable column without
                // a filter gets the filterable text colour. Headers of nested tables are only
                // translated.
                if ((e.TableCellIdentity.Table.TableDescriptor as SourceListDescriptor).Name == string.Empty)
                {
                    string columnName = e.TableCellIdentity.Column.Name;
                    if (_columnFilterState.TryGetValue(columnName, out bool isColumnFiltered))
                    {
                        if (isColumnFiltered)
                        {
                            e.Style.Borders.Bottom = _filteredColumnStyle;
                            e.Style.Borders.Top = e.Style.Borders.Bottom;
                            e.Style.Borders.Right = e.Style.Borders.Bottom;
                            e.Style.Borders.Left = e.Style.Borders.Bottom;
                            e.Style.TextColor = FILTERED_COLUMN_COLOR;
                        }
                        else
                        {
                            e.Style.TextColor = FILTERABLE_COLUMN_COLOR;
                        }
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Style.Text = Translator.Instance.GetSafeWord(e.Style.Text);
                }
            }
            else if (e.TableCellIdentity.TableCellType == GridTableCellType.GroupCaptionPlusMinusCell || e.TableCellIdentity.TableCellType == GridTableCellType.GroupCaptionCell)
            {
                // Caption text comes from the group's category, not from the grid's default
                // caption.
                if (e.TableCellIdentity != null && e.TableCellIdentity.GroupedColumn != null)
                {
                    e.Style.Enabled = true;
                    string columnName = e.TableCellIdentity.GroupedColumn.Name;
                    if (columnName == "v_Buy_Sell")
                    {
                        // A direction group nested inside other groups shows the category of the
                        // nearest enclosing Symbol group, found by walking up ParentGroup. If
                        // there is no Symbol ancestor, the text is left as it is.
                        if (e.TableCellIdentity.DisplayElement.ParentElement.ParentElement != null)
                        {
                            for (Syncfusion.Grouping.Group g = e.TableCellIdentity.DisplayElement.ParentGroup; g != null; g = g.ParentGroup)
                            {
                                if (g.Name == COLUMN_SYMBOL)
                                {
                                    e.Style.Text = g.Category as string;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        e.Style.Text = e.TableCellIdentity.DisplayElement.ParentGroup.Category as string;
                        if (columnName == COLUMN_SYMBOL) e.Style.Font.Bold = true; // RT-10598
                    }
                    if (columnName == "v_Buy_Sell")
                    {
                        // RT-10598 started
                        e.Style.BackColor = GetDirectionColor(e.Style.TableCellIdentity.DisplayElement.ParentGroup.Category as string);
                        // The text colour is reset on the plus/minus cell only; the caption cell
                        // keeps its own text colour.
                        if (e.TableCellIdentity.TableCellType != GridTableCellType.GroupCaptionCell) e.Style.TextColor = _theme.RowText;
                        // RT-10598 ended

                    }
                    else
                    {
                        // Stripes odd rows with the row background, skipping row 0 and column 0.
                        if (e.TableCellIdentity.RowIndex > 0 &&
                            e.TableCellIdentity.ColIndex > 0)
                        {
                            if (e.TableCellIdentity.RowIndex % 2 == 1) e.Style.BackColor = _theme.RowBack;
                        }
                    }
                }
                if (e.TableCellIdentity.Column == null || e.TableCellIdentity.Column.Name != "v_Buy_Sell") Blink(e.Style.TableCellIdentity.DisplayElement.ParentGroup, e.Style);

                // The row holding the current cell is painted with the selection colour. Because
                // this comes last, it overrides the striping, direction and blink colours set
                // above.
                var grid = (GridGroupingControl)sender;
                var tableControl = grid.GetTableControl((e.TableCellIdentity.Table.TableDescriptor as SourceListDescriptor).Name);
                if (e.TableCellIdentity.RowIndex == tableControl.CurrentCell.RowIndex)
                {
                    e.Style.BackColor = grid.TableOptions.SelectionBackColor;
                    // RT-10598
                    if (e.TableCellIdentity.TableCellType != GridTableCellType.GroupCaptionCell) e.Style.TextColor = _theme.RowText;
                }

            }
            else if (e.TableCellIdentity.TableCellType == GridTableCellType.GroupCaptionSummaryCell)
            {
                // Summary cells use the same odd-row striping as the captions.
                if (e.TableCellIdentity.RowIndex > 0 &&
                    e.TableCellIdentity.ColIndex > 0)
                {
                    if (e.TableCellIdentity.RowIndex % 2 == 1) e.Style.BackColor = _theme.RowBack;
                }

                // When grouped by direction, every summary cell takes the group's direction
                // colour, but only the direction summary column shows the translated text.
                if (e.TableCellIdentity.GroupedColumn.Name == "v_Buy_Sell")
                {
                    e.Style.BackColor = GetDirectionColorAndText(e.Style.TableCellIdentity.DisplayElement.ParentGroup.Category as string, out string text);// RT-10598
                    if (e.TableCellIdentity.SummaryColumn != null && e.TableCellIdentity.SummaryColumn.Name == "v_Buy_Sell") e.Style.Text = text;
                    e.Style.TextColor = _theme.RowText;
                }
                // RT-10598 started
                else if(e.TableCellIdentity.GroupedColumn.Name == COLUMN_SYMBOL && e.TableCellIdentity.SummaryColumn != null)
                {
                    // A collapsed Symbol group shows a direction in its direction summary column.
                    // That text is coloured and translated like a record's direction cell;
                    // expanded groups are left alone.
                    if(e.TableCellIdentity.SummaryColumn.Name == "v_Buy_Sell" && !e.TableCellIdentity.DisplayElement.ParentGroup.IsExpanded)
                    {
                        e.Style.BackColor = GetDirectionColorAndText(e.Style.Text, out string text);
                        e.Style.Text = text;
                        e.Style.TextColor = _theme.RowText;
                    }
                }
                // RT-10598 ended
                if (e.TableCellIdentity.SummaryColumn == null || e.TableCellIdentity.SummaryColumn.Name != "v_Buy_Sell") Blink(e.Style.TableCellIdentity.DisplayElement.ParentGroup, e.Style);

                // The direction summary column is excluded from the selection highlight so that
                // its direction colour stays visible on the current row.
                if (e.TableCellIdentity.SummaryColumn == null || (e.TableCellIdentity.SummaryColumn != null && e.TableCellIdentity.SummaryColumn.Name != "v_Buy_Sell")) // RT-17739 
                {
                    var grid = (GridGroupingControl)sender;
                    var tableControl = grid.GetTableControl((e.TableCellIdentity.Table.TableDescriptor as SourceListDescriptor).Name);
                    if (e.TableCellIdentity.RowIndex == tableControl.CurrentCell.RowIndex)
                    {
                        e.Style.BackColor = grid.TableOptions.SelectionBackColor;
                        e.Style.TextColor = _theme.RowText;
                    }
                }

                // The Symbol summary column is blanked.
                if (e.TableCellIdentity.SummaryColumn != null && e.TableCellIdentity.SummaryColumn.Name == COLUMN_SYMBOL)
                    e.Style.Text = string.Empty;
            }
        }

        /// <summary>
        /// Builds the header tooltip for a filtered column from its filter's conditions. A
        /// regular-expression filter shows only its first value. Otherwise up to five values are
        /// listed one per line, followed by a translated "And N More..." line; for example, seven
        /// conditions give five lines and then "And 2 More...". An empty condition list gives an
        /// empty tooltip.
        /// </summary>
        private string GetFilterToolTip(string columnName)
        {
            string tooltipText = string.Empty;
            List<ConditionBase> conditions = _filters[_filterByColumnName[columnName]].Conditions;
            if (conditions.Count > 0)
            {
                if (conditions[0] is ConditionForRegExpBase)
                {
                    tooltipText = conditions[0].Value;
                }
                else
                {
                    int nConditions = Math.Min(5, conditions.Count);
                    for (int nCondition = 0; nCondition < nConditions; nCondition++)
                    {
                        tooltipText += conditions[nCondition].Value;
                        if (nCondition != nConditions - 1)
                            tooltipText += "\r\n";
                    }
                    if (conditions.Count > nConditions)
                        tooltipText = string.Format("{0}\r\n{1} {2} {3}...", tooltipText, Translator.Instance.GetWord("And"), conditions.Count - nConditions, Translator.Instance.GetWord("More"));
                }
            }
            return tooltipText;
        }
    }
}
