/*
 * Hosts the positions window as a launcher plugin. Working orders and open positions sit in two
 * grids that share a horizontal splitter, and a portfolio grid shows physical-account holdings;
 * the layout is either two tabs or two swapped panels. Whatever selects the account (all accounts
 * at start-up, the combo, a typed account or the identity coordinator) ends in GetCFDPositions or
 * GetPhysicalPositions, which give an allocation identifier to one side and null to the other.
 * Background profit, holdings, lookup and coordinator callbacks are moved onto the UI thread
 * before labels change. _isPortfolioView, written only by SetSummaryControlState, decides which
 * balance events count and which grid the sort and summary commands act on. A one-second timer
 * turns update counts into header flashing, a 500 ms timer samples the grid models, and settings
 * go both to a gzip XML file (written on close, read in OnLoad) and to launcher config options.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.AccountManagement.Accounts;
using CALRIRIX.Business.AccountManagement.Coordination;
using CALRIRIX.Business.Positions;
using CALRIRIX.Business.Positions.Filtering;
using CALRIRIX.Business.Positions.Status;
using CALRIRIX.Business.TradeBook.DataModel;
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
using Positions;
using Positions.Adapters;
using Positions.Definitions;
using Positions.Detailed_Views;
using Positions.Filtering;
using Positions.Platform_Attributes_And_Operators;
using Positions.Portfolio;
using Positions.Validators;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;
using System.ComponentModel;
using CALRIRIX.Business.Positions.Filtering.Framework;
using Keys = System.Windows.Forms.Keys;

namespace CALRIRIX.Positions
{
    public partial class PositionsForm : SnapableForm, IL2DotNetLauncherPlugin, IL2PluginConfig
    {
        /// <summary>
        /// Sound file played instead of the system beep when the sound filter timer fires. It is
        /// set from the PositionsCustomSounds option through UpdateCustomSoundPositions; a null or
        /// empty value falls back to the beep.
        /// </summary>
        public string CustomSoundFile { get; set; }

        /// <summary>
        /// Flash unit. Each grid update adds 10 to a count, and each timer tick takes 10 off while
        /// the count is above 10. With the cap of 100 in the Flash methods, a full count gives nine
        /// blink ticks and then ten steady ticks.
        /// </summary>
        private const int MAX_FLASH = 10;
        /// <summary>
        /// Returned through DataID and shared by every instance, whereas UniqueID holds the
        /// per-window value.
        /// </summary>
        private const string DATA_ID = "PositionsControl_12345";

        /// <summary>
        /// Per-user path of the gzip-compressed settings file. It is built in the constructor and
        /// passed through StringTemplates.Replace in OnLoad before any read or write uses it.
        /// </summary>
        private string _defaultPath;
        private string _windowId;

        /// <summary>
        /// Remaining flash budget per section. The Flash methods raise it on grid updates and
        /// UpdateFlash runs it down once per timer tick.
        /// </summary>
        private int _flashWorkingOrdersCount;
        private int _flashOpenPositionsCount;
        private int _flashPortfolioCount;

        /// <summary>
        /// True while the matching header shows the orange flash colours. FlashSection returns true
        /// and RestoreSection returns false, so each call's result is stored here directly.
        /// </summary>
        private bool _isFlashStateWk;
        private bool _isFlashStateOp;

        /// <summary>
        /// _isLoaded gates serialisation and teardown in OnFormClosing and gates combo selection
        /// handling. _isClosing makes late background balance callbacks return before they touch
        /// controls.
        /// </summary>
        private bool _isLoaded;
        private bool _isClosing;
        private bool _isSingleAccountModeFeature;
        /// <summary>
        /// Written only by SetSummaryControlState. It decides whether TotalPL follows the open
        /// positions grid or the portfolio, and which grid the sort, default-sort and summary
        /// options act on.
        /// </summary>
        private bool _isPortfolioView;
        /// <summary>
        /// Starts false; only OnAccountLookupComplete changes it.
        /// </summary>
        private bool _canRefresh;
        private bool _isBetInput;

        private string _portfolioTitle;
        private string _positionsTitle;

        /// <summary>
        /// Last currency display name put into the currency tooltip. PutProfitLoss rebuilds the
        /// tooltip only when this value changes.
        /// </summary>
        private bool _useSoundNotification;
        private string _strOutputCurrency;

        private Timer _flashTimer;
        private AccountManager _accountManagerUm = AccountManager.Instance;

        private IBetInputCoordinator _identityCoordinator = BetInputIdentityCoordinator.Instance;
        /// <summary>
        /// Holds the three options registered in SetupConfig and is exposed to the launcher through
        /// ConfigurationOptions. Handlers read it before each InformLauncherOfConfigChange so
        /// unchanged values are not reported.
        /// </summary>
        private IL2LocalConfigRepositoryPluginHandle _pluginConfigOptions = new PluginConfigOptions();
        private Translator _translator = Translator.Instance;
        /// <summary>
        /// _accountService exists only in the single-pane layout. The three panels exist only in
        /// bet-input IGUser mode, and OnFormClosing disposes them.
        /// </summary>
        private AccountDetailsService _accountService;
        private AccountAndBalanceDetailsPanel _accountAndBalanceDetailsPanel;
        private NewAccountInfoPanel _clientInfoPanel;
        private NewPowerOfAttorneyPanel _accountInfoPanel;
        private Timer _modelSampleTimer;
        /// <summary>
        /// Tooltip on TotalPL that explains the dash shown for an invalid balance. PutProfitLoss
        /// clears it with RemoveAll once a valid figure arrives.
        /// </summary>
        private readonly ToolTip _plTt = new ToolTip();

        private string _columnToBeSorted = "";
        /// <summary>
        /// Starts as an empty AccountDetails rather than null, because SetDmaWorkingOrderVisibility
        /// and UpdateAccountDetails receive it during OnLoad before any identifier arrives.
        /// </summary>
        private IAccountDetails _currentAccountDetails = new AccountDetails();

        /// <summary>
        /// Raised when the form closes while loaded; OnFormClosing then cancels the close and
        /// starts each subscriber asynchronously.
        /// </summary>
        public event EventHandler PluginClosed;
        /// <summary>
        /// Used with the one-shot _soundFilterTimer to merge position changes into at most one
        /// sound per 2-second window.
        /// </summary>
        readonly int SoundFilterIntervalSecs = 2;
        private Timer _soundFilterTimer = new Timer();

        /// <summary>
        /// Constructor
        /// </summary>
        public PositionsForm()
        {
            // InitializeComponent must run first. The branches below re-parent panel4, panel5 and
            // panelPortfolio and hide designer-created controls.
            InitializeComponent();

            // For example, user account ABC gives .\Config\ABC\Positions.cfg, relative to the
            // working directory.
            _defaultPath     = @".\Config\" + RemoteConfigService.Instance.GetUserAccount() + @"\Positions.cfg";
            _windowId        = string.Empty;
            _positionsTitle  = Translator.Instance.GetWord("Positions_Title");
            _portfolioTitle  = "Portfolio";
            if (UserManager.HasFeature("BetInput")) { _isBetInput = true; }

            // LORROTEC bet-input users also get an account-details tab. Users with both CFD and
            // physical sub-accounts get the two tabs. Everyone else has panel4 removed and the
            // panels hosted directly.
            if (_isBetInput && _accountManagerUm.IGUser)
            {
                // In bet-input mode the account comes from the identity coordinator, so the combo
                // and the refresh button are hidden. OnLoad hides them again, because its IGUser
                // branch shows the combo.
                comboBox1.Visible              =  false;
                comboBox1.EnableAutoComplete   =  false;
                ButtonSetSliderRefresh.Visible =  false;

                _accountAndBalanceDetailsPanel       = new AccountAndBalanceDetailsPanel();
                _accountAndBalanceDetailsPanel.Dock  = DockStyle.Fill;
                _accountAndBalanceDetailsPanel.BackColor = Color.Transparent;
                // CreateControl creates the panel and its children now, before it is placed in a
                // tab. The Resize handler repaints the whole panel.
                _accountAndBalanceDetailsPanel.CreateControl();
                _accountAndBalanceDetailsPanel.Resize += AccountAndBalanceDetailsPanelResize;

                _accountAndBalanceDetailsPanel.AutoScroll = true;
                InitializeTabControl();
                // The details panel is wrapped in a plain Fill panel and added as a third tab,
                // after the positions and portfolio tabs that InitializeTabControl adds.
                var m = new Panel(); 
                m.Dock = DockStyle.Fill; 
                m.Controls.Add(_accountAndBalanceDetailsPanel);
                tabControl1.Tabs.Add(Translator.Instance.GetWord("PositionsAccountPage_AccountDetails"), m, false, -1);
            }
            else if (!_accountManagerUm.IGUser && _accountManagerUm.HasCFDSubAccounts && _accountManagerUm.HasPhysicalSubAccounts)
            {
                // Users who hold both CFD and physical sub-accounts get the two-tab layout;
                // TabControl1SelectionChanged then decides which accounts load.
                InitializeTabControl();
            }
            else
            {
                // Single-pane layout: panel4 and its tab control are dropped, and both content
                // panels dock Fill directly on the form. PortfolioVisible later shows one panel
                // and hides the other. Only this branch creates _accountService, so combo-driven
                // lookups work only here.
                Controls.Remove(panel4);
                Controls.Add(panel5);
                Controls.Add(panelPortfolio);
                _accountService = new AccountDetailsService();
            }

            // Options are registered at construction, ahead of OnLoad, where InitSounds reads
            // PositionsSounds.
            SetupConfig();
        }

        /// <summary>
        /// Repaints the whole panel on every resize, not only the newly exposed area.
        /// </summary>
        private void AccountAndBalanceDetailsPanelResize(object sender, EventArgs e)
        {
            ((Control)sender).Refresh();
        }

        #region Child Form Management
        /// <summary>
        /// Detaches each grid the same way: removes its handlers, unsubscribes its bound list from
        /// the shared PositionsController, disposes the control and sets the field to null. Because
        /// the fields become null, a second call from Dispose after OnFormClosing does nothing. The
        /// null checks in SampleModel and the font handlers rely on this.
        /// </summary>
        private void DisposeForms()
        {
            if (WorkingOrders1 != null)
            {
                WorkingOrders1.EditStopLimitEvent  -= EditStopLimitEvent;
                WorkingOrders1.FontSizeUpdate      -= UpdateFontSizeFromWorkingOrders;
                WorkingOrders1.PositionUpdateEvent -= WorkingOrders1PositionUpdateEvent;
                WorkingOrders1.OnFilterStatsChanged-= WorkingOrders1_OnFilterStatsChanged;
                PositionsController.Instance.Unsubscribe(WorkingOrders1.BoundList as Business.Positions.Binding.AdaptedPositionList<WorkingOrderRowObject>);
                WorkingOrders1.Dispose();
                WorkingOrders1 = null;
            }

            if (OpenPositions1 != null)
            { 
                OpenPositions1.ClosePositionEvent  -= ClosePositionEvent;
                OpenPositions1.EditStopLimitEvent  -= EditStopLimitEvent;
                OpenPositions1.DeletePositionEvent -= OpenPositions1DeletePositionEvent;
                OpenPositions1.FontSizeUpdate      -= UpdateFontSizeFromOpenPositions;
                OpenPositions1.PositionUpdateEvent -= OpenPositions1_PositionUpdateEvent;
                OpenPositions1.OnFilterStatsChanged-= OpenPositions1_OnFilterStatsChanged;
                PositionsController.Instance.Unsubscribe(OpenPositions1.BoundList as Business.Positions.Binding.AdaptedPositionList<OpenPositionRowObject>);
                OpenPositions1.Dispose();
                OpenPositions1 = null;
            }

            if (portfolio != null)
            {
                portfolio.PositionUpdateEvent -= FlashPortfolio;
                portfolio.OnFilterStatsChanged -= portfolio_OnFilterStatsChanged;
                PositionsController.Instance.Unsubscribe(portfolio.BoundList as Business.Positions.Binding.AdaptedPositionList<global::Positions.Portfolio.PortfolioRowObject>);
                portfolio.Dispose();
                portfolio = null;
            }

            if (tabControl1 != null)
            {
                tabControl1.SelectionChanged -= TabControl1SelectionChanged;
                tabControl1.ResetClicked -= tabControl1_ResetClicked;
                tabControl1.Dispose(); tabControl1 = null;
            }
        }
        #endregion
        /// <summary>
        /// on form closing.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Set before the _isLoaded check, so background profit callbacks stop touching the
            // form even when an unloaded window closes.
            _isClosing = true;
            if (_isLoaded)
            {
                // Settings are written before DisposeForms, because SerializeLocalData reads
                // OpenPositions1 and WorkingOrders1 and DisposeForms sets both to null.
                SerializeLocalData();
                InitFlashTimer(false);

                if (_modelSampleTimer != null)
                {
                    _modelSampleTimer.Stop();
                    _modelSampleTimer.Dispose();
                }

                DisposeForms();

                // Uses the same condition as the subscription in OnLoad, so only handlers that
                // were attached are removed.
                if (_isBetInput || _accountManagerUm.IGUser)
                {
                    if (_identityCoordinator != null)
                    {
                        _identityCoordinator.AccountIdentifierChanged -= IdentityCoordinatorOnAccountIdentifierChanged;
                        _identityCoordinator.RefreshStarted -= IdentityCoordinatorOnRefreshStarted;
                    }
                    if (CALRIRIX.Business.TradeBook.TradeBook.Instance.Repository != null) CALRIRIX.Business.TradeBook.TradeBook.Instance.Repository.OrderUpdateEvent -= Repository_OrderUpdateEvent;
                }

                // The power of attorney panel exists only in bet-input IGUser mode, which is where
                // OnLoad creates it.
                if (_isBetInput && _accountManagerUm.IGUser)
                {
                    if (_accountInfoPanel != null)
                    {
                        _accountInfoPanel.IdentifierLookupFailure -= AccountInfoPanelOnIdentifierLookupFailure;
                        _accountInfoPanel.Dispose();
                    }
                }

                if (_accountAndBalanceDetailsPanel != null)
                {
                    _accountAndBalanceDetailsPanel.Resize -= AccountAndBalanceDetailsPanelResize;
                    _accountAndBalanceDetailsPanel.Dispose();
                }

                if (_clientInfoPanel != null)
                {
                    _clientInfoPanel.Dispose();
                }


                // When there are subscribers, this close is cancelled through e.Cancel and each
                // handler is started with BeginInvoke, so handlers run asynchronously while the
                // form stays open. _isLoaded is cleared below, so a later close skips this whole
                // block.
                if (PluginClosed != null)
                {
                    e.Cancel = true;
                    var list = PluginClosed.GetInvocationList();
                    foreach (EventHandler x in list)
                    {
                        x.BeginInvoke(this, e, null, x);
                    }
                }
                _isLoaded = false;
                base.OnFormClosing(e);
            }
        }


        /// <summary>
        /// Applies the layout at once, then reports the mode to the launcher only when the stored
        /// PositionsSplitter value differs. The 50/50 button in panel3 uses this handler too.
        /// </summary>
        private void split5050MenuItem_Click(object sender, EventArgs e)
        {
            Apply5050Split();
            if (_pluginConfigOptions.GetOption("PositionsSplitter") != TheTradebookPreferences.SPLITTER_MODE_5050)
                _pluginConfigOptions.InformLauncherOfConfigChange("PositionsSplitter", TheTradebookPreferences.SPLITTER_MODE_5050);
        }

        /// <summary>
        /// Each open positions update raises the header's flash budget.
        /// </summary>
        private void OpenPositions1_PositionUpdateEvent()
        {
            FlashOpenPositions();
        }
        /// <summary>
        /// Runs InitFlashTimer(false) and DisposeForms again. Both do nothing if OnFormClosing
        /// already ran them, because they null what they release. Service references are dropped
        /// only after the grids are detached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) { components.Dispose(); }
            }
            InitFlashTimer(false);
            DisposeForms();
            _currentAccountDetails  = null;
            _pluginConfigOptions    = null;
            _translator             = null;
            _identityCoordinator    = null;

            _accountService         = null;
            _accountManagerUm       = null;
            base.Dispose(disposing);
        }

        #region IBetInputCoordinator Events

        /// <summary>
        /// Matches the signature of ControlCollection.Add and Remove, so PanelControlsAction can
        /// apply either one to the three splitter buttons.
        /// </summary>
        private delegate void ControlAction(Control ctrl);

        /// <summary>
        /// Events can arrive on any thread. In bet-input IGUser mode, a null identifier resets to
        /// blank details and a loaded identifier supplies its details; an identifier that is not
        /// yet loaded is ignored, and UpdateAccountDetails moves itself onto the UI thread. For
        /// IGUser outside bet input only loaded identifiers matter, and Invoke blocks until the
        /// combo text and DMA label are updated.
        /// </summary>
        private void IdentityCoordinatorOnAccountIdentifierChanged(object sender, AccountIdentifierChangedEventArgs e)
        {
            if (_accountManagerUm.IGUser && _isBetInput)
            {
                if (e.Identifier == null)
                {
                    _currentAccountDetails = new AccountDetails();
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
                    Invoke((MethodInvoker)(() => UpdateAccountForIgUser(e.Identifier.Details)));
                }
            }

        }

        /// <summary>
        /// Shows the account number in the combo and rechecks whether that account has live DMA
        /// orders.
        /// </summary>
        private void UpdateAccountForIgUser(IAccountDetails accountDetails)
        {
            comboBox1.Text = accountDetails.Account;
            SetDmaWorkingOrderVisibility(accountDetails);
        }

        /// <summary>
        /// When the power of attorney panel fails a lookup, the details panel is cleared and blank
        /// details are pushed, so the grids and tabs reset as well.
        /// </summary>
        private void AccountInfoPanelOnIdentifierLookupFailure(object sender, AccountIdentifierLookupFailureEventArgs args)
        {
            _accountAndBalanceDetailsPanel.ClearAccountDetails();
            UpdateAccountDetails(new AccountDetails());
        }
        #endregion

        #region interface IL2DotNetLauncherPlugin

        public string DataID { get { return DATA_ID; } }

        public string UniqueID { get { return _windowId; } set { _windowId = value; } }

        /// <summary>
        /// Launcher parameters are accepted and discarded.
        /// </summary>
        public PluginParameters PluginParam { set { } }

        public bool RepositionAllowed { get { return true; } }

        public bool RestoreLocationAfterShutdown { get { return true; } }

        public bool RestoreSizeAfterShutdown { get { return true; } }

        public IL2LocalConfigRepositoryPluginHandle ConfigurationOptions { get { return _pluginConfigOptions; } }

        /// <summary>
        /// Explicit implementation that returns the form's screen position.
        /// </summary>
        Point IL2DotNetLauncherPlugin.Location { get { return base.Location; } }

        #endregion

        /// <summary>
        /// Chained assignments give each section header and its splitter menu item the same
        /// translated word. This runs at the end of OnLoad. The section titles are later replaced
        /// by English titles with filter stats whenever a grid raises OnFilterStatsChanged.
        /// </summary>
        private void PerformTranslations()
        {
            WorkingPositionsSection.Title = workingOrdersSplitMenuItem.Text = _translator.GetWord("Positions_OrdersToOpen");
            openPositonsSplitMenuItem.Text = OpenPositionsSection.Title = _translator.GetWord("Positions_OpenPositions");
            PortfolioSection.Title = "Portfolio";
            split5050MenuItem.Text = _translator.GetWord("Positions_Split5050");
            checkBoxSummary.Text = _translator.GetWord("Positions_SummaryView");
            labelPnL.Text = _translator.GetWord("Positions_ProfitLoss") + " :";
            DisplayCurrencyTT.SetToolTip(ButtonSetSlider5050, _translator.GetWord("Positions_TTSplit"));
            DisplayCurrencyTT.SetToolTip(ButtonSetSlider0, _translator.GetWord("Positions_TTOrdersToOpen"));
            DisplayCurrencyTT.SetToolTip(ButtonSetSlider100, _translator.GetWord("Positions_TTOpenPositions"));
            DisplayCurrencyTT.SetToolTip(CollapseAll, _translator.GetWord("Positions_TTCollapseAll"));
            DisplayCurrencyTT.SetToolTip(ExpandAll, _translator.GetWord("Positions_TTExpandAll"));
            DisplayCurrencyTT.SetToolTip(ButtonSetSliderRefresh, _translator.GetWord("Positions_TTRefreshPositions"));
            Text = _translator.GetWord("Positions_Name");
            // The DMA label text comes from the assembly resources, not from the translator.
            dmaWorkingOrder.Text = global::Positions.Properties.Resources.PositionsForm_PerformTranslations_DMA_working_orders;

        }

        /// <summary>
        /// Font changes are mirrored: a size and row height raised by one grid are applied to the
        /// other, so rows stay the same height across the splitter. The null check covers calls
        /// after DisposeForms.
        /// </summary>
        private void UpdateFontSizeFromOpenPositions(float fontsize, int rowheight)
        {
            if (WorkingOrders1 != null)
            {
                WorkingOrders1.SetFontSize(fontsize, rowheight);
            }
        }

        #region Update Font Size Methods
        private void UpdateFontSizeFromWorkingOrders(float fontsize, int rowheight)
        {
            if (OpenPositions1 != null)
            {
                OpenPositions1.SetFontSize(fontsize, rowheight);
            }
        }


        #endregion

        private void InitForm()
        {
        }


        /// <summary>
        /// update balance with values from client class.
        /// </summary>
        private void UpdateBalance(object sender, EventArgs args)
        {
            // Only ProfitCalculationEventArgs are handled; any other args are ignored.
            var pca = args as ProfitCalculationEventArgs;
            if (pca == null) return;
            // invoked on bg thread.
            try
            {
                if (_isClosing) return;
                // In portfolio view TotalPL belongs to UpdatePortfolioBalance, so open positions
                // figures are dropped here.
                if (_isPortfolioView)
                    return;
                if (args != null)
                {
                    if (!pca.Valid)
                    {
                        UpdateForInvalidBalance();
                        return;
                    }
                }

                // Invoke waits for the UI thread to write the label. An ObjectDisposedException
                // from a form being torn down is logged rather than thrown.
                if (InvokeRequired)
                {
                    Invoke(new UpdateProfitLoss(PutProfitLoss), new object[] { pca.ProfitLoss, pca.Currency });
                }
                else
                {
                    PutProfitLoss(pca.ProfitLoss, pca.Currency);
                }
            }
            catch (ObjectDisposedException ex) 
            { Logger.LogError("ObjectDisposedException Error in UpdateBalance method. The Error is " + ex); }
        }

        /// <summary>
        /// Signature used to pass PutProfitLoss through Invoke and BeginInvoke.
        /// </summary>
        private delegate void UpdateProfitLoss(decimal baseProfit, Currency cur);

        /// <summary>
        /// Portfolio counterpart of UpdateBalance, active only in portfolio view. It posts with
        /// BeginInvoke, so the calling thread does not wait.
        /// </summary>
        private void UpdatePortfolioBalance(object sender, ProfitCalculationEventArgs args)
        {
            // invoked on bg thread.
            try
            {
                if (_isClosing) return;
                if (!_isPortfolioView)
                    return;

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
                    BeginInvoke(new UpdateProfitLoss(PutProfitLoss), new Object[] { args.ProfitLoss, args.Currency });
                }
                else
                {
                    PutProfitLoss(args.ProfitLoss, args.Currency);
                }
            }
            catch (ObjectDisposedException ex) 
            { Logger.LogError("ObjectDisposedException Error in UpdatePortfolioBalance method. The Error is " + ex); }
        }

        /// <summary>
        /// Called from background threads. Invoke runs the update on the UI thread, and the tooltip
        /// explains the dash.
        /// </summary>
        private void UpdateForInvalidBalance()
        {

            Invoke((MethodInvoker)(() => 
            { 
                _plTt.SetToolTip(TotalPL, "Unable To Calculate As Some Positions Do Not Contain Closing Prices");
                TotalPL.Text = "-";
            } ));
        }
        /// <summary>
        /// Update Labels.
        /// </summary>
        /// <param name="baseProfit"></param>
        /// <param name="cr"></param>
        private void PutProfitLoss(decimal baseProfit, Currency  cr)
        {
            // Removes the invalid-balance tooltip set by UpdateForInvalidBalance.
            _plTt.RemoveAll();
            // The format is built around the currency's affixes. Prefix £ with an empty Postfix
            // gives £#,0.00, so 1234.5 shows as £1,234.50 and -1234.5 as -£1,234.50. Without a
            // currency the plain format is used and the tooltip reports Unknown.
            var format = "#,0.00";
            if (cr != null)
            {
                format = cr.Prefix + format + cr.Postfix;
                // The tooltip is rebuilt only when the currency name changes, since this runs on
                // every profit update.
                if (_strOutputCurrency == null || _strOutputCurrency != cr.DisplayName)
                {
                    _strOutputCurrency = cr.DisplayName;
                    UpdateDisplayCurrencyToolTip();
                }
            }
            else
            {
                _strOutputCurrency = "Unknown";
                UpdateDisplayCurrencyToolTip();
            }
            TotalPL.Text = baseProfit.ToString(format);
        }

        /// <summary>
        /// When called off the UI thread it re-posts itself with BeginInvoke and returns, so the
        /// body only runs on the UI thread. The value shown is args.ProfitLoss. Invalid args show a
        /// dash, and a null currency leaves the previous text. Null affixes count as empty; for
        /// example, Postfix " USD" with no prefix gives #,0.00 USD.
        /// </summary>
        private void PortfolioOnAggregateValueOfHoldingsChanged(object sender, ProfitCalculationEventArgs args)
        {
            if(InvokeRequired)
            {
                BeginInvoke(new EventHandler<ProfitCalculationEventArgs>(PortfolioOnAggregateValueOfHoldingsChanged), new[] {sender, args});
                return;
            }
            try
            {
                // Visibility follows the view on every event, so the value stays hidden outside
                // portfolio view while updates keep arriving.
                labelAggregateValueOfHoldings.Visible = _isPortfolioView;

                if(!args.Valid)
                {
                    labelAggregateValueOfHoldings.Text = "-";
                    return;
                }

                var cr = args.Currency;
                if(cr == null) return;

                string format = (cr.Prefix ?? string.Empty) + "#,0.00" + (cr.Postfix ?? string.Empty);
                var value = args.ProfitLoss;

                labelAggregateValueOfHoldings.Text = value.ToString(format);
            }
            catch(Exception ex)
            {
                Logger.LogError("Failed to update aggregate value of holdings", ex);
            }

        }

        #region Set Visibility Methods

        /// <summary>
        /// Collapse and expand act on all three grids, whichever view is showing.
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
        #endregion

        /// <summary>
        /// update the tool tip with the base currency name.
        /// </summary>
        private void UpdateDisplayCurrencyToolTip()
        {
            try
            {
                if (_translator == null) return;
                // In Default mode the tooltip names the last currency seen by PutProfitLoss: the
                // Positions_TTConvert1 word followed by, for example, " (GBP)". In any other mode
                // it shows the Positions_TTConvert2 word. Exceptions are logged, not thrown.
                if (OpenPositions1.GetDisplayCurrency() == DisplayCurrencyModes.Default)
                {
                    string strOutputCurrency = _translator.GetWord("Positions_TTConvert1");
                    if (_strOutputCurrency != null)
                    {
                        strOutputCurrency += string.Format(" ({0})", _strOutputCurrency);
                    }
                    DisplayCurrencyTT.SetToolTip(DisplayCurrency, strOutputCurrency);
                }
                else
                {
                    DisplayCurrencyTT.SetToolTip(DisplayCurrency, _translator.GetWord("Positions_TTConvert2"));
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to update display currency tooltip", ex);
            }
        }

        /// <summary>
        /// BaseCurrency switches to Default, and every other mode switches to BaseCurrency. The
        /// grid then recalculates deposit and P&amp;L, and the tooltip follows the new mode.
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

        private void Apply5050Split()
        {
            try
            {
                // Each panel gets half of the height left after the divider: height 268 and width
                // 5 give (268 - 5) / 2 = 131. A distance that fails CheckSplitterDistance is not
                // applied, so the SplitterDistance setter never receives an out-of-range value.
                // FixedPanel None lets both panels share later resizes.
                int distance = (Splitter.Height - Splitter.SplitterWidth) / 2;
                bool goodSplitDistance = CheckSplitterDistance(Splitter, distance);
                if (goodSplitDistance) { Splitter.SplitterDistance = distance; }
                Splitter.FixedPanel = FixedPanel.None;
            }
            catch (Exception ex)
            {
                Logger.LogError("The size of the position window is too small to accommodate the splitter, in 50/50 mode.", ex);
            }
        }
        /// <summary>
        /// Remains Open
        /// </summary>
        private void ApplyWorkingOrdersSplit()
        {
            try
            {
                // Pushes the divider down until Panel2 is at its minimum. Height 268,
                // Panel2MinSize 25 and width 5 give 238, which leaves working orders almost the
                // whole height. Fixing Panel2 keeps the open positions strip at that size when the
                // window resizes.
                int distance = Splitter.Height - Splitter.Panel2MinSize - Splitter.SplitterWidth;
                bool goodSplitDistance = CheckSplitterDistance(Splitter, distance);
                if (goodSplitDistance) { Splitter.SplitterDistance = distance; }
                Splitter.FixedPanel = FixedPanel.Panel2;

            }
            catch (Exception ex)
            {
                Logger.LogError("The size of the position window is too small to accommodate the splitter, in open orders mode.", ex);
            }
        }


        /// <summary>
        /// Remains open.
        /// </summary>
        private void ApplyOpenPositionsSplit()
        {
            try
            {
                // Shrinks Panel1 (working orders) to its minimum. Fixing Panel1 means later
                // resizes go to the open positions grid.
                int distance = Splitter.Panel1MinSize;
                bool goodSplitDistance = CheckSplitterDistance(Splitter, distance);
                if (goodSplitDistance) { Splitter.SplitterDistance = distance; }
                Splitter.FixedPanel = FixedPanel.Panel1;
            }
            catch (Exception ex)
            {
                Logger.LogError("The size of the position window is too small to accommodate the splitter, in open positions mode.", ex);
            }
        }

        /// <summary>
        /// Check that distance between panels is not less than min or max value 
        /// </summary>
        /// <param name="splitContainer">SplitContainer</param>
        /// <param name="distance">Distance between panels</param>
        /// <returns>TRUE if distance is good</returns>
        private bool CheckSplitterDistance(SplitContainer splitContainer, int distance)
        {
            // For the horizontal splitter, a distance passes when it is positive, at least
            // Panel1MinSize, and no more than Height minus Panel2MinSize. With height 268 and both
            // minimums at 25, values from 25 to 243 pass. Sizes are read from the Splitter field,
            // which is what every caller passes.
            if (splitContainer.Orientation == System.Windows.Forms.Orientation.Horizontal)
            {
                return distance > 0 && distance >= Splitter.Panel1MinSize && !(distance > Splitter.Height - Splitter.Panel2MinSize);
            }
            else if (splitContainer.Orientation == System.Windows.Forms.Orientation.Vertical)
            {
                return distance > 0 && distance > Splitter.Panel1MinSize && distance < Splitter.Width - Splitter.Panel2MinSize;
            }

            return false;
        }

        /// <summary>
        /// Same persist-if-changed pattern as split5050MenuItem_Click; ButtonSetSlider0 is also
        /// wired here.
        /// </summary>
        private void WorkingOrdersSplitMenuItemClick(object sender, EventArgs e)
        {
            ApplyWorkingOrdersSplit();
            if (_pluginConfigOptions.GetOption("PositionsSplitter") != TheTradebookPreferences.SPLITTER_MODE_ORDERS_TO_OPEN)
                _pluginConfigOptions.InformLauncherOfConfigChange("PositionsSplitter", TheTradebookPreferences.SPLITTER_MODE_ORDERS_TO_OPEN);
        }

        /// <summary>
        /// Wired both to the menu item and to ButtonSetSlider100.
        /// </summary>
        private void OpenPositonsSplitMenuItemClick(object sender, EventArgs e)
        {
            ApplyOpenPositionsSplit();
            if (_pluginConfigOptions.GetOption("PositionsSplitter") != TheTradebookPreferences.SPLITTER_MODE_OPEN_POS)
                _pluginConfigOptions.InformLauncherOfConfigChange("PositionsSplitter", TheTradebookPreferences.SPLITTER_MODE_OPEN_POS);
        }

        private void RefreshPositionsMenuItemClick(object sender, EventArgs e)
        {
            SetDmaWorkingOrderVisibility(_currentAccountDetails);
            // For LORROTEC users outside bet input, refresh needs both a valid combo entry and a
            // successful lookup. The DMA label is updated before those checks, so it is refreshed
            // even when the reset is refused.
            if (_accountManagerUm.IGUser && !_accountManagerUm.BetInputUser && !comboBox1.IsValid)
                return;

            if (_accountManagerUm.IGUser && !_accountManagerUm.BetInputUser && !_canRefresh)
                return;

            // The reset goes through PositionsController.DispatchCommand with a reason string that
            // ResetPosController logs.
            PositionsController.DispatchCommand(ResetPosController, "User Initiated");
        }

        #region Enter Account
        /// <summary>
        /// Once the combo text becomes valid, the selection handler runs as though the selection
        /// had changed. That handler ignores its arguments, so nulls are passed.
        /// </summary>
        private void ComboBox1OnValidationChanged(IValidatable validatable, bool isValid)
        {
            if (isValid)
            {
                ComboBox1SelectedValueChanged(null, null);
            }
        }

        /// <summary>
        /// Dictionary keys act as a set of account numbers: CFD sub-accounts first, then the master
        /// account, then accounts mapped in every non-physical profile, each kept once. The first
        /// loop adds without a check, so it expects CFD sub-account numbers to be distinct; a
        /// repeat would make Add throw.
        /// </summary>
        private IEnumerable<string> GetAllCFDAccounts()
        {
            Dictionary<string, string> accounts = new Dictionary<string, string>();
            foreach (var a in _accountManagerUm.CFDSubAccounts)
            {
                accounts.Add(a.Account, string.Empty);
            }
            // The master account joins the CFD list whatever its type, whereas
            // GetAllSharesAccounts adds it only when IsPhysicalAccount is true.
            if (!accounts.ContainsKey(_accountManagerUm.MasterAccount.Account))
            {
                accounts.Add(_accountManagerUm.MasterAccount.Account, string.Empty);
            }
            foreach (var p in ProfileManager.Instance.Profiles)
            {
                if (!p.IsPhysicalProfile)
                {
                    foreach (var a in p.map)
                    {
                        if (!accounts.ContainsKey(a.Key.Account))
                        {
                            accounts.Add(a.Key.Account, string.Empty);
                        }
                    }
                }
            }
            return accounts.Keys;
        }

        /// <summary>
        /// Physical counterpart: physical sub-accounts, the master account if it is physical, and
        /// accounts from physical profiles, each kept once.
        /// </summary>
        private IEnumerable<string> GetAllSharesAccounts()
        {
            Dictionary<string, string> accounts = new Dictionary<string, string>();
            foreach (var a in _accountManagerUm.PhysicalSubAccounts)
            {
                accounts.Add(a.Account, string.Empty);
            }
            if (!accounts.ContainsKey(_accountManagerUm.MasterAccount.Account) && _accountManagerUm.MasterAccount.IsPhysicalAccount)
            {
                accounts.Add(_accountManagerUm.MasterAccount.Account, string.Empty);
            }
            foreach (var p in ProfileManager.Instance.Profiles)
            {
                if (p.IsPhysicalProfile)
                {
                    foreach (var a in p.map)
                    {
                        if (!accounts.ContainsKey(a.Key.Account))
                        {
                            accounts.Add(a.Key.Account, string.Empty);
                        }
                    }
                }
            }
            return accounts.Keys;
        }

        /// <summary>
        /// Wraps a list of account numbers in a ProfileDefinition named Bogus, setting each account
        /// with a value of 0. This lets the grids take several accounts through the single
        /// IAllocationIdentifier they accept. An empty list gives a profile with no accounts.
        /// </summary>
        private IAllocationIdentifier CreateProfileWithAccounts(IEnumerable<string> accounts)
        {
            ProfileDefinition pd = new ProfileDefinition("Bogus");
            foreach (var account in accounts)
            {
                AccountDefinition a = new AccountDefinition(account);
                pd.SetAccount(a, 0);
            }

            return pd;
        }

        /// <summary>
        /// Loads every account into the grids at start-up, except for IGUser (account comes from
        /// elsewhere) and single-account mode (account comes from the combo). Holders of only
        /// physical sub-accounts get the portfolio layout; everyone else, including holders of both
        /// kinds, starts on CFD positions.
        /// </summary>
        private void SelectAllAccounts()
        {
            if (_accountManagerUm.IGUser) return;

            if (_isSingleAccountModeFeature) return;

            if (_accountManagerUm.HasPhysicalSubAccounts && !_accountManagerUm.HasCFDSubAccounts)
            {
                // panel3 moves into the portfolio header before TogglePanels strips its splitter
                // buttons. Adding a control to a new parent removes it from its old one.
                panelPortfolioSection.Controls.Add(panel3);
                TogglePanels(true);
                GetPhysicalPositions(GetAllSharesAccounts());
            }
            else
            {
                TogglePanels(false);
                GetCFDPositions(GetAllCFDAccounts());
            }
          
        }

        /// <summary>
        /// Gives the portfolio the identifier and hands null to the two CFD grids. GetCFDPositions
        /// does the reverse, so each call leaves one side with accounts.
        /// </summary>
        private void GetPhysicalPositions(IEnumerable<string> account)
        {
            IAllocationIdentifier allAccounts = CreateProfileWithAccounts(account);
            portfolio.SetAllocationIdentifier(allAccounts);
            WorkingOrders1.SetAllocationIdentifier(null);
            OpenPositions1.SetAllocationIdentifier(null);

        }

        private void GetCFDPositions(IEnumerable<string> account)
        {
            IAllocationIdentifier allAccounts = CreateProfileWithAccounts(account);
            WorkingOrders1.SetAllocationIdentifier(allAccounts);
            OpenPositions1.SetAllocationIdentifier(allAccounts);
            portfolio.SetAllocationIdentifier(null);
        }

        private void ComboBox1SelectedValueChanged(object sender, EventArgs e)
        {
            // Selection changes before load and the lookup itself run only for LORROTEC or
            // single-account mode when the account service exists, and the service is only created
            // when no tab control is built.
            if (!_isLoaded) return;
            // Without a selected allocator nothing changes.
            IAllocationIdentifier ia = comboBox1.SelectedAllocator;
            if (ia == null) return;
            if (_accountManagerUm.IGUser || _isSingleAccountModeFeature)
            {
                if (_accountService != null)
                {
                    if (comboBox1.SelectedAllocator != null)
                    {
                        // The lookup completes asynchronously in OnAccountLookupComplete, which
                        // records _canRefresh and loads the account.
                        _accountService.BeginAccountLookup(comboBox1.SelectedAllocator.Account,
                                                           OnAccountLookupComplete, null);
                    }
                }
            }
        }


        #endregion

        #region Sorting Context Menu
        /// <summary>
        /// Sorts the grid that owns the header menu in the current view: the portfolio in portfolio
        /// view, otherwise open positions. The column is the one reported by that grid's
        /// ColumnToBeSorted.
        /// </summary>
        void SortDescendingToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetColumnToBeSortedName(_isPortfolioView ? portfolio.ColumnToBeSorted : OpenPositions1.ColumnToBeSorted);
            SortGrid(System.ComponentModel.ListSortDirection.Descending, _isPortfolioView ? portfolio.Grid : OpenPositions1.Grid);
        }

        void SortAscendingToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetColumnToBeSortedName(_isPortfolioView ? portfolio.ColumnToBeSorted : OpenPositions1.ColumnToBeSorted);
            SortGrid(System.ComponentModel.ListSortDirection.Ascending, _isPortfolioView ? portfolio.Grid : OpenPositions1.Grid);
        }

        /// <summary>
        /// Market is displayed in the grid but sorted by the DisplayName field, so Market becomes
        /// DisplayName and any other name passes through. CompareOrdinal is case-sensitive, so
        /// market in lower case passes unchanged.
        /// </summary>
        private void SetColumnToBeSortedName(string columnName)
        {
            _columnToBeSorted = string.CompareOrdinal("Market", columnName) == 0 ? "DisplayName" : columnName;
        }

        private void SortGrid(ListSortDirection direction, GridGroupingControl grid)
        {
            // Without Ctrl held, existing sort columns are cleared and a click sorts by one
            // column. With Ctrl held, the new column is added to the existing ones for a
            // multi-column sort.
            if ((Control.ModifierKeys & Keys.Control) != Keys.Control) grid.TableDescriptor.SortedColumns.Clear();

            // A grouped column is re-sorted in place: its group descriptor is removed and a sort
            // descriptor with the new direction is inserted at the same index, so the nesting
            // order of groups is kept.
            if (grid.TableDescriptor.GroupedColumns.Contains(_columnToBeSorted))
            {
                int index = grid.TableDescriptor.GroupedColumns.IndexOf(_columnToBeSorted);
                grid.TableDescriptor.GroupedColumns.Remove(_columnToBeSorted);

                var sortDescriptor = new SortColumnDescriptor(_columnToBeSorted, direction);
                grid.TableDescriptor.GroupedColumns.Insert(index, sortDescriptor);
            }
            else
            {
                // With Summary view on, ungrouped columns are not sorted; any sort columns cleared
                // above stay cleared.
                if (checkBoxSummary.Checked) return;
                // The column is removed first, so sorting it again replaces its descriptor instead
                // of adding a second one.
                if (grid.TableDescriptor.SortedColumns.Contains(_columnToBeSorted)) grid.TableDescriptor.SortedColumns.Remove(_columnToBeSorted);
                System.Collections.IComparer comparer = null;
                // Columns that hold numbers, dates or periods as text get matching comparers. Any
                // other column gets a null comparer, which keeps the grid's default comparison.
                switch (_columnToBeSorted)
                {
                    case "Opening":
                        comparer = new TextNumberComparer();
                        break;
                    case "Date":
                    case "LastModifiedDate":
                        comparer = new TextDateComparer();
                        break;
                    case "Period":
                        comparer = new PeriodComparer();
                        break;
                }
                var sortDescriptor = new SortColumnDescriptor(_columnToBeSorted, direction);
                sortDescriptor.Comparer = comparer;
                grid.TableDescriptor.SortedColumns.Add(sortDescriptor);
            }
        }
        #endregion
        private void WorkingOrders1PositionUpdateEvent()
        {
            FlashWorkingOrders();
        }
        #region Flashing Positions
        /// <summary>
        /// Each update adds one flash unit. For example, three quick updates give 30, and the count
        /// never goes above 100.
        /// </summary>
        void FlashWorkingOrders()
        {
            _flashWorkingOrdersCount += MAX_FLASH;
            if (_flashWorkingOrdersCount > 100) _flashWorkingOrdersCount = 100;
        }

        void FlashOpenPositions()
        {
            _flashOpenPositionsCount += MAX_FLASH;
            if (_flashOpenPositionsCount > 100) _flashOpenPositionsCount = 100;
        }

        void FlashPortfolio()
        {
            _flashPortfolioCount += MAX_FLASH;
            if (_flashPortfolioCount > 100) _flashPortfolioCount = 100;
        }

        /// <summary>
        /// Returns 2 (blink) while the count is above MAX_FLASH, taking 10 per tick. Returns 1
        /// (steady highlight) while 1 to 10 remain, taking 1 per tick. Returns 0 when the count is
        /// empty. One update (10) gives ten seconds of steady highlight; two updates (20) give one
        /// blink tick, 20 to 10, then ten steady ticks.
        /// </summary>
        int UpdateFlash(ref int iFlashObject)
        {
            if (iFlashObject > 0)
            {
                while (iFlashObject > MAX_FLASH)
                {
                    iFlashObject = iFlashObject - MAX_FLASH;
                    return 2;
                }
                iFlashObject = iFlashObject - 1;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Passing false stops and releases the timer and does nothing when there is none, so both
        /// OnFormClosing and Dispose can call it. Passing true creates a new timer each time,
        /// ticking every second to drive FlashUpdate.
        /// </summary>
        void InitFlashTimer(bool init)
        {
            if (init)
            {
                _flashTimer = new Timer();
                _flashTimer.Tick += OnFlashTimer;
                _flashTimer.Interval = 1000;
                _flashTimer.Start();
            }
            else
            {
                if (_flashTimer != null)
                {
                    _flashTimer.Tick -= OnFlashTimer;
                    _flashTimer.Dispose();
                    _flashTimer = null;
                }
            }
        }

        /// <summary>
        /// Puts the PositionsController status into the window title, for example "Positions - "
        /// followed by the status text.
        /// </summary>
        private void UpdateControllerStats(object data)
        {
            PositionsController pc = PositionsController.Instance;
            PositionControllerStatus controllerStatus = pc.Status;
            UpdateTitle("Positions - " + controllerStatus.ToString());
        }

        /// <summary>
        /// Posts to the UI thread with BeginInvoke when needed, so the caller does not wait.
        /// </summary>
        private void UpdateTitle(string title)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(UpdateTitle), new Object[] { title });
            }
            else
            {
                this.Text = title;
            }
        }

        /// <summary>
        /// Runs every second for the working orders header: blink by toggling while the budget is
        /// high, hold the highlight while it is low, and restore the normal colours once it is used
        /// up.
        /// </summary>
        private void FlashUpdate()
        {
            int flash = UpdateFlash(ref _flashWorkingOrdersCount);
            if (flash > 1)
            {
                // flash rapidly.
                _isFlashStateWk = !_isFlashStateWk ? FlashSection(WorkingPositionsSection) : RestoreSection(WorkingPositionsSection);

            }
            else if (flash > 0)
            {
                // The steady phase only turns the highlight on when it is off, so a blink phase
                // that ended on normal colours finishes highlighted.
                if (!_isFlashStateWk)
                {
                    _isFlashStateWk = FlashSection(WorkingPositionsSection);
                }
            }
            else if (_isFlashStateWk)
            {
                _isFlashStateWk = RestoreSection(WorkingPositionsSection);
            }
            // Open positions go through the same three states with their own count and flag.
            flash = UpdateFlash(ref _flashOpenPositionsCount);
            if (flash > 1)
            {
                // flash rapidly.
                _isFlashStateOp = !_isFlashStateOp ? FlashSection(OpenPositionsSection) : RestoreSection(OpenPositionsSection);

            }
            else if (flash > 0)
            {
                if (!_isFlashStateOp)
                {
                    _isFlashStateOp = FlashSection(OpenPositionsSection);
                }
            }
            else if (_isFlashStateOp)
            {
                _isFlashStateOp = RestoreSection(OpenPositionsSection);
            }            
        }

        /// <summary>
        /// Timer resolves to System.Windows.Forms.Timer here, whose Tick runs on the UI thread, so
        /// the direct branch is the usual path.
        /// </summary>
        private void OnFlashTimer(object o, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(FlashUpdate));
            }
            else
            {
                FlashUpdate();
            }
        }

        /// <summary>
        /// Paints a header orange with black text, and Invalidate makes the new colours draw.
        /// Returns true so the caller stores the highlighted state.
        /// </summary>
        bool FlashSection(SectionControl section)
        {
            section.ColourOfBottomHalf      = Color.FromArgb(224, 128, 64);
            section.ColourOfTopHalfBottomGradient = Color.FromArgb(224, 128, 64);
            section.ColourOfTopHalfTopGradient = Color.FromArgb(112, 64, 32);
            section.ForeColor = Color.Black;
            section.TitleColour = Color.Black;
            section.Invalidate();
            return true;
        }

        /// <summary>
        /// Restores the colours the designer gives WorkingPositionsSection and
        /// OpenPositionsSection. Returns false so the caller stores the normal state.
        /// </summary>
        bool RestoreSection(SectionControl section)
        {
            section.ColourOfBottomHalf      = Color.FromArgb(34, 34, 34); // h:0   b: 13
            section.ColourOfTopHalfBottomGradient = Color.FromArgb(78, 78, 78);  // h 0   b: 30
            section.ColourOfTopHalfTopGradient = Color.FromArgb(34, 34, 34); // h 0  b : 13
            section.ForeColor = Color.White;
            section.TitleColour = Color.White;
            section.Invalidate();
            return false;
        }


        #endregion

        #region TabControl
        /// <summary>
        /// Adds the positions and portfolio panels as tabs inside panel4, passing true for the
        /// first and false for the second. The tab control's own context menu is turned off, and
        /// its reset button is wired to clearing the shared account identifiers.
        /// </summary>
        private void InitializeTabControl()
        {
            if (tabControl1 != null)
            {
                tabControl1.HidePicture();
                tabControl1.EnableContextMenu = false;
                tabControl1.Tabs.Add(_positionsTitle, panel5, true, -1);
                tabControl1.Tabs.Add(_portfolioTitle, panelPortfolio, false, -1);

                tabControl1.SelectionChanged += TabControl1SelectionChanged;
                tabControl1.ShowResetButton = true;
                tabControl1.ResetClicked += tabControl1_ResetClicked;
                panel4.Controls.Add(tabControl1);
            }
        }
        #endregion
        #region Account Lookup

        /// <summary>
        /// The async lookup callback runs off the UI thread. _canRefresh records whether the
        /// account resolved. The refresh button checks it for LORROTEC non-bet-input users, so an
        /// unknown account blocks refresh.
        /// </summary>
        private void OnAccountLookupComplete(IAsyncResult ar)
        {
            try
            {
                // On success the account loads on the UI thread. An IdentifierNotFoundException
                // from EndAccountLookup blocks refresh and logs the account.
                var accountDetails = _accountService.EndAccountLookup(ar);
                _canRefresh = true;
                AccountFound(accountDetails);
            }
            catch (IdentifierNotFoundException ex)
            {
                _canRefresh = false;
                AccountNotFound(ex.Identifier);
            }
        }

        private void AccountFound(IAccountDetails accountDetails)
        {
            // Loading touches controls, so it is posted to the UI thread when this is called from
            // the lookup callback.
            Logger.LogInfo(Tag + "Got account details for " + accountDetails.Account);
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => ProcessResultsForAccountSiteType(accountDetails)));
            }
            else
            {
                ProcessResultsForAccountSiteType(accountDetails);
            }
        }

        private void AccountNotFound(string account)
        {
            Logger.LogError(Tag + "Could not obtain details for account: " + account + ", unable to request Instrument distance rules!");
        }
        #endregion
        /// <summary>
        /// Loads the single looked-up account. A physical account gets the portfolio layout with
        /// panel3 moved into its header. Any other account, for example CFD account ABC123, becomes
        /// a one-entry profile given to working orders and open positions.
        /// </summary>
        private void ProcessResultsForAccountSiteType(IAccountDetails accountDetails)
        {
            var l = new List<string>();
            l.Add(accountDetails.Account);
            if (accountDetails.IsPhysicalAccount)
            {
                panelPortfolioSection.Controls.Add(panel3);
                TogglePanels(true);
                GetPhysicalPositions(l);
            }
            else
            {
                TogglePanels(false);
                GetCFDPositions(l);
            }
        }

        #region Settings Serialization
        /// <summary>
        /// Adds an element carrying a Value attribute under the root; ("ScreenLeft", "100") writes
        /// &lt;ScreenLeft Value="100" /&gt;.
        /// </summary>
        private void AddNodeWithValue(XmlDocument doc, string strNode, string strValue)
        {
            XmlElement rootNode = doc.DocumentElement;
            XmlAttribute attributeElement = doc.CreateAttribute("Value");
            attributeElement.Value = strValue;
            XmlElement element = doc.CreateElement(strNode);
            element.Attributes.Append(attributeElement);
            rootNode.AppendChild(element);
        }

        /// <summary>
        /// Adds an empty child element under the root for a grid to write its own settings into.
        /// </summary>
        private XmlNode AddParentNode(XmlDocument doc, string strNode)
        {
            XmlElement rootNode = doc.DocumentElement;
            XmlElement element = doc.CreateElement(strNode);
            rootNode.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Writes a gzip-compressed XML document. It holds window position and size plus the
        /// consideration and currency options as Value attributes, then WorkingPositions and
        /// OpenPositions nodes that each grid fills. Errors are logged and swallowed so the close
        /// goes on, and RemoteConfigService.SetPositionsConfig is called only after a successful
        /// write.
        /// </summary>
        private void SerializeLocalData()
        {
            try
            {
                var doc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement root = doc.CreateElement("Doc");
                // InsertBefore with a null reference node appends, so the declaration comes first
                // and the Doc root follows it.
                doc.InsertBefore(xmldecl, doc.DocumentElement);
                doc.AppendChild(root);

                AddNodeWithValue(doc, "ShowConsideration", OpenPositions1.ShowingConsideration.ToString());
                AddNodeWithValue(doc, "DisplayCurrency", OpenPositions1.GetDisplayCurrency().ToString());
                AddNodeWithValue(doc, "ScreenLeft", Left.ToString());
                AddNodeWithValue(doc, "ScreenTop", Top.ToString());
                AddNodeWithValue(doc, "ScreenWidth", Width.ToString());
                AddNodeWithValue(doc, "ScreenHeight", Height.ToString());

                XmlNode workingNode = AddParentNode(doc, "WorkingPositions");
                WorkingOrders1.Serialise(doc, workingNode);
                XmlNode openNode = AddParentNode(doc, "OpenPositions");
                OpenPositions1.Serialise(doc, openNode);

                // FileMode.Create replaces any earlier file. The writer is disposed first, which
                // closes the gzip stream and the file beneath it.
                using (var outputStream = new System.IO.Compression.GZipStream(new System.IO.FileStream(GetFilePath(), System.IO.FileMode.Create), System.IO.Compression.CompressionMode.Compress))
                using (var writer = new XmlTextWriter(outputStream, null))
                {
                    writer.Formatting = Formatting.Indented;
                    doc.WriteTo(writer);
                    writer.Flush();
                }
                RemoteConfigService.Instance.SetPositionsConfig();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, "Error Writing Positions Config", ex);
            }
        }

        private string GetFilePath()
        {
            return _defaultPath;
        }

        /// <summary>
        /// Returns null for a node without attributes. TryParse treats null as a failure, so the
        /// numeric and boolean cases skip such nodes.
        /// </summary>
        private string ReadValueAttribute(XmlNode node)
        {
            return node.Attributes.Count > 0 ? node.Attributes["Value"].Value : null;
        }

        /// <summary>
        /// Reads the file written by SerializeLocalData. If the file is missing, empty, or fails to
        /// decompress or parse, every setting keeps its current value. Unknown element names are
        /// ignored. An exception while applying nodes stops at that node, and nodes applied before
        /// it remain applied.
        /// </summary>
        private void DeserializeLocalData()
        {
            XmlDocument doc = null;
            try
            {
                var fi = new System.IO.FileInfo(GetFilePath());
                if (fi.Exists && fi.Length > 0)
                {
                    using (var s = new System.IO.Compression.GZipStream(new System.IO.FileStream(fi.FullName, System.IO.FileMode.Open), System.IO.Compression.CompressionMode.Decompress))
                    {
                        doc = new XmlDocument();
                        doc.Load(s);
                    }
                }
            }
            catch (Exception ex)
            {
                doc = null;
                Logger.Log(LogLevel.Error, "Exception in DeserializeLocalData method. The Error is " + ex);
            }

            if (doc == null) return;
            try
            {
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "ShowConsideration":
                            {
                                bool bShowConsideration;
                                if (Boolean.TryParse(ReadValueAttribute(node), out bShowConsideration))
                                {
                                    OpenPositions1.ShowingConsideration = bShowConsideration;
                                }
                                break;
                            }
                        case "DisplayCurrency":
                            {
                                var sOption = ReadValueAttribute(node);
                                if (Enum.IsDefined(typeof(DisplayCurrencyModes), sOption))
                                {
                                    OpenPositions1.SetDisplayCurrency((DisplayCurrencyModes)Enum.Parse(typeof(DisplayCurrencyModes), sOption, false));
                                    UpdateDisplayCurrencyToolTip();
                                }
                                break;
                            }
                        case "ScreenLeft":
                            {
                                int screenLeft;
                                // Zero, negative or unreadable positions are ignored. Larger ones
                                // are clamped so at least 50 pixels stay on the virtual screen; a
                                // saved left of 3000 on a 1920-wide virtual screen becomes 1870.
                                if (!Int32.TryParse(ReadValueAttribute(node), out screenLeft) || screenLeft <= 0)
                                {

                                }
                                else
                                {
                                    Left = Math.Min(screenLeft, SystemInformation.VirtualScreen.Width - 50);
                                }
                                break;
                            }
                        case "ScreenTop":
                            {
                                int screenTop;
                                if (!Int32.TryParse(ReadValueAttribute(node), out screenTop) || screenTop <= 0)
                                {

                                }
                                else
                                {
                                    Top = Math.Min(screenTop, SystemInformation.VirtualScreen.Height - 50);
                                }
                                break;
                            }
                        case "ScreenWidth":
                            {
                                int screenWidth;
                                // Any positive size is applied as saved, with no clamp.
                                if (!Int32.TryParse(ReadValueAttribute(node), out screenWidth) || screenWidth <= 0)
                                {

                                }
                                else
                                {
                                    Width = screenWidth;
                                }
                                break;
                            }
                        case "ScreenHeight":
                            {
                                int screenHeight;
                                if (!Int32.TryParse(ReadValueAttribute(node), out screenHeight) || screenHeight <= 0)
                                {

                                }
                                else
                                {
                                    Height = screenHeight;
                                }
                                break;
                            }
                        // Parsed as a FixedPanel name such as Panel1. This case has its own try,
                        // so a bad value only logs and later nodes are still read.
                        case "PanelLock":
                            {
                                try
                                {
                                    FixedPanel fixedPanel = (FixedPanel)Enum.Parse(typeof(FixedPanel), ReadValueAttribute(node));
                                    Splitter.FixedPanel = fixedPanel;
                                }
                                catch(Exception ex)
                                {
                                    Logger.Log(LogLevel.Error, "Error reading config", ex);
                                }
                                break;
                            }
                        // Each grid section passes its node back to the grid that wrote it.
                        case "WorkingPositions":
                            {
                                WorkingOrders1.Deserialize(node);
                                break;
                            }
                        case "OpenPositions":
                            {
                                OpenPositions1.Deserialize(node);
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, "Error reading config", ex);
            }
        }

        #endregion
        /// <summary>
        /// Test hooks that look up a deal in a grid by its DealID.
        /// </summary>
        public PositionDefinition TestGetWo(string dealID)
        {
            return WorkingOrders1.TEST_GetWO(dealID);
        }

        public PositionDefinition TestGetOrderToOpen(string dealID)
        {
            return OpenPositions1.TEST_GetOpen(dealID);
        }


        /// <summary>
        /// Asks the identity coordinator for a coordination token with a 30 000 ms timeout;
        /// completion is handled in OnCoordinationTokenComplete.
        /// </summary>
        private void tabControl1_ResetClicked(object sender, EventArgs e)
        {
            _identityCoordinator.BeginAcquireIdentityCoordinationToken(30 * 1000, OnCoordinationTokenComplete, null);
        }

        /// <summary>
        /// Clears both the identifier and the account identifier through services from the token's
        /// coordinator factory. The using block releases the token afterwards.
        /// </summary>
        private void OnCoordinationTokenComplete(IAsyncResult ar)
        {
            try
            {
                using (var coordinationToken = _identityCoordinator.EndAcquireIdentityCoordinationToken(ar))
                {
                    var coordinator = coordinationToken.Coordinator;

                    var factory = coordinator.Factory;

                    var identifierService = factory.CreateIdentifierService();

                    var accountIdentifierService = factory.CreateAccountIdentifierService();
                    identifierService.UpdateIdentifier(null);
                    accountIdentifierService.UpdateIdentifier(null);
                }
            }
            catch (TokenAcquisitionException)
                { //Let's attempt,to clear IDs, 
                  //if lost to another instance that's fine since coordinator on other instance will broadcast blank id
            }
        }

        /// <summary>
        /// Tab 0 is positions and tab 1 is portfolio, by insertion order in InitializeTabControl. A
        /// grid is brought to the front when it has data and sent back when it is empty. The title
        /// change is posted with BeginInvoke, so it applies after this handler returns.
        /// </summary>
        private void TabControl1SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.NewIndex == 0)
            {
                BeginInvoke((MethodInvoker)(() => Text = _positionsTitle));
                if (OpenPositions1.HasData) { OpenPositions1.Grid.BringToFront(); }
                else { OpenPositions1.Grid.SendToBack(); }
                if (WorkingOrders1.HasData) { WorkingOrders1.Grid.BringToFront(); }
                else { WorkingOrders1.Grid.SendToBack(); }
            }
            if (e.NewIndex == 1)
            {
                BeginInvoke((MethodInvoker)(() => Text = _portfolioTitle));
                if (portfolio.HasData) { portfolio.Grid.BringToFront(); }
                else { portfolio.Grid.SendToBack(); }
            }
            // Outside LORROTEC and bet input, switching tabs also moves panel3, swaps the summary
            // panel and reloads the matching accounts. Otherwise only the currency button is
            // toggled.
            if (!UserManager.IsIGUser && !_isBetInput)
            {
                // Tabs are matched by name against the titles used when they were added.
                if (tabControl1.Tabs[e.NewIndex].Name == _portfolioTitle)
                {
                    panelPortfolioSection.Controls.Add(panel3);
                    TogglePanels(true);
                    UpdateDisplayCurrencyVisibility(false);
                    GetPhysicalPositions(GetAllSharesAccounts());
                }
                else if (tabControl1.Tabs[e.NewIndex].Name == _positionsTitle)
                {
                    TogglePanels(false);
                    UpdateDisplayCurrencyVisibility(true);
                    GetCFDPositions(GetAllCFDAccounts());
                }

            }
            else
                {
                if (tabControl1.Tabs[e.NewIndex].Name == _portfolioTitle)
                {
                    UpdateDisplayCurrencyVisibility(false);
                }
                else if (tabControl1.Tabs[e.NewIndex].Name == _positionsTitle)
                {
                    UpdateDisplayCurrencyVisibility(true);
                }

            }


        }

        /// <summary>
        /// Switches the shared controls between the two layouts by re-parenting them. For
        /// portfolio, the three splitter buttons leave panel3, the summary and header panels move
        /// to panelPortfolio, and refresh moves to x = 3, where the first splitter button was. For
        /// positions, the buttons return, panel3 and the summary go back to panelAllPositions, and
        /// refresh returns to x = 97.
        /// </summary>
        private void TogglePanels(bool isPortfolio)
        {
            UpdateDisplayCurrencyVisibility(!isPortfolio);

            if (isPortfolio)
            {
                PanelControlsAction(panel3.Controls.Remove);
                panelPortfolio.Controls.Add(panelSummarySection);
                panelPortfolio.Controls.Add(panelPortfolioSection);
                PortfolioVisible(true);
                SetSummaryControlState(true, panelPortfolio, false);
                AdjustRefreshForPortfolio(new Point(3, ButtonSetSliderRefresh.Location.Y), _portfolioTitle);
                return;
            }

            // The Contains check keeps the buttons from being added again when they are already in
            // the positions layout.
            if (!panel3.Controls.Contains(ButtonSetSlider5050))
            {
                PanelControlsAction(panel3.Controls.Add);
            }
            PortfolioVisible(false);
            panelAllPositions.Controls.Add(panel3);
            panelAllPositions.Controls.Add(panelSummarySection);
            SetSummaryControlState(false, null, true);
            AdjustRefreshForPortfolio(new Point(97, ButtonSetSliderRefresh.Location.Y), _positionsTitle);
        }

        private void UpdateDisplayCurrencyVisibility(bool isVisible)
        {
            DisplayCurrency.Visible = isVisible;

        }

        /// <summary>
        /// panel5 and panelPortfolio are both docked Fill in the single-pane layout, so visibility
        /// decides which one shows.
        /// </summary>
        private void PortfolioVisible(bool isVisible)
        {
            panel5.Visible = !isVisible;
            panelPortfolio.Visible = isVisible;
        }

        private void PanelControlsAction(ControlAction action)
        {
            action(ButtonSetSlider5050);
            action(ButtonSetSlider0);
            action(ButtonSetSlider100);
        }

        /// <summary>
        /// The title is posted with BeginInvoke, so it applies after the current handler finishes.
        /// </summary>
        private void AdjustRefreshForPortfolio(Point point, string title)
        {
            ButtonSetSliderRefresh.Location = point;
            BeginInvoke((MethodInvoker)(() => Text = title));
        }

        private void CollapseExpandSummaryButtons(bool visible)
        {
            CollapseAll.Visible = visible;
            ExpandAll.Visible = visible;
        }

        /// <summary>
        /// Month grouping is offered only to bet-input users; SetSummaryControlState applies the
        /// same rule on each layout switch.
        /// </summary>
        private void EnableCheckBoxSummaryByMonth()
        {
            if (!UserManager.IsBetInputUser)
            {
                checkBoxSummaryByMonth.Visible = false;
                checkBoxSummaryByMonth.Enabled = false;
            }
        }

        /// <summary>
        /// Flips the setting through the property, so the launcher option and the button images
        /// change together.
        /// </summary>
        private void soundButton_Click(object sender, EventArgs e)
        {
            UseSoundNotification = !_useSoundNotification;
        }


        /// <summary>
        /// The setter reports to the launcher only when the stored PositionsSounds option parses as
        /// a bool and differs from the new value; an unparseable stored option sends nothing. All
        /// three button images are swapped so the icon matches in every button state.
        /// </summary>
        public bool UseSoundNotification
        {
            get { return _useSoundNotification; }
            set
            {
                bool bOldValue;

                if (Boolean.TryParse(_pluginConfigOptions.GetOption("PositionsSounds"), out bOldValue) && (bOldValue != value))
                {
                    _pluginConfigOptions.InformLauncherOfConfigChange("PositionsSounds", value.ToString());
                }
                _useSoundNotification = value;


                soundButton.Normal = soundButton.Depressed = soundButton.Highlit = value == true ? global::Positions.Properties.Resources.Sound_Icon : global::Positions.Properties.Resources.Sound_Off_Icon;
            }
        }



        #region Initialize

        /// <summary>
        /// Order matters here. Event wiring, account selection and DeserializeLocalData all run
        /// before _isLoaded is set, so combo events during start-up are ignored, and the validation
        /// handler is attached only afterwards.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The path may be rewritten here, before DeserializeLocalData or SerializeLocalData
            // uses it.
            StringTemplates.Replace(ref _defaultPath);

            InitForm();

            InitFlashTimer(true);

            OpenPositions1.OnProfitChange                  += UpdateBalance;

            OpenPositions1.FontSizeUpdate                  += UpdateFontSizeFromOpenPositions;

            WorkingOrders1.FontSizeUpdate                  += UpdateFontSizeFromWorkingOrders;

            OpenPositions1.FontSizeUpdateMenuItems         += UpdateFontSizeMenuItems;

            WorkingOrders1.FontSizeUpdateMenuItems         += UpdateFontSizeMenuItems;

            WorkingOrders1.PositionUpdateEvent             += WorkingOrders1PositionUpdateEvent;

            OpenPositions1.PositionUpdateEvent             += OpenPositions1_PositionUpdateEvent;

            OpenPositions1.OnFilterStatsChanged            += OpenPositions1_OnFilterStatsChanged;

            WorkingOrders1.OnFilterStatsChanged            += WorkingOrders1_OnFilterStatsChanged;

            portfolio.OnFilterStatsChanged                 += portfolio_OnFilterStatsChanged;

            portfolio.AggregateValueOfHoldingsChanged      += PortfolioOnAggregateValueOfHoldingsChanged;

            portfolio.BalanceChanged                       += UpdatePortfolioBalance;

            portfolio.PositionUpdateEvent                  += FlashPortfolio;

            // Both splitter sections share SliderMenu.
            OpenPositionsSection.         ContextMenuStrip =  SliderMenu;
            WorkingPositionsSection.      ContextMenuStrip =  SliderMenu;

            if (UserManager.HasFeature("SingleAccountMode"))
            {
                _isSingleAccountModeFeature = true;
            }


            if (Assembly.GetEntryAssembly() != null) // Not in unit test mode
            {
                SelectAllAccounts();
            }

            // IGUser shows the account combo with auto-complete. Single-account mode restricts the
            // combo to sub-accounts. Other users have it hidden, since SelectAllAccounts has
            // already loaded everything.
            if (_accountManagerUm.IGUser)
            {
                textBoxAccount.Visible = false;
                labelAccount.Visible = true;
                comboBox1.IGUserOverride = true;
                comboBox1.Visible = true;
                comboBox1.EnableAutoComplete = true;
            }
            else
            {
                if (_isSingleAccountModeFeature)
                {
                    textBoxAccount.Visible = false;
                    labelAccount.Visible = true;
                    comboBox1.Width -= 18; // Reduce size to leave room for refresh button
                    comboBox1.OnlySelectSubAccounts = true;
                    comboBox1.ShowAccounts = true;
                    comboBox1.ShowProfiles = false;
                    comboBox1.IGUserOverride = true;
                    comboBox1.ClearSelection();
                    comboBox1.Visible = true;
                    comboBox1.EnableAutoComplete = true;
                }
                else
                {
                    textBoxAccount.Visible = false;
                    labelAccount.Visible = false;
                    comboBox1.Visible = false;
                    comboBox1.EnableAutoComplete = false;
                }
            }

            // Bet-input IGUser mode hides the combo that the IGUser branch above showed, and only
            // this mode shows contract expiry dates.
            if (_isBetInput && _accountManagerUm.IGUser) //IGUser in BetInput mode
            {
                comboBox1.Visible = false;
                comboBox1.EnableAutoComplete = false;
                ButtonSetSliderRefresh.Visible = false;
                OpenPositions1.ShowContractExpriryDate();
            }
            else
            {
                OpenPositions1.HideContractExpriryDate();
            }

            UpdateDisplayCurrencyToolTip();

            // Saved settings are applied after the grids are wired and the currency tooltip has
            // its first text.
            DeserializeLocalData();

            _isLoaded = true;

            comboBox1.ValidationChanged  +=  ComboBox1OnValidationChanged;

            // Open positions and portfolio share one header menu and its Clear Filter item.
            // Working orders get their own menu, whose sort items act on WorkingOrders1.Grid.
            OpenPositions1.HeaderContextMenuStrip = headerContextMenuStrip;
            OpenPositions1.SetMenu(clearFiltertoolStripMenuItem1);

            portfolio.HeaderContextMenuStrip = headerContextMenuStrip;
            portfolio.SetMenu(clearFiltertoolStripMenuItem1);

            WorkingOrders1.HeaderContextMenuStrip = contextMenuStrip1;
            WorkingOrders1.SetMenu(toolStripMenuItem4);

            PerformTranslations();

            if (_isBetInput || _accountManagerUm.IGUser)
            {
                _identityCoordinator.AccountIdentifierChanged += IdentityCoordinatorOnAccountIdentifierChanged;
                _identityCoordinator.RefreshStarted += IdentityCoordinatorOnRefreshStarted;
                if (CALRIRIX.Business.TradeBook.TradeBook.Instance.Repository != null) CALRIRIX.Business.TradeBook.TradeBook.Instance.Repository.OrderUpdateEvent += Repository_OrderUpdateEvent;
            }

            // The initial account uses a loaded identifier's details, otherwise the blank details
            // set at construction. The client and power of attorney panels are then docked at the
            // top of panel4 in positions mode.
            if (_isBetInput && _accountManagerUm.IGUser)
            {
                if (_identityCoordinator.AccountIdentifier != null && _identityCoordinator.AccountIdentifier.IsLoaded)
                {
                    _currentAccountDetails = _identityCoordinator.AccountIdentifier.Details;
                    UpdateAccountDetails(_currentAccountDetails);
                }
                else
                {
                    UpdateAccountDetails(_currentAccountDetails);
                }

                _clientInfoPanel = new NewAccountInfoPanel();
              
                _clientInfoPanel.Dock = DockStyle.Top;
                _clientInfoPanel.CreateControl();

                _accountInfoPanel = new NewPowerOfAttorneyPanel();
              
                _accountInfoPanel.Dock = DockStyle.Top;
                _accountInfoPanel.CreateControl();
                
                panel4.Controls.Add(_accountInfoPanel);
                panel4.Controls.Add(_clientInfoPanel);
                
                _clientInfoPanel.PositionsMode = true;
                _accountInfoPanel.PositionsMode = true;
                _accountInfoPanel.IdentifierLookupFailure += AccountInfoPanelOnIdentifierLookupFailure;
            }
            else if (!_accountManagerUm.IGUser && _isPortfolioView)
            {
                ButtonSetSliderRefresh.Location = new Point(3, ButtonSetSliderRefresh.Location.Y);
                this.Text = _portfolioTitle;
            }

            SetDmaWorkingOrderVisibility(_currentAccountDetails);
            EnableCheckBoxSummaryByMonth();

            // Every 500 ms the grid models are sampled through PositionsController. OnFormClosing
            // stops and disposes this timer.
            _modelSampleTimer = new Timer();
            _modelSampleTimer.Tick += modelSampleTimer_Tick;
            _modelSampleTimer.Interval = 500;
            _modelSampleTimer.Start();
            InitSounds();
        }

        private void UpdateFontSizeMenuItems(string param)
        {
            if (OpenPositions1 != null)
            {
                OpenPositions1.SetFontSizeUpdateMenuItems(param);
            }
            if (WorkingOrders1 != null)
            {
                WorkingOrders1.SetFontSizeUpdateMenuItems(param);
            }
        }

        /// <summary>
        /// Merges sounds. PositionAddedOrRemoved starts the one-shot timer when it is idle, and the
        /// tick plays one sound and stops the timer. Changes at 0 s, 0.5 s and 1.5 s give a single
        /// sound at 2 s. The setting is checked again at tick time, so turning sound off in between
        /// silences it.
        /// </summary>
        private void InitSounds()
        {
            OpenPositions1.RegisterSoundPlayerInterest(this);
            bool bValue;
            if (Boolean.TryParse(_pluginConfigOptions.GetOption("PositionsSounds"), out bValue))
                UseSoundNotification = bValue;
            _soundFilterTimer.Interval = SoundFilterIntervalSecs * 1000;
            _soundFilterTimer.Tick += delegate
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
        /// Each grid is checked for null because DisposeForms clears the fields during close.
        /// </summary>
        private void SampleModel(object sender)
        {
            if (OpenPositions1 != null)
            {
                OpenPositions1.SampleModel();
            }
            if (WorkingOrders1 != null)
            {
                WorkingOrders1.SampleModel();
            }
            if (portfolio != null)
            {
                portfolio.SampleModel();
            }
        }

        /// <summary>
        /// Titles become fixed English text with the filter stats appended, replacing the
        /// translated titles from PerformTranslations.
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

        private void Repository_OrderUpdateEvent(OrderUpdate orderUpdate)
        {
            if (orderUpdate.Order == null || orderUpdate.Order.Account == null || _currentAccountDetails == null || string.IsNullOrEmpty(_currentAccountDetails.Account))
            {
            }
        }

        /// <summary>
        /// A coordinator-initiated refresh resets positions the same way as the refresh button,
        /// with its own reason string.
        /// </summary>
        private void IdentityCoordinatorOnRefreshStarted(object sender, EventArgs eventArgs)
        {
            PositionsController.DispatchCommand(ResetPosController, "Identity Coordinator Refresh");
        }

        /// <summary>
        /// Runs through DispatchCommand. It logs the reason and then resets every
        /// PositionsController session.
        /// </summary>
        private void ResetPosController(string reason)
        {
            Logger.LogInfo("Positions refreshing with reason : " + reason);
            PositionsController pc = PositionsController.Instance;
            pc.ResetAllSessions();
        }

        /// <summary>
        /// The DMA label shows only for IGUser accounts with a live DMA order in the trade book
        /// repository. Without IGUser, a repository or details, it is hidden.
        /// </summary>
        private void SetDmaWorkingOrderVisibility(IAccountDetails accountDetails)
        {
            var visible = false;
            if (_accountManagerUm.IGUser)
            {
                if ((CALRIRIX.Business.TradeBook.TradeBook.Instance.Repository != null) && (accountDetails != null))
                {
                    visible = CALRIRIX.Business.TradeBook.TradeBook.Instance.Repository.TryAccountHasLiveDMAOrder(accountDetails.Account);
                }
            }
            UpdateWorkingOrderLabel(visible);
        }

        /// <summary>
        /// Invoke blocks the calling thread until the UI thread has set the visibility.
        /// </summary>
        private void UpdateWorkingOrderLabel(bool visible)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => UpdateWorkingOrderLabel(visible)));
            }
            else
            {
                if (dmaWorkingOrder != null) dmaWorkingOrder.Visible = visible;
            }
        }

        /// <summary>
        /// Unchecking raises each box's CheckedChanged, so the other summary options undo their
        /// grouping before the new one is applied.
        /// </summary>
        private void ClearCheckBoxes(CheckBox[] chkArr)
        {
            for (int i = 0; i < chkArr.Length; i++)
            {
                if (chkArr[i].Checked)
                {
                    chkArr[i].Checked = false;
                }
            }
        }

        /// <summary>
        /// If Checked 
        /// </summary>
        private void CheckBoxSummaryCheckedChanged(object sender, EventArgs e)
        {
            // Summary groups by DisplayName, BS and Account and collapses the groups. Clearing By
            // Month first runs that box's unchecked branch, which sees Summary already checked and
            // so does not reset grouping to None. Unchecking Summary restores full detail on the
            // grid for the current view.
            if (checkBoxSummary.Checked)
            {
                ClearCheckBoxes(new CheckBox[] { checkBoxSummaryByMonth, checkBoxSummaryByAssetClass });
                OpenPositions1.SetGroupingType(PositionsControlBase.EGroupingType.Summary);

                if (_isPortfolioView)
                    AggregateResults(portfolio, new string[] { "DisplayName", "BS", "Account" });
                else
                    AggregateResults(OpenPositions1, new string[] { "DisplayName", "BS", "Account" });
            }
            else
            {
                if (_isPortfolioView)
                {
                    portfolio.AggregateFull();
                }
                else
                {
                    OpenPositions1.AggregateFull();
                }
                // Grouping returns to None only when By Month is not using it.
                if (!checkBoxSummaryByMonth.Checked) OpenPositions1.SetGroupingType(PositionsControlBase.EGroupingType.None);
            }
        }

        /// <summary>
        /// Enters aggregation on the given columns, then collapses all groups.
        /// </summary>
        private void AggregateResults(PositionsControlBase ctrl, IEnumerable<string> colsArr)
        {
            ctrl.AggregateEnter(colsArr);
            ctrl.CollapseAll();
        }

        /// <summary>
        /// While checked, AssetType moves to the first visible column; when unchecked it goes back
        /// to the last. This acts on open positions only, whatever the view.
        /// </summary>
        private void CheckBoxSummaryByAssetClassCheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxSummaryByAssetClass.Checked)
            {
                ClearCheckBoxes(new CheckBox[] { checkBoxSummary, checkBoxSummaryByMonth });
                OpenPositions1.SetGroupingType(PositionsControlBase.EGroupingType.Asset);
                OpenPositions1.Grid.TableDescriptor.VisibleColumns.Remove("AssetType");
                OpenPositions1.Grid.TableDescriptor.VisibleColumns.Insert(0, "AssetType");

                AggregateResults(OpenPositions1, new string[] { "AssetType" });
            }
            else
            {
                OpenPositions1.Grid.TableDescriptor.VisibleColumns.Remove("AssetType");
                OpenPositions1.Grid.TableDescriptor.VisibleColumns.Add("AssetType");

                OpenPositions1.AggregateFull();
                if (!checkBoxSummaryByMonth.Checked) OpenPositions1.SetGroupingType(PositionsControlBase.EGroupingType.None);
            }

        }

        private void CheckBoxSummaryIGUSWorkingOrdersCheckedChanged(object sender, EventArgs e)
        {
            ShowOrHideIGUSGrouping(checkBoxSummaryIGUSWorkingOrders.Checked,
                OpenPositions1.AreKnockoutsPresentOnIGUSAccount());
        }

        /// <summary>
        /// Working orders group by DisplayName and IGUSParentID with the IGUS sort order. Open
        /// positions group by DisplayName and DisplayKnockoutLevel only when the account has
        /// knockouts, and otherwise show in full. Unchecking shows both grids in full again.
        /// </summary>
        private void ShowOrHideIGUSGrouping(bool groupingOptionChecked, bool areIGUSKOsPresent)
        {
            if (groupingOptionChecked)
            {
                WorkingOrders1.SetGroupingType(PositionsControlBase.EGroupingType.IGUSWorkingOrders);
                AggregateResults(WorkingOrders1, new[] { "DisplayName", "IGUSParentID" });
                WorkingOrders1.SetIGUSSortOrder(true);
                if (areIGUSKOsPresent)
                    AggregateResults(OpenPositions1, new[] { "DisplayName", "DisplayKnockoutLevel" });
                else
                    OpenPositions1.AggregateFull();
            }
            else
            {
                WorkingOrders1.SetIGUSSortOrder(false);
                WorkingOrders1.AggregateFull();
                OpenPositions1.AggregateFull();
            }
        }

        /// <summary>
        /// Groups by DisplayName, Period and BS. In portfolio view AggregateResults also collapses
        /// the groups; open positions skip CollapseAll and record Month as the grouping type.
        /// </summary>
        private void CheckBoxSummaryByMonthCheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxSummaryByMonth.Checked)
            {
                ClearCheckBoxes(new CheckBox[] { checkBoxSummary, checkBoxSummaryByAssetClass });
                if (_isPortfolioView)
                    AggregateResults(portfolio, new[] { "DisplayName", "Period", "BS" });
                else
                {
                    OpenPositions1.AggregateEnter(new string[] { "DisplayName", "Period", "BS" });
                    OpenPositions1.SetGroupingType(PositionsControlBase.EGroupingType.Month);
                }
            }
            else
            {
                if (_isPortfolioView)
                {
                    portfolio.AggregateFull();
                }
                else
                {
                    OpenPositions1.AggregateFull();
                    if (!checkBoxSummary.Checked) OpenPositions1.SetGroupingType(PositionsControlBase.EGroupingType.None);
                }
            }
        }

        /// <summary>
        /// For IGUser, the typed account is upper-cased and applied when focus leaves the box.
        /// </summary>
        private void TextBoxAccountLostFocus(object sender, EventArgs e)
        {
            if (_accountManagerUm.IGUser)
            {
                var s = new List<string>();
                s.Add(textBoxAccount.Text.ToUpper());
                GetCFDPositions(s);
                GetPhysicalPositions(s);
            }
        }

        private void TextBoxAccountKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter (character 13) applies the text.
            if (e.KeyChar != 13) return;
            if (_accountManagerUm.IGUser)
            {
                var s = new List<string>();
                s.Add(textBoxAccount.Text.ToUpper());
                GetCFDPositions(s);
                GetPhysicalPositions(s);
            }
        }

        /// <summary>
        /// Replaces all sort columns with DisplayName ascending on the grid for the current view;
        /// grouping is left alone.
        /// </summary>
        private void DefaultSorttoolStripMenuItem1Click(object sender, EventArgs e)
        {
            var info = new SortColumnDescriptor("DisplayName", ListSortDirection.Ascending);

            if (_isPortfolioView)
            {
                portfolio.Grid.TableDescriptor.SortedColumns.Clear();
                portfolio.Grid.TableDescriptor.SortedColumns.Add(info);
            }
            else
            {
                OpenPositions1.Grid.TableDescriptor.SortedColumns.Clear();
                OpenPositions1.Grid.TableDescriptor.SortedColumns.Add(info);
            }
        }

        /// <summary>
        /// The working orders header menu reuses SetColumnToBeSortedName and SortGrid on
        /// WorkingOrders1.Grid.
        /// </summary>
        private void ToolStripMenuItem1Click(object sender, EventArgs e)
        {
            SetColumnToBeSortedName(WorkingOrders1.ColumnToBeSorted);
            SortGrid(ListSortDirection.Ascending, WorkingOrders1.Grid);
        }

        private void ToolStripMenuItem2Click(object sender, EventArgs e)
        {
            SetColumnToBeSortedName(WorkingOrders1.ColumnToBeSorted);
            SortGrid(ListSortDirection.Descending, WorkingOrders1.Grid);
        }

        private void ToolStripMenuItem3Click(object sender, EventArgs e)
        {
            WorkingOrders1.Grid.TableDescriptor.SortedColumns.Clear();

            var info = new SortColumnDescriptor("DisplayName", ListSortDirection.Ascending);
            WorkingOrders1.Grid.TableDescriptor.SortedColumns.Add(info);
        }

        private void ResetLayoutGraphicsButtonClick(object sender, EventArgs e)
        {
            // Cancels filters on open positions and working orders; portfolio filters are not
            // touched.
            OpenPositions1.CancelFilters();
            WorkingOrders1.CancelFilters();
            // Filters are always cleared. The re-centring is skipped when the new divider
            // does not fit in the window, because assigning that distance would throw.
            int distance = (Splitter.Height - Splitter.SplitterWidth) / 2;
            if (!CheckSplitterDistance(Splitter, distance)) return;

            Splitter.SplitterDistance = distance;
            Splitter.FixedPanel = FixedPanel.None;
        }

        /// <summary>
        /// Launcher callback for PositionsSplitter. Any value other than the three modes, including
        /// the empty default, leaves the layout unchanged.
        /// </summary>
        private void UpdateSplitter(string key, string val)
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
        /// Posts itself to the UI thread when needed. A physical account loads into the portfolio
        /// and shows the portfolio tab; any other account loads the CFD grids and shows the
        /// positions tab, hiding the other tab in each case. An empty account only clears the
        /// details panel; a loaded account also passes its details to the grids.
        /// </summary>
        private void UpdateAccountDetails(IAccountDetails accountDetails)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => UpdateAccountDetails(accountDetails)));
            }
            else
            {
                if (accountDetails == null) return;
                SetDmaWorkingOrderVisibility(accountDetails);
                var l = new List<string>();
                l.Add(accountDetails.Account);
                if (accountDetails.IsPhysicalAccount)
                {
                    GetPhysicalPositions(l);
                    TogglePositionsTabs(_positionsTitle, _portfolioTitle);
                    SetSummaryControlState(true, panelPortfolio, false);
                }
                else
                {
                    GetCFDPositions(l);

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
                    // Now account is supposed to be loaded with actual details.

                    if (_accountAndBalanceDetailsPanel != null)
                    {
                        _accountAndBalanceDetailsPanel.SetAccountDetails(accountDetails);
                    }
                    if (accountDetails.IsPhysicalAccount)
                    {
                        portfolio.AccountDetails = accountDetails;
                    }
                    else
                    {
                        OpenPositions1.AccountDetails = accountDetails;
                        WorkingOrders1.AccountDetails = accountDetails;
                        OpenPositions1.RebuildFilterList();
                    }
                }
                // The IGUS option is shown and ticked exactly when the account is IGUS. Because a
                // change to Checked runs CheckBoxSummaryIGUSWorkingOrdersCheckedChanged, grouping
                // follows the account.
                checkBoxSummaryIGUSWorkingOrders.Visible = checkBoxSummaryIGUSWorkingOrders.Checked = AccountDetails.IsIGUSAccountInstance(accountDetails);
            }
        }

        /// <summary>
        /// The only writer of _isPortfolioView. Holdings labels show only in portfolio view, and
        /// the summary panel moves to mainPanel unless that is null. The summary checkboxes, reset
        /// button and collapse/expand buttons follow chkSummaryVisible; By Month also needs a
        /// bet-input user.
        /// </summary>
        private void SetSummaryControlState(bool isPortfolioView, Panel mainPanel, bool chkSummaryVisible)
        {
            _isPortfolioView = isPortfolioView;
            labelValueOfHoldings.Visible = labelAggregateValueOfHoldings.Visible = (isPortfolioView);

            if (mainPanel != null)
            {
                mainPanel.Controls.Add(panelSummarySection);
            }
            checkBoxSummary.Visible = chkSummaryVisible;
            checkBoxSummaryByMonth.Visible = (chkSummaryVisible) && (UserManager.IsBetInputUser);
            checkBoxSummaryByAssetClass.Visible = (chkSummaryVisible);
            resetLayoutGraphicsButton.Visible = (chkSummaryVisible);

            panelWithBorderSummaryViewsOuter.Visible = chkSummaryVisible;
            CollapseExpandSummaryButtons(chkSummaryVisible);
        }

        private void TogglePositionsTabs(string hiddenTab, string visibleTab)
        {
            // In the single-pane layout there are no tabs, so nothing happens. Otherwise the
            // visible tab is shown, the other is hidden, and the visible tab is selected.
            if (tabControl1 != null && tabControl1.Tabs != null && tabControl1.Tabs.Count > 0)
            {
                tabControl1.ShowTab(visibleTab, true);
                tabControl1.ShowTab(hiddenTab, false);
                tabControl1.Tabs[visibleTab].Select();
            }
        }

        private void EditStopLimitEvent(Object param)
        {
            // Just pack this in to a command message and send to app controller.
            IL2ApplicationCommands commands = L2Application.Commands;
            if (commands != null)
            {
                WorkingOrderDefinition woParam = param as WorkingOrderDefinition;
                if (woParam != null)
                {
                    // A DMA working order is swapped for the repository's order with the same
                    // DealID before amendorder; anything else is passed as received.
                    if (woParam.IsDMA)
                    {
                        commands.Action("amendorder", CALRIRIX.Business.TradeBook.TradeBook.Instance.Repository.GetOrder(woParam.DealID));
                        return;
                    }
                }

                commands.Action("amendorder", param);
            }
        }

        /// <summary>
        /// Sends the selected positions to the application commands as closeorder. Nothing happens
        /// when L2Application.Commands is null.
        /// </summary>
        private void ClosePositionEvent(List<PositionDefinition> param)
        {
            IL2ApplicationCommands commands = L2Application.Commands;
            if (commands != null)
            {
                commands.Action("closeorder", param);
            }
        }

        /// <summary>
        /// Same pattern for deleteorder.
        /// </summary>
        private void OpenPositions1DeletePositionEvent(List<PositionDefinition> param)
        {
            IL2ApplicationCommands commands = L2Application.Commands;
            if (commands != null)
            {
                commands.Action("deleteorder", param);
            }
        }

        /// <summary>
        /// Registers three options with defaults. PositionsSplitter applies layouts through
        /// UpdateSplitter. PositionsSounds has an empty callback because InitSounds reads it once
        /// and the sound button writes it. PositionsCustomSounds sets the sound file.
        /// </summary>
        private void SetupConfig()
        {
            _pluginConfigOptions.AddConfigOption("PositionsSplitter", "", UpdateSplitter);
            _pluginConfigOptions.AddConfigOption("PositionsSounds", "false", (s, s1) => {});
            _pluginConfigOptions.AddConfigOption("PositionsCustomSounds", "", UpdateCustomSoundPositions);
        }

        #endregion

        /// <summary>
        /// Book cost amendments from the portfolio go out as amendorder with the row object.
        /// </summary>
        private void AmendBookCostEvent(Object param)
        {
            IL2ApplicationCommands commands = L2Application.Commands;
            if (commands != null)
            {
                commands.Action("amendorder", param);
            }
        }

        /// <summary>
        /// Starts the sound window only when it is not already running, so repeated calls within 2
        /// s do not restart it. For IGUS accounts, grouping is recomputed on each call, so knockout
        /// grouping follows positions as they appear and disappear.
        /// </summary>
        internal void PositionAddedOrRemoved()
        {
            if (UseSoundNotification)
            {
                if (!_soundFilterTimer.Enabled)
                    _soundFilterTimer.Start();
            }
            if (AccountDetails.IsIGUSAccountInstance(_currentAccountDetails))
            {
                // Update the IGUS CKO option in realtime
                ShowOrHideIGUSGrouping(checkBoxSummaryIGUSWorkingOrders.Checked,
                    OpenPositions1.AreKnockoutsPresentOnIGUSAccount());
            }
        }

        /// <summary>
        /// When called off the UI thread, the value is posted back, so CustomSoundFile is set only
        /// on the UI thread.
        /// </summary>
        public void UpdateCustomSoundPositions(string key, string val)
        {
            if (InvokeRequired)
                BeginInvoke(new TwoParamsDelegate<string, string>(UpdateCustomSoundPositions), new Object[] { key, val });
            else
                CustomSoundFile = val;
        }
    }
}
