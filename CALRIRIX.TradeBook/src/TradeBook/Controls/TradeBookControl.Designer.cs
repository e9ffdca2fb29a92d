using CALRIRIX.CommonControls;

namespace CALRIRIX.TradeBook.Controls
{
	partial class TradeBookControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TradeBookControl));
            this.horizontalSplitContainer = new System.Windows.Forms.SplitContainer();
            this.splitterContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.splitter30ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitter50ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitter70ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lblOrdersLoading = new System.Windows.Forms.Label();
            this.workingOrdersGridGroupingControl = new CALRIRIX.CommonControls.L2GridGroupingControl();
            this.contextMenuStrip = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendWaveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.amendToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.auditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addCommentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autoFillToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manualFillToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.newAlertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToL2ScreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.displayTickChartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.launchNewsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.launchReutersFundamentalsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.launchTimeSalesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exportToExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.fontSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mediumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectColumnsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cellFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.workingOrdersSectionControl = new CALRIRIX.CommonControls.SectionControl();
            this.historyOrdersGridGroupingControl = new CALRIRIX.CommonControls.L2GridGroupingControl();
            this.historyOrdersSectionControl = new CALRIRIX.CommonControls.SectionControl();
            this.startupTimer = new System.Windows.Forms.Timer(this.components);
            this.headerContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sortAscendingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortDescendingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.defaultSortingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.clearFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.showGroupingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectColumnsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.testPerformanceSubmitButton = new CALRIRIX.CommonControls.SubmitButton();
            this.blinkSubmitButton = new CALRIRIX.CommonControls.SubmitButton();
            this.showStatisticsSubmitButton = new CALRIRIX.CommonControls.SubmitButton();
            this.traceOrdersButton = new CALRIRIX.CommonControls.SubmitButton();
            this.showHistoryOrdersDesignerButton = new CALRIRIX.CommonControls.SubmitButton();
            this.showWorkingOrdersDesignerButton = new CALRIRIX.CommonControls.SubmitButton();
            this.soundGraphicsButton = new CALRIRIX.CommonControls.ActionButton();
            this.resetLayoutGraphicsButton = new System.Windows.Forms.Button();
            this.expandAllButton = new CALRIRIX.CommonControls.GraphicsButton();
            this.collapseAllGraphicsButton = new CALRIRIX.CommonControls.GraphicsButton();
            this.dumpOrdersSubmitButton = new CALRIRIX.CommonControls.SubmitButton();
            this.switchLoggingSubmitButton = new CALRIRIX.CommonControls.SubmitButton();
            this.dealTicketTest = new CALRIRIX.CommonControls.SubmitButton();
            this.submitButton1 = new CALRIRIX.CommonControls.SubmitButton();
            this.dateTimer = new System.Windows.Forms.Timer(this.components);
            this.selectionTimer = new System.Windows.Forms.Timer(this.components);
            this.filterToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.summaryViewsPanel = new CALRIRIX.CommonControls.PanelWithBorder();
            this.summaryViewsSectionControl = new CALRIRIX.CommonControls.SectionControl();
            this.summaryViewsClientPanel = new CALRIRIX.CommonControls.PanelWithBorder();
            this.historyOrdersSummaryViewCheckBox = new System.Windows.Forms.CheckBox();
            this.workingOrdersSummaryViewCheckBox = new System.Windows.Forms.CheckBox();
            this.orderSummaryPanel = new CALRIRIX.CommonControls.PanelWithBorder();
            this.orderSummarySectionControl = new CALRIRIX.CommonControls.SectionControl();
            this.orderStatusPanel = new CALRIRIX.CommonControls.PanelWithBorder();
            this.openTestFormSubmitButton = new CALRIRIX.CommonControls.SubmitButton();
            this.orderStatusLabelList = new CALRIRIX.CommonControls.ScrollableLabel();
            this.orderStatusPictureBox = new System.Windows.Forms.PictureBox();
            this.orderSummaryGridPanel = new CALRIRIX.CommonControls.PanelWithBorder();
            this.summaryGridGroupingControl = new CALRIRIX.CommonControls.L2GridGroupingControl();
            this.exchangeFilterGraphicsButton = new System.Windows.Forms.Button();
            this.historyDateTimePicker = new CALRIRIX.CommonControls.ExtendedDateTimePicker();
            this.horizontalSplitContainer.Panel1.SuspendLayout();
            this.horizontalSplitContainer.Panel2.SuspendLayout();
            this.horizontalSplitContainer.SuspendLayout();
            this.splitterContextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.workingOrdersGridGroupingControl)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.historyOrdersGridGroupingControl)).BeginInit();
            this.headerContextMenuStrip.SuspendLayout();
            this.summaryViewsPanel.SuspendLayout();
            this.summaryViewsClientPanel.SuspendLayout();
            this.orderSummaryPanel.SuspendLayout();
            this.orderStatusPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.orderStatusPictureBox)).BeginInit();
            this.orderSummaryGridPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.summaryGridGroupingControl)).BeginInit();
            this.SuspendLayout();
            // 
            // horizontalSplitContainer
            // 
            this.horizontalSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalSplitContainer.ContextMenuStrip = this.splitterContextMenuStrip;
            this.horizontalSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.horizontalSplitContainer.Name = "horizontalSplitContainer";
            this.horizontalSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // horizontalSplitContainer.Panel1
            // 
            this.horizontalSplitContainer.Panel1.Controls.Add(this.lblOrdersLoading);
            this.horizontalSplitContainer.Panel1.Controls.Add(this.workingOrdersGridGroupingControl);
            this.horizontalSplitContainer.Panel1.Controls.Add(this.workingOrdersSectionControl);
            this.horizontalSplitContainer.Panel1MinSize = 20;
            // 
            // horizontalSplitContainer.Panel2
            // 
            this.horizontalSplitContainer.Panel2.Controls.Add(this.historyOrdersGridGroupingControl);
            this.horizontalSplitContainer.Panel2.Controls.Add(this.historyOrdersSectionControl);
            this.horizontalSplitContainer.Panel2MinSize = 20;
            this.horizontalSplitContainer.Size = new System.Drawing.Size(712, 325);
            this.horizontalSplitContainer.SplitterDistance = 161;
            this.horizontalSplitContainer.SplitterWidth = 10;
            this.horizontalSplitContainer.TabIndex = 3;
            // 
            // splitterContextMenuStrip
            // 
            this.splitterContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.splitter30ToolStripMenuItem,
            this.splitter50ToolStripMenuItem,
            this.splitter70ToolStripMenuItem});
            this.splitterContextMenuStrip.Name = "splitterContextMenuStrip";
            this.splitterContextMenuStrip.Size = new System.Drawing.Size(120, 70);
            // 
            // splitter30ToolStripMenuItem
            // 
            this.splitter30ToolStripMenuItem.Name = "splitter30ToolStripMenuItem";
            this.splitter30ToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.splitter30ToolStripMenuItem.Text = "30 / 70";
            this.splitter30ToolStripMenuItem.Click += new System.EventHandler(this.splitter30ToolStripMenuItem_Click);
            // 
            // splitter50ToolStripMenuItem
            // 
            this.splitter50ToolStripMenuItem.Name = "splitter50ToolStripMenuItem";
            this.splitter50ToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.splitter50ToolStripMenuItem.Text = "50 / 50";
            this.splitter50ToolStripMenuItem.Click += new System.EventHandler(this.splitter50ToolStripMenuItem_Click);
            // 
            // splitter70ToolStripMenuItem
            // 
            this.splitter70ToolStripMenuItem.Name = "splitter70ToolStripMenuItem";
            this.splitter70ToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.splitter70ToolStripMenuItem.Text = "70 / 30";
            this.splitter70ToolStripMenuItem.Click += new System.EventHandler(this.splitter70ToolStripMenuItem_Click);
            // 
            // lblOrdersLoading
            // 
            this.lblOrdersLoading.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblOrdersLoading.AutoSize = true;
            this.lblOrdersLoading.BackColor = System.Drawing.Color.DimGray;
            this.lblOrdersLoading.Location = new System.Drawing.Point(402, 83);
            this.lblOrdersLoading.Name = "lblOrdersLoading";
            this.lblOrdersLoading.Size = new System.Drawing.Size(190, 17);
            this.lblOrdersLoading.TabIndex = 2;
            this.lblOrdersLoading.Text = "Downloading Order History...";
            // 
            // workingOrdersGridGroupingControl
            // 
            this.workingOrdersGridGroupingControl.AllowRowResize = true;
            this.workingOrdersGridGroupingControl.BackColor = System.Drawing.Color.DimGray;
            this.workingOrdersGridGroupingControl.ContextMenuStrip = this.contextMenuStrip;
            this.workingOrdersGridGroupingControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.workingOrdersGridGroupingControl.Location = new System.Drawing.Point(0, 20);
            this.workingOrdersGridGroupingControl.Name = "workingOrdersGridGroupingControl";
            this.workingOrdersGridGroupingControl.ShowNavigationBar = true;
            this.workingOrdersGridGroupingControl.Size = new System.Drawing.Size(712, 141);
            this.workingOrdersGridGroupingControl.TabIndex = 0;
            // 
            // workingOrdersGridGroupingControl.TableDescriptor
            // 
            this.workingOrdersGridGroupingControl.TableDescriptor.ForceEmptyColumns = true;
            this.workingOrdersGridGroupingControl.TableDescriptor.ForceEmptyRelations = true;
            this.workingOrdersGridGroupingControl.TableDescriptor.ForceEmptyVisibleColumns = true;
            this.workingOrdersGridGroupingControl.Text = "workingOrdersGridGroupingControl";
            this.workingOrdersGridGroupingControl.VersionInfo = "6.102.0.34";
            this.workingOrdersGridGroupingControl.QueryCellStyleInfo += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableCellStyleInfoEventHandler(this.commonGridGroupingControl_QueryCellStyleInfo);
            this.workingOrdersGridGroupingControl.QueryCustomSummary += new Syncfusion.Windows.Forms.Grid.Grouping.GridQueryCustomSummaryEventHandler(this.commonGridGroupingControl_QueryCustomSummary);
            this.workingOrdersGridGroupingControl.TableControlCurrentCellDeactivating += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCancelEventHandler(this.commonGridGroupingControl_TableControlCurrentCellDeactivating);
            this.workingOrdersGridGroupingControl.TableControlMouseDown += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlMouseEventHandler(this.commonGridGroupingControl_TableControlMouseDown);
            this.workingOrdersGridGroupingControl.TableControlCellMouseHoverEnter += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellMouseEventHandler(this.commonGridGroupingControl_TableControlCellMouseHoverEnter);
            this.workingOrdersGridGroupingControl.TableControlCellMouseHover += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellMouseEventHandler(this.commonGridGroupingControl_TableControlCellMouseHover);
            this.workingOrdersGridGroupingControl.TableControlCellDrawn += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlDrawCellEventHandler(this.commonGridGroupingControl_TableControlCellDrawn);
            this.workingOrdersGridGroupingControl.TableControlCellClick += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellClickEventHandler(this.commonGridGroupingControl_TableControlCellClick);
            this.workingOrdersGridGroupingControl.TableControlCellDoubleClick += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellClickEventHandler(this.commonGridGroupingControl_TableControlCellDoubleClick);
            this.workingOrdersGridGroupingControl.TableControlCellMouseHoverLeave += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellMouseEventHandler(this.commonGridGroupingControl_TableControlCellMouseHoverLeave);
            this.workingOrdersGridGroupingControl.RecordCollapsing += new Syncfusion.Grouping.RecordEventHandler(this.commonGridGroupingControl_RecordCollapsing);
            this.workingOrdersGridGroupingControl.RecordExpanding += new Syncfusion.Grouping.RecordEventHandler(this.commonGridGroupingControl_RecordExpanding);
            this.workingOrdersGridGroupingControl.RecordExpanded += new Syncfusion.Grouping.RecordEventHandler(this.commonGridGroupingControl_RecordExpanded);
            this.workingOrdersGridGroupingControl.SourceListRecordChanged += new Syncfusion.Grouping.RecordChangedEventHandler(this.commonGridGroupingControl_SourceListRecordChanged);
            this.workingOrdersGridGroupingControl.SelectedRecordsChanging += new Syncfusion.Grouping.SelectedRecordsChangedEventHandler(this.commonGridGroupingControl_SelectedRecordsChanging);
            this.workingOrdersGridGroupingControl.SelectedRecordsChanged += new Syncfusion.Grouping.SelectedRecordsChangedEventHandler(this.commonGridGroupingControl_SelectedRecordsChanged);
            this.workingOrdersGridGroupingControl.QueryCoveredRange += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableQueryCoveredRangeEventHandler(this.workingOrdersGridGroupingControl_QueryCoveredRange);
            this.workingOrdersGridGroupingControl.Enter += new System.EventHandler(this.commonGridGroupingControl_Enter);
            this.workingOrdersGridGroupingControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.commonGridGroupingControl_MouseDown);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewToolStripMenuItem,
            this.sendWaveToolStripMenuItem,
            this.amendToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.auditToolStripMenuItem,
            this.addCommentToolStripMenuItem,
            this.autoFillToolStripMenuItem,
            this.manualFillToolStripMenuItem,
            this.toolStripSeparator4,
            this.newAlertToolStripMenuItem,
            this.addToL2ScreenToolStripMenuItem,
            this.displayTickChartToolStripMenuItem,
            this.launchNewsToolStripMenuItem,
            this.launchReutersFundamentalsToolStripMenuItem,
            this.launchTimeSalesToolStripMenuItem,
            this.toolStripSeparator3,
            this.exportToExcelToolStripMenuItem,
            this.toolStripSeparator1,
            this.copyToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.toolStripSeparator6,
            this.fontSizeToolStripMenuItem,
            this.selectColumnsToolStripMenuItem,
            this.cellFilterToolStripMenuItem,
            this.toolStripSeparator8,
            this.optionsToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(231, 496);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.viewToolStripMenuItem.Text = "Show Trades";
            this.viewToolStripMenuItem.Click += new System.EventHandler(this.viewToolStripMenuItem_Click);
            // 
            // sendWaveToolStripMenuItem
            // 
            this.sendWaveToolStripMenuItem.Image = global::CALRIRIX.TradeBook.Properties.Resources.Add_Wave_Icon;
            this.sendWaveToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.sendWaveToolStripMenuItem.Name = "sendWaveToolStripMenuItem";
            this.sendWaveToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.sendWaveToolStripMenuItem.Text = "Add Wave...";
            this.sendWaveToolStripMenuItem.Click += new System.EventHandler(this.sendWaveToolStripMenuItem_Click);
            // 
            // amendToolStripMenuItem
            // 
            this.amendToolStripMenuItem.Name = "amendToolStripMenuItem";
            this.amendToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.amendToolStripMenuItem.Text = "Amend...";
            this.amendToolStripMenuItem.Click += new System.EventHandler(this.amendToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::CALRIRIX.TradeBook.Properties.Resources.Delete_Icon;
            this.deleteToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // auditToolStripMenuItem
            // 
            this.auditToolStripMenuItem.Name = "auditToolStripMenuItem";
            this.auditToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.auditToolStripMenuItem.Text = "Audit";
            this.auditToolStripMenuItem.Click += new System.EventHandler(this.auditToolStripMenuItem_Click);
            // 
            // addCommentToolStripMenuItem
            // 
            this.addCommentToolStripMenuItem.Image = global::CALRIRIX.TradeBook.Properties.Resources.Inst_Note;
            this.addCommentToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.addCommentToolStripMenuItem.Name = "addCommentToolStripMenuItem";
            this.addCommentToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.addCommentToolStripMenuItem.Text = "Comment...";
            this.addCommentToolStripMenuItem.Click += new System.EventHandler(this.addCommentToolStripMenuItem_Click);
            // 
            // autoFillToolStripMenuItem
            // 
            this.autoFillToolStripMenuItem.Name = "autoFillToolStripMenuItem";
            this.autoFillToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.autoFillToolStripMenuItem.Text = "Auto Fill";
            this.autoFillToolStripMenuItem.Visible = false;
            this.autoFillToolStripMenuItem.Click += new System.EventHandler(this.autoFillToolStripMenuItem_Click);
            // 
            // manualFillToolStripMenuItem
            // 
            this.manualFillToolStripMenuItem.Name = "manualFillToolStripMenuItem";
            this.manualFillToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.manualFillToolStripMenuItem.Text = "Manual Fill";
            this.manualFillToolStripMenuItem.Visible = false;
            this.manualFillToolStripMenuItem.Click += new System.EventHandler(this.manualFillToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(227, 6);
            // 
            // newAlertToolStripMenuItem
            // 
            this.newAlertToolStripMenuItem.Image = global::CALRIRIX.CommonControls.Properties.Resources.InstAlertIcon;
            this.newAlertToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.newAlertToolStripMenuItem.Name = "newAlertToolStripMenuItem";
            this.newAlertToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.newAlertToolStripMenuItem.Text = "New Alert";
            this.newAlertToolStripMenuItem.Click += new System.EventHandler(this.newAlertToolStripMenuItem_Click);
            // 
            // addToL2ScreenToolStripMenuItem
            // 
            this.addToL2ScreenToolStripMenuItem.Image = global::CALRIRIX.CommonControls.Properties.Resources.L2_Icon;
            this.addToL2ScreenToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.addToL2ScreenToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.addToL2ScreenToolStripMenuItem.Name = "addToL2ScreenToolStripMenuItem";
            this.addToL2ScreenToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.addToL2ScreenToolStripMenuItem.Text = "CALRIRIX Screen";
            this.addToL2ScreenToolStripMenuItem.Click += new System.EventHandler(this.addToL2ScreenToolStripMenuItem_Click);
            // 
            // displayTickChartToolStripMenuItem
            // 
            this.displayTickChartToolStripMenuItem.Image = global::CALRIRIX.CommonControls.Properties.Resources.InstTick;
            this.displayTickChartToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.displayTickChartToolStripMenuItem.Name = "displayTickChartToolStripMenuItem";
            this.displayTickChartToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.displayTickChartToolStripMenuItem.Text = "CALRIRIX Chart";
            this.displayTickChartToolStripMenuItem.Click += new System.EventHandler(this.displayTickChartToolStripMenuItem_Click);
            // 
            // launchNewsToolStripMenuItem
            // 
            this.launchNewsToolStripMenuItem.Image = global::CALRIRIX.CommonControls.Properties.Resources.InstReutersIcon;
            this.launchNewsToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.launchNewsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.launchNewsToolStripMenuItem.Name = "launchNewsToolStripMenuItem";
            this.launchNewsToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.launchNewsToolStripMenuItem.Text = "Reuters News";
            this.launchNewsToolStripMenuItem.Click += new System.EventHandler(this.launchNewsToolStripMenuItem_Click);
            // 
            // launchReutersFundamentalsToolStripMenuItem
            // 
            this.launchReutersFundamentalsToolStripMenuItem.Image = global::CALRIRIX.CommonControls.Properties.Resources.InstReutersIcon;
            this.launchReutersFundamentalsToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.launchReutersFundamentalsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.launchReutersFundamentalsToolStripMenuItem.Name = "launchReutersFundamentalsToolStripMenuItem";
            this.launchReutersFundamentalsToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.launchReutersFundamentalsToolStripMenuItem.Text = "Reuters Fundamentals";
            this.launchReutersFundamentalsToolStripMenuItem.Click += new System.EventHandler(this.launchReutersFundamentalsToolStripMenuItem_Click);
            // 
            // launchTimeSalesToolStripMenuItem
            // 
            this.launchTimeSalesToolStripMenuItem.Name = "launchTimeSalesToolStripMenuItem";
            this.launchTimeSalesToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.launchTimeSalesToolStripMenuItem.Text = "Time && Sales";
            this.launchTimeSalesToolStripMenuItem.Click += new System.EventHandler(this.launchTimeSalesToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(227, 6);
            // 
            // exportToExcelToolStripMenuItem
            // 
            this.exportToExcelToolStripMenuItem.Image = global::CALRIRIX.TradeBook.Properties.Resources.Export_Icon;
            this.exportToExcelToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.exportToExcelToolStripMenuItem.Name = "exportToExcelToolStripMenuItem";
            this.exportToExcelToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.exportToExcelToolStripMenuItem.Text = "Export...";
            this.exportToExcelToolStripMenuItem.Click += new System.EventHandler(this.exportToExcelToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(227, 6);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::CALRIRIX.TradeBook.Properties.Resources.Copy_Icon;
            this.copyToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.copyToolStripMenuItem.ShowShortcutKeys = false;
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)));
            this.selectAllToolStripMenuItem.ShowShortcutKeys = false;
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.selectAllToolStripMenuItem.Text = "Select All";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(227, 6);
            // 
            // fontSizeToolStripMenuItem
            // 
            this.fontSizeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.largestToolStripMenuItem,
            this.largeToolStripMenuItem,
            this.mediumToolStripMenuItem,
            this.normalToolStripMenuItem});
            this.fontSizeToolStripMenuItem.Name = "fontSizeToolStripMenuItem";
            this.fontSizeToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.fontSizeToolStripMenuItem.Text = "Font Size";
            // 
            // largestToolStripMenuItem
            // 
            this.largestToolStripMenuItem.CheckOnClick = true;
            this.largestToolStripMenuItem.Name = "largestToolStripMenuItem";
            this.largestToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.largestToolStripMenuItem.Text = "Largest";
            this.largestToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.largestToolStripMenuItem.Image = global::CALRIRIX.CommonControls.Properties.Resources.Check_Box;
            this.largestToolStripMenuItem.Click += new System.EventHandler(this.largestToolStripMenuItem_Click);
            this.largestToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // largeToolStripMenuItem
            // 
            this.largeToolStripMenuItem.CheckOnClick = true;
            this.largeToolStripMenuItem.Name = "largeToolStripMenuItem";
            this.largeToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.largeToolStripMenuItem.Text = "Large";
            this.largeToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.largeToolStripMenuItem.Image = global::CALRIRIX.CommonControls.Properties.Resources.Check_Box;
            this.largeToolStripMenuItem.Click += new System.EventHandler(this.largeToolStripMenuItem_Click);
            this.largeToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // mediumToolStripMenuItem
            // 
            this.mediumToolStripMenuItem.CheckOnClick = true;
            this.mediumToolStripMenuItem.Name = "mediumToolStripMenuItem";
            this.mediumToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.mediumToolStripMenuItem.Text = "Medium";
            this.mediumToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mediumToolStripMenuItem.Image = global::CALRIRIX.CommonControls.Properties.Resources.Check_Box;
            this.mediumToolStripMenuItem.Click += new System.EventHandler(this.mediumToolStripMenuItem_Click);
            this.mediumToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // normalToolStripMenuItem
            // 
            this.normalToolStripMenuItem.CheckOnClick = true;
            this.normalToolStripMenuItem.Name = "normalToolStripMenuItem";
            this.normalToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.normalToolStripMenuItem.Text = "Normal";
            this.normalToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.normalToolStripMenuItem.Image = global::CALRIRIX.CommonControls.Properties.Resources.Check_Box;
            this.normalToolStripMenuItem.Click += new System.EventHandler(this.normalToolStripMenuItem_Click);
            this.normalToolStripMenuItem.CheckedChanged += new System.EventHandler(this.MenuItemCheckedChanged);
            // 
            // selectColumnsToolStripMenuItem
            // 
            this.selectColumnsToolStripMenuItem.Name = "selectColumnsToolStripMenuItem";
            this.selectColumnsToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.selectColumnsToolStripMenuItem.Text = "Select Columns...";
            this.selectColumnsToolStripMenuItem.Click += new System.EventHandler(this.selectColumnsToolStripMenuItem_Click);
            // 
            // cellFilterToolStripMenuItem
            // 
            this.cellFilterToolStripMenuItem.Image = global::CALRIRIX.CommonControls.Properties.Resources.Inst_Remove_Filter;
            this.cellFilterToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.cellFilterToolStripMenuItem.Name = "cellFilterToolStripMenuItem";
            this.cellFilterToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.cellFilterToolStripMenuItem.Text = "Filter by...";
            this.cellFilterToolStripMenuItem.Click += new System.EventHandler(this.cellFilterToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(227, 6);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.optionsToolStripMenuItem.Text = "Options...";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // workingOrdersSectionControl
            // 
            this.workingOrdersSectionControl.BackColor = System.Drawing.Color.Black;
            this.workingOrdersSectionControl.BorderColor = System.Drawing.Color.Gray;
            this.workingOrdersSectionControl.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)(((CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Right) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Left));
            this.workingOrdersSectionControl.BorderThickness = ((uint)(0u));
            this.workingOrdersSectionControl.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(54)))));
            this.workingOrdersSectionControl.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(54)))));
            this.workingOrdersSectionControl.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(54)))));
            this.workingOrdersSectionControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.workingOrdersSectionControl.Enabled = false;
            this.workingOrdersSectionControl.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.workingOrdersSectionControl.ExpansionAllowed = true;
            this.workingOrdersSectionControl.Font = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.workingOrdersSectionControl.ForeColor = System.Drawing.Color.White;
            this.workingOrdersSectionControl.HighlightEnabled = true;
            this.workingOrdersSectionControl.Location = new System.Drawing.Point(0, 0);
            this.workingOrdersSectionControl.Margin = new System.Windows.Forms.Padding(0);
            this.workingOrdersSectionControl.Name = "workingOrdersSectionControl";
            this.workingOrdersSectionControl.ResetButtonVisible = false;
            this.workingOrdersSectionControl.ShowArrow = false;
            this.workingOrdersSectionControl.Size = new System.Drawing.Size(712, 20);
            this.workingOrdersSectionControl.SpecificBordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBordersSpecific)((((CALRIRIX.CommonControls.BaseControl.EBordersSpecific.TopLeft | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.TopRight) 
            | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.BottomRight) 
            | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.BottomLeft)));
            this.workingOrdersSectionControl.TabIndex = 1;
            this.workingOrdersSectionControl.Title = "Live";
            this.workingOrdersSectionControl.TitleCenter = "";
            this.workingOrdersSectionControl.TitleCenterColor = System.Drawing.Color.White;
            this.workingOrdersSectionControl.TitleColour = System.Drawing.Color.White;
            this.workingOrdersSectionControl.TitleFont = new System.Drawing.Font(FONT_FAMILY_NAME, 8.75F, System.Drawing.FontStyle.Bold);
            this.workingOrdersSectionControl.TitleImage = null;
            this.workingOrdersSectionControl.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
            this.workingOrdersSectionControl.ExpansionChanged += new CALRIRIX.CommonControls.SectionClickedDelegate(this.workingOrdersSectionControl_ExpansionChanged);
            // 
            // historyOrdersGridGroupingControl
            // 
            this.historyOrdersGridGroupingControl.AllowRowResize = true;
            this.historyOrdersGridGroupingControl.BackColor = System.Drawing.Color.DimGray;
            this.historyOrdersGridGroupingControl.ContextMenuStrip = this.contextMenuStrip;
            this.historyOrdersGridGroupingControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.historyOrdersGridGroupingControl.Location = new System.Drawing.Point(0, 20);
            this.historyOrdersGridGroupingControl.Name = "historyOrdersGridGroupingControl";
            this.historyOrdersGridGroupingControl.ShowNavigationBar = true;
            this.historyOrdersGridGroupingControl.Size = new System.Drawing.Size(712, 134);
            this.historyOrdersGridGroupingControl.TabIndex = 1;
            // 
            // historyOrdersGridGroupingControl.TableDescriptor
            // 
            this.historyOrdersGridGroupingControl.TableDescriptor.ForceEmptyColumns = true;
            this.historyOrdersGridGroupingControl.TableDescriptor.ForceEmptyRelations = true;
            this.historyOrdersGridGroupingControl.TableDescriptor.ForceEmptyVisibleColumns = true;
            this.historyOrdersGridGroupingControl.Text = "historyOrdersGridGroupingControl";
            this.historyOrdersGridGroupingControl.VersionInfo = "6.102.0.34";
            this.historyOrdersGridGroupingControl.QueryCellStyleInfo += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableCellStyleInfoEventHandler(this.commonGridGroupingControl_QueryCellStyleInfo);
            this.historyOrdersGridGroupingControl.QueryCustomSummary += new Syncfusion.Windows.Forms.Grid.Grouping.GridQueryCustomSummaryEventHandler(this.commonGridGroupingControl_QueryCustomSummary);
            this.historyOrdersGridGroupingControl.TableControlCurrentCellDeactivating += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCancelEventHandler(this.commonGridGroupingControl_TableControlCurrentCellDeactivating);
            this.historyOrdersGridGroupingControl.TableControlMouseDown += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlMouseEventHandler(this.commonGridGroupingControl_TableControlMouseDown);
            this.historyOrdersGridGroupingControl.TableControlCellMouseHoverEnter += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellMouseEventHandler(this.commonGridGroupingControl_TableControlCellMouseHoverEnter);
            this.historyOrdersGridGroupingControl.TableControlCellMouseHover += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellMouseEventHandler(this.commonGridGroupingControl_TableControlCellMouseHover);
            this.historyOrdersGridGroupingControl.TableControlCellDrawn += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlDrawCellEventHandler(this.commonGridGroupingControl_TableControlCellDrawn);
            this.historyOrdersGridGroupingControl.TableControlCellClick += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellClickEventHandler(this.commonGridGroupingControl_TableControlCellClick);
            this.historyOrdersGridGroupingControl.TableControlCellDoubleClick += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellClickEventHandler(this.commonGridGroupingControl_TableControlCellDoubleClick);
            this.historyOrdersGridGroupingControl.TableControlCellMouseHoverLeave += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCellMouseEventHandler(this.commonGridGroupingControl_TableControlCellMouseHoverLeave);
            this.historyOrdersGridGroupingControl.RecordCollapsing += new Syncfusion.Grouping.RecordEventHandler(this.commonGridGroupingControl_RecordCollapsing);
            this.historyOrdersGridGroupingControl.RecordExpanding += new Syncfusion.Grouping.RecordEventHandler(this.commonGridGroupingControl_RecordExpanding);
            this.historyOrdersGridGroupingControl.RecordExpanded += new Syncfusion.Grouping.RecordEventHandler(this.commonGridGroupingControl_RecordExpanded);
            this.historyOrdersGridGroupingControl.SourceListRecordChanged += new Syncfusion.Grouping.RecordChangedEventHandler(this.commonGridGroupingControl_SourceListRecordChanged);
            this.historyOrdersGridGroupingControl.SelectedRecordsChanging += new Syncfusion.Grouping.SelectedRecordsChangedEventHandler(this.commonGridGroupingControl_SelectedRecordsChanging);
            this.historyOrdersGridGroupingControl.SelectedRecordsChanged += new Syncfusion.Grouping.SelectedRecordsChangedEventHandler(this.commonGridGroupingControl_SelectedRecordsChanged);
            this.historyOrdersGridGroupingControl.QueryCoveredRange += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableQueryCoveredRangeEventHandler(this.historyOrdersGridGroupingControl_QueryCoveredRange);
            this.historyOrdersGridGroupingControl.Enter += new System.EventHandler(this.commonGridGroupingControl_Enter);
            this.historyOrdersGridGroupingControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.commonGridGroupingControl_MouseDown);
            // 
            // historyOrdersSectionControl
            // 
            this.historyOrdersSectionControl.BackColor = System.Drawing.Color.Black;
            this.historyOrdersSectionControl.BorderColor = System.Drawing.Color.Gray;
            this.historyOrdersSectionControl.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)(((CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Right) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Left));
            this.historyOrdersSectionControl.BorderThickness = ((uint)(0u));
            this.historyOrdersSectionControl.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(54)))));
            this.historyOrdersSectionControl.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(54)))));
            this.historyOrdersSectionControl.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(54)))));
            this.historyOrdersSectionControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.historyOrdersSectionControl.Enabled = false;
            this.historyOrdersSectionControl.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.historyOrdersSectionControl.ExpansionAllowed = true;
            this.historyOrdersSectionControl.Font = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.historyOrdersSectionControl.ForeColor = System.Drawing.Color.White;
            this.historyOrdersSectionControl.HighlightEnabled = true;
            this.historyOrdersSectionControl.Location = new System.Drawing.Point(0, 0);
            this.historyOrdersSectionControl.Margin = new System.Windows.Forms.Padding(0);
            this.historyOrdersSectionControl.Name = "historyOrdersSectionControl";
            this.historyOrdersSectionControl.ResetButtonVisible = false;
            this.historyOrdersSectionControl.ShowArrow = false;
            this.historyOrdersSectionControl.Size = new System.Drawing.Size(712, 20);
            this.historyOrdersSectionControl.SpecificBordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBordersSpecific)((((CALRIRIX.CommonControls.BaseControl.EBordersSpecific.TopLeft | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.TopRight) 
            | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.BottomRight) 
            | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.BottomLeft)));
            this.historyOrdersSectionControl.TabIndex = 2;
            this.historyOrdersSectionControl.Title = "Completed";
            this.historyOrdersSectionControl.TitleCenter = "";
            this.historyOrdersSectionControl.TitleCenterColor = System.Drawing.Color.White;
            this.historyOrdersSectionControl.TitleColour = System.Drawing.Color.White;
            this.historyOrdersSectionControl.TitleFont = new System.Drawing.Font(FONT_FAMILY_NAME, 8.75F, System.Drawing.FontStyle.Bold);
            this.historyOrdersSectionControl.TitleImage = null;
            this.historyOrdersSectionControl.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
            this.historyOrdersSectionControl.ExpansionChanged += new CALRIRIX.CommonControls.SectionClickedDelegate(this.historyOrdersSectionControl_ExpansionChanged);
            // 
            // startupTimer
            // 
            this.startupTimer.Interval = 1000;
            this.startupTimer.Tick += new System.EventHandler(this.startupTimer_Tick);
            // 
            // headerContextMenuStrip
            // 
            this.headerContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sortAscendingToolStripMenuItem,
            this.sortDescendingToolStripMenuItem,
            this.toolStripSeparator2,
            this.defaultSortingToolStripMenuItem,
            this.toolStripSeparator5,
            this.clearFilterToolStripMenuItem,
            this.toolStripSeparator7,
            this.showGroupingToolStripMenuItem,
            this.selectColumnsToolStripMenuItem1});
            this.headerContextMenuStrip.Name = "headerContextMenuStrip";
            this.headerContextMenuStrip.Size = new System.Drawing.Size(187, 154);
            this.headerContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.headerContextMenuStrip_Opening);
            // 
            // sortAscendingToolStripMenuItem
            // 
            this.sortAscendingToolStripMenuItem.Name = "sortAscendingToolStripMenuItem";
            this.sortAscendingToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.sortAscendingToolStripMenuItem.Text = "Sort Ascending";
            this.sortAscendingToolStripMenuItem.Click += new System.EventHandler(this.sortAscendingToolStripMenuItem_Click);
            // 
            // sortDescendingToolStripMenuItem
            // 
            this.sortDescendingToolStripMenuItem.Name = "sortDescendingToolStripMenuItem";
            this.sortDescendingToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.sortDescendingToolStripMenuItem.Text = "Sort Descending";
            this.sortDescendingToolStripMenuItem.Click += new System.EventHandler(this.sortDescendingToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(183, 6);
            // 
            // defaultSortingToolStripMenuItem
            // 
            this.defaultSortingToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", NORMAL_FONT_SIZE, System.Drawing.FontStyle.Bold);
            this.defaultSortingToolStripMenuItem.Name = "defaultSortingToolStripMenuItem";
            this.defaultSortingToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.defaultSortingToolStripMenuItem.Text = "Sort Default";
            this.defaultSortingToolStripMenuItem.Click += new System.EventHandler(this.defaultSortingToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(183, 6);
            // 
            // clearFilterToolStripMenuItem
            // 
            this.clearFilterToolStripMenuItem.Image = global::CALRIRIX.TradeBook.Properties.Resources.Remove_Filter;
            this.clearFilterToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.clearFilterToolStripMenuItem.Name = "clearFilterToolStripMenuItem";
            this.clearFilterToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.clearFilterToolStripMenuItem.Text = "Clear Filter";
            this.clearFilterToolStripMenuItem.Click += new System.EventHandler(this.clearFilterToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(183, 6);
            // 
            // showGroupingToolStripMenuItem
            // 
            this.showGroupingToolStripMenuItem.CheckOnClick = true;
            this.showGroupingToolStripMenuItem.Name = "showGroupingToolStripMenuItem";
            this.showGroupingToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.showGroupingToolStripMenuItem.Text = "Show Grouping Panel";
            this.showGroupingToolStripMenuItem.Click += new System.EventHandler(this.showGroupingToolStripMenuItem_Click);
            // 
            // selectColumnsToolStripMenuItem1
            // 
            this.selectColumnsToolStripMenuItem1.Name = "selectColumnsToolStripMenuItem1";
            this.selectColumnsToolStripMenuItem1.Size = new System.Drawing.Size(186, 22);
            this.selectColumnsToolStripMenuItem1.Text = "Select Columns...";
            this.selectColumnsToolStripMenuItem1.Click += new System.EventHandler(this.selectColumnsToolStripMenuItem_Click);
            // 
            // testPerformanceSubmitButton
            // 
            this.testPerformanceSubmitButton.AllowKeyboard = true;
            this.testPerformanceSubmitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.testPerformanceSubmitButton.ButtonStyle = CALRIRIX.CommonControls.SubmitButton.EButtonStyle.Rectangular;
            this.testPerformanceSubmitButton.Depressed = ((System.Drawing.Image)(resources.GetObject("testPerformanceSubmitButton.Depressed")));
            this.testPerformanceSubmitButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.testPerformanceSubmitButton.Disabled = null;
            this.testPerformanceSubmitButton.DrawDropDownArrow = false;
            this.testPerformanceSubmitButton.DrawFocusRectangle = false;
            this.testPerformanceSubmitButton.Highlit = ((System.Drawing.Image)(resources.GetObject("testPerformanceSubmitButton.Highlit")));
            this.testPerformanceSubmitButton.Icon = null;
            this.testPerformanceSubmitButton.LabelColor = System.Drawing.Color.White;
            this.testPerformanceSubmitButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.testPerformanceSubmitButton.LabelText = "P";
            this.testPerformanceSubmitButton.Location = new System.Drawing.Point(199, 8);
            this.testPerformanceSubmitButton.MinimumSize = new System.Drawing.Size(23, 25);
            this.testPerformanceSubmitButton.Name = "testPerformanceSubmitButton";
            this.testPerformanceSubmitButton.Normal = ((System.Drawing.Image)(resources.GetObject("testPerformanceSubmitButton.Normal")));
            this.testPerformanceSubmitButton.Size = new System.Drawing.Size(23, 25);
            this.testPerformanceSubmitButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.testPerformanceSubmitButton, "Performance test (generate 5000 local orders)");
            this.testPerformanceSubmitButton.Visible = false;
            this.testPerformanceSubmitButton.Click += new System.EventHandler(this.testPerformanceSubmitButton_Click);
            // 
            // blinkSubmitButton
            // 
            this.blinkSubmitButton.AllowKeyboard = true;
            this.blinkSubmitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.blinkSubmitButton.ButtonStyle = CALRIRIX.CommonControls.SubmitButton.EButtonStyle.Rectangular;
            this.blinkSubmitButton.Depressed = ((System.Drawing.Image)(resources.GetObject("blinkSubmitButton.Depressed")));
            this.blinkSubmitButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.blinkSubmitButton.Disabled = null;
            this.blinkSubmitButton.DrawDropDownArrow = false;
            this.blinkSubmitButton.DrawFocusRectangle = false;
            this.blinkSubmitButton.Highlit = ((System.Drawing.Image)(resources.GetObject("blinkSubmitButton.Highlit")));
            this.blinkSubmitButton.Icon = null;
            this.blinkSubmitButton.LabelColor = System.Drawing.Color.White;
            this.blinkSubmitButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.blinkSubmitButton.LabelText = "B";
            this.blinkSubmitButton.Location = new System.Drawing.Point(176, 8);
            this.blinkSubmitButton.MinimumSize = new System.Drawing.Size(23, 25);
            this.blinkSubmitButton.Name = "blinkSubmitButton";
            this.blinkSubmitButton.Normal = ((System.Drawing.Image)(resources.GetObject("blinkSubmitButton.Normal")));
            this.blinkSubmitButton.Size = new System.Drawing.Size(23, 25);
            this.blinkSubmitButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.blinkSubmitButton, "Blink Vodafone (local change)");
            this.blinkSubmitButton.Visible = false;
            this.blinkSubmitButton.Click += new System.EventHandler(this.blinkSubmitButton_Click);
            // 
            // showStatisticsSubmitButton
            // 
            this.showStatisticsSubmitButton.AllowKeyboard = true;
            this.showStatisticsSubmitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.showStatisticsSubmitButton.ButtonStyle = CALRIRIX.CommonControls.SubmitButton.EButtonStyle.Rectangular;
            this.showStatisticsSubmitButton.Depressed = ((System.Drawing.Image)(resources.GetObject("showStatisticsSubmitButton.Depressed")));
            this.showStatisticsSubmitButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.showStatisticsSubmitButton.Disabled = null;
            this.showStatisticsSubmitButton.DrawDropDownArrow = false;
            this.showStatisticsSubmitButton.DrawFocusRectangle = false;
            this.showStatisticsSubmitButton.Highlit = ((System.Drawing.Image)(resources.GetObject("showStatisticsSubmitButton.Highlit")));
            this.showStatisticsSubmitButton.Icon = null;
            this.showStatisticsSubmitButton.LabelColor = System.Drawing.Color.White;
            this.showStatisticsSubmitButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.showStatisticsSubmitButton.LabelText = "S";
            this.showStatisticsSubmitButton.Location = new System.Drawing.Point(153, 8);
            this.showStatisticsSubmitButton.MinimumSize = new System.Drawing.Size(23, 25);
            this.showStatisticsSubmitButton.Name = "showStatisticsSubmitButton";
            this.showStatisticsSubmitButton.Normal = ((System.Drawing.Image)(resources.GetObject("showStatisticsSubmitButton.Normal")));
            this.showStatisticsSubmitButton.Size = new System.Drawing.Size(23, 25);
            this.showStatisticsSubmitButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.showStatisticsSubmitButton, "Show Statistics");
            this.showStatisticsSubmitButton.Visible = false;
            this.showStatisticsSubmitButton.Click += new System.EventHandler(this.showStatisticsSubmitButton_Click);
            // 
            // traceOrdersButton
            // 
            this.traceOrdersButton.AllowKeyboard = true;
            this.traceOrdersButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.traceOrdersButton.ButtonStyle = CALRIRIX.CommonControls.SubmitButton.EButtonStyle.Rectangular;
            this.traceOrdersButton.Depressed = ((System.Drawing.Image)(resources.GetObject("traceOrdersButton.Depressed")));
            this.traceOrdersButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.traceOrdersButton.Disabled = null;
            this.traceOrdersButton.DrawDropDownArrow = false;
            this.traceOrdersButton.DrawFocusRectangle = false;
            this.traceOrdersButton.Highlit = ((System.Drawing.Image)(resources.GetObject("traceOrdersButton.Highlit")));
            this.traceOrdersButton.Icon = null;
            this.traceOrdersButton.LabelColor = System.Drawing.Color.White;
            this.traceOrdersButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.traceOrdersButton.LabelText = "T";
            this.traceOrdersButton.Location = new System.Drawing.Point(84, 8);
            this.traceOrdersButton.MinimumSize = new System.Drawing.Size(23, 25);
            this.traceOrdersButton.Name = "traceOrdersButton";
            this.traceOrdersButton.Normal = ((System.Drawing.Image)(resources.GetObject("traceOrdersButton.Normal")));
            this.traceOrdersButton.Size = new System.Drawing.Size(23, 25);
            this.traceOrdersButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.traceOrdersButton, "Trace Order Chains");
            this.traceOrdersButton.Visible = false;
            this.traceOrdersButton.Click += new System.EventHandler(this.traceOrdersButton_Click);
            // 
            // showHistoryOrdersDesignerButton
            // 
            this.showHistoryOrdersDesignerButton.AllowKeyboard = true;
            this.showHistoryOrdersDesignerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.showHistoryOrdersDesignerButton.ButtonStyle = CALRIRIX.CommonControls.SubmitButton.EButtonStyle.Rectangular;
            this.showHistoryOrdersDesignerButton.Depressed = ((System.Drawing.Image)(resources.GetObject("showHistoryOrdersDesignerButton.Depressed")));
            this.showHistoryOrdersDesignerButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.showHistoryOrdersDesignerButton.Disabled = null;
            this.showHistoryOrdersDesignerButton.DrawDropDownArrow = false;
            this.showHistoryOrdersDesignerButton.DrawFocusRectangle = false;
            this.showHistoryOrdersDesignerButton.Highlit = ((System.Drawing.Image)(resources.GetObject("showHistoryOrdersDesignerButton.Highlit")));
            this.showHistoryOrdersDesignerButton.Icon = null;
            this.showHistoryOrdersDesignerButton.LabelColor = System.Drawing.Color.White;
            this.showHistoryOrdersDesignerButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.showHistoryOrdersDesignerButton.LabelText = "H";
            this.showHistoryOrdersDesignerButton.Location = new System.Drawing.Point(130, 8);
            this.showHistoryOrdersDesignerButton.MinimumSize = new System.Drawing.Size(23, 25);
            this.showHistoryOrdersDesignerButton.Name = "showHistoryOrdersDesignerButton";
            this.showHistoryOrdersDesignerButton.Normal = ((System.Drawing.Image)(resources.GetObject("showHistoryOrdersDesignerButton.Normal")));
            this.showHistoryOrdersDesignerButton.Size = new System.Drawing.Size(23, 25);
            this.showHistoryOrdersDesignerButton.TabIndex = 5;
            this.toolTip.SetToolTip(this.showHistoryOrdersDesignerButton, "History Grid Designer");
            this.showHistoryOrdersDesignerButton.Visible = false;
            this.showHistoryOrdersDesignerButton.Click += new System.EventHandler(this.showHistoryOrdersDesignerButton_Click);
            // 
            // showWorkingOrdersDesignerButton
            // 
            this.showWorkingOrdersDesignerButton.AllowKeyboard = true;
            this.showWorkingOrdersDesignerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.showWorkingOrdersDesignerButton.ButtonStyle = CALRIRIX.CommonControls.SubmitButton.EButtonStyle.Rectangular;
            this.showWorkingOrdersDesignerButton.Depressed = ((System.Drawing.Image)(resources.GetObject("showWorkingOrdersDesignerButton.Depressed")));
            this.showWorkingOrdersDesignerButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.showWorkingOrdersDesignerButton.Disabled = null;
            this.showWorkingOrdersDesignerButton.DrawDropDownArrow = false;
            this.showWorkingOrdersDesignerButton.DrawFocusRectangle = false;
            this.showWorkingOrdersDesignerButton.Highlit = ((System.Drawing.Image)(resources.GetObject("showWorkingOrdersDesignerButton.Highlit")));
            this.showWorkingOrdersDesignerButton.Icon = null;
            this.showWorkingOrdersDesignerButton.LabelColor = System.Drawing.Color.White;
            this.showWorkingOrdersDesignerButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.showWorkingOrdersDesignerButton.LabelText = "W";
            this.showWorkingOrdersDesignerButton.Location = new System.Drawing.Point(107, 8);
            this.showWorkingOrdersDesignerButton.MinimumSize = new System.Drawing.Size(23, 25);
            this.showWorkingOrdersDesignerButton.Name = "showWorkingOrdersDesignerButton";
            this.showWorkingOrdersDesignerButton.Normal = ((System.Drawing.Image)(resources.GetObject("showWorkingOrdersDesignerButton.Normal")));
            this.showWorkingOrdersDesignerButton.Size = new System.Drawing.Size(23, 25);
            this.showWorkingOrdersDesignerButton.TabIndex = 6;
            this.toolTip.SetToolTip(this.showWorkingOrdersDesignerButton, "Working Grid Designer");
            this.showWorkingOrdersDesignerButton.Visible = false;
            this.showWorkingOrdersDesignerButton.Click += new System.EventHandler(this.showWorkingOrdersDesignerButton_Click);
            // 
            // soundGraphicsButton
            // 
            this.soundGraphicsButton.AllowKeyboard = true;
            this.soundGraphicsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.soundGraphicsButton.Depressed = global::CALRIRIX.TradeBook.Properties.Resources.Sound_Icon;
            this.soundGraphicsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.soundGraphicsButton.Disabled = null;
            this.soundGraphicsButton.DrawDropDownArrow = false;
            this.soundGraphicsButton.DrawFocusRectangle = false;
            this.soundGraphicsButton.Highlit = global::CALRIRIX.TradeBook.Properties.Resources.Sound_Icon;
            this.soundGraphicsButton.Icon = null;
            this.soundGraphicsButton.LabelColor = System.Drawing.Color.Black;
            this.soundGraphicsButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.soundGraphicsButton.LabelText = "";
            this.soundGraphicsButton.Location = new System.Drawing.Point(100, 365);
            this.soundGraphicsButton.Name = "soundGraphicsButton";
            this.soundGraphicsButton.Normal = global::CALRIRIX.TradeBook.Properties.Resources.Sound_Icon;
            this.soundGraphicsButton.Size = new System.Drawing.Size(24, 24);
            this.soundGraphicsButton.TabIndex = 9;
            this.soundGraphicsButton.Toggle = true;
            this.toolTip.SetToolTip(this.soundGraphicsButton, "Switch Sound On/Off");
            this.soundGraphicsButton.Click += new System.EventHandler(this.soundGraphicsButton_Click);
            // 
            // resetLayoutGraphicsButton
            // 
            this.resetLayoutGraphicsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.resetLayoutGraphicsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.resetLayoutGraphicsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", NORMAL_FONT_SIZE, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.resetLayoutGraphicsButton.Font = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.resetLayoutGraphicsButton.Text = "Reset View";
            this.resetLayoutGraphicsButton.Location = new System.Drawing.Point(580, 329);
            this.resetLayoutGraphicsButton.Name = "resetLayoutGraphicsButton";
            this.resetLayoutGraphicsButton.Size = new System.Drawing.Size(124, 20);
            this.resetLayoutGraphicsButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.resetLayoutGraphicsButton, "Reset view to default");
            this.resetLayoutGraphicsButton.Click += new System.EventHandler(this.resetLayoutGraphicsButton_Click);
            this.resetLayoutGraphicsButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(54)))), ((int)(((byte)(53)))));
            this.resetLayoutGraphicsButton.ForeColor = System.Drawing.Color.White;
            this.resetLayoutGraphicsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.resetLayoutGraphicsButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(104)))), ((int)(((byte)(120)))));
            this.resetLayoutGraphicsButton.FlatAppearance.BorderSize = 1;
            this.resetLayoutGraphicsButton.UseCompatibleTextRendering = true;
            this.resetLayoutGraphicsButton.UseVisualStyleBackColor = false;
            // 
            // expandAllButton
            // 
            this.expandAllButton.AllowKeyboard = true;
            this.expandAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.expandAllButton.Depressed = global::CALRIRIX.TradeBook.Properties.Resources.ExpandAll_Icon;
            this.expandAllButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.expandAllButton.Disabled = null;
            this.expandAllButton.DrawDropDownArrow = false;
            this.expandAllButton.DrawFocusRectangle = false;
            this.expandAllButton.Highlit = global::CALRIRIX.TradeBook.Properties.Resources.ExpandAll_Icon;
            this.expandAllButton.Icon = null;
            this.expandAllButton.LabelColor = System.Drawing.Color.Black;
            this.expandAllButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandAllButton.LabelText = "";
            this.expandAllButton.Location = new System.Drawing.Point(621, 365);
            this.expandAllButton.Name = "expandAllButton";
            this.expandAllButton.Normal = global::CALRIRIX.TradeBook.Properties.Resources.ExpandAll_Icon;
            this.expandAllButton.Size = new System.Drawing.Size(17, 17);
            this.expandAllButton.TabIndex = 9;
            this.toolTip.SetToolTip(this.expandAllButton, "Expand All");
            this.expandAllButton.Click += new System.EventHandler(this.expandAllButton_Click);
            // 
            // collapseAllGraphicsButton
            // 
            this.collapseAllGraphicsButton.AllowKeyboard = true;
            this.collapseAllGraphicsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.collapseAllGraphicsButton.Depressed = global::CALRIRIX.TradeBook.Properties.Resources.CollapseAll_Icon;
            this.collapseAllGraphicsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.collapseAllGraphicsButton.Disabled = null;
            this.collapseAllGraphicsButton.DrawDropDownArrow = false;
            this.collapseAllGraphicsButton.DrawFocusRectangle = false;
            this.collapseAllGraphicsButton.Highlit = global::CALRIRIX.TradeBook.Properties.Resources.CollapseAll_Icon;
            this.collapseAllGraphicsButton.Icon = null;
            this.collapseAllGraphicsButton.LabelColor = System.Drawing.Color.Black;
            this.collapseAllGraphicsButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.collapseAllGraphicsButton.LabelText = "";
            this.collapseAllGraphicsButton.Location = new System.Drawing.Point(644, 365);
            this.collapseAllGraphicsButton.Name = "collapseAllGraphicsButton";
            this.collapseAllGraphicsButton.Normal = global::CALRIRIX.TradeBook.Properties.Resources.CollapseAll_Icon;
            this.collapseAllGraphicsButton.Size = new System.Drawing.Size(17, 17);
            this.collapseAllGraphicsButton.TabIndex = 9;
            this.toolTip.SetToolTip(this.collapseAllGraphicsButton, "Collapse All");
            this.collapseAllGraphicsButton.Click += new System.EventHandler(this.collapseAllGraphicsButton_Click);
            // 
            // dumpOrdersSubmitButton
            // 
            this.dumpOrdersSubmitButton.AllowKeyboard = true;
            this.dumpOrdersSubmitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.dumpOrdersSubmitButton.ButtonStyle = CALRIRIX.CommonControls.SubmitButton.EButtonStyle.Rectangular;
            this.dumpOrdersSubmitButton.Depressed = ((System.Drawing.Image)(resources.GetObject("dumpOrdersSubmitButton.Depressed")));
            this.dumpOrdersSubmitButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.dumpOrdersSubmitButton.Disabled = null;
            this.dumpOrdersSubmitButton.DrawDropDownArrow = false;
            this.dumpOrdersSubmitButton.DrawFocusRectangle = false;
            this.dumpOrdersSubmitButton.Highlit = ((System.Drawing.Image)(resources.GetObject("dumpOrdersSubmitButton.Highlit")));
            this.dumpOrdersSubmitButton.Icon = null;
            this.dumpOrdersSubmitButton.LabelColor = System.Drawing.Color.White;
            this.dumpOrdersSubmitButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dumpOrdersSubmitButton.LabelText = "D";
            this.dumpOrdersSubmitButton.Location = new System.Drawing.Point(222, 8);
            this.dumpOrdersSubmitButton.MinimumSize = new System.Drawing.Size(23, 25);
            this.dumpOrdersSubmitButton.Name = "dumpOrdersSubmitButton";
            this.dumpOrdersSubmitButton.Normal = ((System.Drawing.Image)(resources.GetObject("dumpOrdersSubmitButton.Normal")));
            this.dumpOrdersSubmitButton.Size = new System.Drawing.Size(23, 25);
            this.dumpOrdersSubmitButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.dumpOrdersSubmitButton, "Dump orders");
            this.dumpOrdersSubmitButton.Visible = false;
            this.dumpOrdersSubmitButton.Click += new System.EventHandler(this.dumpOrdersSubmitButton_Click);
            // 
            // switchLoggingSubmitButton
            // 
            this.switchLoggingSubmitButton.AllowKeyboard = true;
            this.switchLoggingSubmitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.switchLoggingSubmitButton.ButtonStyle = CALRIRIX.CommonControls.SubmitButton.EButtonStyle.Rectangular;
            this.switchLoggingSubmitButton.Depressed = ((System.Drawing.Image)(resources.GetObject("switchLoggingSubmitButton.Depressed")));
            this.switchLoggingSubmitButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.switchLoggingSubmitButton.Disabled = null;
            this.switchLoggingSubmitButton.DrawDropDownArrow = false;
            this.switchLoggingSubmitButton.DrawFocusRectangle = false;
            this.switchLoggingSubmitButton.Highlit = ((System.Drawing.Image)(resources.GetObject("switchLoggingSubmitButton.Highlit")));
            this.switchLoggingSubmitButton.Icon = null;
            this.switchLoggingSubmitButton.LabelColor = System.Drawing.Color.White;
            this.switchLoggingSubmitButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.switchLoggingSubmitButton.LabelText = "L";
            this.switchLoggingSubmitButton.Location = new System.Drawing.Point(270, 8);
            this.switchLoggingSubmitButton.MinimumSize = new System.Drawing.Size(23, 25);
            this.switchLoggingSubmitButton.Name = "switchLoggingSubmitButton";
            this.switchLoggingSubmitButton.Normal = ((System.Drawing.Image)(resources.GetObject("switchLoggingSubmitButton.Normal")));
            this.switchLoggingSubmitButton.Size = new System.Drawing.Size(30, 25);
            this.switchLoggingSubmitButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.switchLoggingSubmitButton, "Enable order message logging");
            this.switchLoggingSubmitButton.Visible = false;
            this.switchLoggingSubmitButton.Click += new System.EventHandler(this.switchLoggingSubmitButton_Click);
            // 
            // dealTicketTest
            // 
            this.dealTicketTest.AllowKeyboard = true;
            this.dealTicketTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.dealTicketTest.ButtonStyle = CALRIRIX.CommonControls.SubmitButton.EButtonStyle.Rectangular;
            this.dealTicketTest.Depressed = ((System.Drawing.Image)(resources.GetObject("dealTicketTest.Depressed")));
            this.dealTicketTest.DialogResult = System.Windows.Forms.DialogResult.None;
            this.dealTicketTest.Disabled = null;
            this.dealTicketTest.DrawDropDownArrow = false;
            this.dealTicketTest.DrawFocusRectangle = false;
            this.dealTicketTest.Highlit = ((System.Drawing.Image)(resources.GetObject("dealTicketTest.Highlit")));
            this.dealTicketTest.Icon = null;
            this.dealTicketTest.LabelColor = System.Drawing.Color.White;
            this.dealTicketTest.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dealTicketTest.LabelText = "DEAL";
            this.dealTicketTest.Location = new System.Drawing.Point(40, 8);
            this.dealTicketTest.MinimumSize = new System.Drawing.Size(23, 25);
            this.dealTicketTest.Name = "dealTicketTest";
            this.dealTicketTest.Normal = ((System.Drawing.Image)(resources.GetObject("dealTicketTest.Normal")));
            this.dealTicketTest.Size = new System.Drawing.Size(35, 25);
            this.dealTicketTest.TabIndex = 8;
            this.toolTip.SetToolTip(this.dealTicketTest, "Show Deal Ticket test");
            this.dealTicketTest.Visible = false;
            this.dealTicketTest.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dealTicketTest_MouseDown);
            // 
            // submitButton1
            // 
            this.submitButton1.AllowKeyboard = true;
            this.submitButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.submitButton1.ButtonStyle = CALRIRIX.CommonControls.SubmitButton.EButtonStyle.Rectangular;
            this.submitButton1.Depressed = ((System.Drawing.Image)(resources.GetObject("submitButton1.Depressed")));
            this.submitButton1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.submitButton1.Disabled = null;
            this.submitButton1.DrawDropDownArrow = false;
            this.submitButton1.DrawFocusRectangle = false;
            this.submitButton1.Highlit = ((System.Drawing.Image)(resources.GetObject("submitButton1.Highlit")));
            this.submitButton1.Icon = null;
            this.submitButton1.LabelColor = System.Drawing.Color.White;
            this.submitButton1.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.submitButton1.LabelText = "IV";
            this.submitButton1.Location = new System.Drawing.Point(10, 8);
            this.submitButton1.MinimumSize = new System.Drawing.Size(23, 25);
            this.submitButton1.Name = "submitButton1";
            this.submitButton1.Normal = ((System.Drawing.Image)(resources.GetObject("submitButton1.Normal")));
            this.submitButton1.Size = new System.Drawing.Size(30, 25);
            this.submitButton1.TabIndex = 10;
            this.toolTip.SetToolTip(this.submitButton1, "Launch Instrument Viewer");
            this.submitButton1.Visible = false;
            this.submitButton1.Click += new System.EventHandler(this.submitButton1_Click);
            // 
            // dateTimer
            // 
            this.dateTimer.Enabled = true;
            this.dateTimer.Interval = 10000;
            this.dateTimer.Tick += new System.EventHandler(this.dateTimer_Tick);
            // 
            // selectionTimer
            // 
            this.selectionTimer.Tick += new System.EventHandler(this.selectionTimer_Tick);
            // 
            // filterToolTip
            // 
            this.filterToolTip.AutomaticDelay = 750;
            this.filterToolTip.AutoPopDelay = 20000;
            this.filterToolTip.InitialDelay = 750;
            this.filterToolTip.IsBalloon = true;
            this.filterToolTip.ReshowDelay = 200;
            this.filterToolTip.ShowAlways = true;
            this.filterToolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.filterToolTip.ToolTipTitle = "Filter";
            this.filterToolTip.UseAnimation = false;
            this.filterToolTip.UseFading = false;
            // 
            // summaryViewsPanel
            // 
            this.summaryViewsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.summaryViewsPanel.BackColor = System.Drawing.Color.Black;
            this.summaryViewsPanel.BorderColor = System.Drawing.Color.Gray;
            this.summaryViewsPanel.BordersToPaint = ((CALRIRIX.CommonControls.PanelWithBorder.EBorders)((CALRIRIX.CommonControls.PanelWithBorder.EBorders.Right | CALRIRIX.CommonControls.PanelWithBorder.EBorders.Left)));
            this.summaryViewsPanel.BorderThickness = ((uint)(1u));
            this.summaryViewsPanel.Controls.Add(this.summaryViewsSectionControl);
            this.summaryViewsPanel.Controls.Add(this.summaryViewsClientPanel);
            this.summaryViewsPanel.GradientBackground = true;
            this.summaryViewsPanel.Location = new System.Drawing.Point(140, 329);
            this.summaryViewsPanel.Margin = new System.Windows.Forms.Padding(0);
            this.summaryViewsPanel.Name = "summaryViewsPanel";
            this.summaryViewsPanel.Size = new System.Drawing.Size(112, 66);
            this.summaryViewsPanel.TabIndex = 14;
            // 
            // summaryViewsSectionControl
            // 
            this.summaryViewsSectionControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.summaryViewsSectionControl.BackColor = System.Drawing.Color.Black;
            this.summaryViewsSectionControl.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(104)))), ((int)(((byte)(120)))));
            this.summaryViewsSectionControl.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)(((((CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Right) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Left))));
            this.summaryViewsSectionControl.BorderThickness = ((uint)(0u));
            this.summaryViewsSectionControl.ColourOfBottomHalf = System.Drawing.Color.Black;
            this.summaryViewsSectionControl.ColourOfTopHalfBottomGradient = System.Drawing.Color.Black;
            this.summaryViewsSectionControl.ColourOfTopHalfTopGradient = System.Drawing.Color.Black;
            this.summaryViewsSectionControl.Enabled = false;
            this.summaryViewsSectionControl.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.summaryViewsSectionControl.ExpansionAllowed = true;
            this.summaryViewsSectionControl.Font = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.summaryViewsSectionControl.ForeColor = System.Drawing.Color.White;
            this.summaryViewsSectionControl.HighlightEnabled = true;
            this.summaryViewsSectionControl.Location = new System.Drawing.Point(1, 1);
            this.summaryViewsSectionControl.Margin = new System.Windows.Forms.Padding(0);
            this.summaryViewsSectionControl.Name = "summaryViewsSectionControl";
            this.summaryViewsSectionControl.ResetButtonVisible = false;
            this.summaryViewsSectionControl.ShowArrow = false;
            this.summaryViewsSectionControl.Size = new System.Drawing.Size(110, 19);
            this.summaryViewsSectionControl.SpecificBordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBordersSpecific)((((CALRIRIX.CommonControls.BaseControl.EBordersSpecific.TopLeft | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.TopRight) 
            | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.BottomRight) 
            | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.BottomLeft)));
            this.summaryViewsSectionControl.TabIndex = 11;
            this.summaryViewsSectionControl.Title = "Summary Views";
            this.summaryViewsSectionControl.TitleCenter = "";
            this.summaryViewsSectionControl.TitleCenterColor = System.Drawing.Color.White;
            this.summaryViewsSectionControl.TitleColour = System.Drawing.Color.White;
            this.summaryViewsSectionControl.TitleFont = new System.Drawing.Font(FONT_FAMILY_NAME, 8.75F, System.Drawing.FontStyle.Bold);
            this.summaryViewsSectionControl.TitleImage = null;
            this.summaryViewsSectionControl.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
            // 
            // summaryViewsClientPanel
            // 
            this.summaryViewsClientPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.summaryViewsClientPanel.BackColor = System.Drawing.Color.Black;
            this.summaryViewsClientPanel.BorderColor = System.Drawing.Color.Gray;
            this.summaryViewsClientPanel.BordersToPaint = ((CALRIRIX.CommonControls.PanelWithBorder.EBorders)((CALRIRIX.CommonControls.PanelWithBorder.EBorders.Right | CALRIRIX.CommonControls.PanelWithBorder.EBorders.Left)));
            this.summaryViewsClientPanel.BorderThickness = ((uint)(1u));
            this.summaryViewsClientPanel.Controls.Add(this.historyOrdersSummaryViewCheckBox);
            this.summaryViewsClientPanel.Controls.Add(this.workingOrdersSummaryViewCheckBox);
            this.summaryViewsClientPanel.GradientBackground = false;
            this.summaryViewsClientPanel.Location = new System.Drawing.Point(0, 20);
            this.summaryViewsClientPanel.Margin = new System.Windows.Forms.Padding(0);
            this.summaryViewsClientPanel.Name = "summaryViewsClientPanel";
            this.summaryViewsClientPanel.Size = new System.Drawing.Size(112, 40);
            this.summaryViewsClientPanel.TabIndex = 14;
            // 
            // historyOrdersSummaryViewCheckBox
            // 
            this.historyOrdersSummaryViewCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.historyOrdersSummaryViewCheckBox.AutoSize = true;
            this.historyOrdersSummaryViewCheckBox.BackColor = System.Drawing.Color.Black;
            this.historyOrdersSummaryViewCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.historyOrdersSummaryViewCheckBox.Location = new System.Drawing.Point(4, 20);
            this.historyOrdersSummaryViewCheckBox.Name = "historyOrdersSummaryViewCheckBox";
            this.historyOrdersSummaryViewCheckBox.Size = new System.Drawing.Size(73, 17);
            this.historyOrdersSummaryViewCheckBox.TabIndex = 7;
            this.historyOrdersSummaryViewCheckBox.Text = "Completed";
            this.historyOrdersSummaryViewCheckBox.UseVisualStyleBackColor = false;
            this.historyOrdersSummaryViewCheckBox.CheckedChanged += new System.EventHandler(this.historyOrdersSummaryViewCheckBox_CheckedChanged);
            // 
            // workingOrdersSummaryViewCheckBox
            // 
            this.workingOrdersSummaryViewCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.workingOrdersSummaryViewCheckBox.AutoSize = true;
            this.workingOrdersSummaryViewCheckBox.BackColor = System.Drawing.Color.Black;
            this.workingOrdersSummaryViewCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.workingOrdersSummaryViewCheckBox.Location = new System.Drawing.Point(4, 3);
            this.workingOrdersSummaryViewCheckBox.Name = "workingOrdersSummaryViewCheckBox";
            this.workingOrdersSummaryViewCheckBox.Size = new System.Drawing.Size(43, 17);
            this.workingOrdersSummaryViewCheckBox.TabIndex = 7;
            this.workingOrdersSummaryViewCheckBox.Text = "Live";
            this.workingOrdersSummaryViewCheckBox.UseVisualStyleBackColor = false;
            this.workingOrdersSummaryViewCheckBox.CheckedChanged += new System.EventHandler(this.workingOrdersSummaryViewCheckBox_CheckedChanged);
            // 
            // orderSummaryPanel
            // 
            this.orderSummaryPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.orderSummaryPanel.BackColor = System.Drawing.Color.Black;
            this.orderSummaryPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(104)))), ((int)(((byte)(120)))));
            this.orderSummaryPanel.BordersToPaint = ((CALRIRIX.CommonControls.PanelWithBorder.EBorders)((CALRIRIX.CommonControls.PanelWithBorder.EBorders.Right | CALRIRIX.CommonControls.PanelWithBorder.EBorders.Left)));
            this.orderSummaryPanel.BorderThickness = ((uint)(1u));
            this.orderSummaryPanel.Controls.Add(this.orderSummarySectionControl);
            this.orderSummaryPanel.Controls.Add(this.orderStatusPanel);
            this.orderSummaryPanel.Controls.Add(this.orderSummaryGridPanel);
            this.orderSummaryPanel.GradientBackground = true;
            this.orderSummaryPanel.Location = new System.Drawing.Point(261, 329);
            this.orderSummaryPanel.Margin = new System.Windows.Forms.Padding(0);
            this.orderSummaryPanel.Name = "orderSummaryPanel";
            this.orderSummaryPanel.Size = new System.Drawing.Size(311, 66);
            this.orderSummaryPanel.TabIndex = 14;
            // 
            // orderSummarySectionControl
            // 
            this.orderSummarySectionControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.orderSummarySectionControl.BackColor = System.Drawing.Color.Black;
            this.orderSummarySectionControl.BorderColor = System.Drawing.Color.Gray;
            this.orderSummarySectionControl.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)(((((CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Right) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Left))));
            this.orderSummarySectionControl.BorderThickness = ((uint)(0u));
            this.orderSummarySectionControl.ColourOfBottomHalf = System.Drawing.Color.Black;
            this.orderSummarySectionControl.ColourOfTopHalfBottomGradient = System.Drawing.Color.Black;
            this.orderSummarySectionControl.ColourOfTopHalfTopGradient = System.Drawing.Color.Black;
            this.orderSummarySectionControl.Enabled = false;
            this.orderSummarySectionControl.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.orderSummarySectionControl.ExpansionAllowed = true;
            this.orderSummarySectionControl.Font = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.orderSummarySectionControl.ForeColor = System.Drawing.Color.White;
            this.orderSummarySectionControl.HighlightEnabled = true;
            this.orderSummarySectionControl.Location = new System.Drawing.Point(1, 1);
            this.orderSummarySectionControl.Margin = new System.Windows.Forms.Padding(0);
            this.orderSummarySectionControl.Name = "orderSummarySectionControl";
            this.orderSummarySectionControl.ResetButtonVisible = false;
            this.orderSummarySectionControl.ShowArrow = false;
            this.orderSummarySectionControl.Size = new System.Drawing.Size(309, 19);
            this.orderSummarySectionControl.SpecificBordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBordersSpecific)((((CALRIRIX.CommonControls.BaseControl.EBordersSpecific.TopLeft | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.TopRight) 
            | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.BottomRight) 
            | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.BottomLeft)));
            this.orderSummarySectionControl.TabIndex = 11;
            this.orderSummarySectionControl.Title = "Order Summary";
            this.orderSummarySectionControl.TitleCenter = "";
            this.orderSummarySectionControl.TitleCenterColor = System.Drawing.Color.White;
            this.orderSummarySectionControl.TitleColour = System.Drawing.Color.White;
            this.orderSummarySectionControl.TitleFont = new System.Drawing.Font(FONT_FAMILY_NAME, 8.75F, System.Drawing.FontStyle.Bold);
            this.orderSummarySectionControl.TitleImage = null;
            this.orderSummarySectionControl.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
            // 
            // orderStatusPanel
            // 
            this.orderStatusPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.orderStatusPanel.BackColor = System.Drawing.Color.Black;
            this.orderStatusPanel.BorderColor = System.Drawing.Color.Gray;
            this.orderStatusPanel.BordersToPaint = ((CALRIRIX.CommonControls.PanelWithBorder.EBorders)((CALRIRIX.CommonControls.PanelWithBorder.EBorders.Right | CALRIRIX.CommonControls.PanelWithBorder.EBorders.Left)));
            this.orderStatusPanel.BorderThickness = ((uint)(1u));
            this.orderStatusPanel.Controls.Add(this.submitButton1);
            this.orderStatusPanel.Controls.Add(this.dealTicketTest);
            this.orderStatusPanel.Controls.Add(this.switchLoggingSubmitButton);
            this.orderStatusPanel.Controls.Add(this.openTestFormSubmitButton);
            this.orderStatusPanel.Controls.Add(this.dumpOrdersSubmitButton);
            this.orderStatusPanel.Controls.Add(this.testPerformanceSubmitButton);
            this.orderStatusPanel.Controls.Add(this.blinkSubmitButton);
            this.orderStatusPanel.Controls.Add(this.showStatisticsSubmitButton);
            this.orderStatusPanel.Controls.Add(this.traceOrdersButton);
            this.orderStatusPanel.Controls.Add(this.showHistoryOrdersDesignerButton);
            this.orderStatusPanel.Controls.Add(this.showWorkingOrdersDesignerButton);
            this.orderStatusPanel.Controls.Add(this.orderStatusLabelList);
            this.orderStatusPanel.Controls.Add(this.orderStatusPictureBox);
            this.orderStatusPanel.GradientBackground = true;
            this.orderStatusPanel.Location = new System.Drawing.Point(0, 20);
            this.orderStatusPanel.Margin = new System.Windows.Forms.Padding(0);
            this.orderStatusPanel.Name = "orderStatusPanel";
            this.orderStatusPanel.Size = new System.Drawing.Size(311, 40);
            this.orderStatusPanel.TabIndex = 14;
            // 
            // openTestFormSubmitButton
            // 
            this.openTestFormSubmitButton.AllowKeyboard = true;
            this.openTestFormSubmitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.openTestFormSubmitButton.ButtonStyle = CALRIRIX.CommonControls.SubmitButton.EButtonStyle.Rectangular;
            this.openTestFormSubmitButton.Depressed = ((System.Drawing.Image)(resources.GetObject("openTestFormSubmitButton.Depressed")));
            this.openTestFormSubmitButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.openTestFormSubmitButton.Disabled = null;
            this.openTestFormSubmitButton.DrawDropDownArrow = false;
            this.openTestFormSubmitButton.DrawFocusRectangle = false;
            this.openTestFormSubmitButton.Highlit = ((System.Drawing.Image)(resources.GetObject("openTestFormSubmitButton.Highlit")));
            this.openTestFormSubmitButton.Icon = null;
            this.openTestFormSubmitButton.LabelColor = System.Drawing.Color.White;
            this.openTestFormSubmitButton.LabelFont = new System.Drawing.Font(FONT_FAMILY_NAME, NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.openTestFormSubmitButton.LabelText = "X";
            this.openTestFormSubmitButton.Location = new System.Drawing.Point(245, 8);
            this.openTestFormSubmitButton.MinimumSize = new System.Drawing.Size(23, 25);
            this.openTestFormSubmitButton.Name = "openTestFormSubmitButton";
            this.openTestFormSubmitButton.Normal = ((System.Drawing.Image)(resources.GetObject("openTestFormSubmitButton.Normal")));
            this.openTestFormSubmitButton.Size = new System.Drawing.Size(23, 25);
            this.openTestFormSubmitButton.TabIndex = 4;
            this.openTestFormSubmitButton.Visible = false;
            this.openTestFormSubmitButton.Click += new System.EventHandler(this.openTestFormSubmitButton_Click);
            // 
            // orderStatusLabelList
            // 
            this.orderStatusLabelList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.orderStatusLabelList.AutoScroll = true;
            this.orderStatusLabelList.AutoSize = true;
            this.orderStatusLabelList.BackColor = System.Drawing.Color.Transparent;
            this.orderStatusLabelList.ForeColor = System.Drawing.Color.White;
            this.orderStatusLabelList.Location = new System.Drawing.Point(0, 1);
            this.orderStatusLabelList.Name = "orderStatusLabelList";
            this.orderStatusLabelList.Size = new System.Drawing.Size(269, 50);
            this.orderStatusLabelList.TabIndex = 7;
            // 
            // orderStatusPictureBox
            // 
            this.orderStatusPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.orderStatusPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.orderStatusPictureBox.Location = new System.Drawing.Point(10, 10);
            this.orderStatusPictureBox.Name = "orderStatusPictureBox";
            this.orderStatusPictureBox.Size = new System.Drawing.Size(20, 20);
            this.orderStatusPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.orderStatusPictureBox.TabIndex = 0;
            this.orderStatusPictureBox.TabStop = false;
            this.orderStatusPictureBox.Visible = false;
            // 
            // orderSummaryGridPanel
            // 
            this.orderSummaryGridPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.orderSummaryGridPanel.BackColor = System.Drawing.Color.Black;
            this.orderSummaryGridPanel.BorderColor = System.Drawing.Color.Gray;
            this.orderSummaryGridPanel.BordersToPaint = ((CALRIRIX.CommonControls.PanelWithBorder.EBorders)((CALRIRIX.CommonControls.PanelWithBorder.EBorders.Right | CALRIRIX.CommonControls.PanelWithBorder.EBorders.Left)));
            this.orderSummaryGridPanel.BorderThickness = ((uint)(1u));
            this.orderSummaryGridPanel.Controls.Add(this.summaryGridGroupingControl);
            this.orderSummaryGridPanel.GradientBackground = true;
            this.orderSummaryGridPanel.Location = new System.Drawing.Point(0, 20);
            this.orderSummaryGridPanel.Margin = new System.Windows.Forms.Padding(0);
            this.orderSummaryGridPanel.Name = "orderSummaryGridPanel";
            this.orderSummaryGridPanel.Size = new System.Drawing.Size(311, 40);
            this.orderSummaryGridPanel.TabIndex = 14;
            // 
            // summaryGridGroupingControl
            // 
            this.summaryGridGroupingControl.AllowRowResize = true;
            this.summaryGridGroupingControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.summaryGridGroupingControl.BackColor = System.Drawing.Color.DimGray;
            this.summaryGridGroupingControl.Location = new System.Drawing.Point(-53, 2);
            this.summaryGridGroupingControl.Name = "summaryGridGroupingControl";
            this.summaryGridGroupingControl.Size = new System.Drawing.Size(417, 36);
            this.summaryGridGroupingControl.TabIndex = 2;
            // 
            // summaryGridGroupingControl.TableDescriptor
            // 
            this.summaryGridGroupingControl.TableDescriptor.ForceEmptyColumns = true;
            this.summaryGridGroupingControl.TableDescriptor.ForceEmptyRelations = true;
            this.summaryGridGroupingControl.TableDescriptor.ForceEmptyVisibleColumns = true;
            this.summaryGridGroupingControl.VersionInfo = "6.102.0.34";
            this.summaryGridGroupingControl.QueryCellStyleInfo += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableCellStyleInfoEventHandler(this.summaryGridGroupingControl_QueryCellStyleInfo);
            // 
            // exchangeFilterGraphicsButton
            // 
            this.exchangeFilterGraphicsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.exchangeFilterGraphicsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.exchangeFilterGraphicsButton.Font = new System.Drawing.Font(FONT_FAMILY_NAME, 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exchangeFilterGraphicsButton.Text = "Filter Exchange";
            this.exchangeFilterGraphicsButton.Location = new System.Drawing.Point(8, 329);
            this.exchangeFilterGraphicsButton.Name = "exchangeFilterGraphicsButton";
            this.exchangeFilterGraphicsButton.Size = new System.Drawing.Size(124, 22);
            this.exchangeFilterGraphicsButton.TabIndex = 4;
            this.exchangeFilterGraphicsButton.Click += new System.EventHandler(this.exchangeFilterGraphicsButton_Click);
            this.exchangeFilterGraphicsButton.MouseEnter += new System.EventHandler(this.exchangeFilterGraphicsButton_MouseEnter);
            this.exchangeFilterGraphicsButton.MouseLeave += new System.EventHandler(this.exchangeFilterGraphicsButton_MouseLeave);
            this.exchangeFilterGraphicsButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(54)))), ((int)(((byte)(53)))));
            this.exchangeFilterGraphicsButton.ForeColor = System.Drawing.Color.White;
            this.exchangeFilterGraphicsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exchangeFilterGraphicsButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(104)))), ((int)(((byte)(120)))));
            this.exchangeFilterGraphicsButton.FlatAppearance.BorderSize = 1;
            this.exchangeFilterGraphicsButton.UseCompatibleTextRendering = true;
            // 
            // historyDateTimePicker
            // 
            this.historyDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.historyDateTimePicker.Checked = false;
            this.historyDateTimePicker.CustomFormat = "dd/MM/yyyy";
            this.historyDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.historyDateTimePicker.Location = new System.Drawing.Point(8, 367);
            this.historyDateTimePicker.MaxDate = new System.DateTime(2030, 12, 31, 0, 0, 0, 0);
            this.historyDateTimePicker.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.historyDateTimePicker.Name = "historyDateTimePicker";
            this.historyDateTimePicker.Size = new System.Drawing.Size(84, 20);
            this.historyDateTimePicker.TabIndex = 10;
            this.historyDateTimePicker.Value = new System.DateTime(2008, 2, 6, 0, 0, 0, 0);
            this.historyDateTimePicker.CloseUp += new System.EventHandler(this.historyDateTimePicker_CloseUp);
            // 
            // TradeBookControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.horizontalSplitContainer);
            this.Controls.Add(this.historyDateTimePicker);
            this.Controls.Add(this.summaryViewsPanel);
            this.Controls.Add(this.orderSummaryPanel);
            this.Controls.Add(this.exchangeFilterGraphicsButton);
            this.Controls.Add(this.soundGraphicsButton);
            this.Controls.Add(this.resetLayoutGraphicsButton);
            this.Controls.Add(this.expandAllButton);
            this.Controls.Add(this.collapseAllGraphicsButton);
            this.ForeColor = System.Drawing.Color.White;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TradeBookControl";
            this.Size = new System.Drawing.Size(712, 395);
            this.Load += new System.EventHandler(this.TradeBookControl_Load);
            this.DoubleClick += new System.EventHandler(this.TradeBookControl_DoubleClick);
            this.horizontalSplitContainer.Panel1.ResumeLayout(false);
            this.horizontalSplitContainer.Panel2.ResumeLayout(false);
            this.horizontalSplitContainer.ResumeLayout(false);
            this.splitterContextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.workingOrdersGridGroupingControl)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.historyOrdersGridGroupingControl)).EndInit();
            this.headerContextMenuStrip.ResumeLayout(false);
            this.summaryViewsPanel.ResumeLayout(false);
            this.summaryViewsClientPanel.ResumeLayout(false);
            this.summaryViewsClientPanel.PerformLayout();
            this.orderSummaryPanel.ResumeLayout(false);
            this.orderStatusPanel.ResumeLayout(false);
            this.orderStatusPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.orderStatusPictureBox)).EndInit();
            this.orderSummaryGridPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.summaryGridGroupingControl)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
