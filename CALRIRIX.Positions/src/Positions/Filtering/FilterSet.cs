/*
 * FilterSet ties a list of position rows to one FilterForm per column. ApplyFilters sets each
 * row's Visible to 1 when all forms accept it and 0 otherwise, then returns the counts. FilterForm
 * keeps a static map from an owner control to its form list, so header code can Find a column's
 * form or CancelAll. A set registers that map entry when built and removes it in Dispose. Each
 * form keeps the values unticked in its CheckedListBox as hidden, reading a row's value from the
 * property named like the column. List add and delete events are passed on to AddedHandler and
 * RemovedHandler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.Business.Positions.Binding;
using CALRIRIX.Positions;

namespace Positions.Filtering
{
    /// <summary>How many rows a filter set holds and how many pass its filters.</summary>
    public class FilterSetStats
    {
        public FilterSetStats(int totalSize, int visibleSize)
        {
            TotalSize = totalSize;
            VisibleSize = visibleSize;
        }

        public int TotalSize { get; }
        public int VisibleSize { get; }

        public override string ToString()
        {
            // For example, "12 of 40" when 12 of 40 rows pass.
            return VisibleSize + " of " + TotalSize;
        }
    }

    /// <summary>
    /// The filters of a grid's rows: a row is shown (Visible = 1) when every filter form accepts it.
    /// Each form belongs to a column and is opened from that column's header.
    /// </summary>
    public class FilterSet<T> : IDisposable where T : PositionRowObject
    {
        private readonly AdaptedPositionList<T> _list;
        private readonly Control _owner;
        private readonly List<FilterForm> _forms = new List<FilterForm>();

        /// <summary>
        /// Invoked on ItemAdded and ItemDeleted list events respectively. Left null, those events
        /// are ignored.
        /// </summary>
        public MethodInvoker AddedHandler;
        public MethodInvoker RemovedHandler;

        public FilterSet(AdaptedPositionList<T> list, Control owner)
        {
            _list = list;
            _owner = owner;
            _list.ListChanged += OnListChanged;
            // The same list instance is registered, so forms added later through Add are found by
            // Find and CancelAll as well.
            FilterForm.Register(owner, _forms);
        }

        public void Add(FilterForm form)
        {
            // Values reads the list on each call, so the form always sees the current rows.
            form.Values = () => _list.ToList();
            _forms.Add(form);
        }

        public FilterSetStats ApplyFilters()
        {
            int visible = 0;
            foreach (T row in _list)
            {
                // With no forms, All is true for every row, so all rows become visible. A row
                // rejected by any one form gets 0.
                row.Visible = _forms.All(f => f.Accepts(row)) ? 1 : 0;
                visible += row.Visible;
            }
            return new FilterSetStats(_list.Count, visible);
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
                AddedHandler?.Invoke();
            else if (e.ListChangedType == ListChangedType.ItemDeleted)
                RemovedHandler?.Invoke();
        }

        public void Dispose()
        {
            _list.ListChanged -= OnListChanged;
            // Passing null removes this owner's entry from the static map.
            FilterForm.Register(_owner, null);
        }
    }

    /// <summary>The filter of one column: the values ticked in its list are shown (all when none is unticked).</summary>
    public class FilterForm : Form
    {
        /// <summary>
        /// One entry per owner control. A second FilterSet built for the same owner replaces the
        /// earlier list.
        /// </summary>
        private static readonly Dictionary<Control, List<FilterForm>> s_owners = new Dictionary<Control, List<FilterForm>>();
        private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        /// <summary>
        /// Values whose rows are filtered out. When empty, the form accepts every row.
        /// </summary>
        private readonly HashSet<string> _hidden = new HashSet<string>();
        private bool _sorted;

        internal Func<IEnumerable<PositionRowObject>> Values;

        public FilterForm(string columnName)
        {
            ColumnName = columnName;
            Text = columnName;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(200, 240);
            Controls.Add(_list);
            // ItemCheck fires before the check changes, so NewValue is the state being set.
            // Ticking a value shows its rows again, and unticking hides them.
            _list.ItemCheck += (s, e) => { string value = (string)_list.Items[e.Index]; if (e.NewValue == CheckState.Checked) _hidden.Remove(value); else _hidden.Add(value); };
            // Losing focus only hides the form, so its hidden values stay in force.
            Deactivate += (s, e) => Hide();
        }

        public string ColumnName { get; }

        public bool IsFiltering => _hidden.Count > 0;

        internal static void Register(Control owner, List<FilterForm> forms)
        {
            if (forms == null)
                s_owners.Remove(owner);
            else
                s_owners[owner] = forms;
        }

        /// <summary>The filter form of a grid's column; null when the column has none.</summary>
        public static FilterForm Find(Control owner, string columnName)
        {
            List<FilterForm> forms;
            return s_owners.TryGetValue(owner, out forms) ? forms.FirstOrDefault(f => f.ColumnName == columnName) : null;
        }

        /// <summary>Cancels every filter of a grid.</summary>
        public static void CancelAll(Control owner)
        {
            List<FilterForm> forms;
            if (s_owners.TryGetValue(owner, out forms))
                forms.ForEach(f => f.CancelFilter());
        }

        public bool Accepts(PositionRowObject row)
        {
            return _hidden.Count == 0 || !_hidden.Contains(ValueOf(row));
        }

        /// <summary>Sets which values are shown (null: all).</summary>
        public void SetShownValues(IEnumerable<string> values)
        {
            // Each current row value not in the given set is hidden. For example, rows holding A,
            // B and C with values {A} hide B and C. Given values that no row holds change nothing.
            _hidden.Clear();
            if (values != null)
                foreach (string value in Values().Select(ValueOf).Where(v => !values.Contains(v)))
                    _hidden.Add(value);
            RebuildFilterList();
        }

        public void CancelFilter()
        {
            _hidden.Clear();
            RebuildFilterList();
        }

        public void RebuildFilterList()
        {
            if (Values == null)
                return;
            // Hidden values are appended so they stay listed, unticked, after their rows are gone,
            // and can be ticked again. Distinct drops repeats.
            var values = Values().Select(ValueOf).Concat(_hidden).Distinct();
            _list.BeginUpdate();
            _list.Items.Clear();
            // Unsorted, the list keeps the order in which values first appear in the rows, with
            // hidden-only values after them.
            foreach (string value in _sorted ? values.OrderBy(v => v) : values)
                _list.Items.Add(value, !_hidden.Contains(value));
            _list.EndUpdate();
        }

        /// <summary>The account filter lists accounts sorted, like the other sorted filters.</summary>
        public void SetAccountFlag()
        {
            _sorted = true;
        }

        public void SetSorting()
        {
            _sorted = true;
        }

        public void ShowAt(Point screenLocation)
        {
            // The list is rebuilt on every showing, so it matches the current rows.
            RebuildFilterList();
            Location = screenLocation;
            Show();
            Activate();
        }

        private string ValueOf(PositionRowObject row)
        {
            // A missing property or a null value both give an empty string, so every such row
            // shares the value "".
            return Convert.ToString(row.GetType().GetProperty(ColumnName)?.GetValue(row, null)) ?? string.Empty;
        }
    }
}
