// Stand-in for the DevExpress GridView: the rows of its grid control's list, filtered
// (ActiveFilterString, find panel text), sorted (SortOrder/SortIndex, header clicks) and grouped
// (GroupIndex) into group rows with group summaries; row handles, selection, expansion, best fit,
// copy, export and layout save/restore. Written from the callers in part 011.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }

    public class GridOptionsView
    {
        /// <summary>
        /// In DevExpress, ShowGroupPanel, ShowIndicator and ColumnAutoWidth default to true; in
        /// this stub all three start false.
        /// </summary>
        public bool ShowGroupPanel { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ColumnAutoWidth { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public DefaultBoolean ShowHorizontalLines { get; set; }
        public DefaultBoolean ShowVerticalLines { get; set; }
        public GroupFooterShowMode GroupFooterShowMode { get; set; }
    }

    public class GridOptionsSelection
    {
        /// <summary>
        /// DevExpress starts MultiSelect as false; this stub starts it true, so Ctrl-clicks and
        /// Shift-clicks extend the selection unless a caller turns it off.
        /// </summary>
        public bool MultiSelect { get; set; } = true;
    }

    public class GridOptionsBehavior
    {
        /// <summary>
        /// DevExpress defaults Editable to true and ReadOnly to false; in this stub Editable starts
        /// false and ReadOnly starts true.
        /// </summary>
        public bool Editable { get; set; }
        public bool ReadOnly { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowSort { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
    }

    public class GridOptionsFind
    {
        public bool AlwaysVisible { get; set; }
    }

    /// <summary>
    /// DevExpress takes these colours from the current skin; in this stub they are fixed values.
    /// </summary>
    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject { BackColor = Color.White, ForeColor = Color.Black };
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject { BackColor = SystemColors.Control, ForeColor = Color.Black };
        public AppearanceObject GroupRow { get; } = new AppearanceObject { BackColor = Color.Gainsboro, ForeColor = Color.Black };
        public AppearanceObject GroupFooter { get; } = new AppearanceObject { BackColor = Color.WhiteSmoke, ForeColor = Color.Black };
        public AppearanceObject SelectedRow { get; } = new AppearanceObject { BackColor = SystemColors.Highlight, ForeColor = SystemColors.HighlightText };
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject HorzLine { get; } = new AppearanceObject { BackColor = Color.LightGray };
        public AppearanceObject VertLine { get; } = new AppearanceObject { BackColor = Color.LightGray };
        public AppearanceObject Empty { get; } = new AppearanceObject { BackColor = Color.White };
    }

    public class GridColumnSortInfoCollection
    {
        private readonly GridView _view;
        internal GridColumnSortInfoCollection(GridView view) { _view = view; }
        public int Count => _view.SortedColumns.Count;
        /// <summary>Unsorts every column that is not grouped.</summary>
        public void ClearSorting() => _view.ClearSorting();
    }

    public class GridView : BaseView
    {
        private class Group
        {
            public string Key;
            public int Level, Handle;
            public GridColumn Column;
            public object Value;
            public Group Parent;
            public bool Expanded;
            public readonly List<Group> Children = new List<Group>();
            public readonly List<int> Rows = new List<int>();
            public readonly Dictionary<GridGroupSummaryItem, object> Summary = new Dictionary<GridGroupSummaryItem, object>();
        }

        private IList _list;
        private readonly Dictionary<string, PropertyDescriptor> _props = new Dictionary<string, PropertyDescriptor>();
        private PropertyDescriptorCollection _itemProps;
        private List<int> _rows = new List<int>();
        private readonly Dictionary<int, int> _handleOfIndex = new Dictionary<int, int>();
        private readonly Dictionary<int, Group> _parentOf = new Dictionary<int, Group>();
        private List<Group> _groups = new List<Group>();
        private List<Group> _topGroups = new List<Group>();
        private readonly List<int> _visible = new List<int>();
        private readonly HashSet<string> _expanded = new HashSet<string>();
        private readonly HashSet<object> _selected = new HashSet<object>();
        private readonly List<GridColumn> _visibleOrder = new List<GridColumn>();
        private object _focused;
        private bool _dirty = true, _selectionChanged, _sortRaised;
        private int _update, _selectionLock, _topRowIndex;
        private string _filterString = "", _findText = "";
        private Func<int, bool> _filter;
        private GridViewInfo _viewInfo;
        private GridHitInfo _downHit;
        private GridColumn _resizing;
        private int _resizeX, _resizeWidth;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
            GroupSummary = new GridGroupSummaryItemCollection(this);
            SortInfo = new GridColumnSortInfoCollection(this);
        }

        public GridView(GridControl ownerGrid) : this() { GridControl = ownerGrid; }

        protected override string ViewName => "GridView";

        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
        public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
        public event RowGroupRowCellEventHandler CustomDrawGroupRowCell;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event RowStyleEventHandler RowStyle;
        public event CustomSummaryEventHandler CustomSummaryCalculate;
        public event RowEventHandler GroupRowExpanded;
        public event RowEventHandler GroupRowCollapsed;
        public event SelectionChangedEventHandler SelectionChanged;
        /// <summary>Raised after the sorting or grouping changed.</summary>
        public event EventHandler EndSorting;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseUp;
        public event EventHandler Click;
        public event EventHandler DoubleClick;

        public GridColumnCollection Columns { get; }
        public GridGroupSummaryItemCollection GroupSummary { get; }
        public GridColumnSortInfoCollection SortInfo { get; }
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();

        private int _rowHeight = -1;
        /// <summary>-1: the row font's height plus a margin.</summary>
        public int RowHeight { get => _rowHeight; set { _rowHeight = value; LayoutChanged(); } }

        internal List<GridColumn> VisibleOrder => _visibleOrder;

        /// <summary>The shown columns in order, after PreProcessVisibleColumnsList.</summary>
        public ReadOnlyCollection<GridColumn> VisibleColumns
        {
            get
            {
                var list = new ArrayList(_visibleOrder);
                PreProcessVisibleColumnsList(list);
                return list.Cast<GridColumn>().ToList().AsReadOnly();
            }
        }

        public ReadOnlyCollection<GridColumn> GroupedColumns =>
            Columns.Where(c => c._groupIndex >= 0).OrderBy(c => c._groupIndex).ToList().AsReadOnly();

        public ReadOnlyCollection<GridColumn> SortedColumns =>
            Columns.Where(c => c.SortOrder != ColumnSortOrder.None).OrderBy(c => c._sortIndex).ToList().AsReadOnly();

        public int GroupCount => GroupedColumns.Count;

        /// <summary>A filter over the rows' properties: terms "[Field] op value" (op =, &lt;&gt;, &gt;, &lt;, &gt;=, &lt;=; value a number, 'text', true or false) joined by AND.</summary>
        public string ActiveFilterString
        {
            get => _filterString;
            // DevExpress parses its full criteria language (Or, Not, In, Like, functions and
            // more). This stub splits the text on "and" and accepts only "[Field] op literal"
            // terms, throwing FormatException for anything else, Or included.
            set { _filterString = value ?? ""; _filter = ParseFilter(_filterString); RefreshData(); }
        }

        public bool ActiveFilterEnabled { get; set; } = true;
        public void ClearColumnsFilter() => ActiveFilterString = "";

        public string FindFilterText => _findText;
        public bool IsFindPanelVisible => GridControl != null && GridControl.FindBox.Visible;

        public void ShowFindPanel()
        {
            if (GridControl == null) return;
            GridControl.FindBox.Visible = true;
            GridControl.FindBox.Focus();
        }

        public void HideFindPanel()
        {
            if (GridControl == null || OptionsFind.AlwaysVisible) return;
            GridControl.FindBox.Visible = false;
            GridControl.FindBox.Text = "";
        }

        /// <summary>Keeps the rows in which some shown column's text contains the text, ignoring case.</summary>
        public void ApplyFindFilter(string text)
        {
            _findText = text ?? "";
            if (GridControl != null && GridControl.FindBox.Text != _findText) GridControl.FindBox.Text = _findText;
            RefreshData();
        }

        #region data

        internal override void OnGridControlChanged() { _viewInfo = null; DataSourceChanged(); }

        internal void DataSourceChanged()
        {
            _list = GridControl?.List;
            _itemProps = null;
            ReadProperties();
            RefreshData();
        }

        /// <summary>The row objects' properties, once the list can tell them (its item type, or its first row); then the default columns.</summary>
        private void ReadProperties()
        {
            var props = _list != null ? ListBindingHelper.GetListItemProperties(_list) : null;
            if (props == null || props.Count == 0) return;
            _itemProps = props;
            _props.Clear();
            if (Columns.Count == 0) PopulateColumns();
        }

        /// <summary>One visible column per property of the row objects.</summary>
        public void PopulateColumns()
        {
            BeginUpdate();
            Columns.Clear();
            if (_itemProps != null)
                foreach (PropertyDescriptor p in _itemProps) Columns.AddField(p.Name).Caption = p.DisplayName;
            EndUpdate();
        }

        public void BeginUpdate() => _update++;

        public void EndUpdate()
        {
            if (_update > 0) _update--;
            if (_update == 0) RefreshData();
        }

        /// <summary>Re-reads, filters, sorts, groups and sums the rows at the next use, and repaints.</summary>
        public void RefreshData()
        {
            _dirty = true;
            LayoutChanged();
        }

        public void LayoutChanged()
        {
            if (_update == 0) Invalidate();
        }

        public void RefreshRow(int rowHandle) => Invalidate();
        public void RefreshRowCell(int rowHandle, GridColumn column) => Invalidate();

        internal void SortChanged()
        {
            int i = 0;
            foreach (var c in Columns.Where(c => c._sortIndex >= 0).OrderBy(c => c._sortIndex)) c._sortIndex = i++;
            i = 0;
            foreach (var c in Columns.Where(c => c._groupIndex >= 0).OrderBy(c => c._groupIndex)) c._groupIndex = i++;
            _sortRaised = true;
            RefreshData();
        }

        private PropertyDescriptor Property(string field)
        {
            if (string.IsNullOrEmpty(field) || _itemProps == null) return null;
            if (!_props.TryGetValue(field, out var p)) _props[field] = p = _itemProps.Find(field, false);
            return p;
        }

        private object Value(int listIndex, GridColumn column) => Property(column.FieldName)?.GetValue(_list[listIndex]);

        private void EnsureData()
        {
            if (!_dirty) return;
            _dirty = false;
            int count = _list?.Count ?? 0;
            if (_itemProps == null) ReadProperties();
            var keys = GroupedColumns.Select(c => (c, c.SortOrder == ColumnSortOrder.Descending ? -1 : 1))
                .Concat(SortedColumns.Where(c => c._groupIndex < 0).Select(c => (c, c.SortOrder == ColumnSortOrder.Descending ? -1 : 1))).ToList();
            var rows = Enumerable.Range(0, count).Where(Passes).ToList();
            var values = rows.ToDictionary(i => i, i => keys.Select(k => Value(i, k.Item1)).ToArray());
            rows.Sort((a, b) =>
            {
                for (int k = 0; k < keys.Count; k++)
                {
                    int r = CompareValues(values[a][k], values[b][k]) * keys[k].Item2;
                    if (r != 0) return r;
                }
                return a.CompareTo(b);
            });
            _rows = rows;
            _handleOfIndex.Clear();
            for (int h = 0; h < rows.Count; h++) _handleOfIndex[rows[h]] = h;
            _groups = new List<Group>();
            _parentOf.Clear();
            var grouped = GroupedColumns;
            _topGroups = BuildGroups(null, Enumerable.Range(0, rows.Count).ToList(), grouped, values);
            BuildVisible();
            foreach (var g in _groups) foreach (var item in GroupSummary) g.Summary[item] = Summarize(g, item);
            if (_sortRaised) { _sortRaised = false; EndSorting?.Invoke(this, EventArgs.Empty); }
        }

        private List<Group> BuildGroups(Group parent, List<int> handles, IList<GridColumn> grouped, Dictionary<int, object[]> values)
        {
            var result = new List<Group>();
            int level = parent == null ? 0 : parent.Level + 1;
            if (level >= grouped.Count) { foreach (int h in handles) _parentOf[h] = parent; return result; }
            Group g = null;
            foreach (int h in handles)
            {
                object v = values[_rows[h]][level];
                if (g == null || CompareValues(g.Value, v) != 0)
                {
                    g = new Group { Level = level, Column = grouped[level], Value = v, Parent = parent, Handle = -(_groups.Count + 1) };
                    g.Key = (parent?.Key ?? "") + "\u001f" + v;
                    g.Expanded = _expanded.Contains(g.Key);
                    _groups.Add(g);
                    result.Add(g);
                }
                g.Rows.Add(h);
            }
            foreach (var child in result)
            {
                if (level + 1 < grouped.Count) child.Children.AddRange(BuildGroups(child, child.Rows, grouped, values));
                else foreach (int h in child.Rows) _parentOf[h] = child;
            }
            return result;
        }

        private void BuildVisible()
        {
            _visible.Clear();
            if (_topGroups.Count == 0 && GroupCount == 0) _visible.AddRange(Enumerable.Range(0, _rows.Count));
            else AddVisible(_topGroups);
            _topRowIndex = Math.Max(0, Math.Min(_topRowIndex, _visible.Count - 1));
        }

        private void AddVisible(List<Group> groups)
        {
            foreach (var g in groups)
            {
                _visible.Add(g.Handle);
                if (!g.Expanded) continue;
                if (g.Children.Count > 0) AddVisible(g.Children);
                else _visible.AddRange(g.Rows);
            }
        }

        private object Summarize(Group g, GridGroupSummaryItem item)
        {
            var column = Columns[item.FieldName ?? ""];
            var vals = column == null ? new List<object>() : g.Rows.Select(h => Value(_rows[h], column)).ToList();
            var numbers = vals.Where(IsNumber).Select(v => Convert.ToDecimal(v)).ToList();
            switch (item.SummaryType)
            {
                case SummaryItemType.Sum: return numbers.Sum();
                case SummaryItemType.Average: return numbers.Count > 0 ? (object)numbers.Average() : null;
                case SummaryItemType.Count: return g.Rows.Count;
                case SummaryItemType.Min: return vals.Where(v => v != null).OrderBy(v => v, Comparer<object>.Create(CompareValues)).FirstOrDefault();
                case SummaryItemType.Max: return vals.Where(v => v != null).OrderBy(v => v, Comparer<object>.Create(CompareValues)).LastOrDefault();
                case SummaryItemType.Custom:
                    var e = new CustomSummaryEventArgs { Item = item, SummaryProcess = CustomSummaryProcess.Start, RowHandle = g.Handle, GroupRowHandle = g.Handle, GroupLevel = g.Level };
                    CustomSummaryCalculate?.Invoke(this, e);
                    e.SummaryProcess = CustomSummaryProcess.Calculate;
                    for (int i = 0; i < g.Rows.Count; i++)
                    {
                        e.RowHandle = g.Rows[i]; e.FieldValue = vals.Count > i ? vals[i] : null; e.Row = GetRow(g.Rows[i]);
                        CustomSummaryCalculate?.Invoke(this, e);
                    }
                    e.SummaryProcess = CustomSummaryProcess.Finalize; e.RowHandle = g.Handle; e.FieldValue = null; e.Row = null;
                    CustomSummaryCalculate?.Invoke(this, e);
                    return e.TotalValue;
            }
            return null;
        }

        private bool Passes(int listIndex)
        {
            if (ActiveFilterEnabled && _filter != null && !_filter(listIndex)) return false;
            if (_findText.Length == 0) return true;
            return _visibleOrder.Any(c => c.DisplayFormat.GetDisplayText(Value(listIndex, c)).IndexOf(_findText, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        private Func<int, bool> ParseFilter(string text)
        {
            var terms = new List<Func<int, bool>>();
            foreach (var part in Regex.Split(text, @"\s+and\s+", RegexOptions.IgnoreCase).Where(p => p.Trim().Length > 0))
            {
                var m = Regex.Match(part.Trim().Trim('(', ')'), @"^\[(\w+)\]\s*(=|<>|!=|>=|<=|>|<)\s*(.+)$");
                if (!m.Success) throw new FormatException("Filter not understood: " + part);
                string field = m.Groups[1].Value, op = m.Groups[2].Value, literal = m.Groups[3].Value.Trim();
                object target = literal.StartsWith("'") ? literal.Trim('\'') : bool.TryParse(literal, out var b) ? b
                    : (object)decimal.Parse(literal, CultureInfo.InvariantCulture);
                terms.Add(i =>
                {
                    int r = CompareValues(Property(field)?.GetValue(_list[i]), target);
                    switch (op)
                    {
                        case "=": return r == 0;
                        case ">": return r > 0;
                        case "<": return r < 0;
                        case ">=": return r >= 0;
                        case "<=": return r <= 0;
                        default: return r != 0;
                    }
                });
            }
            return terms.Count == 0 ? null : (Func<int, bool>)(i => terms.All(t => t(i)));
        }

        private static bool IsNumber(object v) => v != null && Type.GetTypeCode(v.GetType()) >= TypeCode.SByte && Type.GetTypeCode(v.GetType()) <= TypeCode.Decimal;

        internal static int CompareValues(object a, object b)
        {
            if (a == null || a is DBNull) return b == null || b is DBNull ? 0 : -1;
            if (b == null || b is DBNull) return 1;
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            if (a.GetType() == b.GetType() && a is IComparable c) return c.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        #region rows

        /// <summary>Rows shown (group rows and the data rows of expanded groups).</summary>
        public int RowCount { get { EnsureData(); return _visible.Count; } }
        /// <summary>Data rows that pass the filters.</summary>
        public int DataRowCount { get { EnsureData(); return _rows.Count; } }

        public int TopRowIndex
        {
            get => _topRowIndex;
            set { _topRowIndex = Math.Max(0, Math.Min(value, _visible.Count - 1)); Invalidate(); }
        }

        public bool IsValidRowHandle(int rowHandle) { EnsureData(); return GroupAt(rowHandle) != null || IsDataRow(rowHandle); }
        public bool IsDataRow(int rowHandle) { EnsureData(); return rowHandle >= 0 && rowHandle < _rows.Count; }
        public bool IsGroupRow(int rowHandle) { EnsureData(); return GroupAt(rowHandle) != null; }

        private Group GroupAt(int rowHandle) => rowHandle < 0 && -rowHandle - 1 < _groups.Count ? _groups[-rowHandle - 1] : null;

        /// <summary>The row object of a data row; null for a group row.</summary>
        public object GetRow(int rowHandle) => IsDataRow(rowHandle) ? _list[_rows[rowHandle]] : null;

        public int GetDataSourceRowIndex(int rowHandle) => IsDataRow(rowHandle) ? _rows[rowHandle] : -1;

        /// <summary>The handle of the row at that index of the data source.</summary>
        public int GetRowHandle(int listSourceRowIndex) { EnsureData(); return _handleOfIndex.TryGetValue(listSourceRowIndex, out int h) ? h : GridControl.InvalidRowHandle; }

        public int FindRow(object row) => _list == null ? GridControl.InvalidRowHandle : GetRowHandle(_list.IndexOf(row));

        public int GetVisibleRowHandle(int visibleIndex) { EnsureData(); return visibleIndex >= 0 && visibleIndex < _visible.Count ? _visible[visibleIndex] : GridControl.InvalidRowHandle; }
        public int GetVisibleIndex(int rowHandle) { EnsureData(); return _visible.IndexOf(rowHandle); }

        public object GetRowCellValue(int rowHandle, string fieldName) => Columns[fieldName] is GridColumn c ? GetRowCellValue(rowHandle, c) : null;

        /// <summary>The cell's value; for a group row, the group's value in its grouping column.</summary>
        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            if (IsDataRow(rowHandle)) return Value(_rows[rowHandle], column);
            var g = GroupAt(rowHandle);
            return g != null && g.Column == column ? g.Value : null;
        }

        public string GetRowCellDisplayText(int rowHandle, GridColumn column) => GetDisplayText(rowHandle, column, GetRowCellValue(rowHandle, column));

        internal string GetDisplayText(int rowHandle, GridColumn column, object value)
        {
            var e = new CustomColumnDisplayTextEventArgs(column, value, column.DisplayFormat.GetDisplayText(value), GetDataSourceRowIndex(rowHandle), IsGroupRow(rowHandle));
            CustomColumnDisplayText?.Invoke(this, e);
            return e.DisplayText ?? "";
        }

        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            if (Columns[fieldName] is GridColumn c) SetRowCellValue(rowHandle, c, value);
        }

        /// <summary>Writes the row object's property; a read-only property or a value of another type is left alone.</summary>
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            var p = Property(column.FieldName);
            if (!IsDataRow(rowHandle) || p == null || p.IsReadOnly || (value != null && !p.PropertyType.IsInstanceOfType(value))) return;
            p.SetValue(GetRow(rowHandle), value);
            RefreshData();
        }

        /// <summary>Group rows have level 0 at the top; data rows are one level below the innermost group.</summary>
        public int GetRowLevel(int rowHandle) { EnsureData(); return GroupAt(rowHandle)?.Level ?? GroupCount; }

        /// <summary>The group row holding the row, or InvalidRowHandle at the top.</summary>
        public int GetParentRowHandle(int rowHandle)
        {
            EnsureData();
            var g = GroupAt(rowHandle);
            if (g != null) return g.Parent?.Handle ?? GridControl.InvalidRowHandle;
            return _parentOf.TryGetValue(rowHandle, out var owner) && owner != null ? owner.Handle : GridControl.InvalidRowHandle;
        }

        public int GetChildRowCount(int rowHandle) { var g = GroupOf(rowHandle); return g == null ? 0 : g.Children.Count > 0 ? g.Children.Count : g.Rows.Count; }

        public int GetChildRowHandle(int rowHandle, int childIndex)
        {
            var g = GroupOf(rowHandle);
            if (g == null || childIndex < 0 || childIndex >= GetChildRowCount(rowHandle)) return GridControl.InvalidRowHandle;
            return g.Children.Count > 0 ? g.Children[childIndex].Handle : g.Rows[childIndex];
        }

        /// <summary>The first data row of the group.</summary>
        public int GetDataRowHandleByGroupRowHandle(int groupRowHandle) { var g = GroupOf(groupRowHandle); return g != null && g.Rows.Count > 0 ? g.Rows[0] : GridControl.InvalidRowHandle; }

        public object GetGroupRowValue(int rowHandle) => GroupOf(rowHandle)?.Value;
        public object GetGroupRowValue(int rowHandle, GridColumn column) => GroupOf(rowHandle) is Group g && g.Column == column ? g.Value : null;

        public object GetGroupSummaryValue(int rowHandle, GridGroupSummaryItem item) =>
            GroupOf(rowHandle) is Group g && g.Summary.TryGetValue(item, out var v) ? v : null;

        private Group GroupOf(int rowHandle) { EnsureData(); return GroupAt(rowHandle); }

        internal bool IsInGroup(int rowHandle, int groupHandle)
        {
            for (int h = rowHandle; h != GridControl.InvalidRowHandle; h = GetParentRowHandle(h))
                if (h == groupHandle) return true;
            return false;
        }

        public bool GetRowExpanded(int rowHandle) => GroupOf(rowHandle)?.Expanded ?? false;
        public void ExpandGroupRow(int rowHandle) => SetRowExpanded(rowHandle, true);
        public void CollapseGroupRow(int rowHandle) => SetRowExpanded(rowHandle, false);

        public void SetRowExpanded(int rowHandle, bool expanded)
        {
            var g = GroupOf(rowHandle);
            if (g == null || g.Expanded == expanded) return;
            g.Expanded = expanded;
            if (expanded) _expanded.Add(g.Key); else _expanded.Remove(g.Key);
            BuildVisible();
            (expanded ? GroupRowExpanded : GroupRowCollapsed)?.Invoke(this, new RowEventArgs(rowHandle));
        }

        public void ExpandAllGroups() { EnsureData(); foreach (var g in _groups) SetRowExpanded(g.Handle, true); }
        public void CollapseAllGroups() { EnsureData(); foreach (var g in _groups) SetRowExpanded(g.Handle, false); }

        public void ClearGrouping()
        {
            foreach (var c in Columns) c._groupIndex = -1;
            _expanded.Clear();
            SortChanged();
        }

        public void ClearSorting()
        {
            foreach (var c in Columns.Where(c => c._groupIndex < 0)) { c.SortOrder = ColumnSortOrder.None; }
            SortChanged();
        }

        internal void SetVisibleIndex(GridColumn column, int index)
        {
            _visibleOrder.Remove(column);
            if (index >= 0) _visibleOrder.Insert(Math.Min(index, _visibleOrder.Count), column);
            RefreshData();
        }

        /// <summary>Lets a view leave columns out of the shown ones.</summary>
        protected virtual void PreProcessVisibleColumnsList(ArrayList tempList) { }

        /// <summary>A header click: cycles the column's sort (ascending, descending); Control adds to the other sorted columns instead of replacing them.</summary>
        protected virtual void DoMouseSortColumn(GridColumn column, Keys key)
        {
            // In DevExpress, Shift-click adds the column to the existing sort and Ctrl-click
            // clears that column's sort. In this stub, Control adds the column to the sort and
            // Shift acts as a plain click.
            if (!OptionsCustomization.AllowSort || !column.OptionsColumn.AllowSort) return;
            var next = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            BeginUpdate();
            if ((key & Keys.Control) == 0)
                foreach (var c in Columns.Where(c => c != column && c._groupIndex < 0)) c.SortOrder = ColumnSortOrder.None;
            column.SortOrder = next;
            EndUpdate();
        }

        #endregion

        #region selection

        public int SelectedRowsCount => GetSelectedRows().Length;

        private object KeyOf(int rowHandle) => IsDataRow(rowHandle) ? GetRow(rowHandle) : (object)GroupAt(rowHandle)?.Key;

        /// <summary>Selected handles in display order (group rows included), expanded or not.</summary>
        public int[] GetSelectedRows()
        {
            EnsureData();
            return _groups.Select(g => g.Handle).Concat(Enumerable.Range(0, _rows.Count))
                .Where(h => _selected.Contains(KeyOf(h))).OrderBy(h => _visible.IndexOf(h) < 0 ? int.MaxValue : _visible.IndexOf(h)).ToArray();
        }

        public bool IsRowSelected(int rowHandle) => KeyOf(rowHandle) is object k && _selected.Contains(k);

        public int FocusedRowHandle
        {
            get
            {
                EnsureData();
                if (_focused is string key) return _groups.FirstOrDefault(g => g.Key == key)?.Handle ?? GridControl.InvalidRowHandle;
                return _focused == null ? GridControl.InvalidRowHandle : FindRow(_focused);
            }
            set { _focused = KeyOf(value); Invalidate(); }
        }

        public void SelectRow(int rowHandle) { if (KeyOf(rowHandle) is object k && _selected.Add(k)) OnSelection(CollectionChangeAction.Add, rowHandle); }
        public void UnselectRow(int rowHandle) { if (KeyOf(rowHandle) is object k && _selected.Remove(k)) OnSelection(CollectionChangeAction.Remove, rowHandle); }

        /// <summary>Selects the shown rows between the two handles, both included.</summary>
        public void SelectRange(int startRowHandle, int endRowHandle)
        {
            int a = GetVisibleIndex(startRowHandle), b = GetVisibleIndex(endRowHandle);
            if (a < 0 || b < 0) return;
            BeginSelection();
            for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++) SelectRow(_visible[i]);
            EndSelection();
        }

        public void SelectAll()
        {
            BeginSelection();
            EnsureData();
            foreach (var h in _visible) SelectRow(h);
            EndSelection();
        }

        public void ClearSelection()
        {
            if (_selected.Count == 0) return;
            _selected.Clear();
            OnSelection(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle);
        }

        public void BeginSelection() => _selectionLock++;

        public void EndSelection()
        {
            if (_selectionLock > 0 && --_selectionLock == 0 && _selectionChanged)
            {
                _selectionChanged = false;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));
            }
        }

        private void OnSelection(CollectionChangeAction action, int rowHandle)
        {
            Invalidate();
            if (_selectionLock > 0) { _selectionChanged = true; return; }
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(action, rowHandle));
        }

        #endregion

        #region copy, export, layout

        /// <summary>The selected data rows (else the focused row) as tab-separated text with a header line.</summary>
        public void CopyToClipboard()
        {
            var rows = GetSelectedRows().Where(IsDataRow).ToList();
            if (rows.Count == 0 && IsDataRow(FocusedRowHandle)) rows.Add(FocusedRowHandle);
            if (rows.Count > 0) Clipboard.SetDataObject(new DataObject(DataFormats.UnicodeText, GetText(rows)), true);
        }

        /// <summary>
        /// ExportToXls calls this method, so in this stub an .xls path gets plain tab-separated
        /// text, where DevExpress writes an Excel workbook.
        /// </summary>
        public void ExportToText(string path) { EnsureData(); File.WriteAllText(path, GetText(Enumerable.Range(0, _rows.Count))); }
        /// <summary>Writes the same tab-separated text as ExportToText.</summary>
        public void ExportToXls(string path) => ExportToText(path);

        private string GetText(IEnumerable<int> rows)
        {
            var columns = VisibleColumns;
            var sb = new StringBuilder(string.Join("\t", columns.Select(c => c.GetCaption()))).AppendLine();
            foreach (int h in rows) sb.AppendLine(string.Join("\t", columns.Select(c => GetRowCellDisplayText(h, c))));
            return sb.ToString();
        }

        public void SaveLayoutToXml(string path) { using (var s = File.Create(path)) SaveLayoutToStream(s); }
        public void RestoreLayoutFromXml(string path) { using (var s = File.OpenRead(path)) RestoreLayoutFromStream(s); }

        /// <summary>Per column: Name, FieldName, VisibleIndex, Width, SortOrder, SortIndex, GroupIndex.</summary>
        public void SaveLayoutToStream(Stream stream)
        {
            // DevExpress saves many more settings (the filter and view options among them) in its
            // own layout format. This stub writes only RowHeight and the listed column attributes
            // in a GridLayout element, so its files are not in the DevExpress layout format.
            new XElement("GridLayout", new XAttribute("RowHeight", RowHeight),
                Columns.Select(c => new XElement("Column", new XAttribute("Name", c.Name ?? ""), new XAttribute("FieldName", c.FieldName ?? ""),
                    new XAttribute("VisibleIndex", c.VisibleIndex), new XAttribute("Width", c.Width), new XAttribute("SortOrder", c.SortOrder),
                    new XAttribute("SortIndex", c.SortIndex), new XAttribute("GroupIndex", c.GroupIndex)))).Save(stream);
        }

        /// <summary>Columns are matched by Name, else FieldName; columns the layout does not name are left as they are.</summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
            var root = XElement.Load(stream);
            BeginUpdate();
            _rowHeight = (int?)root.Attribute("RowHeight") ?? _rowHeight;
            var saved = new List<(GridColumn, int)>();
            foreach (var x in root.Elements("Column"))
            {
                string name = (string)x.Attribute("Name");
                var c = (name != "" ? Columns.ColumnByName(name) : null) ?? Columns.ColumnByFieldName((string)x.Attribute("FieldName"));
                if (c == null) continue;
                c.Width = (int)x.Attribute("Width");
                c.SetSort(Enum.TryParse((string)x.Attribute("SortOrder"), out ColumnSortOrder o) ? o : ColumnSortOrder.None, (int)x.Attribute("SortIndex"));
                c._groupIndex = (int)x.Attribute("GroupIndex");
                c.Visible = false;
                saved.Add((c, (int)x.Attribute("VisibleIndex")));
            }
            foreach (var (c, index) in saved.Where(s => s.Item2 >= 0).OrderBy(s => s.Item2)) c.VisibleIndex = index;
            SortChanged();
            EndUpdate();
        }

        /// <summary>Each shown column as wide as its header or its widest text among the first rows.</summary>
        public void BestFitColumns()
        {
            BeginUpdate();
            foreach (var c in VisibleColumns) BestFit(c);
            EndUpdate();
        }

        internal void BestFit(GridColumn column)
        {
            EnsureData();
            var font = Appearance.Row.Font ?? GridControl?.Font ?? Control.DefaultFont;
            int width = TextRenderer.MeasureText(column.GetCaption(), Appearance.HeaderPanel.Font ?? font).Width + 16;
            foreach (int h in Enumerable.Range(0, Math.Min(_rows.Count, 200)))
                width = Math.Max(width, TextRenderer.MeasureText(GetRowCellDisplayText(h, column), font).Width + 8);
            column.Width = width;
        }

        #endregion

        #region view info, painting and mouse

        /// <summary>The view info that the grid's registrator for this view's ViewName makes.</summary>
        public BaseViewInfo GetViewInfo() =>
            _viewInfo ?? (_viewInfo = GridControl?.AvailableViews[ViewName]?.CreateViewInfo(this) as GridViewInfo ?? new GridViewInfo(this));

        private GridViewInfo Info => (GridViewInfo)GetViewInfo();

        public GridHitInfo CalcHitInfo(Point pt) { EnsureData(); return Info.CalcHitInfo(pt); }
        public GridHitInfo CalcHitInfo(int x, int y) => CalcHitInfo(new Point(x, y));

        internal void Paint(Graphics g) { EnsureData(); Info.Paint(g); }

        internal void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) => CustomDrawCell?.Invoke(this, e);
        internal void RaiseCustomDrawColumnHeader(ColumnHeaderCustomDrawEventArgs e) => CustomDrawColumnHeader?.Invoke(this, e);
        internal void RaiseCustomDrawGroupRow(RowObjectCustomDrawEventArgs e) => CustomDrawGroupRow?.Invoke(this, e);
        internal void RaiseCustomDrawGroupRowCell(RowGroupRowCellEventArgs e) => CustomDrawGroupRowCell?.Invoke(this, e);
        internal void RaiseRowStyle(RowStyleEventArgs e) => RowStyle?.Invoke(this, e);
        internal void RaiseCustomRowCellEdit(CustomRowCellEditEventArgs e) => CustomRowCellEdit?.Invoke(this, e);
        internal void RaiseClick(EventArgs e) => Click?.Invoke(this, e);

        internal void OnMouseDown(MouseEventArgs e)
        {
            var hit = _downHit = CalcHitInfo(e.Location);
            if (e.Button == MouseButtons.Left)
            {
                if (hit.HitTest == GridHitTest.ColumnEdge) { _resizing = hit.Column; _resizeX = e.X; _resizeWidth = hit.Column.Width; }
                else if (hit.HitTest == GridHitTest.RowGroupButton) SetRowExpanded(hit.RowHandle, !GetRowExpanded(hit.RowHandle));
                else if (hit.InRow) ClickRow(hit.RowHandle);
            }
            MouseDown?.Invoke(this, e);
        }

        private void ClickRow(int rowHandle)
        {
            var keys = Control.ModifierKeys;
            int focused = FocusedRowHandle;
            if (OptionsSelection.MultiSelect && (keys & Keys.Control) != 0)
            {
                if (IsRowSelected(rowHandle)) UnselectRow(rowHandle); else SelectRow(rowHandle);
            }
            else if (OptionsSelection.MultiSelect && (keys & Keys.Shift) != 0 && IsValidRowHandle(focused))
            {
                BeginSelection(); ClearSelection(); SelectRange(focused, rowHandle); EndSelection();
                return;
            }
            else { BeginSelection(); ClearSelection(); SelectRow(rowHandle); EndSelection(); }
            FocusedRowHandle = rowHandle;
        }

        internal void OnMouseMove(MouseEventArgs e)
        {
            if (_resizing != null) _resizing.Width = _resizeWidth + e.X - _resizeX;
            else if (GridControl != null && e.Button == MouseButtons.None)
                GridControl.Cursor = CalcHitInfo(e.Location).HitTest == GridHitTest.ColumnEdge ? Cursors.VSplit : Cursors.Default;
            MouseMove?.Invoke(this, e);
        }

        internal void OnMouseUp(MouseEventArgs e)
        {
            var hit = CalcHitInfo(e.Location);
            if (e.Button == MouseButtons.Left && _resizing == null && _downHit?.HitTest == GridHitTest.Column && hit.HitTest == GridHitTest.Column && hit.Column == _downHit.Column)
                DoMouseSortColumn(hit.Column, Control.ModifierKeys);
            _resizing = null;
            MouseUp?.Invoke(this, e);
        }

        internal void OnDoubleClick(EventArgs e)
        {
            if (_downHit != null && _downHit.HitTest == GridHitTest.GroupRow) SetRowExpanded(_downHit.RowHandle, !GetRowExpanded(_downHit.RowHandle));
            DoubleClick?.Invoke(this, e);
        }

        #endregion
    }
}
