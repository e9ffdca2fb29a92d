using System.Diagnostics.CodeAnalysis;
using Syncfusion.Windows.Forms.Grid.Grouping;
using CALRIRIX.CommonControls;
using AnchorStyles = System.Windows.Forms.AnchorStyles;

namespace CALRIRIX.Positions
{
    partial class PositionsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = new System.ComponentModel.Container();

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionsForm));
            this.tabControl1                      = new TabControl();
            this.soundButton                      = new GraphicsButton();
            this.panel5                           = new System.Windows.Forms.Panel();
            this.panelPortfolio                   = new System.Windows.Forms.Panel();
            this.panelAllPositions                = new System.Windows.Forms.Panel();
            this.Splitter                         = new System.Windows.Forms.SplitContainer();
            this.WorkingOrders1                   = new global::Positions.WorkingOrders(this.components);
            this.WorkingPositionsSection          = new CALRIRIX.CommonControls.SectionControl();
            this.SliderMenu                       = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.openPositonsSplitMenuItem        = new System.Windows.Forms.ToolStripMenuItem();
            this.workingOrdersSplitMenuItem       = new System.Windows.Forms.ToolStripMenuItem();
            this.split5050MenuItem                = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshPositionsMenuItem         = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenPositions1                   = new OpenPositions(this.components);
            this.portfolio                        = new global::Positions.Portfolio.PortfolioCtl(this.components);
            this.OpenPositionsSection             = new CALRIRIX.CommonControls.SectionControl();
            this.PortfolioSection                 = new CALRIRIX.CommonControls.SectionControl();
            this.BlankSection                     = new CALRIRIX.CommonControls.SectionControl();
            this.panel3                           = new System.Windows.Forms.Panel();
            this.panelPortfolioSection            = new System.Windows.Forms.Panel();
            this.comboBox1                        = new CALRIRIX.CommonControls.AccountComboBox();
            this.ButtonSetSlider5050              = new CALRIRIX.CommonControls.GraphicsButton();
            this.ButtonSetSlider0                 = new CALRIRIX.CommonControls.GraphicsButton();
            this.ButtonSetSlider100               = new CALRIRIX.CommonControls.GraphicsButton();
            this.ButtonSetSliderRefresh           = new CALRIRIX.CommonControls.GraphicsButton();
            this.textBoxAccount                   = new System.Windows.Forms.TextBox();
            this.panelSummarySection              = new System.Windows.Forms.Panel();
            this.resetLayoutGraphicsButton        = new CALRIRIX.CommonControls.GraphicsButton();
            this.checkBoxSummary                  = new System.Windows.Forms.CheckBox();
            this.checkBoxSummaryByMonth           = new System.Windows.Forms.CheckBox();
            this.checkBoxSummaryByAssetClass      = new System.Windows.Forms.CheckBox();
            this.checkBoxSummaryIGUSWorkingOrders = new System.Windows.Forms.CheckBox();
            this.DisplayCurrency                  = new CALRIRIX.CommonControls.GraphicsButton();
            this.labelPnL                         = new System.Windows.Forms.Label();
            this.TotalPL                          = new System.Windows.Forms.Label();
            this.labelValueOfHoldings             = new System.Windows.Forms.Label();
            this.labelAggregateValueOfHoldings    = new System.Windows.Forms.Label();
            this.CollapseAll                      = new CALRIRIX.CommonControls.GraphicsButton();
            this.ExpandAll                        = new CALRIRIX.CommonControls.GraphicsButton();
            this.labelAccount                     = new System.Windows.Forms.Label();
            this.dmaWorkingOrder                  = new System.Windows.Forms.Label();
            this.DealStateImages                  = new System.Windows.Forms.ImageList(this.components);
            this.DisplayCurrencyTT                = new System.Windows.Forms.ToolTip(this.components);
            this.headerContextMenuStrip           = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.sortAscendingToolStripMenuItem   = new System.Windows.Forms.ToolStripMenuItem();
            this.sortDescendingToolStripMenuItem  = new System.Windows.Forms.ToolStripMenuItem();
            this.defaultSorttoolStripMenuItem1    = new System.Windows.Forms.ToolStripMenuItem();
            this.clearFiltertoolStripMenuItem1    = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1                = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.toolStripMenuItem1               = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2               = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3               = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4               = new System.Windows.Forms.ToolStripMenuItem();
            this.panel4                           = new System.Windows.Forms.Panel();
            this.panelWithBorderSummaryViewsOuter = new PanelWithBorder();
            this.panelWithBorderSummaryViewsInner = new PanelWithBorder();
            this.labelSummaryViews                = new System.Windows.Forms.Label();
            this.panelWithBorderSummaryViewsOuter.SuspendLayout();
            this.panelWithBorderSummaryViewsInner.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panelPortfolio.SuspendLayout();
            this.panelAllPositions.SuspendLayout();
            this.Splitter.Panel1.SuspendLayout();
            this.Splitter.Panel2.SuspendLayout();
            this.Splitter.SuspendLayout();
            this.SliderMenu.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panelSummarySection.SuspendLayout();
            this.headerContextMenuStrip.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.AllowScrollForTabContent = true;
            this.tabControl1.BackColor                = System.Drawing.Color.Black;
            this.tabControl1.BackgroundLabelText      = "";
            this.tabControl1.BlankTabName             = "&Blank Tab";
            this.tabControl1.BorderColor              = System.Drawing.Color.Gray;
            this.tabControl1.BordersToPaint           = BaseControl.EBorders.Bottom | BaseControl.EBorders.Left | BaseControl.EBorders.Right | BaseControl.EBorders.Top;
            this.tabControl1.BorderThickness          = ((uint)(0u));
            this.tabControl1.DefaultTabName           = null;
            this.tabControl1.Dock                     = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.DraggingDelay            = System.TimeSpan.Parse("00:00:01.5000000");
            this.tabControl1.EnableAutoResize         = false;
            this.tabControl1.EnableBlankTabItem       = true;
            this.tabControl1.EnableContextMenu        = true;
            this.tabControl1.EnableTabRemoval         = false;
            this.tabControl1.EnableTabRenaming        = false;
            this.tabControl1.Font                     = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControl1.InstitutionalMode        = true;
            this.tabControl1.ForeColor                = System.Drawing.Color.White;
            this.tabControl1.Location                 = new System.Drawing.Point(0, 0);
            this.tabControl1.Margin                   = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.tabControl1.MaxTabs                  = 15;
            this.tabControl1.Name                     = "tabControl1";
            this.tabControl1.PanelVisible             = true;
            this.tabControl1.ReadOnly                 = false;
            this.tabControl1.SelectedTabIndex         = -1;
            this.tabControl1.ShowResetButton          = false;
            this.tabControl1.Size                     = new System.Drawing.Size(820, 170);
            this.tabControl1.SpecificBordersToPaint   = BaseControl.EBordersSpecific.BottomLeft | BaseControl.EBordersSpecific.BottomRight | BaseControl.EBordersSpecific.TopLeft | BaseControl.EBordersSpecific.TopRight;
            this.tabControl1.TabIndex                 = 3;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.panelAllPositions);
            this.panel5.Dock     = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(0, 170);
            this.panel5.Name     = "panel5";
            this.panel5.Size     = new System.Drawing.Size(820, 358);
            this.panel5.TabIndex = 5;
            // 
            // panelPortfolio
            // 
            this.panelPortfolio.Controls.Add(this.portfolio);

            this.panelPortfolio.Controls.Add(this.panelSummarySection);
            this.panelPortfolio.Controls.Add(this.panel3);
            this.panelPortfolio.Dock     = System.Windows.Forms.DockStyle.Fill;
            this.panelPortfolio.Location = new System.Drawing.Point(0, 0);
            this.panelPortfolio.Name     = "panelPortfolio";
            this.panelPortfolio.Size     = new System.Drawing.Size(820, 800);
            this.panelPortfolio.TabIndex = 6;
            this.panelPortfolio.BackColor = System.Drawing.Color.Bisque;
            this.panelPortfolio.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPortfolio.ForeColor = System.Drawing.Color.Maroon;
            this.panelPortfolio.Controls.Add(this.PortfolioSection);
            //
            // panelAllPositions
            // 
            this.panelAllPositions.BackColor = System.Drawing.Color.Bisque;
            this.panelAllPositions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelAllPositions.Controls.Add(this.Splitter);
            this.panelAllPositions.Controls.Add(this.panel3);
            this.panelAllPositions.Controls.Add(this.textBoxAccount);
            this.panelAllPositions.Controls.Add(this.panelSummarySection);
            this.panelAllPositions.Controls.Add(this.labelAccount);
            this.panelAllPositions.Dock      = System.Windows.Forms.DockStyle.Fill;
            this.panelAllPositions.ForeColor = System.Drawing.Color.Maroon;
            this.panelAllPositions.Location  = new System.Drawing.Point(0, 0);
            this.panelAllPositions.Name      = "panelAllPositions";
            this.panelAllPositions.Size      = new System.Drawing.Size(820, 358);
            this.panelAllPositions.TabIndex  = 3;
            // 
            // Splitter
            // 
            this.Splitter.BackColor                 = System.Drawing.Color.Black;
            this.Splitter.Dock                      = System.Windows.Forms.DockStyle.Fill;
            this.Splitter.ForeColor                 = System.Drawing.Color.Black;
            this.Splitter.Location                  = new System.Drawing.Point(0, 37);
            this.Splitter.MinimumSize               = new System.Drawing.Size(0, 20);
            this.Splitter.Name                      = "Splitter";
            this.Splitter.Orientation               = System.Windows.Forms.Orientation.Horizontal;
            // 
            // Splitter.Panel1
            // 
            this.Splitter.Panel1.Controls.Add(this.WorkingOrders1);
            this.Splitter.Panel1.Controls.Add(this.WorkingPositionsSection);
            // 
            // Splitter.Panel2
            // 
            this.Splitter.Panel2.Controls.Add(this.OpenPositions1);
            this.Splitter.Panel2.Controls.Add(this.OpenPositionsSection);
            this.Splitter.Size      = new System.Drawing.Size(818, 268);
            this.Splitter.SplitterDistance = 75;
            this.Splitter.SplitterWidth = 5;
            this.Splitter.TabIndex  = 22;
            // 
            // WorkingOrders1
            // 
            this.WorkingOrders1.ColumnToBeSorted            = "";
            this.WorkingOrders1.Dock                        = System.Windows.Forms.DockStyle.Fill;
            this.WorkingOrders1.HeaderContextMenuStrip      = null;
            this.WorkingOrders1.Location                    = new System.Drawing.Point(0, 25);
            this.WorkingOrders1.Name                        = "WorkingOrders1";
            this.WorkingOrders1.Size                        = new System.Drawing.Size(818, 50);
            this.WorkingOrders1.TabIndex                    = 15;
            this.WorkingOrders1.EditStopLimitEvent += new CALRIRIX.GeneralFunctionLibrary.Delegates.SingleParamDelegate<object>(this.EditStopLimitEvent);
            // 
            // WorkingPositionsSection
            // 
            this.WorkingPositionsSection.BackColor                             = System.Drawing.Color.Black;
            this.WorkingPositionsSection.BorderColor                           = System.Drawing.Color.Black;
            this.WorkingPositionsSection.BordersToPaint                        = BaseControl.EBorders.Bottom | BaseControl.EBorders.Left | BaseControl.EBorders.Right;
            this.WorkingPositionsSection.BorderStyle                           = System.Windows.Forms.BorderStyle.FixedSingle;
            this.WorkingPositionsSection.BorderThickness                       = ((uint)(0u));
            this.WorkingPositionsSection.ColourOfBottomHalf                    = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.WorkingPositionsSection.ColourOfTopHalfBottomGradient         = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.WorkingPositionsSection.ColourOfTopHalfTopGradient            = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.WorkingPositionsSection.ContextMenuStrip                      = this.SliderMenu;
            this.WorkingPositionsSection.Dock                                  = System.Windows.Forms.DockStyle.Top;
            this.WorkingPositionsSection.ExpandState                           = SectionControl.State.Expanded;
            this.WorkingPositionsSection.ExpansionAllowed                      = true;
            this.WorkingPositionsSection.Font                                  = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.WorkingPositionsSection.ForeColor                             = System.Drawing.Color.White;
            this.WorkingPositionsSection.HighlightEnabled                      = false;
            this.WorkingPositionsSection.InstitutionalMode                     = true;
            this.WorkingPositionsSection.Location                              = new System.Drawing.Point(0, 0);
            this.WorkingPositionsSection.Margin                                = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.WorkingPositionsSection.Name                                  = "WorkingPositionsSection";
            this.WorkingPositionsSection.ResetButtonVisible                    = false;
            this.WorkingPositionsSection.ShowArrow                             = false;
            this.WorkingPositionsSection.Size                                  = new System.Drawing.Size(818, 25);
            this.WorkingPositionsSection.TabIndex                              = 14;
            this.WorkingPositionsSection.Title                                 = "Orders to Open";
            this.WorkingPositionsSection.TitleCenter                           = "";
            this.WorkingPositionsSection.TitleCenterColor                      = System.Drawing.Color.White;
            this.WorkingPositionsSection.TitleColour                           = System.Drawing.Color.White;
            this.WorkingPositionsSection.TitleFont                             = new System.Drawing.Font("Roboto", 8.75F, System.Drawing.FontStyle.Regular);
            this.WorkingPositionsSection.TitleImage                            = null;
            this.WorkingPositionsSection.TitleImagePlacement                   = SectionControl.ETitleImagePlacement.Left;
            // 
            // SliderMenu
            // 
            this.SliderMenu.InstitutionalMode = true;
            this.SliderMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openPositonsSplitMenuItem,
            this.workingOrdersSplitMenuItem,
            this.split5050MenuItem,
            this.refreshPositionsMenuItem});
            this.SliderMenu.Name = "SliderMenu";
            this.SliderMenu.Size = new System.Drawing.Size(165, 92);
            // 
            // openPositonsSplitMenuItem
            // 
            this.openPositonsSplitMenuItem.Image                 = global::Positions.Properties.Resources.arrows;
            this.openPositonsSplitMenuItem.Name                 = "openPositonsSplitMenuItem";
            this.openPositonsSplitMenuItem.Size                 = new System.Drawing.Size(164, 22);
            this.openPositonsSplitMenuItem.Text                 = "Open Positons";
            this.openPositonsSplitMenuItem.Click               += new System.EventHandler(this.OpenPositonsSplitMenuItemClick);
            // 
            // workingOrdersSplitMenuItem
            // 
            this.workingOrdersSplitMenuItem.Image                = global::Positions.Properties.Resources.orderstoopen;
            this.workingOrdersSplitMenuItem.Name                = "workingOrdersSplitMenuItem";
            this.workingOrdersSplitMenuItem.Size                = new System.Drawing.Size(164, 22);
            this.workingOrdersSplitMenuItem.Text                = "Orders to Open";
            this.workingOrdersSplitMenuItem.Click              += new System.EventHandler(this.WorkingOrdersSplitMenuItemClick);
            // 
            // split5050MenuItem
            // 
            this.split5050MenuItem.Image                         = global::Positions.Properties.Resources.Split_5050_Icon;
            this.split5050MenuItem.Name                         = "split5050MenuItem";
            this.split5050MenuItem.Size                         = new System.Drawing.Size(164, 22);
            this.split5050MenuItem.Text                         = "Split 50/50";
            this.split5050MenuItem.Click                       += new System.EventHandler(this.split5050MenuItem_Click);
            // 
            // refreshPositionsMenuItem
            // 
            this.refreshPositionsMenuItem.Image                  = global::Positions.Properties.Resources.Refresh_Positions_Icon;
            this.refreshPositionsMenuItem.Name                  = "refreshPositionsMenuItem";
            this.refreshPositionsMenuItem.Size                  = new System.Drawing.Size(164, 22);
            this.refreshPositionsMenuItem.Text                  = "Refresh Positions";
            this.refreshPositionsMenuItem.Click                += new System.EventHandler(this.RefreshPositionsMenuItemClick);
            // 
            // OpenPositions1
            // 
            this.OpenPositions1.ColumnToBeSorted                = "";
            this.OpenPositions1.Dock                            = System.Windows.Forms.DockStyle.Fill;
            this.OpenPositions1.HeaderContextMenuStrip          = null;
            this.OpenPositions1.Location                        = new System.Drawing.Point(0, 25);
            this.OpenPositions1.Name                            = "OpenPositions1";
            this.OpenPositions1.ShowingConsideration            = false;
            this.OpenPositions1.Size                            = new System.Drawing.Size(818, 163);
            this.OpenPositions1.TabIndex                        = 12;
            this.OpenPositions1.ClosePositionEvent             += new CALRIRIX.GeneralFunctionLibrary.Delegates.SingleParamDelegate<System.Collections.Generic.List<CALRIRIX.Business.PositionDefinition>>(this.ClosePositionEvent);
            this.OpenPositions1.EditStopLimitEvent             += new CALRIRIX.GeneralFunctionLibrary.Delegates.SingleParamDelegate<object>(this.EditStopLimitEvent);
            this.OpenPositions1.DeletePositionEvent            += new CALRIRIX.GeneralFunctionLibrary.Delegates.SingleParamDelegate<System.Collections.Generic.List<CALRIRIX.Business.PositionDefinition>>(this.OpenPositions1DeletePositionEvent);
            // 
            // Portfolio
            //
            this.portfolio.ColumnToBeSorted = string.Empty;
            this.portfolio.Dock = System.Windows.Forms.DockStyle.Fill;
            this.portfolio.HeaderContextMenuStrip = null;
            this.portfolio.Location = new System.Drawing.Point(0, 25);
            this.portfolio.Name = "Portfolio";
            this.portfolio.ShowingConsideration = false;
            this.portfolio.Size = new System.Drawing.Size(818, 268);
            this.portfolio.TabIndex = 13;
            this.portfolio.AmendBookCostEvent += new CALRIRIX.GeneralFunctionLibrary.Delegates.SingleParamDelegate<object>(this.AmendBookCostEvent);
            // 
            // OpenPositionsSection
            // 
            this.OpenPositionsSection.BackColor                                =  System.Drawing.Color.Black;
            this.OpenPositionsSection.BorderColor                              =  System.Drawing.Color.Silver;
            this.OpenPositionsSection.BordersToPaint                           =  BaseControl.EBorders.Bottom | BaseControl.EBorders.Left | BaseControl.EBorders.Right;
            this.OpenPositionsSection.BorderStyle                              =  System.Windows.Forms.BorderStyle.FixedSingle;
            this.OpenPositionsSection.BorderThickness                          =  ((uint)(0u));
            this.OpenPositionsSection.ColourOfBottomHalf                       =  System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.OpenPositionsSection.ColourOfTopHalfBottomGradient            =  System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.OpenPositionsSection.ColourOfTopHalfTopGradient               =  System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.OpenPositionsSection.Dock                                     =  System.Windows.Forms.DockStyle.Top;
            this.OpenPositionsSection.ExpandState                              =  SectionControl.State.Expanded;
            this.OpenPositionsSection.ExpansionAllowed                         =  true;
            this.OpenPositionsSection.Font                                     =  new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OpenPositionsSection.ForeColor                                =  System.Drawing.Color.White;
            this.OpenPositionsSection.HighlightEnabled                         =  false;
            this.OpenPositionsSection.InstitutionalMode                        =  true;
            this.OpenPositionsSection.Location                                 =  new System.Drawing.Point(0, 0);
            this.OpenPositionsSection.Margin                                   =  new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.OpenPositionsSection.Name                                     =  "OpenPositionsSection";
            this.OpenPositionsSection.ResetButtonVisible                       =  false;
            this.OpenPositionsSection.ShowArrow                                =  false;
            this.OpenPositionsSection.Size                                     =  new System.Drawing.Size(818, 25);
            this.OpenPositionsSection.SpecificBordersToPaint                   =  BaseControl.EBordersSpecific.BottomLeft | BaseControl.EBordersSpecific.BottomRight | BaseControl.EBordersSpecific.TopLeft | BaseControl.EBordersSpecific.TopRight;
            this.OpenPositionsSection.TabIndex                                 =  13;
            this.OpenPositionsSection.Title                                    =  "Open Positions";
            this.OpenPositionsSection.TitleCenter                              =  "";
            this.OpenPositionsSection.TitleCenterColor                         =  System.Drawing.Color.White;
            this.OpenPositionsSection.TitleColour                              =  System.Drawing.Color.White;
            this.OpenPositionsSection.TitleFont                                =  new System.Drawing.Font("Roboto", 8.75F, System.Drawing.FontStyle.Regular);
            this.OpenPositionsSection.TitleImage                               =  null;
            this.OpenPositionsSection.TitleImagePlacement                      =  SectionControl.ETitleImagePlacement.Left;
            //
            //PortfolioSection
            //
            this.PortfolioSection.BackColor = System.Drawing.Color.Black;
            this.PortfolioSection.BorderColor = System.Drawing.Color.Silver;
            this.PortfolioSection.BordersToPaint = SectionControl.EBorders.Bottom | SectionControl.EBorders.Left | SectionControl.EBorders.Right | SectionControl.EBorders.Top;
            this.PortfolioSection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PortfolioSection.BorderThickness = ((uint)(1u));
            this.PortfolioSection.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.PortfolioSection.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.PortfolioSection.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.PortfolioSection.Dock = System.Windows.Forms.DockStyle.Top;
            this.PortfolioSection.ExpandState = SectionControl.State.Expanded;
            this.PortfolioSection.ExpansionAllowed = true;
            this.PortfolioSection.Font = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PortfolioSection.ForeColor = System.Drawing.Color.White;
            this.PortfolioSection.HighlightEnabled = false;
            this.PortfolioSection.InstitutionalMode = true;
            this.PortfolioSection.Location = new System.Drawing.Point(0, 0);
            this.PortfolioSection.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.PortfolioSection.Name = "PortfolioSection";
            this.PortfolioSection.ResetButtonVisible = false;
            this.PortfolioSection.ShowArrow = false;
            this.PortfolioSection.Size = new System.Drawing.Size(818, 25);
            this.PortfolioSection.SpecificBordersToPaint = SectionControl.EBordersSpecific.BottomLeft | SectionControl.EBordersSpecific.BottomRight | SectionControl.EBordersSpecific.TopLeft | SectionControl.EBordersSpecific.TopRight;
            this.PortfolioSection.TabIndex = 13;
            this.PortfolioSection.Title = "Portfolio";
            this.PortfolioSection.TitleCenter = "";
            this.PortfolioSection.TitleCenterColor = System.Drawing.Color.White;
            this.PortfolioSection.TitleColour = System.Drawing.Color.White;
            this.PortfolioSection.TitleFont = new System.Drawing.Font("Roboto", 8.75F, System.Drawing.FontStyle.Bold);
            this.PortfolioSection.TitleImage = null;
            this.PortfolioSection.TitleImagePlacement = SectionControl.ETitleImagePlacement.Left;

            // 
            // BlankSection
            // 
            this.BlankSection.BackColor                                        =  System.Drawing.Color.Black;
            this.BlankSection.BorderColor                                      =  System.Drawing.Color.Silver;
            this.BlankSection.BordersToPaint                                   =  BaseControl.EBorders.Top;
            this.BlankSection.BorderStyle                                      =  System.Windows.Forms.BorderStyle.FixedSingle;
            this.BlankSection.BorderThickness                                  =  ((uint)(1u));
            this.BlankSection.ColourOfBottomHalf                               =  System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.BlankSection.ColourOfTopHalfBottomGradient                    =  System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.BlankSection.ColourOfTopHalfTopGradient                       =  System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.BlankSection.Dock                                             =  System.Windows.Forms.DockStyle.Top;
            this.BlankSection.ExpandState                                      =  SectionControl.State.Expanded;
            this.BlankSection.ExpansionAllowed                                 =  true;
            this.BlankSection.Font                                             =  new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BlankSection.ForeColor                                        =  System.Drawing.Color.White;
            this.BlankSection.HighlightEnabled                                 =  false;
            this.BlankSection.InstitutionalMode                                =  true;
            this.BlankSection.Location                                         =  new System.Drawing.Point(0, 0);
            this.BlankSection.Margin                                           =  new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.BlankSection.Name                                             =  "BlankSection";
            this.BlankSection.ResetButtonVisible                               =  false;
            this.BlankSection.ShowArrow                                        =  false;
            this.BlankSection.Size                                             =  new System.Drawing.Size(818, 25);
            this.BlankSection.TabIndex                                         =  13;
            this.BlankSection.Title                                            =  "";
            this.BlankSection.TitleCenter                                      =  "";
            this.BlankSection.TitleCenterColor                                 =  System.Drawing.Color.White;
            this.BlankSection.TitleColour                                      =  System.Drawing.Color.White;
            this.BlankSection.TitleFont                                        =  new System.Drawing.Font("Roboto", 8.75F, System.Drawing.FontStyle.Bold);
            this.BlankSection.TitleImage                                       =  null;
            this.BlankSection.TitleImagePlacement                              =  SectionControl.ETitleImagePlacement.Left;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Black;
            this.panel3.Controls.Add(this.comboBox1);
            this.panel3.Controls.Add(this.ButtonSetSlider5050);
            this.panel3.Controls.Add(this.ButtonSetSlider0);
            this.panel3.Controls.Add(this.ButtonSetSlider100);
            this.panel3.Controls.Add(this.ButtonSetSliderRefresh);
            this.panel3.Controls.Add(this.dmaWorkingOrder);
            this.panel3.Dock     = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name     = "panel3";
            this.panel3.Size     = new System.Drawing.Size(818, 37);
            this.panel3.TabIndex = 21;
            // 
            // panelPortfolioSection
            // 
            this.panelPortfolioSection.BackColor   = System.Drawing.Color.Black;
            this.panelPortfolioSection.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.panelPortfolioSection.Location    = new System.Drawing.Point(0, 0);
            this.panelPortfolioSection.Name        = "panelPortfolioSection";
            this.panelPortfolioSection.Size        = new System.Drawing.Size(818, 67);
            this.panelPortfolioSection.TabIndex    = 17;
            this.panelPortfolioSection.Dock        = System.Windows.Forms.DockStyle.Top;
            // 
            // comboBox1
            // 
            this.comboBox1.AlwaysValid                               =  false;
            this.comboBox1.Anchor                                    =  AnchorStyles.Top | AnchorStyles.Right;
            this.comboBox1.AutoCompleteMode                          =  System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBox1.BackColor                                 =  System.Drawing.Color.LightCoral;
            this.comboBox1.BackColorWhenValid                        =  System.Drawing.SystemColors.Window;
            this.comboBox1.DisplayMember                             =  "DisplayName";
            this.comboBox1.DropDownHeight                            =  300;
            this.comboBox1.DropDownWidth                             =  170;
            this.comboBox1.FormattingEnabled                         =  true;
            this.comboBox1.IGUserOverride                            =  false;
            this.comboBox1.IntegralHeight                            =  false;
            this.comboBox1.Location                                  =  new System.Drawing.Point(563, 8);
            this.comboBox1.Name                                      =  "comboBox1";
            this.comboBox1.OnlySelectSubAccounts                     =  false;
            this.comboBox1.ShowAccounts                              =  false;
            this.comboBox1.ShowProfiles                              =  false;
            this.comboBox1.Size                                      =  new System.Drawing.Size(272, 21);
            this.comboBox1.TabIndex                                  =  16;
            // 
            // ButtonSetSlider5050
            // 
            this.ButtonSetSlider5050.AllowKeyboard              =  true;
            this.ButtonSetSlider5050.BackColor                  =  System.Drawing.Color.Transparent;
            this.ButtonSetSlider5050.Depressed                  =  global::Positions.Properties.Resources.Split_5050_Icon;
            this.ButtonSetSlider5050.DialogResult               =  System.Windows.Forms.DialogResult.None;
            this.ButtonSetSlider5050.Disabled                   =  null;
            this.ButtonSetSlider5050.DrawDropDownArrow          =  false;
            this.ButtonSetSlider5050.DrawFocusRectangle         =  false;
            this.ButtonSetSlider5050.Highlit                    =  global::Positions.Properties.Resources.Split_5050_Icon;
            this.ButtonSetSlider5050.Icon                       =  null;
            this.ButtonSetSlider5050.LabelColor                 =  System.Drawing.Color.Black;
            this.ButtonSetSlider5050.LabelFont                  =  new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonSetSlider5050.LabelText                  =  "";
            this.ButtonSetSlider5050.Location                   =  new System.Drawing.Point(34, 9);
            this.ButtonSetSlider5050.Margin                     =  new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.ButtonSetSlider5050.Name                       =  "ButtonSetSlider5050";
            this.ButtonSetSlider5050.Normal                     =  global::Positions.Properties.Resources.Split_5050_Icon;
            this.ButtonSetSlider5050.Size                       =  new System.Drawing.Size(18, 18);
            this.ButtonSetSlider5050.TabIndex                   =  15;
            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSlider5050, "Split screen 50/50");
            this.ButtonSetSlider5050.Click                     +=  new System.EventHandler(this.split5050MenuItem_Click);
            // 
            // ButtonSetSlider0
            // 
            this.ButtonSetSlider0.AllowKeyboard                 =  true;
            this.ButtonSetSlider0.Depressed                     =  global::Positions.Properties.Resources.arrows;
            this.ButtonSetSlider0.DialogResult                  =  System.Windows.Forms.DialogResult.None;
            this.ButtonSetSlider0.Disabled                      =  null;
            this.ButtonSetSlider0.DrawDropDownArrow             =  false;
            this.ButtonSetSlider0.DrawFocusRectangle            =  false;
            this.ButtonSetSlider0.Highlit                       =  global::Positions.Properties.Resources.arrows;
            this.ButtonSetSlider0.Icon                          =  null;
            this.ButtonSetSlider0.LabelColor                    =  System.Drawing.Color.Black;
            this.ButtonSetSlider0.LabelFont                     =  new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonSetSlider0.LabelText                     =  "";
            this.ButtonSetSlider0.Location                      =  new System.Drawing.Point(3, 9);
            this.ButtonSetSlider0.Name                          =  "ButtonSetSlider0";
            this.ButtonSetSlider0.Normal                        =  global::Positions.Properties.Resources.arrows;
            this.ButtonSetSlider0.Size                          =  new System.Drawing.Size(18, 18);
            this.ButtonSetSlider0.TabIndex                      =  14;
            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSlider0, "Show Orders to Open only");
            this.ButtonSetSlider0.Click                        +=  new System.EventHandler(this.WorkingOrdersSplitMenuItemClick);
            // 
            // ButtonSetSlider100
            // 
            this.ButtonSetSlider100.AllowKeyboard               =  true;
            this.ButtonSetSlider100.Depressed                   =  global::Positions.Properties.Resources.orderstoopen;
            this.ButtonSetSlider100.DialogResult                =  System.Windows.Forms.DialogResult.None;
            this.ButtonSetSlider100.Disabled                    =  null;
            this.ButtonSetSlider100.DrawDropDownArrow           =  false;
            this.ButtonSetSlider100.DrawFocusRectangle          =  false;
            this.ButtonSetSlider100.Highlit                     =  global::Positions.Properties.Resources.orderstoopen;
            this.ButtonSetSlider100.Icon                        =  null;
            this.ButtonSetSlider100.LabelColor                  =  System.Drawing.Color.Black;
            this.ButtonSetSlider100.LabelFont                   =  new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonSetSlider100.LabelText                   =  "";
            this.ButtonSetSlider100.Location                    =  new System.Drawing.Point(66, 9);
            this.ButtonSetSlider100.Name                        =  "ButtonSetSlider100";
            this.ButtonSetSlider100.Normal                      =  global::Positions.Properties.Resources.orderstoopen;
            this.ButtonSetSlider100.Size                        =  new System.Drawing.Size(18, 18);
            this.ButtonSetSlider100.TabIndex                    =  13;
            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSlider100, "Show Open Positions only");
            this.ButtonSetSlider100.Click                      +=  new System.EventHandler(this.OpenPositonsSplitMenuItemClick);
            // 
            // ButtonSetSliderRefresh
            // 
            this.ButtonSetSliderRefresh.AllowKeyboard           =  true;
            this.ButtonSetSliderRefresh.Depressed               =  global::Positions.Properties.Resources.Refresh_Positions_Icon;
            this.ButtonSetSliderRefresh.DialogResult            =  System.Windows.Forms.DialogResult.None;
            this.ButtonSetSliderRefresh.Disabled                =  null;
            this.ButtonSetSliderRefresh.DrawDropDownArrow       =  false;
            this.ButtonSetSliderRefresh.DrawFocusRectangle      =  false;
            this.ButtonSetSliderRefresh.Highlit                 =  global::Positions.Properties.Resources.Refresh_Positions_Icon;
            this.ButtonSetSliderRefresh.Icon                    =  null;
            this.ButtonSetSliderRefresh.LabelColor              =  System.Drawing.Color.Black;
            this.ButtonSetSliderRefresh.LabelFont               =  new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonSetSliderRefresh.LabelText               =  "";
            this.ButtonSetSliderRefresh.Location                =  new System.Drawing.Point(97, 9);
            this.ButtonSetSliderRefresh.Name                    =  "ButtonSetSliderRefresh";
            this.ButtonSetSliderRefresh.Normal                  =  global::Positions.Properties.Resources.Refresh_Positions_Icon;
            this.ButtonSetSliderRefresh.Size                    =  new System.Drawing.Size(24, 18);
            this.ButtonSetSliderRefresh.TabIndex                =  16;
            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSliderRefresh, "Refresh Positions");
            this.ButtonSetSliderRefresh.Click                  +=  new System.EventHandler(this.RefreshPositionsMenuItemClick);
            // 
            // dmaWorkingOrder
            // 
            this.dmaWorkingOrder.ForeColor        = System.Drawing.Color.White;
            this.dmaWorkingOrder.TextAlign        = System.Drawing.ContentAlignment.MiddleCenter;
            this.dmaWorkingOrder.Name             = "dmaWorkingOrder";
            this.dmaWorkingOrder.TabIndex         = 1;
            this.dmaWorkingOrder.Text             = "DMA Working order";
            this.dmaWorkingOrder.Visible          = true;
            this.dmaWorkingOrder.AutoSize         = false;
            this.dmaWorkingOrder.Dock             = System.Windows.Forms.DockStyle.Fill;
            this.dmaWorkingOrder.Font             = new System.Drawing.Font("Roboto", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            // 
            // textBoxAccount
            // 
            this.textBoxAccount.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.textBoxAccount.Location = new System.Drawing.Point(850, 3);
            this.textBoxAccount.Name = "textBoxAccount";
            this.textBoxAccount.Size = new System.Drawing.Size(272, 20);
            this.textBoxAccount.TabIndex = 15;
            this.textBoxAccount.Visible = false;
            this.textBoxAccount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxAccountKeyPress);
            this.textBoxAccount.LostFocus += new System.EventHandler(this.TextBoxAccountLostFocus);
            // 
            // panelSummarySection
            // 
            this.panelSummarySection.BackColor = System.Drawing.Color.Black;
            this.panelSummarySection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSummarySection.Controls.Add(this.BlankSection);
            this.panelSummarySection.Controls.Add(this.resetLayoutGraphicsButton);
            this.panelSummarySection.Controls.Add(this.DisplayCurrency);
            this.panelSummarySection.Controls.Add(this.soundButton);
            this.panelSummarySection.Controls.Add(this.labelPnL);
            this.panelSummarySection.Controls.Add(this.TotalPL);
            this.panelSummarySection.Controls.Add(this.labelValueOfHoldings);
            this.panelSummarySection.Controls.Add(this.labelAggregateValueOfHoldings);
            this.panelSummarySection.Controls.Add(this.CollapseAll);
            this.panelSummarySection.Controls.Add(this.ExpandAll);
            this.panelSummarySection.Controls.Add(this.panelWithBorderSummaryViewsOuter);
            this.panelSummarySection.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelSummarySection.ForeColor = System.Drawing.Color.Maroon;
            this.panelSummarySection.Location = new System.Drawing.Point(0, 245 + 60);
            this.panelSummarySection.Name = "panelSummarySection";
            this.panelSummarySection.Size = new System.Drawing.Size(818, 90);
            this.panelSummarySection.TabIndex = 11;
            // 
            // resetLayoutGraphicsButton
            // 
            this.resetLayoutGraphicsButton.AllowKeyboard = true;
            this.resetLayoutGraphicsButton.Depressed =  global::Positions.Properties.Resources.Reset_View_Button;
            this.resetLayoutGraphicsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.resetLayoutGraphicsButton.Disabled = null;
            this.resetLayoutGraphicsButton.DrawDropDownArrow = false;
            this.resetLayoutGraphicsButton.DrawFocusRectangle = false;
            this.resetLayoutGraphicsButton.Font = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.resetLayoutGraphicsButton.Highlit = global::Positions.Properties.Resources.Reset_View_Button;
            this.resetLayoutGraphicsButton.Icon = null;
            this.resetLayoutGraphicsButton.LabelColor = System.Drawing.Color.White;
            this.resetLayoutGraphicsButton.LabelFont = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.resetLayoutGraphicsButton.LabelText = "Reset View";
            this.resetLayoutGraphicsButton.Location = new System.Drawing.Point(5, 30);
            this.resetLayoutGraphicsButton.Name = "resetLayoutGraphicsButton";
            this.resetLayoutGraphicsButton.Normal =  global::Positions.Properties.Resources.Reset_View_Button;
            this.resetLayoutGraphicsButton.Size = new System.Drawing.Size(126, 25);
            this.resetLayoutGraphicsButton.TabIndex = 17;
            this.resetLayoutGraphicsButton.Click += new System.EventHandler(this.ResetLayoutGraphicsButtonClick);

            // Checkbox Summary
            this.checkBoxSummary.AutoSize = false;
            this.checkBoxSummary.Font = new System.Drawing.Font("Roboto", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxSummary.ForeColor = System.Drawing.Color.White;
            this.checkBoxSummary.Location = new System.Drawing.Point(5, 33);
            this.checkBoxSummary.Name = "checkBoxSummary";
            this.checkBoxSummary.Size = new System.Drawing.Size(115, 17);
            this.checkBoxSummary.TabIndex = 16;
            this.checkBoxSummary.Text = "Summary";
            this.checkBoxSummary.UseVisualStyleBackColor = true;
            this.checkBoxSummary.CheckedChanged += new System.EventHandler(this.CheckBoxSummaryCheckedChanged);
            // 
            // checkBoxSummaryByMonth
            // 
            this.checkBoxSummaryByMonth.AutoSize = true;
            this.checkBoxSummaryByMonth.ForeColor = System.Drawing.Color.White;
            this.checkBoxSummaryByMonth.Location = new System.Drawing.Point(125, 33);
            this.checkBoxSummaryByMonth.Name = "checkBoxSummaryByMonth";
            this.checkBoxSummaryByMonth.Size = new System.Drawing.Size(115, 17);
            this.checkBoxSummaryByMonth.TabIndex = 17;
            this.checkBoxSummaryByMonth.Text = "By Month";
            this.checkBoxSummaryByMonth.UseVisualStyleBackColor = true;
            this.checkBoxSummaryByMonth.CheckedChanged += new System.EventHandler(this.CheckBoxSummaryByMonthCheckedChanged);
            // 
            // checkBoxSummaryByAssetClass
            // 
            this.checkBoxSummaryByAssetClass.AutoSize = false;
            this.checkBoxSummaryByAssetClass.ForeColor = System.Drawing.Color.White;
            this.checkBoxSummaryByAssetClass.Location = new System.Drawing.Point(245, 33);
            this.checkBoxSummaryByAssetClass.Name = "checkBoxSummaryByAssetClass";
            this.checkBoxSummaryByAssetClass.Size = new System.Drawing.Size(115, 17);
            this.checkBoxSummaryByAssetClass.TabIndex = 17;
            this.checkBoxSummaryByAssetClass.Text = "By Asset Type";
            this.checkBoxSummaryByAssetClass.UseVisualStyleBackColor = true;
            this.checkBoxSummaryByAssetClass.CheckedChanged += new System.EventHandler(this.CheckBoxSummaryByAssetClassCheckedChanged);

            this.checkBoxSummaryIGUSWorkingOrders.AutoSize = false;
            this.checkBoxSummaryIGUSWorkingOrders.ForeColor = System.Drawing.Color.White;
            this.checkBoxSummaryIGUSWorkingOrders.Location = new System.Drawing.Point(365, 33);
            this.checkBoxSummaryIGUSWorkingOrders.Name = "checkBoxSummaryIGUSWorkingOrders";
            this.checkBoxSummaryIGUSWorkingOrders.Size = new System.Drawing.Size(115, 17);
            this.checkBoxSummaryIGUSWorkingOrders.TabIndex = 17;
            this.checkBoxSummaryIGUSWorkingOrders.Text = "Group IGUS Orders";
            this.checkBoxSummaryIGUSWorkingOrders.UseVisualStyleBackColor = true;
            this.checkBoxSummaryIGUSWorkingOrders.CheckedChanged += new System.EventHandler(this.CheckBoxSummaryIGUSWorkingOrdersCheckedChanged);
            // 
            // label2
            // 
            this.labelPnL.Anchor   = AnchorStyles.Bottom | AnchorStyles.Right;
            this.labelPnL.AutoSize = true;
            this.labelPnL.Font     = new System.Drawing.Font("Roboto", 8.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPnL.ForeColor = System.Drawing.Color.White;
            this.labelPnL.Location = new System.Drawing.Point(610, 65);
            this.labelPnL.Name = "label2";
            this.labelPnL.Size = new System.Drawing.Size(75, 22);
            this.labelPnL.TabIndex = 7;
            this.labelPnL.Text = "Profit/Loss :";
            // 
            // TotalPL
            // 
            this.TotalPL.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.TotalPL.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TotalPL.ForeColor = System.Drawing.Color.White;
            this.TotalPL.Location = new System.Drawing.Point(695, 65);
            this.TotalPL.Name = "TotalPL";
            this.TotalPL.Size = new System.Drawing.Size(104, 22);
            this.TotalPL.TabIndex = 8;
            this.TotalPL.Text = "£1.50";
            this.TotalPL.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelValueOfHoldings.
            // 
            this.labelValueOfHoldings.Anchor    = AnchorStyles.Bottom | AnchorStyles.Right;
            this.labelValueOfHoldings.AutoSize  = true;
            this.labelValueOfHoldings.Font      = new System.Drawing.Font("Roboto", 8.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.labelValueOfHoldings.ForeColor = System.Drawing.Color.White;
            this.labelValueOfHoldings.Location  = new System.Drawing.Point(565, 35);
            this.labelValueOfHoldings.Name      = "labelValueOfHoldings";
            this.labelValueOfHoldings.Size      = new System.Drawing.Size(75, 22);
            this.labelValueOfHoldings.TabIndex  = 20;
            this.labelValueOfHoldings.Text      = "Value of Holdings :";
            // 
            // labelAggregateValueOfHoldings
            // 
            this.labelAggregateValueOfHoldings.Anchor    = AnchorStyles.Bottom | AnchorStyles.Right;
            this.labelAggregateValueOfHoldings.Font      = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.labelAggregateValueOfHoldings.ForeColor = System.Drawing.Color.White;
            this.labelAggregateValueOfHoldings.Location  = new System.Drawing.Point(695, 35);
            this.labelAggregateValueOfHoldings.Name      = "labelAggregateValueOfHoldings";
            this.labelAggregateValueOfHoldings.Size      = new System.Drawing.Size(104, 22);
            this.labelAggregateValueOfHoldings.TabIndex  = 21;
            this.labelAggregateValueOfHoldings.Text      = "labelAggregateValueOfHoldings";
            this.labelAggregateValueOfHoldings.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // soundButton
            // 
            this.soundButton.AllowKeyboard          =  true;
            this.soundButton.Anchor                 =  AnchorStyles.Bottom | AnchorStyles.Left;
            this.soundButton.Depressed              =  global::Positions.Properties.Resources.Sound_Icon;
            this.soundButton.DialogResult           =  System.Windows.Forms.DialogResult.None;
            this.soundButton.Disabled               =  null;
            this.soundButton.DrawDropDownArrow      =  false;
            this.soundButton.DrawFocusRectangle     =  false;
            this.soundButton.Highlit                =  global::Positions.Properties.Resources.Sound_Icon;
            this.soundButton.Icon                   =  null;
            this.soundButton.LabelColor             =  System.Drawing.Color.Black;
            this.soundButton.LabelFont              =  new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.soundButton.LabelText              =  "";
            this.soundButton.Location               =  new System.Drawing.Point(16, 62);
            this.soundButton.Name                   =  "soundButton";
            this.soundButton.Normal                 =  global::Positions.Properties.Resources.Sound_Icon;
            this.soundButton.Size                   =  new System.Drawing.Size(18, 18);
            this.soundButton.TabIndex               =  9;
            this.soundButton.Click                 +=  new System.EventHandler(this.soundButton_Click);

            // CollapseAll
            // 
            this.CollapseAll.AllowKeyboard              =  true;
            this.CollapseAll.Anchor                     =  AnchorStyles.Bottom | AnchorStyles.Left;
            this.CollapseAll.Depressed                  =  global::Positions.Properties.Resources.Arrow_Up_Icon;
            this.CollapseAll.DialogResult               =  System.Windows.Forms.DialogResult.None;
            this.CollapseAll.Disabled                   =  null;
            this.CollapseAll.DrawDropDownArrow          =  false;
            this.CollapseAll.DrawFocusRectangle         =  false;
            this.CollapseAll.Highlit                    =  global::Positions.Properties.Resources.Arrow_Up_Icon ;
            this.CollapseAll.Icon                       =  null;
            this.CollapseAll.LabelColor                 =  System.Drawing.Color.Black;
            this.CollapseAll.LabelFont                  =  new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CollapseAll.LabelText                  =  "";
            this.CollapseAll.Location                   =  new System.Drawing.Point(45, 62);
            this.CollapseAll.Name                       =  "CollapseAll";
            this.CollapseAll.Normal                     =  global::Positions.Properties.Resources.Arrow_Up_Icon;
            this.CollapseAll.Size                       =  new System.Drawing.Size(20, 20);
            this.CollapseAll.TabIndex                   =  3;
            this.DisplayCurrencyTT.SetToolTip(this.CollapseAll, "Collapse All");
            this.CollapseAll.Click                     +=  new System.EventHandler(this.CollapseAllClick);
            // 
            // ExpandAll
            // 
            this.ExpandAll.AllowKeyboard                =  true;
            this.ExpandAll.Anchor                       =  AnchorStyles.Bottom | AnchorStyles.Left;
            this.ExpandAll.Depressed                    =  global::Positions.Properties.Resources.Arrow_Down_Icon;
            this.ExpandAll.DialogResult                 =  System.Windows.Forms.DialogResult.None;
            this.ExpandAll.Disabled                     =  null;
            this.ExpandAll.DrawDropDownArrow            =  false;
            this.ExpandAll.DrawFocusRectangle           =  false;
            this.ExpandAll.Highlit                      =  global::Positions.Properties.Resources.Arrow_Down_Icon ;
            this.ExpandAll.Icon                         =  null;
            this.ExpandAll.LabelColor                   =  System.Drawing.Color.Black;
            this.ExpandAll.LabelFont                    =  new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExpandAll.LabelText                    =  "";
            this.ExpandAll.Location                     =  new System.Drawing.Point(75, 62);
            this.ExpandAll.Name                         =  "ExpandAll";
            this.ExpandAll.Normal                       =  global::Positions.Properties.Resources.Arrow_Down_Icon;
            this.ExpandAll.Size                         =  new System.Drawing.Size(20, 20);
            this.ExpandAll.TabIndex                     =  4;
            this.DisplayCurrencyTT.SetToolTip(this.ExpandAll, "Expand All");
            this.ExpandAll.Click                       +=  new System.EventHandler(this.ExpandAllClick);
            // 
            // DisplayCurrency
            // 
            this.DisplayCurrency.AllowKeyboard              =  true;
            this.DisplayCurrency.Anchor                     =  AnchorStyles.Bottom | AnchorStyles.Left;
            this.DisplayCurrency.BackColor                  =  System.Drawing.Color.Transparent;
            this.DisplayCurrency.Depressed                  =  global::Positions.Properties.Resources.displaycurrency;
            this.DisplayCurrency.DialogResult               =  System.Windows.Forms.DialogResult.None;
            this.DisplayCurrency.Disabled                   =  null;
            this.DisplayCurrency.DrawDropDownArrow          =  false;
            this.DisplayCurrency.DrawFocusRectangle         =  false;
            this.DisplayCurrency.Highlit                    =  global::Positions.Properties.Resources.displaycurrency;
            this.DisplayCurrency.Icon                       =  null;
            this.DisplayCurrency.LabelColor                 =  System.Drawing.Color.Black;
            this.DisplayCurrency.LabelFont                  =  new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DisplayCurrency.LabelText                  =  "";
            this.DisplayCurrency.Location                   =  new System.Drawing.Point(102, 62);
            this.DisplayCurrency.Margin                     =  new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.DisplayCurrency.Name                       =  "DisplayCurrency";
            this.DisplayCurrency.Normal                     =  global::Positions.Properties.Resources.displaycurrency ;
            this.DisplayCurrency.Size                       =  new System.Drawing.Size(18, 18);
            this.DisplayCurrency.TabIndex                   =  13;
            this.DisplayCurrency.Click                     +=  new System.EventHandler(this.DisplayCurrencyCheckedChanged1);
            // 
            // labelAccount
            // 
            this.labelAccount.Anchor                        =  AnchorStyles.Top | AnchorStyles.Right;
            this.labelAccount.AutoSize                      =  true;
            this.labelAccount.ForeColor                     =  System.Drawing.Color.White;
            this.labelAccount.ImageAlign                    =  System.Drawing.ContentAlignment.MiddleRight;
            this.labelAccount.Location                      =  new System.Drawing.Point(1123 + 50, 6);
            this.labelAccount.Name                          =  "label1";
            this.labelAccount.Size                          =  new System.Drawing.Size(53, 13);
            this.labelAccount.TabIndex                      =  1;
            this.labelAccount.Text                          =  "Account :";
            this.labelAccount.TextAlign                     =  System.Drawing.ContentAlignment.TopRight;
            this.labelAccount.Visible                       =  false;
            // 
            // DealStateImages
            // 
            this.DealStateImages.ImageStream                  =  ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DealStateImages.ImageStream")));
            this.DealStateImages.TransparentColor             =  System.Drawing.Color.Transparent;
            this.DealStateImages.Images.SetKeyName(0,            "2008-01-09 - Market Closed.png");
            this.DealStateImages.Images.SetKeyName(1,            "2008-01-09 - Market Call.png");
            this.DealStateImages.Images.SetKeyName(2,            "2008-01-09 - Market Open.png");
            this.DealStateImages.Images.SetKeyName(3,            "2008-02-27 - Market Closed with Edits.png");
            // 
            // DisplayCurrencyTT
            // 
            this.DisplayCurrencyTT.AutoPopDelay                  =  5000;
            this.DisplayCurrencyTT.InitialDelay                  =  500;
            this.DisplayCurrencyTT.ReshowDelay                   =  100;
            // 
            // headerContextMenuStrip
            // 
            this.headerContextMenuStrip.InstitutionalMode = true;
            this.headerContextMenuStrip.AccessibleDescription = "S";
            this.headerContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sortAscendingToolStripMenuItem,
            this.sortDescendingToolStripMenuItem,
            this.defaultSorttoolStripMenuItem1,
            this.clearFiltertoolStripMenuItem1});
            this.headerContextMenuStrip.Name = "headerContextMenuStrip";
            this.headerContextMenuStrip.Size = new System.Drawing.Size(161, 104);
            // 
            // sortAscendingToolStripMenuItem
            // 
            this.sortAscendingToolStripMenuItem.Name                =  "sortAscendingToolStripMenuItem";
            this.sortAscendingToolStripMenuItem.Size                =  new System.Drawing.Size(160, 22);
            this.sortAscendingToolStripMenuItem.Text                =  "Sort Ascending";
            this.sortAscendingToolStripMenuItem.Click              +=  new System.EventHandler(this.SortAscendingToolStripMenuItemClick);
            // 
            // sortDescendingToolStripMenuItem
            // 
            this.sortDescendingToolStripMenuItem.Name               =  "sortDescendingToolStripMenuItem";
            this.sortDescendingToolStripMenuItem.Size               =  new System.Drawing.Size(160, 22);
            this.sortDescendingToolStripMenuItem.Text               =  "Sort Descending";
            this.sortDescendingToolStripMenuItem.Click             +=  new System.EventHandler(this.SortDescendingToolStripMenuItemClick);
            // 
            // defaultSorttoolStripMenuItem1
            // 
            this.defaultSorttoolStripMenuItem1.Font                        =  new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.defaultSorttoolStripMenuItem1.Name                        =  "defaultSorttoolStripMenuItem1";
            this.defaultSorttoolStripMenuItem1.Size                        =  new System.Drawing.Size(160, 22);
            this.defaultSorttoolStripMenuItem1.Text                        =  "Sort Default";
            this.defaultSorttoolStripMenuItem1.Click                      +=  new System.EventHandler(this.DefaultSorttoolStripMenuItem1Click);
            // 
            // clearFiltertoolStripMenuItem1
            // 
            this.clearFiltertoolStripMenuItem1.Image                       =  global::CALRIRIX.CommonControls.Properties.Resources.Inst_Remove_Filter;
            this.clearFiltertoolStripMenuItem1.ImageScaling                =  System.Windows.Forms.ToolStripItemImageScaling.None;
            this.clearFiltertoolStripMenuItem1.Name                        =  "clearFiltertoolStripMenuItem1";
            this.clearFiltertoolStripMenuItem1.Size                        =  new System.Drawing.Size(160, 22);
            this.clearFiltertoolStripMenuItem1.Text                        =  "Clear Filter";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.AccessibleDescription                   = "S";
            this.contextMenuStrip1.InstitutionalMode                       = true;
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
                this.toolStripMenuItem2,
                this.toolStripMenuItem3,
                this.toolStripMenuItem4});
            this.contextMenuStrip1.Name                                    =  "contextMenuStrip1";
            this.contextMenuStrip1.Size                                    =  new System.Drawing.Size(161, 104);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name                                   =  "toolStripMenuItem1";
            this.toolStripMenuItem1.Size                                   =  new System.Drawing.Size(160, 22);
            this.toolStripMenuItem1.Text                                   =  "Sort Ascending";
            this.toolStripMenuItem1.Click                                 +=  new System.EventHandler(this.ToolStripMenuItem1Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name                                   =  "toolStripMenuItem2";
            this.toolStripMenuItem2.Size                                   =  new System.Drawing.Size(160, 22);
            this.toolStripMenuItem2.Text                                   =  "Sort Descending";
            this.toolStripMenuItem2.Click                                 +=  new System.EventHandler(this.ToolStripMenuItem2Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Font                                   =  new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.toolStripMenuItem3.Name                                   =  "toolStripMenuItem3";
            this.toolStripMenuItem3.Size                                   =  new System.Drawing.Size(160, 22);
            this.toolStripMenuItem3.Text                                   =  "Sort Default";
            this.toolStripMenuItem3.Click                                 +=  new System.EventHandler(this.ToolStripMenuItem3Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Image                                  =  global::Positions.Properties.Resources.Remove_Filter;
            this.toolStripMenuItem4.ImageScaling                           =  System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem4.Name                                   =  "toolStripMenuItem4";
            this.toolStripMenuItem4.Size                                   =  new System.Drawing.Size(160, 22);
            this.toolStripMenuItem4.Text                                   =  "Clear Filter";
            // 
            // panel4
            // 
            this.panel4.Dock     = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name     = "panel4";
            this.panel4.Size     = new System.Drawing.Size(950, 553);
            this.panel4.TabIndex = 4;
            // 
            // panelWithBorderSummaryViewsOuter
            // 
            this.panelWithBorderSummaryViewsOuter.BackColor      = System.Drawing.Color.Black;
            this.panelWithBorderSummaryViewsOuter.BorderColor    = System.Drawing.Color.Gray;
            this.panelWithBorderSummaryViewsOuter.BordersToPaint = PanelWithBorder.EBorders.Bottom;
            this.panelWithBorderSummaryViewsOuter.BorderThickness = 1u;
            this.panelWithBorderSummaryViewsOuter.Controls.Add(this.panelWithBorderSummaryViewsInner);
            this.panelWithBorderSummaryViewsOuter.Controls.Add(this.checkBoxSummary);
            this.panelWithBorderSummaryViewsOuter.Controls.Add(this.checkBoxSummaryByMonth);
            this.panelWithBorderSummaryViewsOuter.Controls.Add(this.checkBoxSummaryByAssetClass);
            this.panelWithBorderSummaryViewsOuter.Controls.Add(this.checkBoxSummaryIGUSWorkingOrders);
            this.panelWithBorderSummaryViewsOuter.GradientBackground             = false;
            this.panelWithBorderSummaryViewsOuter.Location       = new System.Drawing.Point(137, 30);
            this.panelWithBorderSummaryViewsOuter.Margin         = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.panelWithBorderSummaryViewsOuter.Name           = "panelWithBorderSummaryViewsOuter";
            this.panelWithBorderSummaryViewsOuter.Size           = new System.Drawing.Size(490, 55);
            this.panelWithBorderSummaryViewsOuter.TabIndex       = 1;
            // 
            // panelWithBorderSummaryViews
            // 
            this.panelWithBorderSummaryViewsInner.BackColor      = System.Drawing.Color.Black;
            this.panelWithBorderSummaryViewsInner.BorderColor    = System.Drawing.Color.Gray;
            this.panelWithBorderSummaryViewsInner.BordersToPaint = PanelWithBorder.EBorders.Bottom;
            this.panelWithBorderSummaryViewsInner.BorderThickness = 1u;
            this.panelWithBorderSummaryViewsInner.Controls.Add(this.labelSummaryViews);
            this.panelWithBorderSummaryViewsInner.GradientBackground             = false;
            this.panelWithBorderSummaryViewsInner.Location       = new System.Drawing.Point(0, 0);
            this.panelWithBorderSummaryViewsInner.Margin         = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.panelWithBorderSummaryViewsInner.Name           = "panelWithBorderSummaryViewsInner";
            this.panelWithBorderSummaryViewsInner.Size           = new System.Drawing.Size(490, 25);
            this.panelWithBorderSummaryViewsInner.TabIndex       = 2;
            // 
            // labelSummaryViews
            // 
            this.labelSummaryViews.AutoSize                      = true;
            this.labelSummaryViews.Font                          = new System.Drawing.Font("Roboto", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSummaryViews.ForeColor                     = System.Drawing.Color.White;
            this.labelSummaryViews.Location                      = new System.Drawing.Point(5, 5);
            this.labelSummaryViews.Name                          = "labelSummaryViews";
            this.labelSummaryViews.Size                          = new System.Drawing.Size(116, 16);
            this.labelSummaryViews.TabIndex                      = 0;
            this.labelSummaryViews.Text                          = "Summary Views";
            this.labelSummaryViews.TextAlign                     = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PositionsForm
            // 
            this.AutoScaleDimensions                             = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode                                   = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor                                       = System.Drawing.Color.Black;
            this.ClientSize                                      = new System.Drawing.Size(950, 553);
            this.Controls.Add(this.panel4);
            this.Name                                            = "PositionsForm";
            this.Text                                            = "Positions";
            this.panel5.ResumeLayout(false);
            this.panelPortfolio.ResumeLayout(false);
            this.panelAllPositions.ResumeLayout(false);
            this.panelAllPositions.PerformLayout();
            this.Splitter.Panel1.ResumeLayout(false);
            this.Splitter.Panel2.ResumeLayout(false);
            this.Splitter.ResumeLayout(false);
            this.SliderMenu.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panelSummarySection.ResumeLayout(false);
            this.panelSummarySection.PerformLayout();
            this.headerContextMenuStrip.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Windows Controls
        private TabControl tabControl1;
        private System.Windows.Forms.ImageList    DealStateImages;
        private OpenPositions OpenPositions1;
        private global::Positions.WorkingOrders   WorkingOrders1;
        private SectionControl    OpenPositionsSection;
        private SectionControl    WorkingPositionsSection;
        private SectionControl    PortfolioSection;
        private SectionControl    BlankSection;
        private GraphicsButton    CollapseAll;
        private GraphicsButton    ExpandAll;
        private System.Windows.Forms.Panel        panelAllPositions;

        private System.Windows.Forms.Label        labelPnL;
        private System.Windows.Forms.Label        TotalPL;
        private System.Windows.Forms.Label        labelValueOfHoldings;
        private System.Windows.Forms.Label        labelAggregateValueOfHoldings;
        private System.Windows.Forms.Panel        panelSummarySection;
        private L2ContextMenu                     SliderMenu;
        private System.Windows.Forms.ToolStripMenuItem openPositonsSplitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshPositionsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem workingOrdersSplitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem split5050MenuItem;
        private GraphicsButton    DisplayCurrency;
        private System.Windows.Forms.ToolTip DisplayCurrencyTT;
        private System.Windows.Forms.CheckBox checkBoxSummary;
        private System.Windows.Forms.CheckBox checkBoxSummaryByMonth;
        private System.Windows.Forms.CheckBox checkBoxSummaryByAssetClass;
        private System.Windows.Forms.CheckBox checkBoxSummaryIGUSWorkingOrders;
        private System.Windows.Forms.TextBox textBoxAccount;
        private L2ContextMenu             headerContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem sortAscendingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sortDescendingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defaultSorttoolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem clearFiltertoolStripMenuItem1;
        private L2ContextMenu             contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private GraphicsButton    resetLayoutGraphicsButton;
        private global::Positions.Portfolio.PortfolioCtl portfolio;
        private System.Windows.Forms.Panel        panelPortfolio;
        private System.Windows.Forms.Panel        panel3;
        private AccountComboBox             comboBox1;
        private GraphicsButton              ButtonSetSlider5050;
        private GraphicsButton              ButtonSetSlider0;
        private GraphicsButton              ButtonSetSlider100;
        private GraphicsButton              ButtonSetSliderRefresh;
        private System.Windows.Forms.Label  labelAccount;
        private System.Windows.Forms.Label  dmaWorkingOrder;
        private System.Windows.Forms.SplitContainer Splitter;
        private System.Windows.Forms.Panel        panel4;
        private System.Windows.Forms.Panel        panel5;
        private System.Windows.Forms.Panel        panelPortfolioSection;
        private GraphicsButton                      soundButton;
        private PanelWithBorder                     panelWithBorderSummaryViewsOuter;
        private PanelWithBorder                     panelWithBorderSummaryViewsInner;
        private System.Windows.Forms.Label          labelSummaryViews;
        #endregion
    }
}
