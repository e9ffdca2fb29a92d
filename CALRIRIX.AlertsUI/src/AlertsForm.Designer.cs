namespace CALRIRIX.AlertsUI
{
    partial class AlertsForm
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlertsForm));
            this.gridAlerts = new CALRIRIX.DataGrid.L2GridControl();
            this.colSymbol = new Xceed.Grid.Column();
            this.colName = new Xceed.Grid.Column();
            this.colLastTrade = new Xceed.Grid.Column();
            this.colField = new Xceed.Grid.Column();
            this.colCondition = new Xceed.Grid.Column();
            this.colValue = new Xceed.Grid.Column();
            this.colComments = new Xceed.Grid.Column();
            this._contextMenu = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.miEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.miReset = new System.Windows.Forms.ToolStripMenuItem();
            this.rowTemplate = new Xceed.Grid.DataRow();
            this.cellrowTemplatecolumn1 = new Xceed.Grid.DataCell();
            this.cellrowTemplatecolumn2 = new Xceed.Grid.DataCell();
            this.cellrowTemplatecolumn3 = new Xceed.Grid.DataCell();
            this.cellrowTemplatecolumn4 = new Xceed.Grid.DataCell();
            this.cellrowTemplatecolumn5 = new Xceed.Grid.DataCell();
            this.cellrowTemplatecolumn6 = new Xceed.Grid.DataCell();
            this.cellrowTemplatecolumn7 = new Xceed.Grid.DataCell();
            this.groupByRow1 = new Xceed.Grid.GroupByRow();
            this.columnManagerRow = new Xceed.Grid.ColumnManagerRow();
            this.colMgrSymbol = new CALRIRIX.DataGrid.L2ColumnManagerCell();
            this.colMgrName = new CALRIRIX.DataGrid.L2ColumnManagerCell();
            this.colMgrLastTrade = new CALRIRIX.DataGrid.L2ColumnManagerCell();
            this.colMgrField = new CALRIRIX.DataGrid.L2ColumnManagerCell();
            this.colMgrCondition = new CALRIRIX.DataGrid.L2ColumnManagerCell();
            this.colMgrValue = new CALRIRIX.DataGrid.L2ColumnManagerCell();
            this.colMgrComments = new CALRIRIX.DataGrid.L2ColumnManagerCell();
            this.buttonClose = new CALRIRIX.CommonControls.GraphicsButton();
            this.buttonAdd = new CALRIRIX.CommonControls.GraphicsButton();
            this.buttonDelete = new CALRIRIX.CommonControls.GraphicsButton();
            this.panelAlerts = new CALRIRIX.CommonControls.PanelWithBorder();
            this.buttonEdit = new CALRIRIX.CommonControls.GraphicsButton();
            this._highlightTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridAlerts)).BeginInit();
            this._contextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rowTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow)).BeginInit();
            this.panelAlerts.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridAlerts
            // 
            this.gridAlerts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridAlerts.BackColor = System.Drawing.Color.Black;
            this.gridAlerts.Columns.Add(this.colSymbol);
            this.gridAlerts.Columns.Add(this.colName);
            this.gridAlerts.Columns.Add(this.colLastTrade);
            this.gridAlerts.Columns.Add(this.colField);
            this.gridAlerts.Columns.Add(this.colCondition);
            this.gridAlerts.Columns.Add(this.colValue);
            this.gridAlerts.Columns.Add(this.colComments);
            this.gridAlerts.ContextMenuStrip = this._contextMenu;
            this.gridAlerts.DataRowTemplate = this.rowTemplate;
            this.gridAlerts.FixedColumnSplitter.Visible = false;
            this.gridAlerts.FixedHeaderRows.Add(this.groupByRow1);
            this.gridAlerts.FixedHeaderRows.Add(this.columnManagerRow);
            this.gridAlerts.ForeColor = System.Drawing.Color.White;
            this.gridAlerts.Location = new System.Drawing.Point(1, 1);
            this.gridAlerts.Name = "gridAlerts";
            this.gridAlerts.Size = new System.Drawing.Size(593, 225);
            this.gridAlerts.TabIndex = 0;
            this.gridAlerts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridAlerts_KeyDown);
            // 
            // colSymbol
            // 
            this.colSymbol.MinWidth = 30;
            this.colSymbol.ReadOnly = true;
            this.colSymbol.SortDirection = Xceed.Grid.SortDirection.None;
            this.colSymbol.Title = "Symbol";
            this.colSymbol.VisibleIndex = 0;
            this.colSymbol.Initialize("Symbol", typeof(string));
            // 
            // colName
            // 
            this.colName.MinWidth = 30;
            this.colName.ReadOnly = true;
            this.colName.SortDirection = Xceed.Grid.SortDirection.None;
            this.colName.Title = "Name";
            this.colName.VisibleIndex = 1;
            this.colName.Width = 150;
            this.colName.Initialize("Name", typeof(string));
            // 
            // colLastTrade
            // 
            this.colLastTrade.MaxWidth = 85;
            this.colLastTrade.MinWidth = 30;
            this.colLastTrade.ReadOnly = true;
            this.colLastTrade.SortDirection = Xceed.Grid.SortDirection.None;
            this.colLastTrade.Title = "Last Trade";
            this.colLastTrade.VisibleIndex = 2;
            this.colLastTrade.Width = 70;
            this.colLastTrade.Initialize("LastTrade", typeof(decimal));
            // 
            // colField
            // 
            this.colField.MinWidth = 30;
            this.colField.ReadOnly = true;
            this.colField.SortDirection = Xceed.Grid.SortDirection.None;
            this.colField.Title = "Field";
            this.colField.VisibleIndex = 3;
            this.colField.Width = 73;
            this.colField.Initialize("Field", typeof(string));
            // 
            // colCondition
            // 
            this.colCondition.MaxWidth = 37;
            this.colCondition.MinWidth = 30;
            this.colCondition.ReadOnly = true;
            this.colCondition.Title = "Cond";
            this.colCondition.VisibleIndex = 4;
            this.colCondition.Width = 37;
            this.colCondition.Initialize("Condition", typeof(string));
            // 
            // colValue
            // 
            this.colValue.MaxWidth = 85;
            this.colValue.MinWidth = 30;
            this.colValue.ReadOnly = true;
            this.colValue.Title = "Value";
            this.colValue.VisibleIndex = 5;
            this.colValue.Width = 70;
            this.colValue.Initialize("Value", typeof(decimal));
            // 
            // colComments
            // 
            this.colComments.MinWidth = 30;
            this.colComments.ReadOnly = true;
            this.colComments.Title = "Comments";
            this.colComments.VisibleIndex = 6;
            this.colComments.Width = 120;
            this.colComments.Initialize("Comments", typeof(string));
            // 
            // _contextMenu
            // 
            this._contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miEdit,
            this.miDelete,
            this.miReset});
            this._contextMenu.Name = "_contextMenu";
            this._contextMenu.Size = new System.Drawing.Size(117, 70);
            this._contextMenu.SymbolLimit = 5;
            this._contextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this._contextMenu_ItemClicked);
            this._contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this._contextMenu_Opening);
            // 
            // miEdit
            // 
            this.miEdit.Name = "miEdit";
            this.miEdit.Size = new System.Drawing.Size(116, 22);
            this.miEdit.Text = "&Edit";
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new System.Drawing.Size(116, 22);
            this.miDelete.Text = "&Delete";
            // 
            // miReset
            // 
            this.miReset.Name = "miReset";
            this.miReset.Size = new System.Drawing.Size(116, 22);
            this.miReset.Text = "&Reset";
            // 
            // rowTemplate
            // 
            this.rowTemplate.Cells.Add(this.cellrowTemplatecolumn1);
            this.rowTemplate.Cells.Add(this.cellrowTemplatecolumn2);
            this.rowTemplate.Cells.Add(this.cellrowTemplatecolumn3);
            this.rowTemplate.Cells.Add(this.cellrowTemplatecolumn4);
            this.rowTemplate.Cells.Add(this.cellrowTemplatecolumn5);
            this.rowTemplate.Cells.Add(this.cellrowTemplatecolumn6);
            this.rowTemplate.Cells.Add(this.cellrowTemplatecolumn7);
            this.cellrowTemplatecolumn1.DoubleClick += new System.EventHandler(this.CellRow_DoubleClick);
            this.cellrowTemplatecolumn1.Initialize("Symbol");
            this.cellrowTemplatecolumn2.DoubleClick += new System.EventHandler(this.CellRow_DoubleClick);
            this.cellrowTemplatecolumn2.Initialize("Name");
            this.cellrowTemplatecolumn3.DoubleClick += new System.EventHandler(this.CellRow_DoubleClick);
            this.cellrowTemplatecolumn3.Initialize("LastTrade");
            this.cellrowTemplatecolumn4.DoubleClick += new System.EventHandler(this.CellRow_DoubleClick);
            this.cellrowTemplatecolumn4.Initialize("Field");
            this.cellrowTemplatecolumn5.DoubleClick += new System.EventHandler(this.CellRow_DoubleClick);
            this.cellrowTemplatecolumn5.Initialize("Condition");
            this.cellrowTemplatecolumn6.DoubleClick += new System.EventHandler(this.CellRow_DoubleClick);
            this.cellrowTemplatecolumn6.Initialize("Value");
            this.cellrowTemplatecolumn7.DoubleClick += new System.EventHandler(this.CellRow_DoubleClick);
            this.cellrowTemplatecolumn7.Initialize("Comments");
            // 
            // groupByRow1
            // 
            this.groupByRow1.Visible = false;
            // 
            // columnManagerRow
            // 
            this.columnManagerRow.Cells.Add(this.colMgrSymbol);
            this.columnManagerRow.Cells.Add(this.colMgrName);
            this.columnManagerRow.Cells.Add(this.colMgrLastTrade);
            this.columnManagerRow.Cells.Add(this.colMgrField);
            this.columnManagerRow.Cells.Add(this.colMgrCondition);
            this.columnManagerRow.Cells.Add(this.colMgrValue);
            this.columnManagerRow.Cells.Add(this.colMgrComments);
            this.colMgrSymbol.Initialize("Symbol");
            this.colMgrName.Initialize("Name");
            this.colMgrLastTrade.Initialize("LastTrade");
            this.colMgrField.Initialize("Field");
            this.colMgrCondition.Initialize("Condition");
            this.colMgrValue.Initialize("Value");
            this.colMgrComments.Initialize("Comments");
            // 
            // buttonClose
            // 
            this.buttonClose.AllowKeyboard = true;
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Depressed = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Pressed;
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.None;
            this.buttonClose.DrawDropDownArrow = false;
            this.buttonClose.DrawFocusRectangle = true;
            this.buttonClose.Highlit = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Lit;
            this.buttonClose.Icon = null;
            this.buttonClose.LabelColor = System.Drawing.Color.White;
            this.buttonClose.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonClose.LabelText = "Close";
            this.buttonClose.Location = new System.Drawing.Point(520, 237);
            this.buttonClose.MinimumSize = new System.Drawing.Size(63, 22);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Normal = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Normal;
            this.buttonClose.Size = new System.Drawing.Size(75, 22);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.AllowKeyboard = true;
            this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAdd.Depressed = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Pressed;
            this.buttonAdd.DialogResult = System.Windows.Forms.DialogResult.None;
            this.buttonAdd.DrawDropDownArrow = false;
            this.buttonAdd.DrawFocusRectangle = true;
            this.buttonAdd.Highlit = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Lit;
            this.buttonAdd.Icon = null;
            this.buttonAdd.LabelColor = System.Drawing.Color.White;
            this.buttonAdd.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAdd.LabelText = "Add";
            this.buttonAdd.Location = new System.Drawing.Point(5, 237);
            this.buttonAdd.MinimumSize = new System.Drawing.Size(63, 22);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Normal = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Normal;
            this.buttonAdd.Size = new System.Drawing.Size(75, 22);
            this.buttonAdd.TabIndex = 0;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.AllowKeyboard = true;
            this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDelete.Depressed = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Pressed;
            this.buttonDelete.DialogResult = System.Windows.Forms.DialogResult.None;
            this.buttonDelete.DrawDropDownArrow = false;
            this.buttonDelete.DrawFocusRectangle = true;
            this.buttonDelete.Highlit = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Lit;
            this.buttonDelete.Icon = null;
            this.buttonDelete.LabelColor = System.Drawing.Color.White;
            this.buttonDelete.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDelete.LabelText = "Delete";
            this.buttonDelete.Location = new System.Drawing.Point(167, 237);
            this.buttonDelete.MinimumSize = new System.Drawing.Size(63, 22);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Normal = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Normal;
            this.buttonDelete.Size = new System.Drawing.Size(75, 22);
            this.buttonDelete.TabIndex = 2;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // panelAlerts
            // 
            this.panelAlerts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAlerts.BackColor = System.Drawing.Color.Black;
            this.panelAlerts.BorderColor = System.Drawing.Color.Gray;
            this.panelAlerts.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.All;
            this.panelAlerts.BorderThickness = ((uint)(1u));
            this.panelAlerts.Controls.Add(this.gridAlerts);
            this.panelAlerts.GradientBackground = false;
            this.panelAlerts.Location = new System.Drawing.Point(2, 2);
            this.panelAlerts.Margin = new System.Windows.Forms.Padding(0);
            this.panelAlerts.Name = "panelAlerts";
            this.panelAlerts.Size = new System.Drawing.Size(595, 227);
            this.panelAlerts.TabIndex = 6;
            this.panelAlerts.Resize += new System.EventHandler(this.panelAlerts_Resize);
            // 
            // buttonEdit
            // 
            this.buttonEdit.AllowKeyboard = true;
            this.buttonEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonEdit.Depressed = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Pressed;
            this.buttonEdit.DialogResult = System.Windows.Forms.DialogResult.None;
            this.buttonEdit.DrawDropDownArrow = false;
            this.buttonEdit.DrawFocusRectangle = true;
            this.buttonEdit.Highlit = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Lit;
            this.buttonEdit.Icon = null;
            this.buttonEdit.LabelColor = System.Drawing.Color.White;
            this.buttonEdit.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonEdit.LabelText = "Edit";
            this.buttonEdit.Location = new System.Drawing.Point(86, 237);
            this.buttonEdit.MinimumSize = new System.Drawing.Size(63, 22);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Normal = global::CALRIRIX.AlertsUI.Properties.Resources.New_Button_Normal;
            this.buttonEdit.Size = new System.Drawing.Size(75, 22);
            this.buttonEdit.TabIndex = 1;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // _highlightTimer
            // 
            this._highlightTimer.Interval = 500;
            this._highlightTimer.Tick += new System.EventHandler(this.HighlightTimer_Tick);
            // 
            // AlertsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(600, 266);
            this.Controls.Add(this.panelAlerts);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonEdit);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.White;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(430, 300);
            this.Name = "AlertsForm";
            this.Text = "Alerts";
            this.Load += new System.EventHandler(this.AlertsForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AlertsForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.gridAlerts)).EndInit();
            this._contextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rowTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow)).EndInit();
            this.panelAlerts.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private CALRIRIX.CommonControls.GraphicsButton buttonAdd;
        private CALRIRIX.CommonControls.GraphicsButton buttonClose;
        private CALRIRIX.DataGrid.L2GridControl gridAlerts;
        private Xceed.Grid.DataRow rowTemplate;
        private Xceed.Grid.GroupByRow groupByRow1;
        private Xceed.Grid.ColumnManagerRow columnManagerRow;
        private Xceed.Grid.Column colSymbol;
        private Xceed.Grid.Column colName;
        private Xceed.Grid.Column colLastTrade;
        private Xceed.Grid.Column colField;
        private Xceed.Grid.DataCell cellrowTemplatecolumn1;
        private Xceed.Grid.DataCell cellrowTemplatecolumn2;
        private Xceed.Grid.DataCell cellrowTemplatecolumn3;
        private Xceed.Grid.DataCell cellrowTemplatecolumn4;
        private CALRIRIX.DataGrid.L2ColumnManagerCell colMgrSymbol;
        private CALRIRIX.DataGrid.L2ColumnManagerCell colMgrName;
        private CALRIRIX.DataGrid.L2ColumnManagerCell colMgrLastTrade;
        private CALRIRIX.DataGrid.L2ColumnManagerCell colMgrField;
        private Xceed.Grid.Column colCondition;
        private Xceed.Grid.DataCell cellrowTemplatecolumn5;
        private CALRIRIX.DataGrid.L2ColumnManagerCell colMgrCondition;
        private Xceed.Grid.Column colValue;
        private Xceed.Grid.Column colComments;
        private Xceed.Grid.DataCell cellrowTemplatecolumn6;
        private Xceed.Grid.DataCell cellrowTemplatecolumn7;
        private CALRIRIX.DataGrid.L2ColumnManagerCell colMgrValue;
        private CALRIRIX.DataGrid.L2ColumnManagerCell colMgrComments;
        private CALRIRIX.CommonControls.L2ContextMenu _contextMenu;
        private System.Windows.Forms.ToolStripMenuItem miEdit;
        private System.Windows.Forms.ToolStripMenuItem miDelete;
        private System.Windows.Forms.ToolStripMenuItem miReset;
        private CALRIRIX.CommonControls.GraphicsButton buttonDelete;
        private CALRIRIX.CommonControls.PanelWithBorder panelAlerts;
        private CALRIRIX.CommonControls.GraphicsButton buttonEdit;
        private System.Windows.Forms.Timer _highlightTimer;
    }
}
