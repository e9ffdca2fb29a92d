namespace CALRIRIX.Positions
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class OpenPositionsDex
    {

        private ImageList DealStateImages;

        private CALRIRIX.CommonControls.L2ContextMenu OpenPositionsMenu;
        private ToolStripMenuItem StopLimitsItem;
        private ToolStripMenuItem CloseOrderItem;
        private ToolStripMenuItem CorrectTradeItem;
        private ContextMenuStrip _headerContextMenuStrip;
        private ToolStripMenuItem DeleteOrderItem;
        private ToolStripMenuItem SplitPositionItem;
        private ToolStripMenuItem AutoRollItem;
        private ToolStripMenuItem ShowConsiderationItem;
        private ToolStripMenuItem ExportItem;
        private ToolStripMenuItem fontSizeToolStripMenuItem;
        private ToolStripMenuItem normalToolStripMenuItem;
        private ToolStripMenuItem mediumToolStripMenuItem;
        private ToolStripMenuItem largeToolStripMenuItem;
        private ToolStripMenuItem largestToolStripMenuItem;
        private CALRIRIX.CommonControls.L2ContextMenu FontSizeMenuStrip;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem copySelectionItem;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private PictureBox NoOpenPositions;
        private ResetFilterControl _filterResetControl;
        private L2GridControl gridControl1;
        private L2GridView gridView1;

        private IContainer components = null;

        #region Overrides

		protected override void Dispose(bool disposing)
		{
		    DisposeCore(disposing);
		    if (disposing && (components != null))
		    {
		        components.Dispose();
		    }
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenPositionsDex));
            this.gridControl1 = new L2GridControl();
            this.gridView1 = new L2GridView();
            this._filterResetControl = new ResetFilterControl();
            this.DealStateImages = new System.Windows.Forms.ImageList(this.components);
            this.FontSizeMenuStrip = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenPositionsMenu = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.StopLimitsItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CloseOrderItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CorrectTradeItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteOrderItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SplitPositionItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AutoRollItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowConsiderationItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copySelectionItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fontSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mediumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NoOpenPositions = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.FontSizeMenuStrip.SuspendLayout();
            this.OpenPositionsMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NoOpenPositions)).BeginInit();
            this.SuspendLayout();
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "OpenPositionsGridControl";
            this.gridControl1.Size = new System.Drawing.Size(452, 361);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            // 
            // _filterResetControl
            // 
            this._filterResetControl.BackColor = System.Drawing.Color.DimGray;
            this._filterResetControl.FilterName = null;
            this._filterResetControl.Location = new System.Drawing.Point(0, 0);
            this._filterResetControl.Name = "_filterResetControl";
            this._filterResetControl.ResetFilterCallback = null;
            this._filterResetControl.Size = new System.Drawing.Size(14, 14);
            this._filterResetControl.TabIndex = 2;
            // 
            // DealStateImages
            // 
            this.DealStateImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.DealStateImages.ImageSize = new System.Drawing.Size(16, 16);
            this.DealStateImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // FontSizeMenuStrip
            // 
            this.FontSizeMenuStrip.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FontSizeMenuStrip.InstitutionalMode = true;
            this.FontSizeMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.FontSizeMenuStrip.Name = "FontSizeMenuStrip";
            this.FontSizeMenuStrip.Size = new System.Drawing.Size(120, 26);
            this.FontSizeMenuStrip.SymbolLimit = 5;
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4,
            this.toolStripMenuItem5});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(119, 22);
            this.toolStripMenuItem1.Text = "Font Size";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Checked = true;
            this.toolStripMenuItem2.CheckOnClick = true;
            this.toolStripMenuItem2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem2.Image")));
            this.toolStripMenuItem2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(111, 22);
            this.toolStripMenuItem2.Text = "Normal";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.normalToolStripMenuItem_Click);
            this.toolStripMenuItem2.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.CheckOnClick = true;
            this.toolStripMenuItem3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem3.Image")));
            this.toolStripMenuItem3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(111, 22);
            this.toolStripMenuItem3.Text = "Medium";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.mediumToolStripMenuItem_Click);
            this.toolStripMenuItem3.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.CheckOnClick = true;
            this.toolStripMenuItem4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem4.Image")));
            this.toolStripMenuItem4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(111, 22);
            this.toolStripMenuItem4.Text = "Large";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.largeToolStripMenuItem_Click);
            this.toolStripMenuItem4.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.CheckOnClick = true;
            this.toolStripMenuItem5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem5.Image")));
            this.toolStripMenuItem5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(111, 22);
            this.toolStripMenuItem5.Text = "Largest";
            this.toolStripMenuItem5.Click += new System.EventHandler(this.largestToolStripMenuItem_Click);
            this.toolStripMenuItem5.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // OpenPositionsMenu
            // 
            this.OpenPositionsMenu.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OpenPositionsMenu.InstitutionalMode = true;
            this.OpenPositionsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StopLimitsItem,
            this.CloseOrderItem,
            this.CorrectTradeItem,
            this.DeleteOrderItem,
            this.SplitPositionItem,
            this.AutoRollItem,
            this.ShowConsiderationItem,
            this.ExportItem,
            this.copySelectionItem,
            this.selectAllToolStripMenuItem,
            this.fontSizeToolStripMenuItem});
            this.OpenPositionsMenu.Name = "OpenPositionsMenu";
            this.OpenPositionsMenu.Size = new System.Drawing.Size(183, 224);
            this.OpenPositionsMenu.SymbolLimit = 5;
            // 
            // StopLimitsItem
            // 
            this.StopLimitsItem.Name = "StopLimitsItem";
            this.StopLimitsItem.Size = new System.Drawing.Size(182, 22);
            this.StopLimitsItem.Text = "Edit Stops/Limits";
            this.StopLimitsItem.Click += new System.EventHandler(this.StopLimitsItem_Click);
            // 
            // CloseOrderItem
            // 
            this.CloseOrderItem.Name = "CloseOrderItem";
            this.CloseOrderItem.Size = new System.Drawing.Size(182, 22);
            this.CloseOrderItem.Text = "Close Position";
            this.CloseOrderItem.Click += new System.EventHandler(this.CloseOrderItem_Click);
            // 
            // CorrectTradeItem
            // 
            this.CorrectTradeItem.Name = "CorrectTradeItem";
            this.CorrectTradeItem.Size = new System.Drawing.Size(182, 22);
            this.CorrectTradeItem.Text = "Correct Trade";
            this.CorrectTradeItem.Click += new System.EventHandler(this.TradeCorrectionItem_Click);
            // 
            // DeleteOrderItem
            // 
            this.DeleteOrderItem.Name = "DeleteOrderItem";
            this.DeleteOrderItem.Size = new System.Drawing.Size(182, 22);
            this.DeleteOrderItem.Text = "Delete Position";
            this.DeleteOrderItem.Click += new System.EventHandler(this.DeleteOrderItem_Click);
            // 
            // SplitPositionItem
            // 
            this.SplitPositionItem.Name = "SplitPositionItem";
            this.SplitPositionItem.Size = new System.Drawing.Size(182, 22);
            this.SplitPositionItem.Text = "Split Position";
            this.SplitPositionItem.Click += new System.EventHandler(this.SplitPositionItem_Click);
            // 
            // AutoRollItem
            // 
            this.AutoRollItem.Name = "AutoRollItem";
            this.AutoRollItem.Size = new System.Drawing.Size(182, 22);
            this.AutoRollItem.Text = "Auto Roll";
            this.AutoRollItem.Click += new System.EventHandler(this.AutoRollItem_Click);
            // 
            // ShowConsiderationItem
            // 
            this.ShowConsiderationItem.CheckOnClick = true;
            this.ShowConsiderationItem.Image = ((System.Drawing.Image)(resources.GetObject("ShowConsiderationItem.Image")));
            this.ShowConsiderationItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.ShowConsiderationItem.Name = "ShowConsiderationItem";
            this.ShowConsiderationItem.Size = new System.Drawing.Size(182, 22);
            this.ShowConsiderationItem.Text = "Show Consideration";
            this.ShowConsiderationItem.Click += new System.EventHandler(this.ShowConsiderationItem_Click);
            this.ShowConsiderationItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // ExportItem
            // 
            this.ExportItem.Name = "ExportItem";
            this.ExportItem.Size = new System.Drawing.Size(182, 22);
            this.ExportItem.Text = "Export";
            this.ExportItem.Click += new System.EventHandler(this.ExportItem_Click);
            // 
            // copySelectionItem
            // 
            this.copySelectionItem.Image = global::Positions.Properties.Resources.Copy_Icon;
            this.copySelectionItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.copySelectionItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.copySelectionItem.Name = "copySelectionItem";
            this.copySelectionItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.copySelectionItem.Size = new System.Drawing.Size(182, 22);
            this.copySelectionItem.Text = "Copy Selection";
            this.copySelectionItem.Click += new System.EventHandler(this.copySelectionItem_Click);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)));
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.selectAllToolStripMenuItem.Text = "Select All";
            this.selectAllToolStripMenuItem.Visible = false;
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            this.toolStripMenuItem2.Click += new System.EventHandler(this.normalToolStripMenuItem_Click);
            // 
            // fontSizeToolStripMenuItem
            // 
            this.fontSizeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.normalToolStripMenuItem,
            this.mediumToolStripMenuItem,
            this.largeToolStripMenuItem,
            this.largestToolStripMenuItem});
            this.fontSizeToolStripMenuItem.Name = "fontSizeToolStripMenuItem";
            this.fontSizeToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.fontSizeToolStripMenuItem.Text = "Font Size";
            // 
            // normalToolStripMenuItem
            // 
            this.normalToolStripMenuItem.Checked = true;
            this.normalToolStripMenuItem.CheckOnClick = true;
            this.normalToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.normalToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("normalToolStripMenuItem.Image")));
            this.normalToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.normalToolStripMenuItem.Name = "normalToolStripMenuItem";
            this.normalToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.normalToolStripMenuItem.Text = "Normal";
            this.normalToolStripMenuItem.Click += new System.EventHandler(this.normalToolStripMenuItem_Click);
            this.normalToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // mediumToolStripMenuItem
            // 
            this.mediumToolStripMenuItem.CheckOnClick = true;
            this.mediumToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("mediumToolStripMenuItem.Image")));
            this.mediumToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mediumToolStripMenuItem.Name = "mediumToolStripMenuItem";
            this.mediumToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.mediumToolStripMenuItem.Text = "Medium";
            this.mediumToolStripMenuItem.Click += new System.EventHandler(this.mediumToolStripMenuItem_Click);
            this.mediumToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // largeToolStripMenuItem
            // 
            this.largeToolStripMenuItem.CheckOnClick = true;
            this.largeToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("largeToolStripMenuItem.Image")));
            this.largeToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.largeToolStripMenuItem.Name = "largeToolStripMenuItem";
            this.largeToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.largeToolStripMenuItem.Text = "Large";
            this.largeToolStripMenuItem.Click += new System.EventHandler(this.largeToolStripMenuItem_Click);
            this.largeToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // largestToolStripMenuItem
            // 
            this.largestToolStripMenuItem.CheckOnClick = true;
            this.largestToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("largestToolStripMenuItem.Image")));
            this.largestToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.largestToolStripMenuItem.Name = "largestToolStripMenuItem";
            this.largestToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.largestToolStripMenuItem.Text = "Largest";
            this.largestToolStripMenuItem.Click += new System.EventHandler(this.largestToolStripMenuItem_Click);
            this.largestToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // NoOpenPositions
            // 
            this.NoOpenPositions.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.NoOpenPositions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NoOpenPositions.Image = global::Positions.Properties.Resources.No_Open_Positions;
            this.NoOpenPositions.Location = new System.Drawing.Point(0, 0);
            this.NoOpenPositions.Name = "NoOpenPositions";
            this.NoOpenPositions.Size = new System.Drawing.Size(452, 361);
            this.NoOpenPositions.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.NoOpenPositions.TabIndex = 13;
            this.NoOpenPositions.TabStop = false;
            this.NoOpenPositions.Visible = false;
            // 
            // OpenPositionsDex
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.FontSizeMenuStrip;
            this.Controls.Add(this._filterResetControl);
            this.Controls.Add(this.NoOpenPositions);
            this.Controls.Add(this.gridControl1);
            this.Name = "OpenPositionsDex";
            this.Size = new System.Drawing.Size(452, 361);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.FontSizeMenuStrip.ResumeLayout(false);
            this.OpenPositionsMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.NoOpenPositions)).EndInit();
            this.ResumeLayout(false);

        }

		#endregion    
    }
}
