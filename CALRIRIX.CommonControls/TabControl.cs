using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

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

    /// <summary>
    /// A row of named tabs over a content area that shows the selected tab's control.
    /// </summary>
    public class TabControl : BaseControl
    {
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

            public string Name { get; private set; }
            public Control Control { get; private set; }
            internal bool Hidden { get; set; }

            public void Select()
            {
                m_Owner.SelectTab(this);
            }
        }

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

            internal int IndexOf(Tab tab)
            {
                return m_Tabs.IndexOf(tab);
            }

            /// <summary>Adds a tab at index (-1 or past the end appends) and selects it if asked.</summary>
            public Tab Add(string name, Control control, bool select, int index)
            {
                var tab = new Tab(m_Owner, name, control);
                if (index < 0 || index > m_Tabs.Count) m_Tabs.Add(tab);
                else m_Tabs.Insert(index, tab);
                m_Owner.OnTabAdded(tab, select);
                return tab;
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
                for (int i = 0; i < m_Tabs.Count; i++)
                {
                    if (m_Tabs[i].Hidden)
                    {
                        m_HeaderBounds.Add(Rectangle.Empty);
                        continue;
                    }
                    int width = TextRenderer.MeasureText(g, m_Tabs[i].Name, Font).Width + 12;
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

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (m_ShowReset && ResetBounds.Contains(e.Location))
            {
                ResetClicked?.Invoke(this, EventArgs.Empty);
                return;
            }
            int index = m_HeaderBounds.FindIndex(r => r.Contains(e.Location));
            if (index >= 0) SelectTab(m_Tabs[index]);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            if (m_Tabs.Count == 0 && !string.IsNullOrEmpty(BackgroundLabelText))
            {
                TextRenderer.DrawText(g, BackgroundLabelText, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            for (int i = 0; i < m_HeaderBounds.Count && i < m_Tabs.Count; i++)
            {
                var bounds = m_HeaderBounds[i];
                if (bounds.IsEmpty) continue;
                bool selected = m_Tabs[i] == m_Selected;
                using (var brush = new SolidBrush(selected ? Color.FromArgb(78, 78, 78) : Color.FromArgb(34, 34, 34)))
                    g.FillRectangle(brush, bounds);
                using (var pen = new Pen(BorderColor))
                    g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                TextRenderer.DrawText(g, m_Tabs[i].Name, Font, bounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            if (m_ShowReset)
                TextRenderer.DrawText(g, "x", Font, ResetBounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            PaintBorders(g);
        }
    }
}
