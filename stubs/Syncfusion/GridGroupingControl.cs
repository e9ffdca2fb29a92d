// Stand-in for the Syncfusion GridGroupingControl: a WinForms grid bound to a list or DataView whose records
// are filtered, sorted and grouped by the table descriptor, with nested tables for the DataView's relations.
// It paints the visible rows, raising QueryCellStyleInfo for each painted cell, and raises the selection,
// expand/collapse, mouse and list-change events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridTableCellStyleInfoIdentity
    {
        public GridTableCellType TableCellType { get; internal set; }
        public GridColumnDescriptor Column { get; internal set; }
        public int RowIndex { get; internal set; }
        public int ColIndex { get; internal set; }
        public Element DisplayElement { get; internal set; }
        public GridTable Table { get; internal set; }
        /// <summary>The grouped column of a group caption's group.</summary>
        public SortColumnDescriptor GroupedColumn { get; internal set; }
        public GridSummaryColumnDescriptor SummaryColumn { get; internal set; }
    }

    public class GridTableCellStyleInfo : GridStyleInfo
    {
        public GridTableCellStyleInfoIdentity TableCellIdentity { get; internal set; }
        public GridTableCellStyleInfoIdentity CellIdentity => TableCellIdentity;
        public GridTableCellStyleInfoIdentity Identity => TableCellIdentity;
    }

    public class GridTableCellStyleInfoEventArgs : EventArgs
    {
        internal GridTableCellStyleInfoEventArgs(GridTableCellStyleInfo style) { Style = style; }
        public GridTableCellStyleInfo Style { get; }
        public GridTableCellStyleInfoIdentity TableCellIdentity => Style.TableCellIdentity;
        public bool Handled { get; set; }
    }

    public class GridCellEventInfo
    {
        internal GridCellEventInfo(int row, int col) { RowIndex = row; ColIndex = col; }
        public int RowIndex { get; }
        public int ColIndex { get; }
        /// <summary>Set by a TableControlCellClick handler to keep a header click from sorting.</summary>
        public bool Cancel { get; set; }
    }

    public class GridTableControlEventArgs : EventArgs
    {
        internal GridTableControlEventArgs(GridTableControl tableControl) { TableControl = tableControl; }
        public GridTableControl TableControl { get; }
    }

    public class GridTableControlCellClickEventArgs : GridTableControlEventArgs
    {
        internal GridTableControlCellClickEventArgs(GridTableControl tableControl, GridCellEventInfo inner) : base(tableControl) { Inner = inner; }
        public GridCellEventInfo Inner { get; }
    }

    public class GridTableControlCellMouseEventArgs : GridTableControlCellClickEventArgs
    {
        internal GridTableControlCellMouseEventArgs(GridTableControl tableControl, GridCellEventInfo inner) : base(tableControl, inner) { }
    }

    public class GridTableControlMouseEventArgs : GridTableControlEventArgs
    {
        internal GridTableControlMouseEventArgs(GridTableControl tableControl, MouseEventArgs inner) : base(tableControl) { Inner = inner; }
        public MouseEventArgs Inner { get; }
    }

    public class GridTableControlCancelEventArgs : GridTableControlEventArgs
    {
        internal GridTableControlCancelEventArgs(GridTableControl tableControl) : base(tableControl) { }
        public CancelEventArgs Inner { get; } = new CancelEventArgs();
    }

    public class GridDrawCellEventArgs : EventArgs
    {
        internal GridDrawCellEventArgs(Graphics graphics, Rectangle bounds, GridStyleInfo style) { Graphics = graphics; Bounds = bounds; Style = style; }
        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public GridStyleInfo Style { get; }
        public bool Cancel { get; set; }
    }

    public class GridTableControlDrawCellEventArgs : GridTableControlEventArgs
    {
        internal GridTableControlDrawCellEventArgs(GridTableControl tableControl, GridDrawCellEventArgs inner) : base(tableControl) { Inner = inner; }
        public GridDrawCellEventArgs Inner { get; }
    }

    public class GridTableQueryCoveredRangeEventArgs : EventArgs
    {
        internal GridTableQueryCoveredRangeEventArgs(GridTable table, int row, int col) { Table = table; RowIndex = row; ColIndex = col; }
        public GridTable Table { get; }
        public int RowIndex { get; }
        public int ColIndex { get; }
        public GridRangeInfo Range { get; set; }
        public bool Handled { get; set; }
    }

    public class GridQueryCustomSummaryEventArgs : EventArgs
    {
        internal GridQueryCustomSummaryEventArgs(SummaryDescriptor sd) { SummaryDescriptor = sd; }
        public SummaryDescriptor SummaryDescriptor { get; }
        public GridSummaryColumnDescriptor SummaryColumn => SummaryDescriptor as GridSummaryColumnDescriptor;
        public bool Handled { get; set; }
    }

    public class GridCutPasteEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class GridRowColSizeEventArgs : EventArgs
    {
        internal GridRowColSizeEventArgs(int index, int size) { Index = index; Size = size; }
        public int Index { get; }
        public int Size { get; set; }
        public bool Handled { get; set; }
    }

    public class GridActivateToolTipEventArgs : CancelEventArgs
    {
        internal GridActivateToolTipEventArgs(int row, int col) { RowIndex = row; ColIndex = col; }
        public int RowIndex { get; }
        public int ColIndex { get; }
    }

    public class GridPrepareViewStyleInfoEventArgs : EventArgs
    {
        public GridStyleInfo Style { get; set; }
    }

    public delegate void GridTableCellStyleInfoEventHandler(object sender, GridTableCellStyleInfoEventArgs e);
    public delegate void GridTableControlEventHandler(object sender, GridTableControlEventArgs e);
    public delegate void GridTableControlCellClickEventHandler(object sender, GridTableControlCellClickEventArgs e);
    public delegate void GridTableControlCellMouseEventHandler(object sender, GridTableControlCellMouseEventArgs e);
    public delegate void GridTableControlMouseEventHandler(object sender, GridTableControlMouseEventArgs e);
    public delegate void GridTableControlCancelEventHandler(object sender, GridTableControlCancelEventArgs e);
    public delegate void GridTableControlDrawCellEventHandler(object sender, GridTableControlDrawCellEventArgs e);
    public delegate void GridTableQueryCoveredRangeEventHandler(object sender, GridTableQueryCoveredRangeEventArgs e);
    public delegate void GridQueryCustomSummaryEventHandler(object sender, GridQueryCustomSummaryEventArgs e);
    public delegate void GridCutPasteEventHandler(object sender, GridCutPasteEventArgs e);
    public delegate void GridRowColSizeEventHandler(object sender, GridRowColSizeEventArgs e);
    public delegate void GridActivateToolTipEventHandler(object sender, GridActivateToolTipEventArgs e);
    public delegate void GridPrepareViewStyleInfoEventHandler(object sender, GridPrepareViewStyleInfoEventArgs e);

    /// <summary>The area where columns are dropped to group by them.</summary>
    public class GridGroupDropArea : Control
    {
        public event GridPrepareViewStyleInfoEventHandler PrepareViewStyleInfo;
    }

    public class GridRecordNavigationBar
    {
        public string Label { get; set; }
        public Font Font { get; set; }
    }

    public class GridCurrentCell
    {
        public int RowIndex { get; internal set; } = -1;
    }

    /// <summary>The model of one table descriptor's cells.</summary>
    public class GridTableModel : GridModel
    {
        internal GridTableModel(GridGroupingControl grid, GridTable table) { GroupingControl = grid; Table = table; }
        public event GridCutPasteEventHandler ClipboardCopy;
        public event GridRowColSizeEventHandler QueryColWidth;
        public GridGroupingControl GroupingControl { get; }
        public GridTable Table { get; }
        public GridTableCellStyleInfo this[int rowIndex, int colIndex] => GroupingControl.GetCellStyle(rowIndex, colIndex);
        internal void RaiseClipboardCopy() => ClipboardCopy?.Invoke(this, new GridCutPasteEventArgs());

        internal int ColWidth(int colIndex, int width)
        {
            var e = new GridRowColSizeEventArgs(colIndex, width);
            QueryColWidth?.Invoke(this, e);
            return e.Handled ? e.Size : width;
        }
    }

    public class GridGroupingControl : UserControl, ISupportInitialize
    {
        internal struct Cell
        {
            public int Col, X, Width;
            public GridTableCellType Type;
            public GridColumnDescriptor Column;
            public GridSummaryColumnDescriptor Summary;
        }

        private readonly Dictionary<GridTableDescriptor, GridTable> _tables = new Dictionary<GridTableDescriptor, GridTable>();
        private readonly Dictionary<string, Group> _groups = new Dictionary<string, Group>();
        private readonly HashSet<DataTable> _watched = new HashSet<DataTable>();
        private HashSet<Element> _used = new HashSet<Element>();
        private object _dataSource;
        private IBindingList _list;
        private int _updateCount;

        public GridGroupingControl()
        {
            Engine = GridEngineFactory.Factory.CreateEngine();
            Engine.GroupingControl = this;
            TableDescriptor = new GridTableDescriptor { Engine = Engine, Name = string.Empty };
            Table = AddTable(TableDescriptor, null);
            TableControl = Engine.CreateTableControl(TableModel);
            TableControl.Dock = DockStyle.Fill;
            Controls.Add(TableControl);
            Rebuild();
        }

        public event GridTableCellStyleInfoEventHandler QueryCellStyleInfo;
        public event GridQueryCustomSummaryEventHandler QueryCustomSummary;
        public event GridTableQueryCoveredRangeEventHandler QueryCoveredRange;
        public event GridTableControlCancelEventHandler TableControlCurrentCellDeactivating;
        public event GridTableControlEventHandler TableControlCurrentCellActivated;
        public event GridTableControlMouseEventHandler TableControlMouseDown;
        public event GridTableControlCellClickEventHandler TableControlCellClick;
        public event GridTableControlCellClickEventHandler TableControlCellDoubleClick;
        public event GridTableControlCellMouseEventHandler TableControlCellMouseHoverEnter;
        public event GridTableControlCellMouseEventHandler TableControlCellMouseHover;
        public event GridTableControlCellMouseEventHandler TableControlCellMouseHoverLeave;
        public event GridTableControlDrawCellEventHandler TableControlCellDrawn;
        public event RecordEventHandler RecordExpanding;
        public event RecordEventHandler RecordExpanded;
        public event RecordEventHandler RecordCollapsing;
        public event RecordChangedEventHandler SourceListRecordChanged;
        public event SelectedRecordsChangedEventHandler SelectedRecordsChanging;
        public event SelectedRecordsChangedEventHandler SelectedRecordsChanged;

        internal GridEngine Engine { get; }
        public GridAppearance Appearance { get; } = new GridAppearance();
        public GridTableDescriptor TableDescriptor { get; }
        public GridTableOptions TableOptions => TableDescriptor.TableOptions;
        public GridTopLevelGroupOptions TopLevelGroupOptions => TableDescriptor.TopLevelGroupOptions;
        public GridChildGroupOptions ChildGroupOptions { get; } = new GridChildGroupOptions();
        public GridNestedTableGroupOptions NestedTableGroupOptions { get; } = new GridNestedTableGroupOptions();
        public GridTable Table { get; }
        public GridTableModel TableModel => Table.TableModel;
        public GridTableControl TableControl { get; }
        public Panel GroupDropPanel { get; } = new Panel { Height = 30 };
        public bool ShowGroupDropArea
        {
            get { return Controls.Contains(GroupDropPanel); }
            set { GroupDropPanel.Dock = DockStyle.Top; if (value) Controls.Add(GroupDropPanel); else Controls.Remove(GroupDropPanel); }
        }
        public GridRecordNavigationBar RecordNavigationBar { get; } = new GridRecordNavigationBar();
        /// <summary>
        /// This stub only stores AllowRowResize, so rows can never be resized with the mouse,
        /// whereas Syncfusion lets the user drag row borders to resize when it is true.
        /// </summary>
        public bool AllowRowResize { get; set; }
        public bool AutoPopulateRelations { get; set; }
        /// <summary>
        /// This stub only stores BindToCurrencyManager, so the current record is not kept in step
        /// with the CurrencyManager's Position, which Syncfusion does when it is true.
        /// </summary>
        public bool BindToCurrencyManager { get; set; }
        public bool ShowNestedPropertiesFields { get; set; }
        public ShowRelationFields ShowRelationFields { get; set; }
        public bool CacheRecordValues { get; set; }
        /// <summary>
        /// In this stub ShowNavigationBar and ShowNavigationBarToolTips are only stored, so no
        /// record navigation bar is drawn, whereas Syncfusion shows the bar at the bottom of the
        /// grid when ShowNavigationBar is true.
        /// </summary>
        public bool ShowNavigationBar { get; set; }
        public bool ShowNavigationBarToolTips { get; set; }
        /// <summary>
        /// This stub only stores ThemesEnabled and GridVisualStyles, and painting ignores both,
        /// whereas Syncfusion changes the look of headers and cells according to them.
        /// </summary>
        public bool ThemesEnabled { get; set; }
        public GridVisualStyles GridVisualStyles { get; set; }
        public int BlinkTime { get; set; }
        public EngineCounters CounterLogic { get; set; }
        public EngineOptimizations AllowedOptimizations { get; set; }
        public bool UseDefaultsForFasterDrawing { get; set; }
        public int UpdateDisplayFrequency { get; set; }
        public GridListChangedInsertRemoveBehavior InsertRemoveBehavior { get; set; }
        public GridListChangedInsertRemoveBehavior SortPositionChangedBehavior { get; set; }
        public bool InvalidateAllWhenListChanged { get; set; }
        public string VersionInfo { get; set; }
        /// <summary>
        /// This property hides UserControl.BorderStyle and is only stored, so setting it draws no
        /// border around the control in this stub, whereas Syncfusion draws the chosen border.
        /// </summary>
        public BorderStyle BorderStyle { get; set; }

        public CurrencyManager CurrencyManager => (CurrencyManager)BindingContext[_dataSource];

        /// <summary>A list, a DataTable or a DataView; a DataView's relations become nested tables.</summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                if (_list != null) _list.ListChanged -= OnListChanged;
                _dataSource = value;
                _list = value is IListSource source ? source.GetList() as IBindingList : value as IBindingList;
                if (_list != null) _list.ListChanged += OnListChanged;
                Table.Properties = _list is ITypedList typed ? typed.GetItemProperties(null)
                    : _list?.Count > 0 ? TypeDescriptor.GetProperties(_list[0])
                    : _list?.GetType().GetGenericArguments().FirstOrDefault() is Type itemType ? TypeDescriptor.GetProperties(itemType) : null;
                Describe(Table, (_list as DataView)?.Table);
                Rebuild();
            }
        }

        public GridTableDescriptor GetTableDescriptor(string name) =>
            _tables.Keys.FirstOrDefault(d => d.Name == name) ?? _tables.Keys.SelectMany(d => d.Relations).FirstOrDefault(r => r.Name == name)?.ChildTableDescriptor;

        public GridTableModel GetTableModel(string name) => _tables[GetTableDescriptor(name)].TableModel;

        /// <summary>Nested tables are shown in the one table control.</summary>
        public GridTableControl GetTableControl(string name) => TableControl;

        public void BeginUpdate() => _updateCount++;

        public void EndUpdate(bool invalidate)
        {
            if (_updateCount > 0) _updateCount--;
            if (_updateCount == 0) { Rebuild(); if (invalidate) TableControl.Invalidate(); }
        }

        public override void Refresh()
        {
            base.Refresh();
            TableControl.Refresh();
        }

        public void BeginInit() { }
        public void EndInit() { }

        private GridTable AddTable(GridTableDescriptor descriptor, Table parent)
        {
            var table = new GridTable(this, descriptor, parent);
            table.TableModel = new GridTableModel(this, table);
            var header = Engine.CreateColumnHeaderRow(Engine.CreateColumnHeaderSection(null));
            header.ParentTable = header.ParentElement.ParentTable = table;
            table.HeaderRow = header;
            return _tables[descriptor] = table;
        }

        /// <summary>Fills an empty descriptor's columns from the table's fields and adds a nested table per relation.</summary>
        private void Describe(Table table, DataTable data)
        {
            var td = table.TableDescriptor;
            if (td.Columns.Count == 0 && table.Properties != null)
            {
                foreach (PropertyDescriptor p in table.Properties)
                    if (data == null || !data.ChildRelations.Contains(p.Name))
                        td.Columns.Add(new GridColumnDescriptor { Name = p.Name, MappingName = p.Name, DataColumn = data?.Columns[p.Name] });
                if (td.VisibleColumns.Count == 0) td.ResetVisibleColumns();
            }
            if (data == null) return;
            foreach (DataRelation relation in data.ChildRelations)
            {
                if (td.Relations[relation.RelationName] == null)
                {
                    var descriptor = new GridTableDescriptor { Name = relation.ChildTable.TableName, Engine = Engine, ParentTableDescriptor = td };
                    td.Relations.Add(new GridRelationDescriptor(relation.RelationName, descriptor));
                    AddTable(descriptor, table).Properties = ((ITypedList)relation.ChildTable.DefaultView).GetItemProperties(null);
                }
                if (_watched.Add(relation.ChildTable))
                {
                    relation.ChildTable.RowChanged += OnChildRowChanged;
                    relation.ChildTable.RowDeleted += OnChildRowChanged;
                }
                Describe(_tables[td.Relations[relation.RelationName].ChildTableDescriptor], relation.ChildTable);
            }
        }

        /// <summary>A nested table's row changed: rebuild, on the control's thread.</summary>
        private void OnChildRowChanged(object sender, EventArgs e)
        {
            if (InvokeRequired) BeginInvoke(new Action(Rebuild));
            else Rebuild();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_list != null) _list.ListChanged -= OnListChanged;
                foreach (var table in _watched)
                {
                    table.RowChanged -= OnChildRowChanged;
                    table.RowDeleted -= OnChildRowChanged;
                }
            }
            base.Dispose(disposing);
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (InvokeRequired) { BeginInvoke(new Action(() => OnListChanged(sender, e))); return; }
            if (_updateCount > 0) return;
            Rebuild();
            bool added = e.ListChangedType == ListChangedType.ItemAdded;
            if ((added || e.ListChangedType == ListChangedType.ItemChanged) && e.NewIndex >= 0 && e.NewIndex < _list.Count
                && Table.Cache.TryGetValue(Key(_list[e.NewIndex]), out var record))
                SourceListRecordChanged?.Invoke(this, new RecordChangedEventArgs(added ? RecordChangedType.Add : RecordChangedType.Changed, record));
        }

        private static object Key(object item) => (item as DataRowView)?.Row ?? item;

        /// <summary>Rebuilds the groups and records from the bound list and lays out the display rows.</summary>
        internal void Rebuild()
        {
            if (_updateCount > 0 || TableControl == null || IsDisposed) return;
            var previous = _used;
            _used = new HashSet<Element>();
            if (Table.TopLevelGroup != null) Table.TopLevelGroup.IsDisposed = true;
            var top = Engine.CreateGroup(null);
            top.ParentTable = Table;
            top.Expand();
            Table.TopLevelGroup = top;
            Fill(top, Records(Table, _list?.Cast<object>() ?? Enumerable.Empty<object>()), 0, string.Empty);

            Table.Elements.Clear();
            Add(top.Sections.OfType<CaptionSection>().FirstOrDefault()?.Row ?? new GridCaptionRow(top), Table);
            Add(Table.HeaderRow, Table);
            Show(top);

            foreach (var stale in previous.Where(e => !_used.Contains(e))) stale.IsDisposed = true;
            foreach (var table in _tables.Values)
            {
                foreach (var key in table.Cache.Where(p => p.Value.IsDisposed).Select(p => p.Key).ToList()) table.Cache.Remove(key);
                table.SelectedRecords.RemoveAll(s => s.Record.IsDisposed);
            }
            foreach (var key in _groups.Where(p => p.Value.IsDisposed).Select(p => p.Key).ToList()) _groups.Remove(key);
            TableControl.UpdateScroll();
            TableControl.Invalidate();
        }

        /// <summary>The table's records for the items that pass its record filters, in sort order.</summary>
        private List<Record> Records(Table table, IEnumerable<object> items)
        {
            var td = table.TableDescriptor;
            var list = items.ToList();
            if (td.RecordFilters.Count > 0 && list.FirstOrDefault() is DataRowView first)
            {
                var pass = new HashSet<DataRow>(first.Row.Table.Select(string.Join(" AND ", td.RecordFilters.Select(f => "(" + f + ")"))));
                list = list.Where(i => pass.Contains(((DataRowView)i).Row)).ToList();
            }
            var records = new List<Record>();
            foreach (var item in list)
            {
                if (!table.Cache.TryGetValue(Key(item), out var record)) table.Cache[Key(item)] = record = Engine.CreateRecord(table);
                record.SetData(item);
                _used.Add(record);
                records.Add(record);
            }
            IOrderedEnumerable<Record> ordered = null;
            foreach (var sort in td.SortedColumns)
            {
                var comparer = new ValueComparer(sort);
                Func<Record, object> key = r => r.GetValue(sort.Name);
                ordered = ordered == null ? records.OrderBy(key, comparer) : ordered.ThenBy(key, comparer);
            }
            return ordered?.ToList() ?? records;
        }

        /// <summary>Puts the records in the group, or in subgroups by the next grouped column; a group keeps its object while its category stays.</summary>
        private void Fill(Group group, List<Record> records, int level, string path)
        {
            var grouped = TableDescriptor.GroupedColumns;
            bool hasRecords = level >= grouped.Count;
            group.InitializeSections(hasRecords, grouped);
            var details = group.Details;
            if (details == null) return;
            if (hasRecords)
            {
                foreach (var record in records) record.ParentElement = details;
                details.Children.AddRange(records);
                return;
            }
            var sort = grouped[level];
            var groups = new List<Group>();
            foreach (var bucket in records.GroupBy(r => r.GetValue(sort.Name) ?? DBNull.Value))
            {
                var key = path + "\u0001" + bucket.Key;
                if (!_groups.TryGetValue(key, out var sub)) _groups[key] = sub = Engine.CreateGroup(details);
                sub.ParentElement = details;
                sub.ParentTable = Table;
                sub.Name = sort.Name;
                sub.Category = bucket.Key;
                sub.IsDisposed = false;
                _used.Add(sub);
                Fill(sub, bucket.ToList(), level + 1, key);
                groups.Add(sub);
            }
            details.Children.AddRange(sort.GroupSortOrderComparer != null
                ? groups.OrderBy(g => g, Comparer<Group>.Create((a, b) => sort.GroupSortOrderComparer.Compare(a, b)))
                : groups.OrderBy(g => g.Category, new ValueComparer(sort)));
        }

        private void Add(Element element, Table table)
        {
            element.ParentTable = table;
            Table.Elements.Add(element);
        }

        /// <summary>Adds a group's visible rows: its caption (below the top level), then its subgroups or records.</summary>
        private void Show(Group group)
        {
            foreach (var section in group.Sections)
            {
                if (group.ParentGroup != null && !group.IsChildVisible(section)) continue;
                if (section is CaptionSection caption && group.ParentGroup != null) Add(caption.Row, Table);
                if (section is DetailsSection details)
                    foreach (var child in details.Children)
                        if (child is Group sub) Show(sub);
                        else ShowRecord((Record)child);
            }
        }

        /// <summary>Adds a record's row and, when it is expanded, each related table's header and records.</summary>
        private void ShowRecord(Record record)
        {
            Add(record.Row, record.ParentTable);
            if (!record.IsExpanded || !(record.GetData() is DataRowView view)) return;
            foreach (var relation in record.ParentTableDescriptor.Relations)
            {
                var table = _tables[relation.ChildTableDescriptor];
                var children = Records(table, view.CreateChildView(relation.Name).Cast<object>());
                if (children.Count == 0) continue;
                Add(table.HeaderRow, table);
                foreach (var child in children)
                {
                    child.ParentElement = record;
                    ShowRecord(child);
                }
            }
        }

        /// <summary>The cells of a display row: row header, group indents, record expander, then the visible columns.</summary>
        internal List<Cell> GetCells(int rowIndex)
        {
            var cells = new List<Cell>();
            if (rowIndex < 0 || rowIndex >= Table.Elements.Count) return cells;
            var element = Table.Elements[rowIndex];
            var table = (GridTable)element.ParentTable;
            var td = table.TableDescriptor;
            bool nested = table != Table;
            var summaries = ChildGroupOptions.ShowCaptionSummaryCells
                ? TableDescriptor.SummaryRows.FirstOrDefault(r => r.Name == ChildGroupOptions.CaptionSummaryRow)?.SummaryColumns : null;
            int level = element.GroupLevel, x = 0;
            void Add(int width, GridColumnDescriptor column = null)
            {
                int col = cells.Count;
                var cell = new Cell { Col = col, X = x, Width = width, Column = column };
                if (element is ColumnHeaderRow) cell.Type = column != null ? GridTableCellType.ColumnHeaderCell : GridTableCellType.EmptyCell;
                else if (element is GridRecordRow)
                    cell.Type = column != null ? (rowIndex % 2 == 1 ? GridTableCellType.AlternateRecordFieldCell : GridTableCellType.RecordFieldCell)
                        : col > 0 && td.Relations.Count > 0 && col == (nested ? 0 : td.GroupedColumns.Count) + 1 ? GridTableCellType.RecordPlusMinusCell : GridTableCellType.EmptyCell;
                else if (col < level) cell.Type = GridTableCellType.EmptyCell;
                else if (col == level) cell.Type = GridTableCellType.GroupCaptionPlusMinusCell;
                else
                {
                    cell.Summary = column == null ? null : summaries?.FirstOrDefault(s => s.Name == column.Name);
                    cell.Type = cell.Summary == null && (col == level + 1 || summaries == null) ? GridTableCellType.GroupCaptionCell : GridTableCellType.GroupCaptionSummaryCell;
                }
                cells.Add(cell);
                x += width;
            }
            Add(nested || td.TableOptions.ShowRowHeader ? td.TableOptions.RowHeaderWidth : 0);
            for (int i = nested ? 0 : td.GroupedColumns.Count; i > 0; i--) Add(TableOptions.IndentWidth);
            if (td.Relations.Count > 0) Add(TableOptions.IndentWidth);
            foreach (var v in td.VisibleColumns)
                if (td.Columns[v.Name] is GridColumnDescriptor column) Add(table.TableModel.ColWidth(cells.Count, column.Width), column);
            return cells;
        }

        /// <summary>The range a cell covers: QueryCoveredRange's answer, else a group caption reaches the first summary cell.</summary>
        internal GridRangeInfo GetCoveredRange(int rowIndex, List<Cell> cells, Cell cell)
        {
            var e = new GridTableQueryCoveredRangeEventArgs((GridTable)Table.Elements[rowIndex].ParentTable, rowIndex, cell.Col);
            QueryCoveredRange?.Invoke(this, e);
            if (e.Handled && e.Range != null) return e.Range;
            if (cell.Type != GridTableCellType.GroupCaptionCell) return null;
            var end = cells.FirstOrDefault(c => c.Col > cell.Col && c.Type != GridTableCellType.GroupCaptionCell);
            return GridRangeInfo.Cells(rowIndex, cell.Col, rowIndex, end.Width > 0 || end.Col > 0 ? end.Col - 1 : cells.Count - 1);
        }

        internal GridTableCellStyleInfo GetCellStyle(int rowIndex, int colIndex)
        {
            var cells = GetCells(rowIndex);
            return GetCellStyle(rowIndex, colIndex < cells.Count && colIndex >= 0 ? cells[colIndex] : new Cell { Col = colIndex });
        }

        /// <summary>A cell's style from the appearances (grid, table, column, summary), its value, then QueryCellStyleInfo.</summary>
        internal GridTableCellStyleInfo GetCellStyle(int rowIndex, Cell cell)
        {
            var element = rowIndex >= 0 && rowIndex < Table.Elements.Count ? Table.Elements[rowIndex] : null;
            var table = (GridTable)(element?.ParentTable ?? Table);
            var group = element?.ParentGroup;
            var style = new GridTableCellStyleInfo
            {
                TableCellIdentity = new GridTableCellStyleInfoIdentity
                {
                    TableCellType = cell.Type, Column = cell.Column, RowIndex = rowIndex, ColIndex = cell.Col, DisplayElement = element, Table = table,
                    GroupedColumn = element is GridCaptionRow && element.GroupLevel > 0 ? TableDescriptor.GroupedColumns[element.GroupLevel - 1] : null,
                    SummaryColumn = cell.Summary
                },
                BackColor = Color.White,
                TextColor = ForeColor
            };
            style.Font.Facename = Font.FontFamily.Name;
            style.Font.Size = Font.Size;
            style.Font.Bold = Font.Bold;
            foreach (var appearance in new[] { Appearance, table.TableDescriptor.Appearance, cell.Column?.Appearance, cell.Summary?.Appearance })
            {
                if (appearance == null) continue;
                style.Merge(appearance.AnyCell);
                switch (cell.Type)
                {
                    case GridTableCellType.ColumnHeaderCell:
                        style.Merge(appearance.AnyHeaderCell);
                        style.Merge(appearance.ColumnHeaderCell);
                        break;
                    case GridTableCellType.RecordFieldCell:
                    case GridTableCellType.AlternateRecordFieldCell:
                        style.Merge(appearance.AnyRecordFieldCell);
                        style.Merge(cell.Type == GridTableCellType.RecordFieldCell ? appearance.RecordFieldCell : appearance.AlternateRecordFieldCell);
                        break;
                    case GridTableCellType.RecordPlusMinusCell: style.Merge(appearance.RecordPlusMinusCell); break;
                    case GridTableCellType.GroupCaptionCell: style.Merge(appearance.GroupCaptionCell); break;
                    case GridTableCellType.GroupCaptionPlusMinusCell: style.Merge(appearance.GroupCaptionPlusMinusCell); break;
                    case GridTableCellType.GroupCaptionSummaryCell: style.Merge(appearance.GroupCaptionSummaryCell); break;
                    case GridTableCellType.EmptyCell: style.Merge(table != Table ? appearance.NestedTableRowHeaderCell : appearance.RowHeaderCell); break;
                }
            }
            switch (cell.Type)
            {
                case GridTableCellType.ColumnHeaderCell: style.CellValue = cell.Column.HeaderText ?? cell.Column.DataColumn?.Caption ?? cell.Column.Name; break;
                case GridTableCellType.RecordFieldCell:
                case GridTableCellType.AlternateRecordFieldCell: style.CellValue = element.GetRecord().GetValue(cell.Column.Name); break;
                case GridTableCellType.RecordPlusMinusCell: style.Text = element.GetRecord().IsExpanded ? "-" : "+"; break;
                case GridTableCellType.GroupCaptionPlusMinusCell: style.Text = group.IsExpanded ? "-" : "+"; break;
                case GridTableCellType.GroupCaptionCell: style.Text = ChildGroupOptions.CaptionText ?? group.Category?.ToString(); break;
                case GridTableCellType.GroupCaptionSummaryCell:
                    var summary = cell.Summary == null ? null : group.GetSummary(cell.Summary);
                    style.Text = cell.Summary == null ? string.Empty
                        : System.Text.RegularExpressions.Regex.Replace(cell.Summary.Format ?? string.Empty, @"\{(\w+)\}", m => summary?.GetType().GetProperty(m.Groups[1].Value)?.GetValue(summary)?.ToString() ?? string.Empty);
                    break;
            }
            QueryCellStyleInfo?.Invoke(this, new GridTableCellStyleInfoEventArgs(style));
            return style;
        }

        internal void RaiseQueryCustomSummary(SummaryDescriptor sd) => QueryCustomSummary?.Invoke(this, new GridQueryCustomSummaryEventArgs(sd));
        internal bool RaiseCellClick(int row, int col)
        {
            var e = new GridTableControlCellClickEventArgs(TableControl, new GridCellEventInfo(row, col));
            TableControlCellClick?.Invoke(this, e);
            return !e.Inner.Cancel;
        }
        internal void RaiseDoubleClick(int row, int col) => TableControlCellDoubleClick?.Invoke(this, new GridTableControlCellClickEventArgs(TableControl, new GridCellEventInfo(row, col)));
        internal void RaiseHoverEnter(int row, int col) => TableControlCellMouseHoverEnter?.Invoke(this, new GridTableControlCellMouseEventArgs(TableControl, new GridCellEventInfo(row, col)));
        internal void RaiseHover(int row, int col) => TableControlCellMouseHover?.Invoke(this, new GridTableControlCellMouseEventArgs(TableControl, new GridCellEventInfo(row, col)));
        internal void RaiseHoverLeave(int row, int col) => TableControlCellMouseHoverLeave?.Invoke(this, new GridTableControlCellMouseEventArgs(TableControl, new GridCellEventInfo(row, col)));
        internal void RaiseCellDrawn(GridDrawCellEventArgs e) => TableControlCellDrawn?.Invoke(this, new GridTableControlDrawCellEventArgs(TableControl, e));

        /// <summary>The table control's mouse-down, as the control's own MouseDown in its coordinates too.</summary>
        internal void RaiseMouseDown(MouseEventArgs e)
        {
            TableControlMouseDown?.Invoke(this, new GridTableControlMouseEventArgs(TableControl, e));
            OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.X + TableControl.Left, e.Y + TableControl.Top, e.Delta));
        }

        /// <summary>Makes a cell current; false when a TableControlCurrentCellDeactivating handler cancels.</summary>
        internal bool SetCurrentCell(int row)
        {
            var deactivating = new GridTableControlCancelEventArgs(TableControl);
            TableControlCurrentCellDeactivating?.Invoke(this, deactivating);
            if (deactivating.Inner.Cancel) return false;
            TableControl.CurrentCell.RowIndex = row;
            TableControlCurrentCellActivated?.Invoke(this, new GridTableControlEventArgs(TableControl));
            return true;
        }

        /// <summary>Expands or collapses a record's nested tables, as the Record events allow.</summary>
        internal void ToggleRecord(Record record)
        {
            var e = new RecordEventArgs(record);
            (record.IsExpanded ? RecordCollapsing : RecordExpanding)?.Invoke(this, e);
            if (e.Cancel) return;
            record.IsExpanded = !record.IsExpanded;
            if (record.IsExpanded) RecordExpanded?.Invoke(this, e);
        }

        /// <summary>Selects a record (adding it when extend), as SelectedRecordsChanging allows.</summary>
        internal void Select(Record record, bool extend)
        {
            var table = record.ParentTable;
            var e = new SelectedRecordsChangedEventArgs(table);
            SelectedRecordsChanging?.Invoke(this, e);
            if (e.Cancel) return;
            if (!extend) table.SelectedRecords.Clear();
            if (!record.IsSelected()) table.SelectedRecords.Add(new SelectedRecord(record));
            SelectedRecordsChanged?.Invoke(this, new SelectedRecordsChangedEventArgs(table));
            TableControl.Invalidate();
        }

        private sealed class ValueComparer : IComparer<object>
        {
            private readonly SortColumnDescriptor _sort;
            public ValueComparer(SortColumnDescriptor sort) { _sort = sort; }
            public int Compare(object x, object y)
            {
                if (x is DBNull) x = null;
                if (y is DBNull) y = null;
                int result = _sort.Comparer != null ? _sort.Comparer.Compare(x, y) : Comparer.Default.Compare(x, y);
                return _sort.SortDirection == ListSortDirection.Descending ? -result : result;
            }
        }
    }

    /// <summary>The painted body of the grid: the frozen header, then the rows scrolled into view.</summary>
    public class GridTableControl : GridControlBase
    {
        private readonly GridGroupingControl _grid;
        private readonly VScrollBar _scroll = new VScrollBar { Dock = DockStyle.Right, Visible = false };
        private readonly Dictionary<string, GridCellRendererBase> _renderers = new Dictionary<string, GridCellRendererBase>();
        private int _hoverRow = -1, _hoverCol = -1;

        public GridGroupingControl GroupingControl => _grid;
        public GridTableDescriptor TableDescriptor => _grid.TableDescriptor;
        public GridScrollbarMode VScrollBehavior { get; set; }

        public GridTableControl(GridModel model)
        {
            base.Model = model;
            _grid = ((GridTableModel)model).GroupingControl;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            _scroll.ValueChanged += (s, e) => Invalidate();
            Controls.Add(_scroll);
        }

        public event GridActivateToolTipEventHandler ActivateToolTip;
        public new GridTableModel Model { get => (GridTableModel)base.Model; private set => base.Model = value; }
        public ToolTip CellToolTip { get; } = new ToolTip();
        public GridCurrentCell CurrentCell { get; } = new GridCurrentCell();

        /// <summary>The display rows, from 0, kept at the top while the rest scroll.</summary>
        public virtual int InternalGetFrozenRows() => 1;

        public GridTableCellStyleInfo GetTableViewStyleInfo(int rowIndex, int colIndex) => _grid.GetCellStyle(rowIndex, colIndex);

        public GridCellRendererBase GetCellRenderer(int rowIndex, int colIndex) => Renderer(_grid.GetCellStyle(rowIndex, colIndex).CellType);

        /// <summary>
        /// This stub repaints the whole table control for a range, whereas Syncfusion invalidates
        /// only the area of the cells in that range.
        /// </summary>
        public void InvalidateRange(GridRangeInfo range) => Invalidate();
        /// <summary>
        /// Like InvalidateRange, this repaints the whole control here instead of only the element's
        /// rows.
        /// </summary>
        public void InvalidateElement(Element element) => Invalidate();

        public bool PointToRowCol(Point p, out int rowIndex, out int colIndex)
        {
            HitTest(p, out rowIndex, out colIndex);
            return rowIndex >= 0 && colIndex >= 0;
        }

        private GridCellRendererBase Renderer(string cellType)
        {
            var key = cellType ?? string.Empty;
            if (!_renderers.TryGetValue(key, out var renderer))
                _renderers[key] = renderer = _grid.TableModel.CellModels.TryGetValue(key, out var model) ? model.CreateRenderer(this)
                    : new GridStaticCellRenderer(this, new GridStaticCellModel(Model));
            return renderer;
        }

        private int Height(int row) => (int)_grid.Table.Elements[row].GetYAmountCount();
        private int Frozen => Math.Min(InternalGetFrozenRows(), _grid.Table.Elements.Count - 1);
        private int ScrollRows => Math.Max(_grid.Table.Elements.Count - Frozen - 1, 0);
        private int VisibleRows => Math.Max(ClientSize.Height / Math.Max(_grid.TableOptions.RecordRowHeight, 1) - Frozen, 1);

        /// <summary>Each shown row with its top and height: the frozen rows, then from the scroll position down.</summary>
        private IEnumerable<(int Row, int Top, int Height)> Rows()
        {
            int y = 0, count = _grid.Table.Elements.Count;
            for (int r = 0; r <= Frozen; r++) { yield return (r, y, Height(r)); y += Height(r); }
            for (int r = Frozen + 1 + _scroll.Value; r < count && y < ClientSize.Height; r++) { yield return (r, y, Height(r)); y += Height(r); }
        }

        internal void UpdateScroll()
        {
            int hidden = ScrollRows - VisibleRows;
            _scroll.Visible = hidden > 0;
            _scroll.Maximum = Math.Max(ScrollRows - 1, 0);
            _scroll.LargeChange = VisibleRows;
            if (_scroll.Value > Math.Max(hidden, 0)) _scroll.Value = Math.Max(hidden, 0);
        }

        protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateScroll(); Invalidate(); }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!_scroll.Visible) return;
            _scroll.Value = Math.Min(Math.Max(_scroll.Value - Math.Sign(e.Delta) * 3, 0), Math.Max(ScrollRows - VisibleRows, 0));
        }

        /// <summary>The display row index and cell index under a point; -1 when none.</summary>
        public void HitTest(Point p, out int rowIndex, out int colIndex)
        {
            rowIndex = -1; colIndex = -1;
            foreach (var row in Rows())
                if (p.Y >= row.Top && p.Y < row.Top + row.Height) { rowIndex = row.Row; break; }
            if (rowIndex < 0) return;
            foreach (var cell in _grid.GetCells(rowIndex))
                if (p.X >= cell.X && p.X < cell.X + cell.Width) { colIndex = cell.Col; break; }
        }

        /// <summary>The rectangle a display row occupies, empty when it is scrolled out of view.</summary>
        public Rectangle GetRowBounds(int rowIndex)
        {
            foreach (var row in Rows())
                if (row.Row == rowIndex) return new Rectangle(0, row.Top, ClientSize.Width, row.Height);
            return Rectangle.Empty;
        }

        internal override Rectangle GetCellBounds(int rowIndex, int colIndex)
        {
            var row = GetRowBounds(rowIndex);
            var cells = _grid.GetCells(rowIndex);
            if (row.IsEmpty || colIndex < 0 || colIndex >= cells.Count) return Rectangle.Empty;
            var range = _grid.GetCoveredRange(rowIndex, cells, cells[colIndex]);
            int last = range?.Right ?? colIndex;
            return new Rectangle(cells[colIndex].X, row.Top, cells.Where(c => c.Col >= colIndex && c.Col <= last).Sum(c => c.Width), row.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(_grid.BackColor);
            var lineColor = _grid.TableOptions.GridLineBorder?.Color ?? Color.Gray;
            using (var pen = new Pen(lineColor))
            {
                foreach (var row in Rows().ToList())
                {
                    if (row.Height <= 0) continue;
                    var cells = _grid.GetCells(row.Row);
                    var record = _grid.Table.Elements[row.Row] is GridRecordRow ? _grid.Table.Elements[row.Row].GetRecord() : null;
                    bool selected = record != null && record.IsSelected();
                    for (int i = 0; i < cells.Count;)
                    {
                        var cell = cells[i];
                        int last = _grid.GetCoveredRange(row.Row, cells, cell)?.Right ?? cell.Col;
                        var bounds = new Rectangle(cell.X, row.Top, cells.Where(c => c.Col >= cell.Col && c.Col <= last).Sum(c => c.Width), row.Height);
                        i = Math.Max(last + 1, i + 1);
                        if (bounds.Width <= 0) continue;
                        var style = _grid.GetCellStyle(row.Row, cell);
                        var selectionBack = _grid.TableOptions.SelectionBackColor;
                        if (selected && !style.TextColor.IsEmpty && selectionBack.IsEmpty) style.TextColor = SystemColors.HighlightText;
                        using (var brush = new SolidBrush(selected ? (selectionBack.IsEmpty ? SystemColors.Highlight : selectionBack) : style.BackColor))
                            g.FillRectangle(brush, bounds);
                        if (style.BackgroundImage != null)
                        {
                            var img = style.BackgroundImage;
                            var at = style.BackgroundImageMode == GridBackgroundImageMode.Center
                                ? new Point(bounds.X + (bounds.Width - img.Width) / 2, bounds.Y + (bounds.Height - img.Height) / 2) : bounds.Location;
                            g.DrawImage(img, at);
                        }
                        Renderer(style.CellType).Draw(g, Rectangle.Inflate(bounds, -2, 0), row.Row, cell.Col, style);
                        g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                        DrawBorders(g, bounds, style.Borders);
                        _grid.RaiseCellDrawn(new GridDrawCellEventArgs(g, bounds, style));
                    }
                }
            }
        }

        private static void DrawBorders(Graphics g, Rectangle r, GridBordersInfo borders)
        {
            void Line(GridBorder border, int x1, int y1, int x2, int y2)
            {
                if (border == null || border.Style == GridBorderStyle.None) return;
                using (var pen = new Pen(border.Color.IsEmpty ? Color.Black : border.Color)) g.DrawLine(pen, x1, y1, x2, y2);
            }
            Line(borders.Top, r.Left, r.Top, r.Right - 1, r.Top);
            Line(borders.Bottom, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
            Line(borders.Left, r.Left, r.Top, r.Left, r.Bottom - 1);
            Line(borders.Right, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
        }

        /// <summary>A click on an expander expands or collapses, on a record selects it.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            _grid.RaiseMouseDown(e);
            HitTest(e.Location, out int row, out int col);
            if (row < 0 || col < 0) return;
            var element = _grid.Table.Elements[row];
            var cell = _grid.GetCells(row)[col];
            if (cell.Type == GridTableCellType.RecordPlusMinusCell) { _grid.ToggleRecord(element.GetRecord()); return; }
            if (cell.Type == GridTableCellType.GroupCaptionPlusMinusCell) { element.ParentGroup.IsExpanded = !element.ParentGroup.IsExpanded; return; }
            if (!_grid.SetCurrentCell(row)) return;
            if (element is GridRecordRow && _grid.TableOptions.ListBoxSelectionMode != SelectionMode.None)
                _grid.Select(element.GetRecord(), (ModifierKeys & Keys.Control) != 0 && _grid.TableOptions.ListBoxSelectionMode == SelectionMode.MultiExtended);
            Invalidate();
        }

        /// <summary>A header click sorts by that column, toggling the direction when it is already the sort.</summary>
        private static void SortBy(GridTableDescriptor descriptor, GridColumnDescriptor column)
        {
            var sorted = descriptor.SortedColumns;
            var current = sorted.FirstOrDefault(s => s.Name == column.Name);
            var direction = current != null && current.SortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            var sort = new SortColumnDescriptor(column.Name, direction) { Comparer = current?.Comparer };
            sorted.Clear();
            sorted.Add(sort);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            HitTest(e.Location, out int row, out int col);
            if (row < 0 || col < 0 || !_grid.RaiseCellClick(row, col)) return;
            var cell = _grid.GetCells(row)[col];
            if (cell.Type == GridTableCellType.ColumnHeaderCell && e.Button == MouseButtons.Left && _grid.TableOptions.AllowSortColumns) SortBy(_grid.Table.Elements[row].ParentTableDescriptor, cell.Column);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            HitTest(e.Location, out int row, out int col);
            if (row >= 2) _grid.RaiseDoubleClick(row, col);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            HitTest(e.Location, out int row, out int col);
            if (row != _hoverRow || col != _hoverCol)
            {
                if (_hoverRow >= 0 && _hoverCol >= 0) _grid.RaiseHoverLeave(_hoverRow, _hoverCol);
                _hoverRow = row; _hoverCol = col;
                if (row < 0 || col < 0) return;
                _grid.RaiseHoverEnter(row, col);
                ActivateToolTip?.Invoke(this, new GridActivateToolTipEventArgs(row, col));
            }
            if (row >= 0 && col >= 0) _grid.RaiseHover(row, col);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_hoverRow >= 0 && _hoverCol >= 0) _grid.RaiseHoverLeave(_hoverRow, _hoverCol);
            _hoverRow = _hoverCol = -1;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // In this stub Ctrl+C only raises ClipboardCopy and puts nothing on the clipboard,
            // whether or not a handler sets Handled, whereas Syncfusion copies the selected cells
            // when the event is not handled.
            if (e.Control && e.KeyCode == Keys.C) Model.RaiseClipboardCopy();
        }
    }
}

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    /// <summary>A window listing the grid's table schema: each column's name, mapping name and header text.</summary>
    public class GridGroupingControlSchemaBrowser : Form
    {
        public GridGroupingControlSchemaBrowser(GridGroupingControl grid)
        {
            Text = "Schema: " + grid.Name;
            var list = new ListBox { Dock = DockStyle.Fill };
            foreach (var column in grid.TableDescriptor.Columns)
                list.Items.Add(column.Name + " (" + column.MappingName + ") " + column.HeaderText);
            Controls.Add(list);
        }
    }
}
