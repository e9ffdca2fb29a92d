namespace CALRIRIX.FenmeVan
{
    partial class FenmeVanControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        /// 

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            Clearup(disposing);
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tickChToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.enableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripComboBox1 = new CommonControls.ToolStripAccountComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.onTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oneClickDealingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sectionDealTicket = new CALRIRIX.CommonControls.SectionControl();
            this.OrderStatus = new CALRIRIX.CommonControls.OrderReportControl();
            this.Touch = new CALRIRIX.CommonControls.L2PriceBar();
            this.ControlTitle = new CALRIRIX.CommonControls.OrderReportSectionCtrl();
            this.panelHeader = new CommonControls.PanelWithBorder();
            this.pricepanel = new CALRIRIX.FenmeVan.PricePanel();
            this.SectionDepth = new CALRIRIX.CommonControls.SectionControl();
            this.marketDepthGrid = new CALRIRIX.FenmeVan.MarketDepthGrid();
            this.bidAskStrip1 = new BidAskStrip();
            this.contextMenuStrip1.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tickChToolStripMenuItem,
            this.toolStripSeparator1,
            this.enableToolStripMenuItem,
            this.toolStripComboBox1,
            this.toolStripSeparator2,
            this.onTopToolStripMenuItem,
            this.toolStripSeparator3,
            this.closeToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(189, 135);
            // 
            // tickChToolStripMenuItem
            // 
            this.tickChToolStripMenuItem.Name = "tickChToolStripMenuItem";
            this.tickChToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.tickChToolStripMenuItem.Text = "Add to &Tick Chart";
            this.tickChToolStripMenuItem.Click += new System.EventHandler(this.tickChToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(185, 6);
            // 
            // enableToolStripMenuItem
            // 
            this.enableToolStripMenuItem.Name = "enableToolStripMenuItem";
            this.enableToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.enableToolStripMenuItem.Text = "Enable &1 Click Dealing";
            this.enableToolStripMenuItem.Click += new System.EventHandler(this.enableToolStripMenuItem_Click);
            // 
            // toolStripComboBox1
            // 
            this.toolStripComboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.toolStripComboBox1.DropDownWidth = 170;
            this.toolStripComboBox1.Enabled = false;
            this.toolStripComboBox1.Name = "toolStripComboBox1";
            this.toolStripComboBox1.OnlySelectSubAccounts = false;
            this.toolStripComboBox1.ShowAccounts = true;
            this.toolStripComboBox1.ShowProfiles = false;
            this.toolStripComboBox1.Size = new System.Drawing.Size(121, 21);
            this.toolStripComboBox1.Text = "Master";
            this.toolStripComboBox1.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox1_SelectedIndexChanged);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(185, 6);
            // 
            // onTopToolStripMenuItem
            // 
            this.onTopToolStripMenuItem.Name = "onTopToolStripMenuItem";
            this.onTopToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.onTopToolStripMenuItem.Text = "&Always On Top";
            this.onTopToolStripMenuItem.Click += new System.EventHandler(this.onTopToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(185, 6);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.closeToolStripMenuItem.Text = "&Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // oneClickDealingToolStripMenuItem
            // 
            this.oneClickDealingToolStripMenuItem.Name = "oneClickDealingToolStripMenuItem";
            this.oneClickDealingToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // sectionDealTicket
            // 
            this.sectionDealTicket.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.sectionDealTicket.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(88)))), ((int)(((byte)(88)))));
            this.sectionDealTicket.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            this.sectionDealTicket.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)(((CALRIRIX.CommonControls.BaseControl.EBorders.Bottom | CALRIRIX.CommonControls.BaseControl.EBorders.Right) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Left)));
            this.sectionDealTicket.BorderThickness = ((uint)(1u));
            this.sectionDealTicket.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.sectionDealTicket.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.sectionDealTicket.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.sectionDealTicket.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Contracted;
            this.sectionDealTicket.ExpansionAllowed = true;
            this.sectionDealTicket.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sectionDealTicket.ForeColor = System.Drawing.Color.White;
            this.sectionDealTicket.HighlightEnabled = true;
            this.sectionDealTicket.Location = new System.Drawing.Point(3, 301);
            this.sectionDealTicket.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.sectionDealTicket.Name = "sectionDealTicket";
            this.sectionDealTicket.ShowArrow = true;
            this.sectionDealTicket.Size = new System.Drawing.Size(257, 18);
            this.sectionDealTicket.TabIndex = 57;
            this.sectionDealTicket.Title = "Deal Ticket";
            this.sectionDealTicket.TitleCenter = "";
            this.sectionDealTicket.TitleCenterColor = System.Drawing.Color.White;
            this.sectionDealTicket.TitleColour = System.Drawing.Color.White;
            this.sectionDealTicket.TitleFont = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sectionDealTicket.TitleImage = null;
            this.sectionDealTicket.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
            this.sectionDealTicket.ExpansionChanged += new CALRIRIX.CommonControls.SectionClickedDelegate(this.sectionDealTicket_ExpansionChanged);
            // 
            // OrderStatus
            // 
            this.OrderStatus.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OrderStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(88)))), ((int)(((byte)(88)))));
            this.OrderStatus.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OrderStatus.ForeColor = System.Drawing.Color.White;
            this.OrderStatus.Location = new System.Drawing.Point(3, 319);
            this.OrderStatus.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.OrderStatus.MinimumSize = new System.Drawing.Size(0, 22);
            this.OrderStatus.Name = "OrderStatus";
            this.OrderStatus.Size = new System.Drawing.Size(257, 22);
            this.OrderStatus.TabIndex = 59;
            this.OrderStatus.SizeChanged += new System.EventHandler(this.OrderStatus_SizeChanged);
            // 
            // Touch
            // 
            this.Touch.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Touch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(242)))), ((int)(((byte)(100)))));
            this.Touch.BarColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(242)))), ((int)(((byte)(100)))));
            this.Touch.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            this.Touch.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)((((CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Right) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Left)));
            this.Touch.BorderThickness = ((uint)(1u));
            this.Touch.BuyHighlighEnabled = false;
            this.Touch.BuyHighlightedPermanently = false;
            this.Touch.BuyInactive = false;
            this.Touch.BuyQty = "5";
            this.Touch.BuySellTextVisible = false;
            this.Touch.BuyText = "1.25000";
            this.Touch.DrawOneClickBorder = false;
            this.Touch.ForeColor = System.Drawing.Color.White;
            this.Touch.FXDenominator = 0;
            this.Touch.FXMode = false;
            this.Touch.HighLightColour = System.Drawing.Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(171)))), ((int)(((byte)(0)))));
            this.Touch.InactiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.Touch.InactiveTextColor = System.Drawing.Color.Gray;
            this.Touch.IndexOfFirstLargeCharBuySide = 0;
            this.Touch.IndexOfFirstLargeCharSellSide = 0;
            this.Touch.LabelColour = System.Drawing.Color.Black;
            this.Touch.Location = new System.Drawing.Point(3, 49);
            this.Touch.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.Touch.Name = "Touch";
            this.Touch.QtyPosition = CALRIRIX.CommonControls.L2PriceBar.QtyPos.Right;
            this.Touch.SellHighlighEnabled = false;
            this.Touch.SellHighlightedPermanently = false;
            this.Touch.SellInactive = false;
            this.Touch.SellQty = "5";
            this.Touch.SellText = "1.20";
            this.Touch.ShowOneClickDealingTooltip = false;
            this.Touch.ShowVolume = true;
            this.Touch.Size = new System.Drawing.Size(257, 52);
            this.Touch.TabIndex = 52;
            this.Touch.TickDenominator = 0;
            this.Touch.SellDoubleClicked += new CALRIRIX.CommonControls.TransactionDelegate(this.Touch_SellClicked);
            this.Touch.BuyDoubleClicked += new CALRIRIX.CommonControls.TransactionDelegate(this.Touch_BuyClicked);
            // 
            // ControlTitle
            // 
            this.ControlTitle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ControlTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(88)))), ((int)(((byte)(88)))));
            this.ControlTitle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            this.ControlTitle.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)((((CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Right) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Left)));
            this.ControlTitle.BorderThickness = ((uint)(1u));
            this.ControlTitle.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.ControlTitle.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.ControlTitle.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.ControlTitle.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Contracted;
            this.ControlTitle.ExpansionAllowed = true;
            this.ControlTitle.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ControlTitle.ForeColor = System.Drawing.Color.White;
            this.ControlTitle.FXTitle = "FenmeVan";
            this.ControlTitle.HighlightEnabled = false;
            this.ControlTitle.Location = new System.Drawing.Point(3, 3);
            this.ControlTitle.Margin = new System.Windows.Forms.Padding(1, 1, 1, 0);
            this.ControlTitle.Name = "ControlTitle";
            this.ControlTitle.OrderState = CALRIRIX.Business.OrderManager.Orders.EOrderState.Pending;
            this.ControlTitle.ShowArrow = false;
            this.ControlTitle.ShowOrderStateImagesAndText = false;
            this.ControlTitle.Size = new System.Drawing.Size(257, 18);
            this.ControlTitle.TabIndex = 54;
            this.ControlTitle.TimeFadeOut = 500;
            this.ControlTitle.TimeHighlighted = 1500;
            this.ControlTitle.Title = "";
            this.ControlTitle.TitleCenter = "FenmeVan";
            this.ControlTitle.TitleCenterColor = System.Drawing.Color.White;
            this.ControlTitle.TitleCenterColorAfterSending = System.Drawing.Color.White;
            this.ControlTitle.TitleColour = System.Drawing.Color.White;
            this.ControlTitle.TitleFont = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.ControlTitle.TitleImage = null;
            this.ControlTitle.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
            // 
            // panelHeader
            // 
            this.panelHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelHeader.BackColor = System.Drawing.Color.Black;
            this.panelHeader.BorderColor = System.Drawing.Color.Gray;
            this.panelHeader.BordersToPaint = CommonControls.PanelWithBorder.EBorders.None;
            this.panelHeader.BorderThickness = ((uint)(1u));
            this.panelHeader.Controls.Add(this.pricepanel);
            this.panelHeader.GradientBackground = false;
            this.panelHeader.Location = new System.Drawing.Point(3, 21);
            this.panelHeader.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(257, 28);
            this.panelHeader.TabIndex = 55;
            // 
            // pricepanel
            // 
            this.pricepanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pricepanel.BackColor = System.Drawing.Color.Black;
            this.pricepanel.Location = new System.Drawing.Point(2, 0);
            this.pricepanel.Name = "pricepanel";
            this.pricepanel.Size = new System.Drawing.Size(252, 28);
            this.pricepanel.TabIndex = 54;
            // 
            // SectionDepth
            // 
            this.SectionDepth.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SectionDepth.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(88)))), ((int)(((byte)(88)))));
            this.SectionDepth.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            this.SectionDepth.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)((((CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Right) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Left)));
            this.SectionDepth.BorderThickness = ((uint)(1u));
            this.SectionDepth.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.SectionDepth.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.SectionDepth.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.SectionDepth.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Contracted;
            this.SectionDepth.ExpansionAllowed = true;
            this.SectionDepth.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SectionDepth.ForeColor = System.Drawing.Color.White;
            this.SectionDepth.HighlightEnabled = true;
            this.SectionDepth.Location = new System.Drawing.Point(3, 128);
            this.SectionDepth.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.SectionDepth.Name = "SectionDepth";
            this.SectionDepth.ShowArrow = true;
            this.SectionDepth.Size = new System.Drawing.Size(257, 18);
            this.SectionDepth.TabIndex = 53;
            this.SectionDepth.Title = "Market Depth";
            this.SectionDepth.TitleCenter = "";
            this.SectionDepth.TitleCenterColor = System.Drawing.Color.White;
            this.SectionDepth.TitleColour = System.Drawing.Color.White;
            this.SectionDepth.TitleFont = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SectionDepth.TitleImage = null;
            this.SectionDepth.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
            this.SectionDepth.ExpansionChanged += new CALRIRIX.CommonControls.SectionClickedDelegate(this.SectionDepth_ExpansionChanged);
            // 
            // marketDepthGrid
            // 
            this.marketDepthGrid.BackColor = System.Drawing.Color.Black;
            this.marketDepthGrid.Instrument = null;
            this.marketDepthGrid.Location = new System.Drawing.Point(3, 146);
            this.marketDepthGrid.Name = "marketDepthGrid";
            this.marketDepthGrid.Size = new System.Drawing.Size(257, 155);
            this.marketDepthGrid.TabIndex = 62;
            this.marketDepthGrid.Visible = false;
            // 
            // bidAskStrip1
            // 
            this.bidAskStrip1.Account = null;
            this.bidAskStrip1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bidAskStrip1.BackColor = System.Drawing.Color.Black;
            this.bidAskStrip1.Instrument = null;
            this.bidAskStrip1.Location = new System.Drawing.Point(3, 102);
            this.bidAskStrip1.Name = "bidAskStrip1";
            this.bidAskStrip1.Order = null;
            this.bidAskStrip1.OrderStatus = null;
            this.bidAskStrip1.SectionControl = null;
            this.bidAskStrip1.Size = new System.Drawing.Size(259, 23);
            this.bidAskStrip1.TabIndex = 60;
            // 
            // FenmeVanControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Black;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.marketDepthGrid);
            this.Controls.Add(this.bidAskStrip1);
            this.Controls.Add(this.sectionDealTicket);
            this.Controls.Add(this.OrderStatus);
            this.Controls.Add(this.Touch);
            this.Controls.Add(this.ControlTitle);
            this.Controls.Add(this.panelHeader);
            this.Controls.Add(this.SectionDepth);
            this.Name = "FenmeVanControl";
            this.Size = new System.Drawing.Size(263, 341);
            this.Load += new System.EventHandler(this.FenmeVanControl_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private CALRIRIX.CommonControls.OrderReportSectionCtrl ControlTitle;
        private CommonControls.PanelWithBorder panelHeader;
        private CALRIRIX.CommonControls.SectionControl SectionDepth;
        private CALRIRIX.CommonControls.SectionControl sectionDealTicket;
        private CALRIRIX.CommonControls.OrderReportControl OrderStatus;
        private BidAskStrip bidAskStrip1;
        private MarketDepthGrid marketDepthGrid;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tickChToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oneClickDealingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enableToolStripMenuItem;
        private CommonControls.ToolStripAccountComboBox toolStripComboBox1;
        private System.Windows.Forms.ToolStripMenuItem onTopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private PricePanel pricepanel;
    }
}
