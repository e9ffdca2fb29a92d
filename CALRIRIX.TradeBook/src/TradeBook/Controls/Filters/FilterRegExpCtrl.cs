/*
 * A text filter control hosted in a FilterForm pop-up and bound by SetContent to a filter name and
 * an OR condition. When the pop-up is displaying, the text box is loaded with the first
 * condition's value. Once displayed, the box is focused with all its text selected. On an accepted
 * hide, a trimmed text that differs replaces all conditions with a single Is condition, or clears
 * them when empty. SelectionChanged tells whether the last hide changed the condition.
 */
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.TradeBook.HistoryWindow;

namespace CALRIRIX.TradeBook.Controls.Filters
{
    /// <summary>
    /// A text entry for one value or pattern; accepted text becomes the only condition of the
    /// bound OR condition, empty text clears it.
    /// </summary>
    public class FilterRegExpCtrl : UserControl, IFilterControl
    {
        private readonly TextBox _textBox = new TextBox();
        private FilterName _filterName;
        private ORCondition _bound;
        private bool _selectionChanged;

        public FilterRegExpCtrl()
        {
            _textBox.Dock = DockStyle.Fill;
            _textBox.BorderStyle = BorderStyle.FixedSingle;
            _textBox.BackColor = Theme.RowBack;
            _textBox.ForeColor = Theme.RowText;
            Controls.Add(_textBox);
            Size = new Size(150, _textBox.PreferredHeight);
        }

        public void SetContent(FilterName filterName, ORCondition bound)
        {
            _filterName = filterName;
            _bound = bound;
        }

        private string BoundValue()
        {
            // Only the first condition is shown, and a null value shows as empty.
            return _bound.Conditions.Count > 0 ? _bound.Conditions[0].Value ?? string.Empty : string.Empty;
        }

        public void FilterFormDisplaying()
        {
            // Reset on each showing, so a cancelled or unchanged hide reports false.
            _selectionChanged = false;
            _textBox.Text = BoundValue();
        }

        public void FilterFormDisplayed()
        {
            _textBox.Focus();
            _textBox.SelectAll();
        }

        public void FilterFormHiding(bool acceptChanges)
        {
            string text = _textBox.Text.Trim();
            // For example, a bound "ABC" and typed " ABC " trim to the same text, so nothing
            // changes. Escape passes acceptChanges false, which also leaves the condition
            // unchanged.
            _selectionChanged = acceptChanges && text != BoundValue();
            if (!_selectionChanged)
                return;
            // All conditions are removed, including any beyond the first, before the single new
            // one is added.
            _bound.Conditions.Clear();
            if (text.Length > 0)
                _bound.Conditions.Add(FilterUtils.CreateSingleCondition(_filterName.ToString(), SelectionType.Is, text));
        }

        public bool Filtered
        {
            // An unbound control counts as not filtering.
            get { return _bound != null && _bound.Conditions.Count > 0; }
        }

        public bool SelectionChanged
        {
            get { return _selectionChanged; }
        }
    }
}
