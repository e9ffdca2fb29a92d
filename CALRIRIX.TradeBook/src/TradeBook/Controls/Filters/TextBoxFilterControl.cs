using System;
using System.Windows.Forms;
using CALRIRIX.TradeBook.HistoryWindow;

namespace CALRIRIX.TradeBook.Controls.Filters
{
    /// <summary>
    /// The checked list with a search box above it: only values containing the typed text are
    /// listed, ticks on hidden values are kept.
    /// </summary>
    public class TextBoxFilterControl : TextBoxLessFilterControl
    {
        private readonly TextBox _searchTextBox = new TextBox();

        public TextBoxFilterControl()
        {
            _searchTextBox.Dock = DockStyle.Top;
            _searchTextBox.BorderStyle = BorderStyle.FixedSingle;
            _searchTextBox.BackColor = Theme.RowBack;
            _searchTextBox.ForeColor = Theme.RowText;
            _searchTextBox.TextChanged += (sender, e) => FillList();
            Controls.Add(_searchTextBox);
        }

        protected override string SearchText
        {
            get { return _searchTextBox.Text.Trim(); }
        }

        public override void FilterFormDisplaying()
        {
            _searchTextBox.Text = string.Empty;
            base.FilterFormDisplaying();
        }

        public override void FilterFormDisplayed()
        {
            _searchTextBox.Focus();
        }
    }
}
