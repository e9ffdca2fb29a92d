/*
 * Debounces typing into a search: each text change restarts a 300 ms timer, and when the timer
 * fires, or Enter is pressed, the current text goes to SearchService.Instance.Search under
 * SearchController.ClientName. Enter calls the same tick handler, which stops the timer first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business.Dictionary;
using CALRIRIX.Business.InstrumentProviderService;

namespace CALRIRIX.DictionaryViewer.Views
{
    /// <summary>
    /// The search box: a pause in typing searches the instruments for the text, as the dictionary's
    /// search client.
    /// </summary>
    public class SearchEntryControl : UserControl
    {
        private readonly TextBox _textBox;
        private readonly Timer _typingTimer;

        public SearchEntryControl()
        {
            _textBox = new TextBox
            {
                Location = new Point(4, 14),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                Name = "searchTextBox"
            };
            _typingTimer = new Timer { Interval = 300 };
            _typingTimer.Tick += OnTypingTimerTick;
            // Stop then Start restarts the countdown. Keys typed 100 ms apart give one search 300
            // ms after the last key.
            _textBox.TextChanged += (s, e) => { _typingTimer.Stop(); _typingTimer.Start(); };
            _textBox.KeyDown += OnKeyDown;
            Controls.Add(_textBox);
        }

        public string SearchText
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The 8 px leaves 4 px on each side, matching the box's x of 4. Math.Max keeps the
            // width at 0 when the control is narrower than 8 px.
            _textBox.Width = Math.Max(ClientSize.Width - 8, 0);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            OnTypingTimerTick(sender, e);
        }

        private void OnTypingTimerTick(object sender, EventArgs e)
        {
            // Stopping here cancels a pending tick, so pressing Enter does not search the same
            // text twice.
            _typingTimer.Stop();
            SearchService.Instance.Search(SearchController.ClientName, _textBox.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is not in Controls, so it is disposed here.
                _typingTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
