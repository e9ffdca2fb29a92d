// Stand-in for DevExpress XtraGrid columns: a column reads its cells from the row objects'
// property named FieldName; visibility, order, width, sorting and grouping go to its view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowSort { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
    }

    public class GridColumn
    {
        private int _width = 75;
        private ColumnSortOrder _sortOrder;
        internal int _visibleIndex = -1, _sortIndex = -1, _groupIndex = -1;

        /// <summary>The view that holds the column; null until it is added to a view's Columns.</summary>
        public GridView View { get; internal set; }
        public string FieldName { get; set; } = "";
        public string Name { get; set; } = "";
        public string Caption { get; set; }
        public object Tag { get; set; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public RepositoryItem ColumnEdit { get; set; }

        public string GetCaption() => string.IsNullOrEmpty(Caption) ? FieldName : Caption;

        public int Width
        {
            get => _width;
            set { _width = Math.Max(value, 4); View?.LayoutChanged(); }
        }

        /// <summary>Position among the visible columns, -1 when hidden; setting it inserts the column there.</summary>
        public int VisibleIndex
        {
            get => View != null ? View.VisibleColumns.IndexOf(this) : _visibleIndex;
            set { if (View != null) View.SetVisibleIndex(this, value); else _visibleIndex = value; }
        }

        public bool Visible
        {
            get => VisibleIndex >= 0;
            set { if (value != Visible) VisibleIndex = value ? int.MaxValue : -1; }
        }

        public ColumnSortOrder SortOrder
        {
            get => _sortOrder;
            set
            {
                _sortOrder = value;
                _sortIndex = value == ColumnSortOrder.None ? -1 : _sortIndex >= 0 ? _sortIndex : int.MaxValue;
                View?.SortChanged();
            }
        }

        public int SortIndex
        {
            get => _sortIndex;
            set
            {
                _sortIndex = value;
                if (value < 0) _sortOrder = ColumnSortOrder.None;
                else if (_sortOrder == ColumnSortOrder.None) _sortOrder = ColumnSortOrder.Ascending;
                View?.SortChanged();
            }
        }

        /// <summary>Level of grouping by this column, -1 when not grouped.</summary>
        public int GroupIndex
        {
            get => _groupIndex;
            set { _groupIndex = value; View?.SortChanged(); }
        }

        public void BestFit() => View?.BestFit(this);

        internal void SetSort(ColumnSortOrder order, int index)
        {
            _sortOrder = order;
            _sortIndex = order == ColumnSortOrder.None ? -1 : index;
        }
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly List<GridColumn> _columns = new List<GridColumn>();
        private readonly GridView _view;
        internal GridColumnCollection(GridView view) { _view = view; }

        public int Count => _columns.Count;
        public GridColumn this[int index] => _columns[index];
        /// <summary>The column with that FieldName, else with that Name, else null.</summary>
        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName) ?? ColumnByName(fieldName);

        public GridColumn ColumnByFieldName(string fieldName) => _columns.FirstOrDefault(c => c.FieldName == fieldName);
        public GridColumn ColumnByName(string name) => _columns.FirstOrDefault(c => c.Name == name);

        public void Add(GridColumn column)
        {
            _columns.Add(column);
            column.View = _view;
            int index = column._visibleIndex;
            column._visibleIndex = -1;
            if (index >= 0) _view.SetVisibleIndex(column, index);
            _view.SortChanged();
        }

        /// <summary>A new visible column bound to fieldName.</summary>
        public GridColumn AddField(string fieldName)
        {
            // The new column is made visible here, placed after the other visible columns, unlike
            // DevExpress, where AddField adds the column hidden.
            var column = new GridColumn { FieldName = fieldName, Name = "col" + fieldName, _visibleIndex = int.MaxValue };
            Add(column);
            return column;
        }

        public void Clear()
        {
            foreach (var c in _columns.ToList()) { c.Visible = false; c.View = null; }
            _columns.Clear();
            _view.SortChanged();
        }

        public IEnumerator<GridColumn> GetEnumerator() => _columns.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
