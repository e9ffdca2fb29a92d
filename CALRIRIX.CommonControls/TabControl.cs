using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.CommonControls.EventArguments;

namespace CALRIRIX.CommonControls
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(int oldIndex, int newIndex)
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public int OldIndex { get; private set; }
        public int NewIndex { get; private set; }
    }

    /// <summary>Raised when the blank tab is clicked: the handler names the new tab and gives its control.</summary>
    public class TabAddingEventArgs : EventArgs
    {
        /// <summary>"blank", or the Key of the new-tab option chosen.</summary>
        public object Key { get; internal set; }
        public string Name { get; set; }
        public Control Control { get; set; }
    }

    /// <summary>One tab: its name, shown on the header, and the control it shows.</summary>
    public class Tab
    {
        private readonly TabControl m_Owner;

        internal Tab(TabControl owner, string name, Control control)
        {
            m_Owner = owner;
            Name = name;
            Control = control;
        }

        public string Name { get; internal set; }
        public Control Control { get; private set; }
        internal bool Hidden { get; set; }

        public int Index
        {
            get { return m_Owner.Tabs.IndexOf(this); }
        }

        public void Select()
        {
            m_Owner.SelectTab(this);
        }
    }

    /// <summary>
    /// A row of named tabs over a content area that shows the selected tab's control.
    /// </summary>
    public class TabControl : BaseControl
    {
        public class TabCollection
        {
            private readonly TabControl m_Owner;
            private readonly List<Tab> m_Tabs = new List<Tab>();

            internal TabCollection(TabControl owner)
            {
                m_Owner = owner;
            }

            public int Count
            {
                get { return m_Tabs.Count; }
            }

            /// <summary>The tab with this name, or null.</summary>
            public Tab this[string name]
            {
                get { return m_Tabs.Find(t => t.Name == name); }
            }

            public Tab this[int index]
            {
                get { return index >= 0 && index < m_Tabs.Count ? m_Tabs[index] : null; }
            }

            public int IndexOf(Tab tab)
            {
                return m_Tabs.IndexOf(tab);
            }

            public Tab Add(string name, Control control)
            {
                return m_Tabs[Add(name, control, false, -1)];
            }

            /// <summary>Adds a tab at the end, under a name no other tab has when unique is asked.</summary>
            public int Add(string name, Control control, bool select, bool unique)
            {
                return Add(unique ? GenerateUniqueName(name) : name, control, select, -1);
            }

            /// <summary>The name, or the name with the lowest number from 1 that no tab has.</summary>
            public string GenerateUniqueName(string name)
            {
                if (this[name] == null) return name;
                int i = 1;
                while (this[name + " " + i] != null) i++;
                return name + " " + i;
            }

            internal void Remove(Tab tab)
            {
                m_Tabs.Remove(tab);
            }

            /// <summary>Adds a tab at the end and selects it if asked; returns its index.</summary>
            public int Add(string name, Control control, bool select)
            {
                return Add(name, control, select, -1);
            }

            /// <summary>Removes the tab at index, with its control.</summary>
            public void Remove(int index)
            {
                if (this[index] != null) m_Owner.RemoveTab(this[index]);
            }

            /// <summary>Adds a tab at index (-1 or past the end appends) and selects it if asked; returns its index.</summary>
            public int Add(string name, Control control, bool select, int index)
            {
                var tab = new Tab(m_Owner, name, control);
                if (index < 0 || index > m_Tabs.Count) m_Tabs.Add(tab);
                else m_Tabs.Insert(index, tab);
                m_Owner.OnTabAdded(tab, select);
                return m_Tabs.IndexOf(tab);
            }
        }

        private const int HeaderRowHeight = 22;
        private int m_HeaderHeight = HeaderRowHeight;
        private readonly TabCollection m_Tabs;
        private readonly Panel m_Content;
        private readonly List<Rectangle> m_HeaderBounds = new List<Rectangle>();
        private Tab m_Selected;
        private bool m_ShowReset;

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<TabAddingEventArgs> TabAdding;
        public event EventHandler<TabRemovingEventArgs> TabRemoving;
        public event EventHandler<TabRenamingEventArgs> TabRenaming;

        /// <summary>The kinds of new tab the blank tab offers besides a blank one.</summary>
        public List<NewTabOption> NewTabOptions { get; } = new List<NewTabOption>();

        /// <summary>Items added to a tab's context menu.</summary>
        public List<ToolStripMenuItem> CustomMenuOptions { get; } = new List<ToolStripMenuItem>();

        /// <summary>Raised by a click on the reset button at the end of the header row.</summary>
        public event EventHandler ResetClicked;

        public TabControl()
        {
            SetStyle(ControlStyles.UserPaint, true);
            m_Tabs = new TabCollection(this);
            m_Content = new Panel { Location = new Point(0, HeaderRowHeight) };
            Controls.Add(m_Content);
            LayoutContent();
        }

        public TabCollection Tabs
        {
            get { return m_Tabs; }
        }

        public bool AllowScrollForTabContent { get; set; }
        public string BackgroundLabelText { get; set; }
        public string BlankTabName { get; set; }
        public string DefaultTabName { get; set; }
        public TimeSpan DraggingDelay { get; set; }
        public bool EnableAutoResize { get; set; }
        public bool EnableBlankTabItem { get; set; }
        public bool EnableContextMenu { get; set; }
        public bool EnableTabRemoval { get; set; }
        public bool EnableTabRenaming { get; set; }
        public int MaxTabs { get; set; }
        public bool ReadOnly { get; set; }
        public bool InstitutionalMode { get; set; }

        public Tab SelectedTab
        {
            get { return m_Selected; }
        }

        /// <summary>Takes the tabs' controls out of the control; the tabs themselves stay listed.</summary>
        public void Destroy()
        {
            m_Selected = null;
            m_Content.Controls.Clear();
        }

        public bool ShowResetButton
        {
            get { return m_ShowReset; }
            set { m_ShowReset = value; Invalidate(); }
        }

        /// <summary>Removes the picture (text) shown while there are no tabs.</summary>
        public void HidePicture()
        {
            BackgroundLabelText = null;
            Invalidate();
        }

        /// <summary>Shows or hides a tab's header.</summary>
        public void ShowTab(string name, bool show)
        {
            var tab = m_Tabs[name];
            if (tab == null) return;
            tab.Hidden = !show;
            if (IsHandleCreated) DoTabStuff();
        }

        private Rectangle ResetBounds
        {
            get { return new Rectangle(ClientSize.Width - HeaderRowHeight, 0, HeaderRowHeight, HeaderRowHeight); }
        }

        public bool PanelVisible
        {
            get { return m_Content.Visible; }
            set { m_Content.Visible = value; }
        }

        /// <summary>The index of the selected tab; -1 when none.</summary>
        public int SelectedTabIndex
        {
            get { return m_Selected == null ? -1 : m_Tabs.IndexOf(m_Selected); }
            set { SelectTab(m_Tabs[value]); }
        }

        /// <summary>The selected tab's control.</summary>
        public new Control ActiveControl
        {
            get { return m_Selected == null ? null : m_Selected.Control; }
        }

        /// <summary>Lays the tab headers out again after tabs were added: in rows that wrap at the
        /// control's width.</summary>
        public void DoTabStuff()
        {
            m_HeaderBounds.Clear();
            int x = 0, y = 0;
            using (var g = CreateGraphics())
            {
                for (int i = 0; i <= m_Tabs.Count; i++)
                {
                    if (i == m_Tabs.Count && !ShowsBlankTab)
                        break;
                    if (i < m_Tabs.Count && m_Tabs[i].Hidden)
                    {
                        m_HeaderBounds.Add(Rectangle.Empty);
                        continue;
                    }
                    int width = TextRenderer.MeasureText(g, HeaderText(i), Font).Width + 12;
                    if (x > 0 && x + width > ClientSize.Width)
                    {
                        x = 0;
                        y += HeaderRowHeight;
                    }
                    m_HeaderBounds.Add(new Rectangle(x, y, width, HeaderRowHeight));
                    x += width;
                }
            }
            m_HeaderHeight = y + HeaderRowHeight;
            LayoutContent();
            Invalidate();
        }

        internal void OnTabAdded(Tab tab, bool select)
        {
            tab.Control.Dock = DockStyle.Fill;
            tab.Control.Visible = false;
            m_Content.Controls.Add(tab.Control);
            if (select) SelectTab(tab);
            DoTabStuff();
        }

        internal void SelectTab(Tab tab)
        {
            if (tab == null || tab == m_Selected) return;
            int oldIndex = SelectedTabIndex;
            if (m_Selected != null) m_Selected.Control.Visible = false;
            m_Selected = tab;
            tab.Control.Visible = true;
            tab.Control.BringToFront();
            Invalidate();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(oldIndex, m_Tabs.IndexOf(tab)));
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (IsHandleCreated) DoTabStuff();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (IsHandleCreated) DoTabStuff();
            else LayoutContent();
        }

        /// <summary>The strip takes the width it is given and wraps its headers in it: its content,
        /// laid out at that width, does not ask for more.</summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return MinimumSize;
        }

        private void LayoutContent()
        {
            int t = (int)BorderThickness;
            m_Content.Bounds = new Rectangle(t, m_HeaderHeight, Math.Max(ClientSize.Width - 2 * t, 0), Math.Max(ClientSize.Height - m_HeaderHeight - t, 0));
        }

        private bool ShowsBlankTab
        {
            get { return EnableBlankTabItem && (MaxTabs <= 0 || m_Tabs.Count < MaxTabs); }
        }

        /// <summary>The header text of tab index; the index past the last tab is the blank tab.</summary>
        private string HeaderText(int index)
        {
            return index < m_Tabs.Count ? m_Tabs[index].Name : (BlankTabName ?? string.Empty).Replace("&", string.Empty);
        }

        /// <summary>
        /// A click on the blank tab adds the tab TabAdding describes and selects it; a right click on
        /// a tab offers to rename or remove it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (m_ShowReset && ResetBounds.Contains(e.Location))
            {
                ResetClicked?.Invoke(this, EventArgs.Empty);
                return;
            }
            int index = m_HeaderBounds.FindIndex(r => r.Contains(e.Location));
            if (index < 0) return;
            if (index == m_Tabs.Count)
            {
                if (NewTabOptions.Count == 0)
                {
                    AddNewTab("blank", DefaultTabName);
                    return;
                }
                var options = new ContextMenuStrip();
                options.Items.Add(BlankTabName ?? "Blank", null, (s, a) => AddNewTab("blank", DefaultTabName));
                foreach (var group in NewTabOptions.GroupBy(o => o.Group))
                {
                    options.Items.Add(new ToolStripSeparator());
                    foreach (NewTabOption option in group)
                        options.Items.Add(option.Title, option.Image, (s, a) => AddNewTab(option.Key, option.Title));
                }
                options.Show(this, e.Location);
                return;
            }
            SelectTab(m_Tabs[index]);
            if (e.Button == MouseButtons.Right && EnableContextMenu)
            {
                var menu = new ContextMenuStrip();
                Tab tab = m_Tabs[index];
                if (EnableTabRenaming) menu.Items.Add("Rename", null, (s, a) => BeginRename(tab, m_HeaderBounds[index]));
                if (EnableTabRemoval && m_Tabs.Count > 1) menu.Items.Add("Remove", null, (s, a) => RemoveTab(tab));
                // Items that forward to the options: an item moved into each new menu no longer raises Click under Mono.
                foreach (var option in CustomMenuOptions)
                    menu.Items.Add(new ToolStripMenuItem(option.Text, option.Image, (s, a) => option.PerformClick()) { ImageScaling = option.ImageScaling, ImageTransparentColor = option.ImageTransparentColor });
                if (menu.Items.Count > 0) menu.Show(this, e.Location);
            }
        }

        private void AddNewTab(object key, string name)
        {
            var args = new TabAddingEventArgs { Key = key, Name = name };
            TabAdding?.Invoke(this, args);
            if (args.Control != null) m_Tabs.Add(args.Name, args.Control, true, -1);
        }

        private void BeginRename(Tab tab, Rectangle bounds)
        {
            var box = new TextBox { Text = tab.Name, Bounds = bounds };
            Controls.Add(box);
            box.BringToFront();
            box.Focus();
            box.Leave += (s, a) => EndRename(tab, box);
            box.KeyDown += (s, a) => { if (a.KeyCode == Keys.Enter || a.KeyCode == Keys.Escape) { if (a.KeyCode == Keys.Escape) box.Text = tab.Name; Focus(); EndRename(tab, box); } };
        }

        private void EndRename(Tab tab, TextBox box)
        {
            if (box.IsDisposed) return;
            if (box.Text.Trim().Length > 0 && box.Text.Trim() != tab.Name)
            {
                TabRenaming?.Invoke(this, new TabRenamingEventArgs(tab.Index, box.Text.Trim()));
                tab.Name = box.Text.Trim();
            }
            box.Dispose();
            DoTabStuff();
        }

        private void RemoveTab(Tab tab)
        {
            int index = m_Tabs.IndexOf(tab);
            TabRemoving?.Invoke(this, new TabRemovingEventArgs(index));
            m_Tabs.Remove(tab);
            m_Content.Controls.Remove(tab.Control);
            tab.Control.Dispose();
            if (m_Selected == tab)
            {
                m_Selected = null;
                SelectTab(m_Tabs[Math.Min(index, m_Tabs.Count - 1)]);
            }
            DoTabStuff();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            if (m_Tabs.Count == 0 && !string.IsNullOrEmpty(BackgroundLabelText))
            {
                TextRenderer.DrawText(g, BackgroundLabelText, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            for (int i = 0; i < m_HeaderBounds.Count && i <= m_Tabs.Count; i++)
            {
                var bounds = m_HeaderBounds[i];
                if (bounds.IsEmpty) continue;
                bool selected = i < m_Tabs.Count && m_Tabs[i] == m_Selected;
                using (var brush = new SolidBrush(selected ? Color.FromArgb(78, 78, 78) : Color.FromArgb(34, 34, 34)))
                    g.FillRectangle(brush, bounds);
                using (var pen = new Pen(BorderColor))
                    g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                TextRenderer.DrawText(g, HeaderText(i), Font, bounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            if (m_ShowReset)
                TextRenderer.DrawText(g, "x", Font, ResetBounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            PaintBorders(g);
        }
    }
}
