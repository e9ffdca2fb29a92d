/*
 * Sets the column widths of the order and trade grids, handles header-click sorting and the
 * comparers used for sorting, and manages the per-column filters of the trade book. Every filter
 * is an ORCondition stored in _filters under a FilterName, and _filterByColumnName maps grid
 * column names to those FilterName values. When a header is clicked, one of three shared
 * FilterForm instances is picked for the column, bound to a lookup table and to that column's live
 * ORCondition, and shown under the cell; SetFilterState records whether the column is filtered.
 * PrepareFilterControls must run before anything that indexes _filters or searches
 * _filterByColumnName.
 */
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.TradeBook.Controls.Filters;
using Syncfusion.Collections;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace CALRIRIX.TradeBook.Controls
{
    /// <summary>
    /// User control to display orders and execution reports.
    /// </summary>
    public partial class TradeBookControl : System.Windows.Forms.UserControl
    {
        #region Column Width Methods

        /// <summary>
        /// Matches widths to the grid's columns by name. A column with no entry in the dictionary
        /// keeps its current width, and keys that match no column are ignored.
        /// </summary>
        private void SetColumnWidthsForOrders(GridGroupingControl grid, IDictionary<string, int> widths)
        {
            foreach (GridColumnDescriptor column in grid.TableDescriptor.Columns)
            {
                // Get the width for the column by its name and set it if it's found.
                if (widths.TryGetValue(column.Name, out int width))
                    column.Width = width;
            }
        }

        /// <summary>
        /// Lines the trades table up under the order columns by reusing the order widths. The row
        /// header takes the client column's width, the hedge id column takes the order id width,
        /// and the date column spans two order columns (filled 60 + left 50 gives 110). Each key is
        /// read with the dictionary indexer, so every key used here must be present in
        /// columnWidths.
        /// </summary>
        private void SetColumnWidthsForTrades(GridGroupingControl grid, IDictionary<string, int> columnWidths)
        {
            GridTableDescriptor descriptor = grid.GetTableDescriptor(TRADES_TABLE_NAME);
            descriptor.TableOptions.RowHeaderWidth = columnWidths[COLUMN_CLIENT];

            descriptor.Columns[TRADE_COLUMN_ACCOUNT].Width = columnWidths[COLUMN_ACCOUNT];
            descriptor.Columns["v_Order_ref"].Width = columnWidths["v_Order_ref"];
            descriptor.Columns[TRADE_COLUMN_HEDGE_ID].Width = columnWidths[COLUMN_ORDER_ID];
            descriptor.Columns["v_Buy_Sell"].Width = columnWidths["v_Buy_Sell"];
            descriptor.Columns["v_Price"].Width = columnWidths["v_Price"];

            // With the heatmap shown, the size column also takes the ticks delta width (delta 40 +
            // size 70 gives 110), so the trade row covers both order columns. Without the heatmap
            // it takes the size width alone.
            if (_parentForm.ShowHeatmap)
                descriptor.Columns["v_Size"].Width = columnWidths[COLUMN_TICKS_DELTA] + columnWidths["v_Size"];
            else
                descriptor.Columns["v_Size"].Width = columnWidths["v_Size"];

            descriptor.Columns[TRADE_COLUMN_DATE].Width = columnWidths[COLUMN_SIZE_FILLED] + columnWidths[COLUMN_SIZE_LEFT];
        }

        /// <summary>
        /// Sets one column of the trades table, looked up by its name in the trades table
        /// descriptor rather than the grid's main table.
        /// </summary>
        private void SetColumnWidthForTrades(GridGroupingControl grid, string column, int width)
        {
            GridTableDescriptor descriptor = grid.GetTableDescriptor(TRADES_TABLE_NAME);
            descriptor.Columns[column].Width = width;
        }

        /// <summary>
        /// Same mapping as SetColumnWidthsForTrades, applied to the child trades table. The one
        /// difference is the row header, which gets the fixed CHILD_ORDERS_COLUMN_WIDTH_CLIENT and
        /// not the client width from the dictionary.
        /// </summary>
        private void SetColumnWidthsForChildTradesTable(GridGroupingControl grid, IDictionary<string, int> columnWidths)
        {
            GridTableDescriptor descriptor = grid.GetTableDescriptor(CHILD_TRADES_TABLE_NAME);
            descriptor.TableOptions.RowHeaderWidth = CHILD_ORDERS_COLUMN_WIDTH_CLIENT;

            descriptor.Columns[TRADE_COLUMN_ACCOUNT].Width = columnWidths[COLUMN_ACCOUNT];
            descriptor.Columns["v_Order_ref"].Width = columnWidths["v_Order_ref"];
            descriptor.Columns[TRADE_COLUMN_HEDGE_ID].Width = columnWidths[COLUMN_ORDER_ID];
            descriptor.Columns["v_Buy_Sell"].Width = columnWidths["v_Buy_Sell"];
            descriptor.Columns["v_Price"].Width = columnWidths["v_Price"];

            if (_parentForm.ShowHeatmap)
                descriptor.Columns["v_Size"].Width = columnWidths[COLUMN_TICKS_DELTA] + columnWidths["v_Size"];
            else
                descriptor.Columns["v_Size"].Width = columnWidths["v_Size"];

            descriptor.Columns[TRADE_COLUMN_DATE].Width = columnWidths[COLUMN_SIZE_FILLED] + columnWidths[COLUMN_SIZE_LEFT];
        }

        /// <summary>
        /// Sets one column of the child trades table, looked up by its name in that table's
        /// descriptor.
        /// </summary>
        private void SetColumnWidthForChildTradesTable(GridGroupingControl grid, string column, int width)
        {
            GridTableDescriptor descriptor = grid.GetTableDescriptor(CHILD_TRADES_TABLE_NAME);
            descriptor.Columns[column].Width = width;
        }
        #endregion

        #region Sorting-related methods

        /// <summary>
        /// Works on _gridToBeSorted and _columnToBeSorted, which have to be set before this is
        /// called. A grouped column keeps its place among the groups and only changes direction.
        /// Any other column is moved to the end of the sort list, so with Ctrl held it becomes the
        /// lowest-priority sort key.
        /// </summary>
        private void SortGrid(ListSortDirection direction)
        {
            var grid = _gridToBeSorted;

            //If Ctrl key not pressed when clicking a column name,
            //clear current sorted and group column settings
            bool ctrlPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            // Only SortedColumns is cleared here; grouping is left as it is. Without Ctrl, a click
            // therefore replaces the previous sort keys with the clicked column alone.
            if (!ctrlPressed)
                grid.TableDescriptor.SortedColumns.Clear();

            if (grid.TableDescriptor.GroupedColumns.Contains(_columnToBeSorted))
            {
                // The index is read before the removal so the new descriptor can be reinserted at
                // the same position, keeping the order of the grouping levels.
                int index = grid.TableDescriptor.GroupedColumns.IndexOf(_columnToBeSorted);
                grid.TableDescriptor.GroupedColumns.Remove(_columnToBeSorted);
                SortColumnDescriptor descriptor = new SortColumnDescriptor(_columnToBeSorted, direction);
                //Sorting grouped with the same field, always goes to the first position, so should take care of that
                if (index == 0)
                    UpdateGroupSorting(grid, descriptor);
                grid.TableDescriptor.GroupedColumns.Insert(index, descriptor);
            }
            else
            {
                // Removing the column before adding it again avoids a duplicate entry and moves an
                // existing key to the end of the list with the new direction.
                if (grid.TableDescriptor.SortedColumns.Contains(_columnToBeSorted))
                    grid.TableDescriptor.SortedColumns.Remove(_columnToBeSorted);
                grid.TableDescriptor.SortedColumns.Add(new SortColumnDescriptor(_columnToBeSorted, direction));
            }
        }

        private void ResetGridSorting(GridGroupingControl grid)
        {
            // Clears every sort key and installs one default. The history grid sorts by last
            // update and any other grid by order date, both descending, so the newest rows come
            // first.
            grid.TableDescriptor.SortedColumns.Clear();
            string sortColumn = grid == historyOrdersGridGroupingControl ? COLUMN_LAST_UPDATE : COLUMN_ORDER_DATE;
            grid.TableDescriptor.SortedColumns.Add(new SortColumnDescriptor(sortColumn, ListSortDirection.Descending));
        }

        private void UpdateGroupSorting(GridGroupingControl grid, SortColumnDescriptor sortColumnDescriptor)
        {
            // Makes the groups sort by the value of a summary, descending: the last-update summary
            // in the history grid, the order-date summary in the working grid. For any other grid
            // the descriptor is left unchanged and sorts by the grouped value.
            if (grid == historyOrdersGridGroupingControl)
                sortColumnDescriptor.SetGroupSummarySortOrder(this._lastUpdateColumnSummaryDescriptor.GetSummaryDescriptorName(), "Value", ListSortDirection.Descending);
            else if (grid == workingOrdersGridGroupingControl)
                sortColumnDescriptor.SetGroupSummarySortOrder(this._orderDateColumnSummaryDescriptor.GetSummaryDescriptorName(), "Value", ListSortDirection.Descending);
        }

        /// <summary>
        /// Runs while an item is being added to the order grid's sort list, so every descriptor
        /// added by SortGrid or ResetGridSorting passes through here. Price and size columns get
        /// _textNumberComparer and the ticks delta column gets _tickDeltaComparer. Other columns,
        /// and list actions other than Add, keep the default comparison.
        /// </summary>
        private void OrderSortedColumns_Changing(object sender, ListPropertyChangedEventArgs e)
        {
            if (e.Action == ListPropertyChangedType.Add && (e.Item is SortColumnDescriptor columnDescriptor))
            {
                switch (columnDescriptor.Name)
                {
                    case COLUMN_AVERAGE_PRICE:
                    case "v_Size":
                    case COLUMN_SIZE_FILLED:
                    case COLUMN_SIZE_LEFT:
                    case "v_Price":
                    case COLUMN_STOP_PRICE:
                        ((SortColumnDescriptor)(e.Item)).Comparer = _textNumberComparer;
                        break;
                    case COLUMN_TICKS_DELTA:
                        ((SortColumnDescriptor)(e.Item)).Comparer = _tickDeltaComparer;
                        break;
                }
            }
        }

        private void TradeSortedColumns_Changing(object sender, ListPropertyChangedEventArgs e)
        {
            // Trade-table counterpart of OrderSortedColumns_Changing. Only price and size get a
            // custom comparer here, and always _textNumberComparer.
            if (e.Action == ListPropertyChangedType.Add && (e.Item is SortColumnDescriptor columnDescriptor))
                if (columnDescriptor.Name == "v_Price" || columnDescriptor.Name == "v_Size")
                    ((SortColumnDescriptor)(e.Item)).Comparer = _textNumberComparer;
        }
        #endregion

        #region Filtering-related methods

        /// <summary>
        /// The order matters: the conditions are cleared first so ApplyFilters refilters without
        /// this column. After that the column is marked as unfiltered and the reset control is
        /// hidden.
        /// </summary>
        private void ResetFilter(FilterName filterName)
        {
            _filters[filterName].Conditions.Clear();
            ApplyFilters();
            SetFilterState(GetColumnNameByFilterName(filterName), false);
            HideFilterResetControl();
        }

        /// <summary>
        /// Reverse lookup by linear search of _filterByColumnName. It returns the first key mapped
        /// to filterName, or an empty string if none is. PrepareFilterControls maps each FilterName
        /// from a single column, so the match is unique there.
        /// </summary>
        private string GetColumnNameByFilterName(FilterName filterName)
        {
            foreach (var filterByColumnName in _filterByColumnName)
                if (filterByColumnName.Value == filterName)
                    return filterByColumnName.Key;

            return string.Empty;
        }

        private void SetDateFilter(DateTime date)
        {
            // Both date conditions are rebuilt from the same date, so the order-date and
            // last-update filters always share one cutoff.
            _conditionOrderDate = new OrderDateCondition(date);
            _conditionLastUpdate = new LastUpdateCondition(date);
        }

        private void InitializeOrderStatuses()
        {
            // Builds the fixed list that the status filter offers; BindFilterControl binds it to
            // the status column. It has a single string column "value" holding translated status
            // names. GetChildOrdersStatusFilter uses some statuses that are not in this list.
            _statusesTable = new DataTable("FilterStatus");
            _statusesTable.Columns.Add("value", typeof(string));

            _statusesTable.Rows.Add(new object[] { OrderStatusName.GetSafeTranslatedStatus("PARKED") });
            _statusesTable.Rows.Add(new object[] { OrderStatusName.GetSafeTranslatedStatus("WORKING") });
            _statusesTable.Rows.Add(new object[] { OrderStatusName.GetSafeTranslatedStatus("PARTIAL FILL") });
            _statusesTable.Rows.Add(new object[] { OrderStatusName.GetSafeTranslatedStatus("FILLED") });
            _statusesTable.Rows.Add(new object[] { OrderStatusName.GetSafeTranslatedStatus("DELETED") });
            _statusesTable.Rows.Add(new object[] { OrderStatusName.GetSafeTranslatedStatus("REJECTED") });
            _statusesTable.Rows.Add(new object[] { OrderStatusName.GetSafeTranslatedStatus("PLACING") });
            _statusesTable.Rows.Add(new object[] { OrderStatusName.GetSafeTranslatedStatus("EXPIRED") });
            _statusesTable.Rows.Add(new object[] { OrderStatusName.GetSafeTranslatedStatus("PENDING") });
            _statusesTable.Rows.Add(new object[] { OrderStatusName.GetSafeTranslatedStatus("PENDING CASH") });
        }

        private void InitializeOrderDirections()
        {
            // Two-row lookup for the buy/sell filter, in the same single "value" column layout as
            // the status table.
            _directionsTable = new DataTable("FilterDirection");
            _directionsTable.Columns.Add("value", typeof(string));

            _directionsTable.Rows.Add(new object[] { TRANSLATED_DIRECTION_BUY });
            _directionsTable.Rows.Add(new object[] { TRANSLATED_DIRECTION_SELL });
        }

        private void InitializeTickDeltas()
        {
            // Fixed bucket labels that the ticks delta filter offers. Unlike the status values
            // they are not passed through a translation call.
            _tickDeltaTable = new DataTable("FilterTickDelta");
            _tickDeltaTable.Columns.Add("value", typeof(string));

            _tickDeltaTable.Rows.Add(new object[] { "Touch Price" });
            _tickDeltaTable.Rows.Add(new object[] { "0-1%" });
            _tickDeltaTable.Rows.Add(new object[] { "1-2%" });
            _tickDeltaTable.Rows.Add(new object[] { "2-3%" });
            _tickDeltaTable.Rows.Add(new object[] { "3-4%" });
            _tickDeltaTable.Rows.Add(new object[] { "> 4%" });
            _tickDeltaTable.Rows.Add(new object[] { "N/A" });
        }

        /// <summary>
        /// Creates one empty ORCondition for every value of FilterName, so indexing _filters by any
        /// FilterName finds a condition. It then maps the columns to the filters and builds the
        /// three static lookup tables that BindFilterControl uses.
        /// </summary>
        private void PrepareFilterControls()
        {
            // initialize filters
            foreach (FilterName filterName in Enum.GetValues(typeof(FilterName)))
                _filters.Add(filterName, new ORCondition());

            // map column names to filter names
            _filterByColumnName.Add(COLUMN_CLIENT, FilterName.Client);
            _filterByColumnName.Add(COLUMN_ISIN, FilterName.ISIN);
            _filterByColumnName.Add(COLUMN_SYMBOL, FilterName.Symbol);
            _filterByColumnName.Add(COLUMN_ACCOUNT, FilterName.Account);
            _filterByColumnName.Add("v_Order_ref", FilterName.OrderRef);
            _filterByColumnName.Add(COLUMN_ORDER_ID, FilterName.OrderId);
            _filterByColumnName.Add(COLUMN_EXPIRY_DATE_TIME, FilterName.Expiry);
            _filterByColumnName.Add(COLUMN_TYPE, FilterName.Type);
            _filterByColumnName.Add(COLUMN_CHANNEL, FilterName.Channel);
            _filterByColumnName.Add(COLUMN_STATUS, FilterName.Status);
            // The exchange filter is keyed by EXCHANGE_FILTER_NAME and not by a grid column
            // constant. Its filtered state is shown on exchangeFilterGraphicsButton, as
            // SetFilterState handles.
            _filterByColumnName.Add(EXCHANGE_FILTER_NAME, FilterName.Exchange);
            _filterByColumnName.Add("v_Buy_Sell", FilterName.Direction);
            _filterByColumnName.Add(COLUMN_CURRENCY, FilterName.Currency);
            _filterByColumnName.Add("v_Size", FilterName.Size);
            _filterByColumnName.Add(COLUMN_SIZE_FILLED, FilterName.SizeFilled);
            _filterByColumnName.Add(COLUMN_SIZE_LEFT, FilterName.SizeLeft);
            _filterByColumnName.Add("v_Price", FilterName.Price);
            _filterByColumnName.Add(COLUMN_TICKS_DELTA, FilterName.TickDelta);
            _filterByColumnName.Add(COLUMN_AVERAGE_PRICE, FilterName.AveragePrice);
            _filterByColumnName.Add(COLUMN_STOP_PRICE, FilterName.StopPrice);
            _filterByColumnName.Add(COLUMN_ACCOUNT_SITETYPE, FilterName.AccountSiteType);
            _filterByColumnName.Add(COLUMN_INSTRUMENT_EXPIRE_DATE, FilterName.InstrumentExpireDate);

            // populate static lookups tables
            InitializeOrderStatuses();
            InitializeOrderDirections();
            InitializeTickDeltas();
        }

        /// <summary>
        /// Passes a width of 0. Width is only used for the symbol column, so a symbol filter opened
        /// through this overload sets the shared text box control to width 0.
        /// </summary>
        private FilterForm CreateFilterForm(string columnName)
        {
            return this.CreateFilterForm(columnName, 0);
        }

        /// <summary>
        /// Does not construct a form. It returns one of three shared instances:
        /// _textBoxFilterControlFilterForm, _textBoxLessFilterControlFilterForm or
        /// _regexFilterForm. Because they are shared, a setting made here stays for later columns
        /// that use the same form. HighlightSelectedItems is only ever set to true in this method,
        /// and the symbol width also stays for client, ISIN, account and exchange. A column with no
        /// branch gets null.
        /// </summary>
        private FilterForm CreateFilterForm(string columnName, int width)
        {
            FilterForm form = null;

            if (columnName == COLUMN_STATUS)
            {
                form = _textBoxLessFilterControlFilterForm;
                (form.FilterControl as TextBoxLessFilterControl).HighlightSelectedItems = true;
            }
            else if (columnName == COLUMN_CLIENT)
                form = _textBoxFilterControlFilterForm;
            else if (columnName == COLUMN_ISIN)
                form = _textBoxFilterControlFilterForm;
            else if (columnName == COLUMN_ACCOUNT)
                form = _textBoxFilterControlFilterForm;
            else if (columnName == COLUMN_SYMBOL)
            {
                form = _textBoxFilterControlFilterForm;
                (form.FilterControl as TextBoxFilterControl).Width = width;
            }
            else if (columnName == "v_Order_ref")
                form = _regexFilterForm;
            else if (columnName == COLUMN_ORDER_ID)
                form = _regexFilterForm;
            else if (columnName == COLUMN_EXPIRY_DATE_TIME)
                form = _textBoxLessFilterControlFilterForm;
            else if (columnName == COLUMN_TYPE)
                form = _textBoxLessFilterControlFilterForm;
            else if (columnName == COLUMN_CHANNEL)
                form = _textBoxLessFilterControlFilterForm;
            else if (columnName == EXCHANGE_FILTER_NAME)
            {
                form = _textBoxFilterControlFilterForm;
                (form.FilterControl as TextBoxFilterControl).HighlightSelectedItems = true;
            }
            else if (columnName == "v_Buy_Sell")
                form = _textBoxLessFilterControlFilterForm;
            else if (columnName == COLUMN_CURRENCY)
                form = _textBoxLessFilterControlFilterForm;
            else if (columnName == COLUMN_TICKS_DELTA)
            {
                form = _textBoxLessFilterControlFilterForm;
                (form.FilterControl as TextBoxLessFilterControl).HighlightSelectedItems = true;
            }
            else if (columnName == COLUMN_ACCOUNT_SITETYPE)
                form = _textBoxLessFilterControlFilterForm;
            else if (columnName == "v_Size")
                form = _regexFilterForm;
            else if (columnName == COLUMN_SIZE_FILLED)
                form = _regexFilterForm;
            else if (columnName == COLUMN_SIZE_LEFT)
                form = _regexFilterForm;
            else if (columnName == "v_Price")
                form = _regexFilterForm;
            else if (columnName == COLUMN_AVERAGE_PRICE)
                form = _regexFilterForm;
            else if (columnName == COLUMN_STOP_PRICE)
                form = _regexFilterForm;
            else if (columnName == COLUMN_INSTRUMENT_EXPIRE_DATE)
                form = _textBoxLessFilterControlFilterForm;

            // _lastFilterForm is overwritten even when the result is null.
            this._lastFilterForm = form;
            return form;
        }

        /// <summary>
        /// Wraps a filter control in a new FilterForm and subscribes filterForm_VisibleChanged, so
        /// that handler runs whenever the form is shown or hidden.
        /// </summary>
        private FilterForm CreateFilterForm(Filters.IFilterControl control)
        {
            FilterForm form = new FilterForm(control);
            form.VisibleChanged += new EventHandler(filterForm_VisibleChanged);
            return form;
        }

        /// <summary>
        /// First dispatches on the control type, then on the column. The control gets its item
        /// source and the column's ORCondition from _filters, the same object ApplyFilters reads.
        /// Status, direction and ticks delta use the local static tables; the other list columns
        /// use tables of the business DataSet. A column with no branch leaves the control bound to
        /// its previous content. The result is always true.
        /// </summary>
        private bool BindFilterControl(FilterForm filterForm, string columnName)
        {
            IFilterControl filterControl = filterForm.FilterControl;

            if (filterForm.FilterControl is TextBoxFilterControl)
            {
                TextBoxFilterControl control = filterControl as TextBoxFilterControl;

                if (columnName == COLUMN_CLIENT)
                    control.SetContent(_businessLayer.TradeBook.DataSet.FilterClient, this._filters[FilterName.Client]);
                else if (columnName == COLUMN_ACCOUNT)
                    control.SetContent(_businessLayer.TradeBook.DataSet.FilterAccount, this._filters[FilterName.Account]);
                else if (columnName == COLUMN_SYMBOL)
                    control.SetContent(_businessLayer.TradeBook.DataSet.FilterSymbol, this._filters[FilterName.Symbol]);
                else if (columnName == EXCHANGE_FILTER_NAME)
                    control.SetContent(_businessLayer.TradeBook.DataSet.FilterExchange, this._filters[FilterName.Exchange]);
                else if (columnName == COLUMN_ISIN)
                    control.SetContent(_businessLayer.TradeBook.DataSet.FilterIsin, this._filters[FilterName.ISIN]);
            }
            else if (filterForm.FilterControl is TextBoxLessFilterControl)
            {
                TextBoxLessFilterControl control = filterForm.FilterControl as TextBoxLessFilterControl;

                if (columnName == "v_Buy_Sell")
                    control.SetContent(_directionsTable, this._filters[FilterName.Direction]);
                else if (columnName == COLUMN_EXPIRY_DATE_TIME)
                    control.SetContent(_businessLayer.TradeBook.DataSet.FilterExpiry, this._filters[FilterName.Expiry]);
                else if (columnName == COLUMN_STATUS)
                    control.SetContent(_statusesTable, this._filters[FilterName.Status]);
                else if (columnName == COLUMN_TYPE)
                    control.SetContent(_businessLayer.TradeBook.DataSet.FilterType, this._filters[FilterName.Type]);
                else if (columnName == COLUMN_CHANNEL)
                    control.SetContent(_businessLayer.TradeBook.DataSet.FilterChannel, this._filters[FilterName.Channel]);
                else if (columnName == COLUMN_CURRENCY)
                    control.SetContent(_businessLayer.TradeBook.DataSet.FilterCurrency, this._filters[FilterName.Currency]);
                else if (columnName == COLUMN_TICKS_DELTA)
                    control.SetContent(_tickDeltaTable, this._filters[FilterName.TickDelta]);
                else if (columnName == COLUMN_ACCOUNT_SITETYPE)
                    control.SetContent(_businessLayer.TradeBook.DataSet.FilterAccountSiteType, this._filters[FilterName.AccountSiteType]);
                else if (columnName == COLUMN_INSTRUMENT_EXPIRE_DATE)
                    control.SetContent(_businessLayer.TradeBook.DataSet.FilterExpiryDate, this._filters[FilterName.InstrumentExpireDate]);
            }
            else if (filterControl is FilterRegExpCtrl)
            {
                // The regex control is given the FilterName itself instead of a lookup table,
                // together with the condition it edits.
                FilterRegExpCtrl control = (FilterRegExpCtrl)filterControl;

                if (columnName == "v_Order_ref")
                    control.SetContent(FilterName.OrderRef, this._filters[FilterName.OrderRef]);
                else if (columnName == COLUMN_ORDER_ID)
                    control.SetContent(FilterName.OrderId, this._filters[FilterName.OrderId]);
                else if (columnName == "v_Size")
                    control.SetContent(FilterName.Size, this._filters[FilterName.Size]);
                else if (columnName == COLUMN_SIZE_FILLED)
                    control.SetContent(FilterName.SizeFilled, this._filters[FilterName.SizeFilled]);
                else if (columnName == COLUMN_SIZE_LEFT)
                    control.SetContent(FilterName.SizeLeft, this._filters[FilterName.SizeLeft]);
                else if (columnName == "v_Price")
                    control.SetContent(FilterName.Price, this._filters[FilterName.Price]);
                else if (columnName == COLUMN_AVERAGE_PRICE)
                    control.SetContent(FilterName.AveragePrice, this._filters[FilterName.AveragePrice]);
                else if (columnName == COLUMN_STOP_PRICE)
                    control.SetContent(FilterName.StopPrice, this._filters[FilterName.StopPrice]);
            }
            return true;
        }

        /// <summary>
        /// The exchange filter has no column header to show its state, so the button's colour and
        /// tooltip are set here. Filtered shows FILTERED_COLUMN_COLOR, otherwise the theme's row
        /// text colour.
        /// </summary>
        private void SetFilterState(string columnName, bool filtered)
        {
            // Since exchange will always have 1 value filter descriptor (graphics button) is changed manually.
            if (columnName == EXCHANGE_FILTER_NAME)
            {
                exchangeFilterGraphicsButton.ForeColor = filtered ? FILTERED_COLUMN_COLOR : _theme.RowText;
                filterToolTip.SetToolTip(exchangeFilterGraphicsButton, GetFilterToolTip(columnName));
            }

            // The indexer adds the column on first use and overwrites it afterwards. An empty
            // column name, as GetColumnNameByFilterName can return, is stored like any other key.
            _columnFilterState[columnName] = filtered;
        }

        private void ResetFilters()
        {
            // Empties every condition but keeps the ORCondition objects, so controls bound to them
            // stay attached. Unlike ResetFilter, it neither calls ApplyFilters nor updates the
            // filter state.
            foreach (ORCondition filter in _filters.Values)
                filter.Conditions.Clear();
        }

        private void ShowFilter(string columnName, GridTableControlCellClickEventArgs e, GridTableCellStyleInfoIdentity cellIdentity)
        {
            // The clicked column's width is passed on, and only the symbol filter uses it. A null
            // form means the column has no filter, and nothing is shown.
            _lastFilterForm = CreateFilterForm(columnName, cellIdentity.Column.Width);

            if (_lastFilterForm != null)
            {
                BindFilterControl(_lastFilterForm, columnName);

                // The reset control is hidden before the filter form is shown, and the visibility
                // flag is set before ShowFilter is called.
                HideFilterResetControl();

                _filterDialogIsVisible = true;
                // The form opens at the bottom-left of the clicked cell, computed with the form's
                // own width, and the parent form is its owner.
                _lastFilterForm.ShowFilter(this.ParentForm, GetCellBottomLeftPoint(e, _lastFilterForm.Width));
            }
        }

        private void AddFilterCondition(string columnName, ANDCondition targetCondition, ORCondition condition)
        {
            // A column counts as filtered exactly when its ORCondition has at least one entry.
            AddFilterCondition(columnName, targetCondition, condition, (condition.Conditions.Count > 0));
        }

        private void AddFilterCondition(string columnName, ANDCondition targetCondition, ORCondition condition, bool markAsFiltered)
        {
            // An empty ORCondition is not added to the AND, so the column does not constrain the
            // result. The filter state is still updated either way, which lets the four-argument
            // overload set the flag independently of the condition's contents.
            if (condition.Conditions.Count > 0)
                targetCondition.Conditions.Add(condition);

            SetFilterState(columnName, markAsFiltered);
        }
        #endregion

        /// <summary>
        /// Builds an OR of status equality tests from translated status names and returns it as the
        /// SQL text produced by ToSQL. History accepts 8 statuses and the working list 5; PARTIAL
        /// FILL is in both, so a partially filled child order matches either filter.
        /// </summary>
        private string GetChildOrdersStatusFilter(bool history)
        {
            if (history)
            {
                ORCondition condition = new ORCondition();
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("PARTIAL FILL")));
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("FILLED")));
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("DONE FOR DAY")));
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("DELETED")));
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("REJECTED")));
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("EXPIRED")));
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("BOOKED")));
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("BOOKED (M)")));

                return condition.ToSQL();
            }
            else
            {
                ORCondition condition = new ORCondition();
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("PARKED")));
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("WORKING")));
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("PLACING")));
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("PARTIAL FILL")));
                condition.Conditions.Add(new StatusCondition(SelectionType.Equal, OrderStatusName.GetSafeTranslatedStatus("DELETING")));

                return condition.ToSQL();
            }
        }
    }
}
