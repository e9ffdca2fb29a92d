/*
 * A WinForms user control that shows the audit log of one client order: a grid of audit rows in
 * the upper split panel, a collapsible details text for the selected row in the lower panel, and a
 * bottom bar with an order-id box, Go and Close. The order id comes from the plugin parameters or
 * from the box, and set_client_order_id sends it to the grid. A grid selection passes the row to
 * generate_details, which lays out msg2 through parse_msg2 and the translated label texts.
 * Expanding or collapsing the details resizes the host window and locks or frees the splitter. The
 * constructor must build the controls before translating them, and PluginParam must be set before
 * Load, which reads _parameters.
 */
namespace CALRIRIX.Audit
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using CALRIRIX.Audit.Internal.Controls;
    using CALRIRIX.Audit.Internal.Data;
    using CALRIRIX.Business;
    using CALRIRIX.CommonControls;
    using CALRIRIX.GeneralFunctionLibrary;
    using CALRIRIX.GeneralFunctionLibrary.Launcher;
    using CALRIRIX.GeneralFunctionLibrary.Logger;
    using CALRIRIX.GeneralFunctionLibrary.Translator;
    using Parameters = CALRIRIX.Audit.Internal.Parameters;

    /// <summary>
    /// Hosted as a plugin: PluginParam gives the starting parameters, UpdateParams swaps them and
    /// reloads at once, and the Close event asks the host to close.
    /// </summary>
    public class AuditCtrl : UserControl, IL2PluginConfig, IUpdateParams
    {
        #region FIELDS

        /// <summary>
        /// The id whose audit is shown. It stays empty until parameters or the Go button set it,
        /// and the reload button reloads this same id.
        /// </summary>
        private string _client_order_id = string.Empty;
        private int _details_height = -1;
        /// <summary>
        /// Mirrors the grid's technical source column. The visibility handler sets it, and it
        /// decides whether the clipboard text gets the extra column and the raw date. The details
        /// text ignores it.
        /// </summary>
        private bool _technical_details_visible = false;
        /// <summary>
        /// Null until PluginParam or UpdateParams is set. Load and reload_parameters read
        /// ClientOrderID from it without a null check.
        /// </summary>
        private Parameters _parameters = null;

        /// <summary>
        /// Created once with the control and handed out unchanged by ConfigurationOptions.
        /// </summary>
        private IL2LocalConfigRepositoryPluginHandle _plugin_config_options = new PluginConfigOptions();

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Clears the details text first because it describes a row of the previous order, then
        /// reloads the grid for the new id.
        /// </summary>
        private void set_client_order_id(string client_order_id)
        {
            _client_order_id = client_order_id;

            _txtDetails.Text = string.Empty;
            // The title is the translated prefix, a space, then the id. A prefix of "Audit log
            // for:" and id "1234" give "Audit log for: 1234".
            _scTop.Title = string.Format("{0} {1}",
                _auditAuditLogFor,
                _client_order_id);

            _grid.load_data(_client_order_id);
        }
        
        /// <summary>
        /// Reads and writes the details section's state. The setter writes ExpandState only when
        /// the requested state differs from the current one.
        /// </summary>
        public bool DetailsExpanded
        {
            get
            {
                return _scDetails.ExpandState == SectionControl.State.Expanded;
            }
            set
            {
                if (DetailsExpanded == value)
                {
                    return;
                }

                _scDetails.ExpandState = value ?
                    SectionControl.State.Expanded :
                    SectionControl.State.Collapsed;
            }
        }

        /// <summary>
        /// The getter returns the live distance even while collapsed. The setter is limited as
        /// noted below.
        /// </summary>
        public int SplitterDistance
        {
            get
            {
                return _split.SplitterDistance;
            }
            set
            {
                // Ignored while collapsed so the splitter position set on collapse is not
                // overwritten.
                if (!DetailsExpanded)
                {
                    return;
                }

                // A value the split container rejects, for example one outside the panel bounds,
                // is dropped and the current distance is kept.
                try
                {
                    _split.SplitterDistance = value;
                }
                catch { }
            }
        }
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// InitializeComponent must run first. PerformTranslations writes into the buttons,
        /// sections and menu item it creates, and those fields are null before it.
        /// </summary>
        public AuditCtrl(Translator translator)
        {
            InitializeComponent(translator);

            PerformTranslations(translator);
        }
        #endregion

        #region EVENT HOOKERS

        /// <summary>
        /// Keeps the grid's height fixed while the window grows or shrinks by the details pane's
        /// height. _details_height is -1 until first measured, and it is re-measured on every
        /// collapse, so an expand restores the height the pane had when it was last collapsed.
        /// </summary>
        private void _scDetails_ExpansionChanged(object sender, 
            SectionClickedEventArgs e)
        {
            // On collapse the pane still has its expanded height, because its visibility changes
            // only below, so this captures the height that a later expand will restore.
            if (!e.Expanded || _details_height == -1)
            {
                _details_height = _pnlDetails.Height;
            }

            // Read before the pane is hidden and the window resized, since both of those can move
            // the splitter.
            int split_distance = _split.SplitterDistance;

            _pnlDetails.Visible = e.Expanded;

            // A signed height change. With the designer pane height of 106 it is +106 on expand
            // and -106 on collapse.
            int change = e.Expanded ? _details_height : -1 * _details_height;

            // Holds the grid's layout while the window and splitter change, so it lays out once at
            // ResumeLayout.
            _grid.SuspendLayout();

            if (e.Expanded)
            {
                // The window grows first and the saved distance is written back after, so the
                // extra height goes to the fixed lower panel and not to the grid.
                this.TopLevelControl.Height += change;
                _split.SplitterDistance = split_distance;
                _split.IsSplitterFixed = false;                
            }
            else
            {
                // The splitter moves down before the window shrinks. Because Panel2 is the fixed
                // panel, the shrink then comes out of Panel1 and the grid ends at its old height.
                // Example: distance 240 and pane 106 gives 346, then the window loses 106.
                _split.SplitterDistance = split_distance - change;
                this.TopLevelControl.Height += change;
                // Locked while collapsed so the header-only panel cannot be dragged open.
                _split.IsSplitterFixed = true;
            }

            _grid.ResumeLayout();

            // Repaints the whole control after the size change.
            this.Refresh();
        }

        /// <summary>
        /// Raised only by the Close button in this class. The host subscribes to close its window.
        /// </summary>
        public event EventHandler Close;
        private void fire_Close()
        {
            // Raised with a null sender and null arguments.
            if (Close != null) Close(null, null);
        }

        /// <summary>
        /// A double-click opens collapsed details. When they are already expanded it does nothing.
        /// </summary>
        private void _grid_RowDoubleClicked(object sender, EventArgs e)
        {
            if (_scDetails.ExpandState == SectionControl.State.Collapsed)
            {
                _scDetails.ExpandState = SectionControl.State.Expanded;
            }
        }

        private void _grid_GridSelectionChanged(AuditDataSet.AuditRow row)
        {
            generate_details(row);
        }

        /// <summary>
        /// The width in pixels added to or removed from the host window when the technical source
        /// column toggles.
        /// </summary>
        private static readonly int WIDTH_CHANGE = 200;
        private void _grid_TechnicalSourceColumnVisibilityChanged(bool show)
        {
            // Each show widens the window and each hide narrows it by the same 200 px, so the
            // width returns to where it was only if the two calls alternate.
            int change = show ? WIDTH_CHANGE : -1 * WIDTH_CHANGE;

            // TopLevelControl is the window that contains this control, so the whole window
            // changes width.
            this.TopLevelControl.Width += change;
            _technical_details_visible = show;

            this.Refresh();
        }

        /// <summary>
        /// The text has msg1, then a blank line and the laid-out msg2, then a blank line and
        /// "label: source". A row whose msg2 and technical_source are both empty shows only msg1.
        /// </summary>
        private void generate_details(AuditDataSet.AuditRow row)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(row.msg1);
            
            // The blank line and the parsed second message are added only when msg2 is non-empty;
            // the technical source follows the same rule.
            if (row.msg2 != string.Empty)
            {
                sb.AppendLine();
                sb.AppendLine();
                sb.Append(parse_msg2(row.msg2));
            }
            
            if (row.technical_source != string.Empty)
            {
                sb.AppendLine();
                sb.AppendLine();
                sb.Append(_auditTechSourceText + ": ");
                sb.AppendLine(row.technical_source);
            }
            
            _txtDetails.Text = sb.ToString();
            
            // New text can change the needed height, so the scrollbar is decided again here.
            show_scrollbar_for_edit();            
        }
        /// <summary>
        /// Shows a vertical scrollbar only when the text is taller than the box. It runs again on
        /// resize because expanding and collapsing change the box height.
        /// </summary>
        private void show_scrollbar_for_edit()
        {
            if (_txtDetails.PreferredSize.Height > _txtDetails.Height)
            {
                _txtDetails.ScrollBars = ScrollBars.Vertical;
            }
            else
            {
                _txtDetails.ScrollBars = ScrollBars.None;
            }
        }

        /// <summary>
        /// Only the first match of the label is handled. A label at index 0, or one not found (-1),
        /// leaves msg2 unchanged. With a label text of "Side:", "Order 5 Side: Buy" finds " Side: "
        /// at 7, sees '5' before it and becomes "Order 5, Side: Buy", which the ", " split then
        /// divides.
        /// </summary>
        private string add_comma_to_bloody_label(string msg2, string label)
        {
            int s = msg2.IndexOf(label);
            if (s > 0)
            {
                if (msg2[s - 1] != ',')
                {
                    msg2 = msg2.Insert(s, ",");
                }
            }

            return msg2;
        }
        /// <summary>
        /// The tab that aligns the details values and also separates the clipboard columns.
        /// </summary>
        private const string FS = "\t";
        /// <summary>
        /// Lays msg2 out as one "label, padding, tab, value" line per comma-separated entry.
        /// Example: "A: 1, B: 2" gives two lines, each label padded to the same width.
        /// </summary>
        private string parse_msg2(string msg2)
        {
            // Empty input is returned as it stands, with none of the rewriting below.
            if (msg2 == string.Empty)
            {
                return msg2;
            }

            // One pass of Replace halves runs of spaces, so four spaces become two and not one.
            msg2 = msg2.Replace("  ", " ");    //double space replaced
            msg2 = msg2.Replace(" : ", ": ");  //put the spaces next te colon

            //add missing commas after labels (where missing) that we want to split using comma...
            msg2 = add_comma_to_bloody_label(msg2, string.Format(" {0} ", _auditSideText));
            // Each label is passed with a space on both sides, so it only matches as a separate
            // word inside the text.
            msg2 = add_comma_to_bloody_label(msg2, string.Format(" {0} ", _auditAccountText));
            msg2 = add_comma_to_bloody_label(msg2, string.Format(" {0} ", _auditFillQuantityText));
            msg2 = add_comma_to_bloody_label(msg2, string.Format(" {0} ", _auditQuantityText));
            msg2 = add_comma_to_bloody_label(msg2, string.Format(" {0} ", _auditPriceText));
            msg2 = add_comma_to_bloody_label(msg2, string.Format(" {0} ", _auditCurrencyText));
            msg2 = add_comma_to_bloody_label(msg2, string.Format(" {0} ", _auditExpiryText));

            string[] separator = { ", " };
            // RemoveEmptyEntries drops the empty pieces that adjacent separators leave, so no
            // blank lines come from them.
            string[] temp = msg2.Split(separator, StringSplitOptions.RemoveEmptyEntries);

            StringBuilder sbDetails = new StringBuilder();

            string[] separator2 = { ": " };

            //so each comma separated value gets its own line, and at position a tab character is inserted...
            foreach (string s in temp)
            {
                // A line break goes between entries only, so the result has no trailing newline.
                if (sbDetails.Length > 0)
                {
                    sbDetails.AppendLine();
                }

                string[] s2 = s.Split(separator2, StringSplitOptions.RemoveEmptyEntries);
                // An entry with no ": ", or with more than one, is copied as it stands. "X: " with
                // an empty value also splits into a single part.
                if (s2.Length == 2)
                {
                    string label = s2[0];
                    // The split removed ": ", so the colon is added back before the padding.
                    label += ":";

                    // Adds spaces until the label measures over 80 px in the details font, so the
                    // tab after it brings values into one column. A label already wider than 80 px
                    // gets no padding.
                    while (true)
                    {
                        // The dot makes the trailing spaces count: Mono measures none.
                        int len = TextRenderer.MeasureText(label + ".",
                            _txtDetails.Font).Width;

                        // 80 px is the column where values start. Every label is padded to just
                        // past it.
                        if (len > 80)
                        {
                            break;
                        }
                        label += " ";
                    }
                    // The tab after the padded label moves the value to the next tab stop.
                    label += FS;
                    sbDetails.Append(label);
                    sbDetails.Append(s2[1]);
                }
                else
                    sbDetails.Append(s);
            }

            return sbDetails.ToString();
        }
        
        private void _txtDetails_SizeChanged(object sender,
            EventArgs e)
        {
            show_scrollbar_for_edit();
        }

        private void _btnReload_Click(object sender,
            EventArgs e)
        {
            _grid.load_data(_client_order_id);
        }

        /// <summary>
        /// Replaces the clipboard contents with the audit as plain text.
        /// </summary>
        private void copy_to_clipboard()
        {
            Clipboard.SetText(format_data_for_clipboard(),
                TextDataFormat.Text);
        }
        /// <summary>
        /// Tab-separated: a header line, then one line per row. The technical column is added to
        /// both header and rows only while it is visible, so the column counts always match.
        /// </summary>
        private string format_data_for_clipboard()
        {
            StringBuilder sb = new StringBuilder();

            //header

            sb.Append(_auditActionText);
            sb.Append(FS);
            sb.Append(_auditStatusText);
            sb.Append(FS);
            sb.Append(_auditDateText);
            sb.Append(FS);
            sb.Append(_auditDetails1Text);
            sb.Append(FS);
            sb.Append(_auditDetails2Text);
            if (_technical_details_visible)
            {
                sb.Append(FS);
                sb.Append(_auditTechSourceText);
            }

            //data
            foreach (AuditDataSet.AuditRow row in _grid.DataSet.Audit.Rows)
            {
                // Each row starts with a line break, so the text has no trailing newline.
                sb.AppendLine();
                sb.Append(row.action);
                sb.Append(FS);
                sb.Append(row.status);
                sb.Append(FS);
                // When the technical column is shown, the raw date string is copied; otherwise the
                // parsed date is copied in a fixed day-first format.
                if (_technical_details_visible)
                    sb.Append(row.date_string);
                else
                    sb.Append(row.date.ToString("dd/MM/yyyy HH:mm:ss"));
                sb.Append(FS);
                sb.Append(row.msg1);
                sb.Append(FS);
                sb.Append(row.msg2);

                if (_technical_details_visible)
                {
                    sb.Append(FS);
                    sb.Append(row.technical_source);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The same handler runs for the context menu item and for its Ctrl+C shortcut.
        /// </summary>
        private void _cm_copy_to_clipboard_Click(object sender,
            EventArgs e)
        {
            copy_to_clipboard();
        }
        #endregion

        #region IL2PluginConfig Members

        /// <summary>
        /// Only stores the parameters. The order is loaded later by Load, which reads them.
        /// </summary>
        public PluginParameters PluginParam
        {
            set
            {
                _parameters = new Parameters(value);
            }
        }

        public IL2LocalConfigRepositoryPluginHandle ConfigurationOptions
        {
            get
            {
                return _plugin_config_options;
            }
        }

        #endregion

        #region IUpdateParams Members

        /// <summary>
        /// Replaces the parameters and reloads at once, which also clears the details text.
        /// </summary>
        public PluginParameters UpdateParams
        {
            set
            {
                _parameters = new Parameters(value);
                reload_parameters();
            }
        }
        private void reload_parameters()
        {
            set_client_order_id(_parameters.ClientOrderID);
        }

        #endregion

        private void AuditCtrl_Load(object sender, 
            EventArgs e)
        {
            // Parameters are never set in the designer, so _parameters would be null below.
            if (this.DesignMode)
            {
                return;
            }

            // AccountManager.Instance may be null here, and that case is only logged.
            AccountManager acctMgr = AccountManager.Instance;
            // The order id box is shown and enabled only for IG users. If there is no
            // AccountManager, the box keeps its designer state of hidden and disabled.
            if (acctMgr != null)
                textBox1.Visible = textBox1.Enabled = acctMgr.IGUser;
            else
                Logger.LogCritical("Audit error: AccountManager null!");

            // Focus goes to the id box so the user can type straight away.
            if (textBox1.Visible)
                textBox1.Select();
            
            // Requires PluginParam to have been set before Load.
            set_client_order_id(_parameters.ClientOrderID);
        }

        /// <summary>
        /// Enter runs the same validation as clicking Go. The handler ignores its null arguments.
        /// </summary>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys.Return and Keys.Enter have the same value.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Enter)
            {
                //do not fire close
                btnGo_MouseClick(null, null);
            }
        }

        private void btnClose_MouseClick(object sender, MouseEventArgs e)
        {
            fire_Close();
        }

        /// <summary>
        /// Ids shorter than 4 characters are rejected. A null value throws here, so callers check
        /// for null first.
        /// </summary>
        public static bool EnteredTextValid(string value)
        {
            return (value.Length >= 4);
        }
        /// <summary>
        /// Reached from the button and from Enter in the box. Text that fails validation is ignored
        /// and the current id stays.
        /// </summary>
        private void btnGo_MouseClick(object sender, MouseEventArgs e)
        {
            if (textBox1.Text != null && EnteredTextValid(textBox1.Text))
            {
                set_client_order_id(textBox1.Text);
            }
        }

        /// <summary>
        /// Go stays disabled until the box holds at least 4 characters. Enter in the box does not
        /// check this state, so btnGo_MouseClick validates again.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            btnGo.Enabled = textBox1.Text != null && EnteredTextValid(textBox1.Text);
        }
        #region TRANSLATIONS

        #region VARIABLES

        /// <summary>
        /// Filled by PerformTranslations. The first group labels the title, the details and the
        /// clipboard header.
        /// </summary>
        private string _auditAuditLogFor;
        private string _auditActionText;
        private string _auditStatusText;
        private string _auditDateText;
        private string _auditDetails1Text;
        private string _auditDetails2Text;
        private string _auditTechSourceText;

        /// <summary>
        /// Labels that parse_msg2 looks for inside msg2 to insert missing commas, so they must
        /// match the translated words the audit messages use.
        /// </summary>
        private string _auditSideText;
        private string _auditAccountText;
        private string _auditFillQuantityText;
        private string _auditQuantityText;
        private string _auditPriceText;
        private string _auditCurrencyText;
        private string _auditExpiryText;

        #endregion

        /// <summary>
        /// Overwrites the designer's English defaults with translated text.
        /// </summary>
        private void PerformTranslations(Translator translator)
        {
            btnGo.LabelText = translator.GetWord("AUDIT_GO");
            btnClose.LabelText = translator.GetWord("Close");
            
            _tooltip.SetToolTip(_btnReload, translator.GetWord("AUDIT_TT_REFRESH"));

            // The prefix is kept in _auditAuditLogFor for set_client_order_id and is shown alone
            // until an id is set.
            _scTop.Title = _auditAuditLogFor = translator.GetWord("AUDIT_LOG_FOR");
            _scDetails.Title = translator.GetWord("AUDIT_DETAILS");

            _cm_copy_to_clipboard.Text = translator.GetWord("AUDIT_CLIPBOARD_COPY");

            _auditActionText = translator.GetWord("AUDIT_ACTION");
            _auditStatusText = translator.GetWord("AUDIT_STATUS");
            _auditDateText = translator.GetWord("AUDIT_DATE");
            _auditDetails1Text = translator.GetWord("AUDIT_DETAILS1");
            _auditDetails2Text = translator.GetWord("AUDIT_DETAILS2");
            _auditTechSourceText = translator.GetWord("AUDIT_TECHSOURCE");

            _auditSideText = translator.GetWord("AUDIT_SIDE");
            _auditAccountText = translator.GetWord("AUDIT_ACCOUNT");
            _auditFillQuantityText = translator.GetWord("AUDIT_FILLQUANTITY");
            _auditQuantityText = translator.GetWord("AUDIT_QUANTITY");
            _auditPriceText = translator.GetWord("AUDIT_PRICE");
            _auditCurrencyText = translator.GetWord("AUDIT_CURRENCY");
            _auditExpiryText = translator.GetWord("AUDIT_EXPIRYTIME");
        }

        #endregion

        #region DISPOSE

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip and context menu, so disposing it releases them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region INITIALIZE

        #region GUI VARIABLES

        private System.ComponentModel.IContainer components = null;
        private CALRIRIX.CommonControls.SectionControl _scTop;
        private CALRIRIX.CommonControls.PanelWithBorder _pnlGrid;
        private CALRIRIX.CommonControls.SectionControl _scDetails;
        private System.Windows.Forms.Panel panel1;
        private CALRIRIX.Audit.Internal.Controls.GridCtrl _grid;
        private CALRIRIX.CommonControls.PanelWithBorder _pnlDetails;
        private System.Windows.Forms.TextBox _txtDetails;
        private System.Windows.Forms.SplitContainer _split;
        private System.Windows.Forms.Panel panel2;
        private CALRIRIX.CommonControls.GraphicsButton _btnReload;
        private System.Windows.Forms.ToolTip _tooltip;
        private System.Windows.Forms.ContextMenuStrip _cm;
        private System.Windows.Forms.ToolStripMenuItem _cm_copy_to_clipboard;
        private System.Windows.Forms.TextBox textBox1;
        private CALRIRIX.CommonControls.GraphicsButton btnClose;
        private CALRIRIX.CommonControls.GraphicsButton btnGo;

        #endregion

        /// <summary>
        /// Builds the layout: a 30 px bottom bar with the id box, Go and Close, and a filled split
        /// container whose Panel2 is fixed. The grid is in Panel1 and the details section in
        /// Panel2, with the splitter at 240 and a 106 px details pane. The grid takes the
        /// translator, so this method needs it too. The id box and Go start hidden or disabled
        /// until Load and TextChanged change them.
        /// </summary>
        private void InitializeComponent(Translator translator)
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuditCtrl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnGo = new CALRIRIX.CommonControls.GraphicsButton();
            this.btnClose = new CALRIRIX.CommonControls.GraphicsButton();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this._split = new System.Windows.Forms.SplitContainer();
            this._btnReload = new CALRIRIX.CommonControls.GraphicsButton();
            this._pnlGrid = new CALRIRIX.CommonControls.PanelWithBorder();
            this._scTop = new CALRIRIX.CommonControls.SectionControl();
            this._pnlDetails = new CALRIRIX.CommonControls.PanelWithBorder();
            this._txtDetails = new System.Windows.Forms.TextBox();
            this._scDetails = new CALRIRIX.CommonControls.SectionControl();
            this.panel2 = new System.Windows.Forms.Panel();
            this._tooltip = new System.Windows.Forms.ToolTip(this.components);
            this._cm = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._cm_copy_to_clipboard = new System.Windows.Forms.ToolStripMenuItem();
            this._grid = new CALRIRIX.Audit.Internal.Controls.GridCtrl(translator);
            this.panel1.SuspendLayout();
            this._split.Panel1.SuspendLayout();
            this._split.Panel2.SuspendLayout();
            this._split.SuspendLayout();
            this._pnlGrid.SuspendLayout();
            this._pnlDetails.SuspendLayout();
            this.panel2.SuspendLayout();
            this._cm.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnGo);
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 370);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(450, 30);
            this.panel1.TabIndex = 4;
            // 
            // btnGo
            // 
            this.btnGo.AllowKeyboard = true;
            this.btnGo.Depressed = ((System.Drawing.Image)(resources.GetObject("btnGo.Depressed")));
            this.btnGo.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnGo.DrawDropDownArrow = false;
            this.btnGo.DrawFocusRectangle = true;
            this.btnGo.Enabled = false;
            this.btnGo.Highlit = ((System.Drawing.Image)(resources.GetObject("btnGo.Highlit")));
            this.btnGo.Icon = null;
            this.btnGo.LabelColor = System.Drawing.Color.White;
            this.btnGo.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGo.LabelText = "Go";
            this.btnGo.Location = new System.Drawing.Point(99, 7);
            this.btnGo.Name = "btnGo";
            this.btnGo.Normal = ((System.Drawing.Image)(resources.GetObject("btnGo.Normal")));
            this.btnGo.Size = new System.Drawing.Size(35, 20);
            this.btnGo.TabIndex = 3;
            this.btnGo.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnGo_MouseClick);
            // 
            // btnClose
            // 
            this.btnClose.AllowKeyboard = true;
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Depressed = ((System.Drawing.Image)(resources.GetObject("btnClose.Depressed")));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnClose.DrawDropDownArrow = false;
            this.btnClose.DrawFocusRectangle = true;
            this.btnClose.Highlit = ((System.Drawing.Image)(resources.GetObject("btnClose.Highlit")));
            this.btnClose.Icon = null;
            this.btnClose.LabelColor = System.Drawing.Color.White;
            this.btnClose.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.LabelText = "Close";
            this.btnClose.Location = new System.Drawing.Point(376, 7);
            this.btnClose.Name = "btnClose";
            this.btnClose.Normal = ((System.Drawing.Image)(resources.GetObject("btnClose.Normal")));
            this.btnClose.Size = new System.Drawing.Size(74, 20);
            this.btnClose.TabIndex = 2;
            this.btnClose.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnClose_MouseClick);
            // 
            // textBox1
            // 
            this.textBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.RecentlyUsedList;
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(0, 7);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(90, 20);
            this.textBox1.TabIndex = 1;
            this.textBox1.Visible = false;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
            // 
            // _split
            // 
            this._split.Dock = System.Windows.Forms.DockStyle.Fill;
            this._split.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this._split.Location = new System.Drawing.Point(0, 0);
            this._split.Margin = new System.Windows.Forms.Padding(0);
            this._split.Name = "_split";
            this._split.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _split.Panel1
            // 
            this._split.Panel1.Controls.Add(this._btnReload);
            this._split.Panel1.Controls.Add(this._pnlGrid);
            this._split.Panel1.Controls.Add(this._scTop);
            // 
            // _split.Panel2
            // 
            this._split.Panel2.Controls.Add(this._pnlDetails);
            this._split.Panel2.Controls.Add(this._scDetails);
            this._split.Panel2MinSize = 20;
            this._split.Size = new System.Drawing.Size(450, 370);
            this._split.SplitterDistance = 240;
            this._split.TabIndex = 1;
            // 
            // _btnReload
            // 
            this._btnReload.AllowKeyboard = true;
            this._btnReload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnReload.Depressed = global::CALRIRIX.Audit.Properties.Resources.reload_pressed;
            this._btnReload.DialogResult = System.Windows.Forms.DialogResult.None;
            this._btnReload.DrawDropDownArrow = false;
            this._btnReload.DrawFocusRectangle = true;
            this._btnReload.Highlit = global::CALRIRIX.Audit.Properties.Resources.reload_hover;
            this._btnReload.Icon = null;
            this._btnReload.LabelColor = System.Drawing.Color.Black;
            this._btnReload.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._btnReload.LabelText = "";
            this._btnReload.Location = new System.Drawing.Point(410, 0);
            this._btnReload.Name = "_btnReload";
            this._btnReload.Normal = global::CALRIRIX.Audit.Properties.Resources.reload_normal;
            this._btnReload.Size = new System.Drawing.Size(20, 20);
            this._btnReload.TabIndex = 2;
            this._tooltip.SetToolTip(this._btnReload, "Refresh");
            this._btnReload.Click += new System.EventHandler(this._btnReload_Click);
            // 
            // _pnlGrid
            // 
            this._pnlGrid.BackColor = System.Drawing.Color.Black;
            this._pnlGrid.BorderColor = System.Drawing.Color.Gray;
            this._pnlGrid.BordersToPaint = ((CALRIRIX.CommonControls.PanelWithBorder.EBorders)(0));
            this._pnlGrid.BorderThickness = ((uint)(1u));
            this._pnlGrid.Controls.Add(this._grid);
            this._pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pnlGrid.GradientBackground = false;
            this._pnlGrid.Location = new System.Drawing.Point(0, 20);
            this._pnlGrid.Margin = new System.Windows.Forms.Padding(0);
            this._pnlGrid.Name = "_pnlGrid";
            this._pnlGrid.Size = new System.Drawing.Size(450, 220);
            this._pnlGrid.TabIndex = 1;
            // 
            // _scTop
            // 
            this._scTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(88)))), ((int)(((byte)(88)))));
            this._scTop.BorderColor = System.Drawing.Color.Gray;
            this._scTop.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)(15));
            this._scTop.BorderThickness = ((uint)(1u));
            this._scTop.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this._scTop.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this._scTop.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this._scTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._scTop.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Collapsed;
            this._scTop.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._scTop.ForeColor = System.Drawing.Color.White;
            this._scTop.HighlightEnabled = false;
            this._scTop.Location = new System.Drawing.Point(0, 0);
            this._scTop.Margin = new System.Windows.Forms.Padding(0);
            this._scTop.Name = "_scTop";
            this._scTop.ShowArrow = false;
            this._scTop.Size = new System.Drawing.Size(450, 20);
            this._scTop.TabIndex = 0;
            this._scTop.Title = "Audit log for: ";
            this._scTop.TitleCenter = "";
            this._scTop.TitleCenterColor = System.Drawing.Color.White;
            this._scTop.TitleColour = System.Drawing.Color.White;
            this._scTop.TitleFont = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._scTop.TitleImage = null;
            this._scTop.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
            // 
            // _pnlDetails
            // 
            this._pnlDetails.BackColor = System.Drawing.Color.Black;
            this._pnlDetails.BorderColor = System.Drawing.Color.Gray;
            this._pnlDetails.BordersToPaint = ((CALRIRIX.CommonControls.PanelWithBorder.EBorders)(0));
            this._pnlDetails.BorderThickness = ((uint)(1u));
            this._pnlDetails.Controls.Add(this._txtDetails);
            this._pnlDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pnlDetails.GradientBackground = false;
            this._pnlDetails.Location = new System.Drawing.Point(0, 20);
            this._pnlDetails.Margin = new System.Windows.Forms.Padding(5);
            this._pnlDetails.Name = "_pnlDetails";
            this._pnlDetails.Size = new System.Drawing.Size(450, 106);
            this._pnlDetails.TabIndex = 1;
            // 
            // _txtDetails
            // 
            this._txtDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtDetails.BackColor = System.Drawing.Color.Black;
            this._txtDetails.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._txtDetails.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._txtDetails.ForeColor = System.Drawing.Color.White;
            this._txtDetails.Location = new System.Drawing.Point(1, 0);
            this._txtDetails.Margin = new System.Windows.Forms.Padding(1);
            this._txtDetails.Multiline = true;
            this._txtDetails.Name = "_txtDetails";
            this._txtDetails.ReadOnly = true;
            this._txtDetails.Size = new System.Drawing.Size(448, 105);
            this._txtDetails.TabIndex = 0;
            this._txtDetails.SizeChanged += new System.EventHandler(this._txtDetails_SizeChanged);
            // 
            // _scDetails
            // 
            this._scDetails.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(88)))), ((int)(((byte)(88)))));
            this._scDetails.BorderColor = System.Drawing.Color.Gray;
            this._scDetails.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)(15));
            this._scDetails.BorderThickness = ((uint)(1u));
            this._scDetails.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this._scDetails.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this._scDetails.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this._scDetails.Dock = System.Windows.Forms.DockStyle.Top;
            this._scDetails.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this._scDetails.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._scDetails.ForeColor = System.Drawing.Color.White;
            this._scDetails.HighlightEnabled = true;
            this._scDetails.Location = new System.Drawing.Point(0, 0);
            this._scDetails.Margin = new System.Windows.Forms.Padding(0);
            this._scDetails.Name = "_scDetails";
            this._scDetails.ShowArrow = true;
            this._scDetails.Size = new System.Drawing.Size(450, 20);
            this._scDetails.TabIndex = 2;
            this._scDetails.Title = "Details";
            this._scDetails.TitleCenter = "";
            this._scDetails.TitleCenterColor = System.Drawing.Color.White;
            this._scDetails.TitleColour = System.Drawing.Color.White;
            this._scDetails.TitleFont = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._scDetails.TitleImage = null;
            this._scDetails.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
            this._scDetails.ExpansionChanged += new CALRIRIX.CommonControls.SectionClickedDelegate(this._scDetails_ExpansionChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this._split);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(450, 370);
            this.panel2.TabIndex = 5;
            // 
            // _cm
            // 
            this._cm.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._cm_copy_to_clipboard});
            this._cm.Name = "_cm";
            this._cm.Size = new System.Drawing.Size(238, 26);
            // 
            // _cm_copy_to_clipboard
            // 
            this._cm_copy_to_clipboard.Name = "_cm_copy_to_clipboard";
            this._cm_copy_to_clipboard.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this._cm_copy_to_clipboard.Size = new System.Drawing.Size(237, 22);
            this._cm_copy_to_clipboard.Text = "&Copy audit to Clipboard";
            this._cm_copy_to_clipboard.Click += new System.EventHandler(this._cm_copy_to_clipboard_Click);
            // 
            // _grid
            // 
            this._grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._grid.Location = new System.Drawing.Point(1, 1);
            this._grid.Margin = new System.Windows.Forms.Padding(1);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(448, 218);
            this._grid.TabIndex = 0;
            this._grid.RowDoubleClicked += new System.EventHandler(this._grid_RowDoubleClicked);
            this._grid.TechnicalSourceColumnVisibilityChanged += new CALRIRIX.Audit.Internal.Controls.GridCtrl.ShowTechnicalSourceColumn(this._grid_TechnicalSourceColumnVisibilityChanged);
            this._grid.GridSelectionChanged += new CALRIRIX.Audit.Internal.Controls.GridCtrl.GridSelectionChangedDelegate(this._grid_GridSelectionChanged);
            // 
            // AuditCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ContextMenuStrip = this._cm;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "AuditCtrl";
            this.Size = new System.Drawing.Size(450, 400);
            this.Load += new System.EventHandler(this.AuditCtrl_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this._split.Panel1.ResumeLayout(false);
            this._split.Panel2.ResumeLayout(false);
            this._split.ResumeLayout(false);
            this._pnlGrid.ResumeLayout(false);
            this._pnlDetails.ResumeLayout(false);
            this._pnlDetails.PerformLayout();
            this.panel2.ResumeLayout(false);
            this._cm.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region COMPONENT_ID

        /// <summary>
        /// Public constants naming this component. This class does not read them itself.
        /// </summary>
        public const string COMPONENT_ID = "856831F1-69A1-41d8-9EE0-EB3D7A07F257";
        public const string COMPONENT_NAME = "EventAuditViewer";
        #endregion
    }
}
