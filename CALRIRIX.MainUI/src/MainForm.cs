/*
 * Builds the launcher window from the registered components and the translated texts, then
 * restores its saved layout and becomes the target of plug-in commands. The search box, the
 * history menus and plug-ins all go through Action, which records the object in a history list
 * held by the layout and opens a screen; toolbar buttons create their component directly. The
 * layout object is shared state: option clicks change it and call ApplyOptions, and closing writes
 * the toolbars and window position back into it before saving. A timer polls the mouse to slide
 * the window off the top of the screen and bring it back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using MainUILayout = CALRIRIX.MainUI.Layout;

namespace CALRIRIX.MainUI
{
    /// <summary>
    /// The launcher's main window: a toolbar with a button for each registered screen, a toolbar with
    /// the search box, the L2/News/Charts histories and the options. Its layout is kept in Layout
    /// (saved on exit, restored at start), and the screens open at exit are opened again at start.
    /// It carries out the commands that plug-ins send (L2Application.Commands).
    /// </summary>
    public class MainForm : Form, IL2ApplicationCommands
    {
        private const string MainWindowName = "MainUI";
        /// <summary>
        /// How many pixels of the window stay on screen when auto hide slides it up; touching this
        /// strip brings the window back.
        /// </summary>
        private const int AutoHideVisiblePixels = 4;

        private readonly Translator m_Translator = Translator.Instance;
        private readonly ToolStripPanel m_ToolStripPanel = new ToolStripPanel();
        private readonly ToolStrip m_ComponentsToolbar = new ToolStrip();
        private readonly ToolStrip m_SearchToolbar = new ToolStrip();
        private readonly ToolStripSearchBox m_SearchBox = new ToolStripSearchBox();
        private readonly ToolStripDropDownButton m_L2History = new ToolStripDropDownButton();
        private readonly ToolStripDropDownButton m_NewsHistory = new ToolStripDropDownButton();
        private readonly ToolStripDropDownButton m_ChartsHistory = new ToolStripDropDownButton();
        private readonly ToolStripDropDownButton m_Options = new ToolStripDropDownButton();
        private readonly ToolStripMenuItem m_AutoHideItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem m_AlwaysOnTopItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem m_ShowToolTextItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem m_LargeIconsItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem m_SmallIconsItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem m_ToolbarsItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem m_ExitItem = new ToolStripMenuItem();
        private readonly Timer m_AutoHideTimer = new Timer();
        private readonly ToolTip m_ToolTip = new ToolTip();

        /// <summary>
        /// Holds the options, toolbar positions and history lists; the option handlers, ApplyLayout
        /// and UpdateLayout read and write it.
        /// </summary>
        private MainUILayout m_Layout;
        /// <summary>
        /// True while auto hide has slid the window off the top of the screen.
        /// </summary>
        private bool m_Hidden;
        /// <summary>
        /// The position the window returns to from auto hide; while hidden, it is also the position
        /// that is saved and used to place new windows.
        /// </summary>
        private Point m_ShownLocation;

        public MainForm()
        {
            // InitializeComponent runs while m_Layout is still null, which is why the history
            // buttons look up their lists only when opened; a null from Load gives a default
            // layout.
            InitializeComponent();
            m_Layout = MainUILayout.Load() ?? new MainUILayout();
            ApplyLayout();
            // From here on, plug-in commands reach Action; OnFormClosing clears this again.
            L2Application.Commands = this;
        }

        public MainUILayout CurrentLayout
        {
            get { return m_Layout; }
        }

        /// <summary>Where the screens open at exit are listed: beside the layout file.</summary>
        public static string OpenComponentsFile
        {
            // Derived from the layout file's folder, so both files live in the same place;
            // OnFormClosing creates that folder before saving.
            get { return Path.Combine(Path.GetDirectoryName(MainUILayout.FilePath), "OpenComponents.xml"); }
        }

        /// <summary>
        /// Only components flagged for the toolbar get a button, and each button carries its
        /// component's name so the click handler can create it. Each toolbar gets a checkable item
        /// under the Toolbars menu, named after the toolbar so ApplyLayout and UpdateLayout can
        /// find it by name; unchecking it hides the toolbar and refits the window. Each option item
        /// toggles or sets a field of m_Layout and then reapplies all options.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            Text = m_Translator.GetWord("MainUI_Title");
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);

            m_ComponentsToolbar.Name = "ComponentsToolbar";
            m_ComponentsToolbar.Text = "Screens";
            foreach (ComponentInfo component in L2Application.Components)
            {
                if (!component.Toolbar)
                    continue;
                L2ToolStripButton button = new L2ToolStripButton(component.Name, component.Caption, null);
                button.Click += ComponentButton_Click;
                m_ComponentsToolbar.Items.Add(button);
            }

            m_SearchToolbar.Name = "SearchToolbar";
            m_SearchToolbar.Text = "Search";
            m_SearchBox.Name = "SearchBox";
            // Mono sizes a toolbar text box by its control's minimum size (else it is 0 wide).
            m_SearchBox.TextBox.MinimumSize = new Size(120, 0);
            m_SearchBox.KeyDown += SearchBox_KeyDown;
            InitHistoryButton(m_L2History, "L2History", "MainUI_L2History");
            InitHistoryButton(m_NewsHistory, "NewsHistory", "MainUI_NewsHistory");
            InitHistoryButton(m_ChartsHistory, "ChartsHistory", "MainUI_ChartsHistory");

            m_Options.Text = m_Translator.GetWord("MainUI_Options");
            m_AutoHideItem.Text = m_Translator.GetWord("MainUI_AutoHide");
            m_AutoHideItem.Click += (s, e) => { m_Layout.AutoHide = !m_Layout.AutoHide; ApplyOptions(); };
            m_AlwaysOnTopItem.Text = m_Translator.GetWord("MainUI_AlwaysOnTop");
            m_AlwaysOnTopItem.Click += (s, e) => { m_Layout.AlwaysOnTop = !m_Layout.AlwaysOnTop; ApplyOptions(); };
            m_ShowToolTextItem.Text = m_Translator.GetWord("MainUI_ShowToolText");
            m_ShowToolTextItem.Click += (s, e) => { m_Layout.ShowToolText = !m_Layout.ShowToolText; ApplyOptions(); };
            m_LargeIconsItem.Text = m_Translator.GetWord("MainUI_LargeIcons");
            m_LargeIconsItem.Click += (s, e) => { m_Layout.IconSet = L2ToolStripButton.IconSets.Large; ApplyOptions(); };
            m_SmallIconsItem.Text = m_Translator.GetWord("MainUI_SmallIcons");
            m_SmallIconsItem.Click += (s, e) => { m_Layout.IconSet = L2ToolStripButton.IconSets.Small; ApplyOptions(); };
            m_ToolbarsItem.Text = m_Translator.GetWord("MainUI_Toolbars");
            foreach (ToolStrip toolbar in Toolbars)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(toolbar.Text) { Name = toolbar.Name, Checked = true, CheckOnClick = true };
                item.CheckedChanged += (s, e) => { toolbar.Visible = item.Checked; FitToToolbars(); };
                m_ToolbarsItem.DropDownItems.Add(item);
            }
            m_ExitItem.Text = m_Translator.GetWord("MainUI_Exit");
            m_ExitItem.Click += (s, e) => Close();
            m_Options.DropDownItems.AddRange(new ToolStripItem[] {
                m_AutoHideItem, m_AlwaysOnTopItem, m_ShowToolTextItem, new ToolStripSeparator(),
                m_LargeIconsItem, m_SmallIconsItem, new ToolStripSeparator(), m_ToolbarsItem, m_ExitItem });
            m_SearchToolbar.Items.AddRange(new ToolStripItem[] { m_SearchBox, m_L2History, m_NewsHistory, m_ChartsHistory, m_Options });

            m_ToolStripPanel.Dock = DockStyle.Fill;
            m_ToolStripPanel.Join(m_SearchToolbar);
            m_ToolStripPanel.Join(m_ComponentsToolbar);
            Controls.Add(m_ToolStripPanel);

            m_AutoHideTimer.Interval = 300;
            m_AutoHideTimer.Tick += AutoHideTimer_Tick;
            ResumeLayout(false);
        }

        private IEnumerable<ToolStrip> Toolbars
        {
            // A new array on each call, components toolbar first; these toolbar names are the keys
            // used in the saved layout and in the Toolbars menu.
            get { return new[] { m_ComponentsToolbar, m_SearchToolbar }; }
        }

        private void InitHistoryButton(ToolStripDropDownButton button, string name, string textKey)
        {
            button.Name = name;
            button.Text = m_Translator.GetWord(textKey);
            // The list is looked up each time the drop-down opens rather than now, because
            // m_Layout is not yet set during InitializeComponent.
            button.DropDownOpening += (s, e) => FillHistoryMenu(button, HistoryListOf(name));
            // An empty list fills the menu with just the disabled empty entry until the first
            // opening.
            FillHistoryMenu(button, new HistoryList(0));
        }

        private HistoryList HistoryListOf(string name)
        {
            // Unknown names give null, which Action uses to tell a history name from any other
            // command.
            switch (name)
            {
                case "L2History": return m_Layout.L2HistoryList;
                case "NewsHistory": return m_Layout.NewsHistoryList;
                case "ChartsHistory": return m_Layout.ChartsHistoryList;
                default: return null;
            }
        }

        /// <summary>The command that opens the screen for an entry of the history.</summary>
        private static string ScreenCommandOf(string historyName)
        {
            // Any name other than the L2 and News histories, including ChartsHistory, maps to
            // ChartScreen.
            switch (historyName)
            {
                case "L2History": return "L2Screen";
                case "NewsHistory": return "NewsScreen";
                default: return "ChartScreen";
            }
        }

        /// <summary>One item per entry, pinned ones checked; click opens it, right click pins/unpins it.</summary>
        private void FillHistoryMenu(ToolStripDropDownButton button, HistoryList history)
        {
            // Clearing first lets the method rebuild the menu on each opening and after each pin
            // change.
            button.DropDownItems.Clear();
            foreach (HistoryItem entry in history)
            {
                HistoryItem item = entry;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Value) { Checked = history.IsPinned(item) };
                menuItem.MouseUp += (s, e) =>
                {
                    if (e.Button != MouseButtons.Right)
                        return;
                    // Pin moves the entry to the end of the pinned entries, and Unpin puts it back
                    // at the front of the others; the menu is rebuilt to show the new order and
                    // check marks.
                    if (history.IsPinned(item)) history.Unpin(item); else history.Pin(item);
                    FillHistoryMenu(button, history);
                };
                // Running the screen command also records the key in this history again, which
                // moves an unpinned entry to the front.
                menuItem.Click += (s, e) => Action(ScreenCommandOf(button.Name), item.Key);
                button.DropDownItems.Add(menuItem);
            }
            // An empty history shows a single disabled entry instead of an empty drop-down.
            if (button.DropDownItems.Count == 0)
                button.DropDownItems.Add(new ToolStripMenuItem(m_Translator.GetWord("MainUI_HistoryEmpty")) { Enabled = false });
        }

        private void ComponentButton_Click(object sender, EventArgs e)
        {
            // Creates the button's component with an empty parameter.
            L2Application.CreateComponent(((L2ToolStripButton)sender).ComponentName, "");
        }

        private void SearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Trimmed first so that a blank or space-only entry is ignored; only Enter with some
            // text goes on.
            string symbol = m_SearchBox.Text.Trim();
            if (e.KeyCode != Keys.Enter || symbol.Length == 0)
                return;
            // Marked as handled so that the Enter is not passed on to the text box as a key press.
            e.SuppressKeyPress = true;
            // Opens the L2 screen for the symbol, which also adds it to the L2 history; the box is
            // then cleared.
            Action("L2Screen", symbol);
            m_SearchBox.Text = string.Empty;
        }

        #region IL2ApplicationCommands

        /// <summary>
        /// "L2History"/"NewsHistory"/"ChartsHistory" add the object to that history; "L2Screen",
        /// "NewsScreen" and "ChartScreen" add it too and open the screen (NewsScreen and ChartScreen: the
        /// web page window); any other command opens the component registered for it (Components.xml, Action).
        /// </summary>
        public void Action(string command, object parameter)
        {
            if (InvokeRequired)
            {
                // A call from another thread is queued to the window's thread, and this call
                // returns before the command has run.
                BeginInvoke((MethodInvoker)(() => Action(command, parameter)));
                return;
            }
            // Maps each screen command to its history, and any other command keeps its own name.
            // For example, L2Screen gives L2History, L2History stays L2History, and an unrelated
            // name finds no history.
            string historyName = command == "L2Screen" ? "L2History"
                : command == "NewsScreen" ? "NewsHistory"
                : command == "ChartScreen" ? "ChartsHistory" : command;
            HistoryList history = HistoryListOf(historyName);
            // A null parameter adds nothing, but a screen command still opens its screen.
            if (history != null && parameter != null)
                history.Add(ToHistoryItem(parameter));
            // A history command only records the object and ends here without opening anything.
            if (history != null && historyName == command)
                return;
            // Only the news and chart screens are web pages; L2Screen and every other command go
            // to the registered component, and a false result is logged as a warning.
            if (command == "ChartScreen" || command == "NewsScreen")
                CommonCommands.ShowWebPage(command, parameter);
            else if (!L2Application.LaunchForAction(command, parameter))
                Logger.Log(LogLevel.WARNING, "No component is registered for the command '" + command + "'");
        }

        /// <summary>A symbol string, or an instrument: its Symbol is the key, its Name is shown with it.</summary>
        private static HistoryItem ToHistoryItem(object parameter)
        {
            string key = ReadProperty(parameter, "Symbol") ?? parameter.ToString();
            string name = ReadProperty(parameter, "Name");
            // A string "ABC" gives the key and text "ABC". An object whose Symbol is "ABC" and
            // whose Name is "Alpha Beta" gives the key "ABC", shown as "ABC - Alpha Beta". A Name
            // that is empty or equal to the key is not repeated, and an object without a Symbol
            // uses its ToString as the key.
            return new HistoryItem(key, string.IsNullOrEmpty(name) || name == key ? key : key + " - " + name);
        }

        private static string ReadProperty(object obj, string name)
        {
            // Strings are plain symbols, so none of their properties is read.
            if (obj is string)
                return null;
            // Only a public instance property of exactly that name counts; a missing property or a
            // null value gives null.
            PropertyInfo property = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            object value = property == null ? null : property.GetValue(obj, null);
            return value == null ? null : value.ToString();
        }

        #endregion

        #region Layout

        private void ApplyLayout()
        {
            List<MainUILayout.Toolbar> toolbars = new List<MainUILayout.Toolbar>(m_Layout.Toolbars);
            // The saved toolbars are copied and sorted by Y and then by X, so they are joined to
            // the panel top row first and left to right.
            toolbars.Sort((a, b) => a.Location.Y != b.Location.Y ? a.Location.Y.CompareTo(b.Location.Y) : a.Location.X.CompareTo(b.Location.X));
            m_ToolStripPanel.SuspendLayout();
            foreach (MainUILayout.Toolbar saved in toolbars)
            {
                // The entry named MainUI is not a toolbar but the window's own position, written
                // by UpdateLayout.
                if (saved.Name == MainWindowName)
                {
                    // A position outside every screen's working area is ignored, which leaves the
                    // window at (0, 0) as set in InitializeComponent.
                    if (IsOnScreen(saved.Location))
                        Location = saved.Location;
                    continue;
                }
                foreach (ToolStrip toolbar in Toolbars)
                {
                    // Saved names that match no toolbar are skipped.
                    if (toolbar.Name != saved.Name)
                        continue;
                    // Joining at the saved point restores the toolbar's row and order. The menu
                    // check is set to the saved visibility too, so UpdateLayout saves it back
                    // unchanged.
                    m_ToolStripPanel.Join(toolbar, saved.Location);
                    ((ToolStripMenuItem)m_ToolbarsItem.DropDownItems[toolbar.Name]).Checked = saved.Visible;
                    toolbar.Visible = saved.Visible;
                }
            }
            m_ToolStripPanel.ResumeLayout(true);
            // Sets the point that auto hide returns to from the restored position.
            m_ShownLocation = Location;
            // ApplyOptions also refits the window to the restored toolbars.
            ApplyOptions();
        }

        private static bool IsOnScreen(Point location)
        {
            // Only the top-left point is tested, so a window partly off every screen still counts
            // as on screen.
            foreach (Screen screen in Screen.AllScreens)
                if (screen.WorkingArea.Contains(location))
                    return true;
            return false;
        }

        private void ApplyOptions()
        {
            m_AutoHideItem.Checked = m_Layout.AutoHide;
            m_AlwaysOnTopItem.Checked = m_Layout.AlwaysOnTop;
            m_ShowToolTextItem.Checked = m_Layout.ShowToolText;
            m_LargeIconsItem.Checked = m_Layout.IconSet == L2ToolStripButton.IconSets.Large;
            m_SmallIconsItem.Checked = m_Layout.IconSet == L2ToolStripButton.IconSets.Small;
            m_ToolTip.SetToolTip(this, m_Layout.AutoHide ? Properties.Resources.AUTOHIDE_TOOLTIP_ON : Properties.Resources.AUTOHIDE_TOOLTIP_OFF);
            TopMost = m_Layout.AlwaysOnTop;
            // Only L2ToolStripButton items take the icon set and text option; all other items are
            // left as they are.
            foreach (ToolStripItem item in m_ComponentsToolbar.Items)
            {
                L2ToolStripButton button = item as L2ToolStripButton;
                if (button == null)
                    continue;
                button.IconSet = m_Layout.IconSet;
                button.ShowText = m_Layout.ShowToolText;
            }
            // The timer runs only while auto hide is on, and turning auto hide off brings back a
            // window that is hidden at that moment.
            m_AutoHideTimer.Enabled = m_Layout.AutoHide;
            if (!m_Layout.AutoHide)
                ShowFromAutoHide();
            FitToToolbars();
        }

        private void FitToToolbars()
        {
            // 300 by 25 is the smallest client size, kept even when every toolbar is hidden.
            int width = 300, height = 25;
            // Laying out the panel first brings the toolbars' Left and Top up to date before they
            // are measured.
            m_ToolStripPanel.PerformLayout();
            foreach (ToolStrip toolbar in Toolbars)
            {
                if (!toolbar.Visible)
                    continue;
                Size preferred = toolbar.GetPreferredSize(Size.Empty);
                // The width reaches the right end of the widest visible toolbar plus 8 pixels, and
                // the height reaches the lowest bottom. For example, a toolbar at Left 0 and Top
                // 25 that prefers 410 by 25 gives 418 by 50.
                width = Math.Max(width, toolbar.Left + preferred.Width + 8);
                height = Math.Max(height, toolbar.Top + preferred.Height);
            }
            ClientSize = new Size(width, height);
        }

        /// <summary>Keeps the current toolbars, main window position and options in the layout.</summary>
        public void UpdateLayout()
        {
            List<MainUILayout.Toolbar> toolbars = new List<MainUILayout.Toolbar>();
            // Visibility is taken from the Toolbars menu check, which ApplyLayout and the menu
            // keep in step with the toolbar.
            foreach (ToolStrip toolbar in Toolbars)
                toolbars.Add(new MainUILayout.Toolbar(toolbar.Name,
                    ((ToolStripMenuItem)m_ToolbarsItem.DropDownItems[toolbar.Name]).Checked, toolbar.Location));
            // The window is stored as an entry named MainUI; while it is hidden, the position from
            // before hiding is stored instead of the off-screen one.
            toolbars.Add(new MainUILayout.Toolbar(MainWindowName, true, m_Hidden ? m_ShownLocation : Location));
            m_Layout.Toolbars = toolbars;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            FitToToolbars();
            // New screens open below the main window's left edge; this is set before
            // RestoreComponents reopens the screens of the last session.
            L2Application.NewWindowLocation = new Point(Left, Bottom);
            L2Application.RestoreComponents(OpenComponentsFile);
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            // Auto hide moves the window only while m_Hidden is true, so those moves do not
            // overwrite the return point.
            if (!m_Hidden)
                m_ShownLocation = Location;
            // New windows are placed below the shown position even while the window is hidden.
            L2Application.NewWindowLocation = new Point(m_ShownLocation.X, m_ShownLocation.Y + Height);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // The base call raises FormClosing first; if a handler cancels, nothing is saved.
            if (e.Cancel)
                return;
            // Stopping the timer keeps auto hide from moving the window while its position is
            // being saved.
            m_AutoHideTimer.Stop();
            UpdateLayout();
            try
            {
                // A failure to create the folder is only logged, and saving is still attempted.
                Directory.CreateDirectory(Path.GetDirectoryName(MainUILayout.FilePath));
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, "Cannot create the layout folder", ex);
            }
            MainUILayout.Save(m_Layout);
            // The open screens are listed before ShutdownComponents shuts them down.
            L2Application.SaveLaunchDetails(OpenComponentsFile);
            L2Application.ShutdownComponents();
            // Cleared only if no other object has become the command target.
            if (L2Application.Commands == this)
                L2Application.Commands = null;
        }

        #endregion

        #region Auto hide

        /// <summary>With auto hide on, the window slides up off the screen, all but a strip, when the
        /// mouse leaves it, and comes back when the mouse touches the strip.</summary>
        private void AutoHideTimer_Tick(object sender, EventArgs e)
        {
            // Bounds is in screen coordinates, like Cursor.Position; while the window is hidden,
            // only its visible strip can be touched.
            bool mouseOver = Bounds.Contains(Cursor.Position);
            if (m_Hidden && mouseOver)
                ShowFromAutoHide();
            else if (!m_Hidden && !mouseOver && !MenuOpen)
            {
                m_ShownLocation = Location;
                m_Hidden = true;
                // The top is placed so that AutoHideVisiblePixels stay inside the working area:
                // with the area's top at 0 and a window height of 60, the window goes to Y = -56.
                Location = new Point(Left, Screen.FromControl(this).WorkingArea.Top - Height + AutoHideVisiblePixels);
            }
        }

        private bool MenuOpen
        {
            // Open drop-downs reach outside Bounds, and typing in the search box needs the window,
            // so any of these keeps the window from hiding.
            get { return m_Options.DropDown.Visible || m_L2History.DropDown.Visible || m_NewsHistory.DropDown.Visible || m_ChartsHistory.DropDown.Visible || m_SearchBox.Focused; }
        }

        private void ShowFromAutoHide()
        {
            // Does nothing when the window is not hidden, so ApplyOptions can call it every time.
            if (!m_Hidden)
                return;
            m_Hidden = false;
            Location = m_ShownLocation;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer and the tooltip are not in Controls, so they are disposed here.
                m_AutoHideTimer.Dispose();
                m_ToolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
