using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.TradeBook.Controls.Filters
{
    /// <summary>
    /// Borderless pop-up holding one filter control. Enter or a click elsewhere accepts the
    /// changes, Escape drops them; either way the form hides and the control is told first.
    /// </summary>
    public class FilterForm : Form
    {
        private readonly IFilterControl _filterControl;
        private bool _hiding;

        public FilterForm(IFilterControl filterControl)
        {
            _filterControl = filterControl;
            Control control = (Control)filterControl;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.Black;
            ClientSize = control.Size;
            control.Dock = DockStyle.Fill;
            // The control may be resized by its owner (the symbol column's width), the form follows.
            control.SizeChanged += (sender, e) => ClientSize = control.Size;
            Controls.Add(control);
        }

        public IFilterControl FilterControl
        {
            get { return _filterControl; }
        }

        public void ShowFilter(Form owner, Point screenLocation)
        {
            Location = screenLocation;
            _filterControl.FilterFormDisplaying();
            if (owner != null && Owner != owner)
                Owner = owner;
            Show();
            Activate();
            _filterControl.FilterFormDisplayed();
        }

        private void HideFilter(bool acceptChanges)
        {
            // Hiding deactivates the form, which must not hide it a second time.
            if (!Visible || _hiding)
                return;
            _hiding = true;
            _filterControl.FilterFormHiding(acceptChanges);
            Hide();
            _hiding = false;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            HideFilter(true);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape || keyData == Keys.Enter)
            {
                HideFilter(keyData == Keys.Enter);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The form is kept for the next column; only the owner's own closing disposes it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                HideFilter(false);
            }
            base.OnFormClosing(e);
        }
    }
}
