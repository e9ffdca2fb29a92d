using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.TradeBook.HistoryWindow;

namespace CALRIRIX.TradeBook.Controls.Filters
{
    /// <summary>
    /// A checked list of the values of a lookup table. The ticked values become the bound OR
    /// condition (one Is condition each) when the form hides with its changes accepted; no tick
    /// means no filter. The table is named "Filter" + the FilterName it filters (FilterSymbol,
    /// FilterStatus, ...), its first column holds the values.
    /// </summary>
    public class TextBoxLessFilterControl : UserControl, IFilterControl
    {
        private readonly ListView _listView = new ListView();
        /// <summary>
        /// Ticks are kept by value text, so values narrowed out of view by SearchText keep their
        /// ticks.
        /// </summary>
        private readonly HashSet<string> _checked = new HashSet<string>();
        private DataTable _values;
        private ORCondition _bound;
        private FilterName _filterName;
        private bool _selectionChanged;
        /// <summary>
        /// Setting Checked on items added in FillList raises ItemChecked, and this flag keeps those
        /// calls from editing _checked.
        /// </summary>
        private bool _filling;

        public TextBoxLessFilterControl()
        {
            Size = new Size(180, 220);
            MinimumSize = new Size(120, 80);
            BackColor = Color.Black;
            _listView.Dock = DockStyle.Fill;
            _listView.View = View.Details;
            _listView.HeaderStyle = ColumnHeaderStyle.None;
            _listView.CheckBoxes = true;
            _listView.FullRowSelect = true;
            _listView.BorderStyle = BorderStyle.None;
            _listView.BackColor = Theme.RowBackAlternating;
            _listView.ForeColor = Theme.RowText;
            _listView.Columns.Add(string.Empty);
            _listView.Resize += (sender, e) => _listView.Columns[0].Width = _listView.ClientSize.Width;
            _listView.ItemChecked += listView_ItemChecked;
            Controls.Add(_listView);
        }

        /// <summary>
        /// Ticked values are drawn in the highlight colour.
        /// </summary>
        public bool HighlightSelectedItems { get; set; }

        public void SetContent(DataTable values, ORCondition bound)
        {
            _values = values;
            _bound = bound;
            // TableName must be "Filter" followed by a FilterName, in any case, e.g.
            // "FilterStatus" gives Status. Any other name throws here.
            _filterName = (FilterName)Enum.Parse(typeof(FilterName), values.TableName.Substring("Filter".Length), true);
        }

        /// <summary>
        /// Empty text matches every value, because IndexOf of an empty string is 0. Overrides
        /// narrow the list.
        /// </summary>
        protected virtual string SearchText
        {
            get { return string.Empty; }
        }

        protected void FillList()
        {
            _filling = true;
            _listView.BeginUpdate();
            _listView.Items.Clear();
            // DefaultView, so the table's own sort and row filter apply.
            foreach (DataRowView row in _values.DefaultView)
            {
                // Only the first column is read.
                string value = row[0].ToString();
                if (value.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;
                ListViewItem item = _listView.Items.Add(value);
                item.Checked = _checked.Contains(value);
                Highlight(item);
            }
            _listView.EndUpdate();
            _filling = false;
        }

        private void Highlight(ListViewItem item)
        {
            // Resets the colour on untick as well, since items are reused.
            item.ForeColor = HighlightSelectedItems && item.Checked ? Theme.SelectionFront : _listView.ForeColor;
        }

        private void listView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Ticks set by FillList are already in _checked.
            if (_filling)
                return;
            if (e.Item.Checked)
                _checked.Add(e.Item.Text);
            else
                _checked.Remove(e.Item.Text);
            Highlight(e.Item);
        }

        private HashSet<string> BoundValues()
        {
            HashSet<string> values = new HashSet<string>();
            foreach (ConditionBase condition in _bound.Conditions)
                if (condition.Value != null)
                    values.Add(condition.Value);
            return values;
        }

        public virtual void FilterFormDisplaying()
        {
            _selectionChanged = false;
            // Each opening starts from the bound conditions, dropping ticks from an opening that
            // was cancelled.
            _checked.Clear();
            _checked.UnionWith(BoundValues());
            FillList();
        }

        public virtual void FilterFormDisplayed()
        {
            _listView.Focus();
        }

        public void FilterFormHiding(bool acceptChanges)
        {
            // Compared as sets: order does not matter, and ticked values hidden by the search
            // still count.
            _selectionChanged = acceptChanges && !BoundValues().SetEquals(_checked);
            if (!_selectionChanged)
                return;
            _bound.Conditions.Clear();
            // No ticks leave the condition empty, which means no filter. The conditions follow the
            // set's order, not the list's.
            foreach (string value in _checked)
                _bound.Conditions.Add(FilterUtils.CreateSingleCondition(_filterName.ToString(), SelectionType.Is, value));
        }

        public bool Filtered
        {
            get { return _bound != null && _bound.Conditions.Count > 0; }
        }

        public bool SelectionChanged
        {
            get { return _selectionChanged; }
        }
    }
}
