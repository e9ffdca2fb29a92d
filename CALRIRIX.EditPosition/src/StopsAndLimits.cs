/*
 * A Windows Forms control for amending the stop, limit, guaranteed-stop and trailing-stop settings
 * of one open position, or of a list of positions edited together. Assigning Order or OrderList
 * loads the fields through ConfigureLocalSettings and subscribes to the first order's bid and ask
 * ticks. Each edit runs a Validate method that sets field errors, and ValidateProceedButton then
 * raises EnableProceedButtonRequest with the combined result. The deposit comes either from a
 * local DepositProvider fed the unscaled price, or from the flexible-margin provider, whose
 * asynchronous replies are tagged with OrderId and written back on the UI thread. The level fields
 * show prices divided by _scaleFactor, and ValidateForm writes them back into every order in
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.BetInputAccountService;
using CALRIRIX.Business.Deposit;
using CALRIRIX.Business.InstrumentDistanceRules;
using CALRIRIX.Business.InstrumentStopDistanceRules;
using CALRIRIX.Business.Pricing.Common;
using CALRIRIX.Business.Rest;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.CommonControls;
using CALRIRIX.CommonControls.DealTicket;
using CALRIRIX.EditPosition.Properties;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.EditPosition.Controls;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using LORROTEC.L2.FrontEnd.DealingRest;
using LORROTEC.L2.FrontEnd.DealingRest.Services;
using LORROTEC.L2.FrontEnd.DealingRest.Responses;
using CALRIRIX.CommonControls.Utils;
using Xceed.Editors;

namespace CALRIRIX.EditPosition
{
    /// <summary>
    /// Single-position mode uses Order and list mode uses OrderList. SafeOrder is the position that
    /// supplies prices, side, instrument and account in both modes, so most members need one of the
    /// two to be set.
    /// </summary>
    public class StopsAndLimits : UserControl, IMultiTradable, ITradable
    {
        /// <summary>
        /// Raised through EnableProceedButton with the enable flag, mostly from
        /// ValidateProceedButton and also from TradeStatusChanged. With no subscriber the computed
        /// state is simply dropped.
        /// </summary>
        public event EventHandler<EnableControlEventArgs> EnableProceedButtonRequest;

        /// <summary>
        /// Signature used when BidChanged and AskChanged re-post themselves onto the UI thread.
        /// </summary>
        public delegate void FieldChangedDelegate(string newValue);
        /// <summary>
        /// Raised through EnableCancelButton, which TradeStatusChanged calls on each status it
        /// handles.
        /// </summary>
        public event HostControl.EnableWindowDelegate EnableCancelButtonEvent;

        /// <summary>
        /// Non-null only in single mode. The Order setter clears _orderList and the OrderList
        /// setter clears _order, so both are never set at once.
        /// </summary>
        private L2AmendOpenPosition _order = null;
        private List<L2AmendOpenPosition> _orderList = null;
        /// <summary>
        /// Raw bid text as received. Parsing happens where it is needed, so a value that does not
        /// parse reaches no numeric field.
        /// </summary>
        private string _bidPx;
        private string _askPx;
        private const decimal TrailingDistanceIncrement = 1m;

        private const decimal TrailingStepIncrement = 1m / 10m;
        /// <summary>
        /// The trailing flag the current values started from. ConfigureLocalSettings and ResetTrade
        /// set it, and ValidateProceedButton compares the checkbox against it to detect a toggle.
        /// </summary>
        private bool _trailingStopSaved = false;
        /// <summary>
        /// True when at least one edited position has a guaranteed stop. While it is true,
        /// ValidateStopLevel rejects a stop of zero.
        /// </summary>
        private bool _anyGuaranteed = false;
        /// <summary>
        /// Last status passed to the three-argument TradeStatusChanged.
        /// </summary>
        private HostControl.ETradeStatus _processState = HostControl.ETradeStatus.EStatus_None;

        private Translator _translator = Translator.Instance;
        /// <summary>
        /// True only for a list of more than one position. A one-entry list is edited like a single
        /// position.
        /// </summary>
        private bool _isMulti = false;
        /// <summary>
        /// Signature used to post the Validate methods onto the UI thread from the value-changed
        /// handlers. The bool result is discarded there.
        /// </summary>
        private delegate bool ValidateDelegate(decimal newValue);

        /// <summary>
        /// Total volume of the edited positions: the sum of VolToUse for a list, or the single
        /// order's VolToUse. ProfitMultiplier multiplies the lot size by it.
        /// </summary>
        private decimal _totalSize;
        /// <summary>
        /// Converts between the values the level controls show and the levels stored on the orders,
        /// through Scaling.DownScalePrice and UpScalePrice. It is taken from the order's
        /// ScaleFactor in ConfigureLocalSettings.
        /// </summary>
        private decimal _scaleFactor;

        /// <summary>
        /// Closing-side price in control scale, knockout-formatted where that applies. It is
        /// displayed and used by IsStopDistanceValid.
        /// </summary>
        private decimal _currentPrice;
        /// <summary>
        /// The same price as parsed, before scaling. Consideration and the local deposit
        /// calculation use it.
        /// </summary>
        private decimal _currentUnscaledPrice;
        /// <summary>
        /// Local deposit calculator. TryInitDepositProvider creates it, and DisposeDepositProvider
        /// and LocalDispose release it.
        /// </summary>
        private IDepositProvider _depositProvider;

        /// <summary>
        /// Taken in SetAccount while account details are written into the orders.
        /// </summary>
        private readonly object _amendPositionsLock = new object();
        /// <summary>
        /// Popup shown while the pointer is over the guaranteed-stop info picture.
        /// </summary>
        private LRPopup _lrPopoup;
        /// <summary>
        /// Set by the callback requested in SetAccount and read when the info popup text is built.
        /// </summary>
        private InstrumentDistanceRule _instrumentDistanceRule;

        /// <summary>
        /// Runs InitializeComponent first, so that every designer control exists before handlers
        /// and state are attached.
        /// </summary>
        public StopsAndLimits()
        {
            InitializeComponent();
            _TrailingDistance.Enabled = _trailingCheck.Checked;
            _TrailingStep.Enabled = _trailingCheck.Checked;
            // The ValueChanged handlers are attached after InitializeComponent, so the designer's
            // initial Value assignments do not run validation or deposit updates.
            _limitLevel.ValueChanged += LimitLevelOnValueChanged;
            _stopLevel.ValueChanged += StopLevelOnValueChanged;
            _TrailingDistance.ValueChanged += TrailingDistanceOnValueChanged;
            _TrailingStep.ValueChanged += TrailingStepOnValueChanged;
            _lrPopoup = new LRPopup();
            pictureBoxGuaranteedInfo.MouseEnter += PictureBoxGuaranteedInfoOnMouseEnter;
            pictureBoxGuaranteedInfo.MouseLeave += PictureBoxGuaranteedInfoOnMouseLeave;
            PerformTranslations();
            // force a guaranteed stop for non-LORROTEC users on limited risk accounts
            if (!UserManager.IsIGUser && Business.Rest.Session.MainSessionView.SessionState.CurrentAccount.LimitedRisk)
            {
                _guaranteedCheck.Checked = true;
                _guaranteedCheck.Enabled = false;
            }

            // The service is only requested here; whether it is actually used depends on the
            // provider.
            UsingFlexibleMarginService = true;
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // First flexible-margin request, made once the handle exists so the reply can be
            // marshalled back.
            if (SafeOrder != null && UsingFlexibleMarginService)
                UpdateDeposit();
        }

        /// <summary>
        /// Restores the normal info image and hides the popup.
        /// </summary>
        private void PictureBoxGuaranteedInfoOnMouseLeave(object sender, EventArgs eventArgs)
        {
            pictureBoxGuaranteedInfo.Image = Resources.Info_Button;
            _lrPopoup.Hide();
        }

        /// <summary>
        /// Shows the lit image and, when a single order is set, the popup with the stop-type text.
        /// In list mode _order is null and no popup is shown.
        /// </summary>
        private void PictureBoxGuaranteedInfoOnMouseEnter(object sender, EventArgs eventArgs)
        {
            pictureBoxGuaranteedInfo.Image = Resources.Info_Button_lit;
            if (_order != null)
            {
                _lrPopoup.SetPopupText(StopTypeSelector.GetStopInfoText(_instrumentDistanceRule, _order.Instrument as InstrumentDefinitionOTC));
                Point screenPoint = PointToScreen(Point.Empty);
                // Places the popup so that its bottom edge meets the control's top-left corner.
                // For example, with the control at screen point (300, 500) and a popup 80 pixels
                // high, the popup goes to (300, 420).
                _lrPopoup.Location = new Point(screenPoint.X, screenPoint.Y - _lrPopoup.Size.Height);
                _lrPopoup.Show();
            }
        }

        /// <summary>
        /// Disabling the control also disables all of its child controls, which is how ReadOnly
        /// blocks editing.
        /// </summary>
        private void ShowWindow(bool show)
        {
            Enabled = show;
        }

        /// <summary>
        /// This overload does nothing; the overload with order and description does all the status
        /// handling.
        /// </summary>
        public void TradeStatusChanged(HostControl.ETradeStatus state)
        {

        }
        public void TradeStatusChanged(HostControl.ETradeStatus status, L2OrderStatus order, string summaryDescription)
        {
            // Status updates can come from any thread, so they are re-posted to the UI thread and
            // handled there.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new HostControl.ProcessMultiStateDelegate(this.TradeStatusChanged), status, order, summaryDescription);
            }
            else
            {
                // Any status not listed in the switch leaves the enabled states as they are, but
                // the description below is still updated.
                _processState = status;

                switch (_processState)
                {
                    case HostControl.ETradeStatus.EStatus_None:
                        Enabled = true;
                        EnableProceedButton(false);
                        EnableCancelButton(true);
                        break;
                    case HostControl.ETradeStatus.EStatus_Processing:
                        Enabled = false;
                        EnableProceedButton(false);
                        EnableCancelButton(false);
                        InitConfirm();
                        break;
                    case HostControl.ETradeStatus.EStatus_Accepted:
                    case HostControl.ETradeStatus.EStatus_AcceptedWithRejects:
                        Enabled = true;
                        // A single order keeps Proceed enabled after acceptance so it can be
                        // amended again; list mode disables it.
                        if (_orderList == null)
                        {
                            EnableProceedButton(true);
                        }
                        else
                        {
                            EnableProceedButton(false);
                        }
                        EnableCancelButton(false);
                        // Resetting the Changed flags makes later edits count from the accepted
                        // values. It only happens when at most one position was sent.
                        if (_orderList == null || _orderList.Count == 1)
                        {
                            // ResetTrade ends by calling ValidateProceedButton, so the Proceed
                            // state set just above is recomputed from the reset baseline.
                            ResetTrade();
                        }
                        // Every accepted or rejected order is added to the confirmation list.
                        // InitConfirm shows that list only in list mode.
                        stopLimitConfirm.AddItem(order);
                        InitConfirm();
                        break;
                    case HostControl.ETradeStatus.EStatus_Rejected:
                    case HostControl.ETradeStatus.EStatus_PartialReject:
                        Enabled = true;
                        if (_orderList == null)
                        {
                            EnableProceedButton(true);
                        }
                        else
                        {
                            EnableProceedButton(false);
                        }
                        // Cancel stays usable after a rejection but not after an acceptance.
                        EnableCancelButton(true);
                        stopLimitConfirm.AddItem(order);
                        InitConfirm();
                        break;
                }
                // Set for every status, including ones the switch does not handle.
                stopLimitConfirm.StatusDescription = summaryDescription;
            }
        }

        /// <summary>
        /// Called from Dispose. It releases the local deposit provider and unhooks the placement
        /// handler.
        /// </summary>
        private void LocalDispose()
        {
            if (_depositProvider != null)
            {
                _depositProvider.Dispose();
                _depositProvider = null;
            }
            // Matches the subscription made in the Order setter.
            if (SafeOrder != null && UsingFlexibleMarginService)
                SafeOrder.PostPlaceOrderEvent -= SafeOrder_PostPlaceOrderEvent;
        }
        /// <summary>
        /// Clicking the label flips the edit checkbox. SwitchLimitEditMode sets Checked, which
        /// raises EditStopLimitCheckedChanged and calls the switch again with the same value.
        /// Because that value is unchanged, no further event is raised.
        /// </summary>
        private void OnLimitLabelClick(object sender, EventArgs e)
        {
            SwitchLimitEditMode(!_editLimitCheck.Checked);
        }

        /// <summary>
        /// Works the same way as the limit label, for the stop.
        /// </summary>
        private void OnStopLabelClick(object sender, EventArgs e)
        {
            SwitchStopEditMode(!_editStopCheck.Checked);
        }
        /// <summary>
        /// Sets the deposit and consideration captions from the translator. The deposit caption
        /// gets a trailing colon.
        /// </summary>
        private void PerformTranslations()
        {
            lblDeposit.Text = String.Format("{0}:", _translator.GetWord("Deposit"));
            lblConsideration.Text = _translator.GetWord("ConsiderationAbbreviated");
        }

        private void InitConfirm()
        {
            // The confirmation overlay is only shown in list mode. It covers this control, and
            // SetControlSize then follows its height.
            if (_orderList == null) return;
            if (!stopLimitConfirm.Visible)
            {
                // The overlay takes this control's location and width before it is brought to the
                // front.
                stopLimitConfirm.Location = Location;
                stopLimitConfirm.Width = Width;
                stopLimitConfirm.Visible = true;
                stopLimitConfirm.BringToFront();
                SetControlSize();
                PerformLayout();
            }
        }

        /// <summary>
        /// Called after an accepted amendment. Clearing the Changed flags on all four fields makes
        /// the next Proceed depend on fresh edits. SafeOrder must be set.
        /// </summary>
        private void ResetTrade()
        {
            _stopLevel.ResetChanged();
            _limitLevel.ResetChanged();
            _TrailingStep.ResetChanged();
            _TrailingDistance.ResetChanged();
            // The trailing flag just accepted becomes the baseline for detecting a change.
            _trailingStopSaved = SafeOrder.TrailingStop;
            ValidateProceedButton();
        }

        /// <summary>
        /// DisposeHelper receives the field by reference, and the deposit labels are hidden
        /// afterwards.
        /// </summary>
        private void DisposeDepositProvider()
        {
            // Hiding the labels keeps a stale deposit from staying on screen.
            DisposeHelper.Dispose(ref _depositProvider);
            lblDeposit.Visible = false;
            lblDepositValue.Visible = false;
        }

        /// <summary>
        /// Returns without doing anything when there is no order, no instrument or no account.
        /// Otherwise any existing provider is disposed before a new one is built from the
        /// instrument's deposit settings and the account.
        /// </summary>
        private void TryInitDepositProvider()
        {
            if (SafeOrder == null || SafeOrder.Instrument == null || string.IsNullOrEmpty(SafeOrder.Account))
                return;
            try
            {
                DisposeHelper.Dispose(ref _depositProvider);
                // If construction fails, the error is logged and the deposit labels stay as they
                // were.
                _depositProvider = new DepositProvider(InstrumentDepositSettings.FromInstrument(SafeOrder.Instrument), SafeOrder.Account,
                    new GeneralFunctionLibrary.Logger.Logger(GetType()), new AccountTieredMarginsRequester());
                lblDeposit.Visible = true;
                lblDepositValue.Visible = true;
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to initialize deposit provider", ex);
            }
        }

        private void UpdateDeposit()
        {
            // Until the handle exists this falls through to the local provider path, so OnLoad
            // repeats the call once the handle is there.
            if (UsingFlexibleMarginService && IsHandleCreated)
            {
                GetFlexibleMargin();
                return;
            }
            if (_depositProvider == null || SafeOrder == null)
                return;
            // The input is built from the order's volume, its side (true maps to Buy), the
            // unscaled current price, the stop type and the stop distance.
            DepositInputData depositData = new DepositInputData();
            depositData.Size = SafeOrder.VolToUse;
            depositData.Direction = SafeOrder.Side ? Direction.Buy : Direction.Sell;
            // The local provider gets the unscaled price, and the stop distance is measured
            // against it.
            decimal currentPrice = _currentUnscaledPrice;
            depositData.Price = currentPrice;
            depositData.StopType = Guaranteed
                                       ? StopType.Guaranteed
                                       : StopType.Normal;
            // A stop of zero gives a distance equal to the whole price, because GetStopDistance
            // subtracts the up-scaled stop from the price.
            depositData.StopDistance = GetStopDistance(currentPrice);
            try
            {
                // An exception from the provider is logged, and the label keeps whatever it showed
                // before.
                DepositOutputData output = _depositProvider.GetDeposit(depositData);
                // Error statuses show the message in red, Incomplete blanks the value, and
                // anything else shows the deposit in white.
                switch (output.Status)
                {
                    case DepositStatus.InvalidSizeForCalculation:
                    case DepositStatus.CalculationError:
                    case DepositStatus.SizeTooSmall:
                        lblDepositValue.ForeColor = Color.Red;
                        lblDepositValue.Text = output.Message;
                        break;
                    case DepositStatus.Incomplete:
                        lblDepositValue.Text = string.Empty;
                        break;
                    default:
                        decimal deposit = output.Deposit;
                        lblDepositValue.ForeColor = Color.White;
                        lblDepositValue.Text = GetFormattedValue(deposit);
                        break;
                }

            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex.Message);
            }

        }

        /// <summary>
        /// Called on stop edits and on price ticks for the position's closing side. It returns
        /// early when there is no order or no order currency.
        /// </summary>
        private void UpdateConsideration()
        {
            if (SafeOrder == null || SafeOrder.Currency == null)
                return;
            // Consideration is the unscaled price times the absolute value of lot size times total
            // size. For example, price 7500, lot size 1 and size 2 give 15,000.00.
            decimal value = _currentUnscaledPrice*Math.Abs(ProfitMultiplier);
            // The currency comes from the instrument when there is one, and is Currency.Empty
            // otherwise.
            considerationControl.Currency = Instrument != null ? Instrument.Currency : Currency.Empty;
            considerationControl.Consideration = GetFormattedValue(value);
        }

        private string GetFormattedValue(decimal value)
        {
            // Formats with group separators and two decimals in the current culture; for example
            // 15000 gives "15,000.00" and 0 gives "0.00".
            return value.ToString("#,###,###,###,###,##0.00");
        }
      
        /// <summary>
        /// Lot size times total size. For example, a lot size of "10" on positions totalling 3
        /// gives 30. A negative product is made positive by Math.Abs in UpdateConsideration.
        /// </summary>
        private decimal ProfitMultiplier
        {
            get
            {
                var result = 0.0m;
                if (SafeOrder == null || SafeOrder.Position == null)
                    return result;
                // An unparsable lot size leaves zero, so the consideration becomes zero.
                decimal.TryParse(SafeOrder.Position.LotSize, out result);
                return result*_totalSize;
            }
        }

        /// <summary>
        /// The stop control value is up-scaled into order scale, so both operands are in the same
        /// units as openPrice. For example, a price of 100 and an up-scaled stop of 95 give 5, and
        /// a stop of 105 also gives 5.
        /// </summary>
        private decimal GetStopDistance(decimal openPrice)
        {
            var stopPrice = Scaling.UpScalePrice(_stopLevel.Value, _scaleFactor);
            return Math.Abs(openPrice - stopPrice);
        }

        public List<L2AmendOpenPosition> OrderList
        {
            get { return _orderList; }
            set
            {
                // Reassigning the same list returns here, so ConfigureLocalSettings does not run
                // again and the price-tick handlers are not attached a second time.
                if (_orderList == value) return;
                _orderList = value;
                _order = null;
                // A null list throws here. An empty list clears _order but configures nothing,
                // leaving SafeOrder unusable.
                if (_orderList.Count > 0)
                {
                    ConfigureLocalSettings();
                    // Once a list is assigned the flexible margin service stays off, because the
                    // setter only accepts false unconditionally.
                    UsingFlexibleMarginService = false;
                }
            }
        }

        /// <summary>
        /// Assigning an order switches to single mode and clears any list, then reloads every field
        /// from the order.
        /// </summary>
        public L2AmendOpenPosition Order
        {
            get { return _order; }
            set
            {
                _order = value;
                _orderList = null;
                ConfigureLocalSettings();
                // Each assignment gets a fresh client order id, and a new one is issued after
                // every placement. Each flexible-margin request is therefore tagged with the
                // current id.
                if (UsingFlexibleMarginService)
                {
                    OrderId = UserManager.NewClientOrderID;
                    SafeOrder.PostPlaceOrderEvent += SafeOrder_PostPlaceOrderEvent;
                }
            }
        }

        /// <summary>
        /// Issues a new client order id after each placement, so the next flexible-margin request
        /// is tagged with a fresh id.
        /// </summary>
        private void SafeOrder_PostPlaceOrderEvent()
        {
            OrderId = UserManager.NewClientOrderID;
        }

        /// <summary>
        /// In list mode the first entry stands for the whole list in pricing, side, instrument and
        /// validation.
        /// </summary>
        public L2AmendOpenPosition SafeOrder
        {
            // Index 0 is read without a check, so OrderList must hold at least one entry while it
            // is set.
            get { return OrderList != null ? OrderList[0] : Order; }
        }

        /// <summary>
        /// Applies account details. It sets the trailing-stop permission, may start the local
        /// deposit, adjusts the trailing and guaranteed controls, copies site details into the
        /// orders and requests the distance rule.
        /// </summary>
        public void SetAccount(IAccountDetails acc)
        {
          
            _account = acc;
            // TrailingStopEnabled reads both the stored account and this flag.
            AccountTrailingStopsEnabled = acc.TrailingStops;

            // A local deposit provider is only set up for single positions that are not trailing.
            if ((SafeOrder == null || !SafeOrder.TrailingStop) && !_isMulti)
            {
                TryInitDepositProvider();
                UpdateDeposit();
            }

            // UpdateTrailingStopsDisplay changes visibility and layout, so it must run on the UI
            // thread.
            if (InvokeRequired)
                BeginInvoke((MethodInvoker) UpdateTrailingStopsDisplay);
            else
                UpdateTrailingStopsDisplay();

            if (AccountDetails.IsIGUSAccountInstance(acc))
            {
                // Posted without an InvokeRequired check, so this needs the handle to exist
                // already.
                BeginInvoke((MethodInvoker)(() =>
                                                {
                                                    _guaranteedCheck.Enabled = false;
                                                }));
            }

            // Guards the order fields while account details are copied into each order.
            lock (_amendPositionsLock)
            {
                // A single order takes precedence; otherwise every entry in the list receives the
                // same site type and web site id.
                if (_order != null)
                {
                    _order.AccountType = acc.SiteType;
                    _order.WebSiteId = acc.WebSiteID;
                }
                else if (_orderList != null)
                {
                    foreach (L2AmendOpenPosition eachOrder in _orderList)
                    {
                        eachOrder.AccountType = acc.SiteType;
                        eachOrder.WebSiteId = acc.WebSiteID;
                    }
                }
            }
            // The rule arrives asynchronously. Until it does, _instrumentDistanceRule is null and
            // the popup text is built from that null.
            if (SafeOrder != null)
                InstrumentDistanceRuleRequester.Instance.RequestInstrumentDistanceRule(acc.Account, SafeOrder.Instrument.Symbol,
                    rule => _instrumentDistanceRule = rule);
        }

        /// <summary>
        /// Both edit modes start off, so in multi mode no level is overwritten until the user ticks
        /// its box. The tooltips sit on both the checkbox and the label, because clicking either
        /// one toggles edit mode. Each call creates a new ToolTip.
        /// </summary>
        private void ConfigureMultiEditMode()
        {
            SwitchStopEditMode(false);
            SwitchLimitEditMode(false);
            ToolTip _tooltip = new ToolTip();
            _editStopCheck.Visible = true;
            _editLimitCheck.Visible = true;
            string editStopTooltipText = "Select to edit multiple stop levels";
            string editLimitTooltipText = "Select to edit multiple limit levels";
            _tooltip.SetToolTip(_editStopCheck, editStopTooltipText);
            _tooltip.SetToolTip(_lblStopLevel, editStopTooltipText);
            _tooltip.SetToolTip(_editLimitCheck, editLimitTooltipText);
            _tooltip.SetToolTip(_lblLimitLevel, editLimitTooltipText);
        }

        private void ConfigureLocalSettings()
        {

            // SafeOrder is the first list entry in list mode, or the single order otherwise. All
            // shared values below are read from it.
            L2AmendOpenPosition order = SafeOrder;
            // A one-entry list is edited like a single position but still uses the list-mode
            // confirmation.
            _isMulti = _orderList != null && _orderList.Count > 1;
            // Recomputed on every load, so a previous selection's guaranteed state does not carry
            // over.
            _anyGuaranteed = false;
            pictureBoxGuaranteedInfo.Visible = true;
            pictureBoxGuaranteedInfo.BringToFront();
            if (order != null)
            {
                bool sameLimit = true;
                bool sameStop = true;
                bool sameGuaranteed = true;
                bool guaranteedEnabled = true;
                bool sameTrailingStep = true;
                bool sameTrailingDistance = true;
                // Stays zero until it is summed below. For example, three positions of 2, 3 and 5
                // give a total of 10.
                var totalSize = (decimal)default(decimal);
                if (_isMulti)
                {
                    // guaranteedEnabled ends true only if every position is guaranteed, whereas
                    // _anyGuaranteed is true if any one is.
                    guaranteedEnabled = order.GuaranteedStop;
                    foreach (L2AmendOpenPosition eachOrder in _orderList)
                    {
                        if (eachOrder.GuaranteedStop)
                            _anyGuaranteed = true;
                        // Levels are compared as raw strings, so differently formatted equal
                        // numbers count as different.
                        sameLimit &= order.LimitLevel == eachOrder.LimitLevel;
                        sameStop &= order.StopLevel == eachOrder.StopLevel;
                        sameGuaranteed &= order.GuaranteedStop == eachOrder.GuaranteedStop;
                        guaranteedEnabled &= eachOrder.GuaranteedStop;
                        sameTrailingStep &= order.TrailingStep == eachOrder.TrailingStep;
                        sameTrailingDistance &= order.TrailingDistance == eachOrder.TrailingDistance;
                        totalSize += eachOrder.VolToUse;
                    }
                    ConfigureMultiEditMode();
                }
                else
                {
                    _anyGuaranteed = SafeOrder.GuaranteedStop;
                    pictureBoxGuaranteedInfo.Visible = true;
                    pictureBoxGuaranteedInfo.BringToFront();
                    totalSize = SafeOrder.VolToUse;
                }
                _totalSize = totalSize;
                // ScaleFactor is converted to decimal by way of double. The level fields then spin
                // by the scale factor, the trailing step by 0.1 and the trailing distance by 1.
                _scaleFactor = order != null ? (decimal)(double)order.ScaleFactor : 1.0m;
                _limitLevel.SpinIncrement = (decimal)(double)order.ScaleFactor;
                _stopLevel.SpinIncrement = (decimal)(double)order.ScaleFactor;
                _TrailingStep.SpinIncrement = 0.1m;
                _TrailingDistance.SpinIncrement = 1m;
                // Baseline for ValidateProceedButton's trailing-toggle check.
                _trailingStopSaved = order.TrailingStop;

                var tempDecimal = 0.0m;
                // Stop text that does not parse leaves zero, which is shown as no stop.
                decimal.TryParse(order.StopLevel, out tempDecimal);

                // Only positive levels get knockout formatting; zero stays zero, meaning no level.
                if (Instrument != null && Instrument.IsKnockout && tempDecimal > 0)
                {
                    if (SafeOrder != null && SafeOrder.Position != null)
                    {
                        tempDecimal = OpenPositionDefinition.GetKOFormattedPrice(Instrument, SafeOrder.Position.Knockout, tempDecimal);
                    }
                }

                // Differing stops across positions show as zero.
                StopLevel = sameStop ? tempDecimal : 0.0m;
                // Clears Changed so that loading the values does not count as an edit.
                _stopLevel.ResetChanged();

                tempDecimal = 0.0m;
                decimal.TryParse(order.LimitLevel, out tempDecimal);

                if (Instrument != null && Instrument.IsKnockout && tempDecimal > 0)
                {
                    if (SafeOrder != null && SafeOrder.Position != null)
                    {
                        tempDecimal = OpenPositionDefinition.GetKOFormattedPrice(Instrument, SafeOrder.Position.Knockout, tempDecimal);
                    }
                }

                LimitLevel = sameLimit ? tempDecimal : 0.0m;
                _limitLevel.ResetChanged();

                tempDecimal = 0.0m;
                decimal.TryParse(order.TrailingStep, out tempDecimal);
                TrailingStep = sameTrailingStep ? tempDecimal : 0.0m;
                _TrailingStep.ResetChanged();

                tempDecimal = 0.0m;
                decimal.TryParse(order.TrailingDistance, out tempDecimal);
                TrailingDistance = sameTrailingDistance ? tempDecimal : 0.0m;
                _TrailingDistance.ResetChanged();

                // The Guaranteed setter also disables trailing, so this runs before the trailing
                // flag is set.
                Guaranteed = order.GuaranteedStop;
                TrailingCheck = order.TrailingStop;
               
                if (_isMulti)
                {
                    if (sameGuaranteed)
                    {
                        _guaranteedCheck.Checked = guaranteedEnabled;
                    }
                    else
                    {
                        _guaranteedCheck.CheckState = CheckState.Indeterminate;
                    }
                    
                    // Trailing cannot be chosen when guaranteed is mixed or on for all positions.
                    if (!sameGuaranteed || guaranteedEnabled)
                    {
                        _trailingCheck.Enabled = false;
                    }
                }
                // Bid and Ask only store the raw strings. The Price setter parses the closing-side
                // price, scales it and revalidates the fields.
                Bid = order.BidPx;
                Ask = order.AskPx;
                // Side true is a buy, valued at the bid; a sell uses the ask.
                Price = order.Side ? Bid : Ask;


                // Later price ticks arrive through BidChanged and AskChanged. Each only acts on
                // the price matching the position's side.
                order.OnBidChanged += BidChanged;
                order.OnAskChanged += AskChanged;
                // Gives both level controls the current closing price as their default value.
                SetDefaultLimitValues();

                // Runs with the Changed flags just reset, so for a single position Proceed
                // normally starts disabled.
                ValidateProceedButton();
                _stopLevel.HighlightText();
                // Guaranteed cannot be toggled on knockout instruments.
                if (SafeOrder != null && SafeOrder.Instrument != null && SafeOrder.Instrument.IsKnockout)
                    _guaranteedCheck.Enabled = false;
            }
        }

        /// <summary>
        /// Silver marks a level that will not be sent. The field is enabled only in edit mode.
        /// Proceed is revalidated because, in multi mode, the edit boxes decide whether anything
        /// can be sent.
        /// </summary>
        private void SwitchStopEditMode(bool isEditMode)
        {
            _lblStopLevel.ForeColor = isEditMode ? Color.White : Color.Silver;
            _editStopCheck.Checked = isEditMode;
            _stopLevel.Enabled = isEditMode;
            ValidateProceedButton();
        }

        /// <summary>
        /// Mirrors SwitchStopEditMode for the limit field and label.
        /// </summary>
        private void SwitchLimitEditMode(bool isEditMode)
        {
            _lblLimitLevel.ForeColor = isEditMode ? Color.White : Color.Silver;
            _editLimitCheck.Checked = isEditMode;
            _limitLevel.Enabled = isEditMode;
            ValidateProceedButton();
        }

        /// <summary>
        /// Shared by both edit checkboxes and dispatched by control name. Any other sender name is
        /// ignored.
        /// </summary>
        private void EditStopLimitCheckedChanged(object sender, EventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox == null) return;
            // The names must match those set in InitializeComponent.
            switch (checkBox.Name)
            {
                case "_editStopCheck":
                    SwitchStopEditMode(checkBox.Checked);
                    break;
                case "_editLimitCheck":
                    SwitchLimitEditMode(checkBox.Checked);
                    break;
            }
        }

        /// <summary>
        /// Layout is suspended while AllowTrailingEdit shows or hides six controls and resizes, so
        /// the form lays out once.
        /// </summary>
        private void UpdateTrailingStopsDisplay()
        {
            SuspendLayout();
            AllowTrailingEdit = TrailingStopEnabled;
            ResumeLayout();
        }

        /// <summary>
        /// Needs SafeOrder. If the closing price does not parse, both defaults stay as they were. A
        /// knockout instrument without a position falls through to the plain, unformatted default.
        /// </summary>
        private void SetDefaultLimitValues()
        {
            var tempPrice = 0.0m;
            // Both level controls default to the current closing price in control scale,
            // knockout-formatted where it applies.
            if (decimal.TryParse((SafeOrder.Side ? Bid : Ask), out tempPrice))
            {
                tempPrice = Scaling.DownScalePrice(tempPrice, _scaleFactor);
                if (Instrument != null && Instrument.IsKnockout)
                {
                    if (SafeOrder != null && SafeOrder.Position != null)
                    {
                        tempPrice = OpenPositionDefinition.GetKOFormattedPrice(Instrument, SafeOrder.Position.Knockout, tempPrice);
                        _limitLevel.DefaultValue = tempPrice;
                        _stopLevel.DefaultValue = tempPrice;
                        return;
                    }
                }
                _stopLevel.DefaultValue = tempPrice;
                _limitLevel.DefaultValue = tempPrice;
            }
        }

        /// <summary>
        /// The list takes precedence over the single order. ValidateForm calls this only after the
        /// levels pass validation.
        /// </summary>
        private void UpdateOrder()
        {
            if (_orderList != null)
            {
                foreach (L2AmendOpenPosition eachOrder in _orderList)
                {
                    UpdateOrderValues(eachOrder);
                }
            }
            else if (_order != null)
            {
                UpdateOrderValues(_order);
            }
        }

        private void UpdateOrderValues(L2AmendOpenPosition order)
        {
            if (order != null)
            {
                // In multi mode only the ticked levels overwrite each order, while single mode
                // always writes both. Trailing and guaranteed are written to every order. Levels
                // use invariant culture so the text does not depend on the user's locale.
                if (_editStopCheck.Checked || !_isMulti)
                {
                    order.StopLevel = StopLevel.ToString(CultureInfo.InvariantCulture);
                }
                if (_editLimitCheck.Checked || !_isMulti)
                {
                    order.LimitLevel = LimitLevel.ToString(CultureInfo.InvariantCulture);
                }
                order.TrailingStep = TrailingStep.ToString(CultureInfo.InvariantCulture);
                order.TrailingDistance = TrailingDistance.ToString(CultureInfo.InvariantCulture);
                // An indeterminate guaranteed box, meaning mixed positions, leaves each order's
                // own guaranteed flag unchanged.
                if (_guaranteedCheck.CheckState != CheckState.Indeterminate)
                {
                    order.GuaranteedStop = Guaranteed;
                }
                // The trailing flag is written even when the checkbox is disabled.
                order.TrailingStop = TrailingCheck;
            }
        }

        /// <summary>
        /// true disables the whole control. Invoke is synchronous, so the enabled state has been
        /// applied when the setter returns, even from another thread.
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                if (InvokeRequired)
                {
                    Invoke(new HostControl.EnableWindowDelegate(ShowWindow), new object[] { !value });
                }
                else
                {
                    ShowWindow(!value);
                }
            }
        }

        /// <summary>
        /// The getter reports the trailing checkbox's visibility. The setter shows or hides the
        /// trailing panel and its fields together and then resizes through SetControlSize.
        /// </summary>
        public bool AllowTrailingEdit
        {
            get
            {
                return _trailingCheck.Visible;
            }
            set
            {
                _panelTrailing.Visible = value;
                _trailingCheck.Visible = value;
                _lblDistance.Visible = value;
                _TrailingDistance.Visible = value;
                _lblStep.Visible = value;
                _TrailingStep.Visible = value;
                SetControlSize();
                // Needs a parent control and form; the setter relayouts both after the trailing
                // fields show or hide.
                Parent.PerformLayout();
                ParentForm.PerformAutoScale();
            }
        }

        public bool TrailingStopEnabled
        {
            get
            {
                // Trailing needs an account, an instrument, and trailing allowed by both account
                // and instrument, and the account must also pass the type check.
                return UserAccount != string.Empty && Instrument != null && AccountTrailingStopsEnabled && Instrument.TraillingStopsEnabled
                    && !AccountDetails.IsIGUSAccountInstance(_account);
            }
        }
        /// <summary>
        /// Exposes the AccountManager instance captured when the control is created.
        /// </summary>
        public AccountManager AccountManager
        {
            get { return _accountManager; }
        }

        /// <summary>
        /// Empty when there is no order. TrailingStopEnabled treats that as having no account.
        /// </summary>
        public string UserAccount
        {
            get { return SafeOrder != null ? SafeOrder.Account : string.Empty; }
        }

        /// <summary>
        /// Null when there is no order or when the order's instrument is not an
        /// InstrumentDefinitionOTC.
        /// </summary>
        public InstrumentDefinitionOTC Instrument
        {
            get { return SafeOrder != null ? SafeOrder.Instrument as InstrumentDefinitionOTC : null; }
        }

        /// <summary>
        /// Order-scale stop. The getter up-scales the control value by _scaleFactor and the setter
        /// down-scales into the control.
        /// </summary>
        public decimal StopLevel
        {
            get { return Scaling.UpScalePrice(_stopLevel.Value, _scaleFactor); }
            set { _stopLevel.Value = Scaling.DownScalePrice(value, _scaleFactor); }
        }

        /// <summary>
        /// Order-scale limit, converted in the same way as StopLevel.
        /// </summary>
        public decimal LimitLevel
        {
            get { return Scaling.UpScalePrice(_limitLevel.Value, _scaleFactor); }
            set { _limitLevel.Value = Scaling.DownScalePrice(value, _scaleFactor); }
        }

        /// <summary>
        /// Trailing step and distance are stored and compared without scaling.
        /// </summary>
        private decimal TrailingStep
        {
            get { return _TrailingStep.Value; }
            set { _TrailingStep.Value = value; }
        }

        private decimal TrailingDistance
        {
            get { return _TrailingDistance.Value; }
            set { _TrailingDistance.Value = value; }
        }

        /// <summary>
        /// Read-only view of the control-scale closing price that the Price setter sets.
        /// </summary>
        public decimal CurrentPrice
        {
            get { return _currentPrice; }
        }

        public string Price
        {
            set
            {
                var tempPrice = 0.0m;
                // An unparsable price keeps the previous values but the fields are still
                // revalidated.
                if (decimal.TryParse(value, out tempPrice))
                {
                    _currentUnscaledPrice = tempPrice;
                    _currentPrice = Scaling.DownScalePrice(tempPrice, _scaleFactor);
                }
                if (Instrument != null && Instrument.IsKnockout && SafeOrder != null && SafeOrder.Position != null)
                    _currentPrice = OpenPositionDefinition.GetKOFormattedPrice(Instrument, SafeOrder.Position.Knockout, _currentPrice);
                // A zero price is shown as blank.
                _lblCurrPrice.Text = _currentPrice != 0 ? _currentPrice.ToString() : string.Empty;
                // Every field is revalidated against the new price. The stop is passed in order
                // scale and the trailing values as they are.
                ValidateStopLevel(StopLevel);
                ValidateTrailingDistance(_TrailingDistance.Value);
                ValidateTrailingStep(_TrailingStep.Value);
                ValidateProceedButton();
            }
        }

        /// <summary>
        /// Setting Checked raises _guaranteedCheck_CheckedChanged, which calls this setter again
        /// with the same value. That second assignment leaves Checked unchanged and raises no
        /// event, so the recursion stops. Turning guaranteed on disables the trailing box, and
        /// turning it off enables it again.
        /// </summary>
        public bool Guaranteed
        {
            get { return _guaranteedCheck.Checked; }
            set
            {
                UpdateDeposit();
                _guaranteedCheck.Checked = value;
                _trailingCheck.Enabled = !value;

            }
        }

        /// <summary>
        /// Setting Checked to a new value raises _trailingCheck_CheckedChanged, which enables the
        /// trailing fields and validates them before the deposit is refreshed.
        /// </summary>
        public bool TrailingCheck
        {
            get { return _trailingCheck.Checked; }
            set
            {
                _trailingCheck.Checked = value;
                UpdateDeposit();
            }
        }

        /// <summary>
        /// Plain storage. Setting it neither reprices nor revalidates; that is done through Price.
        /// </summary>
        public string Bid
        {
            get { return _bidPx; }
            set { _bidPx = value; }
        }

        public string Ask
        {
            get { return _askPx; }
            set { _askPx = value; }
        }

        /// <summary>
        /// Copied from the account in SetAccount and read by TrailingStopEnabled.
        /// </summary>
        public bool AccountTrailingStopsEnabled
        {
            get { return _accountTrailingStopsEnabled; }
            set { _accountTrailingStopsEnabled = value; }
        }
		
        private void _trailingCheck_CheckedChanged(object sender, EventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                // The trailing fields are editable only while trailing is ticked.
                _TrailingDistance.Enabled = checkBox.Checked;
                _TrailingStep.Enabled = checkBox.Checked;
                // Turning trailing off rebuilds the local deposit provider for a single position
                // and clears the trailing errors; turning it on checks the combined rule.
                if (!checkBox.Checked)
                {
                    if (!_isMulti)
                    {
                        TryInitDepositProvider();
                        UpdateDeposit();
                    }
                    _TrailingDistance.InError = false;
                    _TrailingStep.InError = false;
                }
                else
                {
                    ValidateTrailingStop();
                }
                // The stop is rechecked because ValidateStopLevel tests a zero stop only while
                // trailing is on.
                ValidateStopLevel(StopLevel);
                ValidateProceedButton();
            }
        }

        /// <summary>
        /// Reads the control's text instead of its Value. Text that does not parse counts as zero,
        /// meaning no limit. The value is up-scaled to order scale before validation.
        /// </summary>
        private void LimitLevelOnValueChanged(object sender, EventArgs e)
        {
            var updown = sender as TextBoxArea;
            if (updown == null) return;
            var controlValue = 0.0m;
            decimal.TryParse(updown.Text, out controlValue);
            controlValue = Scaling.UpScalePrice(controlValue, _scaleFactor);
            if (InvokeRequired)
            {
                // Off the UI thread only the validator is posted. On the UI thread Proceed and the
                // deposit are refreshed straight after it.
                BeginInvoke(new ValidateDelegate(ValidateLimitLevel), new object[] { controlValue });
            }
            else
            {
                ValidateLimitLevel(controlValue);
                ValidateProceedButton();
                UpdateDeposit();
            }
        }

        /// <summary>
        /// Works like the limit handler, and also refreshes the consideration.
        /// </summary>
        private void StopLevelOnValueChanged(object sender, EventArgs e)
        {
            var updown = sender as TextBoxArea;
            if (updown == null) return;
            var controlValue = 0.0m;
            decimal.TryParse(updown.Text, out controlValue);
            controlValue = Scaling.UpScalePrice(controlValue, _scaleFactor);
            if (InvokeRequired)
            {
                BeginInvoke(new ValidateDelegate(ValidateStopLevel), new object[] { controlValue });
            }
            else
            {
                ValidateStopLevel(controlValue);
                ValidateProceedButton();
            }
            UpdateDeposit();
            UpdateConsideration();
        }

        /// <summary>
        /// Trailing values are passed unscaled.
        /// </summary>
        private void TrailingStepOnValueChanged(object sender, EventArgs e)
        {
            var updown = sender as TextBoxArea;
            if (updown == null) return;
            var controlValue = 0.0m;
            decimal.TryParse(updown.Text, out controlValue);
            if (InvokeRequired)
            {
                BeginInvoke(new ValidateDelegate(ValidateTrailingStep), new object[] { controlValue });
            }
            else
            {
                ValidateTrailingStep(controlValue);
                ValidateProceedButton();
                UpdateDeposit();
            }
        }

        private void TrailingDistanceOnValueChanged(object sender, EventArgs e)
        {
            var updown = sender as TextBoxArea;
            if (updown == null) return;
            var controlValue = 0.0m;
            decimal.TryParse(updown.Text, out controlValue);
            if (InvokeRequired)
            {
                BeginInvoke(new ValidateDelegate(ValidateTrailingDistance), new object[] { controlValue });
            }
            else
            {
                ValidateTrailingDistance(controlValue);
                ValidateProceedButton();
                UpdateDeposit();
            }
        }

        public bool ValidateForm()
        {
            // The order is only updated when both levels pass; trailing fields are not rechecked
            // here.
            var result = ValidateStopLevel(StopLevel) && ValidateLimitLevel(LimitLevel);
            if (result)
            {
                // Writes the edited values into every order in the list, or into the single order.
                UpdateOrder();
            }
            return result;
        }
        /// <summary>
        /// newValue is in order scale and is compared with the raw closing price of SafeOrder,
        /// which is also unscaled.
        /// </summary>
        private bool ValidateStopLevel(decimal newValue)
        {
            // A guaranteed stop cannot be removed: a zero stop is rejected while any edited
            // position is guaranteed.
            if (_anyGuaranteed && newValue == 0)
            {
                _stopLevel.ErrorMessage = "Stop Level cannot be removed when the position has a Guaranteed Stop";
                return false;
            }
            // A zero stop with trailing off means no stop, so the price checks are skipped. With
            // trailing on, zero is still checked.
            if (newValue > 0 || _trailingCheck.Checked)
            {
                // If the closing price does not parse, the side checks are skipped and the stop is
                // accepted.
                var price = 0m;
                // The closing side's price is used: bid for a buy, ask for a sell.
                if (decimal.TryParse(SafeOrder.Side ? SafeOrder.BidPx : SafeOrder.AskPx, out price))
                {
                    if (SafeOrder.Side) //Buy
                    {
                        if (Instrument != null && Instrument.IsKnockout && SafeOrder.Position != null)
                        {
                            price = OpenPositionDefinition.GetKOFormattedPrice(Instrument, SafeOrder.Position.Knockout, price);
                        }
                        // A buy stop must be strictly below the price. For example, with a bid of
                        // 100, a stop of 100 is rejected.
                        if (newValue >= price)
                        {
                            _stopLevel.ErrorMessage = "Stop Level cannot be greater than the current price";
                            return false;
                        }
                        _stopLevel.InError = false;
                    }
                    else
                    {
                        // A sell stop must be strictly above the price. For example, with an ask
                        // of 100 a stop of 100 is rejected and 100.5 passes.
                        if (newValue <= price)
                        {
                            _stopLevel.ErrorMessage = "Stop Level cannot be less than the current price";
                            return false;
                        }
                        if (newValue == _stopLevel.Value && Guaranteed != SafeOrder.GuaranteedStop)
                        {
                            _stopLevel.InError = false;
                        }
                    }
                    // The combined trailing rule is only rechecked once the stop itself has been
                    // edited.
                    if (_trailingCheck.Checked && _stopLevel.Changed)
                    {
                        return ValidateTrailingStop();
                    }
                }
            }
            // Reached for a zero stop with trailing off, for a price that does not parse, and
            // after the side checks pass without a trailing recheck.
            _stopLevel.InError = false;

            return true;
        }
        private bool ValidateLimitLevel(decimal newValue)
        {
            // A zero limit means no limit and is always accepted. A buy limit must be above the
            // price and a sell limit below it.
            if (newValue > 0)
            {
                var price = 0m;
                if (decimal.TryParse(SafeOrder.Side ? SafeOrder.BidPx : SafeOrder.AskPx, out price))
                {
                    if (SafeOrder.Side) //Buy
                    {
                        if (Instrument != null && Instrument.IsKnockout && SafeOrder.Position != null)
                        {
                            price = OpenPositionDefinition.GetKOFormattedPrice(Instrument, SafeOrder.Position.Knockout, price);
                        }
                        // For example, with a bid of 100 a buy limit of 100 is rejected and 101
                        // passes.
                        if (newValue <= price)
                        {
                            _limitLevel.ErrorMessage = "Limit Level cannot be less than the current price";
                            return false;
                        }
                    }
                    else
                    {
                        // For example, with an ask of 100 a sell limit of 99 passes and 100 is
                        // rejected.
                        if (newValue >= price)
                        {
                            _limitLevel.ErrorMessage = "Limit Level cannot be greater than the current price";
                            return false;
                        }
                    }
                }
            }
            _limitLevel.InError = false;
            return true;
        }

        private bool ValidateTrailingStop()
        {
            // The trailing rule is skipped when the stop is untouched, trailing is off, or the
            // stop already shows its own error.
            if (!_stopLevel.Changed || !_trailingCheck.Checked || _stopLevel.InError)
                return true;
            // Both trailing fields get the same message, so the error appears on whichever one the
            // user looks at.
            return IsStopDistanceValid
                       ? ClearValidationError()
                       : ValidationError("Trailing Distance plus Trailing Step needs to be greater than Stop Distance",
                                         "Trailing Distance plus Trailing Step needs to be greater than Stop Distance");
        }

        /// <summary>
        /// Sets the messages on both trailing fields and returns false, so a caller can return this
        /// call's result directly. The stop field's error is left as it is.
        /// </summary>
        private bool ValidationError(string trailingDistanceErrorMessage, string trailingStepErrorMessage)
        {
            _TrailingDistance.ErrorMessage = trailingDistanceErrorMessage;
            _TrailingStep.ErrorMessage = trailingStepErrorMessage;
            return false;
        }

        /// <summary>
        /// Clears the stop error and both trailing errors together, and returns true for use in the
        /// conditional in ValidateTrailingStop.
        /// </summary>
        private bool ClearValidationError()
        {
            ClearStopLevelValidationError();
            ClearTrailingDistanceValidationError();
            ClearTrailingStepValidationError();
            return true;
        }

        private void ClearTrailingStepValidationError()
        {
            _TrailingStep.InError = false;
        }

        private void ClearTrailingDistanceValidationError()
        {
            _TrailingDistance.InError = false;
        }

        private void ClearStopLevelValidationError()
        {
            _stopLevel.InError = false;
        }

        private bool IsStopDistanceValid
        {
            // The stop's distance from the current price must be smaller than trailing distance
            // plus step. Both sides are in control (down-scaled) units. Example: price 100 and
            // stop 95 give a distance of 5. Distance 3 plus step 1 makes 4, which fails; distance
            // 4 plus step 2 makes 6, which passes.
            get { return Math.Abs(_stopLevel.Value - _currentPrice) < _TrailingDistance.Value + _TrailingStep.Value; }
        }

        private bool ValidateTrailingDistance(decimal newValue)
        {
            // Zero or less is rejected if the field was edited, or if trailing is on and the field
            // started at zero (a new trailing stop). The accepted range is above 0 and up to 9999,
            // matching the designer MaxValue.
            if ((_TrailingDistance.Changed && newValue <= 0) || (TrailingCheck && _TrailingDistance.InitialValue == 0 && newValue <= 0))
            {
                _TrailingDistance.ErrorMessage = "Trailing Distance cannot be zero or less";
                return false;
            }
            // The upper bound is enforced only once the field has been edited. For example, a
            // changed value of 10000 is rejected.
            if (_TrailingDistance.Changed && newValue > 9999)
            {
                _TrailingDistance.ErrorMessage = "Trailing Distance cannot be greater than 9999";
                return false;
            }
            // When the stop was edited, the combined rule decides the result instead of simply
            // clearing this field's error.
            if (_stopLevel.Changed)
            {
                // This field's own error is cleared only if the combined rule passes, through
                // ClearValidationError.
                return ValidateTrailingStop();
            }
            ClearTrailingDistanceValidationError();
            return true;
        }

        private bool ValidateTrailingStep(decimal newValue)
        {
            // Same rules as the trailing distance: above 0 and up to 9999.
            if ((_TrailingStep.Changed && newValue <= 0) || (TrailingCheck && _TrailingStep.InitialValue == 0 &&  newValue <= 0))
            {
                _TrailingStep.ErrorMessage = "Trailing Step cannot be zero or less";
                return false;
            }
            if (_TrailingStep.Changed && newValue > 9999)
            {
                _TrailingStep.ErrorMessage = "Trailing Step cannot be greater than 9999";
                return false;
            }
            // As with the distance, this field's own error is cleared only if the combined rule
            // passes.
            if (_stopLevel.Changed)
            {
                return ValidateTrailingStop();
            }
            ClearTrailingStepValidationError();
            return true;
        }

        public void BidChanged(string newValue)
        {
            // Ticks that arrive before the control is hosted are ignored.
            if (Parent == null) return;
            if (InvokeRequired)
            {
                BeginInvoke(new FieldChangedDelegate(BidChanged), new object[] { newValue });
            }
            else
            {
                // The bid is stored on every tick. Only buy positions reprice from it, because
                // their closing price is the bid.
                Bid = newValue;
                if (SafeOrder.Side)
                {
                    Price = newValue;
                    SetDefaultLimitValues();
                    // Only the local provider is refreshed on every tick. The flexible service is
                    // only asked again when the user edits something.
                    if (!UsingFlexibleMarginService)
                        UpdateDeposit();
                    UpdateConsideration();
                }
            }
        }

        public void AskChanged(string newValue)
        {
            if (Parent == null) return;
            if (InvokeRequired)
            {
                BeginInvoke(new FieldChangedDelegate(AskChanged), new object[] { newValue });;
            }
            else
            {
                // The ask is stored on every tick. Only sell positions reprice from it.
                Ask = newValue;
                if (!SafeOrder.Side)
                {
                    Price = newValue;
                    SetDefaultLimitValues();
                    if (!UsingFlexibleMarginService)
                        UpdateDeposit();
                    UpdateConsideration();
                }
            }
        }
        public void ValidateProceedButton()
        {
            // This gives the same result as _isMulti; a one-entry list counts as single.
            var isMulti = _orderList != null && _orderList.Count > 1;
            var stopEnableForEdit = _editStopCheck.Checked || !isMulti;
            var limitEnabledForEdit = _editLimitCheck.Checked || !isMulti;
            // Proceed needs both levels out of error. When trailing is on, distance, step and stop
            // must all be above zero and pass the stop-distance rule. On top of that, a single
            // position needs some change: an edited stop or limit, or a flipped trailing flag.
            // With trailing on, that change must be an edited distance, step or stop with neither
            // trailing field in error. In multi mode the "something changed" part always holds.
            bool tmpResult = 
                (!_stopLevel.InError && !_limitLevel.InError) && 
                ((!_trailingCheck.Checked || (_TrailingDistance.NewValue > 0 && _TrailingStep.NewValue > 0 && _stopLevel.NewValue > 0 && IsStopDistanceValid)) && 
                    (!(!isMulti && !_stopLevel.Changed && !_limitLevel.Changed && _trailingStopSaved == _trailingCheck.Checked) ||
                     (_trailingCheck.Checked ? 
                        (_TrailingDistance.Changed || _TrailingStep.Changed || _stopLevel.Changed) && (!_TrailingDistance.InError && !_TrailingStep.InError) 
                     :  _trailingStopSaved != _trailingCheck.Checked ))
                );
            // In multi mode at least one of the stop or limit edit boxes must be ticked; in single
            // mode this is always true.
            tmpResult = tmpResult && (
                stopEnableForEdit || 
                limitEnabledForEdit
                );
            // Flipping the guaranteed flag with a nonzero stop that is not in error enables
            // Proceed even if the checks above failed.
            if (_stopLevel.Value != 0 && !_stopLevel.InError && Guaranteed != SafeOrder.GuaranteedStop)
            {
                tmpResult = true;
            }
            // With a guaranteed stop on a tradeable single order, a stop moved closer to the open
            // level than the saved one blocks Proceed. For example, open 100 with saved stop 90 is
            // a distance of 10. A new stop of 95 is a distance of 5, so Proceed is disabled. Order
            // is null in list mode, so this never applies there.
            if (Order != null && Order.MarketStatus == MarketStatus.Tradeable && Guaranteed && tmpResult)
            {
                var oldStop = 0.0m;
                if (decimal.TryParse(SafeOrder.StopLevel, out oldStop))
                {
                    var oldDistance = Math.Abs(SafeOrder.Position.OpenLevelDecimal - oldStop);
                    var newDistance = Math.Abs(SafeOrder.Position.OpenLevelDecimal - Scaling.UpScalePrice(_stopLevel.NewValue, _scaleFactor));
                    if (newDistance < oldDistance)
                    {
                        tmpResult = false;
                    }
                }
                else
                {
                    // A saved stop that does not parse leaves the result unchanged; only the log
                    // records it.
                    Logger.Log(LogLevel.Error, "Unable to parse current stop level");
                }
            }
            EnableProceedButton(tmpResult);
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void EnableProceedButton(bool enable)
        {
            if (EnableProceedButtonRequest != null)
            {
                EnableProceedButtonRequest(this, new EnableControlEventArgs(enable));
            }
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void EnableCancelButton(bool enable)
        {
            if (EnableCancelButtonEvent != null)
            {
                EnableCancelButtonEvent(enable);
            }
        }

        /// <summary>
        /// Clicking the label toggles the box only while it is enabled, so locked states are kept.
        /// </summary>
        private void Trailing_Click(object sender, EventArgs e)
        {
            // A disabled checkbox, for example one locked by a guaranteed stop, stays as it is.
            if (_trailingCheck.Enabled)
            {
                _trailingCheck.Checked = !_trailingCheck.Checked;
            }
        }

        /// <summary>
        /// Sets the height once the control loads.
        /// </summary>
        private void StopsAndLimits_Load(object sender, EventArgs e)
        {
            SetControlSize();
        }

        /// <summary>
        /// SetControlSize sets Height, which raises this event again. The second pass assigns the
        /// same height and raises nothing more.
        /// </summary>
        private void StopsAndLimits_SizeChanged(object sender, EventArgs e)
        {
            SetControlSize();
        }

        private void SetControlSize()
        {
            if (stopLimitConfirm.Visible)
            {
                // While the overlay shows, the control is 2 pixels shorter than it. For example,
                // an overlay 131 pixels high gives a height of 129.
                Height = stopLimitConfirm.Height - 2;
            }
            else
            {
                // Full height is 165. With the trailing panel hidden its height is taken off; the
                // 48-pixel panel leaves 117.
                int maxHeight = 165;
                maxHeight -= _panelTrailing.Visible ? 0 : _panelTrailing.Height;
                Height = maxHeight;
            }
        }

        private void _guaranteedCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (_guaranteedCheck.CheckState == CheckState.Indeterminate) return;
            // Unchecking guaranteed clears _anyGuaranteed, so the rule against removing a
            // guaranteed stop no longer applies, even in multi mode.
            Guaranteed = _guaranteedCheck.Checked;
            _anyGuaranteed = Guaranteed;
            ValidateProceedButton();
        }

        /// <summary>
        /// Always posted asynchronously, even from the UI thread, because flexible-margin replies
        /// can arrive on any thread. The error flag selects red text, and anything else shows
        /// white.
        /// </summary>
        private void WriteDepositText(string text, bool error = false)
        {
            MethodInvoker action = delegate
                                       {
                                           lblDepositValue.ForeColor = error ? Color.Red : Color.White;
                                           lblDepositValue.Text = text;
                                       };
            // BeginInvoke needs a window handle; text written before the handle exists is dropped.
            if (IsHandleCreated)
                BeginInvoke(action);
        }

        #region Members

        private bool _accountTrailingStopsEnabled;
        /// <summary>
        /// The shared AccountManager instance, exposed through the AccountManager property.
        /// </summary>
        private AccountManager _accountManager = AccountManager.Instance;

        /// <summary>
        /// Set by SetAccount and read by TrailingStopEnabled for the account-type check.
        /// </summary>
        public IAccountDetails _account { get; set; }

        public bool UsingFlexibleMarginService
        {
            get { return _usingFlexibleMarginService; }
            set
            {
                
                // Asking for true only takes effect if the provider reports the service usable;
                // false always sticks.
                if(value)
                {
                    _usingFlexibleMarginService = _flexibleMarginProvider.CanUseFlexibleMarginService;
                }
                else
                {
                    _usingFlexibleMarginService = value;
                }
            }
        }

        /// <summary>
        /// Shared flexible-margin provider. It answers CanUseFlexibleMarginService and sends the
        /// deposit requests.
        /// </summary>
        private FlexibleMarginProvider _flexibleMarginProvider = FlexibleMarginProvider.Instance;
        /// <summary>
        /// Starts false. The constructor then asks for true, which the setter accepts only when the
        /// provider allows it.
        /// </summary>
        private bool _usingFlexibleMarginService = false;

        /// <summary>
        /// Needs SafeOrder. The request carries the position id, stop type, trailing settings,
        /// levels and account, and its reply comes back through OnFlexibleMargin.
        /// </summary>
        private void GetFlexibleMargin()
        {
            // An invalid order clears the deposit text instead of sending a request.
            if (!SafeOrder.IsValid)
            {
                WriteDepositText(string.Empty);
                return;
            }
            var depositData = new DepositInputData();
            depositData.DealId = SafeOrder.PositionId;
            depositData.StopType = Guaranteed ? StopType.Guaranteed : StopType.Normal;
            // A guaranteed stop always sends trailing as off with blank fields. Guaranteed and
            // trailing are kept exclusive by the Guaranteed setter.
            if (depositData.StopType != StopType.Guaranteed)
            {
                // bool.ToString gives "True" or "False". The distance and step are sent only when
                // trailing is on.
                depositData.TrailingStop = TrailingCheck.ToString();
                if (TrailingCheck)
                {
                    depositData.TrailingStopDistance = TrailingDistance.ToString();
                    depositData.TrailingStopIncrement = TrailingStep.ToString();
                }
            }
            else
            {
                depositData.TrailingStop = bool.FalseString;
                depositData.TrailingStopDistance = string.Empty;
                depositData.TrailingStopIncrement = string.Empty;
            }
            var currencyInstrument = SafeOrder.Instrument as InstrumentDefinitionOTC;
            // Currency instruments send the raw control values, while the others send up-scaled
            // levels.
            if (currencyInstrument != null && currencyInstrument.IsCurrency)
            {
                depositData.LimitLevel = _limitLevel.Value.ToString();
                depositData.StopLevel = _stopLevel.Value.ToString();
            }
            else
            {
                depositData.LimitLevel = LimitLevel.ToString();
                depositData.StopLevel = StopLevel.ToString();
            }
            depositData.Account = SafeOrder.Account;

            // Tagged with the current _orderId, which the Order setter and each placement renew.
            _flexibleMarginProvider.GetDeposit(depositData, FlexibleMarginServiceTypes.Stops, OnFlexibleMargin, _orderId);
        }

        private void OnFlexibleMargin(bool success, MarginValuationResponse res)
        {
            // The reply can arrive after the control has been disposed.
            if (IsDisposed)
                return;
            if (!success)
            {
                WriteDepositText("The deposit service returned an error.", true);
                return;
            }
            if (SafeOrder != null && SafeOrder.IsValid)
            {
                // The trade-currency delta is used when its currency matches the order's;
                // otherwise the account-currency amount is shown.
                var deposit = res.DepositDeltaTradeCcy.CurrencyCode == SafeOrder.Currency.IsoCode
                                  ? res.DepositDeltaTradeCcy.Amount
                                  : res.DepositDeltaAccountCcy.Amount;
                WriteDepositText(GetFormattedValue(deposit), false);
            }
        }

        /// <summary>
        /// Client order id sent with each flexible-margin request. The Order setter and
        /// SafeOrder_PostPlaceOrderEvent replace it.
        /// </summary>
        public string OrderId
        {
            get { return _orderId; }
            set { _orderId = value; }
        }

        private string _orderId;
        #endregion

        #region Controls
        private CheckBox _guaranteedCheck;
        private Label _lblStopLevel;
        /// <summary>
        /// Stop and limit controls hold values divided by _scaleFactor. StopLevel and LimitLevel
        /// convert them.
        /// </summary>
        private L2UpDown _stopLevel;
        private L2UpDown _limitLevel;
        private Label _lblCur;
        private Label _lblCurrPrice;
        private Panel _panelTrailing;
        /// <summary>
        /// Trailing step and distance hold values without scaling, bounded by the designer range.
        /// </summary>
        private L2UpDown _TrailingStep;
        private L2UpDown _TrailingDistance;
        private Label _lblStep;
        private Label _lblDistance;
        private CheckBox _trailingCheck;
        private Label _lblTrailing;
        /// <summary>
        /// Overlay listing confirmed or rejected orders. It is shown only in list mode and decides
        /// the control's height while visible.
        /// </summary>
        private StopsLimitsConfirm stopLimitConfirm;
        private ConsiderationLabel considerationControl;
        private Label lblDeposit;
        private Label lblConsideration;
        private Label lblDepositValue;
        private Label _lblLimitLevel;
        /// <summary>
        /// The stop and limit edit checkboxes are visible only in multi mode, where
        /// ConfigureMultiEditMode shows them.
        /// </summary>
        private CheckBox _editStopCheck;
        private CheckBox _editLimitCheck;
        private PictureBox pictureBoxGuaranteedInfo;
        private IContainer components = null;

        /// <summary>
        /// Releases the designer components, then LocalDispose, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // LocalDispose runs whether or not disposing is true.
            LocalDispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the child controls and wires the checkbox, label, load and resize
        /// handlers. The value-changed handlers are wired in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this._guaranteedCheck = new System.Windows.Forms.CheckBox();
            this._lblStopLevel = new System.Windows.Forms.Label();
            this._lblCur = new System.Windows.Forms.Label();
            this._lblCurrPrice = new System.Windows.Forms.Label();
            this._panelTrailing = new System.Windows.Forms.Panel();
            this._lblTrailing = new System.Windows.Forms.Label();
            this._TrailingStep = new L2UpDown();
            this._TrailingDistance = new L2UpDown();
            this._lblStep = new System.Windows.Forms.Label();
            this._lblDistance = new System.Windows.Forms.Label();
            this._trailingCheck = new System.Windows.Forms.CheckBox();
            this._panelTrailing.SuspendLayout();
            this.lblDeposit = new System.Windows.Forms.Label();
            this.lblConsideration = new System.Windows.Forms.Label();
            this.lblDepositValue = new System.Windows.Forms.Label();
            this._lblLimitLevel = new System.Windows.Forms.Label();
            this._editStopCheck = new System.Windows.Forms.CheckBox();
            this._editLimitCheck = new System.Windows.Forms.CheckBox();
            this.considerationControl = new CALRIRIX.CommonControls.DealTicket.ConsiderationLabel();
            this.pictureBoxGuaranteedInfo = new System.Windows.Forms.PictureBox();
            this.stopLimitConfirm = new CALRIRIX.EditPosition.Controls.StopsLimitsConfirm();
            this._limitLevel = new L2UpDown();
            this._stopLevel = new L2UpDown();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGuaranteedInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // _guaranteedCheck
            // 
            this._guaranteedCheck.AutoSize = true;
            this._guaranteedCheck.Location = new System.Drawing.Point(87, 30);
            this._guaranteedCheck.Name = "_guaranteedCheck";
            this._guaranteedCheck.Size = new System.Drawing.Size(106, 20);
            this._guaranteedCheck.TabIndex = 9;
            this._guaranteedCheck.Text = "Guaranteed";
            this._guaranteedCheck.UseVisualStyleBackColor = true;
            this._guaranteedCheck.CheckedChanged += new System.EventHandler(this._guaranteedCheck_CheckedChanged);
            // 
            // _lblStopLevel
            // 
            this._lblStopLevel.AutoSize = true;
            this._lblStopLevel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblStopLevel.Location = new System.Drawing.Point(20, 8);
            this._lblStopLevel.Name = "_lblStopLevel";
            this._lblStopLevel.Size = new System.Drawing.Size(75, 16);
            this._lblStopLevel.TabIndex = 7;
            this._lblStopLevel.Text = "Stop Level";
            this._lblStopLevel.Click += new System.EventHandler(this.OnStopLabelClick);
            // 
            // _lblCur
            // 
            this._lblCur.AutoSize = true;
            this._lblCur.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblCur.Location = new System.Drawing.Point(167, 8);
            this._lblCur.Name = "_lblCur";
            this._lblCur.Size = new System.Drawing.Size(44, 16);
            this._lblCur.TabIndex = 23;
            this._lblCur.Text = "Curr: ";
            // 
            // _lblCurrPrice
            // 
            this._lblCurrPrice.Font = new System.Drawing.Font("Arial", 8.75F, System.Drawing.FontStyle.Bold);
            this._lblCurrPrice.Location = new System.Drawing.Point(207, 8);
            this._lblCurrPrice.Name = "_lblCurrPrice";
            this._lblCurrPrice.Size = new System.Drawing.Size(48, 14);
            this._lblCurrPrice.TabIndex = 24;
            this._lblCurrPrice.Text = "_lblCurrPrice";
            // 
            // _panelTrailing
            // 
            this._panelTrailing.Controls.Add(this._lblTrailing);
            this._panelTrailing.Controls.Add(this._TrailingStep);
            this._panelTrailing.Controls.Add(this._TrailingDistance);
            this._panelTrailing.Controls.Add(this._lblStep);
            this._panelTrailing.Controls.Add(this._lblDistance);
            this._panelTrailing.Controls.Add(this._trailingCheck);
            this._panelTrailing.Location = new System.Drawing.Point(0, 44);
            this._panelTrailing.Margin = new System.Windows.Forms.Padding(0);
            this._panelTrailing.Name = "_panelTrailing";
            this._panelTrailing.Size = new System.Drawing.Size(276, 48);
            this._panelTrailing.TabIndex = 25;
            // 
            // _lblTrailing
            // 
            this._lblTrailing.AutoSize = true;
            this._lblTrailing.Location = new System.Drawing.Point(104, 3);
            this._lblTrailing.Name = "_lblTrailing";
            this._lblTrailing.Size = new System.Drawing.Size(54, 16);
            this._lblTrailing.TabIndex = 28;
            this._lblTrailing.Text = "Trailing";
            this._lblTrailing.Click += new System.EventHandler(this.Trailing_Click);
            // 
            // _TrailingStep
            // 
            this._TrailingStep.AutoSize = true;
            this._TrailingStep.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._TrailingStep.BackColor = System.Drawing.Color.White;
            this._TrailingStep.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            this._TrailingStep.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._TrailingStep.InError = false;
            this._TrailingStep.Location = new System.Drawing.Point(201, 27);
            this._TrailingStep.Margin = new System.Windows.Forms.Padding(0);
            this._TrailingStep.MaxValue = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this._TrailingStep.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._TrailingStep.Name = "_TrailingStep";
            this._TrailingStep.Size = new System.Drawing.Size(74, 21);
            this._TrailingStep.SpinIncrement = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this._TrailingStep.TabIndex = 27;
            this._TrailingStep.Value = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            // 
            // _TrailingDistance
            // 
            this._TrailingDistance.AutoSize = true;
            this._TrailingDistance.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._TrailingDistance.BackColor = System.Drawing.Color.White;
            this._TrailingDistance.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            this._TrailingDistance.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._TrailingDistance.InError = false;
            this._TrailingDistance.Location = new System.Drawing.Point(201, 1);
            this._TrailingDistance.Margin = new System.Windows.Forms.Padding(0);
            this._TrailingDistance.MaxValue = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this._TrailingDistance.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._TrailingDistance.Name = "_TrailingDistance";
            this._TrailingDistance.Size = new System.Drawing.Size(74, 21);
            this._TrailingDistance.SpinIncrement = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this._TrailingDistance.TabIndex = 26;
            this._TrailingDistance.Value = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            // 
            // _lblStep
            // 
            this._lblStep.Location = new System.Drawing.Point(160, 30);
            this._lblStep.Name = "_lblStep";
            this._lblStep.Size = new System.Drawing.Size(41, 18);
            this._lblStep.TabIndex = 25;
            this._lblStep.Text = "Step";
            this._lblStep.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _lblDistance
            // 
            this._lblDistance.Location = new System.Drawing.Point(147, 4);
            this._lblDistance.Name = "_lblDistance";
            this._lblDistance.Size = new System.Drawing.Size(54, 18);
            this._lblDistance.TabIndex = 24;
            this._lblDistance.Text = "Distance";
            this._lblDistance.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _trailingCheck
            // 
            this._trailingCheck.AutoSize = true;
            this._trailingCheck.Location = new System.Drawing.Point(87, 3);
            this._trailingCheck.Name = "_trailingCheck";
            this._trailingCheck.Size = new System.Drawing.Size(18, 17);
            this._trailingCheck.TabIndex = 23;
            this._trailingCheck.UseVisualStyleBackColor = true;
            this._trailingCheck.CheckedChanged += new System.EventHandler(this._trailingCheck_CheckedChanged);
            // 
            // lblDeposit
            // 
            this.lblDeposit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDeposit.AutoSize = true;
            this.lblDeposit.BackColor = System.Drawing.Color.Transparent;
            this.lblDeposit.ForeColor = System.Drawing.Color.White;
            this.lblDeposit.Location = new System.Drawing.Point(21, 151);
            this.lblDeposit.Name = "lblDeposit";
            this.lblDeposit.Size = new System.Drawing.Size(60, 16);
            this.lblDeposit.TabIndex = 155;
            this.lblDeposit.Text = "Deposit:";
            this.lblDeposit.Visible = false;
            // 
            // lblConsideration
            // 
            this.lblConsideration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblConsideration.AutoSize = true;
            this.lblConsideration.BackColor = System.Drawing.Color.Transparent;
            this.lblConsideration.ForeColor = System.Drawing.Color.White;
            this.lblConsideration.Location = new System.Drawing.Point(24, 134);
            this.lblConsideration.Name = "lblConsideration";
            this.lblConsideration.Size = new System.Drawing.Size(56, 16);
            this.lblConsideration.TabIndex = 146;
            this.lblConsideration.Text = "Consid.";
            // 
            // lblDepositValue
            // 
            this.lblDepositValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDepositValue.AutoSize = true;
            this.lblDepositValue.Location = new System.Drawing.Point(67, 151);
            this.lblDepositValue.Margin = new System.Windows.Forms.Padding(0);
            this.lblDepositValue.Name = "lblDepositValue";
            this.lblDepositValue.Size = new System.Drawing.Size(48, 16);
            this.lblDepositValue.TabIndex = 156;
            this.lblDepositValue.Text = "10000";
            this.lblDepositValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDepositValue.Visible = false;
            // 
            // _lblLimitLevel
            // 
            this._lblLimitLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._lblLimitLevel.AutoSize = true;
            this._lblLimitLevel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblLimitLevel.ForeColor = System.Drawing.Color.White;
            this._lblLimitLevel.Location = new System.Drawing.Point(21, 103);
            this._lblLimitLevel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 2);
            this._lblLimitLevel.Name = "_lblLimitLevel";
            this._lblLimitLevel.Size = new System.Drawing.Size(75, 16);
            this._lblLimitLevel.TabIndex = 157;
            this._lblLimitLevel.Text = "Limit Level";
            this._lblLimitLevel.Click += new System.EventHandler(this.OnLimitLabelClick);
            // 
            // _editStopCheck
            // 
            this._editStopCheck.AutoSize = true;
            this._editStopCheck.Location = new System.Drawing.Point(6, 8);
            this._editStopCheck.Name = "_editStopCheck";
            this._editStopCheck.Size = new System.Drawing.Size(18, 17);
            this._editStopCheck.TabIndex = 158;
            this._editStopCheck.UseVisualStyleBackColor = true;
            this._editStopCheck.Visible = false;
            this._editStopCheck.CheckedChanged += new System.EventHandler(this.EditStopLimitCheckedChanged);
            // 
            // _editLimitCheck
            // 
            this._editLimitCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._editLimitCheck.AutoSize = true;
            this._editLimitCheck.Location = new System.Drawing.Point(6, 100);
            this._editLimitCheck.Name = "_editLimitCheck";
            this._editLimitCheck.Size = new System.Drawing.Size(18, 17);
            this._editLimitCheck.TabIndex = 159;
            this._editLimitCheck.UseVisualStyleBackColor = true;
            this._editLimitCheck.Visible = false;
            this._editLimitCheck.CheckedChanged += new System.EventHandler(this.EditStopLimitCheckedChanged);
            // 
            // considerationControl
            // 
            this.considerationControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.considerationControl.AutoSize = true;
            this.considerationControl.BackColor = System.Drawing.Color.Transparent;
            this.considerationControl.Consideration = "";
            this.considerationControl.Currency = null;
            this.considerationControl.ForeColor = System.Drawing.Color.White;
            this.considerationControl.Location = new System.Drawing.Point(68, 134);
            this.considerationControl.Name = "considerationControl";
            this.considerationControl.Size = new System.Drawing.Size(92, 16);
            this.considerationControl.TabIndex = 152;
            this.considerationControl.Text = "£ 10,323.432";
            // 
            // pictureBoxGuaranteedInfo
            // 
            this.pictureBoxGuaranteedInfo.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxGuaranteedInfo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxGuaranteedInfo.Image = global::CALRIRIX.EditPosition.Properties.Resources.Info_Button;
            this.pictureBoxGuaranteedInfo.Location = new System.Drawing.Point(170, 27);
            this.pictureBoxGuaranteedInfo.Name = "pictureBoxGuaranteedInfo";
            this.pictureBoxGuaranteedInfo.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxGuaranteedInfo.TabIndex = 160;
            this.pictureBoxGuaranteedInfo.TabStop = false;
            this.pictureBoxGuaranteedInfo.Visible = false;
            // 
            // stopLimitConfirm
            // 
            this.stopLimitConfirm.BackColor = System.Drawing.SystemColors.Control;
            this.stopLimitConfirm.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stopLimitConfirm.ForeColor = System.Drawing.SystemColors.ControlText;
            this.stopLimitConfirm.Location = new System.Drawing.Point(65, 50);
            this.stopLimitConfirm.Name = "stopLimitConfirm";
            this.stopLimitConfirm.Size = new System.Drawing.Size(227, 131);
            this.stopLimitConfirm.StatusDescription = "";
            this.stopLimitConfirm.TabIndex = 26;
            this.stopLimitConfirm.Visible = false;
            // 
            // _limitLevel
            // 
            this._limitLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._limitLevel.AutoSize = true;
            this._limitLevel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._limitLevel.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._limitLevel.BackColor = System.Drawing.Color.White;
            this._limitLevel.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            this._limitLevel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._limitLevel.InError = false;
            this._limitLevel.Location = new System.Drawing.Point(80, 99);
            this._limitLevel.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this._limitLevel.MaxValue = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this._limitLevel.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._limitLevel.Name = "_limitLevel";
            this._limitLevel.Size = new System.Drawing.Size(74, 21);
            this._limitLevel.SpinIncrement = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this._limitLevel.TabIndex = 20;
            this._limitLevel.Value = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            // 
            // _stopLevel
            // 
            this._stopLevel.AutoSize = true;
            this._stopLevel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._stopLevel.BackColor = System.Drawing.Color.White;
            this._stopLevel.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            this._stopLevel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._stopLevel.InError = false;
            this._stopLevel.Location = new System.Drawing.Point(80, 5);
            this._stopLevel.Margin = new System.Windows.Forms.Padding(0);
            this._stopLevel.MaxValue = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this._stopLevel.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._stopLevel.Name = "_stopLevel";
            this._stopLevel.Size = new System.Drawing.Size(74, 21);
            this._stopLevel.SpinIncrement = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this._stopLevel.TabIndex = 19;
            this._stopLevel.Value = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            // 
            // StopsAndLimits
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.pictureBoxGuaranteedInfo);
            this.Controls.Add(this._editLimitCheck);
            this.Controls.Add(this._editStopCheck);
            this.Controls.Add(this._lblLimitLevel);
            this.Controls.Add(this.lblDepositValue);
            this.Controls.Add(this.lblConsideration);
            this.Controls.Add(this.lblDeposit);
            this.Controls.Add(this.considerationControl);
            this.Controls.Add(this.stopLimitConfirm);
            this.Controls.Add(this._panelTrailing);
            this.Controls.Add(this._lblCurrPrice);
            this.Controls.Add(this._lblCur);
            this.Controls.Add(this._limitLevel);
            this.Controls.Add(this._stopLevel);
            this.Controls.Add(this._guaranteedCheck);
            this.Controls.Add(this._lblStopLevel);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.White;
            this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.Name = "StopsAndLimits";
            this.Size = new System.Drawing.Size(279, 169);
            this.Load += new System.EventHandler(this.StopsAndLimits_Load);
            this.SizeChanged += new System.EventHandler(this.StopsAndLimits_SizeChanged);
            this._panelTrailing.ResumeLayout(false);
            this._panelTrailing.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGuaranteedInfo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
