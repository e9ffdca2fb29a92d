  /*
   * Configures Syncfusion grouping grids that show orders and their child orders: column alignment
   * and visibility, date formats, sort order, and child column widths that follow the parent's.
   * Both table setup methods take a history flag, and that flag decides which of the two date
   * columns is shown, formatted and, for the child table, sorted on. A set of profile methods
   * tunes engine and redraw settings, and OptimizeGrid picks which one a grid gets. Event handlers
   * drive the right-click menu, keep right-clicks from changing the selection, and handle copy.
   * Others keep trade and child table columns in step with the parent table's column order and
   * widths.
   */
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using CALRIRIX.Business.TradeBook;
  using Syncfusion.Collections;
  using Syncfusion.Grouping;
  using Syncfusion.Windows.Forms.Grid;
  using Syncfusion.Windows.Forms.Grid.Grouping;

  namespace CALRIRIX.TradeBook.Controls
  {
 public partial class TradeBookControl : System.Windows.Forms.UserControl
  {
//**************************************************************************
private void SetupChildOrdersTable(GridGroupingControl grid, bool history)
 {
GridTableDescriptor descriptor = grid.GetTableDescriptor(CHILD_ORDERS_TABLE_NAME);
descriptor.TableOptions.RowHeaderWidth = CHILD_ORDERS_TABLE_INDENT;
// These stay false so the column and relation collections are filled from the bound schema, which
// the lookups by column name below depend on.
descriptor.ForceEmptyColumns = false;
descriptor.ForceEmptyVisibleColumns = false;
descriptor.ForceEmptyRelations = false;

// The child table is read-only through the grid: cells can't be edited and rows can't be added or
// removed.
descriptor.AllowEdit    = false;
descriptor.AllowNew     = false;
descriptor.AllowRemove  = false;

// Static cells show values without an editor, and the record plus/minus cell is drawn as a push
// button.
descriptor.Appearance.AnyRecordFieldCell.CellType     = GridCellTypeName.Static;
descriptor.Appearance.RecordPlusMinusCell.CellType    = GridCellTypeName.PushButton;

// A solid right border on the nested row header marks where the indent ends and the data cells
// begin.
GridBorder border = new GridBorder(GridBorderStyle.Solid);
descriptor.Appearance.NestedTableRowHeaderCell.Borders.Right = border;

GridColumnDescriptor cd;
// These column styles match the ones SetupOrdersTable puts on the top-level table, so parent and
// child rows line up visually: buy/sell is centred in the theme text colour and the numeric and
// date columns are right-aligned.
cd = descriptor.Columns["v_Buy_Sell"];
cd.Appearance.AnyRecordFieldCell.TextColor            = _theme.RowText;
cd.Appearance.AnyRecordFieldCell.HorizontalAlignment  = GridHorizontalAlignment.Center;

GridTableCellStyleInfo styleInfo;
styleInfo = descriptor.Columns["v_Price"].Appearance.AnyRecordFieldCell;
styleInfo.HorizontalAlignment = GridHorizontalAlignment.Right;

descriptor.Columns[COLUMN_TICKS_DELTA].Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
descriptor.Columns["v_Size"].Appearance.AnyRecordFieldCell.HorizontalAlignment	          = GridHorizontalAlignment.Right;
descriptor.Columns[COLUMN_SIZE_FILLED].Appearance.AnyRecordFieldCell.HorizontalAlignment  = GridHorizontalAlignment.Right;
descriptor.Columns[COLUMN_SIZE_LEFT].Appearance.AnyRecordFieldCell.HorizontalAlignment    = GridHorizontalAlignment.Right;


descriptor.Columns[COLUMN_EXPIRY_DATE_TIME].Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
styleInfo = descriptor.Columns[COLUMN_AVERAGE_PRICE].Appearance.AnyRecordFieldCell;
styleInfo.HorizontalAlignment = GridHorizontalAlignment.Right;
descriptor.Columns[COLUMN_STOP_PRICE].Appearance.AnyRecordFieldCell.HorizontalAlignment		  = GridHorizontalAlignment.Right;

// The reset rebuilds the visible list from every column, so it must run before the removals below
// or it would undo them. Styles set above stay, because they live on the column descriptors and
// not in the visible list.
descriptor.ResetVisibleColumns();

descriptor.VisibleColumns.Remove("ClOrdID");
descriptor.VisibleColumns.Remove(COLUMN_REJECTION_REASON);
descriptor.VisibleColumns.Remove(COLUMN_TRADE_REPORT);

    if (history)
    {
      descriptor.VisibleColumns.Remove(COLUMN_EXPIRY_DATE_TIME);
      descriptor.VisibleColumns.Remove(COLUMN_ORDER_DATE);
      descriptor.Columns[COLUMN_LAST_UPDATE].Appearance.AnyRecordFieldCell.Format = DATE_FORMAT;
      SetColumnWidthsForOrders(grid, _defaultColumnWidths );
    }
    else
    {
      descriptor.VisibleColumns.Remove(COLUMN_AVERAGE_PRICE);
      descriptor.VisibleColumns.Remove(COLUMN_LAST_UPDATE);
      descriptor.Columns[COLUMN_ORDER_DATE].Appearance.AnyRecordFieldCell.Format = DATE_FORMAT;
      SetColumnWidthsForOrders(grid, _defaultColumnWidths );
    }

descriptor.Columns[COLUMN_CLIENT].Width = CHILD_ORDERS_COLUMN_WIDTH_CLIENT;
descriptor.VisibleColumns.Remove(INV_SYMBOL_COLUMN);
descriptor.VisibleColumns.Remove(INV_SYMBOL_SFX_COLUMN);
descriptor.VisibleColumns.Remove(INV_FILTER_SYMBOL_SFX_COLUMN);
descriptor.VisibleColumns.Remove(INV_STATUS_COLUMN);
descriptor.VisibleColumns.Remove(INV_SIZE_COLUMN);
descriptor.VisibleColumns.Remove(INV_SIZE_FILLED_COLUMN);
descriptor.VisibleColumns.Remove(INV_SIZE_LEFT_COLUMN);
descriptor.VisibleColumns.Remove(INV_PRICE_COLUMN);
descriptor.VisibleColumns.Remove(INV_AVERAGE_PRICE_COLUMN);
descriptor.VisibleColumns.Remove(INV_STOP_PRICE_COLUMN);
descriptor.VisibleColumns.Remove(INV_TICKS_CHANGED_COLUMN);
descriptor.VisibleColumns.Remove(INV_TICKS_DELTA_COLUMN);
descriptor.VisibleColumns.Remove(INV_SYMBOL_PRICE_COLUMN);
descriptor.VisibleColumns.Remove(INV_ICEBERG_PUBLIC_COLUMN);

// Newest rows come first, sorted on whichever date column this mode shows. For example, history =
// true sorts descending on COLUMN_LAST_UPDATE, and false sorts on COLUMN_ORDER_DATE.
SortColumnDescriptor sortColDescriptor = new SortColumnDescriptor(history ? COLUMN_LAST_UPDATE : COLUMN_ORDER_DATE, ListSortDirection.Descending);
descriptor.SortedColumns.Add(sortColDescriptor);

// With the caption hidden and column dragging turned off, the user can't reorder child columns
// here; their order is moved by commonGridGroupingControl_VisibleColumns_Changed instead.
descriptor.TopLevelGroupOptions.ShowCaption           = false;
descriptor.TableOptions.AllowDragColumns              = false;
descriptor.Appearance.ColumnHeaderCell.BackColor      = _theme.RowBack;
descriptor.Appearance.ColumnHeaderCell.Font.Bold      = false;

descriptor.Appearance.NestedTableRowHeaderCell.BackColor = BACK_COLOR;

// The relation is taken from the top-level descriptor. Each child column listed tracks the width
// of the parent column with the same name, so resizing a parent column resizes the matching child
// column too.
GridRelationDescriptor relationInfo;
relationInfo = grid.TableDescriptor.Relations["Orders_ChildOrders"];
relationInfo.ChildTableDescriptor.Columns[COLUMN_ACCOUNT].TrackWidthOfParentColumn = COLUMN_ACCOUNT;
relationInfo.ChildTableDescriptor.Columns["v_Order_ref"].TrackWidthOfParentColumn = "v_Order_ref";
relationInfo.ChildTableDescriptor.Columns[COLUMN_SYMBOL].TrackWidthOfParentColumn = COLUMN_SYMBOL;
relationInfo.ChildTableDescriptor.Columns["v_Buy_Sell"].TrackWidthOfParentColumn  = "v_Buy_Sell";
relationInfo.ChildTableDescriptor.Columns["v_Price"].TrackWidthOfParentColumn     = "v_Price";
relationInfo.ChildTableDescriptor.Columns[COLUMN_TICKS_DELTA].TrackWidthOfParentColumn= COLUMN_TICKS_DELTA;
relationInfo.ChildTableDescriptor.Columns["v_Size"].TrackWidthOfParentColumn      = "v_Size";
relationInfo.ChildTableDescriptor.Columns[COLUMN_SIZE_FILLED].TrackWidthOfParentColumn = COLUMN_SIZE_FILLED;
relationInfo.ChildTableDescriptor.Columns[COLUMN_SIZE_LEFT].TrackWidthOfParentColumn = COLUMN_SIZE_LEFT;
relationInfo.ChildTableDescriptor.Columns[COLUMN_EXPIRY_DATE_TIME].TrackWidthOfParentColumn = COLUMN_EXPIRY_DATE_TIME;
relationInfo.ChildTableDescriptor.Columns[COLUMN_AVERAGE_PRICE].TrackWidthOfParentColumn = COLUMN_AVERAGE_PRICE;
relationInfo.ChildTableDescriptor.Columns[COLUMN_STATUS].TrackWidthOfParentColumn = COLUMN_STATUS;
relationInfo.ChildTableDescriptor.Columns[COLUMN_ORDER_DATE].TrackWidthOfParentColumn = COLUMN_ORDER_DATE;
relationInfo.ChildTableDescriptor.Columns[COLUMN_LAST_UPDATE].TrackWidthOfParentColumn = COLUMN_LAST_UPDATE;
relationInfo.ChildTableDescriptor.Columns[COLUMN_TYPE].TrackWidthOfParentColumn     = COLUMN_TYPE;
relationInfo.ChildTableDescriptor.Columns[COLUMN_CHANNEL].TrackWidthOfParentColumn  = COLUMN_CHANNEL;
relationInfo.ChildTableDescriptor.Columns[COLUMN_STOP_PRICE].TrackWidthOfParentColumn  = COLUMN_STOP_PRICE;
relationInfo.ChildTableDescriptor.Columns[COLUMN_ORDER_ID].TrackWidthOfParentColumn  = COLUMN_ORDER_ID;
relationInfo.ChildTableDescriptor.Columns[COLUMN_CURRENCY].TrackWidthOfParentColumn  = COLUMN_CURRENCY;
relationInfo.ChildTableDescriptor.Columns[COLUMN_ACCOUNT_SITETYPE].TrackWidthOfParentColumn  = COLUMN_ACCOUNT_SITETYPE;
 }
//**************************************************************************
private void SetupOrdersTable(GridGroupingControl grid, bool history) 
  {
// Styles the top-level table the same way as SetupChildOrdersTable, without a row header. The
// differences are that the instrument expiry date is also right-aligned, and no sort or width
// tracking is set here.
grid.TableDescriptor.TableOptions.ShowRowHeader       = false;

GridColumnDescriptor cd;
cd = grid.TableDescriptor.Columns["v_Buy_Sell"];
cd.Appearance.AnyRecordFieldCell.TextColor            = _theme.RowText;
cd.Appearance.AnyRecordFieldCell.HorizontalAlignment  = GridHorizontalAlignment.Center;

GridTableCellStyleInfo styleInfo;
styleInfo = grid.TableDescriptor.Columns["v_Price"].Appearance.AnyRecordFieldCell;
styleInfo.HorizontalAlignment = GridHorizontalAlignment.Right;

grid.TableDescriptor.Columns[COLUMN_TICKS_DELTA].Appearance.AnyRecordFieldCell.HorizontalAlignment	= GridHorizontalAlignment.Right;
grid.TableDescriptor.Columns["v_Size"].Appearance.AnyRecordFieldCell.HorizontalAlignment	= GridHorizontalAlignment.Right;
grid.TableDescriptor.Columns[COLUMN_SIZE_FILLED].Appearance.AnyRecordFieldCell.HorizontalAlignment	= GridHorizontalAlignment.Right;
grid.TableDescriptor.Columns[COLUMN_SIZE_LEFT].Appearance.AnyRecordFieldCell.HorizontalAlignment	= GridHorizontalAlignment.Right;
grid.TableDescriptor.Columns[COLUMN_EXPIRY_DATE_TIME].Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
grid.TableDescriptor.Columns[COLUMN_INSTRUMENT_EXPIRE_DATE].Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;

styleInfo = grid.TableDescriptor.Columns[COLUMN_AVERAGE_PRICE].Appearance.AnyRecordFieldCell;
styleInfo.HorizontalAlignment = GridHorizontalAlignment.Right;
grid.TableDescriptor.Columns[COLUMN_STOP_PRICE].Appearance.AnyRecordFieldCell.HorizontalAlignment	= GridHorizontalAlignment.Right;

// As in the child setup, the reset comes after the styling and before any removal, so every
// removal below acts on the full column set.
grid.TableDescriptor.ResetVisibleColumns();


grid.TableDescriptor.VisibleColumns.Remove("ClOrdID");
grid.TableDescriptor.VisibleColumns.Remove(COLUMN_REJECTION_REASON);
grid.TableDescriptor.VisibleColumns.Remove(COLUMN_TRADE_REPORT);

    // The same split as the child table: history shows last update and hides expiry and order
    // date, and live shows order date and hides average price and last update.
    if (history)
    {
      grid.TableDescriptor.VisibleColumns.Remove(COLUMN_EXPIRY_DATE_TIME);
      grid.TableDescriptor.VisibleColumns.Remove(COLUMN_ORDER_DATE);
      grid.TableDescriptor.Columns[COLUMN_LAST_UPDATE].Appearance.AnyRecordFieldCell.Format = DATE_FORMAT;
      SetColumnWidthsForOrders(grid, _defaultColumnWidths );
    }
    else
    {
      grid.TableDescriptor.VisibleColumns.Remove(COLUMN_AVERAGE_PRICE);
      grid.TableDescriptor.VisibleColumns.Remove(COLUMN_LAST_UPDATE);
      grid.TableDescriptor.Columns[COLUMN_ORDER_DATE].Appearance.AnyRecordFieldCell.Format = DATE_FORMAT;
      SetColumnWidthsForOrders(grid, _defaultColumnWidths );
    }

// The INV_ columns are hidden whatever the mode.
grid.TableDescriptor.VisibleColumns.Remove(INV_SYMBOL_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_SYMBOL_SFX_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_FILTER_SYMBOL_SFX_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_STATUS_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_SIZE_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_SIZE_FILLED_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_SIZE_LEFT_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_PRICE_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_AVERAGE_PRICE_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_STOP_PRICE_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_TICKS_CHANGED_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_TICKS_DELTA_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_SYMBOL_PRICE_COLUMN);
grid.TableDescriptor.VisibleColumns.Remove(INV_ICEBERG_PUBLIC_COLUMN);
  }    
//**************************************************************************
    void grid_TableControlCellMouseHoverEnter(object sender, GridTableControlCellMouseEventArgs e)
    {
    // The row and column under the pointer and the table control that raised the hover go to
    // InitTooltip, which builds the tip for that cell.
    InitTooltip(e.TableControl, e.Inner.RowIndex, e.Inner.ColIndex);
    }
//**************************************************************************
private void OptimizeGridFullOptimization(GridGroupingControl grid)
   {
// Full profile: no max-width calculation, counting limited to filtered records, and all engine
// optimizations on. Predefined drawing defaults are used, cell text is trimmed with an ellipsis,
// and the grid is not bound to the currency manager.
grid.TableDescriptor.AllowCalculateMaxColumnWidth = false;
grid.CounterLogic = EngineCounters.FilteredRecords;

grid.AllowedOptimizations = EngineOptimizations.All;

grid.TableOptions.ColumnsMaxLengthStrategy = GridColumnsMaxLengthStrategy.DefaultStringLength;
grid.UseDefaultsForFasterDrawing = true;  // here is one of the magic options! It forcing the grid to apply predefined properties, faster than to get them from the grid each time.

grid.Appearance.AnyRecordFieldCell.Trimming = StringTrimming.EllipsisCharacter;   


grid.BindToCurrencyManager = false;
// The list-change settings below set the display update frequency to 100, make inserts, removals
// and sort moves scroll with an immediate update, and avoid a full invalidation on every list
// change.
grid.UpdateDisplayFrequency = 100;
grid.InsertRemoveBehavior = GridListChangedInsertRemoveBehavior.ScrollWithImmediateUpdate;
grid.SortPositionChangedBehavior = GridListChangedInsertRemoveBehavior.ScrollWithImmediateUpdate;
grid.InvalidateAllWhenListChanged = false;

     // Threading is turned on only on machines with more than one processor, and it is never
     // touched for summaryGridGroupingControl. For example, ProcessorCount = 1 gives
     // AllowThreading = false.
     if (grid != summaryGridGroupingControl)
    {
    grid.Table.AllowThreading = (Environment.ProcessorCount > 1);
    }
   }
//**************************************************************************
private void OptimizeGridNoOptimization(GridGroupingControl grid)
   {
// This profile is the reverse of the full one. Max widths are calculated, all counters are kept,
// no engine optimizations are allowed, drawing defaults are off, the update frequency is 1, and
// every insert, removal or list change invalidates the whole grid. Threading is left as it is.
grid.TableDescriptor.AllowCalculateMaxColumnWidth = true;
grid.CounterLogic = EngineCounters.All;
grid.AllowedOptimizations = EngineOptimizations.None;
grid.TableOptions.ColumnsMaxLengthStrategy = GridColumnsMaxLengthStrategy.DefaultStringLength;              

grid.UseDefaultsForFasterDrawing = false;  // here is one of the magic options! It forcing the grid to apply predefined properties, faster than to get them from the grid each time.

grid.Appearance.AnyRecordFieldCell.Trimming = StringTrimming.EllipsisCharacter;   


grid.BindToCurrencyManager = false;
grid.UpdateDisplayFrequency = 1;
grid.InsertRemoveBehavior = GridListChangedInsertRemoveBehavior.InvalidateAll;
grid.InvalidateAllWhenListChanged = true;
   }
//**************************************************************************
private void OptimizeGridStableOptimization(GridGroupingControl grid)
   {
// Stable profile: the same as the full profile except that inserts, removals and sort moves
// invalidate the whole grid instead of scrolling with an immediate update.
grid.TableDescriptor.AllowCalculateMaxColumnWidth = false;
grid.CounterLogic = EngineCounters.FilteredRecords;

grid.AllowedOptimizations = EngineOptimizations.All;
grid.TableOptions.ColumnsMaxLengthStrategy = GridColumnsMaxLengthStrategy.DefaultStringLength;
grid.UseDefaultsForFasterDrawing = true;  // here is one of the magic options! It forcing the grid to apply predefined properties, faster than to get them from the grid each time.


grid.Appearance.AnyRecordFieldCell.Trimming = StringTrimming.EllipsisCharacter;   


grid.BindToCurrencyManager = false;
grid.UpdateDisplayFrequency = 100;
grid.InsertRemoveBehavior = GridListChangedInsertRemoveBehavior.InvalidateAll;
grid.SortPositionChangedBehavior = GridListChangedInsertRemoveBehavior.InvalidateAll;
grid.InvalidateAllWhenListChanged = false;

     if (grid != summaryGridGroupingControl)
    {
    grid.Table.AllowThreading = (Environment.ProcessorCount > 1);
    }
   }
//**************************************************************************
private void OptimizeGridTestOptimization(GridGroupingControl grid)
   {
// Test profile: the same engine settings as the full profile, but with update frequency 0, plain
// Invalidate for inserts, removals and sort moves, and no change to threading.
grid.TableDescriptor.AllowCalculateMaxColumnWidth = false;
grid.CounterLogic = EngineCounters.FilteredRecords;
grid.AllowedOptimizations = EngineOptimizations.All;
grid.TableOptions.ColumnsMaxLengthStrategy = GridColumnsMaxLengthStrategy.DefaultStringLength;
grid.UseDefaultsForFasterDrawing = true;  // here is one of the magic options! It forcing the grid to apply predefined properties, faster than to get them from the grid each time.
grid.Appearance.AnyRecordFieldCell.Trimming = StringTrimming.EllipsisCharacter;   


grid.BindToCurrencyManager = false;
grid.UpdateDisplayFrequency = 0;
grid.InsertRemoveBehavior = GridListChangedInsertRemoveBehavior.Invalidate;
grid.SortPositionChangedBehavior = GridListChangedInsertRemoveBehavior.Invalidate;
grid.InvalidateAllWhenListChanged = false;
   }
//**************************************************************************
private void OptimizeGrid(GridGroupingControl grid)
   {
// Every grid that goes through OptimizeGrid gets the test profile; changing this call switches all
// of them to another profile at once.
OptimizeGridTestOptimization(grid);
   }
//**************************************************************************
    void commonGridGroupingControl_TableModel_ClipboardCopy(object sender, GridCutPasteEventArgs e)
    {
// The sender is the grid's table model, and its owning grouping control is passed to CopyRecords.
// Setting Handled keeps the grid's own copy from running as well.
CopyRecords((sender as GridTableModel).GroupingControl);
e.Handled = true;
    }
//**************************************************************************
void commonGridGroupingControl_MouseDown(object sender, MouseEventArgs e)
   {
// Only the right button opens the menu, at the click point; e.X and e.Y are already relative to
// the grid, which is the control the menu is shown against.
var grid = (GridGroupingControl)sender;
if (e.Button == MouseButtons.Right)
contextMenuStrip.Show(grid, new Point(e.X, e.Y));
   }
//**************************************************************************
private bool DoNotChangeSelection(GridGroupingControl grid)
   {
// Returns true only when the right mouse button is down and the pointer is over a record field
// cell, normal or alternate, whose record is already selected. In every other case, including a
// point that maps to no cell, it returns false.
if (MouseButtons == MouseButtons.Right)
   {
int row, col;

// Control.MousePosition is in screen coordinates, so it is converted to client coordinates before
// it is mapped to a row and column.
Point pt = grid.PointToClient(Control.MousePosition);
if (grid.TableControl.PointToRowCol(pt, out row, out col))
   {
   GridTableCellStyleInfo style = grid.TableControl.Model[row, col];
   return
   (
    (style.TableCellIdentity.TableCellType == GridTableCellType.RecordFieldCell ||
     style.TableCellIdentity.TableCellType == GridTableCellType.AlternateRecordFieldCell) &&
    (style.TableCellIdentity.DisplayElement.ParentRecord != null) &&
    (style.TableCellIdentity.DisplayElement.ParentRecord.IsSelected())
  ); 
   }
   }
return false;
   }
//**************************************************************************
   void commonGridGroupingControl_SelectedRecordsChanging(object sender, SelectedRecordsChangedEventArgs e)
   {
// we hadn't make current the cell under right click
    e.Cancel = DoNotChangeSelection((GridGroupingControl)sender);
   }
//**************************************************************************
    private void commonGridGroupingControl_GroupedColumns_Changed( object sender, ListPropertyChangedEventArgs e)
    {
       // Only the Before actions are handled, so the loop sees the grouped columns as they stand
       // before the pending insert or removal is applied.
       if ((e.Action == ListPropertyChangedType.BeforeInsert) || (e.Action == ListPropertyChangedType.BeforeRemove))
       {
           var groupedCols = (SortColumnDescriptorCollection)sender;
          // The grid is found from the changed item's table descriptor through its engine, because
          // the sender is only the collection.
          var grid = ((GridTableDescriptor)((SortColumnDescriptor)e.Item).TableDescriptor).Engine.GroupingControl;
          var groupCount = groupedCols.Count;
          // Only the first grouped column keeps a group sort, set by UpdateGroupSorting; every
          // later one has its comparer cleared. For example, with groups A, B and C, A is sorted
          // and B and C are not.
          for (int i = 0; i < groupCount; i++)
          {
              SortColumnDescriptor cd = groupedCols[i];
              if (i == 0) //only the first column should be sorted. All other will by unsorted.
              {
                  UpdateGroupSorting(grid, cd);
                  CALRIRIX.Business.TradeBook.TradeBook.WriteDebugLine("Sorted Group: " + cd.Name + "  " + e.Action.ToString());
              }
              else 
                  {
                   cd.GroupSortOrderComparer = null;
                   CALRIRIX.Business.TradeBook.TradeBook.WriteDebugLine("NOT Sorted Group: " + cd.Name + "  " + e.Action.ToString());
                  }
          }
       }
    }
//**************************************************************************
private void commonGridGroupingControl_VisibleColumns_Changed(object sender, ListPropertyChangedEventArgs e)
{
       // After a visible column is inserted, which is how a move arrives, the matching column in
       // the trades, child trades and child orders tables is moved to the same place. For the two
       // trade tables, COLUMN_ACCOUNT maps to TRADE_COLUMN_ACCOUNT and COLUMN_SYMBOL maps to
       // TRADE_COLUMN_HEDGE_ID; order ref, buy/sell, price and size map to the same names, and any
       // other column is not mirrored there.
       if (e.Action == ListPropertyChangedType.AfterInsert)
       {
          var visibleCols = (GridVisibleColumnDescriptorCollection)sender;
          var grid = visibleCols.TableDescriptor.Engine.GroupingControl;
          var visibleDescriptor = (GridVisibleColumnDescriptor)e.Item;

         // Simply move one column with a specific offset. 
         // The matching column in the child tables will be moved to the new position.

        GridTableDescriptor descriptor = grid.GetTableDescriptor(TRADES_TABLE_NAME);
        GridColumnDescriptor columnDescriptor = null;
        if (visibleDescriptor.Name == COLUMN_ACCOUNT)
          columnDescriptor = descriptor.Columns[TRADE_COLUMN_ACCOUNT];
        else if (visibleDescriptor.Name == "v_Order_ref")
          columnDescriptor = descriptor.Columns["v_Order_ref"];
        else if (visibleDescriptor.Name == COLUMN_SYMBOL)
          columnDescriptor = descriptor.Columns[TRADE_COLUMN_HEDGE_ID];
        else if (visibleDescriptor.Name == "v_Buy_Sell")
          columnDescriptor = descriptor.Columns["v_Buy_Sell"];
        else if (visibleDescriptor.Name == "v_Price")
          columnDescriptor = descriptor.Columns["v_Price"];
        else if (visibleDescriptor.Name == "v_Size")
          columnDescriptor = descriptor.Columns["v_Size"];

        if (columnDescriptor != null)
        {
        // The move is skipped if the trade column is not visible (oldIndex is -1) or if the target
        // falls outside the list. For example, e.Index = 3 moves the column to 2, while e.Index =
        // 0 gives -1, so nothing moves.
        int oldIndex = descriptor.VisibleColumns.IndexOf(columnDescriptor.Name);
        int newIndex = e.Index - 1; // extra column is for the record expander
        if ((oldIndex >= 0) && (newIndex >= 0) && (newIndex < descriptor.VisibleColumns.Count))
          descriptor.VisibleColumns.Move(oldIndex, newIndex);
        }

        // The child trades table gets the same mapping and the same offset of one as the trades
        // table.
        descriptor = grid.GetTableDescriptor(CHILD_TRADES_TABLE_NAME);
        columnDescriptor = null;
        if (visibleDescriptor.Name == COLUMN_ACCOUNT)
          columnDescriptor = descriptor.Columns[TRADE_COLUMN_ACCOUNT];
        else if (visibleDescriptor.Name == "v_Order_ref")
          columnDescriptor = descriptor.Columns["v_Order_ref"];
        else if (visibleDescriptor.Name == COLUMN_SYMBOL)
          columnDescriptor = descriptor.Columns[TRADE_COLUMN_HEDGE_ID];
        else if (visibleDescriptor.Name == "v_Buy_Sell")
          columnDescriptor = descriptor.Columns["v_Buy_Sell"];
        else if (visibleDescriptor.Name == "v_Price")
          columnDescriptor = descriptor.Columns["v_Price"];
        else if (visibleDescriptor.Name == "v_Size")
          columnDescriptor = descriptor.Columns["v_Size"];

        if (columnDescriptor != null)
        {
        int oldIndex = descriptor.VisibleColumns.IndexOf(columnDescriptor.Name);
        int newIndex = e.Index - 1; // extra column is for the record expander
        if ((oldIndex >= 0) && (newIndex >= 0) && (newIndex < descriptor.VisibleColumns.Count))
          descriptor.VisibleColumns.Move(oldIndex, newIndex);
        }


        // The child orders table uses the same column names as the source, so the column is looked
        // up directly and placed at e.Index with no offset. For example, e.Index = 3 moves it to
        // 3.
        descriptor = grid.GetTableDescriptor(CHILD_ORDERS_TABLE_NAME);
        columnDescriptor = descriptor.Columns[visibleDescriptor.Name];
        if (columnDescriptor != null)
        {
        int oldIndex = descriptor.VisibleColumns.IndexOf(columnDescriptor.Name);
        int newIndex = e.Index; 
        if ((oldIndex >= 0) && (newIndex >= 0) && (newIndex < descriptor.VisibleColumns.Count))
          descriptor.VisibleColumns.Move(oldIndex, newIndex);
        }
       }
    }
//**************************************************************************
    private void commonGridGroupingControl_Trades_TableModel_QueryColWidth(object sender, GridRowColSizeEventArgs e)
    {
       // Sets the widths of two trade columns from the parent grid's top-level columns. The +1
       // moves each relative column index into the same index space as e.Index, and any other
       // column keeps its default width.
       var gridTableModel = (GridTableModel)sender;

       if (e.Index == (gridTableModel.Table.TableDescriptor.Columns[TRADE_COLUMN_DATE].GetRelativeColumnIndex() + 1))
           {
           // The widths come from the top-level descriptor of the grid that owns the parent table
           // of this trades table.
           GridTableDescriptor tableDescriptor = gridTableModel.Table.RelationParentTable.TableModel.GroupingControl.TableDescriptor;
           // The trade date column spans size filled plus size left, but only when both are
           // visible. For example, widths of 60 and 50 give 110; if either one is hidden, the
           // event is not handled.
           if (tableDescriptor.VisibleColumns.Contains(COLUMN_SIZE_FILLED) && tableDescriptor.VisibleColumns.Contains(COLUMN_SIZE_LEFT))
           {
           e.Size = tableDescriptor.Columns[COLUMN_SIZE_FILLED].Width + tableDescriptor.Columns[COLUMN_SIZE_LEFT].Width;
           e.Handled = true;
           }
           }

       else if (e.Index == (gridTableModel.Table.TableDescriptor.Columns["v_Size"].GetRelativeColumnIndex() + 1))
           {
           // TradeControl Heatmap values
           GridTableDescriptor tableDescriptor = gridTableModel.Table.RelationParentTable.TableModel.GroupingControl.TableDescriptor;
           // With the heatmap on, the trade size column spans ticks delta plus size (for example,
           // 40 + 70 = 110). Otherwise it matches size alone, and only while that column is
           // visible.
           if (_parentForm.ShowHeatmap)
               {
               if (tableDescriptor.VisibleColumns.Contains(COLUMN_TICKS_DELTA) && tableDescriptor.VisibleColumns.Contains("v_Size"))
               {
               e.Size = tableDescriptor.Columns[COLUMN_TICKS_DELTA].Width + tableDescriptor.Columns["v_Size"].Width;
               e.Handled = true;
               }
               }
           else
               {
               if (tableDescriptor.VisibleColumns.Contains("v_Size"))
               {
               e.Size = tableDescriptor.Columns["v_Size"].Width;
               e.Handled = true;
               }
               }
           
           }                     

    }
//**************************************************************************
}
}
