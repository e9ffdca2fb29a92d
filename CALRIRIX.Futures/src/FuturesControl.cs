using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes.Futures;
using CALRIRIX.Business.Pricing;
using CALRIRIX.Business.Pricing.Common;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.Pricing.Trades;
using CALRIRIX.CommonControls;
using CALRIRIX.CommonControls.DealTicket;
using CALRIRIX.CommonControls.DealTicket.CommonTickets;
using CALRIRIX.CommonControls.Equities;
using CALRIRIX.CommonControls.Ladder;
using CALRIRIX.Futures.Controls;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.Business.Algos;
using CALRIRIX.Business.Algos.OrderService;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.Business.OrderManager.OrderTypes;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.Futures.Business;

namespace CALRIRIX.Futures
{
    /// <summary>
    /// Satisfies IL2PluginConfig through the ConfigurationOptions property, which hands the option
    /// repository built in InitGlobalConfig to its caller.
    /// </summary>
    public class FuturesControl : UserControl, IL2PluginConfig
    {
        /// <summary>
        /// Prepended to log messages from this control, as in dealTicketControl_OnLotSizeChanged.
        /// </summary>
        public static readonly string FUTURESPREFIX = "(FuturesControl): ";
        public static readonly string ACCOUNT_NUM_NAME_SEPERATOR = " - ";
        /// <summary>
        /// One shared translator supplies every UI string here and is also passed into the title
        /// and details controls when they are constructed in InitializeComponent.
        /// </summary>
        private readonly Translator _translator = Translator.Instance;
        /// <summary>
        /// Adds the callback to the same FireChangeSymbol event that the constructor wires to
        /// OnInstrumentChanged. Multicast delegates run in subscription order, so a callback added
        /// after construction runs after this control's own handler has already cleared its data.
        /// </summary>
        public void SubscribeToInstrumentChange(SingleParamDelegate<InstrumentDefinitionClass> cb)
        {
            futuresTitle1.FireChangeSymbol += cb;
        }

        #region Algo Members

        /// <summary>
        /// Tabs are matched on this name when ShowAlgoTabIfNeeded removes the Algo tab for an
        /// unsupported instrument.
        /// </summary>
        private const string ALGO_TAB_NAME = "Algo";
        private const string DMA_TAB_NAME = "DMA";
      
        /// <summary>
        /// The view is rebuilt by each SetupAlgos call, while the model below is created once and
        /// reused.
        /// </summary>
        private FuturesHedgingAlgoControl _algoCtrl = null;
        /// <summary>
        /// Created on the first SetupAlgos call, with its OrderStatusChanged event wired to the
        /// order report; DisposeAlgo unhooks and disposes it.
        /// </summary>
        private FuturesAlgoModel _algoModel = null;
        #endregion

        #region Destroy/Create Members

        /// <summary>
        /// Cleared after the first DetailsExpandedState call, so only that first value of the
        /// option is honoured.
        /// </summary>
        private bool _mPublishConfigChange = true;
        /// <summary>
        /// Starts as an empty string rather than null and is assigned only in UpdateDefaultAccount,
        /// which replaces unknown names with the master account.
        /// </summary>
        private string _mDefaultAccount = string.Empty;
        /// <summary>
        /// Deferred option updates that need a window handle; OnHandleCreated runs them once, in
        /// order, and then clears the list.
        /// </summary>
        private readonly List<MethodInvoker> _mMethodsToCallWhenHandleCreated = new List<MethodInvoker>();
      
        #endregion
        #region Member Variables
        /// <summary>
        /// Symbol currently shown, written only through the Symbol property; OnInstrumentChanged
        /// compares against it to ignore a change to the same symbol.
        /// </summary>
        private string _mSymbol = string.Empty;
        /// <summary>
        /// Rebuilt on every ConfigureDragAndDrop call, for the symbol of the order being shown.
        /// </summary>
        private DragDropSupport _mDragDropSupport;
        /// <summary>
        /// Created in InitGlobalConfig and stays null when the entry assembly is null, so the menu
        /// handlers that report option changes rely on a runtime host.
        /// </summary>
        private IL2LocalConfigRepositoryPluginHandle _mPluginConfigOptions;

        /// <summary>
        /// A new confirm dialog is created each time one-click dealing is enabled from the menu.
        /// </summary>
        private LadderConfirmForm _mLadderConfirmForm;

        /// <summary>
        /// Mirrors the FuturesControl_ImpliedBA option; UpdateLevel1 reads it to decide whether
        /// implied prices and volumes are written to the strip.
        /// </summary>
        private bool _mUsingImpliedBestPrices;
        private bool _mOneClickEnabled;
        private bool _mDisableLadderConfirms;
        private bool _mLadderInverted;

        /// <summary>
        /// Guarded by a lock through ParentResizing; true only while ResizeDepth is adjusting the
        /// parent.
        /// </summary>
        private bool _mParentResizing;
        /// <summary>
        /// True only while FuturesControlResize is setting the parent's size, so ResizeDepth leaves
        /// the depth panel alone during that time.
        /// </summary>
        private bool _mLocalResizing;
        /// <summary>
        /// Null means keep the state set in the designer.
        /// </summary>
        private bool? _expandDetailSectionOnceLoaded;
        /// <summary>
        /// Account source for the default-account option and its validation; fetched lazily because
        /// the constructor returns early without an entry assembly.
        /// </summary>
        private AccountManager _mAccountManager;

        /// <summary>
        /// Semi-transparent overlay over the parent form while the one-click confirm dialog is
        /// open; closed by m_ladderConfirmForm_OnAcceptedOrDeclined.
        /// </summary>
        private BlanketForm _mBlanketForm;
        /// <summary>
        /// Parent client height last seen by the resize logic. It stays zero until
        /// FuturesControlLoad records a baseline.
        /// </summary>
        private int _mParentHeight;
        /// <summary>
        /// Order set before the handle existed; replayed through the L2OrderFix setter in
        /// OnHandleCreated.
        /// </summary>
        private L2Order_Fix _cachedOrder;
        /// <summary>
        /// The order actually shown; written only by the L2OrderFix setter once the handle exists.
        /// </summary>
        private L2Order_Fix _l2OrderFix;
        private L2Order _mL2Order;
        private string _mTradeSummary;
        #endregion
        #region Properties

        /// <summary>
        /// Cleared whenever the instrument changes in OnInstrumentChanged; the initial capacity of
        /// one is only a starting size.
        /// </summary>
        private List<string> m_interestedOrders = new List<string>(1);
        #endregion        
        
        /// <summary>
        /// All event wiring happens once here; runtime services, options and handlers are skipped
        /// entirely when there is no entry assembly.
        /// </summary>
        public FuturesControl()
        {
            // Must come first, because every handler attached below belongs to a control created
            // there, including the deal ticket and its tab control, which are not yet in the
            // control tree.
            InitializeComponent();

            // The entry assembly is null when the control is hosted without a managed entry point,
            // such as in the forms designer; all runtime wiring is skipped then.
            if (Assembly.GetEntryAssembly() == null)
                return;

            if (_mAccountManager == null)
            {
                // The same singleton is fetched again in FuturesControlLoad if this field is still
                // null there.
                _mAccountManager = AccountManager.Instance;
            }
            // Must run after _mAccountManager is set, because the DefaultAccount option uses the
            // master account as its default.
            InitGlobalConfig();

            // The deal ticket stays in the Invalid state until an order is populated, which sets
            // it to Expanded.
            PanelDealTicket.ExpandState = SectionControl.State.Invalid;

            dealTicketControl.CancelOrderEvent += OnCancelButtonClicked;
            aggrYellowStripControl1.FireDblClickPriceBar += AggrYellowStripControl1FireDblClickPriceBar;
            aggrYellowStripControl1.TriangleClicked += new EventHandler(AggrYellowStripControl1TriangleClicked);
            // Lot size and account are kept in step both ways: panel changes flow into the deal
            // ticket here, and ticket changes flow back through the handlers wired just below.
            _oneClickDealingPanel.OnLotSizeChanged += _oneClickDealingPanel_OnLotSizeChanged;
            _oneClickDealingPanel.OnAccountChanged += _oneClickDealingPanel_OnAccountChanged;
            // The one-click panel and the deal ticket report into the same order report control.
            _oneClickDealingPanel.OrderReport = sectionControlOrderReport;

            // The details control raises a summary string that is shown in the collapsed details
            // title.
            futuresDetails1.FireTradeSummary += FuturesDetails1FireTradeSummary;
            aggrDepthControl1.OnDoubleClickedControl += aggrDepthControl1_OnDoubleClickedControl;
            dealTicketControl.OrderReportCtrl = sectionControlOrderReport;
            dealTicketControl.VolumeChangedEvent += dealTicketControl_OnLotSizeChanged;
            dealTicketControl.AccountChangedEvent += dealTicketControl_OnAccountChanged;
            // Chooses the symbol typed in the title; the same event is exposed to outside callers
            // through SubscribeToInstrumentChange.
            futuresTitle1.FireChangeSymbol += OnInstrumentChanged;

            // Runs last so the translated texts replace the designer's default titles and menu
            // captions.
            PerformTranslations();
        }

		/// <summary>
		/// Hidden from the designer and from serialization, so a design-time order is never stored
		/// in form code.
		/// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public L2Order_Fix L2OrderFix
        {
            get { return _l2OrderFix; }
            set
            {
                // Assigning the same order again does not repopulate the controls.
                if (_l2OrderFix == value)
                    return;

                // The handle must be created before the order is set. Cache the order during the design stage, or if the
                // order comes in too soon.
                if (!IsHandleCreated)
                {
                    // Only the latest value is kept. Until the handle exists the getter still
                    // returns the previous order; OnHandleCreated then replays this value through
                    // the setter.
                    _cachedOrder = value;
                }
                else
                {
                    // Stored before populating, because PopulateControlsWithOrder reads the order
                    // back through the getter.
                    _l2OrderFix = value;
                    PopulateControlsWithOrder();
                }
            }
        }

        /// <summary>
        /// Null whenever no order has been set; pricing and formatting code that uses it runs only
        /// after an order has been populated.
        /// </summary>
        public InstrumentDefinitionClass Instrument => L2OrderFix?.Instrument;

        /// <summary>
        /// Order of work: queued option updates first, then the cached order, then the default
        /// account and one-click state, which are posted to run after the current message.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (Assembly.GetEntryAssembly() == null)
                return;

            // Runs the option updates that arrived before the handle existed, since BeginInvoke
            // cannot be called without a handle.
            foreach (MethodInvoker m in _mMethodsToCallWhenHandleCreated)
            {
                m();
            }
            // Cleared so that the queued calls do not run again if the handle is recreated.
            _mMethodsToCallWhenHandleCreated.Clear();

            if (_cachedOrder != null)
            {
                // Goes through the setter, which now sees a handle and populates the controls. The
                // cache is not cleared, so a later pass with the same order returns early in the
                // setter.
                L2OrderFix = _cachedOrder;
            }

            if (_mDefaultAccount != null)
            {
                // AssignNewAccount and InitOneClickDealing both return early without a handle, so
                // they are replayed here. BeginInvoke runs them after the current message is
                // handled.
                BeginInvoke((MethodInvoker)delegate
                {
                    AssignNewAccount();
                    InitOneClickDealing();
                });
            }
        }

        /// <summary>
        /// Fills every child control from the current order, subscribes pricing and sets the amend
        /// layout; calls from other threads are reposted to the UI thread.
        /// </summary>
        private void PopulateControlsWithOrder()
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)PopulateControlsWithOrder);
                return;
            }

            // Returns with nothing changed when there is no order or the order has no instrument.
            if (L2OrderFix == null || L2OrderFix.Instrument == null)
                return;

            // Layout is suspended so the many property changes below cause one layout pass at
            // ResumeLayout.
            SuspendLayout();
            
            futuresTitle1.Symbol = L2OrderFix.Instrument.Symbol;
            _oneClickDealingPanel.Instrument = L2OrderFix.Instrument;
            aggrYellowStripControl1.ActivateLabels();
            // The chained assignment gives the depth control, the section title and the strip the
            // same instrument.
            aggrDepthControl1.Instrument = sectionControlTitle.Instrument = aggrYellowStripControl1.InstrumentDef = L2OrderFix.Instrument;
            
            // Adds interest in the new instrument; interest in a previous instrument is dropped in
            // OnInstrumentChanged and in DisposePricing, not here.
            SubscribePricing(L2OrderFix.Instrument);
            // Needs Instrument, which is available now that the order has been stored.
            ConfigureDragAndDrop();
            
            // The deal ticket receives the full order, not just the instrument.
            dealTicketControl.L2OrderFix = L2OrderFix;

            // The three removals below depend on the standard items having just been added.
            l2ContextMenu1.AddL2Items();
            // The symbol is added only once; the menu's SymbolLimit is 5.
            if (!l2ContextMenu1.Symbols.Contains(L2OrderFix.Instrument.Symbol))
                l2ContextMenu1.Symbols.Add(L2OrderFix.Instrument.Symbol);
            l2ContextMenu1.RemoveL2Item(L2ContextMenuItemIDs.SymbolActiveDQ);
            l2ContextMenu1.RemoveL2Item(L2ContextMenuItemIDs.SymbolBlotter);
            l2ContextMenu1.RemoveL2Item(L2ContextMenuItemIDs.SymbolFutures);

            // Passes the account chosen by the DefaultAccount option, or the initial empty string
            // if that option has not been applied yet.
            dealTicketControl.DefaultAccount = _mDefaultAccount;

            // An amend hides depth, collapses the details and hides the one-click panel.
            bool isAmend = L2OrderFix != null && L2OrderFix.IsAmend;
            PanelDealTicket.ExpandState = SectionControl.State.Expanded;
            Depth.Visible = !isAmend;
            sectionControlDetails.ExpandState = isAmend
                             ? SectionControl.State.Invalid
                             : SectionControl.State.Expanded;

            // Must match the visibility rule in InitOneClickDealing: the panel is hidden while
            // amending.
            _oneClickDealingPanel.Visible = !isAmend && OneClickDealing;

            // Needs the instrument's exchange, so it runs after the order checks above.
            ShowAlgoTabIfNeeded();

            ResumeLayout();
        }

        /// <summary>
        /// Adds, reuses or removes the Algo tab, depending on the user and the instrument's
        /// exchange.
        /// </summary>
        private void ShowAlgoTabIfNeeded()
        {
            // The Algo tab is offered only to IG users on exchanges that support algorithmic
            // trading.
            if (AccountManager.Instance.IGUser && L2OrderFix.Instrument.Exchange.SupportsAlgorithmicTrading)
            {
                // Two tabs means the DMA tab added in FuturesControlLoad plus an Algo tab from an
                // earlier order, so the existing control and model are reset and reused rather
                // than adding a second Algo tab. Adding any other tab to this control would break
                // this test.
                if (tabDealTicketCategory.Tabs.Count == 2)
                {
                    // Both objects exist here only because SetupAlgos has already run for an
                    // earlier order.
                    _algoCtrl.Reset();
                    _algoModel.Reset();
                    _algoModel.Instrument = L2OrderFix.Instrument;
                }
                else
                {
                    // First algo-capable order: builds the control and adds the Algo tab, giving
                    // the ticket two tabs.
                    SetupAlgos(L2OrderFix.Instrument);
                }
            }
            else
            {
                // Every tab named Algo is removed, so an unsupported instrument never shows one.
                for (int i = 0; i< tabDealTicketCategory.Tabs.Count; i++)
                {
                    // Tabs are matched by their Name string.
                    if (tabDealTicketCategory.Tabs[i].Name == ALGO_TAB_NAME)
                    {
                        tabDealTicketCategory.Tabs.Remove(i);
                    }
                }
            }
        }
        /// <summary>
        /// Attaches drag-and-drop support to the title for the current symbol.
        /// </summary>
        private void ConfigureDragAndDrop()
        {
            // Instrument comes from L2OrderFix, so this must run only after an order with an
            // instrument is set.
            _mDragDropSupport = new DragDropSupport(this, Instrument.Symbol);

            // Only the symbol title is registered as a drag-and-drop control.
            _mDragDropSupport.AddControl(futuresTitle1, true);
        }

        /// <summary>
        /// Account chosen in the one-click panel becomes the deal ticket's account.
        /// </summary>
        private void _oneClickDealingPanel_OnAccountChanged(string param)
        {
            dealTicketControl.Account = param;
        }

        private void _oneClickDealingPanel_OnLotSizeChanged(decimal param)
        {
            // The cast truncates toward zero, e.g. 2.7 lots becomes 2.
            dealTicketControl.Volume = (int)param;
        }

        /// <summary>
        /// Account chosen in the deal ticket is copied back to the one-click panel.
        /// </summary>
        private void dealTicketControl_OnAccountChanged(string param)
        {
            _oneClickDealingPanel.Account = param;
        }
        
        #region Functions
        /// <summary>
        /// Plain field access with no lock, unlike ParentResizing; read and written only on the UI
        /// thread by the resize handlers.
        /// </summary>
        private bool LocalResizing
        {
            get { return _mLocalResizing; }
            set { _mLocalResizing = value; }
        }

        /// <summary>
        /// Public and locked on this instance, so it can be read or set from outside the control.
        /// </summary>
        public bool ParentResizing
        {
            get
            {
                // ResizeDepth sets this flag while it sizes the parent so that
                // FuturesControlResize stands aside.
                lock (this)
                {
                    return _mParentResizing;
                }
            }
            set
            {
                lock (this)
                {
                    _mParentResizing = value;
                }
            }
        }

        /// <summary>
        /// Reports Normal when the control has no parent form, which lets ResizeDepth act even
        /// then.
        /// </summary>
        public FormWindowState WindowState => ParentForm == null ? FormWindowState.Normal : ParentForm.WindowState;

        #region OneClickDealing
        /// <summary>
        /// Unlike the ladder options, the setter re-initialises the panel even when the value is
        /// unchanged.
        /// </summary>
        private bool OneClickDealing
        {
            get { return _mOneClickEnabled; }
            set
            {
                _mOneClickEnabled = value;
                InitOneClickDealing();
            }
        }

        /// <summary>
        /// Worked cases: "true" or "FALSE" parse directly; "On" throws and then maps to true; "1"
        /// throws and maps to false; null gives false without an exception.
        /// </summary>
        private void UpdateOneClickDealing(string optionName, string newValue)
        {
            try
            {
                // Accepts True or False in any case. If that throws, "ON" in any case means
                // enabled and every other value means disabled.
                OneClickDealing = Convert.ToBoolean(newValue);
            }
            catch (Exception)
            {
                OneClickDealing = !string.IsNullOrEmpty(newValue) && newValue.ToUpper() == "ON"; // Compatibility
            }

        }

        /// <summary>
        /// Applies the one-click state to the panel and to both menu check marks, and resets the
        /// main title text.
        /// </summary>
        private void InitOneClickDealing()
        {
            // Unlike the ladder options, this is not queued when there is no handle;
            // OnHandleCreated calls it explicitly once the handle exists.
            if (!IsHandleCreated)
                return;

            // Posted with BeginInvoke, so it reads OneClickDealing and the order when the message
            // runs, not when it was queued.
            BeginInvoke((MethodInvoker) delegate
                                          {
                                              bool isAmend = L2OrderFix != null && L2OrderFix.IsAmend;
                                              _oneClickDealingPanel.Visible = !isAmend && OneClickDealing;
                                              _oneClickDealingPanel.OneClickDealing = !isAmend && OneClickDealing;
                                              // The Enabled and Disabled items are kept as
                                              // opposite check marks, whatever CheckOnClick did.
                                              disableOneClickToolStripMenuItem.Checked = !OneClickDealing;
                                              enableOneClickToolStripMenuItem.Checked = OneClickDealing;
                                              SetMainTitleText();
                                          });
        }
        #endregion

        #region DisableLadderConfirms

        /// <summary>
        /// Unlike OneClickDealing, setting the same value again does nothing.
        /// </summary>
        private bool DisableLadderConfirms
        {
            get { return _mDisableLadderConfirms; }
            set
            {
                if (_mDisableLadderConfirms == value)
                    return;
                _mDisableLadderConfirms = value;
                InitLadderConfirms();
            }
        }

        /// <summary>
        /// An unparsable value is logged and the current state is kept.
        /// </summary>
        private void UpdateDisableLadderConfirms(string optionName, string newValue)
        {
            try
            {
                DisableLadderConfirms = Convert.ToBoolean(newValue);
            }
            catch (Exception e)
            {
                Logger.LogError("Error in UpdateDisableLadderConfirms: " + e);
            }
        }

        /// <summary>
        /// Pushes the confirmation setting to the one-click panel and to the menu check mark.
        /// </summary>
        private void InitLadderConfirms()
        {
            if (!IsHandleCreated)
            {
                // Queued calls run once, in order, in OnHandleCreated and are then cleared.
                _mMethodsToCallWhenHandleCreated.Add(InitLadderConfirms);
                return;
            }
            BeginInvoke((MethodInvoker)delegate
            {
                _oneClickDealingPanel.LadderDisableConfirms = DisableLadderConfirms;
                disableConfirmationsToolStripMenuItem.Checked = DisableLadderConfirms;
            });
        }
        #endregion

        #region Ladder Invert
        /// <summary>
        /// Setting the same value again does nothing; a change is pushed to the panel through
        /// InitLadderInverted.
        /// </summary>
        private bool LadderInverted
        {
            get { return _mLadderInverted; }
            set
            {
                if (_mLadderInverted == value)
                    return;
                _mLadderInverted = value;
                InitLadderInverted();
            }
        }

        /// <summary>
        /// Same pattern as InitLadderConfirms: queued without a handle, posted with BeginInvoke
        /// otherwise.
        /// </summary>
        private void InitLadderInverted()
        {
            if (!IsHandleCreated)
            {
                _mMethodsToCallWhenHandleCreated.Add(InitLadderInverted);
                return;
            }
            BeginInvoke((MethodInvoker)delegate
            {
                _oneClickDealingPanel.LadderInvert = LadderInverted;
                invertOfferSideLadderToolStripMenuItem.Checked = LadderInverted;
            });
        }
        #endregion

        #region DefaultAccount
        /// <summary>
        /// Example: a value naming an unknown account becomes the master account; if that already
        /// equals _mDefaultAccount, nothing else happens.
        /// </summary>
        private void UpdateDefaultAccount(string optionName, string newValue)
        {
            // An empty value, or a name that is neither an account nor a profile, falls back to
            // the master account.
            if (string.IsNullOrEmpty(newValue) ||
                (!_mAccountManager.HasAccount(newValue) && !ProfileManager.Instance.HasProfile(newValue)))
            {
                newValue = _mAccountManager.MasterAccount.Account;
            }

            // An unchanged account skips the UI update.
            if (_mDefaultAccount == newValue)
                return;

            _mDefaultAccount = newValue;
            // Without a handle this returns early; OnHandleCreated calls it again later.
            AssignNewAccount();
        }

        /// <summary>
        /// Pushes the stored default account to the menu selection, the deal ticket and the
        /// one-click panel. It is not queued like the ladder options; OnHandleCreated replays it
        /// instead.
        /// </summary>
        private void AssignNewAccount()
        {
            if (!IsHandleCreated)
                return;

            BeginInvoke((MethodInvoker)delegate
                                           {
                                               defaultAccountToolStripMenuItem.SetSelection(_mDefaultAccount);
                                               dealTicketControl.DefaultAccount = _mDefaultAccount;
                                               _oneClickDealingPanel.DefaultAccountToUse = _mDefaultAccount;
                                           });
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Opens the deal ticket at the price, volume and side double-clicked in the depth panel.
        /// </summary>
        private void aggrDepthControl1_OnDoubleClickedControl(double price, decimal volume, TradeDirection direction)
        {
            if (PanelDealTicket.ExpandState != SectionControl.State.Expanded)
                PanelDealTicket.ExpandState = SectionControl.State.Expanded;

            // The volume is truncated to whole lots, e.g. 3.9 becomes 3.
            dealTicketControl.InitFromTouch(price, (decimal)(int)volume, direction);
        }

        #endregion

        /// <summary>
        /// Registers six options, each with a default value and a handler that receives the option
        /// name and the new value.
        /// </summary>
        private void InitGlobalConfig()
        {
            if (Assembly.GetEntryAssembly() == null)
                return;

            // Only runtime hosts get an option repository; the designer path above leaves it null.
            _mPluginConfigOptions = new PluginConfigOptions();
            // These keys are the persisted option names and must match the strings passed to
            // InformLauncherOfConfigChange.
            _mPluginConfigOptions.AddConfigOption("FuturesControl_ImpliedBA",
                                                    Convert.ToString(true),
                                                    UpdateImpliedBAOption);

            _mPluginConfigOptions.AddConfigOption("FuturesControl_DetailsExpandedState", Convert.ToString(true),
                                                 DetailsExpandedState);

            _mPluginConfigOptions.AddConfigOption("FuturesControl_1ClickMode",
                                                  Convert.ToString(false),
                                                  UpdateOneClickDealing);

            _mPluginConfigOptions.AddConfigOption("LadderDisableConfirms",
                                                  Convert.ToString(false),
                                                  UpdateDisableLadderConfirms);

            _mPluginConfigOptions.AddConfigOption("LadderInvert",
                                                  Convert.ToString(false),
                                                  UpdateLadderInvert);

            // The default for DefaultAccount comes from the account manager, which is why the
            // constructor sets _mAccountManager first.
            _mPluginConfigOptions.AddConfigOption("DefaultAccount",
                                                  _mAccountManager.MasterAccount.Account,
                                                  UpdateDefaultAccount);
        }

        #endregion

        #region Public Members

        public L2Order L2Order
        {
            get { return _mL2Order; }
            set { _mL2Order = value; }
        }

        /// <summary>
        /// Locked on this instance, as ParentResizing is.
        /// </summary>
        public string TradeSummary
        {
            get
            { 
                lock (this)
                {
                    return _mTradeSummary;
                }
            }
            set
            {
                lock (this)
                {
                    _mTradeSummary = value;
                }
            }
        }

        /// <summary>
        /// Setting the symbol updates the title text only; the order, the pricing and the context
        /// menu are left alone.
        /// </summary>
        public string Symbol
        {
            get { return _mSymbol; }
            set {
                _mSymbol = value;
                if (futuresTitle1 != null)
                    futuresTitle1.Symbol = value;
            }
        }

        /// <summary>
        /// Convert.ToBoolean throws on text that is not True or False, and this handler does not
        /// catch it, so an unparsable value changes nothing.
        /// </summary>
        public void UpdateImpliedBAOption(string optionName, string newValue)
        {
            bool isImplied = Convert.ToBoolean(newValue);
            // The strip is written only when its state actually differs.
            if (isImplied != aggrYellowStripControl1.UsingImpliedBA)
            {
                aggrYellowStripControl1.UsingImpliedBA = Convert.ToBoolean(newValue);
            }
            // UpdateLevel1 reads this flag on the next price render, so implied values start or
            // stop with the following update.
            _mUsingImpliedBestPrices = Convert.ToBoolean(newValue);
        }

        /// <summary>
        /// Example: the option is True and the details start collapsed (Invalid), so true is stored
        /// and FuturesControlLoad expands the section.
        /// </summary>
        public void DetailsExpandedState(string optionName, string newValue)
        {
            // An unparsable value throws here, before the flag is cleared, so a later valid call
            // still counts as the first.
            bool newState = Convert.ToBoolean(newValue);
            // Only the first call acts; later calls are ignored. The wanted state is stored and
            // applied in FuturesControlLoad.
            if(_mPublishConfigChange)
            {
                if(newState)
                {
                    // A change is recorded only when it differs from the current state.
                    if(sectionControlDetails.ExpandState == SectionControl.State.Invalid)
                    {
                        _expandDetailSectionOnceLoaded = true;
                    }
                }
                else
                {
                    if(sectionControlDetails.ExpandState == SectionControl.State.Expanded)
                    {
                        _expandDetailSectionOnceLoaded = false;
                    }
                }
                _mPublishConfigChange = false;
            }
        }
        
        #endregion 

        #region IL2PluginConfig Members

        /// <summary>
        /// Null when the control runs without an entry assembly, since InitGlobalConfig returns
        /// early then.
        /// </summary>
        public IL2LocalConfigRepositoryPluginHandle ConfigurationOptions
        {
            get { return _mPluginConfigOptions; }
        }
        private string GetMyDataID(string index)
        {
            // Used with "FUTURES_NEW" to find an existing window for a symbol: the DataID of a
            // window with a new order for it, e.g. "Futures-New-XYZ".
            return $"Futures-{_translator.GetWord("Futures_New")}-{index}";
        }
        #endregion IL2PluginConfig Members
        #region Public Properties

        /// <summary>
        /// The lock guards only reading or replacing the reference; callers such as
        /// OnInstrumentChanged then use the returned list outside it.
        /// </summary>
        public List<string> InterestedOrders
        {
            get
            {
                lock (m_interestedOrders)
                {
                    return m_interestedOrders;
                }
            }
            set
            {
                lock (m_interestedOrders)
                {
                    m_interestedOrders = value;
                }
            }
        }

        /// <summary>
        /// Drops the old symbol's pricing and displayed data and records the new symbol.
        /// Subscribing to the new instrument is left to PopulateControlsWithOrder when an order for
        /// it is set.
        /// </summary>
        private void OnInstrumentChanged(InstrumentDefinitionClass instrument)
        {
            if (instrument != null)
            {
                // If this is the same symbol, or another window already shows it and takes focus,
                // this control is left unchanged.
                if (instrument.Symbol == Symbol ||
                    L2Application.SetFocusToExistingComponent("FUTURES_NEW",GetMyDataID(instrument.Symbol)))
                    return;

                // The outgoing symbol is taken off the context menu's symbol list before Symbol is
                // overwritten.
                if (l2ContextMenu1.Symbols.Contains(Symbol))
                    l2ContextMenu1.Symbols.Remove(Symbol);

                // The old instrument's pricing is dropped only when the symbol actually differs.
                if (L2OrderFix != null &&
                    L2OrderFix.Instrument.Symbol != instrument.Symbol)
                    UnsubscribePricing(L2OrderFix.Instrument);
                Symbol = instrument.Symbol;

                // Clears old prices, trades and title data so nothing from the previous instrument
                // stays on screen.
                aggrYellowStripControl1.ClearData();
                futuresDetails1.ClearData();
                futuresTitle1.ClearData();
                InterestedOrders.Clear();

            }
        }
        #endregion
        #region AlgoStuff

        /// <summary>
        /// Builds the Algo tab for an instrument, reusing the model if one already exists.
        /// </summary>
        private void SetupAlgos(InstrumentDefinitionClass instrument)
        {
            // The model and its event subscription are created once and then reused; a new view
            // control is built on every call.
            if (_algoModel == null)
            {
                _algoModel = new FuturesAlgoModel();
                _algoModel.OrderStatusChanged += AlgoModelOnOrderStatusChanged;
            }
            else
            {
                _algoModel.Reset();
            }
            
            _algoModel.Instrument = instrument;

            _algoCtrl = new FuturesHedgingAlgoControl();
            // Matched to the deal ticket's colour so the two tabs look alike.
            _algoCtrl.BackColor = dealTicketControl.BackColor;
            _algoCtrl.Size = new Size(350, 180);
            _algoCtrl.Model = _algoModel;

            tabDealTicketCategory.Tabs.Add(ALGO_TAB_NAME, _algoCtrl, false);
        }

        #endregion AlgoStuff

        #region Control Events
        /// <summary>
        /// A failure while pushing the ticket's volume to the one-click panel is logged as critical
        /// rather than thrown.
        /// </summary>
        private void dealTicketControl_OnLotSizeChanged(decimal param)
        {
            try
            {
                _oneClickDealingPanel.Volume = param;
            }
            catch (Exception)
            {
                Logger.LogCritical(FUTURESPREFIX + "error setting Lotsize " + param);
            }
        }

        /// <summary>
        /// Cancelling collapses the ticket back to Invalid, its state before any order.
        /// </summary>
        private void OnCancelButtonClicked()
        {
            if (PanelDealTicket.ExpandState != SectionControl.State.Invalid)
                PanelDealTicket.ExpandState = SectionControl.State.Invalid;
        }

        /// <summary>
        /// Stores the summary and shows it in the details title.
        /// </summary>
        private void FuturesDetails1FireTradeSummary(string param)
        {
            TradeSummary = param;
            sectionControlDetails.TitleCentreDelux = TradeSummary;
        }

        /// <summary>
        /// Showing or hiding depth changes MaxSize, which adds Depth.Height only while it is
        /// visible.
        /// </summary>
        private void AggrYellowStripControl1TriangleClicked(object sender, EventArgs e)
        {
            Depth.Visible = !Depth.Visible;
        }

        /// <summary>
        /// The ticket is expanded even when the price text does not parse; the order fields are
        /// filled only when it does.
        /// </summary>
        private void AggrYellowStripControl1FireDblClickPriceBar(object sender, PriceBarClickEventArgs e)
        {
            if (PanelDealTicket.ExpandState != SectionControl.State.Expanded)
                PanelDealTicket.ExpandState = SectionControl.State.Expanded;

            double price;
            if (double.TryParse(e.Price, out price))
            {
                // A direction that is neither Buy nor Sell opens the ticket as Cross, with a
                // volume of zero.
                dealTicketControl.InitFromTouch(price, (decimal) 0,
                                                e.Direction == TradeDirection.Buy
                                                    ? TradeDirection.Buy
                                                    : e.Direction == TradeDirection.Sell
                                                          ? TradeDirection.Sell
                                                          : TradeDirection.Cross);
            }
        }

        /// <summary>
        /// Runs the layout work that needs the control in place: tab setup, the stored details
        /// state, form size limits and the resize baseline.
        /// </summary>
        private void FuturesControlLoad(object sender, EventArgs e)
        {
            if (Assembly.GetEntryAssembly() == null)
                return;
            
            // Keep this size in step with PanelDealTicket_OnExpansionChanged.
            PanelDealTicket.Size = new Size(410, 234);
            // Puts the tab control, which is outside the designer's tree, inside the deal ticket
            // panel.
            PanelDealTicket.Controls.Add(tabDealTicketCategory);
            // The DMA tab is fixed at index 0; ShowAlgoTabIfNeeded depends on it being the only
            // other tab.
            tabDealTicketCategory.Tabs.Add(DMA_TAB_NAME, dealTicketControl, true, 0);
            
            // Gives the ticket keyboard focus, which also keeps OnKeyPress from routing keys to
            // the title while focus stays there.
            dealTicketControl.Focus();

            if (_mAccountManager == null)
            {
                _mAccountManager = AccountManager.Instance;
            }
            if (_expandDetailSectionOnceLoaded != null)
                sectionControlDetails.ExpandState = ((bool)_expandDetailSectionOnceLoaded) ? SectionControl.State.Expanded : SectionControl.State.Invalid;

            // With no parent form no size limits are set, and the resize handlers return early.
            if (ParentForm != null)
            {
                ParentForm.MinimumSize = MinSize;
                ParentForm.MaximumSize = MaxSize;
            }
            // Baseline for ResizeDepth, which does nothing while it is zero.
            _mParentHeight = Parent.ClientSize.Height;

            // The strip is passed to the depth control for its amend behaviour.
            aggrDepthControl1.AmendControl = aggrYellowStripControl1;
        }

        /// <summary>
        /// Unhooks the model's event before disposing it so the disposed model no longer calls into
        /// this control.
        /// </summary>
        private void DisposeAlgo()
        {
            if (_algoModel != null)
            {
                _algoModel.OrderStatusChanged -= AlgoModelOnOrderStatusChanged;
                _algoModel.Dispose();
            }
        }

        private void AlgoModelOnOrderStatusChanged(object sender, OrderStatusChangedEventArgs e)
        {
            var status = EOrderState.ExchangeRejected;
            // Only the status string "8" is shown as ExchangeRejected; every other value,
            // including null, is shown as TradingPlatformRejected.
            if (e.OrderStatus != "8")
            {
                status = EOrderState.TradingPlatformRejected;
            }
            sectionControlOrderReport.OrderState = status;
            sectionControlOrderReport.DisplayStackedOrderRejectionReason(e.RejectionReason);
        }

        /// <summary>
        /// Sums the heights of the stacked sections; the title band is counted only when it is
        /// visible.
        /// </summary>
        public int ClientHeight
        {
            get
            {
                // Depth is left out; MaxSize adds it. For example, with the title visible, details
                // 111, strip 61, ticket 234 and report 22: 20 + 51 + 111 + 61 + 234 + 22 + 37 =
                // 536.
                return sectionControlTitle.Height +
                       (futuresTitle1.Visible ? futuresTitle1.Height : 0) +
                       sectionControlDetails.Height +
                       panelWithBorderYellowStrip.Height +
                       PanelDealTicket.Height +
                       sectionControlOrderReport.Height +
                       37; // magic number, pads
            }
        }

        /// <summary>
        /// Width comes from the parent form's minimum, or from this control's own minimum when
        /// there is no form.
        /// </summary>
        public Size MinSize
        {
            get
            { 
                // The height can never drop below the stacked sections without depth.
                return new Size( 
                    (ParentForm != null ?
                    ParentForm.MinimumSize.Width :
                    this.MinimumSize.Width),
                    ClientHeight);
            }
        }

        /// <summary>
        /// MaxSize also adds the depth allowance before the handle exists, so initial limits are
        /// generous.
        /// </summary>
        public Size MaxSize
        {
            get
            {
                // Both bounds use the minimum width, so the form cannot be resized horizontally.
                // Height can grow by Depth.Height + 100 while depth is visible, e.g. 536 + 158 +
                // 100 = 794.
                return new Size(
                    (ParentForm != null ?
                    ParentForm.MinimumSize.Width :
                    this.MinimumSize.Width),
                    ClientHeight +
                    (Depth.Visible || !IsHandleCreated ? Depth.Height + 100 : 0)
                    );
            }
        }

        /// <summary>
        /// Runs whenever the details section expands or collapses.
        /// </summary>
        private void sectionControlDetails_OnExpansionChanged()
        {
            TradeSummary = "";
            // The trade summary is published only while the details are collapsed, and is cleared
            // first so a stale summary does not stay in the title.
            futuresDetails1.PublishingTradeSummary = sectionControlDetails.ExpandState == SectionControl.State.Invalid;
            sectionControlDetails.TitleCentreDelux = TradeSummary;
        }

        #region Event Handlers

        /// <summary>
        /// Lets the title control choose the symbol colours.
        /// </summary>
        private void SetSymbolColourToolStripMenuItemClick(object sender, EventArgs e)
        {
            futuresTitle1.GetColours();
        }
        #endregion

        /// <summary>
        /// Resets the top title to the translated DMA deal text; InitOneClickDealing calls it on
        /// each change.
        /// </summary>
        private void SetMainTitleText()
        {
            sectionControlTitle.TitleCenter = _translator.GetWord("Futures_DMADeal");
        }

        /// <summary>
        /// Public entry point for keystrokes forwarded by the host.
        /// </summary>
        public void OnKeyPress(KeyPressEventArgs e)
        {
            // Keystrokes go to the title's symbol input only when focus is not in the ticket,
            // volume, one-click or tab controls. The check compares control Name strings, so
            // renaming those controls changes the behaviour.
            if (
                ActiveControl != null &&
                !string.IsNullOrEmpty(ActiveControl.Name) && 
                ActiveControl.Name != "dealTicketControl" &&
                ActiveControl.Name != "volumeSelector1" &&
                ActiveControl.Name != "_oneClickDealingPanel" &&
                ActiveControl.Name != "tabDealTicketCategory"
                )
            {
                futuresTitle1.OnKeyPress(e.KeyChar);
            }
        }

        /// <summary>
        /// Grows or shrinks the depth panel by the change in the parent's height and then refreshes
        /// the form's size limits.
        /// </summary>
        public void ResizeDepth()
        {
            // Acts only after FuturesControlLoad has recorded a baseline height, only when the
            // parent's height has really changed, and only in the Normal window state.
            if (_mParentHeight != 0 &&
                _mParentHeight != Parent.ClientSize.Height &&
                WindowState == FormWindowState.Normal)
            {
                //resize parent
                ParentResizing = true;
                // Skipped while FuturesControlResize is sizing the parent, so the two handlers do
                // not feed each other.
                if (!LocalResizing)
                {
                    // Positive when the parent grew and negative when it shrank.
                    int parentHeightDifference = Parent.ClientSize.Height - _mParentHeight;
					if (ParentForm != null)
					{
						ParentForm.SuspendLayout();
						// Depth absorbs the whole change, e.g. a parent growing from 600 to 650
						// adds 50 to Depth. It must change before MaxSize is read, because MaxSize
						// includes Depth.Height.
						Depth.Height += parentHeightDifference;
						// Both limits are read after Depth changed, so they match the new height.
						ParentForm.MaximumSize = MaxSize;
						ParentForm.MinimumSize = MinSize;

						ParentForm.ResumeLayout();
					}
                    // The new height becomes the baseline for the next comparison.
                    _mParentHeight = Parent.ClientSize.Height;
                }
                // Cleared on both paths, including when LocalResizing skipped the work.
                ParentResizing = false;
            }
        }

        /// <summary>
        /// Fits the parent form to the flow panel's height after the control itself resizes.
        /// </summary>
        private void FuturesControlResize(object sender, EventArgs e)
        {
            if (ParentForm == null ||
                WindowState != FormWindowState.Normal)
                return;

            // The parent is being sized by ResizeDepth, so the control does not resize it again.
            if (ParentResizing)
                return;

            // Set so that ResizeDepth, if triggered by the size change below, does not move the
            // depth panel.
            LocalResizing = true;

            ParentForm.SuspendLayout();
            {
                //resize ourself
                ParentForm.MaximumSize = MaxSize;
                ParentForm.MinimumSize = MinSize;
                // Two pixels of padding below the layout panel.
                _mParentHeight = FuturesLayoutPanel.ClientSize.Height + 2; //padding
                // Example: a flow panel 644 high gives a parent client height of 646.
                Parent.ClientSize = new Size(Parent.ClientSize.Width, _mParentHeight);

                // Read back because the form's minimum and maximum size may have clamped the
                // height that was requested.
                _mParentHeight = Parent.ClientSize.Height;
            }
            // Cleared before ResumeLayout, so layout run during the resume is not guarded by this
            // flag.
            LocalResizing = false;
            ParentForm.ResumeLayout();
        }

        #region Event Handlers 
        private void DefaultAccountToolStripMenuItemSelectedIndexChanged(object sender, EventArgs e)
        {
            // This event is fired by the mere creation of the control, so must check the znodes have been created
            if (defaultAccountToolStripMenuItem != null && defaultAccountToolStripMenuItem.IsValid)
            {
                // Only informs the launcher; _mDefaultAccount is not changed here.
                if (_mDefaultAccount != defaultAccountToolStripMenuItem.SelectedAllocator.Account)
                {
                    string newAccount = defaultAccountToolStripMenuItem.SelectedAllocator.Account;
                    // Only the launcher is told of the change; the stored default changes if
                    // UpdateDefaultAccount is later called with it.
                    _mPluginConfigOptions.InformLauncherOfConfigChange("DefaultAccount", newAccount);
                }
            }
        }

        /// <summary>
        /// Each time the menu opens, the combo box is reselected to the stored default.
        /// </summary>
        private void ToolStripMenuItemDefaultDropDownOpening(object sender, EventArgs e)
        {
            if (_mDefaultAccount != null)
            {
                defaultAccountToolStripMenuItem.SetSelection(_mDefaultAccount);
            }
        }

        /// <summary>
        /// Turns one-click off at once and stores "False"; no confirmation is asked for this
        /// direction.
        /// </summary>
        private void OneClickDisabledToolStripMenuItemClick(object sender, EventArgs e)
        {
            OneClickDealing = false;
            _mPluginConfigOptions.InformLauncherOfConfigChange("FuturesControl_1ClickMode", "False");
        }

        /// <summary>
        /// Turning one-click on needs confirmation; the state changes only when the dialog reports
        /// back.
        /// </summary>
        private void OneClickEnabledToolStripMenuItemClick(object sender, EventArgs e)
        {
            OnLadderDealingEnabled();
        }

        private void DisableConfirmationsToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!disableConfirmationsToolStripMenuItem.Checked)
            {
                DialogResult result = MessageBox.Show(_translator.GetWord("MenuItem_LadderDisableConfirms"), "CALRIRIX", MessageBoxButtons.OKCancel);
                if (result != DialogResult.OK)
                {
                    return;
                }
            }
            // The menu item has no CheckOnClick, so Checked still holds the state from before the
            // click and the new value is its inverse. The warning dialog is shown only when
            // confirmations are about to be disabled; Cancel leaves everything unchanged.
            DisableLadderConfirms = !disableConfirmationsToolStripMenuItem.Checked;
            _mPluginConfigOptions.InformLauncherOfConfigChange("LadderDisableConfirms", Convert.ToString(DisableLadderConfirms));
        }
        
        /// <summary>
        /// Unparsable text is logged and treated as false.
        /// </summary>
        public void UpdateLadderInvert(string optionName, string newValue)
        {
            bool newBool;
            if (Boolean.TryParse(newValue, out newBool))
            {
                LadderInverted = newBool;
            }
            else
            {
                Logger.LogError("Futures ladder invert: couldnt parse value of " + newValue);
                LadderInverted = false;
            }
        }

        /// <summary>
        /// The new state is stored through the launcher in "True" or "False" form.
        /// </summary>
        private void InvertOfferSideLadderToolStripMenuItemClick(object sender, EventArgs e)
        {
            // As with confirmations, Checked is the pre-click state because CheckOnClick is off,
            // so the new value is its inverse.
            LadderInverted = !invertOfferSideLadderToolStripMenuItem.Checked;
            _mPluginConfigOptions.InformLauncherOfConfigChange("LadderInvert", Convert.ToString(LadderInverted));
        }

        /// <summary>
        /// Displays the one click confirmation form. This method is called after the user has selected OneClickMode = On
        /// </summary>
        private void OnLadderDealingEnabled()
        {
            // A new dialog is placed manually each time so it can be positioned over the parent.
            _mLadderConfirmForm = new LadderConfirmForm();
            _mLadderConfirmForm.StartPosition = FormStartPosition.Manual;

            if (ParentForm != null)
            {
                // Centred horizontally, one eighth of the way down: for a parent at X 100, width
                // 420 and a dialog 300 wide, X is 160; for Y 200 and height 800, Y is 300.
                _mLadderConfirmForm.Location = new Point(ParentForm.Location.X + (ParentForm.Width - _mLadderConfirmForm.Width) / 2,
                                                         ParentForm.Location.Y + ParentForm.Height / 8);
                // The result handler is attached only when there is a parent form.
                _mLadderConfirmForm.OnAcceptedOrDeclined += m_ladderConfirmForm_OnAcceptedOrDeclined;
                ParentForm.TopMost = true;

                // Paint a semi transparent form across the entire parent container window
                _mBlanketForm = new BlanketForm(ParentForm);
            }

            // Uses the overlay created above for a parent form.
            _mBlanketForm.TopMost = true;
            _mBlanketForm.Show();
            // Owned by the overlay so the dialog stays above it; ShowDialog blocks until it is
            // closed.
            _mLadderConfirmForm.Owner = _mBlanketForm;
            _mLadderConfirmForm.TopMost = true;

            // Modal: this call returns only after the dialog closes.
            _mLadderConfirmForm.ShowDialog();
        }
      
        /// <summary>
        /// User clicked whether to enable the ladder control or not.
        /// </summary>
        /// <param name="enabled"> true if they want the ladder (OneClickMode) enabled, false otherwise.</param>
        private void m_ladderConfirmForm_OnAcceptedOrDeclined(bool enabled)
        {
            // Applies and stores the choice, then removes the overlay and puts the parent back in
            // front.
            OneClickDealing = enabled;
            _mPluginConfigOptions.InformLauncherOfConfigChange("FuturesControl_1ClickMode",
                                                                Convert.ToString(enabled));
            if (_mBlanketForm != null)
            {
                _mBlanketForm.Close();
                if (ParentForm != null)
                {
                    // Setting TopMost to true and then false brings the parent back to the front
                    // and clears the TopMost it was given when the confirm dialog opened.
                    ParentForm.TopMost = true;
                    ParentForm.TopMost = false;
                }
            }
        }

        /// <summary>
        /// Clears the DMA ticket and, if an Algo tab was built, the algo control too.
        /// </summary>
        private void PanelDealTicketResetClicked()
        {
            dealTicketControl.ResetTicket();
            if(_algoCtrl != null)
            {
                _algoCtrl.Reset();
            }
		}
		
		private void PanelDealTicket_OnExpansionChanged()
        {
            // The reset button appears only while the ticket is expanded.
            PanelDealTicket.ResetButtonVisible = PanelDealTicket.ExpandState == SectionControl.State.Expanded;
            if (PanelDealTicket.ExpandState == SectionControl.State.Expanded)
            {
                // The same size FuturesControlLoad gives the panel, replacing the designer height
                // of 208.
                PanelDealTicket.Size = new Size(410, 234);
            }
        }

        #endregion
        #endregion
        #region Pricing

        /// <summary>
        /// Subscribes to level-one prices and trades for the instrument and renders any snapshot
        /// returned at once.
        /// </summary>
        private void SubscribePricing(InstrumentDefinitionClass instrument)
        {
            // Both handlers are created lazily on the first subscription and reused for later
            // instruments.
            if (_pricingHandlerL1 == null)
                SetUpPricing();

            if (_pricingHandlerL1 != null)
            {
                // AddInterest may return an existing snapshot; if it does, it is rendered at once
                // instead of waiting for the first callback.
                _pricingUpdate = _pricingHandlerL1.AddInterest(instrument.Symbol, instrument.SymbolSfx);
            }
            _tradeHandler.AddInterest(instrument.Symbol, instrument.SymbolSfx);

            if (_pricingUpdate != null)
            {
                UpdateLevel1();
            }
        }

        private void UnsubscribePricing(InstrumentDefinitionClass instrument)
        {
            // Interest is removed by Symbol alone, whereas it was added with Symbol and SymbolSfx.
            _pricingHandlerL1.RemoveInterest(instrument.Symbol);
            _tradeHandler.RemoveInterest(instrument.Symbol);
        }

        private void DisposePricing()
        {
            if (_pricingHandlerL1 != null)
            {
                // Interest is dropped before the handler is disposed; Dispose clears both handlers
                // so this runs only once.
                UnsubscribePricing(Instrument);
                _pricingHandlerL1.Dispose();
                _pricingHandlerL1 = null;
            }
            if (_tradeHandler != null)
            {
                _tradeHandler.Dispose();
                _tradeHandler = null;
            }
        }

        /// <summary>
        /// Builds the level-one and trade handlers with callbacks into this control; both run off
        /// the UI thread and repost their work with BeginInvoke.
        /// </summary>
        private void SetUpPricing()
        {
            _pricingHandlerL1 = new PriceHandlerL1(new L1PriceUpdateDelegate(L1PriceUpdate));
            _tradeHandler = new TradeHandler(new TradeUpdateDelegate(TradeUpdateCallback));
        }

        /// <summary>
        /// Shows the translated caption followed by the subscription's status message in an error
        /// box owned by the top-level window.
        /// </summary>
        private void ShowLevel1NoSnapshot(string strMessage)
        {
            string caption = _translator.GetWord("Futures_CannotLoadData");
            string message = string.Format("{0}: {1}", caption, strMessage);
            MessageBoxFactory.showError(TopLevelControl, message);
        }

        private void L1PriceUpdate(List<PriceUpdateL1> updates)
        {
            // Price callbacks can arrive on a non-UI thread. Without a handle BeginInvoke would
            // throw, so such updates are dropped.
            if (!IsHandleCreated)
                return;

            BeginInvoke(new SingleParamDelegate<List<PriceUpdateL1>>(ProcessPriceUpdate), updates);
        }

        private void TradeUpdateCallback(List<TradeUpdate> trades)
        {
            // Same rule as L1PriceUpdate: trade updates that arrive before the handle exists, or
            // after it is destroyed, are dropped.
            if (!IsHandleCreated)
                return;

            BeginInvoke(new SingleParamDelegate<List<TradeUpdate>>(ProcessTradeUpdate), trades);
        }

        /// <summary>
        /// Collects the trades from every update in the batch and adds them to the details list.
        /// </summary>
        private void ProcessTradeUpdate(List<TradeUpdate> trades)
        {
            var newestFirst = new Stack<Trade>(5);
            foreach (TradeUpdate update in trades)
            {
                foreach (Trade trade in update.Trades)
                {
                    newestFirst.Push(trade);
                }
            }

            // Enumerating a Stack yields items in reverse push order, so trades A, B, C received
            // in that order are added as C, B, A. The capacity of 5 is only an initial size, not a
            // limit.
            foreach (Trade trade in newestFirst)
            {
                // Prices are formatted by the instrument; volume uses plain ToString.
                futuresDetails1.AddTrade(trade.TradeId, Instrument.FormatPriceAsString(trade.Price), trade.Volume.ToString(), trade.Time);
            }
        }

        private void ProcessPriceUpdate(List<PriceUpdateL1> updates)
        {
            foreach (PriceUpdateL1 update in updates)
            {
                // Each update overwrites the cached snapshot, so UpdateLevel1 always renders the
                // newest. A failed subscription raises one error box per failed update.
                _pricingUpdate = update;
                if (update.SubscriptionDetails.Status == SubscriptionStatus.Failed)
                    ShowLevel1NoSnapshot(update.SubscriptionDetails.StatusMessage);
                else
                    UpdateLevel1();
            }
        }

        /// <summary>
        /// Needs a snapshot in _pricingUpdate and an order with an instrument, since the prices
        /// below are formatted through Instrument.
        /// </summary>
        private void UpdateLevel1()
        {
            SetLastUpdateTime();

            var level1 = _pricingUpdate.L1;
            // Bid, ask and volumes use plain ToString, while the other prices go through the
            // instrument's price formatting.
            aggrYellowStripControl1.Ask = level1.BestAsk.ToString();
            aggrYellowStripControl1.Bid = level1.BestBid.ToString();
            aggrYellowStripControl1.VolAsk = level1.BestAskVolume.ToString();
            aggrYellowStripControl1.VolBid = level1.BestBidVolume.ToString();

            // Implied prices are pushed only while the ImpliedBA option is on.
            if (_mUsingImpliedBestPrices)
            {
                aggrYellowStripControl1.SetAskImplied(level1.ImpliedBestAsk.ToString());
                aggrYellowStripControl1.SetBidImplied(level1.ImpliedBestBid.ToString());
                aggrYellowStripControl1.SetVolAskImplied(level1.ImpliedBestAskVolume.ToString());
                aggrYellowStripControl1.SetVolBidImplied(level1.ImpliedBestBidVolume.ToString());
            }

            // The displayed current price is the mid price, not the last trade.
            futuresTitle1.CurrPrice = aggrYellowStripControl1.CurrPrice = Instrument.FormatPriceAsString(level1.MidPrice);
            futuresTitle1.NetChange = Instrument.FormatPriceAsString(level1.LastPriceNetChangeOnDay);
            futuresTitle1.CurrPriceHi = Instrument.FormatPriceAsString(level1.TradeHigh);
            futuresTitle1.CurrPriceLo = Instrument.FormatPriceAsString(level1.TradeLow);

            futuresDetails1.CumVol = level1.TotalTradeVolume.ToString();
            futuresDetails1.Open = Instrument.FormatPriceAsString(level1.OpeningPrice);
            futuresDetails1.Close = Instrument.FormatPriceAsString(level1.ClosingPrice);
        }

        /// <summary>
        /// Called at the start of each render.
        /// </summary>
        private void SetLastUpdateTime()
        {
            // Local clock time of the last render, not the exchange time.
            futuresTitle1.LastUpdateTime = DateTime.Now.ToString("HH:mm:ss");
        }

        #endregion
        #region Translations Section

        /// <summary>
        /// Replaces the designer's English defaults, such as "Deal Ticket" and "Details", with
        /// translated texts.
        /// </summary>
        private void PerformTranslations()
        {
            sectionControlDetails.Title = _translator.GetWord("Futures_DetailsTitle");
            PanelDealTicket.Title = _translator.GetWord("Futures_DealTicketTitle");
            displayOptionsToolStripMenuItem.Text = _translator.GetWord("Futures_mi_DisplayOptions");
            setSymbolColourToolStripMenuItem.Text = _translator.GetWord("Futures_mi_SymbolColour");
            OneClickMenuItem.Text = _translator.GetWord("Futures_mi_OneClick");
            enableOneClickToolStripMenuItem.Text = _translator.GetWord("Futures_mi_EnableOneClick");
            disableConfirmationsToolStripMenuItem.Text = _translator.GetWord("Futures_mi_DisableConfirmations");
            invertOfferSideLadderToolStripMenuItem.Text = _translator.GetWord("Futures_mi_InvertLadder");
            toolStripMenuItemDefault.Text = _translator.GetWord("Futures_mi_DefaultAccount");
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Teardown runs only for an explicit dispose with a component container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The order report is disconnected before pricing and the algo model are torn
                // down.
                if (sectionControlOrderReport != null)
                {
                    // Disconnects the order report from the order that was shown.
                    sectionControlOrderReport.DisconnectOrder(_l2OrderFix);
                }
                DisposePricing();
                DisposeAlgo();
                // Disposes the tooltip and context menu owned by the container.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region WindowsFormsDesigner

        /// <summary>
        /// Owns the tooltip and the context menu created in InitializeComponent.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Creates and lays out the child controls and menus; the tab control and deal ticket are
        /// configured here but are placed into the panel by FuturesControlLoad.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.displayOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setSymbolColourToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OneClickMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableOneClickToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disableOneClickToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.disableConfirmationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.invertOfferSideLadderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.l2ContextMenu1 = new CALRIRIX.CommonControls.L2ContextMenu(this.components);
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.defaultAccountToolStripMenuItem = new CALRIRIX.CommonControls.ToolStripAccountComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.FuturesLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.sectionControlTitle = new CALRIRIX.CommonControls.SectionControlInformation();
            this.futuresTitle1 = new CALRIRIX.Futures.Controls.FuturesTitle(this._translator);
            this.sectionControlDetails = new CALRIRIX.CommonControls.CollapseablePanel();
            this.futuresDetails1 = new CALRIRIX.Futures.Controls.FuturesDetails(this._translator);
            this.panelWithBorderYellowStrip = new CALRIRIX.CommonControls.PanelWithBorder();
            this._oneClickDealingPanel = new CALRIRIX.CommonControls.Equities.OneClickDealingPanel();
            this.aggrYellowStripControl1 = new CALRIRIX.Futures.Controls.AggrYellowStripControl();
            this.Depth = new CALRIRIX.CommonControls.PanelWithBorder();
            this.aggrDepthControl1 = new CALRIRIX.CommonControls.DepthPanelFutures();
            this.PanelDealTicket = new CALRIRIX.CommonControls.CollapseablePanel();
            this.tabDealTicketCategory = new CALRIRIX.CommonControls.TabControl();
            this.dealTicketControl = new CALRIRIX.CommonControls.DealTicket.CommonTickets.DealTicketHostFutures();
            this.sectionControlOrderReport = new CALRIRIX.CommonControls.OrderReportControl();
            this.l2ContextMenu1.SuspendLayout();
            this.FuturesLayoutPanel.SuspendLayout();
            this.sectionControlDetails.SuspendLayout();
            this.panelWithBorderYellowStrip.SuspendLayout();
            this.Depth.SuspendLayout();
            this.PanelDealTicket.SuspendLayout();
            this.SuspendLayout();
            // 
            // displayOptionsToolStripMenuItem
            // 
            this.displayOptionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setSymbolColourToolStripMenuItem});
            this.displayOptionsToolStripMenuItem.Name = "displayOptionsToolStripMenuItem";
            this.displayOptionsToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.displayOptionsToolStripMenuItem.Text = "Display Options ";
            // 
            // setSymbolColourToolStripMenuItem
            // 
            this.setSymbolColourToolStripMenuItem.Name = "setSymbolColourToolStripMenuItem";
            this.setSymbolColourToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.setSymbolColourToolStripMenuItem.Text = "Set Symbol Colour";
            this.setSymbolColourToolStripMenuItem.Click += new System.EventHandler(this.SetSymbolColourToolStripMenuItemClick);
            // 
            // OneClickMenuItem
            // 
            this.OneClickMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enableOneClickToolStripMenuItem,
            this.disableOneClickToolStripMenuItem,
            this.toolStripSeparator3,
            this.disableConfirmationsToolStripMenuItem,
            this.invertOfferSideLadderToolStripMenuItem});
            this.OneClickMenuItem.Name = "OneClickMenuItem";
            this.OneClickMenuItem.Size = new System.Drawing.Size(151, 22);
            this.OneClickMenuItem.Text = "Ladder Dealing";
            // 
            // enableOneClickToolStripMenuItem
            // 
            this.enableOneClickToolStripMenuItem.CheckOnClick = true;
            this.enableOneClickToolStripMenuItem.Name = "enableOneClickToolStripMenuItem";
            this.enableOneClickToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.enableOneClickToolStripMenuItem.Text = "Enabled";
            this.enableOneClickToolStripMenuItem.Click += new System.EventHandler(this.OneClickEnabledToolStripMenuItemClick);
            // 
            // disableOneClickToolStripMenuItem
            // 
            this.disableOneClickToolStripMenuItem.Checked = true;
            this.disableOneClickToolStripMenuItem.CheckOnClick = true;
            this.disableOneClickToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.disableOneClickToolStripMenuItem.Name = "disableOneClickToolStripMenuItem";
            this.disableOneClickToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.disableOneClickToolStripMenuItem.Text = "Disabled";
            this.disableOneClickToolStripMenuItem.Click += new System.EventHandler(this.OneClickDisabledToolStripMenuItemClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(189, 6);
            // 
            // disableConfirmationsToolStripMenuItem
            // 
            this.disableConfirmationsToolStripMenuItem.Name = "disableConfirmationsToolStripMenuItem";
            this.disableConfirmationsToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.disableConfirmationsToolStripMenuItem.Text = "Disable Confirmations";
            this.disableConfirmationsToolStripMenuItem.Click += new System.EventHandler(this.DisableConfirmationsToolStripMenuItemClick);
            // 
            // invertOfferSideLadderToolStripMenuItem
            // 
            this.invertOfferSideLadderToolStripMenuItem.Name = "invertOfferSideLadderToolStripMenuItem";
            this.invertOfferSideLadderToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.invertOfferSideLadderToolStripMenuItem.Text = "Invert Offer Side Ladder";
            this.invertOfferSideLadderToolStripMenuItem.Click += new System.EventHandler(this.InvertOfferSideLadderToolStripMenuItemClick);
            // 
            // l2ContextMenu1
            // 
            this.l2ContextMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.displayOptionsToolStripMenuItem,
            this.OneClickMenuItem,
            this.toolStripSeparator1,
            this.toolStripMenuItemDefault,
            this.toolStripSeparator2});
            this.l2ContextMenu1.Name = "l2ContextMenu1";
            this.l2ContextMenu1.Size = new System.Drawing.Size(152, 104);
            this.l2ContextMenu1.SymbolLimit = 5;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(148, 6);
            // 
            // toolStripMenuItemDefault
            // 
            this.toolStripMenuItemDefault.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.defaultAccountToolStripMenuItem});
            this.toolStripMenuItemDefault.Name = "toolStripMenuItemDefault";
            this.toolStripMenuItemDefault.Size = new System.Drawing.Size(151, 22);
            this.toolStripMenuItemDefault.Text = "Default Account";
            // 
            // defaultAccountToolStripMenuItem
            // 
            this.defaultAccountToolStripMenuItem.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.defaultAccountToolStripMenuItem.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.defaultAccountToolStripMenuItem.DropDownWidth = 170;
            this.defaultAccountToolStripMenuItem.Enabled = false;
            this.defaultAccountToolStripMenuItem.Name = "defaultAccountToolStripMenuItem";
            this.defaultAccountToolStripMenuItem.OnlySelectSubAccounts = false;
            this.defaultAccountToolStripMenuItem.ShowAccounts = true;
            this.defaultAccountToolStripMenuItem.ShowProfiles = true;
            this.defaultAccountToolStripMenuItem.Size = new System.Drawing.Size(121, 21);
            this.defaultAccountToolStripMenuItem.SelectedIndexChanged += new System.EventHandler(this.DefaultAccountToolStripMenuItemSelectedIndexChanged);
            this.toolStripMenuItemDefault.DropDownOpening += new System.EventHandler(this.ToolStripMenuItemDefaultDropDownOpening);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(148, 6);
            // 
            // FuturesLayoutPanel
            // 
            this.FuturesLayoutPanel.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left);
            this.FuturesLayoutPanel.AutoSize = true;
            this.FuturesLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.FuturesLayoutPanel.Controls.Add(this.sectionControlTitle);
            this.FuturesLayoutPanel.Controls.Add(this.futuresTitle1);
            this.FuturesLayoutPanel.Controls.Add(this.sectionControlDetails);
            this.FuturesLayoutPanel.Controls.Add(this.panelWithBorderYellowStrip);
            this.FuturesLayoutPanel.Controls.Add(this.Depth);
            this.FuturesLayoutPanel.Controls.Add(this.PanelDealTicket);
            this.FuturesLayoutPanel.Controls.Add(this.sectionControlOrderReport);
            this.FuturesLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.FuturesLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.FuturesLayoutPanel.Name = "FuturesLayoutPanel";
            this.FuturesLayoutPanel.Size = new System.Drawing.Size(410, 644);
            this.FuturesLayoutPanel.TabIndex = 26;
            this.FuturesLayoutPanel.WrapContents = false;
            // 
            // sectionControlTitle
            // 
            this.sectionControlTitle.BackColor = System.Drawing.Color.Black;
            this.sectionControlTitle.BorderColor = System.Drawing.Color.Gray;
            this.sectionControlTitle.BordersToPaint = CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Right;
            this.sectionControlTitle.BorderThickness = ((uint)(1u));
            this.sectionControlTitle.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.sectionControlTitle.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.sectionControlTitle.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.sectionControlTitle.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Invalid;
            this.sectionControlTitle.ExpansionAllowed = true;
            this.sectionControlTitle.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.sectionControlTitle.ForeColor = System.Drawing.Color.White;
            this.sectionControlTitle.HighlightEnabled = false;
            this.sectionControlTitle.Instrument = null;
            this.sectionControlTitle.Location = new System.Drawing.Point(0, 0);
            this.sectionControlTitle.Margin = new System.Windows.Forms.Padding(0);
            this.sectionControlTitle.Name = "sectionControlTitle";
            this.sectionControlTitle.ResetButtonVisible = false;
            this.sectionControlTitle.ShowArrow = false;
            this.sectionControlTitle.Size = new System.Drawing.Size(410, 20);
            this.sectionControlTitle.SpecificBordersToPaint = CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Top | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right;
            this.sectionControlTitle.TabIndex = 1;
            this.sectionControlTitle.Title = "";
            this.sectionControlTitle.TitleCenter = "DMA - Deal";
            this.sectionControlTitle.TitleCenterColor = System.Drawing.Color.White;
            this.sectionControlTitle.TitleColour = System.Drawing.Color.White;
            this.sectionControlTitle.TitleFont = new System.Drawing.Font("Arial", 8.75F, System.Drawing.FontStyle.Bold);
            this.sectionControlTitle.TitleImage = null;
            this.sectionControlTitle.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
            // 
            // futuresTitle1
            // 
            this.futuresTitle1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.futuresTitle1.BackColor = System.Drawing.Color.Black;
            this.futuresTitle1.Location = new System.Drawing.Point(0, 20);
            this.futuresTitle1.Margin = new System.Windows.Forms.Padding(0);
            this.futuresTitle1.Name = "futuresTitle1";
            this.futuresTitle1.Size = new System.Drawing.Size(410, 51);
            this.futuresTitle1.TabIndex = 3;

            // 
            // sectionControlDetails
            // 
            this.sectionControlDetails.BackColor = System.Drawing.Color.Black;
            this.sectionControlDetails.BorderColor = System.Drawing.Color.Gray;
            this.sectionControlDetails.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Top;
            this.sectionControlDetails.BorderThickness = ((uint)(1u));
            this.sectionControlDetails.Controls.Add(this.futuresDetails1);
            this.sectionControlDetails.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.sectionControlDetails.ForeColor = System.Drawing.Color.White;
            this.sectionControlDetails.GradientBackground = false;
            this.sectionControlDetails.Location = new System.Drawing.Point(0, 71);
            this.sectionControlDetails.Margin = new System.Windows.Forms.Padding(0);
            this.sectionControlDetails.Name = "sectionControlDetails";
            this.sectionControlDetails.ResetButtonVisible = false;
            this.sectionControlDetails.SectionBorders = ((CALRIRIX.CommonControls.BaseControl.EBorders)((((CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Top)
                        | CALRIRIX.CommonControls.BaseControl.EBorders.Right)
                        | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom)));
            this.sectionControlDetails.Size = new System.Drawing.Size(410, 111);
            this.sectionControlDetails.TabIndex = 4;
            this.sectionControlDetails.Title = "Details";
            this.sectionControlDetails.OnExpansionChanged += new System.Windows.Forms.MethodInvoker(this.sectionControlDetails_OnExpansionChanged);
            // 
            // futuresDetails1
            // 
            this.futuresDetails1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.futuresDetails1.Location = new System.Drawing.Point(0, 18);
            this.futuresDetails1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.futuresDetails1.Name = "futuresDetails1";
            this.futuresDetails1.PublishingTradeSummary = false;
            this.futuresDetails1.Size = new System.Drawing.Size(410, 91);
            this.futuresDetails1.TabIndex = 6;

            // 
            // panelWithBorderYellowStrip
            // 
            this.panelWithBorderYellowStrip.AutoSize = true;
            this.panelWithBorderYellowStrip.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelWithBorderYellowStrip.BackColor = System.Drawing.Color.Black;
            this.panelWithBorderYellowStrip.BorderColor = System.Drawing.Color.Gray;
            this.panelWithBorderYellowStrip.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.None;
            this.panelWithBorderYellowStrip.BorderThickness = ((uint)(1u));
            this.panelWithBorderYellowStrip.Controls.Add(_oneClickDealingPanel);
            this.panelWithBorderYellowStrip.Controls.Add(aggrYellowStripControl1);
            this.panelWithBorderYellowStrip.Dock = DockStyle.Top;
            this.panelWithBorderYellowStrip.GradientBackground = false;
            this.panelWithBorderYellowStrip.Location = new System.Drawing.Point(0, 182);
            this.panelWithBorderYellowStrip.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.panelWithBorderYellowStrip.Name = "panelWithBorderYellowStrip";
            this.panelWithBorderYellowStrip.Size = new System.Drawing.Size(410, 61);
            this.panelWithBorderYellowStrip.TabIndex = 8;
            // 
            // oneClickDealingPanel
            // 
            _oneClickDealingPanel.DisableAccount = false;
            _oneClickDealingPanel.Dock = DockStyle.Top;
            _oneClickDealingPanel.ForeColor = System.Drawing.Color.White;
            _oneClickDealingPanel.LadderMode = Ladder.GFX_MODE.DEPTH_LADDER_GRAPHICS;
            _oneClickDealingPanel.Location = new System.Drawing.Point(0, 0);
            _oneClickDealingPanel.Margin = new System.Windows.Forms.Padding(0);
            _oneClickDealingPanel.Name = "_oneClickDealingPanel";
            _oneClickDealingPanel.OneClickDealing = false;
            _oneClickDealingPanel.OrderReport = null;
            _oneClickDealingPanel.Size = new System.Drawing.Size(410, 25);
            _oneClickDealingPanel.TabIndex = 9;
            // 
            // aggrYellowStripControl1
            // 
            this.aggrYellowStripControl1.AllowDrop = true;
            this.aggrYellowStripControl1.Ask = "";
            this.aggrYellowStripControl1.AmendControl = null;
            this.aggrYellowStripControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(100)))));
            this.aggrYellowStripControl1.Bid = "";
            this.aggrYellowStripControl1.CanExec = true;
            this.aggrYellowStripControl1.Dock = DockStyle.Bottom;
            this.aggrYellowStripControl1.ExpandedState = CALRIRIX.Futures.Controls.AggrYellowStripControl.State.Expanded;
            this.aggrYellowStripControl1.InstrumentDef = null;
            this.aggrYellowStripControl1.LadderMode = CALRIRIX.CommonControls.Ladder.Ladder.GFX_MODE.DEPTH_LADDER_GRAPHICS;
            this.aggrYellowStripControl1.Location = new System.Drawing.Point(0, 25);
            this.aggrYellowStripControl1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.aggrYellowStripControl1.Name = "aggrYellowStripControl1";
            this.aggrYellowStripControl1.Size = new System.Drawing.Size(410, 36);
            this.aggrYellowStripControl1.TabIndex = 8;
            this.aggrYellowStripControl1.UsingImpliedBA = false;
            this.aggrYellowStripControl1.VolAsk = "";
            this.aggrYellowStripControl1.VolBid = "";
            // 
            // Depth
            // 
            this.Depth.BackColor = System.Drawing.Color.Black;
            this.Depth.BorderColor = System.Drawing.Color.Gray;
            this.Depth.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Left;
            this.Depth.BorderThickness = ((uint)(1u));
            this.Depth.Controls.Add(this.aggrDepthControl1);
            this.Depth.GradientBackground = false;
            this.Depth.Location = new System.Drawing.Point(0, 244);
            this.Depth.Margin = new System.Windows.Forms.Padding(0);
            this.Depth.Name = "Depth";
            this.Depth.Size = new System.Drawing.Size(410, 158);
            this.Depth.TabIndex = 10;
            // 
            // aggrDepthControl1
            // 
            this.aggrDepthControl1.Aggregated = false;
            this.aggrDepthControl1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left)| AnchorStyles.Right);
            this.aggrDepthControl1.BackColor = System.Drawing.Color.Transparent;
            this.aggrDepthControl1.Location = new System.Drawing.Point(3, 0);
            this.aggrDepthControl1.Name = "aggrDepthControl1";
            this.aggrDepthControl1.Padding = new System.Windows.Forms.Padding(2);
            this.aggrDepthControl1.Size = new System.Drawing.Size(404, 158);
            this.aggrDepthControl1.TabIndex = 12;
            // 
            // PanelDealTicket
            // 
            this.PanelDealTicket.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.PanelDealTicket.BackColor = System.Drawing.Color.Black;
            this.PanelDealTicket.BorderColor = System.Drawing.Color.Gray;
            this.PanelDealTicket.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.None;
            this.PanelDealTicket.BorderThickness = ((uint)(1u));
            this.PanelDealTicket.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.PanelDealTicket.ForeColor = System.Drawing.Color.White;
            this.PanelDealTicket.GradientBackground = false;
            this.PanelDealTicket.Location = new System.Drawing.Point(0, 402);
            this.PanelDealTicket.Margin = new System.Windows.Forms.Padding(0);
            this.PanelDealTicket.Name = "PanelDealTicket";
            this.PanelDealTicket.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.PanelDealTicket.SectionBorders = ((CALRIRIX.CommonControls.BaseControl.EBorders)((((CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Top)
                        | CALRIRIX.CommonControls.BaseControl.EBorders.Right)
                        | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom)));
            this.PanelDealTicket.Size = new System.Drawing.Size(410, 208);
            this.PanelDealTicket.TabIndex = 21;
            this.PanelDealTicket.Title = "Deal Ticket";
            this.PanelDealTicket.ResetButtonVisible = true;
            this.PanelDealTicket.OnExpansionChanged += new System.Windows.Forms.MethodInvoker(this.PanelDealTicket_OnExpansionChanged);
            this.PanelDealTicket.ResetClicked += new System.Windows.Forms.MethodInvoker(this.PanelDealTicketResetClicked);
            // 
            // tabDealTicketCategory
            // 
            this.tabDealTicketCategory.InstitutionalMode = true;
            this.tabDealTicketCategory.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(26)))), ((int)(((byte)(30)))));
            this.tabDealTicketCategory.BackgroundLabelText = "Loading...";
            this.tabDealTicketCategory.BlankTabName = "&Blank Tab";
            this.tabDealTicketCategory.BorderColor = System.Drawing.Color.Gray;
            this.tabDealTicketCategory.BordersToPaint = CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Right | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom;
            this.tabDealTicketCategory.BorderThickness = ((uint)(0u));
            this.tabDealTicketCategory.DefaultTabName = null;
            this.tabDealTicketCategory.DraggingDelay = System.TimeSpan.Parse("00:00:01.5000000");
            this.tabDealTicketCategory.EnableAutoResize = true;
            this.tabDealTicketCategory.EnableBlankTabItem = false;
            this.tabDealTicketCategory.EnableContextMenu = false;
            this.tabDealTicketCategory.EnableTabRemoval = false;
            this.tabDealTicketCategory.EnableTabRenaming = false;
            this.tabDealTicketCategory.ForeColor = System.Drawing.Color.White;
            this.tabDealTicketCategory.Location = new System.Drawing.Point(1, 20);
            this.tabDealTicketCategory.Margin = new System.Windows.Forms.Padding(0);
            this.tabDealTicketCategory.MaxTabs = 15;
            this.tabDealTicketCategory.Name = "tabDealTicketCategory";
            this.tabDealTicketCategory.PanelVisible = true;
            this.tabDealTicketCategory.ReadOnly = false;
            this.tabDealTicketCategory.SelectedTabIndex = -1;
            this.tabDealTicketCategory.ShowResetButton = false;
            this.tabDealTicketCategory.Size = new System.Drawing.Size(407, 208);
            this.tabDealTicketCategory.SpecificBordersToPaint = CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Top | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Bottom;
            this.tabDealTicketCategory.TabIndex = 36;

            // 
            // dealTicketControl
            // 
            this.dealTicketControl.AutomaticOrderProcessing = true;
            this.dealTicketControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(26)))), ((int)(((byte)(30)))));
            this.dealTicketControl.ForeColor = System.Drawing.Color.White;
            this.dealTicketControl.Location = new System.Drawing.Point(1, 20);
            this.dealTicketControl.Margin = new System.Windows.Forms.Padding(0);
            this.dealTicketControl.Name = "dealTicketControl";
            this.dealTicketControl.Padding = new System.Windows.Forms.Padding(1);
            this.dealTicketControl.Size = new System.Drawing.Size(407, 206);
            this.dealTicketControl.TabIndex = 3;

            // 
            // sectionControlOrderReport
            // 
            this.sectionControlOrderReport.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.sectionControlOrderReport.BackColor = System.Drawing.Color.Black;
            this.sectionControlOrderReport.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.sectionControlOrderReport.ForeColor = System.Drawing.Color.White;
            this.sectionControlOrderReport.isOTC = false;
            this.sectionControlOrderReport.Location = new System.Drawing.Point(0, 622);
            this.sectionControlOrderReport.Margin = new System.Windows.Forms.Padding(0);
            this.sectionControlOrderReport.MinimumSize = new System.Drawing.Size(0, 22);
            this.sectionControlOrderReport.Name = "sectionControlOrderReport";
            this.sectionControlOrderReport.OrderState = CALRIRIX.Business.OrderManager.Orders.EOrderState.Pending;
            this.sectionControlOrderReport.Size = new System.Drawing.Size(410, 22);
            this.sectionControlOrderReport.TabIndex = 26;
            // 
            // FuturesControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Black;
            this.ContextMenuStrip = this.l2ContextMenu1;
            this.Controls.Add(this.FuturesLayoutPanel);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.Name = "FuturesControl";
            this.Size = new System.Drawing.Size(416, 660);
            this.Load += new System.EventHandler(this.FuturesControlLoad);
            this.Resize += new System.EventHandler(this.FuturesControlResize);
            this.l2ContextMenu1.ResumeLayout(false);
            this.FuturesLayoutPanel.ResumeLayout(false);
            this.FuturesLayoutPanel.PerformLayout();
            this.sectionControlDetails.ResumeLayout(false);
            this.panelWithBorderYellowStrip.ResumeLayout(false);
            this.Depth.ResumeLayout(false);
            this.PanelDealTicket.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ToolTip toolTip1;
        private ToolStripMenuItem displayOptionsToolStripMenuItem;
        private ToolStripMenuItem setSymbolColourToolStripMenuItem;
        private ToolStripMenuItem OneClickMenuItem;
        private ToolStripMenuItem enableOneClickToolStripMenuItem;
        private ToolStripMenuItem disableOneClickToolStripMenuItem;
        private L2ContextMenu l2ContextMenu1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem toolStripMenuItemDefault;
        private ToolStripAccountComboBox defaultAccountToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem disableConfirmationsToolStripMenuItem;
        private ToolStripMenuItem invertOfferSideLadderToolStripMenuItem;

        private SectionControlInformation sectionControlTitle;
        /// <summary>
        /// Public so outside code can reach the title, whose FireChangeSymbol event drives symbol
        /// changes.
        /// </summary>
        public Controls.FuturesTitle futuresTitle1;
        private CollapseablePanel sectionControlDetails;
        private CALRIRIX.CommonControls.PanelWithBorder panelWithBorderYellowStrip;
        private PanelWithBorder Depth;
        private CALRIRIX.CommonControls.DepthPanelFutures aggrDepthControl1;
        private Controls.FuturesDetails futuresDetails1;
        private Controls.AggrYellowStripControl aggrYellowStripControl1;
        private OneClickDealingPanel _oneClickDealingPanel;

        #endregion

        protected FlowLayoutPanel FuturesLayoutPanel;
        protected CollapseablePanel PanelDealTicket;

        /// <summary>
        /// Public, so outside code can drive the DMA ticket directly.
        /// </summary>
        public DealTicketHostFutures dealTicketControl;
        /// <summary>
        /// Shared by the deal ticket, the one-click panel and the algo model's rejection display.
        /// </summary>
        public OrderReportControl sectionControlOrderReport;

        /// <summary>
        /// This tab control is not in the designer's control tree; FuturesControlLoad places it
        /// inside PanelDealTicket and adds the DMA tab at index 0.
        /// </summary>
        private CALRIRIX.CommonControls.TabControl tabDealTicketCategory;

        /// <summary>
        /// Null until the first SubscribePricing call and null again after DisposePricing.
        /// </summary>
        private PriceHandlerL1 _pricingHandlerL1;
        /// <summary>
        /// Newest level-one snapshot; overwritten by each update and rendered by UpdateLevel1.
        /// </summary>
        private PriceUpdateL1 _pricingUpdate;
        /// <summary>
        /// Created together with the level-one handler in SetUpPricing and disposed separately in
        /// DisposePricing.
        /// </summary>
        private TradeHandler _tradeHandler;
    }
}
