/*
 * A launcher plugin control that scrolls a ticker of stocks. UniqueID must be set before
 * PluginParam, whose setter builds the wanted stock list from a saved screen or from XML
 * parameters and counts the window in a static ConfigManager shared by all ticker windows. OnLoad
 * applies the saved size and top-most setting, then resolves each stock's instrument on a
 * thread-pool thread. It then marshals back to AddStocks, which feeds the stocks to the pricing
 * and animation controllers and hides the loading panel. Pricing reports contention to
 * ShowContention, which toggles an orange notice with a resubscribe button. When the window
 * closes, its settings are registered for saving and the window count drops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CALRIRIX.Business;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.Ticker.Internal.Business;

namespace CALRIRIX.Ticker.Internal.Controls
{
    /// <summary>
    /// The ticker window (launcher component TICKER, opened by TickerLauncher): the tape of the stocks
    /// of its parameters, or of the screen ConfigManager saved under its UniqueID, with "Loading..."
    /// until their instruments are known, a contention notice and a menu for speed, direction, stop
    /// scrolling, always on top and close. The windows share one ConfigManager, which saves them when
    /// the last one closes; the next window opened reads them again.
    /// </summary>
    public class TickerCtrl : UserControl, IL2DotNetLauncherPlugin
    {
        /// <summary>
        /// Created by the first window whose PluginParam is set while the count is zero. A window
        /// opened after all have closed gets a new instance.
        /// </summary>
        private static ConfigManager s_config;
        /// <summary>
        /// Windows whose PluginParam was set and whose form has not yet closed.
        /// </summary>
        private static int s_screens;

        private readonly IContainer components = new Container();
        private readonly AnimationPanel _animationPanel = new AnimationPanel();
        private readonly LoadingCtrl _loading = new LoadingCtrl();
        private readonly Panel _contention = new Panel();
        private readonly Label _contentionText = new Label();
        private readonly AnimationController _animation;
        private readonly PricingController _pricing;
        private readonly List<Stock> _stocks = new List<Stock>();
        /// <summary>
        /// Either the saved screen's list or the stocks read from the parameters. This same list is
        /// saved on close.
        /// </summary>
        private List<Stock> _wanted = new List<Stock>();
        private ConfigManager.Screen _screen;
        private string _name = string.Empty;
        /// <summary>
        /// 0 means no notice, 1 slot expired, 2 no slot available. Written with Interlocked, and
        /// the UI is updated through BeginInvoke, so ShowContention can be called off the UI
        /// thread.
        /// </summary>
        private int _contentionState;

        public event EventHandler PluginClosed;

        public TickerCtrl()
        {
            BackColor = Color.Black;
            // Five sprites wide and one sprite high.
            Size = new Size(Sprite.Width * 5, Sprite.Height);
            _animationPanel.Dock = DockStyle.Fill;
            _contentionText.ForeColor = Color.Orange;
            _contentionText.Dock = DockStyle.Fill;
            var resubscribe = new Button { Text = Word("Ticker_Resubscribe"), Dock = DockStyle.Right, AutoSize = true, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            // _pricing is read when clicked, after the constructor has assigned it below.
            resubscribe.Click += (s, e) => _pricing.ContentionResubscribe();
            _contention.Controls.AddRange(new Control[] { _contentionText, resubscribe });
            _contention.Dock = DockStyle.Right;
            _contention.Width = 260;
            _contention.Visible = false;
            Controls.AddRange(new Control[] { _loading, _animationPanel, _contention });
            // The loading control covers the tape until AddStocks hides it.
            _loading.BringToFront();

            _animation = new AnimationController(components) { Stocks = _stocks };
            _animation.Control = this;
            _pricing = new PricingController(components);
            _pricing.NotificationNeedToShowContentionPanel += ShowContention;

            var stop = new ToolStripMenuItem(Word("Ticker_StopScrolling"));
            // Flips the check mark and passes the new state to StartPermamentlyDisabled in one
            // assignment chain.
            stop.Click += (s, e) => _animation.StartPermamentlyDisabled = stop.Checked = !stop.Checked;
            var topMost = new ToolStripMenuItem(Word("Ticker_AlwaysOnTop"));
            topMost.Click += (s, e) => ParentForm.TopMost = topMost.Checked = !topMost.Checked;
            var menu = new ContextMenuStrip(components);
            menu.Items.AddRange(new ToolStripItem[]
            {
                Choices("Ticker_Speed", () => _animation.Speed, v => _animation.Speed = v),
                Choices("Ticker_Direction", () => _animation.Direction, SetDirection),
                stop, topMost, new ToolStripSeparator(),
                new ToolStripMenuItem(Word("Ticker_Close"), null, (s, e) => PluginClosed?.Invoke(this, EventArgs.Empty))
            });
            // The form's TopMost may have come from a saved screen in OnLoad, so the check mark is
            // refreshed from it on each opening.
            menu.Opening += (s, e) => topMost.Checked = ParentForm.TopMost;
            _animationPanel.ContextMenuStrip = menu;
        }

        public AnimationPanel AnimationPanel
        {
            get { return _animationPanel; }
        }

        public string UniqueID { get; set; }

        public string DataID
        {
            get { return _name; }
        }

        public bool RestoreLocationAfterShutdown
        {
            get { return true; }
        }

        /// <summary>The size is kept with the ticker's own settings (ConfigManager).</summary>
        public bool RestoreSizeAfterShutdown
        {
            get { return false; }
        }

        public bool RepositionAllowed
        {
            get { return true; }
        }

        /// <summary>&lt;Name&gt; and &lt;Stocks&gt;&lt;Stock Symbol=".." Sfx=".."&gt;display&lt;/Stock&gt;..., unless a
        /// screen of this UniqueID was saved.</summary>
        public PluginParameters PluginParam
        {
            set
            {
                // Post-increment, so only the window that finds the count at zero creates the
                // ConfigManager. For example, two open windows give 2, both closing gives 0, and
                // the next window creates a new one.
                if (s_screens++ == 0)
                    s_config = new ConfigManager();
                if (s_config.ScreenRegistered(UniqueID))
                {
                    _screen = s_config[UniqueID];
                    _name = _screen.Name;
                    // The saved screen's list instance is used directly, not copied here.
                    _wanted = _screen.Stocks;
                    _animation.Speed = _screen.Speed;
                    _animation.Direction = _screen.Direction;
                }
                else
                {
                    _name = value.GetValue("Name") ?? string.Empty;
                    var doc = new XmlDocument();
                    // The parameters are wrapped in one root element, so several top-level
                    // elements such as Name and Stocks parse as a single document.
                    doc.LoadXml("<Args>" + value.Parameters + "</Args>");
                    foreach (XmlElement stock in doc.SelectNodes("/Args/Stocks/Stock"))
                        _wanted.Add(new Stock(stock.GetAttribute("Symbol"), stock.InnerText));
                }
                s_config.ScreenOpened(UniqueID);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Form window = ParentForm;
            window.Text = _name;
            if (_screen != null)
            {
                window.Size = _screen.ScreenSize;
                window.TopMost = _screen.TopMost;
            }
            window.FormClosed += WindowClosed;
            // Centres the loading control vertically at the left edge.
            _loading.Location = new Point(0, (Height - _loading.Height) / 2);
            // Instrument lookups run off the UI thread. Their results are written into the stock
            // objects before AddStocks reads them on the UI thread.
            ThreadPool.QueueUserWorkItem(state =>
            {
                foreach (Stock stock in _wanted)
                    stock.Instrument = InstrumentDefinitionService.Instance.GetInstrument(stock.Symbol);
                // If the control was disposed or has no handle by then, the stocks are never
                // added.
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke(new MethodInvoker(AddStocks));
            });
        }

        /// <summary>The tape takes the stocks one by one (each new tile is laid out from the previous ones).</summary>
        private void AddStocks()
        {
            _animation.AnimationIgnoreStart = true;
            foreach (Stock stock in _wanted)
            {
                // The index equals the stock's position in _stocks, so the third stock gets 2.
                stock.IndexInCollection = _stocks.Count;
                _stocks.Add(stock);
                _pricing.AddInstrument(stock);
                _animation.AddStock(stock);
            }
            _loading.Visible = false;
            _animation.AnimationIgnoreStart = false;
            _animation.StocksAdded();
            _animation.Show();
        }

        private void SetDirection(AnimationController.EDirection direction)
        {
            // The tape is stopped before its direction changes, and Show starts it again.
            _animation.AnimationStop();
            _animation.Direction = direction;
            _animation.Show();
        }

        /// <summary>Raised for each price batch; the notice changes only when the state does.</summary>
        private void ShowContention(bool showContention, bool noSlotAvailable)
        {
            // For example, contention with no slot gives 2. A second identical report finds 2
            // already stored and returns without touching the UI.
            int state = showContention ? (noSlotAvailable ? 2 : 1) : 0;
            if (Interlocked.Exchange(ref _contentionState, state) == state)
                return;
            BeginInvoke(new MethodInvoker(() =>
            {
                // The text is set even when the notice is being hidden, but it is seen only while
                // showContention is true.
                _contentionText.Text = Word(noSlotAvailable ? "Ticker_NoSlotAvailable" : "Ticker_SlotExpired");
                _contention.Visible = showContention;
            }));
        }

        private void WindowClosed(object sender, FormClosedEventArgs e)
        {
            Form window = ParentForm;
            _pricing.Shutdown();
            _animation.StartPermamentlyDisabled = true;
            // When maximised or minimised, RestoreBounds gives the normal-state size, so that is
            // the size saved.
            s_config.RegisterScreenForSaveToConfig(UniqueID, _name, window.WindowState == FormWindowState.Normal ? window.Size : window.RestoreBounds.Size,
                window.TopMost, _animation.Speed, _animation.Direction, _wanted);
            s_config.ScreenClosed(UniqueID);
            // Brings the shared count back down, letting a later first window create a fresh
            // ConfigManager.
            s_screens--;
        }

        /// <summary>
        /// Builds a submenu with one item per value of the enum T, each tagged with its value. The
        /// item equal to get() is checked again each time the submenu opens.
        /// </summary>
        private static ToolStripMenuItem Choices<T>(string key, Func<T> get, Action<T> set)
        {
            var menu = new ToolStripMenuItem(Word(key));
            foreach (T value in Enum.GetValues(typeof(T)))
                menu.DropDownItems.Add(new ToolStripMenuItem(Word(key + "_" + value), null, (s, e) => set(value)) { Tag = value });
            menu.DropDownOpening += (s, e) =>
            {
                foreach (ToolStripMenuItem item in menu.DropDownItems)
                    item.Checked = item.Tag.Equals(get());
            };
            return menu;
        }

        private static string Word(string key)
        {
            return Translator.Instance.GetWord(key);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
