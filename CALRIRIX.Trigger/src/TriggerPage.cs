/*
 * Shows a named watch list's symbols on a TriggerControl under a header, with one context menu on
 * both. The launcher passes the name and symbols through PluginParam, which restores the saved
 * sort and direction before adding the symbols. OnLoad then restores the saved columns and font,
 * and OnFormClosing writes all four back under the same per-name option. Resize and visibility
 * changes pause or resume price subscriptions. The board's slot flags arrive on the pricing thread
 * and are marshalled to the UI thread to show or hide a red notice under the header.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.LocalConfig;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.Trigger.Trigger2;

[assembly: InternalsVisibleTo("CALRIRIX.Tests")]

namespace CALRIRIX.Trigger
{
    /// <summary>
    /// The trigger page (launcher component TRIGGER): a watch list's symbols on a TriggerControl under a
    /// header with the list's name. Arguments: &lt;Name&gt; and &lt;Symbols&gt;A,B,C (or one &lt;Symbol&gt;).
    /// Its menu shows or hides columns, sets the font size and asks for the prices again. Sort, direction,
    /// font size and columns are kept per name in the local config (option TriggerPage.&lt;name&gt;).
    /// </summary>
    public class TriggerPage : SnapableForm, IL2DotNetLauncherPlugin
    {
        /// <summary>
        /// Each name is a menu item's Name, part of its translation key ("Trigger_" + name) and an
        /// entry checked against the saved visible list in OnLoad.
        /// </summary>
        private static readonly string[] ColumnNames = { "Name", "Bid", "Ask", "Last", "Chg", "PChg" };
        /// <summary>
        /// Index i also picks the FontDetails.EFontModes value whose name labels the menu item, so
        /// the order here must match that enum.
        /// </summary>
        private static readonly float[] FontSizes = { 8.25f, 10f, 12f, 14f };

        private readonly SectionLogoControl _header = new SectionLogoControl { Dock = DockStyle.Top };
        private readonly Label _contentionPanel = new Label { Dock = DockStyle.Top, Height = 20, Visible = false, BackColor = Color.DarkRed, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft };
        private readonly TriggerControl _trigger = new TriggerControl { Dock = DockStyle.Fill };
        private readonly ToolStripMenuItem _columnsItem, _fontItem;
        private string _name = string.Empty;
        /// <summary>
        /// The option value split on '|'; it is used only when it has exactly four parts, the same
        /// check PluginParam and OnLoad make.
        /// </summary>
        private string[] _savedLayout;
        /// <summary>
        /// The flags last reported by the board; a batch with the same flags is not marshalled to
        /// the UI thread.
        /// </summary>
        private bool _slotExpired, _noSlot;

        public TriggerPage()
        {
            var translator = Translator.Instance;
            Size = new Size(520, 420);
            AutoScroll = true;
            BackColor = Color.Black;
            _trigger.ToolTip = new ToolTip();
            _trigger.NotifiedNeedChangeVisibilityConPanel += OnNotifiedNeedChangeVisibilityConPanel;
            _columnsItem = new ToolStripMenuItem(translator.GetWord("Trigger_Columns"));
            foreach (var name in ColumnNames)
                _columnsItem.DropDownItems.Add(new ToolStripMenuItem(translator.GetWord("Trigger_" + name), null, (s, e) =>
                    _trigger.VisibilityChangedForColumn(name, _trigger.GetInvisibleColumns().Any(c => c.Name == name))) { Name = name });
            _fontItem = new ToolStripMenuItem(translator.GetWord("Trigger_FontSize"));
            for (int i = 0; i < FontSizes.Length; i++)
            {
                // Copied to a local so each lambda captures its own size; capturing i would read
                // it after the loop, when it equals FontSizes.Length.
                float size = FontSizes[i];
                _fontItem.DropDownItems.Add(new ToolStripMenuItem(translator.GetWord("Trigger_" + (FontDetails.EFontModes)i), null, (s, e) => _trigger.FontSizeChanged(size)) { Tag = size });
            }
            var menu = new ContextMenuStrip();
            menu.Items.AddRange(new ToolStripItem[] { _columnsItem, _fontItem,
                new ToolStripMenuItem(translator.GetWord("Trigger_RefreshPrices"), null, (s, e) => _trigger.NotifiedHandlerOfNeedForResubscription()) });
            // Checks are worked out on every opening because columns and font can also change from
            // the saved layout.
            menu.Opening += (s, e) => UpdateMenuChecks();
            _trigger.ContextMenuStrip = _header.ContextMenuStrip = menu;
            // Docking goes from the last added control to the first, so the header takes the top,
            // the notice sits below it and the board fills the rest.
            Controls.Add(_trigger);
            Controls.Add(_contentionPanel);
            Controls.Add(_header);
        }

        /// <summary>
        /// Handlers added to this event are discarded and it is never raised.
        /// </summary>
        event EventHandler IL2DotNetLauncherPlugin.PluginClosed { add { } remove { } }

        public string UniqueID { get; set; }

        public PluginParameters PluginParam
        {
            set
            {
                // With no Name the title has no suffix and LayoutOption is just "TriggerPage.", so
                // all unnamed pages share one saved layout.
                _name = value.GetValue("Name") ?? string.Empty;
                Text = _header.Title = Translator.Instance.GetWord("Trigger_Title") + (_name.Length > 0 ? " - " + _name : string.Empty);
                // With neither argument, splitting the empty string gives a list with one empty
                // symbol.
                var symbols = value.GetValue("Symbols") ?? value.GetValue("Symbol") ?? string.Empty;
                _savedLayout = LocalConfigAccess.GetValue(LayoutOption)?.Split('|');
                if (_savedLayout != null && _savedLayout.Length == 4)
                    _trigger.SetFilterSettings((RowData.EDirection)Enum.Parse(typeof(RowData.EDirection), _savedLayout[1]),
                        (RowData.ESortMode)Enum.Parse(typeof(RowData.ESortMode), _savedLayout[0]));
                // Trim lets "A, B" give "A" and "B".
                _trigger.AddAllSymbols(symbols.Split(',').Select(s => s.Trim()).ToList());
            }
        }

        public string DataID => _name;
        public bool RestoreLocationAfterShutdown => true;
        public bool RestoreSizeAfterShutdown => true;
        public bool RepositionAllowed => true;

        private string LayoutOption => "TriggerPage." + _name;

        /// <summary>The columns and font of the saved layout need the board's handle, which exists now.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_savedLayout == null || _savedLayout.Length != 4)
                return;
            var visible = _savedLayout[3].Split(',');
            foreach (var name in ColumnNames)
                _trigger.VisibilityChangedForColumn(name, visible.Contains(name));
            // Invariant culture matches the write in OnFormClosing, so "8.25" reads back the same
            // under a locale with a decimal comma.
            _trigger.FontSizeChanged(float.Parse(_savedLayout[2], CultureInfo.InvariantCulture));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Value format: sort|direction|font size|visible columns; a size of 10 with two
            // columns gives "…|10|Name,Bid".
            LocalConfigAccess.SetValue(LayoutOption, _trigger.SortMode + "|" + _trigger.Direction + "|" + _trigger.FontSize.ToString(CultureInfo.InvariantCulture)
                + "|" + string.Join(",", _trigger.GetVisibleColumns().Select(c => c.Name)));
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SuspendPricesWhileHidden();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            SuspendPricesWhileHidden();
        }

        /// <summary>No prices are needed while the page is minimised or hidden.</summary>
        private void SuspendPricesWhileHidden()
        {
            // True pauses the subscriptions; minimising arrives through OnResize and hiding
            // through OnVisibleChanged.
            _trigger.ChangeSubscriptionStatus(WindowState == FormWindowState.Minimized || !Visible);
        }

        private void UpdateMenuChecks()
        {
            var visible = _trigger.GetVisibleColumns().Select(c => c.Name).ToList();
            foreach (ToolStripMenuItem item in _columnsItem.DropDownItems)
                item.Checked = visible.Contains(item.Name);
            foreach (ToolStripMenuItem item in _fontItem.DropDownItems)
                item.Checked = (float)item.Tag == _trigger.FontSize;
        }

        /// <summary>Raised on the pricing thread with every batch of prices; the notice changes only when the flags do.</summary>
        private void OnNotifiedNeedChangeVisibilityConPanel(bool slotExpired, bool noSlot)
        {
            if (slotExpired == _slotExpired && noSlot == _noSlot)
                return;
            _slotExpired = slotExpired;
            _noSlot = noSlot;
            // BeginInvoke posts the update to the UI thread without blocking the pricing thread.
            BeginInvoke(new MethodInvoker(() =>
            {
                _contentionPanel.Text = Translator.Instance.GetWord(noSlot ? "Trigger_NoSlotAvailable" : "Trigger_SlotExpired");
                // The text follows noSlot and the visibility follows slotExpired: (true, false)
                // shows the expired notice, (true, true) the no-slot notice, and (false, anything)
                // hides it.
                _contentionPanel.Visible = slotExpired;
            }));
        }
    }
}
