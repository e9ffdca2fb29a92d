/*
 * Turns the per-column filter selections in `_filters` into two condition trees, one for the
 * working-orders view and one for the history-orders view. `ApplyFilters` turns each tree into
 * SQL-like text and assigns it as the matching DataView `RowFilter`, then refreshes both grids and
 * the summary panel. Closing a filter dialog reapplies the filters only when its selection
 * changed. Hover handlers place one shared `_filterResetControl` over a filtered column header or
 * the exchange button. They also show an add-wave tooltip over the symbol-cell icon.
 * `MultiplyFXSize` is a lock-guarded flag whose setter posts a repaint.
 */
using System;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.TradeBook.Controls.Filters;
using CALRIRIX.TradeBook.Utils;

using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.TradeBook.Controls
{
    public partial class TradeBookControl : UserControl
    {
		/// <summary>
		/// Every clause is ANDed under the order-date condition, so a row must match all active
		/// column filters. The status clause limits the working grid to open-order statuses
		/// whatever the user picked.
		/// </summary>
		private ConditionBase BuildWorkingFilter()
		{
			ANDCondition analysisFilter = new ANDCondition();
			analysisFilter.Conditions.Add(this._conditionOrderDate);
			// Column names come first because `AddFilterCondition` receives the column each
			// condition applies to; the same `_filters` entries are shared with
			// `BuildHistoryFilter`.
			this.AddFilterCondition(COLUMN_CLIENT, analysisFilter, this._filters[FilterName.Client]);
			this.AddFilterCondition(COLUMN_SYMBOL, analysisFilter, this._filters[FilterName.Symbol]);
			this.AddFilterCondition(COLUMN_ACCOUNT, analysisFilter, this._filters[FilterName.Account]);
			this.AddFilterCondition(COLUMN_ISIN, analysisFilter, this._filters[FilterName.ISIN]);
			ORCondition status = new ORCondition();
			ORCondition orCondition = this._filters[FilterName.Status];
			// With no status picked, the working grid falls back to every open status listed below
			// rather than showing all statuses.
			if (orCondition.Conditions.Count == 0)
			{
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PARKED")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("WORKING")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("WORKING_PARENT")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PLACING")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PARTIAL FILL")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PENDING")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PENDING CASH")));
			}
			else
			{
				// Only picks that belong to the working set are copied over; others such as FILLED
				// are dropped here and are used only by the history filter. For example, picking
				// WORKING and FILLED gives WORKING plus DELETING in this clause.
				foreach (StatusCondition statusCondition in orCondition.Conditions)
				{
					// Values are compared in translated form, because `StatusCondition.Value`
					// holds the text from `GetSafeTranslatedStatus`, not the raw status key.
					if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("PARKED"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PARKED")));
					if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("WORKING"))
					{
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("WORKING")));
					}
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("WORKING_PARENT"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("WORKING_PARENT")));
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("PLACING"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PLACING")));
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("PARTIAL FILL"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PARTIAL FILL")));
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("PENDING"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PENDING")));
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("PENDING CASH"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PENDING CASH")));
				}
			}
			// DELETING is added after the user's picks, so orders being deleted stay visible in
			// the working grid under any status selection.
			status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("DELETING")));
			if (status.Conditions.Count == 0)
				status.Conditions.Add(new StatusCondition(SelectionType.NoCondition, null));

			// The extra argument tells `AddFilterCondition` whether the user picked any status,
			// which separates this built clause from an empty selection.
			this.AddFilterCondition(COLUMN_STATUS, analysisFilter, status, orCondition.Conditions.Count > 0);
			this.AddFilterCondition("v_Order_ref", analysisFilter, this._filters[FilterName.OrderRef]);
			this.AddFilterCondition(COLUMN_ORDER_ID, analysisFilter, this._filters[FilterName.OrderId]);
			this.AddFilterCondition(COLUMN_EXPIRY_DATE_TIME, analysisFilter, this._filters[FilterName.Expiry]);
			this.AddFilterCondition(COLUMN_TYPE, analysisFilter, this._filters[FilterName.Type]);
			this.AddFilterCondition(COLUMN_CHANNEL, analysisFilter, this._filters[FilterName.Channel]);
			this.AddFilterCondition(EXCHANGE_FILTER_NAME, analysisFilter, this._filters[FilterName.Exchange]);
			this.AddFilterCondition("v_Buy_Sell", analysisFilter, this._filters[FilterName.Direction]);
			this.AddFilterCondition(COLUMN_CURRENCY, analysisFilter, this._filters[FilterName.Currency]);
			this.AddFilterCondition("v_Size", analysisFilter, this._filters[FilterName.Size]);
			this.AddFilterCondition(COLUMN_SIZE_FILLED, analysisFilter, this._filters[FilterName.SizeFilled]);
			this.AddFilterCondition(COLUMN_SIZE_LEFT, analysisFilter, this._filters[FilterName.SizeLeft]);
			this.AddFilterCondition("v_Price", analysisFilter, this._filters[FilterName.Price]);
			// The tick-delta filter joins the tree only while the heatmap is shown; otherwise a
			// stored tick-delta selection has no effect.
			if (this._parentForm.ShowHeatmap)
				this.AddFilterCondition(COLUMN_TICKS_DELTA, analysisFilter, this._filters[FilterName.TickDelta]);
			this.AddFilterCondition(COLUMN_AVERAGE_PRICE, analysisFilter, this._filters[FilterName.AveragePrice]);
			this.AddFilterCondition(COLUMN_STOP_PRICE, analysisFilter, this._filters[FilterName.StopPrice]);
			this.AddFilterCondition(COLUMN_ACCOUNT_SITETYPE, analysisFilter, this._filters[FilterName.AccountSiteType]);
			this.AddFilterCondition(COLUMN_INSTRUMENT_EXPIRE_DATE, analysisFilter, this._filters[FilterName.InstrumentExpireDate]);
			return analysisFilter;
		}

		/// <summary>
		/// Mirrors `BuildWorkingFilter` but is anchored on `_conditionLastUpdate` and keeps
		/// finished-order statuses, so one status pick is split across the two grids.
		/// </summary>
		private ConditionBase BuildHistoryFilter()
		{
			ANDCondition analysisFilter = new ANDCondition();
			analysisFilter.Conditions.Add(this._conditionLastUpdate);
			this.AddFilterCondition(COLUMN_CLIENT, analysisFilter, this._filters[FilterName.Client]);
			this.AddFilterCondition(COLUMN_SYMBOL, analysisFilter, this._filters[FilterName.Symbol]);
			this.AddFilterCondition(COLUMN_ACCOUNT, analysisFilter, this._filters[FilterName.Account]);
			this.AddFilterCondition(COLUMN_ISIN, analysisFilter, this._filters[FilterName.ISIN]);
			ORCondition status = new ORCondition();
			ORCondition orCondition = this._filters[FilterName.Status];
			// With no status picked, the history grid falls back to the finished statuses listed
			// below, including PARTIAL FILL, which both grids accept.
			if (orCondition.Conditions.Count == 0)
			{
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PARTIAL FILL")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("FILLED")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("DONE FOR DAY")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("DELETED")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("REJECTED")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("EXPIRED")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("BOOKED")));
				status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("BOOKED (M)")));
			}
			else
			{
				// Picks outside the history set, such as WORKING, are ignored here. Duplicate
				// picks would add duplicate OR terms, which do not change the result.
				foreach (StatusCondition statusCondition in orCondition.Conditions)
				{
					if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("PARTIAL FILL"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("PARTIAL FILL")));
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("FILLED"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("FILLED")));
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("DONE FOR DAY"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("DONE FOR DAY")));
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("DELETED"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("DELETED")));
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("REJECTED"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("REJECTED")));
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("EXPIRED"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("EXPIRED")));
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("BOOKED"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("BOOKED")));
					else if (statusCondition.Value == OrderStatusName.GetSafeTranslatedStatus("BOOKED (M)"))
						status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("BOOKED (M)")));
				}
			}

			// DELETING_PARENT and DELETING are always added, so orders in deletion also appear in
			// the history grid.
			status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("DELETING_PARENT")));
			status.Conditions.Add(new StatusCondition(SelectionType.Inclusive, OrderStatusName.GetSafeTranslatedStatus("DELETING")));
			if (status.Conditions.Count == 0)
				status.Conditions.Add(new StatusCondition(SelectionType.NoCondition, null));

			this.AddFilterCondition(COLUMN_STATUS, analysisFilter, status, orCondition.Conditions.Count > 0);
			this.AddFilterCondition("v_Order_ref", analysisFilter, this._filters[FilterName.OrderRef]);
			this.AddFilterCondition(COLUMN_ORDER_ID, analysisFilter, this._filters[FilterName.OrderId]);
			this.AddFilterCondition(COLUMN_EXPIRY_DATE_TIME, analysisFilter, this._filters[FilterName.Expiry]);
			this.AddFilterCondition(COLUMN_TYPE, analysisFilter, this._filters[FilterName.Type]);
			this.AddFilterCondition(COLUMN_CHANNEL, analysisFilter, this._filters[FilterName.Channel]);
			this.AddFilterCondition(EXCHANGE_FILTER_NAME, analysisFilter, this._filters[FilterName.Exchange]);
			this.AddFilterCondition("v_Buy_Sell", analysisFilter, this._filters[FilterName.Direction]);
			this.AddFilterCondition(COLUMN_CURRENCY, analysisFilter, this._filters[FilterName.Currency]);
			this.AddFilterCondition("v_Size", analysisFilter, this._filters[FilterName.Size]);
			this.AddFilterCondition(COLUMN_SIZE_FILLED, analysisFilter, this._filters[FilterName.SizeFilled]);
			this.AddFilterCondition(COLUMN_SIZE_LEFT, analysisFilter, this._filters[FilterName.SizeLeft]);
			this.AddFilterCondition("v_Price", analysisFilter, this._filters[FilterName.Price]);
			if (this._parentForm.ShowHeatmap)
				this.AddFilterCondition(COLUMN_TICKS_DELTA, analysisFilter, this._filters[FilterName.TickDelta]);
			this.AddFilterCondition(COLUMN_AVERAGE_PRICE, analysisFilter, this._filters[FilterName.AveragePrice]);
			this.AddFilterCondition(COLUMN_STOP_PRICE, analysisFilter, this._filters[FilterName.StopPrice]);
			this.AddFilterCondition(COLUMN_ACCOUNT_SITETYPE, analysisFilter, this._filters[FilterName.AccountSiteType]);
			this.AddFilterCondition(COLUMN_INSTRUMENT_EXPIRE_DATE, analysisFilter, this._filters[FilterName.InstrumentExpireDate]);
			return analysisFilter;
		}

        /// <summary>
        /// The handler fires on both show and hide but acts only when the dialog closes.
        /// </summary>
        private void filterForm_VisibleChanged(object sender, EventArgs e)
		{            
            FilterForm filterForm = (FilterForm)sender;
            if (!filterForm.Visible)
            {
                // Clearing this flag lets the hover handlers show the reset control again; while
                // the dialog is open they skip it.
                _filterDialogIsVisible = false;
                IFilterControl fc = filterForm.FilterControl;
                // Filters are rebuilt only when the dialog's selection changed, which avoids
                // re-filtering both views after a dialog that made no change.
                if (fc.SelectionChanged)
                    this.ApplyFilters();
            }
        }

		/// <summary>
		/// Rebuilds both filters from the current state and replaces the DataView row filters. Any
		/// failure is logged and not rethrown.
		/// </summary>
		private void ApplyFilters()
		{                
            try
			{                
				// The working filter is assigned before the history filter is built. If the
				// history step throws, the working view keeps its new filter and the grid refresh
				// and summary invalidation below are skipped.
				string workingCriteria = BuildWorkingFilter().ToSQL();
				CALRIRIX.Business.TradeBook.TradeBook.WriteDebugLine("Working filter: " + workingCriteria);                    
				// Setting `DataView.RowFilter` parses the expression at once, so malformed text
				// throws here and lands in the catch below.
				this._workingOrdersDataView.RowFilter = workingCriteria;

				string historyCriteria = BuildHistoryFilter().ToSQL();
				CALRIRIX.Business.TradeBook.TradeBook.WriteDebugLine("History filter: " + historyCriteria);          
                this._historyOrdersDataView.RowFilter = historyCriteria;
				// Both grids are refreshed only after both filters are in place, so they repaint
				// against the new row sets together.
				this.workingOrdersGridGroupingControl.Refresh();
				this.historyOrdersGridGroupingControl.Refresh();
				this.InvalidateSummaryPanel();
            }
            catch (Exception ex)
            {
                Logger.LogError("Cannot apply filters in tradebook", ex);
			}
		}

		/// <summary>
		/// Shows the add-wave tooltip only while the pointer is over the icon of a symbol cell
		/// whose order allows wave sending. Other cell types and columns are left alone.
		/// </summary>
		private void commonGridGroupingControl_TableControlCellMouseHover(object sender, GridTableControlCellMouseEventArgs e)
        {
            var styleInfo = e.TableControl.GetTableViewStyleInfo(e.Inner.RowIndex, e.Inner.ColIndex);
			if ((styleInfo.TableCellIdentity.TableCellType == GridTableCellType.RecordFieldCell || styleInfo.TableCellIdentity.TableCellType == GridTableCellType.AlternateRecordFieldCell) )
			{
                GridGroupingControl gridGroupingControl = (GridGroupingControl)sender;
                ToolTip toolTip = gridGroupingControl.TableControl.CellToolTip;
			    string columnName = styleInfo.TableCellIdentity.Column.Name;
				if (columnName == COLUMN_SYMBOL)
				{
					// The icon rectangle comes from the cell's client rectangle, so the test below
					// uses table-control coordinates. The mouse position is converted to the same
					// space.
					var cellRectangle = e.TableControl.GetCellRenderer(e.Inner.RowIndex, e.Inner.ColIndex).GetCellClientRectangle(e.Inner.RowIndex, e.Inner.ColIndex, styleInfo, false);
					System.Drawing.Rectangle iconRectangle = ParentSymbolCellRenderer.GetIconRectangle(cellRectangle);
                    bool showToolTip = false;
				    Point point = e.TableControl.PointToClient(System.Windows.Forms.Control.MousePosition);
				    if (iconRectangle.Contains(point))
				    {
					    Record targetRecord = styleInfo.TableCellIdentity.DisplayElement.GetRecord();
						BaseOrder baseOrder = this.GetModelOrder(targetRecord);
					    if (baseOrder != null && this.IsWaveOrderSendingAllowed(baseOrder))
						{
                            showToolTip = true;
						    // The flag stops the tooltip text and settings from being reset on
						    // every hover event while the pointer stays on the icon.
						    if (!this._addWaveButtonTooltipShowing)
						    {                                                                                  
						        toolTip.SetToolTip(((GridControlBase)gridGroupingControl.TableControl).GetGridWindow(),
						            Translator.Instance.GetWord("ProceedButton_AddWave"));
						        toolTip.ToolTipIcon = ToolTipIcon.None;
						        toolTip.ToolTipTitle = string.Empty;						        
						        toolTip.Active = true;
						        this._addWaveButtonTooltipShowing = true;
						    }                            
						}                        
					}
                    else
                    {
                        // Leaving the icon clears the flag, so the tooltip is set up again when
                        // the pointer returns.
                        this._addWaveButtonTooltipShowing = false;
                    }

				    // The tooltip is switched off whenever the pointer is off the icon or the
				    // order does not allow wave sending.
				    if (!showToolTip)
				    {
				        if (toolTip.Active)
				            toolTip.Active = false;
				    }				    
				}
			}
		}
        
		/// <summary>
		/// Shows the reset control on a column header whose filter is active, unless the filter
		/// dialog is open. Headers of the trades table are skipped.
		/// </summary>
		private void commonGridGroupingControl_TableControlCellMouseHoverEnter(object sender, GridTableControlCellMouseEventArgs e)
		{
			var styleInfo = e.TableControl.GetTableViewStyleInfo(e.Inner.RowIndex, e.Inner.ColIndex);            
            if (styleInfo.TableCellIdentity.TableCellType == GridTableCellType.ColumnHeaderCell)
            {
                GridTableCellStyleInfoIdentity tableCellStyleInfo = (GridTableCellStyleInfoIdentity)styleInfo.Identity;
                if (((SourceListDescriptor)tableCellStyleInfo.Table.TableDescriptor).Name != TRADES_TABLE_NAME)
                {
                    string columnName = tableCellStyleInfo.Column.Name;
                    bool filterIsActive;
                    // Columns missing from `_columnFilterState` have no filter to reset and get no
                    // control.
                    if (this._columnFilterState.TryGetValue(columnName, out filterIsActive))
                    {
						if (filterIsActive && !this._filterDialogIsVisible)
						{
							// The shared control is hidden before its bounds, callback and filter
							// name are replaced. It is then shown and brought to front so it draws
							// above the grid.
							if (_filterResetControl.Visible)
	                            _filterResetControl.Visible = false;
						    // The control is 14 by 14 pixels, placed at a point from
						    // `GetCellRightAlignedPoint` with an offset of 15.
						    _filterResetControl.Bounds = new Rectangle(GetCellRightAlignedPoint(e,15), new Size(14, 14));
						    _filterResetControl.ResetFilterCallback = this.ResetFilter;
						    // The header's column name is mapped to a filter name, so the callback
						    // resets the matching entry in `_filters`.
						    _filterResetControl.FilterName = this._filterByColumnName[columnName];                      
						    _filterResetControl.BackColor = Color.Black;
						    _filterResetControl.Visible = true;
						    _filterResetControl.BringToFront();
						}						
                    }
                }                
            }
        }
        
        /// <summary>
        /// Leaving the header hides the reset control only when the pointer is not on the control
        /// itself. Moving onto the control to click it would otherwise make it vanish.
        /// </summary>
        private void commonGridGroupingControl_TableControlCellMouseHoverLeave(object sender, GridTableControlCellMouseEventArgs e)
		{
		    if (_filterResetControl.Visible)
		    {
                // Both rectangle and mouse position are in screen coordinates, so the test holds
                // wherever the control sits in its parent.
                if (!_filterResetControl.RectangleToScreen(_filterResetControl.ClientRectangle).Contains(
			        System.Windows.Forms.Control.MousePosition)) 
					this.HideFilterResetControl();
	        }
		}

        /// <summary>
        /// Same reset-control logic as the header hover, but placed over the exchange filter button
        /// and drawn on a dim gray background.
        /// </summary>
        private void exchangeFilterGraphicsButton_MouseEnter(object sender, EventArgs e)
        {
            bool filterIsActive;
            if (this._columnFilterState.TryGetValue(EXCHANGE_FILTER_NAME, out filterIsActive))
            {
                if (filterIsActive && !this._filterDialogIsVisible)
                {
                    if (_filterResetControl.Visible)
                        _filterResetControl.Visible = false;
                    var resetLocation = exchangeFilterGraphicsButton.Location;
                    // Centres the control vertically on the button. For example, with a 24-pixel
                    // button and a 14-pixel control, it sits 5 pixels below the button's top, and
                    // 2 pixels in from its left.
                    resetLocation.Y = resetLocation.Y + (exchangeFilterGraphicsButton.Height - _filterResetControl.Height) / 2;
                    resetLocation.X = resetLocation.X + 2;
                    _filterResetControl.Location = resetLocation;
                    _filterResetControl.ResetFilterCallback = this.ResetFilter;
                    _filterResetControl.FilterName = this._filterByColumnName[EXCHANGE_FILTER_NAME];
                    _filterResetControl.BackColor = Color.DimGray;
                    _filterResetControl.Visible = true;
                    _filterResetControl.BringToFront();
                }
            }
        }

        /// <summary>
        /// Hides the reset control when the pointer leaves the button, unless the pointer has moved
        /// onto the control.
        /// </summary>
        private void exchangeFilterGraphicsButton_MouseLeave(object sender, EventArgs e)
        {
            if (_filterResetControl.Visible)
            {
                if (!_filterResetControl.RectangleToScreen(_filterResetControl.ClientRectangle).Contains(
                        System.Windows.Forms.Control.MousePosition))
                    this.HideFilterResetControl();
            }
        }

        /// <summary>
        /// The value is read and written under `multiplyFXSizeLock`, so threads other than the UI
        /// thread can set it.
        /// </summary>
        public bool MultiplyFXSize
		{
			get
			{
				bool size = false;
				lock (this.multiplyFXSizeLock)
				{
					size = this.multiplyFXSize;
				}
				return size;
			}
			set
			{
				lock (this.multiplyFXSizeLock)
				{
					this.multiplyFXSize = value;
				}					

				// `BeginInvoke` needs a window handle, so no repaint is posted before the handle
				// exists. The refresh is only queued when the setter runs off the UI thread.
				if (this.IsHandleCreated)
				{
					if (this.InvokeRequired)
					{						
						this.BeginInvoke(new MethodInvoker(()=>
						{
							this.Refresh();
						}));
					}					
				}
			}
		}
	}
}
