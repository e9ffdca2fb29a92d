// Stand-in for the Syncfusion GridGroupingControl: a WinForms grid bound to a list, painting the
// visible rows, raising QueryCellStyleInfo for each painted cell, selection, double-click, hover
// and sorting by the table descriptor's sorted columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridCaptionRow : Element { }

    public class GridColumnHeaderRow : Element { }

    public class GridRecordRow : Element
    {
        private readonly Record _record;
        internal GridRecordRow(Record record) { _record = record; }
        public override Record GetRecord() => _record;
        public bool IsColumnHeader() => false;
    }

    public class GridTableCellStyleInfoIdentity
    {
        public GridTableCellType TableCellType { get; internal set; }
        public GridColumnDescriptor Column { get; internal set; }
        public int RowIndex { get; internal set; }
        public Element DisplayElement { get; internal set; }
    }

    public class GridTableCellStyleInfo
    {
        public GridTableCellStyleInfoIdentity TableCellIdentity { get; internal set; }
        public object CellValue { get; set; }
        public string Format { get; set; }
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public Color BackColor { get; set; }
        public bool Enabled { get; set; } = true;
        public string CellType { get; set; }
        public GridHorizontalAlignment HorizontalAlignment { get; set; }
        public GridBackgroundImageMode BackgroundImageMode { get; set; }
        public Image BackgroundImage { get; set; }
        public Font Font { get; set; }

        /// <summary>The text painted: Text when set, else the value formatted with Format.</summary>
        public string FormattedText
        {
            get
            {
                if (Text != null) return Text;
                if (CellValue == null) return string.Empty;
                if (!string.IsNullOrEmpty(Format) && CellValue is IFormattable f) return f.ToString(Format, null);
                return CellValue.ToString();
            }
        }
    }

    public class GridTableCellStyleInfoEventArgs : EventArgs
    {
        internal GridTableCellStyleInfoEventArgs(GridTableCellStyleInfo style) { Style = style; }
        public GridTableCellStyleInfo Style { get; }
        public GridTableCellStyleInfoIdentity TableCellIdentity => Style.TableCellIdentity;
    }

    public delegate void GridTableCellStyleInfoEventHandler(object sender, GridTableCellStyleInfoEventArgs e);

    public class GridCellEventInfo
    {
        internal GridCellEventInfo(int row, int col) { RowIndex = row; ColIndex = col; }
        public int RowIndex { get; }
        /// <summary>1-based position among the visible columns.</summary>
        public int ColIndex { get; }
    }

    public class GridTableControlCellClickEventArgs : EventArgs
    {
        internal GridTableControlCellClickEventArgs(GridCellEventInfo inner) { Inner = inner; }
        public GridCellEventInfo Inner { get; }
    }

    public class GridTableControlCellMouseEventArgs : EventArgs
    {
        internal GridTableControlCellMouseEventArgs(GridCellEventInfo inner) { Inner = inner; }
        public GridCellEventInfo Inner { get; }
    }

    public delegate void GridTableControlCellClickEventHandler(object sender, GridTableControlCellClickEventArgs e);
    public delegate void GridTableControlCellMouseEventHandler(object sender, GridTableControlCellMouseEventArgs e);

    public class GridTable : Table { }

    public class GridGroupingControl : UserControl, ISupportInitialize
    {
        private object _dataSource;
        private IBindingList _list;
        private int _updateCount;

        public GridGroupingControl()
        {
            TableDescriptor.SortedColumns.Changed += (s, e) => Rebuild();
            TableControl = new GridTableControl(this) { Dock = DockStyle.Fill };
            Controls.Add(TableControl);
        }

        public event GridTableCellStyleInfoEventHandler QueryCellStyleInfo;
        public event GridTableControlCellClickEventHandler TableControlCellDoubleClick;
        public event GridTableControlCellMouseEventHandler TableControlCellMouseHoverEnter;

        public GridAppearance Appearance { get; } = new GridAppearance();
        public GridTableDescriptor TableDescriptor { get; } = new GridTableDescriptor();
        public GridTableOptions TableOptions => TableDescriptor.TableOptions;
        public GridTopLevelGroupOptions TopLevelGroupOptions => TableDescriptor.TopLevelGroupOptions;
        public GridTable Table { get; } = new GridTable();
        public GridTableControl TableControl { get; }
        public bool AutoPopulateRelations { get; set; }
        public bool BindToCurrencyManager { get; set; }
        public bool ShowNestedPropertiesFields { get; set; }
        public bool ThemesEnabled { get; set; }
        public string VersionInfo { get; set; }
        public BorderStyle BorderStyle { get; set; }

        public CurrencyManager CurrencyManager => (CurrencyManager)BindingContext[_dataSource];

        public object DataSource
        {
            get => _dataSource;
            set
            {
                if (_list != null) _list.ListChanged -= OnListChanged;
                _dataSource = value;
                _list = value as IBindingList;
                if (_list != null) _list.ListChanged += OnListChanged;
                Rebuild();
            }
        }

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

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // A changed field only needs a repaint; rows added, removed or reset rebuild the records.
            if (e.ListChangedType == ListChangedType.ItemChanged) { TableControl.Invalidate(); return; }
            if (_updateCount == 0) Rebuild();
        }

        internal List<GridColumnDescriptor> GetVisibleColumns()
        {
            var columns = TableDescriptor.Columns;
            if (TableDescriptor.VisibleColumns.Count == 0) return columns.ToList();
            return TableDescriptor.VisibleColumns.Select(v => columns[v.Name]).Where(c => c != null).ToList();
        }

        /// <summary>Rebuilds the display elements from the bound list, sorted by the sorted columns.</summary>
        internal void Rebuild()
        {
            var items = _list != null ? _list.Cast<object>().ToList() : new List<object>();
            Table.Properties = _list is ITypedList typed ? typed.GetItemProperties(null)
                : items.Count > 0 ? TypeDescriptor.GetProperties(items[0]) : null;
            if (Table.Properties == null && _list != null)
            {
                var itemType = _list.GetType().GetGenericArguments().FirstOrDefault();
                if (itemType != null) Table.Properties = TypeDescriptor.GetProperties(itemType);
            }
            if (TableDescriptor.Columns.Count == 0 && Table.Properties != null)
            {
                foreach (PropertyDescriptor p in Table.Properties)
                    TableDescriptor.Columns.Add(new GridColumnDescriptor { Name = p.Name, MappingName = p.Name });
            }
            Table.MapName = name => TableDescriptor.Columns[name]?.MappingName ?? name;

            IEnumerable<object> sorted = items;
            IOrderedEnumerable<object> ordered = null;
            foreach (var sort in TableDescriptor.SortedColumns)
            {
                var comparer = new ValueComparer(sort);
                Func<object, object> key = o => Table.GetFieldValue(o, sort.Name);
                ordered = ordered == null ? sorted.OrderBy(key, comparer) : ordered.ThenBy(key, comparer);
            }
            if (ordered != null) sorted = ordered;

            var selected = Table.SelectedRecords.Select(r => r.Record.GetData()).ToList();
            Table.Elements.Clear();
            Table.SelectedRecords.Clear();
            Table.Elements.Add(new GridCaptionRow());
            Table.Elements.Add(new GridColumnHeaderRow());
            foreach (var item in sorted)
            {
                var row = new GridRecordRow(new Record(Table, item));
                Table.Elements.Add(row);
                if (selected.Contains(item)) Table.SelectedRecords.Add(new SelectedRecord(row.GetRecord()));
            }
            TableControl?.UpdateScroll();
            TableControl?.Invalidate();
        }

        internal GridTableCellStyleInfo GetCellStyle(int rowIndex, GridColumnDescriptor column)
        {
            var element = Table.Elements[rowIndex];
            GridTableCellType type = rowIndex == 0 ? GridTableCellType.CaptionCell
                : rowIndex == 1 ? GridTableCellType.ColumnHeaderCell
                : (rowIndex % 2 == 1 ? GridTableCellType.AlternateRecordFieldCell : GridTableCellType.RecordFieldCell);
            var style = new GridTableCellStyleInfo
            {
                TableCellIdentity = new GridTableCellStyleInfoIdentity { TableCellType = type, Column = column, RowIndex = rowIndex, DisplayElement = element },
                BackColor = Color.White,
                TextColor = Color.Black,
                Font = Font
            };
            bool header = type == GridTableCellType.ColumnHeaderCell;
            // Styles apply from the most general to the most specific: grid, table, then column.
            foreach (var appearance in new[] { Appearance, TableDescriptor.Appearance, column?.Appearance })
            {
                if (appearance == null) continue;
                Apply(style, appearance.AnyCell);
                if (header) Apply(style, appearance.AnyHeaderCell);
                else
                {
                    Apply(style, appearance.AnyRecordFieldCell);
                    if (type == GridTableCellType.AlternateRecordFieldCell) Apply(style, appearance.AlternateRecordFieldCell);
                }
            }
            if (header) style.CellValue = column?.HeaderText ?? column?.Name;
            else if (element.GetRecord() != null && column?.MappingName != null)
                style.CellValue = Table.GetFieldValue(element.GetData(), column.MappingName);
            QueryCellStyleInfo?.Invoke(this, new GridTableCellStyleInfoEventArgs(style));
            return style;
        }

        private static void Apply(GridTableCellStyleInfo style, GridStyleInfo info)
        {
            if (info.HorizontalAlignment.HasValue) style.HorizontalAlignment = info.HorizontalAlignment.Value;
            if (info.Interior != null) style.BackColor = info.Interior.BackColor;
            if (!info.BackColor.IsEmpty) style.BackColor = info.BackColor;
            if (!info.TextColor.IsEmpty) style.TextColor = info.TextColor;
            if (info.CellType != null) style.CellType = info.CellType;
            if (info.Font.Size > 0 || info.Font.Facename != null || info.Font.Bold)
            {
                style.Font = new Font(info.Font.Facename ?? style.Font.FontFamily.Name,
                    info.Font.Size > 0 ? info.Font.Size : style.Font.Size,
                    info.Font.Bold ? FontStyle.Bold : style.Font.Style);
            }
        }

        internal void RaiseDoubleClick(int row, int col) =>
            TableControlCellDoubleClick?.Invoke(this, new GridTableControlCellClickEventArgs(new GridCellEventInfo(row, col)));

        internal void RaiseHoverEnter(int row, int col) =>
            TableControlCellMouseHoverEnter?.Invoke(this, new GridTableControlCellMouseEventArgs(new GridCellEventInfo(row, col)));

        private sealed class ValueComparer : IComparer<object>
        {
            private readonly SortColumnDescriptor _sort;
            public ValueComparer(SortColumnDescriptor sort) { _sort = sort; }
            public int Compare(object x, object y)
            {
                int result = _sort.Comparer != null ? _sort.Comparer.Compare(x, y)
                    : Comparer.Default.Compare(x, y);
                return _sort.SortDirection == ListSortDirection.Descending ? -result : result;
            }
        }
    }

    /// <summary>The painted body of the grid: header row and the visible records.</summary>
    public class GridTableControl : Control
    {
        private readonly GridGroupingControl _grid;
        private readonly VScrollBar _scroll = new VScrollBar { Dock = DockStyle.Right, Visible = false };
        private int _hoverRow = -1, _hoverCol = -1;

        internal GridTableControl(GridGroupingControl grid)
        {
            _grid = grid;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            _scroll.ValueChanged += (s, e) => Invalidate();
            Controls.Add(_scroll);
        }

        private int RowHeight => Math.Max(_grid.TableOptions.RecordRowHeight, 1);
        private int RecordCount => _grid.Table.Elements.Count - 2;
        private int VisibleRecordRows => Math.Max((ClientSize.Height - RowHeight) / RowHeight, 0);

        internal void UpdateScroll()
        {
            int hidden = RecordCount - VisibleRecordRows;
            _scroll.Visible = hidden > 0;
            _scroll.Maximum = Math.Max(RecordCount - 1, 0);
            _scroll.LargeChange = Math.Max(VisibleRecordRows, 1);
            if (_scroll.Value > Math.Max(hidden, 0)) _scroll.Value = Math.Max(hidden, 0);
        }

        protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateScroll(); Invalidate(); }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!_scroll.Visible) return;
            int max = Math.Max(RecordCount - VisibleRecordRows, 0);
            _scroll.Value = Math.Min(Math.Max(_scroll.Value - Math.Sign(e.Delta) * 3, 0), max);
        }

        /// <summary>The display row index and 1-based column index under a point; -1 when none.</summary>
        public void HitTest(Point p, out int rowIndex, out int colIndex)
        {
            rowIndex = -1; colIndex = -1;
            int x = 0, c = 1;
            foreach (var column in _grid.GetVisibleColumns())
            {
                if (p.X >= x && p.X < x + column.Width) { colIndex = c; break; }
                x += column.Width; c++;
            }
            if (p.Y < RowHeight) { rowIndex = 1; return; }
            int r = 2 + _scroll.Value + (p.Y - RowHeight) / RowHeight;
            if (r < _grid.Table.Elements.Count) rowIndex = r;
        }

        /// <summary>The rectangle a display row occupies, empty when it is scrolled out of view.</summary>
        public Rectangle GetRowBounds(int rowIndex)
        {
            int top = rowIndex == 1 ? 0 : RowHeight * (rowIndex - 2 - _scroll.Value + 1);
            if (rowIndex < 1 || top < 0 || top >= ClientSize.Height) return Rectangle.Empty;
            return new Rectangle(0, top, ClientSize.Width, RowHeight);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(_grid.BackColor);
            var columns = _grid.GetVisibleColumns();
            var lineColor = _grid.TableOptions.GridLineBorder?.Color ?? Color.Gray;
            // Header first, then the records scrolled into view.
            int last = Math.Min(_grid.Table.Elements.Count - 1, 2 + _scroll.Value + VisibleRecordRows);
            var rows = new List<int> { 1 };
            for (int r = 2 + _scroll.Value; r <= last; r++) rows.Add(r);
            using (var pen = new Pen(lineColor))
            {
                foreach (int r in rows)
                {
                    var bounds = GetRowBounds(r);
                    if (bounds.IsEmpty) continue;
                    bool selected = r > 1 && _grid.Table.SelectedRecords.Any(s => s.Record == _grid.Table.Elements[r].GetRecord());
                    int x = 0;
                    foreach (var column in columns)
                    {
                        var cell = new Rectangle(x, bounds.Top, column.Width, RowHeight);
                        var style = _grid.GetCellStyle(r, column);
                        var back = selected ? SystemColors.Highlight : style.BackColor;
                        using (var brush = new SolidBrush(back)) g.FillRectangle(brush, cell);
                        if (style.BackgroundImage != null)
                        {
                            var img = style.BackgroundImage;
                            var at = style.BackgroundImageMode == GridBackgroundImageMode.Center
                                ? new Point(cell.X + (cell.Width - img.Width) / 2, cell.Y + (cell.Height - img.Height) / 2) : cell.Location;
                            g.DrawImage(img, at);
                        }
                        var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis |
                                    (style.HorizontalAlignment == GridHorizontalAlignment.Right ? TextFormatFlags.Right
                                     : style.HorizontalAlignment == GridHorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
                        var text = selected ? SystemColors.HighlightText : style.Enabled ? style.TextColor : Color.DimGray;
                        TextRenderer.DrawText(g, style.FormattedText, style.Font ?? Font, Rectangle.Inflate(cell, -2, 0), text, flags);
                        g.DrawRectangle(pen, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
                        x += column.Width;
                    }
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            HitTest(e.Location, out int row, out int col);
            if (row == 1 && col > 0 && e.Button == MouseButtons.Left)
            {
                SortBy(_grid.GetVisibleColumns()[col - 1]);
                return;
            }
            if (row < 2 || _grid.TableOptions.AllowSelection == GridSelectionFlags.None) return;
            var record = _grid.Table.Elements[row].GetRecord();
            bool extend = (ModifierKeys & Keys.Control) != 0 && _grid.TableOptions.ListBoxSelectionMode == SelectionMode.MultiExtended;
            if (!extend) _grid.Table.SelectedRecords.Clear();
            if (!_grid.Table.SelectedRecords.Any(s => s.Record == record)) _grid.Table.SelectedRecords.Add(new SelectedRecord(record));
            Invalidate();
        }

        /// <summary>A header click sorts by that column, toggling the direction when it is already the sort.</summary>
        private void SortBy(GridColumnDescriptor column)
        {
            var sorted = _grid.TableDescriptor.SortedColumns;
            var name = column.Name;
            var current = sorted.FirstOrDefault(s => s.Name == name);
            var direction = current != null && current.SortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            var sort = new SortColumnDescriptor(name, direction) { Comparer = current?.Comparer };
            sorted.Clear();
            sorted.Add(sort);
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
            if (row == _hoverRow && col == _hoverCol) return;
            _hoverRow = row; _hoverCol = col;
            if (row >= 0 && col > 0) _grid.RaiseHoverEnter(row, col);
        }
    }
}
