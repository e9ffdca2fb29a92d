/*
 * Hosts the launcher plugin window that shows working orders, open positions and a physical-share
 * portfolio in three grid controls. Depending on the user's account mix, it switches between them
 * either through a tab control or by moving shared panels between containers. The constructor
 * picks the layout and registers config options. OnLoad wires the child grids' events, restores
 * saved settings from a gzipped XML file and starts the flash, sampling and sound timers. Every
 * account change, whether from the combo box lookup, the typed account box or the identity
 * coordinator, ends in GetCFDPositions or GetPhysicalPositions, which point the grids at an
 * allocation identifier. The field _isPortfolioView decides which grid the balance labels and
 * summary check boxes act on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using Positions.Adapters;
using Positions.Filtering;
using Positions.Portfolio;

using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.AccountManagement.Accounts;
using CALRIRIX.Business.AccountManagement.Coordination;
using CALRIRIX.Business.Positions;
using CALRIRIX.Business.Positions.Binding;
using CALRIRIX.CommonControls;
using CALRIRIX.CommonControls.BetInput.AccountManagement.Panels.AccountInfo;
using CALRIRIX.CommonControls.BetInput.AccountManagement.Panels.PowerOfAttorney;
using CALRIRIX.CommonControls.BetInput.Controls;
using CALRIRIX.CommonControls.Preferences;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.Positions
{
    /// <summary>
    /// Implements the launcher plugin and plugin-config interfaces on a SnapableForm. The launcher
    /// reads DataID, UniqueID and the restore flags, and ConfigurationOptions carries the splitter,
    /// sound and custom-sound settings registered in SetupConfig.
    /// </summary>
    public class PositionsFormDex : SnapableForm, IL2DotNetLauncherPlugin, IL2PluginConfig
    {
        /// <summary>
        /// Also the step UpdateFlash removes per toggle while a counter is above it. With the cap
        /// of 100 in the Flash methods, at most ten updates' worth of flashing can be queued for a
        /// section.
        /// </summary>
        private const int MAX_FLASH = 10; //how many times each section will flash for each active position

        /// <summary>
        /// Readonly and created only in the constructor's BetInput-plus-IGUser branch, so it is
        /// null in every other layout and each use checks for that.
        /// </summary>
        private readonly AccountAndBalanceDetailsPanel _accountAndBalanceDetailsPanel;
        private NewPowerOfAttorneyPanel _accountInfoPanel;
        private AccountDetailsService _accountService;
        private NewAccountInfoPanel _clientInfoPanel;
        /// <summary>
        /// Per-user config path built in the constructor. OnLoad runs it through
        /// StringTemplates.Replace before DeserializeLocalData reads it, and SerializeLocalData
        /// writes to the same path.
        /// </summary>
        private string _defaultPath;
        private Timer _flashTimer;
        /// <summary>
        /// Flash budgets raised by the Flash methods when a grid reports an update and drained by
        /// UpdateFlash on each one-second tick. Zero means the section is back in its normal
        /// colours.
        /// </summary>
        private int _flashOpenPositionsCount;
        private int _flashWorkingOrdersCount;

        /// <summary>
        /// Set only in the constructor from the BetInput feature. Together with
        /// AccountManager.IGUser it selects the layout, the identity coordinator wiring and the
        /// extra account panels.
        /// </summary>
        private readonly bool _isBetInput;

        /// <summary>
        /// Set first thing in OnFormClosing so balance callbacks that arrive during shutdown return
        /// before touching controls.
        /// </summary>
        private bool _isClosing;
        /// <summary>
        /// True while the matching section is painted in the highlight colours. FlashUpdate reads
        /// it to decide whether to toggle, switch on, or restore.
        /// </summary>
        private bool _isFlashStateOp;
        private bool _isFlashStateWk;
        /// <summary>
        /// Becomes true near the end of OnLoad, after saved settings are applied.
        /// ComboBox1SelectedValueChanged ignores events until then, and OnFormClosing does its
        /// cleanup only while it is true, clearing it afterwards.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Written only by SetSummaryControlState. It routes profit updates to either UpdateBalance
        /// or UpdatePortfolioBalance and picks which grid the summary check boxes and sort menus
        /// act on.
        /// </summary>
        private bool _isPortfolioView;
        /// <summary>
        /// Set in OnLoad from the SingleAccountMode feature before SelectAllAccounts reads it.
        /// </summary>
        private bool _isSingleAccountModeFeature;
        private readonly IUserManager _userManager;
        private string _windowId;
        /// <summary>
        /// Result of the last account lookup: true after EndAccountLookup succeeds, false after
        /// IdentifierNotFoundException. For IG users without BetInput, a manual refresh is refused
        /// while it is false.
        /// </summary>
        private bool _canRefresh;
        private readonly string _portfolioTitle;
        private readonly string _positionsTitle;

        /// <summary>
        /// Returned unchanged by the DataID property.
        /// </summary>
        private const string DATA_ID = "PositionsControl_12345";

        /// <summary>
        /// Created in OnLoad with a 500 ms interval, and stopped and disposed in OnFormClosing.
        /// </summary>
        private Timer _modelSampleTimer;
        /// <summary>
        /// Display name of the currency last passed to PutProfitLoss, or "Unknown" when none was
        /// given. UpdateDisplayCurrencyToolTip appends it in brackets.
        /// </summary>
        private string _strOutputCurrency;
        /// <summary>
        /// Raised by FlashPortfolio on each portfolio PositionUpdateEvent, using the same step and
        /// cap as the other two counters.
        /// </summary>
        private int _flashPortfolioCount;
        private bool _useSoundNotification;

        /// <summary>
        /// Debounce window for position sounds. InitSounds turns it into a 2000 ms timer interval.
        /// </summary>
        private readonly int SoundFilterIntervalSecs = 2;
        private AccountManager _accountManagerUm = AccountManager.Instance;
        /// <summary>
        /// Recorded by SetColumnToBeSortedName from the sort menu handlers.
        /// </summary>
        private string _columnToBeSorted = "";
        /// <summary>
        /// Starts as an empty AccountDetails so SetDmaWorkingOrderVisibility and
        /// UpdateAccountDetails get a non-null value before the identity coordinator reports an
        /// account.
        /// </summary>
        private IAccountDetails _currentAccountDetails = new AccountDetails();
        private IBetInputCoordinator _identityCoordinator = BetInputIdentityCoordinator.Instance;
        /// <summary>
        /// Holds the options registered in SetupConfig. Changes made in this window are pushed out
        /// through InformLauncherOfConfigChange, and launcher changes come back through the
        /// registered callbacks.
        /// </summary>
        private IL2LocalConfigRepositoryPluginHandle _pluginConfigOptions = new PluginConfigOptions();
        /// <summary>
        /// One-shot debounce timer. PositionAddedOrRemoved starts it, and its Tick plays one sound
        /// and stops it.
        /// </summary>
        private Timer _soundFilterTimer = new Timer();
        private Translator _translator = Translator.Instance;
        /// <summary>
        /// Container passed to the designer-created grids, menus, tooltip and image list. Dispose
        /// releases it only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = new System.ComponentModel.Container();

        private System.Windows.Forms.Label labelAccount;
        private System.Windows.Forms.Label dmaWorkingOrder;
        private CALRIRIX.CommonControls.GraphicsButton CollapseAll;
        private CALRIRIX.CommonControls.GraphicsButton ExpandAll;
        private System.Windows.Forms.Label labelPnL;
        private System.Windows.Forms.Label TotalPL;
        private System.Windows.Forms.Label labelValueOfHoldings;
        private System.Windows.Forms.Label labelAggregateValueOfHoldings;
        private System.Windows.Forms.Panel panelSummarySection;
        private System.Windows.Forms.ImageList DealStateImages;
        private OpenPositionsDex OpenPositions1;
        private global::Positions.WorkingOrdersDex WorkingOrders1;
        private global::Positions.Portfolio.PortfolioCtlDex portfolio;
        private CALRIRIX.CommonControls.SectionControl OpenPositionsSection;
        private CALRIRIX.CommonControls.SectionControl WorkingPositionsSection;
        private CALRIRIX.CommonControls.SectionControl PortfolioSection;
        private CALRIRIX.CommonControls.SectionControl BlankSection;
        private CALRIRIX.CommonControls.L2ContextMenu SliderMenu;
        private System.Windows.Forms.ToolStripMenuItem openPositonsSplitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshPositionsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem workingOrdersSplitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem split5050MenuItem;
        private CALRIRIX.CommonControls.GraphicsButton DisplayCurrency;
        private System.Windows.Forms.ToolTip DisplayCurrencyTT;
        private System.Windows.Forms.CheckBox checkBoxSummary;
        private System.Windows.Forms.CheckBox checkBoxSummaryByMonth;
        private System.Windows.Forms.CheckBox checkBoxSummaryByAssetClass;
        private System.Windows.Forms.CheckBox checkBoxSummaryIGUSWorkingOrders;
        private System.Windows.Forms.TextBox textBoxAccount;
        private CALRIRIX.CommonControls.L2ContextMenu headerContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem sortAscendingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sortDescendingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defaultSorttoolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem clearFiltertoolStripMenuItem1;
        private CALRIRIX.CommonControls.L2ContextMenu contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private CALRIRIX.CommonControls.GraphicsButton resetLayoutGraphicsButton;
        private System.Windows.Forms.Panel panelAllPositions;
        private System.Windows.Forms.Panel panel3;
        private CALRIRIX.CommonControls.AccountComboBox comboBox1;
        private CALRIRIX.CommonControls.GraphicsButton ButtonSetSlider5050;
        private CALRIRIX.CommonControls.GraphicsButton ButtonSetSlider0;
        private CALRIRIX.CommonControls.GraphicsButton ButtonSetSlider100;
        private CALRIRIX.CommonControls.GraphicsButton ButtonSetSliderRefresh;
        private System.Windows.Forms.SplitContainer Splitter;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panelPortfolioSection;
        private System.Windows.Forms.Panel panelPortfolio;
        private CALRIRIX.CommonControls.GraphicsButton soundButton;
        private CALRIRIX.CommonControls.TabControl tabControl1;
        private CALRIRIX.CommonControls.PanelWithBorder panelWithBorderSummaryViewsOuter;
        private CALRIRIX.CommonControls.PanelWithBorder panelWithBorderSummaryViewsInner;
        private System.Windows.Forms.Label labelSummaryViews;

        /// <summary>
        /// Builds and lays out the controls, but parents only some of them. panel3 and
        /// panelSummarySection are added first to panelPortfolio and then to panelAllPositions.
        /// Because a control can have one parent, they end up in panelAllPositions, and
        /// TogglePanels later moves them back and forth. Only panel4 is added to the form here.
        /// tabControl1 gets a parent in InitializeTabControl, panel5 and panelPortfolio get one in
        /// the constructor, and panelPortfolioSection gets one in TogglePanels.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionsFormDex));
            this.tabControl1 = new CALRIRIX.CommonControls.TabControl();
            this.soundButton = new CALRIRIX.CommonControls.GraphicsButton();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panelPortfolio = new System.Windows.Forms.Panel();            
            this.panelAllPositions = new System.Windows.Forms.Panel();
            this.Splitter = new System.Windows.Forms.SplitContainer();
            this.WorkingOrders1 = new global::Positions.WorkingOrdersDex(this.components);
            this.WorkingPositionsSection = new CALRIRIX.CommonControls.SectionControl();
            this.SliderMenu = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.openPositonsSplitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.workingOrdersSplitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.split5050MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshPositionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenPositions1 = new OpenPositionsDex(this.components);
            this.portfolio = new global::Positions.Portfolio.PortfolioCtlDex(this.components);
            this.OpenPositionsSection = new CALRIRIX.CommonControls.SectionControl();
            this.PortfolioSection = new CALRIRIX.CommonControls.SectionControl();
            this.BlankSection = new CALRIRIX.CommonControls.SectionControl();            
            this.panel3 = new System.Windows.Forms.Panel();
            this.panelPortfolioSection = new System.Windows.Forms.Panel();
            this.comboBox1 = new CALRIRIX.CommonControls.AccountComboBox();
            this.ButtonSetSlider5050 = new CALRIRIX.CommonControls.GraphicsButton();
            this.ButtonSetSlider0 = new CALRIRIX.CommonControls.GraphicsButton();
            this.ButtonSetSlider100 = new CALRIRIX.CommonControls.GraphicsButton();
            this.ButtonSetSliderRefresh = new CALRIRIX.CommonControls.GraphicsButton();
            this.DisplayCurrencyTT = new System.Windows.Forms.ToolTip(this.components);
            this.checkBoxSummary = new System.Windows.Forms.CheckBox();
            this.checkBoxSummaryByMonth = new System.Windows.Forms.CheckBox();
            this.checkBoxSummaryByAssetClass = new System.Windows.Forms.CheckBox();
            this.checkBoxSummaryIGUSWorkingOrders = new System.Windows.Forms.CheckBox();
            this.textBoxAccount = new System.Windows.Forms.TextBox();
            this.headerContextMenuStrip = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.sortAscendingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortDescendingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defaultSorttoolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.clearFiltertoolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.resetLayoutGraphicsButton = new CALRIRIX.CommonControls.GraphicsButton();
            this.panelSummarySection = new System.Windows.Forms.Panel();
            this.DisplayCurrency = new CALRIRIX.CommonControls.GraphicsButton();
            this.labelPnL = new System.Windows.Forms.Label();
            this.TotalPL = new System.Windows.Forms.Label();
            this.labelValueOfHoldings = new System.Windows.Forms.Label();
            this.labelAggregateValueOfHoldings = new System.Windows.Forms.Label();
            this.CollapseAll = new CALRIRIX.CommonControls.GraphicsButton();
            this.ExpandAll = new CALRIRIX.CommonControls.GraphicsButton();
            this.labelAccount = new System.Windows.Forms.Label();
            this.dmaWorkingOrder = new System.Windows.Forms.Label();            
            this.panel4 = new System.Windows.Forms.Panel();
            this.DealStateImages = new System.Windows.Forms.ImageList(this.components);
            this.panelWithBorderSummaryViewsOuter = new CALRIRIX.CommonControls.PanelWithBorder();
            this.panelWithBorderSummaryViewsInner = new CALRIRIX.CommonControls.PanelWithBorder();
            this.labelSummaryViews = new System.Windows.Forms.Label();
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
            this.tabControl1.BackColor = System.Drawing.Color.Black;
            this.tabControl1.BackgroundLabelText = "";
            this.tabControl1.BlankTabName = "&Blank Tab";
            this.tabControl1.BorderColor = System.Drawing.Color.Gray;
            this.tabControl1.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)((((CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Right) | CALRIRIX.CommonControls.BaseControl.EBorders.Top) | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom)));
            this.tabControl1.BorderThickness = ((uint)(0u));
            this.tabControl1.DefaultTabName = null;
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.DraggingDelay = System.TimeSpan.Parse("00:00:01.5000000");
            this.tabControl1.EnableAutoResize = false;
            this.tabControl1.EnableBlankTabItem = true;
            this.tabControl1.EnableContextMenu = true;
            this.tabControl1.EnableTabRemoval = false;
            this.tabControl1.EnableTabRenaming = false;
            this.tabControl1.Font = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Bold);
            this.tabControl1.InstitutionalMode = true;
            this.tabControl1.ForeColor = System.Drawing.Color.White;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl1.MaxTabs = 15;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.PanelVisible = true;
            this.tabControl1.ReadOnly = false;
            this.tabControl1.SelectedTabIndex = -1;
            this.tabControl1.ShowResetButton = false;
            this.tabControl1.Size = new System.Drawing.Size(820, 170);
            this.tabControl1.SpecificBordersToPaint = CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Top | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Bottom;
            this.tabControl1.TabIndex = 3;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.panelAllPositions);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(0, 170);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(820, 358);
            this.panel5.TabIndex = 5;
            // 
            // panelPortfolio
            // 
            this.panelPortfolio.Controls.Add(this.portfolio);                        
            this.panelPortfolio.Controls.Add(this.panelSummarySection);
            this.panelPortfolio.Controls.Add(this.panel3);
            this.panelPortfolio.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPortfolio.Location = new System.Drawing.Point(0, 0);
            this.panelPortfolio.Name = "panelPortfolio";
            this.panelPortfolio.Size = new System.Drawing.Size(820, 800);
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
            this.panelAllPositions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAllPositions.ForeColor = System.Drawing.Color.Maroon;
            this.panelAllPositions.Location = new System.Drawing.Point(0, 0);
            this.panelAllPositions.Name = "panelAllPositions";
            this.panelAllPositions.Size = new System.Drawing.Size(820, 358);
            this.panelAllPositions.TabIndex = 3;
            // 
            // Splitter
            // 
            this.Splitter.BackColor = System.Drawing.Color.Black;
            this.Splitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Splitter.ForeColor = System.Drawing.Color.Black;
            this.Splitter.Location = new System.Drawing.Point(0, 37);
            this.Splitter.MinimumSize = new System.Drawing.Size(0, 20);
            this.Splitter.Name = "Splitter";
            this.Splitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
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
            this.Splitter.Size = new System.Drawing.Size(818, 268);
            this.Splitter.SplitterDistance = 75;
            this.Splitter.SplitterWidth = 5;
            this.Splitter.TabIndex = 22;
            // 
            // WorkingOrders1
            // 
            this.WorkingOrders1.ColumnToBeSorted = "";
            this.WorkingOrders1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WorkingOrders1.HeaderContextMenuStrip = null;
            this.WorkingOrders1.Location = new System.Drawing.Point(0, 25);
            this.WorkingOrders1.Name = "WorkingOrders1";
            this.WorkingOrders1.Size = new System.Drawing.Size(818, 50);
            this.WorkingOrders1.TabIndex = 15;            
            this.WorkingOrders1.EditStopLimitEvent += new SingleParamDelegate<object>(this.EditStopLimitEvent);
            // 
            // WorkingPositionsSection
            // 
            this.WorkingPositionsSection.BackColor = System.Drawing.Color.Black;
            this.WorkingPositionsSection.BorderColor = System.Drawing.Color.Black;
            this.WorkingPositionsSection.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)(((CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Right) | CALRIRIX.CommonControls.BaseControl.EBorders.Top)));
            this.WorkingPositionsSection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.WorkingPositionsSection.BorderThickness = ((uint)(0u));
            this.WorkingPositionsSection.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.WorkingPositionsSection.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.WorkingPositionsSection.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.WorkingPositionsSection.ContextMenuStrip = this.SliderMenu;
            this.WorkingPositionsSection.Dock = System.Windows.Forms.DockStyle.Top;
            this.WorkingPositionsSection.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.WorkingPositionsSection.ExpansionAllowed = true;
            this.WorkingPositionsSection.Font = new System.Drawing.Font("Roboto", 8.25F);
            this.WorkingPositionsSection.ForeColor = System.Drawing.Color.White;
            this.WorkingPositionsSection.HighlightEnabled = false;
            this.WorkingPositionsSection.InstitutionalMode = true;
            this.WorkingPositionsSection.Location = new System.Drawing.Point(0, 0);
            this.WorkingPositionsSection.Margin = new System.Windows.Forms.Padding(0);
            this.WorkingPositionsSection.Name = "WorkingPositionsSection";
            this.WorkingPositionsSection.ResetButtonVisible = false;
            this.WorkingPositionsSection.ShowArrow = false;
            this.WorkingPositionsSection.Size = new System.Drawing.Size(818, 25);
            this.WorkingPositionsSection.TabIndex = 14;
            this.WorkingPositionsSection.Title = "Orders to Open";
            this.WorkingPositionsSection.TitleCenter = "";
            this.WorkingPositionsSection.TitleCenterColor = System.Drawing.Color.White;
            this.WorkingPositionsSection.TitleColour = System.Drawing.Color.White;
            this.WorkingPositionsSection.TitleFont = new System.Drawing.Font("Roboto", 8.75F);
            this.WorkingPositionsSection.TitleImage = null;
            this.WorkingPositionsSection.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.FarLeft;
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
            // openPositonsSplitMenuItem
            //
            this.openPositonsSplitMenuItem.Image = global::Positions.Properties.Resources.arrows;
            this.openPositonsSplitMenuItem.Name = "openPositonsSplitMenuItem";
            this.openPositonsSplitMenuItem.Size = new System.Drawing.Size(164, 22);
            this.openPositonsSplitMenuItem.Text = "Open Positons";
            this.openPositonsSplitMenuItem.Click += new System.EventHandler(this.OpenPositonsSplitMenuItemClick);
            this.workingOrdersSplitMenuItem.Image = global::Positions.Properties.Resources.orderstoopen;
            this.workingOrdersSplitMenuItem.Name = "workingOrdersSplitMenuItem";
            this.workingOrdersSplitMenuItem.Size = new System.Drawing.Size(164, 22);
            this.workingOrdersSplitMenuItem.Text = "Orders to Open";
            this.workingOrdersSplitMenuItem.Click += new System.EventHandler(this.WorkingOrdersSplitMenuItemClick);            
            this.split5050MenuItem.Image = global::Positions.Properties.Resources.Split_5050_Icon;
            this.split5050MenuItem.Name = "split5050MenuItem";
            this.split5050MenuItem.Size = new System.Drawing.Size(164, 22);
            this.split5050MenuItem.Text = "Split 50/50";                        
            this.split5050MenuItem.Click += new System.EventHandler(this.split5050MenuItem_Click);      
            this.refreshPositionsMenuItem.Image = global::Positions.Properties.Resources.Refresh_Positions_Icon;
            this.refreshPositionsMenuItem.Name = "refreshPositionsMenuItem";
            this.refreshPositionsMenuItem.Size = new System.Drawing.Size(164, 22);
            this.refreshPositionsMenuItem.Text = "Refresh Positions";
            this.refreshPositionsMenuItem.Click += new System.EventHandler(this.RefreshPositionsMenuItemClick);
            // 
            // OpenPositions1
            // 
            this.OpenPositions1.ColumnToBeSorted = "";
            this.OpenPositions1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OpenPositions1.HeaderContextMenuStrip = null;
            this.OpenPositions1.Location = new System.Drawing.Point(0, 25);
            this.OpenPositions1.Name = "OpenPositions1";
            this.OpenPositions1.ShowingConsideration = false;
            this.OpenPositions1.Size = new System.Drawing.Size(818, 163);
            this.OpenPositions1.TabIndex = 12;            
            this.OpenPositions1.ClosePositionEvent += new SingleParamDelegate<List<PositionDefinition>>(this.ClosePositionEvent);
            this.OpenPositions1.EditStopLimitEvent += new SingleParamDelegate<object>(this.EditStopLimitEvent);
            this.OpenPositions1.DeletePositionEvent += new SingleParamDelegate<List<PositionDefinition>>(this.OpenPositions1DeletePositionEvent);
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
            this.portfolio.AmendBookCostEvent += new SingleParamDelegate<object>(this.AmendBookCostEvent);
            // 
            // OpenPositionsSection
            // 
            this.OpenPositionsSection.BackColor = System.Drawing.Color.Black;
            this.OpenPositionsSection.BorderColor = System.Drawing.Color.Silver;
            this.OpenPositionsSection.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)(((CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Right) | CALRIRIX.CommonControls.BaseControl.EBorders.Top)));
            this.OpenPositionsSection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.OpenPositionsSection.BorderThickness = ((uint)(0u));
            this.OpenPositionsSection.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.OpenPositionsSection.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.OpenPositionsSection.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.OpenPositionsSection.Dock = System.Windows.Forms.DockStyle.Top;
            this.OpenPositionsSection.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.OpenPositionsSection.ExpansionAllowed = true;
            this.OpenPositionsSection.Font = new System.Drawing.Font("Roboto", 8.25F);
            this.OpenPositionsSection.ForeColor = System.Drawing.Color.White;
            this.OpenPositionsSection.HighlightEnabled = false;
            this.OpenPositionsSection.InstitutionalMode = true;
            this.OpenPositionsSection.Location = new System.Drawing.Point(0, 0);
            this.OpenPositionsSection.Margin = new System.Windows.Forms.Padding(0);
            this.OpenPositionsSection.Name = "OpenPositionsSection";
            this.OpenPositionsSection.ResetButtonVisible = false;
            this.OpenPositionsSection.ShowArrow = false;
            this.OpenPositionsSection.Size = new System.Drawing.Size(818, 25);
            this.OpenPositionsSection.SpecificBordersToPaint = CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Top | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Bottom;
            this.OpenPositionsSection.TabIndex = 13;
            this.OpenPositionsSection.Title = "Open Positions";
            this.OpenPositionsSection.TitleCenter = "";
            this.OpenPositionsSection.TitleCenterColor = System.Drawing.Color.White;
            this.OpenPositionsSection.TitleColour = System.Drawing.Color.White;
            this.OpenPositionsSection.TitleFont = new System.Drawing.Font("Roboto", 8.75F);
            this.OpenPositionsSection.TitleImage = null;
            this.OpenPositionsSection.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.FarLeft;
            // 
            // PortfolioSection
            // 
            this.PortfolioSection.BackColor = System.Drawing.Color.Black;
            this.PortfolioSection.BorderColor = System.Drawing.Color.Silver;
            this.PortfolioSection.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)((((CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Right) | CALRIRIX.CommonControls.BaseControl.EBorders.Top) | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom)));
            this.PortfolioSection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PortfolioSection.BorderThickness = ((uint)(1u));
            this.PortfolioSection.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.PortfolioSection.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.PortfolioSection.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.PortfolioSection.Dock = System.Windows.Forms.DockStyle.Top;
            this.PortfolioSection.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.PortfolioSection.ExpansionAllowed = true;
            this.PortfolioSection.Font = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Bold);
            this.PortfolioSection.ForeColor = System.Drawing.Color.White;
            this.PortfolioSection.HighlightEnabled = false;
            this.PortfolioSection.InstitutionalMode = true;
            this.PortfolioSection.Location = new System.Drawing.Point(0, 0);
            this.PortfolioSection.Margin = new System.Windows.Forms.Padding(0);
            this.PortfolioSection.Name = "PortfolioSection";
            this.PortfolioSection.ResetButtonVisible = false;
            this.PortfolioSection.ShowArrow = false;
            this.PortfolioSection.Size = new System.Drawing.Size(818, 25);
            this.PortfolioSection.SpecificBordersToPaint = CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Top | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Bottom;
            this.PortfolioSection.TabIndex = 13;
            this.PortfolioSection.Title = "Portfolio";            
            this.PortfolioSection.TitleCenter = "";
            this.PortfolioSection.TitleCenterColor = System.Drawing.Color.White;
            this.PortfolioSection.TitleColour = System.Drawing.Color.White;
            this.PortfolioSection.TitleFont = new System.Drawing.Font("Roboto", 8.75F, System.Drawing.FontStyle.Bold);
            this.PortfolioSection.TitleImage = null;
            this.PortfolioSection.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.FarLeft;
            
            // 
            // BlankSection
            // 
            this.BlankSection.BackColor = System.Drawing.Color.Black;
            this.BlankSection.BorderColor = System.Drawing.Color.Silver;
            this.BlankSection.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)(CALRIRIX.CommonControls.BaseControl.EBorders.Bottom));
            this.BlankSection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.BlankSection.BorderThickness = ((uint)(1u));
            this.BlankSection.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.BlankSection.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.BlankSection.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.BlankSection.Dock = System.Windows.Forms.DockStyle.Top;
            this.BlankSection.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.BlankSection.ExpansionAllowed = true;
            this.BlankSection.Font = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Bold);
            this.BlankSection.ForeColor = System.Drawing.Color.White;
            this.BlankSection.HighlightEnabled = false;
            this.BlankSection.InstitutionalMode = true;
            this.BlankSection.Location = new System.Drawing.Point(0, 0);
            this.BlankSection.Margin = new System.Windows.Forms.Padding(0);
            this.BlankSection.Name = "BlankSection";
            this.BlankSection.ResetButtonVisible = false;
            this.BlankSection.ShowArrow = false;
            this.BlankSection.Size = new System.Drawing.Size(818, 25);
            this.BlankSection.TabIndex = 13;
            this.BlankSection.Title = "";
            this.BlankSection.TitleCenter = "";
            this.BlankSection.TitleCenterColor = System.Drawing.Color.White;
            this.BlankSection.TitleColour = System.Drawing.Color.White;
            this.BlankSection.TitleFont = new System.Drawing.Font("Roboto", 8.75F, System.Drawing.FontStyle.Bold);
            this.BlankSection.TitleImage = null;
            this.BlankSection.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.FarLeft;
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
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(818, 37);
            this.panel3.TabIndex = 21;
            // 
            // panelPortfolioSection
            // 
            this.panelPortfolioSection.BackColor = System.Drawing.Color.Black;
            this.panelPortfolioSection.BorderStyle = System.Windows.Forms.BorderStyle.None;            
            this.panelPortfolioSection.Location = new System.Drawing.Point(0, 0);
            this.panelPortfolioSection.Name = "panelPortfolioSection";
            this.panelPortfolioSection.Size = new System.Drawing.Size(818, 67);            
            this.panelPortfolioSection.TabIndex = 17;
            this.panelPortfolioSection.Dock = System.Windows.Forms.DockStyle.Top;            
            // 
            // comboBox1
            // 
            this.comboBox1.AlwaysValid = false;            
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBox1.BackColor = System.Drawing.Color.LightCoral;
            this.comboBox1.BackColorWhenValid = System.Drawing.SystemColors.Window;
            this.comboBox1.DisplayMember = "DisplayName";
            this.comboBox1.DropDownHeight = 300;
            this.comboBox1.DropDownWidth = 170;            
            this.comboBox1.FormattingEnabled = true;            
            this.comboBox1.IGUserOverride = false;
            this.comboBox1.IntegralHeight = false;
            this.comboBox1.Location = new System.Drawing.Point(563, 8);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.OnlySelectSubAccounts = false;
            this.comboBox1.ShowAccounts = false;
            this.comboBox1.ShowProfiles = false;
            this.comboBox1.Size = new System.Drawing.Size(272, 21);
            this.comboBox1.TabIndex = 16;
            // 
            // ButtonSetSlider5050
            // 
            this.ButtonSetSlider5050.AllowKeyboard = true;
            this.ButtonSetSlider5050.BackColor = System.Drawing.Color.Transparent;
            this.ButtonSetSlider5050.Depressed = global::Positions.Properties.Resources.Split_5050_Icon;
            this.ButtonSetSlider5050.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ButtonSetSlider5050.Disabled = null;
            this.ButtonSetSlider5050.DrawDropDownArrow = false;
            this.ButtonSetSlider5050.DrawFocusRectangle = false;
            this.ButtonSetSlider5050.Highlit = global::Positions.Properties.Resources.Split_5050_Icon;
            this.ButtonSetSlider5050.Icon = null;
            this.ButtonSetSlider5050.LabelColor = System.Drawing.Color.Black;
            this.ButtonSetSlider5050.LabelFont = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular);
            this.ButtonSetSlider5050.LabelText = "";
            this.ButtonSetSlider5050.Location = new System.Drawing.Point(34, 9);
            this.ButtonSetSlider5050.Margin = new System.Windows.Forms.Padding(5);
            this.ButtonSetSlider5050.Name = "ButtonSetSlider5050";
            this.ButtonSetSlider5050.Normal = global::Positions.Properties.Resources.Split_5050_Icon;
            this.ButtonSetSlider5050.Size = new System.Drawing.Size(18, 18);
            this.ButtonSetSlider5050.TabIndex = 15;            
            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSlider5050, "Split screen 50/50");
            this.ButtonSetSlider5050.Click += new System.EventHandler(split5050MenuItem_Click);
            // 
            // ButtonSetSlider0
            // 
            this.ButtonSetSlider0.AllowKeyboard = true;
            this.ButtonSetSlider0.Depressed = global::Positions.Properties.Resources.arrows;
            this.ButtonSetSlider0.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ButtonSetSlider0.Disabled = null;
            this.ButtonSetSlider0.DrawDropDownArrow = false;
            this.ButtonSetSlider0.DrawFocusRectangle = false;
            this.ButtonSetSlider0.Highlit = global::Positions.Properties.Resources.arrows;
            this.ButtonSetSlider0.Icon = null;
            this.ButtonSetSlider0.LabelColor = System.Drawing.Color.Black;
            this.ButtonSetSlider0.LabelFont = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular);
            this.ButtonSetSlider0.LabelText = "";
            this.ButtonSetSlider0.Location = new System.Drawing.Point(3, 9);
            this.ButtonSetSlider0.Name = "ButtonSetSlider0";
            this.ButtonSetSlider0.Normal = global::Positions.Properties.Resources.arrows;
            this.ButtonSetSlider0.Size = new System.Drawing.Size(18, 18);
            this.ButtonSetSlider0.TabIndex = 14;            
            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSlider0, "Show Orders to Open only");
            this.ButtonSetSlider0.Click += new System.EventHandler(this.WorkingOrdersSplitMenuItemClick);
            // 
            // ButtonSetSlider100
            // 
            this.ButtonSetSlider100.AllowKeyboard = true;
            this.ButtonSetSlider100.Depressed = global::Positions.Properties.Resources.orderstoopen;
            this.ButtonSetSlider100.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ButtonSetSlider100.Disabled = null;
            this.ButtonSetSlider100.DrawDropDownArrow = false;
            this.ButtonSetSlider100.DrawFocusRectangle = false;
            this.ButtonSetSlider100.Highlit = global::Positions.Properties.Resources.orderstoopen;
            this.ButtonSetSlider100.Icon = null;
            this.ButtonSetSlider100.LabelColor = System.Drawing.Color.Black;
            this.ButtonSetSlider100.LabelFont = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular);
            this.ButtonSetSlider100.LabelText = "";
            this.ButtonSetSlider100.Location = new System.Drawing.Point(66, 9);
            this.ButtonSetSlider100.Name = "ButtonSetSlider100";
            this.ButtonSetSlider100.Normal = global::Positions.Properties.Resources.orderstoopen;
            this.ButtonSetSlider100.Size = new System.Drawing.Size(18, 18);
            this.ButtonSetSlider100.TabIndex = 13;            
            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSlider100, "Show Open Positions only");
            this.ButtonSetSlider100.Click += new System.EventHandler(this.OpenPositonsSplitMenuItemClick);
            // 
            // ButtonSetSliderRefresh
            //             
            this.ButtonSetSliderRefresh.AllowKeyboard = true;
            this.ButtonSetSliderRefresh.Depressed = global::Positions.Properties.Resources.Refresh_Positions_Icon;
            this.ButtonSetSliderRefresh.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ButtonSetSliderRefresh.Disabled = null;
            this.ButtonSetSliderRefresh.DrawDropDownArrow = false;
            this.ButtonSetSliderRefresh.DrawFocusRectangle = false;
            this.ButtonSetSliderRefresh.Highlit = global::Positions.Properties.Resources.Refresh_Positions_Icon;
            this.ButtonSetSliderRefresh.Icon = null;
            this.ButtonSetSliderRefresh.LabelColor = System.Drawing.Color.Black;
            this.ButtonSetSliderRefresh.LabelFont = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular);
            this.ButtonSetSliderRefresh.LabelText = "";
            this.ButtonSetSliderRefresh.Location = new System.Drawing.Point(97, 9);
            this.ButtonSetSliderRefresh.Name = "ButtonSetSliderRefresh";
            this.ButtonSetSliderRefresh.Normal = global::Positions.Properties.Resources.Refresh_Positions_Icon;
            this.ButtonSetSliderRefresh.Size = new System.Drawing.Size(24, 18);
            this.ButtonSetSliderRefresh.TabIndex = 16;            
            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSliderRefresh, "Refresh Positions");
            this.ButtonSetSliderRefresh.Click += new System.EventHandler(this.RefreshPositionsMenuItemClick);
            // 
            // dmaWorkingOrder
            //
            this.dmaWorkingOrder.ForeColor = System.Drawing.Color.White;
            this.dmaWorkingOrder.TextAlign = ContentAlignment.MiddleCenter;
            this.dmaWorkingOrder.Name = "dmaWorkingOrder";
            this.dmaWorkingOrder.TabIndex = 1;
            this.dmaWorkingOrder.Text = "DMA Working order";
            this.dmaWorkingOrder.Visible = true;
            this.dmaWorkingOrder.AutoSize = false;
            this.dmaWorkingOrder.Dock = DockStyle.Fill;
            this.dmaWorkingOrder.Font = new Font("Roboto", 10.5F);
            // 
            // textBoxAccount
            // 
            this.textBoxAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAccount.Location = new System.Drawing.Point(850, 3);
            this.textBoxAccount.Name = "textBoxAccount";
            this.textBoxAccount.Size = new System.Drawing.Size(272, 20);
            this.textBoxAccount.TabIndex = 15;
            this.textBoxAccount.Visible = false;
            this.textBoxAccount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxAccountKeyPress);
            this.textBoxAccount.LostFocus += new System.EventHandler(this.TextBoxAccountLostFocus);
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
            this.sortAscendingToolStripMenuItem.Name = "sortAscendingToolStripMenuItem";
            this.sortAscendingToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.sortAscendingToolStripMenuItem.Text = "Sort Ascending";
            this.sortAscendingToolStripMenuItem.Click += new System.EventHandler(this.SortAscendingToolStripMenuItemClick);
            // 
            // sortDescendingToolStripMenuItem
            // 
            this.sortDescendingToolStripMenuItem.Name = "sortDescendingToolStripMenuItem";
            this.sortDescendingToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.sortDescendingToolStripMenuItem.Text = "Sort Descending";
            this.sortDescendingToolStripMenuItem.Click += new System.EventHandler(this.SortDescendingToolStripMenuItemClick);
            // 
            // defaultSorttoolStripMenuItem1
            // 
            this.defaultSorttoolStripMenuItem1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.defaultSorttoolStripMenuItem1.Name = "defaultSorttoolStripMenuItem1";
            this.defaultSorttoolStripMenuItem1.Size = new System.Drawing.Size(160, 22);
            this.defaultSorttoolStripMenuItem1.Text = "Sort Default";
            // 
            // clearFiltertoolStripMenuItem1
            // 
            this.clearFiltertoolStripMenuItem1.Image = global::CALRIRIX.CommonControls.Properties.Resources.Inst_Remove_Filter;
            this.clearFiltertoolStripMenuItem1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.clearFiltertoolStripMenuItem1.Name = "clearFiltertoolStripMenuItem1";
            this.clearFiltertoolStripMenuItem1.Size = new System.Drawing.Size(160, 22);
            this.clearFiltertoolStripMenuItem1.Text = "Clear Filter";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.AccessibleDescription = "S";
            this.contextMenuStrip1.InstitutionalMode = true;
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(161, 104);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(160, 22);
            this.toolStripMenuItem1.Text = "Sort Ascending";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.ToolStripMenuItem1Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(160, 22);
            this.toolStripMenuItem2.Text = "Sort Descending";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.ToolStripMenuItem2Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(160, 22);
            this.toolStripMenuItem3.Text = "Sort Default";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.ToolStripMenuItem3Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Image = global::Positions.Properties.Resources.Remove_Filter;
            this.toolStripMenuItem4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(160, 22);
            this.toolStripMenuItem4.Text = "Clear Filter";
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
            this.panelSummarySection.Location = new System.Drawing.Point(0, 305);
            this.panelSummarySection.Name = "panelSummarySection";
            this.panelSummarySection.Size = new System.Drawing.Size(818, 90);
            this.panelSummarySection.TabIndex = 11;            
            //
            // resetLayoutGraphicsButton
            // 
            this.resetLayoutGraphicsButton.AllowKeyboard = true;
            this.resetLayoutGraphicsButton.Depressed = global::Positions.Properties.Resources.Reset_View_Button;
            this.resetLayoutGraphicsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.resetLayoutGraphicsButton.Disabled = null;
            this.resetLayoutGraphicsButton.DrawDropDownArrow = false;
            this.resetLayoutGraphicsButton.DrawFocusRectangle = false;
            this.resetLayoutGraphicsButton.Font = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Bold);
            this.resetLayoutGraphicsButton.Highlit = global::Positions.Properties.Resources.Reset_View_Button;
            this.resetLayoutGraphicsButton.Icon = null;
            this.resetLayoutGraphicsButton.LabelColor = System.Drawing.Color.White;
            this.resetLayoutGraphicsButton.LabelFont = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.resetLayoutGraphicsButton.LabelText = "Reset View";
            this.resetLayoutGraphicsButton.Location = new System.Drawing.Point(5, 30);
            this.resetLayoutGraphicsButton.Name = "resetLayoutGraphicsButton";
            this.resetLayoutGraphicsButton.Normal = global::Positions.Properties.Resources.Reset_View_Button;
            this.resetLayoutGraphicsButton.Size = new System.Drawing.Size(126, 25);
            this.resetLayoutGraphicsButton.TabIndex = 17;
            this.resetLayoutGraphicsButton.Click += new System.EventHandler(this.ResetLayoutGraphicsButtonClick);
            // 
            // checkBoxSummary
            // 
            this.checkBoxSummary.AutoSize = false;
            this.checkBoxSummary.Font = new System.Drawing.Font("Roboto", 8F);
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
            // labelPnL
            // 
            this.labelPnL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPnL.AutoSize = true;
            this.labelPnL.Font = new System.Drawing.Font("Roboto", 8.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPnL.ForeColor = System.Drawing.Color.White;
            this.labelPnL.Location = new System.Drawing.Point(610, 65);
            this.labelPnL.Name = "label2";
            this.labelPnL.Size = new System.Drawing.Size(75, 22);
            this.labelPnL.TabIndex = 7;
            this.labelPnL.Text = "Profit/Loss :";
            // 
            // TotalPL
            // 
            this.TotalPL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.TotalPL.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TotalPL.ForeColor = System.Drawing.Color.White;
            this.TotalPL.Location = new System.Drawing.Point(695, 65);
            this.TotalPL.Name = "TotalPL";
            this.TotalPL.Size = new System.Drawing.Size(104, 22);
            this.TotalPL.TabIndex = 8;
            this.TotalPL.Text = "£1.50";
            this.TotalPL.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelValueOfHoldings
            //
            this.labelValueOfHoldings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelValueOfHoldings.AutoSize = true;
            this.labelValueOfHoldings.Font = new System.Drawing.Font("Roboto", 8.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelValueOfHoldings.ForeColor = System.Drawing.Color.White;            
            this.labelValueOfHoldings.Location = new System.Drawing.Point(565, 35);
            this.labelValueOfHoldings.Name = "labelValueOfHoldings";
            this.labelValueOfHoldings.Size = new System.Drawing.Size(75, 22);
            this.labelValueOfHoldings.TabIndex = 20;
            this.labelValueOfHoldings.Text = "Value of Holdings :";
            // 
            // labelAggregateValueOfHoldings
            // 
            this.labelAggregateValueOfHoldings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAggregateValueOfHoldings.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAggregateValueOfHoldings.ForeColor = System.Drawing.Color.White;
            this.labelAggregateValueOfHoldings.Location = new System.Drawing.Point(695, 35);
            this.labelAggregateValueOfHoldings.Name = "labelAggregateValueOfHoldings";
            this.labelAggregateValueOfHoldings.Size = new System.Drawing.Size(104, 22);
            this.labelAggregateValueOfHoldings.TabIndex = 21;
            this.labelAggregateValueOfHoldings.Text = "labelAggregateValueOfHoldings";
            this.labelAggregateValueOfHoldings.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // soundButton
            // 
            this.soundButton.AllowKeyboard = true;
            this.soundButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.soundButton.Depressed = global::Positions.Properties.Resources.Sound_Icon;
            this.soundButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.soundButton.Disabled = null;
            this.soundButton.DrawDropDownArrow = false;
            this.soundButton.DrawFocusRectangle = false;
            this.soundButton.Highlit = global::Positions.Properties.Resources.Sound_Icon;
            this.soundButton.Icon = null;
            this.soundButton.LabelColor = System.Drawing.Color.Black;
            this.soundButton.LabelFont = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular);
            this.soundButton.LabelText = "";
            this.soundButton.Location = new System.Drawing.Point(16, 62);
            this.soundButton.Name = "soundButton";
            this.soundButton.Normal = global::Positions.Properties.Resources.Sound_Icon;
            this.soundButton.Size = new System.Drawing.Size(18, 18);
            this.soundButton.TabIndex = 9;            
            this.soundButton.Click += new System.EventHandler(this.soundButton_Click);
            // 
            // CollapseAll
            // 
            this.CollapseAll.AllowKeyboard = true;
            this.CollapseAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CollapseAll.Depressed = global::Positions.Properties.Resources.Arrow_Up_Icon;
            this.CollapseAll.DialogResult = System.Windows.Forms.DialogResult.None;
            this.CollapseAll.Disabled = null;
            this.CollapseAll.DrawDropDownArrow = false;
            this.CollapseAll.DrawFocusRectangle = false;
            this.CollapseAll.Highlit = global::Positions.Properties.Resources.Arrow_Up_Icon;
            this.CollapseAll.Icon = null;
            this.CollapseAll.LabelColor = System.Drawing.Color.Black;
            this.CollapseAll.LabelFont = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular);
            this.CollapseAll.LabelText = "";
            this.CollapseAll.Location = new System.Drawing.Point(45, 62);
            this.CollapseAll.Name = "CollapseAll";
            this.CollapseAll.Normal = global::Positions.Properties.Resources.Arrow_Up_Icon;
            this.CollapseAll.Size = new System.Drawing.Size(20, 20);
            this.CollapseAll.TabIndex = 3;            
            this.DisplayCurrencyTT.SetToolTip(this.CollapseAll, "Collapse All");
            this.CollapseAll.Click += new System.EventHandler(this.CollapseAllClick);
            // 
            // ExpandAll
            // 
            this.ExpandAll.AllowKeyboard = true;
            this.ExpandAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ExpandAll.Depressed = global::Positions.Properties.Resources.Arrow_Down_Icon;
            this.ExpandAll.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ExpandAll.Disabled = null;
            this.ExpandAll.DrawDropDownArrow = false;
            this.ExpandAll.DrawFocusRectangle = false;
            this.ExpandAll.Highlit = global::Positions.Properties.Resources.Arrow_Down_Icon;
            this.ExpandAll.Icon = null;
            this.ExpandAll.LabelColor = System.Drawing.Color.Black;
            this.ExpandAll.LabelFont = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular);
            this.ExpandAll.LabelText = "";
            this.ExpandAll.Location = new System.Drawing.Point(75, 62);
            this.ExpandAll.Name = "ExpandAll";
            this.ExpandAll.Normal = global::Positions.Properties.Resources.Arrow_Down_Icon;
            this.ExpandAll.Size = new System.Drawing.Size(20, 20);
            this.ExpandAll.TabIndex = 4;            
            this.DisplayCurrencyTT.SetToolTip(this.ExpandAll, "Expand All");
            this.ExpandAll.Click += new System.EventHandler(this.ExpandAllClick);
            // 
            // DisplayCurrency
            // 
            this.DisplayCurrency.AllowKeyboard = true;
            this.DisplayCurrency.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DisplayCurrency.BackColor = System.Drawing.Color.Transparent;
            this.DisplayCurrency.Depressed = global::Positions.Properties.Resources.displaycurrency;
            this.DisplayCurrency.DialogResult = System.Windows.Forms.DialogResult.None;
            this.DisplayCurrency.Disabled = null;
            this.DisplayCurrency.DrawDropDownArrow = false;
            this.DisplayCurrency.DrawFocusRectangle = false;
            this.DisplayCurrency.Highlit = global::Positions.Properties.Resources.displaycurrency;
            this.DisplayCurrency.Icon = null;
            this.DisplayCurrency.LabelColor = System.Drawing.Color.Black;
            this.DisplayCurrency.LabelFont = new System.Drawing.Font("Roboto", 8.25F, System.Drawing.FontStyle.Regular);
            this.DisplayCurrency.LabelText = "";
            this.DisplayCurrency.Location = new System.Drawing.Point(102, 62);
            this.DisplayCurrency.Margin = new System.Windows.Forms.Padding(0);
            this.DisplayCurrency.Name = "DisplayCurrency";
            this.DisplayCurrency.Normal = global::Positions.Properties.Resources.displaycurrency;
            this.DisplayCurrency.Size = new System.Drawing.Size(18, 18);
            this.DisplayCurrency.TabIndex = 13;            
            this.DisplayCurrency.Click += new System.EventHandler(this.DisplayCurrencyCheckedChanged1);
            // 
            // labelAccount
            // 
            this.labelAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAccount.AutoSize = true;
            this.labelAccount.ForeColor = System.Drawing.Color.White;
            this.labelAccount.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labelAccount.Location = new System.Drawing.Point(1173, 6);
            this.labelAccount.Name = "label1";
            this.labelAccount.Size = new System.Drawing.Size(53, 13);
            this.labelAccount.TabIndex = 1;
            this.labelAccount.Text = "Account :";
            this.labelAccount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.labelAccount.Visible = false;
            // 
            // DealStateImages
            // 
            this.DealStateImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DealStateImages.ImageStream")));
            this.DealStateImages.TransparentColor = System.Drawing.Color.Transparent;
            this.DealStateImages.Images.SetKeyName(0, "2008-01-09 - Market Closed.png");
            this.DealStateImages.Images.SetKeyName(1, "2008-01-09 - Market Call.png");
            this.DealStateImages.Images.SetKeyName(2, "2008-01-09 - Market Open.png");
            this.DealStateImages.Images.SetKeyName(3, "2008-02-27 - Market Closed with Edits.png");
            // 
            // DisplayCurrencyTT
            // 
            this.DisplayCurrencyTT.AutoPopDelay = 5000;
            this.DisplayCurrencyTT.InitialDelay = 500;
            this.DisplayCurrencyTT.ReshowDelay = 100;            
            // 
            // panel4
            // 
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(950, 553);
            this.panel4.TabIndex = 4;
            //
            // panelWithBorderSummaryViewsOuter
            //
            this.panelWithBorderSummaryViewsOuter.BackColor = System.Drawing.Color.Black;
            this.panelWithBorderSummaryViewsOuter.BorderColor = System.Drawing.Color.Gray;
            this.panelWithBorderSummaryViewsOuter.BordersToPaint = ((PanelWithBorder.EBorders)((PanelWithBorder.EBorders.Left | PanelWithBorder.EBorders.Right)));
            this.panelWithBorderSummaryViewsOuter.BorderThickness = ((uint)(1u));
            this.panelWithBorderSummaryViewsOuter.Controls.Add(this.panelWithBorderSummaryViewsInner);
            this.panelWithBorderSummaryViewsOuter.Controls.Add(this.checkBoxSummary);
            this.panelWithBorderSummaryViewsOuter.Controls.Add(this.checkBoxSummaryByMonth);
            this.panelWithBorderSummaryViewsOuter.Controls.Add(this.checkBoxSummaryByAssetClass);
            this.panelWithBorderSummaryViewsOuter.Controls.Add(this.checkBoxSummaryIGUSWorkingOrders);
            this.panelWithBorderSummaryViewsOuter.GradientBackground = false;
            this.panelWithBorderSummaryViewsOuter.Location = new System.Drawing.Point(137, 30);
            this.panelWithBorderSummaryViewsOuter.Margin = new System.Windows.Forms.Padding(0);
            this.panelWithBorderSummaryViewsOuter.Name = "panelWithBorderSummaryViewsOuter";
            this.panelWithBorderSummaryViewsOuter.Size = new System.Drawing.Size(490, 55);
            this.panelWithBorderSummaryViewsOuter.TabIndex = 1;
            //
            // panelWithBorderSummaryViewsInner
            //
            this.panelWithBorderSummaryViewsInner.BackColor = System.Drawing.Color.Black;
            this.panelWithBorderSummaryViewsInner.BorderColor = System.Drawing.Color.Gray;
            this.panelWithBorderSummaryViewsInner.BordersToPaint = ((PanelWithBorder.EBorders)((PanelWithBorder.EBorders.Left | PanelWithBorder.EBorders.Right)));
            this.panelWithBorderSummaryViewsInner.BorderThickness = ((uint)(1u));
            this.panelWithBorderSummaryViewsInner.Controls.Add(this.labelSummaryViews);
            this.panelWithBorderSummaryViewsInner.GradientBackground = false;
            this.panelWithBorderSummaryViewsInner.Location = new System.Drawing.Point(0, 0);
            this.panelWithBorderSummaryViewsInner.Margin = new System.Windows.Forms.Padding(0);
            this.panelWithBorderSummaryViewsInner.Name = "panelWithBorderSummaryViewsInner";
            this.panelWithBorderSummaryViewsInner.Size = new System.Drawing.Size(490, 25);
            this.panelWithBorderSummaryViewsInner.TabIndex = 2;
            //
            // labelSummaryViews
            // 
            this.labelSummaryViews.AutoSize = true;
            this.labelSummaryViews.Font = new System.Drawing.Font("Roboto", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSummaryViews.ForeColor = System.Drawing.Color.White;
            this.labelSummaryViews.Location = new System.Drawing.Point(5, 5);
            this.labelSummaryViews.Name = "labelSummaryViews";
            this.labelSummaryViews.Size = new System.Drawing.Size(116, 16);
            this.labelSummaryViews.TabIndex = 0;
            this.labelSummaryViews.Text = "Summary Views";
            this.labelSummaryViews.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // PositionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(950, 553);            
            this.Controls.Add(this.panel4);
            this.Name = "PositionsForm";
            this.Text = "Positions";            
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

        /// <summary>
        /// Matches PutProfitLoss so it can be passed to Invoke or BeginInvoke with the profit and
        /// currency as arguments.
        /// </summary>
        private delegate void UpdateProfitLoss(decimal baseProfit, Currency cur);

        /// <summary>
        /// Matches the signature of Control.ControlCollection.Add and Remove, so
        /// PanelControlsAction can apply either one to the three split buttons.
        /// </summary>
        private delegate void ControlAction(Control ctrl);

        #region Properties        
        /// <summary>
        /// Set by UpdateCustomSoundPositions from the PositionsCustomSounds option. When null or
        /// empty, the sound timer plays the system beep instead.
        /// </summary>
        public string CustomSoundFile { get; set; }
        #endregion        

        #region Constructors & Destructors
        /// <summary>
        /// Uses the shared UserManager instance. The other constructor takes any IUserManager.
        /// </summary>
        public PositionsFormDex() : this(UserManager.Instance) { }

        /// <summary>
        /// Chooses one of three layouts from the BetInput feature and the account manager's flags,
        /// then registers the config options. The tab layouts keep panel4 as the form's child,
        /// while the third layout puts the two content panels straight onto the form.
        /// </summary>
        public PositionsFormDex(IUserManager userManager)
        {
            this._userManager = userManager;
            // Must run before the branches below, since they configure comboBox1,
            // ButtonSetSliderRefresh, tabControl1 and panel4.
            this.InitializeComponent();
            // For a user account value A this gives .\Config\A\Positions.cfg, relative to the
            // current directory. Template tokens in it are replaced later in OnLoad.
            this._defaultPath = ".\\Config\\" + RemoteConfigService.Instance.GetUserAccount() + "\\Positions.cfg";
            this._windowId = string.Empty;
            this._positionsTitle = Translator.Instance.GetWord("Positions_Title");
            this._portfolioTitle = "Portfolio";
            
            if(this._userManager.HasFeature("BetInput"))
            {                
                this._isBetInput = true;
            }

            // BetInput users who are also IG users get the tab layout plus a third tab holding the
            // account and balance panel. The account combo and refresh button are hidden because
            // the account comes from the identity coordinator.
            if (_isBetInput && _accountManagerUm.IGUser)
            {
                this.comboBox1.Visible = false;
                this.comboBox1.EnableAutoComplete = false;
                this.ButtonSetSliderRefresh.Visible = false;
                this._accountAndBalanceDetailsPanel = new AccountAndBalanceDetailsPanel { Dock = DockStyle.Fill, BackColor = Color.Transparent };
                // Creates the panel's handle now, before it is placed inside a tab page.
                this._accountAndBalanceDetailsPanel.CreateControl();
                this._accountAndBalanceDetailsPanel.Resize += AccountAndBalanceDetailsPanelResize;
                this._accountAndBalanceDetailsPanel.AutoScroll = true;
                // Adds the Positions and Portfolio tabs first, so the account details tab added
                // below comes third.
                this.InitializeTabControl();

                var panel = new Panel {Dock = DockStyle.Fill};
                panel.Controls.Add(_accountAndBalanceDetailsPanel);

                this.tabControl1.Tabs.Add(Translator.Instance.GetWord("PositionsAccountPage_AccountDetails"), panel, false, -1);
            }
            else if(!_accountManagerUm.IGUser && _accountManagerUm.HasCFDSubAccounts && _accountManagerUm.HasPhysicalSubAccounts)
            {
                // Non-IG users with both CFD and physical sub-accounts get the two-tab layout.
                // TabControl1SelectionChanged then retargets the grids when the tab changes.
                this.InitializeTabControl();                
            }
            else
            {
                // Any other user gets no tab control. panel5 and panelPortfolio are both docked to
                // fill the form, and PortfolioVisible shows one at a time.
                this.Controls.Remove(panel4);

                this.Controls.Add(panel5);
                this.Controls.Add(panelPortfolio);
                // The account lookup service exists only in this layout.
                // ComboBox1SelectedValueChanged skips the lookup when it is null.
                _accountService = new AccountDetailsService();
            }

            // Registers the splitter, sound and custom-sound options with their change callbacks.
            this.SetupConfig();
        }
        #endregion

        /// <summary>
        /// Repaints the account and balance panel on every resize.
        /// </summary>
        private void AccountAndBalanceDetailsPanelResize(object sender, EventArgs e)
        {
            ((Control)sender).Refresh();
        }        

        /// <summary>
        /// Detaches this form from each grid and the tab control, unsubscribes the grids' bound
        /// lists from PositionsController, then disposes them. Each field is set to null
        /// afterwards, so a second call from Dispose after OnFormClosing skips every block.
        /// </summary>
        private void DisposeForms()
        {
            if (this.WorkingOrders1 != null)
            {
                this.WorkingOrders1.EditStopLimitEvent -= this.EditStopLimitEvent;
                this.WorkingOrders1.FontSizeUpdate -= this.UpdateFontSizeFromWorkingOrders;
                this.WorkingOrders1.PositionUpdateEvent -= this.WorkingOrders1PositionUpdateEvent;
                this.WorkingOrders1.OnFilterStatsChanged -= this.WorkingOrders1_OnFilterStatsChanged;
                // The as cast yields null if the bound list is not the expected adapted list type.
                PositionsController.Instance.Unsubscribe(this.WorkingOrders1.BoundList as AdaptedPositionList<WorkingOrderRowObject>);
                this.WorkingOrders1.Dispose();
                this.WorkingOrders1 = null;
            }

            if (this.OpenPositions1 != null)
            {
                this.OpenPositions1.ClosePositionEvent -= this.ClosePositionEvent;
                this.OpenPositions1.EditStopLimitEvent -= this.EditStopLimitEvent;
                this.OpenPositions1.DeletePositionEvent -= this.OpenPositions1DeletePositionEvent;
                this.OpenPositions1.FontSizeUpdate -= this.UpdateFontSizeFromOpenPositions;
                this.OpenPositions1.PositionUpdateEvent -= this.OpenPositions1_PositionUpdateEvent;
                this.OpenPositions1.OnFilterStatsChanged -= this.OpenPositions1_OnFilterStatsChanged;
                PositionsController.Instance.Unsubscribe(this.OpenPositions1.BoundList as AdaptedPositionList<OpenPositionRowObject>);
                this.OpenPositions1.Dispose();
                this.OpenPositions1 = null;
            }

            // The portfolio's BalanceChanged and AggregateValueOfHoldingsChanged handlers are not
            // removed here; the control is disposed with them still attached.
            if (portfolio != null)
            {
                portfolio.PositionUpdateEvent -= this.FlashPortfolio;
                portfolio.OnFilterStatsChanged -= this.portfolio_OnFilterStatsChanged;
                PositionsController.Instance.Unsubscribe(this.portfolio.BoundList as AdaptedPositionList<global::Positions.Portfolio.PortfolioRowObject>);
                this.portfolio.Dispose();
                this.portfolio = null;
            }

            if (tabControl1 != null)
            {
                this.tabControl1.SelectionChanged -= this.TabControl1SelectionChanged;
                this.tabControl1.ResetClicked -= this.tabControl1_ResetClicked;
                this.tabControl1.Dispose();
                this.tabControl1 = null;
            }
        }

        #region Event handling        
        /// <summary>
        /// Saves settings, stops timers, releases the grids and the coordinator and account panels,
        /// and tells the launcher the plugin closed. All of it runs only while _isLoaded is true,
        /// so a later close request skips it, including the call to base.OnFormClosing.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            this._isClosing = true;

            if (this._isLoaded)
            {
                // Must come before DisposeForms because it reads OpenPositions1 and WorkingOrders1
                // to write their settings.
                this.SerializeLocalData();
                this.InitFlashTimer(false);

                if(_modelSampleTimer != null)
                {
                    _modelSampleTimer.Stop();
                    _modelSampleTimer.Dispose();
                }

                this.DisposeForms();

                // Same condition as the subscription in OnLoad, so exactly the handlers that were
                // added are removed.
                if (this._isBetInput || this._accountManagerUm.IGUser)
                {
                    if(_identityCoordinator != null)
                    {
                        _identityCoordinator.AccountIdentifierChanged -= this.IdentityCoordinatorOnAccountIdentifierChanged;
                        _identityCoordinator.RefreshStarted -= this.IdentityCoordinatorOnRefreshStarted;
                    }
                }
                
                // The account info panel exists only in the BetInput-plus-IGUser layout created in
                // OnLoad.
                if(this._isBetInput && this._accountManagerUm.IGUser)
                {
                    if(_accountInfoPanel != null)
                    {
                        _accountInfoPanel.IdentifierLookupFailure -= this.AccountInfoPanelOnIdentifierLookupFailure;
                        _accountInfoPanel.Dispose();
                    }                                                                                                        
                }                                

                if (_accountAndBalanceDetailsPanel != null)
                {
                    _accountAndBalanceDetailsPanel.Resize -= AccountAndBalanceDetailsPanelResize;
                    _accountAndBalanceDetailsPanel.Dispose();
                }

                if(_clientInfoPanel != null)
                {
                    _clientInfoPanel.Dispose();
                }

                // When anyone listens to PluginClosed, the close is cancelled here and each
                // listener is called asynchronously through delegate BeginInvoke, with the handler
                // as the async state. The form itself stays open after this call.
                if (PluginClosed != null)
                {
                    e.Cancel = true;

                    foreach (EventHandler handler in PluginClosed.GetInvocationList())
                    {
                        handler.BeginInvoke(this, e, null, handler);
                    }
                }

                // Cleared so a repeated close request does not save or dispose again.
                this._isLoaded = false;

                base.OnFormClosing(e);
            }
        }

        #region Position Window Splitters        
        /// <summary>
        /// Applies the 50/50 split and stores it as the PositionsSplitter option. The launcher is
        /// told only when the stored value differs, which keeps the UpdateSplitter callback from
        /// being triggered for a value already in place.
        /// </summary>
        private void split5050MenuItem_Click(object sender, EventArgs e)
        {
            Apply5050Split();
            if (_pluginConfigOptions.GetOption("PositionsSplitter") != TheTradebookPreferences.SPLITTER_MODE_5050) 
                _pluginConfigOptions.InformLauncherOfConfigChange("PositionsSplitter", TheTradebookPreferences.SPLITTER_MODE_5050);
        }
        #endregion

        /// <summary>
        /// Queues a flash of the Open Positions section whenever that grid reports an update.
        /// </summary>
        private void OpenPositions1_PositionUpdateEvent()
        {
            this.FlashOpenPositions();
        }

        /// <summary>
        /// Stops the flash timer and releases the grids even when disposing is false. Service and
        /// translator references are then dropped. Because DisposeForms nulls each grid, this is
        /// harmless after OnFormClosing has already released them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            this.InitFlashTimer(false);
            DisposeForms();

            _currentAccountDetails = null;            
            _pluginConfigOptions = null;
            _translator = null;
            _identityCoordinator = null;
            _accountService = null;
            _accountManagerUm = null;
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles account changes from the identity coordinator. In the BetInput-plus-IGUser
        /// layout, a null identifier resets to an empty AccountDetails and a loaded one applies its
        /// details, while an identifier still loading is ignored. For other IG users, only loaded
        /// identifiers update the combo text and the DMA label, marshalled to the UI thread.
        /// </summary>
        private void IdentityCoordinatorOnAccountIdentifierChanged(object sender, AccountIdentifierChangedEventArgs e)
        {
            if (_accountManagerUm.IGUser && _isBetInput)
            {
                if (e.Identifier == null)
                {
                    _currentAccountDetails = new AccountDetails();
                    // UpdateAccountDetails marshals to the UI thread itself, so no Invoke is
                    // needed here.
                    UpdateAccountDetails(_currentAccountDetails);
                }
                else if (e.Identifier.IsLoaded)
                {
                    _currentAccountDetails = e.Identifier.Details;
                    UpdateAccountDetails(_currentAccountDetails);
                }
            }
            else if (_accountManagerUm.IGUser)
            {
                if (e.Identifier != null && e.Identifier.IsLoaded)
                {
                    this.Invoke((MethodInvoker)(() => UpdateAccountForIgUser(e.Identifier.Details)));
                }
            }
        }      

        /// <summary>
        /// Shows the account number in the combo box and rechecks whether it has a live DMA order.
        /// </summary>
        private void UpdateAccountForIgUser(IAccountDetails accountDetails)
        {
            comboBox1.Text = accountDetails.Account;
            SetDmaWorkingOrderVisibility(accountDetails);
        }        

        /// <summary>
        /// Clears the balance panel and sends an empty AccountDetails through UpdateAccountDetails,
        /// which cancels filters and points the CFD grids at the empty account.
        /// </summary>
        private void AccountInfoPanelOnIdentifierLookupFailure(object sender, global::CALRIRIX.CommonControls.BetInput.AccountManagement.Panels.PowerOfAttorney.AccountIdentifierLookupFailureEventArgs args)
        {
            this._accountAndBalanceDetailsPanel.ClearAccountDetails();
            UpdateAccountDetails(new AccountDetails());
        }
        #endregion

        #region IL2DotNetLauncherPlugin Members
        public event EventHandler PluginClosed;

        public string DataID
        {
            get { return DATA_ID; }
        }

        public string UniqueID
        {
            get { return _windowId; }
            set { _windowId = value; }
        }

        /// <summary>
        /// Accepts and discards the launcher's parameters.
        /// </summary>
        public PluginParameters PluginParam
        {
            set { }
        }

        public bool RepositionAllowed
        {
            get { return true; }
        }

        public bool RestoreLocationAfterShutdown
        {
            get { return true; }
        }

        public bool RestoreSizeAfterShutdown
        {
            get { return true; }
        }

        /// <summary>
        /// Explicit implementation that returns the form's own Location.
        /// </summary>
        Point IL2DotNetLauncherPlugin.Location
        {
            get { return base.Location; }
        }
        #endregion

        #region IL2PluginConfig
        public IL2LocalConfigRepositoryPluginHandle ConfigurationOptions
        {
            get { return this._pluginConfigOptions; }
        }
        #endregion

        /// <summary>
        /// Applies translated titles, menu text and tooltips. It runs in OnLoad after
        /// DeserializeLocalData, so it overwrites any titles the grids set while loading. The
        /// portfolio title stays the untranslated _portfolioTitle.
        /// </summary>
        private void PerformTranslations()
        {
            // Each chained assignment gives the section header and its splitter menu item the same
            // translated text.
            this.WorkingPositionsSection.Title = this.workingOrdersSplitMenuItem.Text = this._translator.GetWord("Positions_OrdersToOpen");
            this.OpenPositionsSection.Title = this.openPositonsSplitMenuItem.Text = this._translator.GetWord("Positions_OpenPositions");
            this.PortfolioSection.Title = _portfolioTitle;
                        
            this.split5050MenuItem.Text = this._translator.GetWord("Positions_Split5050");
            this.checkBoxSummary.Text = this._translator.GetWord("Positions_SummaryView");
            this.labelPnL.Text = this._translator.GetWord("Positions_ProfitLoss") + " :";            

            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSlider5050, this._translator.GetWord("Positions_TTSplit"));
            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSlider0, this._translator.GetWord("Positions_TTOrdersToOpen"));
            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSlider100, this._translator.GetWord("Positions_TTOpenPositions"));
            this.DisplayCurrencyTT.SetToolTip(this.CollapseAll, this._translator.GetWord("Positions_TTCollapseAll"));
            this.DisplayCurrencyTT.SetToolTip(this.ExpandAll, this._translator.GetWord("Positions_TTExpandAll"));
            this.DisplayCurrencyTT.SetToolTip(this.ButtonSetSliderRefresh, this._translator.GetWord("Positions_TTRefreshPositions"));            
            
            this.Text = this._translator.GetWord("Positions_Name");
            
            // The DMA label text comes from project resources rather than the translator.
            this.dmaWorkingOrder.Text = global::Positions.Properties.Resources.PositionsForm_PerformTranslations_DMA_working_orders;
        }

        /// <summary>
        /// Keeps the two grids' row font sizes in step: a change in Open Positions is applied to
        /// Working Orders, and the handler below does the reverse.
        /// </summary>
        private void UpdateFontSizeFromOpenPositions(PositionsControlBaseDex.FontRowSizeTypes type)
        {            
            if (this.WorkingOrders1 != null)
            {
                this.WorkingOrders1.SetFontSize(type);
            }
        }

        private void UpdateFontSizeFromWorkingOrders(PositionsControlBaseDex.FontRowSizeTypes type)
        {            
            if (this.OpenPositions1 != null)
            {
                this.OpenPositions1.SetFontSize(type);
            }
        }

        private void InitForm()
        {
        }

        /**
         * This is called by the open positions control when the profit changes.
         */
        private void UpdateBalance(object sender, EventArgs args)
        {
            // Ignores events that are not ProfitCalculationEventArgs, including null args. The
            // later null check therefore always passes.
            if(!(args is ProfitCalculationEventArgs e)) return;
                                    
            try
            {
                if (this._isClosing) return;

                // The open positions total is ignored while the portfolio is shown, because
                // UpdatePortfolioBalance owns the labels then.
                if (_isPortfolioView)
                {
                    return;
                }

                if (args != null)
                {
                    if (!e.Valid)
                    {
                        // A result marked invalid shows "-" with an explanatory tooltip instead of
                        // a number.
                        UpdateForInvalidBalance();
                        return;
                    }                    
                }
                
                if (InvokeRequired)
                {
                    // Synchronous Invoke, unlike the BeginInvoke used for the portfolio. An
                    // ObjectDisposedException from a form torn down mid-call is caught and logged
                    // below.
                    this.Invoke(new UpdateProfitLoss(this.PutProfitLoss), e.ProfitLoss, e.Currency);
                }
                else
                {
                    this.PutProfitLoss(e.ProfitLoss, e.Currency);
                }
            }
            catch (ObjectDisposedException ex)
            {
                Logger.LogError("ObjectDisposedException Error in " + System.Reflection.MethodBase.GetCurrentMethod().Name + " method. The Error is "+ex);
            }

        }

        /// <summary>
        /// Portfolio counterpart of UpdateBalance. It acts only while _isPortfolioView is true and
        /// posts the update asynchronously when called off the UI thread.
        /// </summary>
        private void UpdatePortfolioBalance(object sender, ProfitCalculationEventArgs args)
        {
            try
            {
                if (this._isClosing) return;

                if (!_isPortfolioView)
                {
                    return;
                }

                if (args != null)
                {
                    if (!args.Valid)
                    {
                        UpdateForInvalidBalance();
                        return;
                    }
                }
                
                if (InvokeRequired)
                {
                    this.BeginInvoke(new UpdateProfitLoss(this.PutProfitLoss), args.ProfitLoss, args.Currency);
                }
                else
                {
                    this.PutProfitLoss(args.ProfitLoss, args.Currency);
                }
            }
            catch (ObjectDisposedException ex)
            {
                Logger.LogError("ObjectDisposedException Error in " + System.Reflection.MethodBase.GetCurrentMethod().Name + " method. The Error is "+ex);
            }
        }

        /// <summary>
        /// Always goes through Invoke. On the UI thread, Control.Invoke runs the delegate directly.
        /// </summary>
        private void UpdateForInvalidBalance()
        {
            this.Invoke((MethodInvoker)(() =>
            {                
                this._plTt.SetToolTip(this.TotalPL, "Unable To Calculate As Some Positions Do Not Contain Closing Prices");
                this.TotalPL.Text = "-";                
            }));
        }

        /// <summary>
        /// Formats the total with the currency's prefix and postfix around "#,0.00". For example,
        /// with prefix "£" and an empty postfix, 1234.5 becomes "£1,234.50". The currency tooltip
        /// is refreshed only when the currency's display name changes, or when no currency is
        /// given.
        /// </summary>
        private void PutProfitLoss(decimal baseProfit, Currency cr)
        {            
            // Clears the invalid-balance tooltip left by UpdateForInvalidBalance, since a real
            // figure is about to be shown.
            this._plTt.RemoveAll();

            var format = "#,0.00";
            if (cr != null)
            {
                format = cr.Prefix + format + cr.Postfix;

                if (this._strOutputCurrency == null || this._strOutputCurrency != cr.DisplayName)
                {
                    this._strOutputCurrency = cr.DisplayName;
                    this.UpdateDisplayCurrencyToolTip();
                }
            }
            else
            {
                // With no currency, the plain "#,0.00" format is used and the tooltip names the
                // currency as "Unknown".
                this._strOutputCurrency = "Unknown";
                this.UpdateDisplayCurrencyToolTip();
            }

            this.TotalPL.Text = baseProfit.ToString(format);
        }

        /// <summary>
        /// Tooltip used only for the "-" shown when the total cannot be calculated.
        /// </summary>
        private readonly ToolTip _plTt = new ToolTip();
        
        /// <summary>
        /// Shows the portfolio's aggregate holdings value. When raised off the UI thread it reposts
        /// itself with BeginInvoke and returns. The label is visible only in portfolio view, an
        /// invalid result shows "-", and a valid result with no currency leaves the previous text
        /// in place.
        /// </summary>
        private void PortfolioOnAggregateValueOfHoldingsChanged(object sender, ProfitCalculationEventArgs args)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<ProfitCalculationEventArgs>(this.PortfolioOnAggregateValueOfHoldingsChanged), sender, args);
            }
            else
            {
                try
                {
                    this.labelAggregateValueOfHoldings.Visible = this._isPortfolioView;

                    if (!args.Valid)
                    {
                        this.labelAggregateValueOfHoldings.Text = "-";
                    }
                    else
                    {

                        var cr = args.Currency;
                        if (cr == null) return;

                        // Null prefix or postfix count as empty, so a currency with only a prefix
                        // "€" gives "€#,0.00".
                        var format = (cr.Prefix ?? string.Empty) + "#,0.00" + (cr.Postfix ?? string.Empty);
                        this.labelAggregateValueOfHoldings.Text = args.ProfitLoss.ToString(format);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError("Failed to update aggregate value of holdings", ex);
                }
            }
        }
        
        /// <summary>
        /// Collapses and expands all three grids together, whichever one is currently on screen.
        /// </summary>
        private void CollapseAllClick(object sender, EventArgs e)
        {
            OpenPositions1.CollapseAll();
            WorkingOrders1.CollapseAll();
            portfolio.CollapseAll();
        }

        private void ExpandAllClick(object sender, EventArgs e)
        {
            OpenPositions1.ExpandAll();
            WorkingOrders1.ExpandAll();
            portfolio.ExpandAll();
        }

        /// <summary>
        /// In Default display mode the tooltip offers conversion and names the last output
        /// currency, e.g. the Positions_TTConvert1 text followed by " (GBP)". In any other mode it
        /// shows the Positions_TTConvert2 text. It returns early once Dispose has cleared the
        /// translator.
        /// </summary>
        private void UpdateDisplayCurrencyToolTip()
        {
            try
            {
                if (this._translator == null) return;

                if (OpenPositions1.GetDisplayCurrency() == DisplayCurrencyModes.Default)
                {
                    var tip = this._translator.GetWord("Positions_TTConvert1");
                    if (this._strOutputCurrency != null)
                    {
                        tip += string.Format(" ({0})", this._strOutputCurrency);
                    }

                    this.DisplayCurrencyTT.SetToolTip(this.DisplayCurrency, tip);
                }
                else
                {
                    this.DisplayCurrencyTT.SetToolTip(this.DisplayCurrency, this._translator.GetWord("Positions_TTConvert2"));
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to update display currency tooltip", ex);
            }
        }

        /// <summary>
        /// Toggles Open Positions between BaseCurrency and Default; any mode other than
        /// BaseCurrency switches to BaseCurrency. It then recalculates deposit and P&amp;L figures
        /// so the totals and tooltip match the new mode.
        /// </summary>
        private void DisplayCurrencyCheckedChanged1(object sender, EventArgs e)
        {
            if (OpenPositions1.GetDisplayCurrency() == DisplayCurrencyModes.BaseCurrency)
            {
                OpenPositions1.SetDisplayCurrency(DisplayCurrencyModes.Default);
            }
            else
            {
                OpenPositions1.SetDisplayCurrency(DisplayCurrencyModes.BaseCurrency);
            }

            OpenPositions1.RefreshDepositAndPnL();
            
            UpdateDisplayCurrencyToolTip();
        }

        #region Positions Window Splitter
        /// <summary>
        /// Splits the working orders and open positions panes evenly and lets both resize with the
        /// window.
        /// </summary>
        private void Apply5050Split()
        {
            try
            {
                // With the designer height of 268 and splitter width 5, this gives (268-5)/2 =
                // 131.
                int splitDistance = (this.Splitter.Height - this.Splitter.SplitterWidth) / 2;
                bool distanceIsValid = CheckSplitterDistance(Splitter, splitDistance);

                if (distanceIsValid)
                {
                    Splitter.SplitterDistance = splitDistance;
                }

                // Set even when the distance was rejected, so a window too small for the split
                // still loses any fixed-panel mode.
                Splitter.FixedPanel = FixedPanel.None;
            }
            catch (Exception ex)
            {
                Logger.LogError("The size of the position window is too small to accommodate the splitter, in 50/50 mode.", ex);
            }
        }

        /// <summary>
        /// Gives the whole window to the working orders pane, leaving open positions at its minimum
        /// size.
        /// </summary>
        private void ApplyWorkingOrdersSplit()
        {
            try
            {
                // With height 268, the default minimum pane size of 25 and width 5, this gives
                // 238, which places the splitter just above the smallest allowed bottom pane.
                int splitDistance = this.Splitter.Height - this.Splitter.Panel2MinSize - Splitter.SplitterWidth;
                bool distanceIsValid = CheckSplitterDistance(Splitter, splitDistance);

                if (distanceIsValid)
                {
                    Splitter.SplitterDistance = splitDistance;
                }

                // Fixing Panel2 keeps the collapsed open positions pane at its size while the
                // window is resized.
                Splitter.FixedPanel = FixedPanel.Panel2;
            }
            catch (Exception ex)
            {
                Logger.LogError("The size of the position window is too small to accommodate the splitter, in open orders mode.", ex);
            }
        }

        /// <summary>
        /// Shrinks the working orders pane to its minimum and fixes it, so open positions takes any
        /// extra height.
        /// </summary>
        private void ApplyOpenPositionsSplit()
        {
            try
            {
                int splitDistance = this.Splitter.Panel1MinSize;
                bool distanceIsValid = CheckSplitterDistance(Splitter, splitDistance);

                if (distanceIsValid)
                {
                    Splitter.SplitterDistance = splitDistance;

                }

                Splitter.FixedPanel = FixedPanel.Panel1;
            }
            catch (Exception ex)
            {
                Logger.LogError("The size of the position window is too small to accommodate the splitter, in open positions mode.", ex);
            }
        }

        /// <summary>
        /// Accepts a horizontal distance only when it is positive and leaves both panes at least
        /// their minimum size. With height 268 and default minimums of 25, values from 25 to 243
        /// pass. The bounds are read from the form's Splitter, which InitializeComponent makes
        /// horizontal, so the first branch is the one normally taken.
        /// </summary>
        private bool CheckSplitterDistance(SplitContainer splitContainer, int distance)
        {
            if (splitContainer.Orientation == Orientation.Horizontal)
            {
                // This ensures the splitter isn't trying to set the splitter to a value that doesn't fit in the window.
                return distance > 0 && distance >= this.Splitter.Panel1MinSize && distance <= this.Splitter.Height - this.Splitter.Panel2MinSize;
            }
            else if (splitContainer.Orientation == Orientation.Vertical)
            {
                // This ensures the splitter isn't trying to set the splitter to a value that doesn't fit in the window.
                return distance > 0 && distance > this.Splitter.Panel1MinSize && distance < this.Splitter.Width - this.Splitter.Panel2MinSize;
            }
            else
                return false;
        }
        #endregion

        /// <summary>
        /// Applies the orders-to-open split and stores it as the PositionsSplitter option, telling
        /// the launcher only when the stored value changes.
        /// </summary>
        private void WorkingOrdersSplitMenuItemClick(object sender, EventArgs e)
        {
            ApplyWorkingOrdersSplit();
            if (_pluginConfigOptions.GetOption("PositionsSplitter") != TheTradebookPreferences.SPLITTER_MODE_ORDERS_TO_OPEN) 
                _pluginConfigOptions.InformLauncherOfConfigChange("PositionsSplitter", TheTradebookPreferences.SPLITTER_MODE_ORDERS_TO_OPEN);
        }

        private void OpenPositonsSplitMenuItemClick(object sender, EventArgs e)
        {
            ApplyOpenPositionsSplit();
            if (_pluginConfigOptions.GetOption("PositionsSplitter") != TheTradebookPreferences.SPLITTER_MODE_OPEN_POS) 
                _pluginConfigOptions.InformLauncherOfConfigChange("PositionsSplitter", TheTradebookPreferences.SPLITTER_MODE_OPEN_POS);
        }

        /// <summary>
        /// Re-evaluates the DMA label first, even when the refresh is then refused. For IG users
        /// without BetInput, a refresh needs a valid combo selection and a successful last account
        /// lookup. The reset itself is queued on PositionsController with the reason "User
        /// Initiated".
        /// </summary>
        private void RefreshPositionsMenuItemClick(object sender, EventArgs e)
        {
            SetDmaWorkingOrderVisibility(_currentAccountDetails);

            if (this._accountManagerUm.IGUser && !this._accountManagerUm.BetInputUser && !comboBox1.IsValid)
                return;

            if (this._accountManagerUm.IGUser && !this._accountManagerUm.BetInputUser && !this._canRefresh)
                return;

            PositionsController.DispatchCommand(ResetPosController, "User Initiated");
        }

        /// <summary>
        /// When the combo becomes valid, replays the selection change with null arguments so the
        /// account lookup runs for the now valid entry.
        /// </summary>
        private void ComboBox1OnValidationChanged(IValidatable validatable, bool isValid)
        {
            if (isValid)
            {
                ComboBox1SelectedValueChanged(null, null);
            }
        }

        /// <summary>
        /// Collects every CFD account number: sub-accounts, then the master account, then the
        /// accounts in each non-physical profile. The dictionary keys act as a set, so a number
        /// seen in several places appears once.
        /// </summary>
        private IEnumerable<string> GetAllCFDAccounts()
        {
            Dictionary<string, string> accounts = new Dictionary<string, string>();

            foreach (var subAccount in _accountManagerUm.CFDSubAccounts)
            {
                accounts.Add(subAccount.Account, string.Empty);
            }

            // The master account is included here whether or not it is physical, unlike
            // GetAllSharesAccounts.
            if (!accounts.ContainsKey(_accountManagerUm.MasterAccount.Account))
            {
                accounts.Add(_accountManagerUm.MasterAccount.Account, string.Empty);
            }

            var profiles = ProfileManager.Instance.Profiles;

            foreach (var profile in profiles)
            {
                if (profile.IsPhysicalProfile)
                {
                    continue;
                }

                foreach (var profileAccount in profile.map)
                {
                    if (!accounts.ContainsKey(profileAccount.Key.Account))
                    {
                        accounts.Add(profileAccount.Key.Account, string.Empty);
                    }
                }
            }

            return accounts.Keys;
        }

        /// <summary>
        /// Physical counterpart of GetAllCFDAccounts. The master account joins only when it is
        /// itself physical, and only physical profiles contribute accounts.
        /// </summary>
        private IEnumerable<string> GetAllSharesAccounts()
        {
            Dictionary<string, string> accounts = new Dictionary<string, string>();

            foreach (var subAccount in _accountManagerUm.PhysicalSubAccounts)
            {
                accounts.Add(subAccount.Account, string.Empty);
            }
            
            if(!accounts.ContainsKey(_accountManagerUm.MasterAccount.Account) && _accountManagerUm.MasterAccount.IsPhysicalAccount)
            {
                accounts.Add(_accountManagerUm.MasterAccount.Account, string.Empty);
            }

            var profiles = ProfileManager.Instance.Profiles;

            foreach (var profile in profiles)
            {
                if (!profile.IsPhysicalProfile)
                {
                    continue;
                }

                foreach (var profileAccount in profile.map)
                {
                    if (!accounts.ContainsKey(profileAccount.Key.Account))
                    {
                        accounts.Add(profileAccount.Key.Account, string.Empty);
                    }
                }
            }

            return accounts.Keys;
        }

        /// <summary>
        /// Wraps the account numbers in one throwaway ProfileDefinition, each set with 0 as the
        /// second argument, so a grid can be pointed at many accounts through a single allocation
        /// identifier. An empty sequence gives a profile with no accounts.
        /// </summary>
        private IAllocationIdentifier CreateProfileWithAccounts(IEnumerable<string> accounts)
        {
            ProfileDefinition profileDefinition = new ProfileDefinition("Bogus");

            foreach (string account in accounts)
            {
                AccountDefinition definition = new AccountDefinition(account);
                profileDefinition.SetAccount(definition, 0);
            }

            return profileDefinition;
        }

        /// <summary>
        /// Initial account selection for users who see all their accounts at once. IG users and
        /// single-account mode return early, because their account comes from the combo box or the
        /// identity coordinator.
        /// </summary>
        private void SelectAllAccounts()
        {                                                                       
            if (_accountManagerUm.IGUser)
                return;

            if (_isSingleAccountModeFeature)
                return;

            // Physical-only users get the portfolio layout. Everyone else gets the CFD grids,
            // including users with no sub-accounts of either kind.
            if (_accountManagerUm.HasPhysicalSubAccounts && !_accountManagerUm.HasCFDSubAccounts)
            {
                // panel3 must move into the portfolio header before TogglePanels strips the split
                // buttons from it.
                this.panelPortfolioSection.Controls.Add(this.panel3);
                this.TogglePanels(true);
                this.GetPhysicalPositions(GetAllSharesAccounts());
            }
            else
            {
                this.TogglePanels(false);
                this.GetCFDPositions(GetAllCFDAccounts());
            }                                              
        }

        /// <summary>
        /// Points only the portfolio at the accounts and clears the CFD grids' identifiers, so the
        /// grids never show the same accounts twice.
        /// </summary>
        private void GetPhysicalPositions(IEnumerable<string> account)
        {            
            IAllocationIdentifier profileDefinition = CreateProfileWithAccounts(account);

            this.portfolio.SetAllocationIdentifier(profileDefinition);
            this.WorkingOrders1.SetAllocationIdentifier(null);
            this.OpenPositions1.SetAllocationIdentifier(null);
        }

        /// <summary>
        /// Mirror of GetPhysicalPositions: the CFD grids get the accounts and the portfolio is
        /// cleared.
        /// </summary>
        private void GetCFDPositions(IEnumerable<string> account)
        {            
            IAllocationIdentifier profileDefinition = CreateProfileWithAccounts(account);

            WorkingOrders1.SetAllocationIdentifier(profileDefinition);
            OpenPositions1.SetAllocationIdentifier(profileDefinition);
            portfolio.SetAllocationIdentifier(null);
        }
               
        /// <summary>
        /// Ignores changes before OnLoad finishes. Every change clears all filters; a null
        /// selection stops there. The account lookup then runs only for IG or single-account users,
        /// and only in the layout that created _accountService. Its result arrives on
        /// OnAccountLookupComplete.
        /// </summary>
        private void ComboBox1SelectedValueChanged(object sender, EventArgs e)
        {
            if (!_isLoaded) return;

            OpenPositions1.CancelFilters();
            WorkingOrders1.CancelFilters();
            if (portfolio != null) portfolio.CancelFilters();
            
            var profileDefinition = this.comboBox1.SelectedAllocator;
            if (profileDefinition == null) return;

            if(_accountManagerUm.IGUser || this._isSingleAccountModeFeature)
            {
                if (_accountService != null)
                {
                    if (comboBox1.SelectedAllocator != null)
                    {
                        _accountService.BeginAccountLookup(comboBox1.SelectedAllocator.Account, OnAccountLookupComplete, null);
                    }
                }
            }
        }

        /// <summary>
        /// Ascending and descending both only record the clicked column of the visible grid,
        /// portfolio or open positions.
        /// </summary>
        private void SortDescendingToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetColumnToBeSortedName(this._isPortfolioView ? this.portfolio.ColumnToBeSorted : this.OpenPositions1.ColumnToBeSorted);
        }

        private void SortAscendingToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetColumnToBeSortedName(this._isPortfolioView ? this.portfolio.ColumnToBeSorted : this.OpenPositions1.ColumnToBeSorted);
        }

        /// <summary>
        /// Maps the grid's "Market" column to the "DisplayName" field; every other name is kept
        /// unchanged.
        /// </summary>
        private void SetColumnToBeSortedName(string columnName)
        {
            this._columnToBeSorted = string.CompareOrdinal("Market", columnName) == 0 ? "DisplayName" : columnName;
        }


        private void WorkingOrders1PositionUpdateEvent()
        {
            this.FlashWorkingOrders();
        }

        /**
         * This function attaches to the positions controls position update events so we can make
         * the windows flash when new positions arrive.
         */
        private void FlashWorkingOrders()
        {
            // Each update adds 10 to the budget, capped at 100, so a burst of many updates flashes
            // no longer than ten would.
            this._flashWorkingOrdersCount += MAX_FLASH;

            if (this._flashWorkingOrdersCount > 100) this._flashWorkingOrdersCount = 100;
        }

        private void FlashOpenPositions()
        {
            this._flashOpenPositionsCount += MAX_FLASH;

            if (this._flashOpenPositionsCount > 100) this._flashOpenPositionsCount = 100;
        }

        private void FlashPortfolio()
        {
            this._flashPortfolioCount += MAX_FLASH;

            if (this._flashPortfolioCount > 100) this._flashPortfolioCount = 100;
        }
        
        /// <summary>
        /// Spends one tick of a budget. Above MAX_FLASH it removes 10 and returns 2, meaning
        /// toggle. From 10 down to 1 it removes 1 and returns 1, meaning stay highlighted. At 0 it
        /// returns 0, meaning restore. A budget of 20 therefore toggles once, holds for 10 ticks,
        /// and is restored on the eleventh tick. The while loop never repeats, because its body
        /// returns on the first pass.
        /// </summary>
        private int UpdateFlash(ref int iFlashObject)
        {
            if (iFlashObject > 0)
            {
                while (iFlashObject > MAX_FLASH)
                {
                    iFlashObject -= MAX_FLASH;
                    return 2; // count as two
                }

                iFlashObject -= 1;
                return 1; // count as one
            }
            else
                return 0; // don't count
        }

        /**
         * This function sets a timer to perform the flashing of the flashing status windows.
         */
        private void InitFlashTimer(bool init)
        {
            // Creates a one-second Windows Forms timer, whose Tick runs on the UI thread. Passing
            // false unhooks and disposes any existing timer, so it is safe to call when none was
            // started.
            if (init)
            {
                this._flashTimer = new Timer();
                this._flashTimer.Tick += this.OnFlashTimer;
                this._flashTimer.Interval = 1000; // every second
                this._flashTimer.Start();
            }
            else
            {
                if (this._flashTimer != null)
                {
                    this._flashTimer.Tick -= this.OnFlashTimer;
                    this._flashTimer.Dispose();
                    this._flashTimer = null;
                }
            }
        }

        /**
         * This updates the position controller status viz, the title
         */
        private void UpdateControllerStats(object data)
        {
            // Puts PositionsController's current status in the window title, e.g. "Positions - "
            // followed by the status text.
            var controller = PositionsController.Instance;
            var status = controller.Status;

            // Update the title
            this.UpdateTitle("Positions - " + status.ToString());
        }

        /// <summary>
        /// Posts itself to the UI thread when needed, so the title can be set from any thread.
        /// </summary>
        private void UpdateTitle(string title)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new Action<string>(this.UpdateTitle), title);
            }
            else
            {
                this.Text = title;
            }
        }

        /// <summary>
        /// Runs once per timer tick and applies each counter's UpdateFlash result to its section
        /// header. The result 2 toggles the section, 1 makes sure it is highlighted, and 0 restores
        /// it if it is highlighted.
        /// </summary>
        private void FlashUpdate()
        {
            var iFlash = this.UpdateFlash(ref this._flashWorkingOrdersCount);
            if (iFlash > 1)
            {
                // FlashSection returns true and RestoreSection returns false, so the return value
                // directly records the new state.
                this._isFlashStateWk = !this._isFlashStateWk ? this.FlashSection(this.WorkingPositionsSection) : this.RestoreSection(this.WorkingPositionsSection);
            }
            else if (iFlash > 0)
            {
                if (!this._isFlashStateWk)
                {
                    this._isFlashStateWk = this.FlashSection(this.WorkingPositionsSection);
                }
            }
            else
            {
                if (this._isFlashStateWk)
                {
                    this._isFlashStateWk = this.RestoreSection(this.WorkingPositionsSection);
                }
            }

            iFlash = this.UpdateFlash(ref this._flashOpenPositionsCount);
            if (iFlash > 1)
            {
                this._isFlashStateOp = !this._isFlashStateOp ? this.FlashSection(this.OpenPositionsSection) : this.RestoreSection(this.OpenPositionsSection);
            }
            else if (iFlash > 0)
            {
                if (!this._isFlashStateOp)
                {
                    this._isFlashStateOp = this.FlashSection(this.OpenPositionsSection);
                }
            }
            else
            {
                if (this._isFlashStateOp)
                {
                    this._isFlashStateOp = this.RestoreSection(this.OpenPositionsSection);
                }
            }
        }

        /**
         * This is called when the flash timer has ticked.
         */
        private void OnFlashTimer(object o, EventArgs e)
        {
            // The Windows Forms timer already ticks on the UI thread, so normally FlashUpdate runs
            // directly.
            if (InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(this.FlashUpdate));
            }
            else
            {
                this.FlashUpdate();
            }
        }
        /**
         *  This function flashes the specified section control.
         */
        private bool FlashSection(SectionControl section)
        {
            // Swaps the header to highlight colours with black text. Invalidate makes the change
            // visible on the next paint.
            section.ColourOfBottomHalf = Color.FromArgb(224, 128, 64);
            section.ColourOfTopHalfBottomGradient = Color.FromArgb(224, 128, 64);
            section.ColourOfTopHalfTopGradient = Color.FromArgb(112, 64, 32);
            section.ForeColor = Color.Black;
            section.TitleColour = Color.Black;
            section.Invalidate();
            return true;
        }

        /**
         * This function normalises the specified section control.
         */
        private bool RestoreSection(SectionControl section)
        {
            // Restores the same greys and white text that InitializeComponent gives the section
            // headers.
            section.ColourOfBottomHalf = Color.FromArgb(34, 34, 34);
            section.ColourOfTopHalfBottomGradient = Color.FromArgb(78, 78, 78);
            section.ColourOfTopHalfTopGradient = Color.FromArgb(34, 34, 34);
            section.ForeColor = Color.White;
            section.TitleColour = Color.White;            
            section.Invalidate();
            return false;
        }

        /// <summary>
        /// Builds the two-tab layout used by the first two constructor branches. It hides the
        /// control's picture and context menu, adds the positions and portfolio panels as tabs,
        /// shows the reset button and places the tab control in panel4.
        /// </summary>
        private void InitializeTabControl()
        {
            if (this.tabControl1 != null)
            {
                tabControl1.HidePicture();
                tabControl1.EnableContextMenu = false;

                // The tab names are the two titles, which TabControl1SelectionChanged and
                // TogglePositionsTabs later compare against.
                this.tabControl1.Tabs.Add(this._positionsTitle, this.panel5, true, -1);
                this.tabControl1.Tabs.Add(this._portfolioTitle, this.panelPortfolio, false, -1);

                this.tabControl1.SelectionChanged += this.TabControl1SelectionChanged;
                this.tabControl1.ShowResetButton = true;
                
                this.tabControl1.ResetClicked += tabControl1_ResetClicked;
                this.panel4.Controls.Add(tabControl1);
            }
        }

        /// <summary>
        /// Completion callback of BeginAccountLookup, which may run off the UI thread. A missing
        /// account clears _canRefresh and is only logged. Any other exception from EndAccountLookup
        /// is not caught here.
        /// </summary>
        private void OnAccountLookupComplete(IAsyncResult ar)
        {            
            try
            {
                IAccountDetails accountDetails = _accountService.EndAccountLookup(ar);
                this._canRefresh = true;
                AccountFound(accountDetails);
            }
            catch (IdentifierNotFoundException ex)
            {
                this._canRefresh = false;
                AccountNotFound(ex.Identifier);
            }
        }

        /// <summary>
        /// Logs the account, prefixed with the form's Tag when set, and applies it on the UI
        /// thread.
        /// </summary>
        private void AccountFound(IAccountDetails accountDetails)
        {
            Logger.LogInfo(this.Tag?.ToString() + "Got account details for " + accountDetails.Account);

            if (InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)(() => ProcessResultsForAccountSiteType(accountDetails)));
            }
            else
            {
                ProcessResultsForAccountSiteType(accountDetails);
            }
        }

        private void AccountNotFound(string account)
        {
            Logger.LogError(this.Tag?.ToString() + "Could not obtain details for account: " + account + ", unable to request Instrument distance rules!");
        }

        /// <summary>
        /// Points the grids at the single looked-up account. A physical account switches to the
        /// portfolio layout and a CFD account to the positions layout.
        /// </summary>
        private void ProcessResultsForAccountSiteType(IAccountDetails accountDetails)
        {
            List<string> account = new List<string> { accountDetails.Account };

            if (accountDetails.IsPhysicalAccount)
            {
                this.panelPortfolioSection.Controls.Add(this.panel3);
                this.TogglePanels(true);
                this.GetPhysicalPositions(account);
            }
            else
            {
                this.TogglePanels(false);
                this.GetCFDPositions(account);
            }            
        }

        /// <summary>
        /// Appends an element named strNode with a Value attribute to the document root, e.g.
        /// &lt;ScreenLeft Value="120" /&gt;.
        /// </summary>
        private void AddNodeWithValue(XmlDocument doc, string strNode, string strValue)
        {
            XmlElement root = doc.DocumentElement;
            XmlAttribute attr1 = doc.CreateAttribute("Value");
            attr1.Value = strValue;

            XmlElement staffZero = doc.CreateElement(strNode);
            staffZero.Attributes.Append(attr1);
            root.AppendChild(staffZero);
        }

        /// <summary>
        /// Appends an empty element to the root and returns it, so a grid can write its own
        /// settings beneath it.
        /// </summary>
        private XmlNode AddParentNode(XmlDocument doc, string strNode)
        {
            XmlElement root = doc.DocumentElement;
            XmlElement staffZero = doc.CreateElement(strNode);            
            root.AppendChild(staffZero);
            return staffZero;
        }

        /// <summary>
        /// Saves the window's settings as gzipped XML: a Doc root holding ShowConsideration,
        /// DisplayCurrency and the four screen bounds as Value attributes, followed by
        /// WorkingPositions and OpenPositions elements filled by the grids' Serialise methods. Any
        /// failure, such as a missing Config directory, is logged at INFO level and the previous
        /// file may already have been truncated.
        /// </summary>
        private void SerializeLocalData()
        {
            try
            {

                XmlDocument doc = new XmlDocument();

                XmlDeclaration xmlDeclaration = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement root = doc.CreateElement("Doc");
                doc.InsertBefore(xmlDeclaration, doc.DocumentElement);
                doc.AppendChild(root);

                //Create a node first and append it to the root.
                this.AddNodeWithValue(doc, "ShowConsideration", this.OpenPositions1.ShowingConsideration.ToString());
                this.AddNodeWithValue(doc, "DisplayCurrency", this.OpenPositions1.GetDisplayCurrency().ToString());

                this.AddNodeWithValue(doc, "ScreenLeft", this.Left.ToString());
                this.AddNodeWithValue(doc, "ScreenTop", this.Top.ToString());
                this.AddNodeWithValue(doc, "ScreenWidth", this.Width.ToString());
                this.AddNodeWithValue(doc, "ScreenHeight", this.Height.ToString());

                var parent = AddParentNode(doc, "WorkingPositions");
                this.WorkingOrders1.Serialise(doc, parent);

                parent = AddParentNode(doc, "OpenPositions");
                this.OpenPositions1.Serialise(doc, parent);

                // FileMode.Create overwrites any earlier file. Disposing the GZipStream also
                // closes the FileStream it wraps.
                using (GZipStream outputStream = new GZipStream(new FileStream(this.GetFilePath(), FileMode.Create), CompressionMode.Compress))
                {
                    
                    using (XmlTextWriter tw = new XmlTextWriter(outputStream, null))
                    {
                        tw.Formatting = Formatting.Indented;
                        doc.WriteTo(tw);
                        tw.Flush(); 
                    }
                }
                // Called only after the file has been written without an exception.
                RemoteConfigService.Instance.SetPositionsConfig();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.INFO, "Error Writing Positions Config", ex);
            }
        }

        private string GetFilePath()
        {
            return _defaultPath;
        }

        /// <summary>
        /// Returns null for an element with no attributes. An element that has attributes but no
        /// Value attribute makes the indexer return null, and reading Value then throws.
        /// </summary>
        private string ReadValueAttribute(XmlNode node)
        {
            if (node.Attributes.Count > 0)
            {
                return node.Attributes["Value"].Value;
            }
            else
                return null;
        }

        /// <summary>
        /// Restores the settings written by SerializeLocalData. A missing or empty file leaves the
        /// defaults, and an unreadable file is logged and ignored. Each recognised element is then
        /// applied in document order, and unknown elements are skipped. An exception while applying
        /// stops at that element, leaving earlier ones applied.
        /// </summary>
        private void DeserializeLocalData()
        {
            XmlDocument configXml = null;

            try
            {
                
                var configFile = new FileInfo(this.GetFilePath());
                
                // An empty file would fail to decompress, so it is skipped instead of loaded.
                if (configFile.Exists && configFile.Length > 0)
                {
                    using (GZipStream inputStream = new GZipStream(new FileStream(configFile.FullName, FileMode.Open), CompressionMode.Decompress))
                    {
                        configXml = new XmlDocument();
                        configXml.Load(inputStream);
                    }
                }
            }
            catch (Exception ex)
            {
                configXml = null;

                Logger.Log(LogLevel.INFO, "Exception in " + MethodBase.GetCurrentMethod().Name + " method. The Error is "+ex);
            }

            if (configXml == null) return;

            try
            {
                // ShowConsideration, DisplayCurrency and the screen bounds are written by
                // SerializeLocalData as bool text, an enum name and integers, which is what the
                // cases below parse.
                foreach (XmlNode node in configXml.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "ShowConsideration":

                            if (bool.TryParse(this.ReadValueAttribute(node), out var bConsideration))
                            {
                                this.OpenPositions1.ShowingConsideration = bConsideration;
                            }
                            break;
                        case "DisplayCurrency":
                            var strValue = this.ReadValueAttribute(node);
                            // Enum.IsDefined with a string is case-sensitive, matching the exact
                            // name that ToString wrote.
                            if (Enum.IsDefined(typeof(DisplayCurrencyModes), strValue))
                            {
                                this.OpenPositions1.SetDisplayCurrency((DisplayCurrencyModes)Enum.Parse(typeof(DisplayCurrencyModes), strValue, false));
                                this.UpdateDisplayCurrencyToolTip();
                            }
                            break;
                        case "ScreenLeft":
                            // Only positive coordinates are restored, and they are clamped to 50
                            // pixels inside the virtual screen width. A saved left of 3000 on a
                            // 1920-wide virtual screen becomes 1870, and a saved 0 or negative
                            // value keeps the default position.
                            if (int.TryParse(this.ReadValueAttribute(node), out var left) && left > 0)
                            {
                                this.Left = Math.Min(left, SystemInformation.VirtualScreen.Width - 50);
                            }
                            break;
                        case "ScreenTop":
                            if (int.TryParse(this.ReadValueAttribute(node), out var top) && top > 0)
                            {
                                this.Top = Math.Min(top, SystemInformation.VirtualScreen.Height - 50);
                            }
                            break;
                        case "ScreenWidth":
                            // Width and height are not clamped; any positive value is applied as
                            // saved.
                            if (int.TryParse(this.ReadValueAttribute(node), out var width) && width > 0)
                            {
                                this.Width = width;
                            }
                            break;
                        case "ScreenHeight":
                            if (int.TryParse(this.ReadValueAttribute(node), out var height) && height > 0)
                            {
                                this.Height = height;
                            }
                            break;
                        // Any value that is not a FixedPanel name is logged, and the loop
                        // continues with the next element.
                        case "PanelLock":
                            try
                            {
                                var fixedPanel = (FixedPanel)Enum.Parse(typeof(FixedPanel), this.ReadValueAttribute(node));
                                Splitter.FixedPanel = fixedPanel;
                            }
                            catch (Exception ex)
                            {
                                Logger.Log(LogLevel.INFO, "Error reading config", ex);
                            }
                            break;

                        // The grids read the sub-elements they wrote under these parents.
                        case "WorkingPositions":
                            this.WorkingOrders1.Deserialize(node);
                            break;
                        case "OpenPositions":
                            this.OpenPositions1.Deserialize(node);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.INFO, "Error reading config", ex);
            }
        }

        /// <summary>
        /// The tab control's reset button clears the current account selection through the identity
        /// coordinator.
        /// </summary>
        private void tabControl1_ResetClicked(object sender, EventArgs e)
        {
            // Waits up to 30000 ms, that is 30 seconds, for the coordination token. The result
            // arrives on OnCoordinationTokenComplete.
            _identityCoordinator.BeginAcquireIdentityCoordinationToken(30000, OnCoordinationTokenComplete, null);
        }

        /// <summary>
        /// With the token held, both the general identifier and the account identifier are set to
        /// null; the using block then disposes the token. If the token could not be acquired, the
        /// exception is swallowed and nothing changes.
        /// </summary>
        private void OnCoordinationTokenComplete(IAsyncResult ar)
        {
            try
            {
                using (IdentityCoordinationToken<AbstractIdentityCoordinator<IBetInputCoordinator>> token = _identityCoordinator.EndAcquireIdentityCoordinationToken(ar))
                {
                    AbstractIdentityCoordinator<IBetInputCoordinator> coordinator = token.Coordinator;
                    ICoordinatationServiceFactory factory = coordinator.Factory;

                    AbstractIdentityCoordinationService<IAbstractIdentifier> identifierService = factory.CreateIdentifierService();
                    AbstractIdentityCoordinationService<IAbstractIdentifier<IAccountDetails>> accountIdentifierService = factory.CreateAccountIdentifierService();

                    identifierService.UpdateIdentifier(null);
                    accountIdentifierService.UpdateIdentifier(null);
                }
            }
            catch (TokenAcquisitionException)
            {

            }
        }

        /// <summary>
        /// On a tab switch, sets the title and puts each grid of the new tab in front of its panel
        /// only when it has data, otherwise behind. For the two-tab layout of non-IG, non-BetInput
        /// users, it also re-targets the grids at all physical or all CFD accounts. Other users
        /// only get the currency button toggled. Tab names are matched against the titles given in
        /// InitializeTabControl, so a third account details tab matches neither.
        /// </summary>
        private void TabControl1SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.NewIndex == 0)
            {
                // BeginInvoke posts the title change so it is applied after the current event
                // finishes.
                this.BeginInvoke((MethodInvoker)(() => this.Text = this._positionsTitle));

                if (this.OpenPositions1.HasData)
                {
                    this.OpenPositions1.Grid.BringToFront();
                }
                else
                {
                    this.OpenPositions1.Grid.SendToBack();
                }

                if (this.WorkingOrders1.HasData)
                {
                    this.WorkingOrders1.Grid.BringToFront();
                }
                else
                {
                    this.WorkingOrders1.Grid.SendToBack();
                }
            }

            if (e.NewIndex == 1)
            {
                this.BeginInvoke((MethodInvoker)(() => this.Text = this._portfolioTitle));

                if (this.portfolio.HasData)
                {
                    this.portfolio.Grid.BringToFront();
                }
                else
                {
                    this.portfolio.Grid.SendToBack();
                }
            }

            if (!_userManager.IGUser && !_isBetInput)
            {
                if (this.tabControl1.Tabs[e.NewIndex].Name == this._portfolioTitle)
                {
                    // panel3 has to be in the portfolio header before TogglePanels removes the
                    // split buttons from it.
                    this.panelPortfolioSection.Controls.Add(this.panel3);
                    this.TogglePanels(true);
                    this.UpdateDisplayCurrencyVisibility(false);
                    this.GetPhysicalPositions(GetAllSharesAccounts());
                }
                else if (this.tabControl1.Tabs[e.NewIndex].Name == this._positionsTitle)
                {
                    this.TogglePanels(false);
                    this.UpdateDisplayCurrencyVisibility(true);
                    this.GetCFDPositions(GetAllCFDAccounts());
                }
            }
            else
            {
                if (this.tabControl1.Tabs[e.NewIndex].Name == _portfolioTitle)
                {
                    this.UpdateDisplayCurrencyVisibility(false);
                }
                else if (this.tabControl1.Tabs[e.NewIndex].Name == _positionsTitle)
                {
                    this.UpdateDisplayCurrencyVisibility(true);
                }
            }
        }

        /// <summary>
        /// Moves the shared header and summary panels between the portfolio and positions
        /// containers. Adding a control to another collection detaches it from its old parent, so
        /// no explicit Remove is needed.
        /// </summary>
        private void TogglePanels(bool isPortfolio)
        {
            UpdateDisplayCurrencyVisibility(!isPortfolio);

            if (isPortfolio)
            {
                // The portfolio has no splitter, so its header drops the three split buttons.
                this.PanelControlsAction(this.panel3.Controls.Remove);                
                this.panelPortfolio.Controls.Add(this.panelSummarySection);
                this.panelPortfolio.Controls.Add(this.panelPortfolioSection);
                this.PortfolioVisible(true);
                this.SetSummaryControlState(true, this.panelPortfolio, false);
                // The refresh button moves to x 3, the slot of the first split button, so no gap
                // is left.
                this.AdjustRefreshForPortfolio(new Point(3, ButtonSetSliderRefresh.Location.Y), _portfolioTitle);
            }
            else
            {
                // ButtonSetSlider5050 stands for all three buttons, since PanelControlsAction
                // always adds or removes them together.
                if (!this.panel3.Controls.Contains(this.ButtonSetSlider5050))
                {
                    this.PanelControlsAction(this.panel3.Controls.Add);
                }

                this.PortfolioVisible(false);
                this.panelAllPositions.Controls.Add(this.panel3);
                this.panelAllPositions.Controls.Add(this.panelSummarySection);
                this.SetSummaryControlState(false, null, true);
                // The refresh button returns to x 97, its designer position beside the split
                // buttons.
                this.AdjustRefreshForPortfolio(new Point(97, ButtonSetSliderRefresh.Location.Y), _positionsTitle);
            }
        }

        private void UpdateDisplayCurrencyVisibility(bool isVisible)
        {
            this.DisplayCurrency.Visible = isVisible;
        }

        /// <summary>
        /// Shows exactly one of the two content panels. In the layout without tabs, both fill the
        /// form.
        /// </summary>
        private void PortfolioVisible(bool isVisible)
        {
            this.panel5.Visible = !isVisible;
            this.panelPortfolio.Visible = isVisible;
        }

        /// <summary>
        /// Applies one add or remove action to the three split buttons, in order.
        /// </summary>
        private void PanelControlsAction(ControlAction action)
        {
            action(this.ButtonSetSlider5050);
            action(this.ButtonSetSlider0);
            action(this.ButtonSetSlider100);            
        }

        /// <summary>
        /// Moves the refresh button and posts the title change, which needs the form's handle to
        /// exist.
        /// </summary>
        private void AdjustRefreshForPortfolio(Point point, string title)
        {
            this.ButtonSetSliderRefresh.Location = point;
            this.BeginInvoke((MethodInvoker)(() => this.Text = title ));            
        }

        private void CollapseExpandSummaryButtons(bool visible)
        {            
            this.CollapseAll.Visible = visible;
            this.ExpandAll.Visible = visible;
        }

        /// <summary>
        /// Hides and disables the By Month summary for users who are not BetInput users.
        /// SetSummaryControlState applies the same rule to its visibility.
        /// </summary>
        private void EnableCheckBoxSummaryByMonth()
        {
            if(!_userManager.IsBetInputUser)
            {
                this.checkBoxSummaryByMonth.Visible = false;
                this.checkBoxSummaryByMonth.Enabled = false;
            }
        }

        #region SOUND       
        /// <summary>
        /// Flips the sound setting; the property setter updates the stored option and the icon.
        /// </summary>
        private void soundButton_Click(object sender, EventArgs e)
        {
            UseSoundNotification = !_useSoundNotification;
        }

        /// <summary>
        /// The setter tells the launcher only when the stored PositionsSounds option parses as a
        /// bool and differs from the new value. A missing or unparsable option is left as it is.
        /// The button shows the sound-on or sound-off icon in all three states.
        /// </summary>
        public bool UseSoundNotification
        {
            get { return _useSoundNotification; }
            set
            {
                bool currentSetting;
                if(bool.TryParse(_pluginConfigOptions.GetOption("PositionsSounds"), out currentSetting))
                {
                    if (currentSetting != value)
                    {
                        _pluginConfigOptions.InformLauncherOfConfigChange("PositionsSounds", value.ToString());
                    }
                }
                
                _useSoundNotification = value;
                soundButton.Highlit = soundButton.Depressed = soundButton.Normal = value ? global::Positions.Properties.Resources.Sound_Icon : global::Positions.Properties.Resources.Sound_Off_Icon;
            }
        }
        #endregion
        
        /// <summary>
        /// Wires the grids, picks the account controls for the user type, restores saved settings
        /// and starts the timers. Order matters: _isSingleAccountModeFeature is set before
        /// SelectAllAccounts reads it, and _isLoaded is set only after DeserializeLocalData and the
        /// combo setup. Handlers that depend on the form being loaded, such as the combo's
        /// validation, are attached after that.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Template tokens in the config path are expanded before DeserializeLocalData reads
            // it. SerializeLocalData later writes to the same expanded path.
            StringTemplates.Replace(ref _defaultPath);
            
            this.InitForm();
            this.InitFlashTimer(true);
            
            this.OpenPositions1.OnProfitChange += this.UpdateBalance;
            this.OpenPositions1.FontSizeUpdate += UpdateFontSizeFromOpenPositions;
            this.WorkingOrders1.FontSizeUpdate += UpdateFontSizeFromWorkingOrders;
            this.OpenPositions1.FontSizeUpdateMenuItems += UpdateFontSizeMenuItems;
            this.WorkingOrders1.FontSizeUpdateMenuItems += UpdateFontSizeMenuItems;
            this.WorkingOrders1.PositionUpdateEvent += WorkingOrders1PositionUpdateEvent;
            this.OpenPositions1.PositionUpdateEvent += this.OpenPositions1_PositionUpdateEvent;
            this.OpenPositions1.OnFilterStatsChanged += this.OpenPositions1_OnFilterStatsChanged;
            this.WorkingOrders1.OnFilterStatsChanged += this.WorkingOrders1_OnFilterStatsChanged;
            portfolio.OnFilterStatsChanged += this.portfolio_OnFilterStatsChanged;
            this.portfolio.AggregateValueOfHoldingsChanged += this.PortfolioOnAggregateValueOfHoldingsChanged;
            this.portfolio.BalanceChanged += this.UpdatePortfolioBalance;
            this.portfolio.PositionUpdateEvent += this.FlashPortfolio;
            
            this.OpenPositionsSection.ContextMenuStrip = this.SliderMenu;
            this.WorkingPositionsSection.ContextMenuStrip = this.SliderMenu;

            if (_userManager.HasFeature("SingleAccountMode"))
            {
                _isSingleAccountModeFeature = true;
            }
                                    
            // Skipped when there is no entry assembly, as when the form is loaded from unmanaged
            // code.
            if (Assembly.GetEntryAssembly() != null)
            {
                this.SelectAllAccounts();
            }

            // IG users pick an account from the combo with autocomplete. A BetInput IG user has it
            // hidden again further down, because the identity coordinator supplies the account.
            if (_accountManagerUm.IGUser)
            {
                this.textBoxAccount.Visible = false;
                this.labelAccount.Visible = true;
                this.comboBox1.IGUserOverride = true;
                this.comboBox1.Visible = true;
                this.comboBox1.EnableAutoComplete = true;
            }
            else
            {
                // Single-account users may select only one sub-account, with no profiles, starting
                // from an empty selection.
                if (_isSingleAccountModeFeature)
                {
                    this.textBoxAccount.Visible = false;
                    this.labelAccount.Visible = true;
                    // Narrows the combo by 18 pixels.
                    this.comboBox1.Width -= 18;
                    this.comboBox1.OnlySelectSubAccounts = true;
                    this.comboBox1.ShowAccounts = true;
                    this.comboBox1.ShowProfiles = false;
                    this.comboBox1.IGUserOverride = true;
                    this.comboBox1.ClearSelection();
                    this.comboBox1.Visible = true;
                    this.comboBox1.EnableAutoComplete = true;
                }
                else
                {
                    // Users seeing all their accounts at once get no account picker.
                    this.textBoxAccount.Visible = false;
                    this.labelAccount.Visible = false;
                    this.comboBox1.Visible = false;
                    this.comboBox1.EnableAutoComplete = false;
                }
            }

            this.UpdateDisplayCurrencyToolTip();
            // Runs after the combo setup so that restored display currency and grid settings take
            // effect. It runs before _isLoaded is set, so combo events raised meanwhile are
            // ignored.
            this.DeserializeLocalData();

            // The account name column is removed when only one account is shown at a time.
            if (AccountManager.Instance.IGUser || _userManager.HasFeature("SingleAccountMode"))
            {
                WorkingOrders1.RemoveAccountNameCol();
                OpenPositions1.RemoveAccountNameCol();
            }

            this._isLoaded = true;

            // Overrides the IG setup above for BetInput IG users, whose account comes from the
            // identity coordinator. Only they see contract expiry dates.
            if (this._isBetInput && this._accountManagerUm.IGUser)
            {
                this.comboBox1.Visible = false;
                this.comboBox1.EnableAutoComplete = false;
                this.ButtonSetSliderRefresh.Visible = false;
                this.OpenPositions1.ShowContractExpriryDate();
            }
            else
            {
                this.OpenPositions1.HideContractExpriryDate();
            }

            // Attached only now, so validation changes raised while the combo was being configured
            // do not trigger lookups.
            this.comboBox1.ValidationChanged += this.ComboBox1OnValidationChanged;
            // Open positions and the portfolio share one header menu and clear-filter item;
            // working orders use the second menu.
            this.OpenPositions1.HeaderContextMenuStrip = this.headerContextMenuStrip;
            this.OpenPositions1.SetMenu(this.clearFiltertoolStripMenuItem1);

            this.portfolio.HeaderContextMenuStrip = this.headerContextMenuStrip;
            this.portfolio.SetMenu(this.clearFiltertoolStripMenuItem1);

            this.WorkingOrders1.HeaderContextMenuStrip = this.contextMenuStrip1;
            this.WorkingOrders1.SetMenu(this.toolStripMenuItem4);            
            
            this.PerformTranslations();

            // The coordinator is followed for BetInput and IG users. OnFormClosing removes both
            // handlers under the same condition.
            if (this._isBetInput || this._accountManagerUm.IGUser)
            {
                this._identityCoordinator.AccountIdentifierChanged += this.IdentityCoordinatorOnAccountIdentifierChanged;
                this._identityCoordinator.RefreshStarted += this.IdentityCoordinatorOnRefreshStarted;                
            }
            
            // Applies the coordinator's account if it is already loaded, otherwise the empty
            // starting details. The client and power-of-attorney panels are then docked at the top
            // of panel4, above the tab control.
            if(_isBetInput && _accountManagerUm.IGUser)
            {                
                if (this._identityCoordinator.AccountIdentifier != null && this._identityCoordinator.AccountIdentifier.IsLoaded)
                {
                    this._currentAccountDetails = this._identityCoordinator.AccountIdentifier.Details;
                    this.UpdateAccountDetails(this._currentAccountDetails);                    
                }
                else
                {
                    this.UpdateAccountDetails(this._currentAccountDetails);
                }

                this._clientInfoPanel = new NewAccountInfoPanel {Dock = DockStyle.Top};
                this._clientInfoPanel.CreateControl();

                this._accountInfoPanel = new NewPowerOfAttorneyPanel
                {
                    Dock = DockStyle.Top
                };
                                
                this._accountInfoPanel.CreateControl();
                this.panel4.Controls.Add(this._accountInfoPanel);
                this.panel4.Controls.Add(this._clientInfoPanel);
                _clientInfoPanel.PositionsMode = true;
                _accountInfoPanel.PositionsMode = true;

                this._accountInfoPanel.IdentifierLookupFailure += this.AccountInfoPanelOnIdentifierLookupFailure;                
            }
            else if(!_accountManagerUm.IGUser)
            {
                // _isPortfolioView is true here when SelectAllAccounts chose the physical-only
                // path. The refresh button and title are then set directly.
                if(_isPortfolioView)
                {
                    this.ButtonSetSliderRefresh.Location = new Point(3, ButtonSetSliderRefresh.Location.Y);
                    this.Text = _portfolioTitle;
                }
            }                        

            // Every account type runs this; for non-IG users it always hides the DMA label.
            SetDmaWorkingOrderVisibility(_currentAccountDetails);
            EnableCheckBoxSummaryByMonth();

            // Every 500 ms, queues SampleModel on PositionsController.
            _modelSampleTimer = new Timer();
            _modelSampleTimer.Tick += modelSampleTimer_Tick;
            _modelSampleTimer.Interval = 500;
            _modelSampleTimer.Start();

            InitSounds();
        }

        private void UpdateFontSizeMenuItems(string param)
        {
            if(OpenPositions1 != null)
            {
                OpenPositions1.SetFontSizeUpdateMenuItems(param);
            }

            if(WorkingOrders1 != null)
            {
                WorkingOrders1.SetFontSizeUpdateMenuItems(param);
            }
        }

        /// <summary>
        /// Registers this form with Open Positions for sound callbacks, restores the saved sound
        /// setting and prepares the debounce timer. Each tick plays the custom sound file if one is
        /// set, or the system beep otherwise, and then stops. As a result, position changes within
        /// two seconds of the first one produce a single sound.
        /// </summary>
        private void InitSounds()
        {            
            this.OpenPositions1.RegisterSoundPlayerInterest(this);

            bool b;
            // The restored value already matches the stored option, so the setter sends no change
            // to the launcher.
            if (bool.TryParse(_pluginConfigOptions.GetOption("PositionsSounds"), out b))
                UseSoundNotification = b;

            _soundFilterTimer.Interval = SoundFilterIntervalSecs * 1000;
            _soundFilterTimer.Tick += (sender, e) =>
                {
                    if (UseSoundNotification)
                    {
                        if (!string.IsNullOrEmpty(CustomSoundFile))
                            DialogUtils.PlaySound(CustomSoundFile);
                        else
                            DialogUtils.PlaySound(System.Media.SystemSounds.Beep);
                    }

                    _soundFilterTimer.Stop();
                };
        }

        private void modelSampleTimer_Tick(object sender, EventArgs e)
        {
            PositionsController.DispatchCommand(SampleModel, sender);
        }

        /// <summary>
        /// Asks each grid that still exists to sample its model. The null checks cover ticks that
        /// arrive after DisposeForms.
        /// </summary>
        private void SampleModel(object sender)
        {
            if(OpenPositions1 != null)
            {
                OpenPositions1.SampleModel();
            }

            if(WorkingOrders1 != null)
            {
                WorkingOrders1.SampleModel();
            }

            if(portfolio != null)
            {
                portfolio.SampleModel();
            }
        }

        /// <summary>
        /// Replaces the section titles with the filter statistics text, e.g. "Open Positions (" +
        /// stats + ")". This overwrites the translated titles set in PerformTranslations.
        /// </summary>
        private void portfolio_OnFilterStatsChanged(FilterSetStats stats)
        {
            PortfolioSection.Title = "Portfolio (" + stats.ToString() + ")";
        }

        private void WorkingOrders1_OnFilterStatsChanged(FilterSetStats stats)
        {
            WorkingPositionsSection.Title = "Working Orders (" + stats.ToString() + ")";
        }

        private void OpenPositions1_OnFilterStatsChanged(FilterSetStats stats)
        {
            OpenPositionsSection.Title = "Open Positions (" + stats.ToString() + ")";
        }

        /// <summary>
        /// A coordinator refresh resets all PositionsController sessions through the same path as
        /// the manual refresh, with its own reason text.
        /// </summary>
        private void IdentityCoordinatorOnRefreshStarted(object sender, EventArgs eventArgs)
        {
            PositionsController.DispatchCommand(ResetPosController, "Identity Coordinator Refresh");
        }

        /// <summary>
        /// Logs the reason and resets every session on the shared PositionsController.
        /// </summary>
        private void ResetPosController(string reason)
        {
            Logger.LogInfo("Positions refreshing with reason : "+reason);
            PositionsController controller = PositionsController.Instance;

            controller.ResetAllSessions();
        }


        /// <summary>
        /// Only IG users can see the DMA label. It shows when the trade book repository exists,
        /// details are given, and the repository reports a live DMA order for that account. In
        /// every other case it is hidden.
        /// </summary>
        private void SetDmaWorkingOrderVisibility(IAccountDetails accountDetails)
        {
            var isVisible = false;

            if (_accountManagerUm.IGUser)
            {
                if (CALRIRIX.Business.TradeBook.TradeBook.Instance.Repository != null && accountDetails != null)
                {
                    isVisible = CALRIRIX.Business.TradeBook.TradeBook.Instance.Repository.TryAccountHasLiveDMAOrder(accountDetails.Account);
                }
            }            

            UpdateWorkingOrderLabel(isVisible);
        }

        /// <summary>
        /// Marshals synchronously to the UI thread before changing the label, and does nothing once
        /// the label is gone.
        /// </summary>
        private void UpdateWorkingOrderLabel(bool visible)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() =>
                {
                    UpdateWorkingOrderLabel(visible);
                }));
            }
            else
            {
                if (dmaWorkingOrder != null)
                    this.dmaWorkingOrder.Visible = visible;
            }
        }

        /// <summary>
        /// Unchecks only boxes that are checked. Each uncheck raises that box's CheckedChanged
        /// handler, which undoes its own grouping.
        /// </summary>
        private void ClearCheckBoxes(CheckBox[] chkArr)
        {
            for(int i = 0; i < chkArr.Length; i++)
            {
                if(chkArr[i].Checked)
                {
                    chkArr[i].Checked = false;
                }
            }
        }

        /// <summary>
        /// Summary groups by DisplayName, BS and Account on the visible grid, with groups
        /// collapsed. Checking it first clears By Month and By Asset Type. Those handlers run
        /// AggregateFull and leave grouping alone, because Summary is already checked, before the
        /// summary grouping is applied. Unchecking returns the visible grid to full rows. Grouping
        /// goes back to None only if By Month is not checked.
        /// </summary>
        private void CheckBoxSummaryCheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxSummary.Checked)
            {
                ClearCheckBoxes(new CheckBox[] { this.checkBoxSummaryByMonth, this.checkBoxSummaryByAssetClass });

                // The grouping type is always set on Open Positions, even when the aggregation
                // below applies to the portfolio.
                OpenPositions1.SetGroupingType(PositionsControlBaseDex.EGroupingType.Summary);

                if (this._isPortfolioView)
                {
                    this.AggregateResults(this.portfolio, new string[] { "DisplayName", "BS", "Account" });
                }
                else
                {
                    this.AggregateResults(this.OpenPositions1, new string[] { "DisplayName", "BS", "Account" });
                }
            }
            else
            {
                if (this._isPortfolioView)
                {
                    this.portfolio.AggregateFull();
                }
                else
                {
                    OpenPositions1.AggregateFull();
                }

                if (!this.checkBoxSummaryByMonth.Checked)
                    OpenPositions1.SetGroupingType(PositionsControlBaseDex.EGroupingType.None);
            }
        }

        /// <summary>
        /// Groups the control by the given columns and then collapses every group, so only group
        /// rows show at first.
        /// </summary>
        private void AggregateResults(PositionsControlBaseDex ctrl, IEnumerable<string> colsArr)
        {
            ctrl.AggregateEnter(colsArr);
            ctrl.CollapseAll();
        }

        /// <summary>
        /// Asset Type grouping applies to Open Positions only, whichever view is shown, and is
        /// exclusive with the other two summaries.
        /// </summary>
        private void CheckBoxSummaryByAssetClassCheckedChanged(object sender, EventArgs e)
        {
            if(checkBoxSummaryByAssetClass.Checked)
            {
                ClearCheckBoxes(new CheckBox[] { this.checkBoxSummary, this.checkBoxSummaryByMonth });
                
                OpenPositions1.SetGroupingType(PositionsControlBaseDex.EGroupingType.Asset);
                AggregateResults(OpenPositions1, new string[] { "AssetType" });
            }
            else
            {
                OpenPositions1.AggregateFull();

                if (!this.checkBoxSummaryByMonth.Checked)
                    OpenPositions1.SetGroupingType(PositionsControlBaseDex.EGroupingType.None);
            }
        }

        /// <summary>
        /// Reapplies the grouping for the IGUS orders option, passing whether Open Positions
        /// currently holds knockouts on an IGUS account.
        /// </summary>
        private void CheckBoxSummaryIGUSWorkingOrdersCheckedChanged(object sender, EventArgs e)
        {
            ShowOrHideIGUSGrouping(checkBoxSummaryIGUSWorkingOrders.Checked, this.OpenPositions1.AreKnockoutsPresentOnIGUSAccount());
        }

        /// <summary>
        /// When on, groups working orders by DisplayName and IGUSParentID with the IGUS sort order.
        /// Open positions are grouped by DisplayName and knockout level only when knockouts are
        /// present; otherwise they show as full rows. When off, both grids return to full rows and
        /// the IGUS sort order is dropped.
        /// </summary>
        private void ShowOrHideIGUSGrouping(bool groupingOptionChecked, bool areIGUSKOsPresent)
        {
            if (groupingOptionChecked)
            {
                WorkingOrders1.SetGroupingType(PositionsControlBaseDex.EGroupingType.IGUSWorkingOrders);
                AggregateResults(this.WorkingOrders1, new[] { "DisplayName", "IGUSParentID" });
                WorkingOrders1.SetIGUSSortOrder(true);

                if (areIGUSKOsPresent)
                    AggregateResults(this.OpenPositions1, new[] { "DisplayName", "DisplayKnockoutLevel" });
                else
                    OpenPositions1.AggregateFull();
            }
            else
            {
                WorkingOrders1.SetIGUSSortOrder(false);
                this.WorkingOrders1.AggregateFull();
                this.OpenPositions1.AggregateFull();
            }
        }

        /// <summary>
        /// By Month groups by DisplayName, Period and BS and clears the other two summaries. On the
        /// portfolio it collapses the groups. On Open Positions it calls AggregateEnter directly,
        /// so those groups stay expanded.
        /// </summary>
        private void CheckBoxSummaryByMonthCheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxSummaryByMonth.Checked)
            {
                ClearCheckBoxes(new CheckBox[] { this.checkBoxSummary, this.checkBoxSummaryByAssetClass });

                if (this._isPortfolioView)
                {
                    this.AggregateResults(this.portfolio, new string[] { "DisplayName", "Period", "BS" });
                }
                else
                {
                    OpenPositions1.AggregateEnter(new string[] { "DisplayName", "Period", "BS" });
                    OpenPositions1.SetGroupingType(PositionsControlBaseDex.EGroupingType.Month);
                }
            }
            else
            {
                if (this._isPortfolioView)
                {
                    this.portfolio.AggregateFull();
                }
                else
                {
                    OpenPositions1.AggregateFull();
                    if (!this.checkBoxSummary.Checked)
                        OpenPositions1.SetGroupingType(PositionsControlBaseDex.EGroupingType.None);
                }                
            }
        }
                
        /// <summary>
        /// For IG users, leaving the hidden account box points every grid at the typed account,
        /// upper-cased. The same account goes to both the CFD and physical setters, so all three
        /// grids target it at once.
        /// </summary>
        private void TextBoxAccountLostFocus(object sender, EventArgs e)
        {
            if (_accountManagerUm.IGUser)
            {
                this.OpenPositions1.CancelFilters();
                this.WorkingOrders1.CancelFilters();
                if (portfolio != null) portfolio.CancelFilters();

                var accountList = new List<string> { this.textBoxAccount.Text.ToUpper() };
                GetCFDPositions(accountList);
                GetPhysicalPositions(accountList);
            }
        }

        private void TextBoxAccountKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter, character 13, submits the account; other keys are left to the text box.
            if (e.KeyChar != 13) return;

            if (_accountManagerUm.IGUser)
            {
                this.OpenPositions1.CancelFilters();
                this.WorkingOrders1.CancelFilters();
                if (portfolio != null) portfolio.CancelFilters();

                var accountList = new List<string> { this.textBoxAccount.Text.ToUpper() };
                GetCFDPositions(accountList);
                GetPhysicalPositions(accountList);
            }
        }

        /// <summary>
        /// Working orders counterparts of the sort handlers above; both record only the clicked
        /// column.
        /// </summary>
        private void ToolStripMenuItem1Click(object sender, EventArgs e)
        {
            this.SetColumnToBeSortedName(this.WorkingOrders1.ColumnToBeSorted);
        }

        private void ToolStripMenuItem2Click(object sender, EventArgs e)
        {
            this.SetColumnToBeSortedName(this.WorkingOrders1.ColumnToBeSorted);
        }

        /// <summary>
        /// Clears every sort on the working orders grid's main view, which is expected to be a
        /// DevExpress GridView.
        /// </summary>
        private void ToolStripMenuItem3Click(object sender, EventArgs e)
        {
            var view = this.WorkingOrders1.Grid.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
            view.SortInfo.ClearSorting();
        }
        
        /// <summary>
        /// Resets filters on all grids, column sizes on the two CFD grids and the consideration
        /// column. It then restores the even split when it fits.
        /// </summary>
        private void ResetLayoutGraphicsButtonClick(object sender, EventArgs e)
        {
            OpenPositions1.CancelFilters();
            WorkingOrders1.CancelFilters();
            if (portfolio != null) portfolio.CancelFilters();

            OpenPositions1.InitTableDimensions();
            WorkingOrders1.InitTableDimensions();
            
            OpenPositions1.ShowingConsideration = false;

            // When the new distance does not fit in the window, the reset of the split is
            // skipped, but the filters and column sizes above have already been reset.
            int splitDistance = (this.Splitter.Height - this.Splitter.SplitterWidth) / 2;
            if (!CheckSplitterDistance(Splitter, splitDistance)) return;

            Splitter.SplitterDistance = splitDistance;
            Splitter.FixedPanel = FixedPanel.None;
        }

        /// <summary>
        /// Callback for the PositionsSplitter option. It applies the matching split, and any other
        /// value, including the empty default, changes nothing.
        /// </summary>
        void UpdateSplitter(string key, string val)
        {
            if (val == TheTradebookPreferences.SPLITTER_MODE_5050)
            {
                Apply5050Split();
            }
            else if (val == TheTradebookPreferences.SPLITTER_MODE_OPEN_POS)
            {
                ApplyOpenPositionsSplit();
            }
            else if (val == TheTradebookPreferences.SPLITTER_MODE_ORDERS_TO_OPEN)
            {
                ApplyWorkingOrdersSplit();
            }
        }

        /// <summary>
        /// Applies an account's details to the grids on the UI thread, reposting itself when called
        /// from elsewhere. Filters are cleared even for null details, which then stop there. A
        /// physical account targets the portfolio and shows only its tab; a CFD account does the
        /// reverse. Non-empty details are passed on to the grids and the balance panel, and empty
        /// ones clear that panel.
        /// </summary>
        private void UpdateAccountDetails(IAccountDetails accountDetails)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker) (() => UpdateAccountDetails(accountDetails)));
                return;
            }

            OpenPositions1.CancelFilters();
            WorkingOrders1.CancelFilters();
            if (portfolio != null) portfolio.CancelFilters();

            if (accountDetails == null) return;

            SetDmaWorkingOrderVisibility(accountDetails);
            
            var accountList = new List<string> { accountDetails.Account };

            if(accountDetails.IsPhysicalAccount)
            {
                GetPhysicalPositions(accountList);
                // The first argument is hidden and the second shown and selected, so a physical
                // account leaves only the portfolio tab.
                TogglePositionsTabs(_positionsTitle, _portfolioTitle);
                SetSummaryControlState(true, panelPortfolio, false);
            }
            else
            {
                GetCFDPositions(accountList);
                TogglePositionsTabs(_portfolioTitle, _positionsTitle);
                SetSummaryControlState(false, panelAllPositions, true);
            }
            
            if (accountDetails.IsEmptyAccount)
            {
                if (_accountAndBalanceDetailsPanel != null)
                {
                    _accountAndBalanceDetailsPanel.ClearAccountDetails();
                }
            }
            else
            {
                if(_accountAndBalanceDetailsPanel != null)
                {
                    _accountAndBalanceDetailsPanel.SetAccountDetails(accountDetails);
                }

                // Only the grids for the account's kind receive the details; the CFD path also
                // rebuilds the Open Positions filter list.
                if (accountDetails.IsPhysicalAccount)
                {
                    this.portfolio.AccountDetails = accountDetails;
                }
                else
                {
                    this.OpenPositions1.AccountDetails = accountDetails;
                    this.WorkingOrders1.AccountDetails = accountDetails;
                    OpenPositions1.RebuildFilterList();
                }
            }

            // Visible and Checked are both set to whether the account is IGUS. Changing Checked
            // raises CheckBoxSummaryIGUSWorkingOrdersCheckedChanged, so IGUS accounts are grouped
            // automatically on every account change.
            checkBoxSummaryIGUSWorkingOrders.Visible = checkBoxSummaryIGUSWorkingOrders.Checked = AccountDetails.IsIGUSAccountInstance(accountDetails);
        }

        /// <summary>
        /// Switches the summary area between portfolio and positions modes. It records the mode in
        /// _isPortfolioView, shows the holdings labels only for the portfolio, optionally moves the
        /// summary panel into mainPanel, and shows the summary check boxes, reset button and
        /// collapse/expand buttons only when chkSummaryVisible is true.
        /// </summary>
        private void SetSummaryControlState(bool isPortfolioView, Panel mainPanel, bool chkSummaryVisible)
        {
            _isPortfolioView = isPortfolioView;
            this.labelValueOfHoldings.Visible = this.labelAggregateValueOfHoldings.Visible = isPortfolioView;
            
            if(mainPanel != null)
            {
                mainPanel.Controls.Add(panelSummarySection);
            }

            this.checkBoxSummary.Visible = chkSummaryVisible;
            // By Month is offered only to BetInput users, matching EnableCheckBoxSummaryByMonth.
            this.checkBoxSummaryByMonth.Visible = chkSummaryVisible && _userManager.IsBetInputUser;
            this.checkBoxSummaryByAssetClass.Visible = chkSummaryVisible;
            this.resetLayoutGraphicsButton.Visible = chkSummaryVisible;
            this.panelWithBorderSummaryViewsOuter.Visible = chkSummaryVisible;            
            this.CollapseExpandSummaryButtons(chkSummaryVisible);
        }

        /// <summary>
        /// Does nothing before the tab control has tabs, which is always the case in the layout
        /// without tabs, because tabControl1 is never filled there.
        /// </summary>
        private void TogglePositionsTabs(string hiddenTab, string visibleTab)
        {
            if (this.tabControl1 != null && this.tabControl1.Tabs != null && this.tabControl1.Tabs.Count > 0)
            {
                // The visible tab is shown before the other is hidden, so at least one tab is
                // always showing.
                tabControl1.ShowTab(visibleTab, true);
                tabControl1.ShowTab(hiddenTab, false);
                tabControl1.Tabs[visibleTab].Select();
            }
        }

        /// <summary>
        /// Sends a working order or position to the application's "amendorder" command. A DMA
        /// working order is first replaced by the trade book repository's order with the same deal
        /// ID. Every other object is passed through unchanged, and nothing happens when no command
        /// handler is available.
        /// </summary>
        private void EditStopLimitEvent(object param)
        {
            var commands = L2Application.Commands;
            if (commands != null)
            {

                WorkingOrderDefinition order = param as WorkingOrderDefinition;
                if (order != null)
                {
                    if (order.IsDMA)
                    {
                        var team = CALRIRIX.Business.TradeBook.TradeBook.Instance.Repository.GetOrder(order.DealID);
                        commands.Action("amendorder", team);
                        return;
                    }
                }

                commands.Action("amendorder", param);
            }
        }

        /// <summary>
        /// Passes the selected positions to the "closeorder" command when a command handler exists.
        /// </summary>
        private void ClosePositionEvent(List<PositionDefinition> param)
        {
            var commands = L2Application.Commands;
            if (commands != null)
            {
                commands.Action("closeorder", param);
            }
        }

        /// <summary>
        /// Passes the selected positions to the "deleteorder" command when a command handler
        /// exists.
        /// </summary>
        private void OpenPositions1DeletePositionEvent(List<PositionDefinition> param)
        {
            var commands = L2Application.Commands;
            if (commands != null)
            {
                commands.Action("deleteorder", param);
            }
        }

        /// <summary>
        /// Registers the three options this window stores with the launcher, with their defaults
        /// and change callbacks. Splitter and custom-sound changes are applied as they arrive.
        /// </summary>
        private void SetupConfig()
        {
            this._pluginConfigOptions.AddConfigOption("PositionsSplitter", "", this.UpdateSplitter);
            // The callback does nothing, so sound state changes only through InitSounds at load
            // and the sound button.
            this._pluginConfigOptions.AddConfigOption("PositionsSounds", "false", (a, b) => { });
            this._pluginConfigOptions.AddConfigOption("PositionsCustomSounds", "", UpdateCustomSoundPositions);
        }
        
        /// <summary>
        /// Sends a portfolio row's book cost change to the "amendorder" command.
        /// </summary>
        private void AmendBookCostEvent(object param)
        {
            var commands = L2Application.Commands;
            if (commands != null)
            {
                commands.Action("amendorder", param);
            }
        }

        #region Child Control Events
        /// <summary>
        /// With sound on, starts the two-second debounce timer only if it is not already running,
        /// so a burst of changes gives one sound. For IGUS accounts it also reapplies the IGUS
        /// grouping so new rows join their groups.
        /// </summary>
        internal void PositionAddedOrRemoved()
        {
            if (UseSoundNotification)
            {
                if (!this._soundFilterTimer.Enabled)
                    this._soundFilterTimer.Start();
            }

            if (AccountDetails.IsIGUSAccountInstance(_currentAccountDetails))
            {
                ShowOrHideIGUSGrouping(this.checkBoxSummaryIGUSWorkingOrders.Checked, this.OpenPositions1.AreKnockoutsPresentOnIGUSAccount());
            }
        }

        /// <summary>
        /// Callback for the PositionsCustomSounds option. It stores the file path on the UI thread,
        /// posting itself there when called from another thread.
        /// </summary>
        public void UpdateCustomSoundPositions(string key, string val)
        {
            if (InvokeRequired)
                BeginInvoke(new TwoParamsDelegate<string, string>(UpdateCustomSoundPositions), key, val);
            else
                CustomSoundFile = val;
        }
        #endregion
    }
}
