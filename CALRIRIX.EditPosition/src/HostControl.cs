/*
 * Hosts a position details panel for editing stops and limits, closing a position or deleting a
 * position, and connects it to a presenter, an interactor and a multiple-order handler that all
 * share this view. Setting ScreenMode builds the matching details control. Setting Position,
 * PositionsToClose or PositionList clears pending orders and moves the L1 price subscription to
 * the new symbol, and every L1 update is passed on to the order handler. Proceed is gated by the
 * session compliance flag; in close mode it first runs a price distance check, then asks the
 * interactor to place the order. IHostControlView.SetUpCapCheck opens a confirmation form over a
 * blanket form, and its answer places the orders, batched above 100. The order handler reports
 * status summaries through SummaryOrderStatusChanged, which routes each status to the trade status
 * label and to the details control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.OrderManager.PriceDistanceRules;
using CALRIRIX.Business.Rest.Session;
using CALRIRIX.CommonControls;
using CALRIRIX.EditPosition.CapCheck;
using CALRIRIX.CommonControls.DealTicket;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.Business.AccountManagement.Accounts;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.EditPosition
{
	/// <summary>
	/// Acts as the IHostControlView for HostControlPresenter. Interface members are implemented
	/// explicitly, so callers can reach them only through an IHostControlView reference.
	/// </summary>
	public class HostControl : UserControl, IHostControlView
	{
		/// <summary>
		/// Created only outside design mode. It is shown while the cursor is over Proceed and the
		/// session is not compliant.
		/// </summary>
		private readonly ToolTip _mifidIIToolTip;
		/// <summary>
		/// TypeIdentifier returns this value unchanged.
		/// </summary>
		private readonly string _typeId = "6B62D068-73CD-4b53-9B4C-3B703F826D1A";

		#region Enums

		/// <summary>
		/// Tells CreateDetailsControl which details control to build. NONE builds nothing.
		/// </summary>
		public enum EScreenMode
		{
			NONE = 0,
			EDIT_STOP_LEVELS = 1,
			CLOSE_POSITION = 2,
			DELETE_POSITION = 3,
		}

		/// <summary>
		/// Values arrive from the order handler's SummaryOrderStatusChanged event and are
		/// dispatched by the switch in SummaryOrderStatusChanged.
		/// </summary>
		public enum ETradeStatus
		{
			EStatus_None = 0,
			EStatus_Processing = 1,
			EStatus_Accepted = 2,
			EStatus_Rejected = 3,
			EStatus_PartialReject = 4,
			EStatus_AcceptedWithRejects = 5,
		}
		#endregion Enums

		public delegate void ProcessMultiStateDelegate(ETradeStatus value, L2OrderStatus order, string summaryDescription);
		/// <summary>
		/// Used by ShowCancelButton to re-post itself to the UI thread.
		/// </summary>
		public delegate void EnableWindowDelegate(bool show);

		/// <summary>
		/// The session singleton. Its IsMifid2Compliant flag gates both the Proceed click and the
		/// hover tooltip.
		/// </summary>
		private readonly MainSessionView _mainSession;
		private EScreenMode _screenMode = EScreenMode.EDIT_STOP_LEVELS;		//Set to EDIT as the default
		/// <summary>
		/// Built by CreateDetailsControl. It is later type-tested as ClosePosition, DeletePosition,
		/// ITradable or IMultiTradable to decide which calls it receives.
		/// </summary>
		private Control _detailsControl = null;
		private ETradeStatus _currentStatus = ETradeStatus.EStatus_None;
		/// <summary>
		/// The PositionList setter sets this to null, and the Position setter sets
		/// _openPositionList to null, so at most one of the two is set through the setters. The
		/// PositionsToClose setter leaves this field unchanged.
		/// </summary>
		PositionDefinition _position = null;				// Referred Position in MainScreen
		List<OpenPositionDefinition> _openPositionList;
		List<PositionDefinition> _positionsToClose;
		/// <summary>
		/// Receives price updates, holds the orders that each position change clears, places them
		/// after the cap check, and raises SummaryOrderStatusChanged.
		/// </summary>
		readonly IMultipleOrderHandler _orderHandler;		//cusotm order handler for Stop/limit order
		/// <summary>
		/// Delivers L1 price batches to PriceUpdateCallback. Interest is added and removed per
		/// symbol by SubscribePrices and UnsubscribePrices.
		/// </summary>
		Business.Pricing.L1.PriceHandlerL1 _priceHandler;
		/// <summary>
		/// CreateDealConfirmForm creates this form together with _blanketForm, and both are
		/// released in Dispose.
		/// </summary>
		private IPositionCapCheckView _dealConfirmForm;
		private BlanketForm _blanketForm;
		private Translator translator = Translator.Instance;
		/// <summary>
		/// Copied onto the order handler just before orders are placed in OnDealAcceptedOrDeclined.
		/// </summary>
		public List<string> IGUSPositions { get; set; }

		#region implementation of IHostControlView
		string _symbol = null;
		/// <summary>
		/// SymbolName of symbol in Edit position list view
		/// </summary>
		string IHostControlView.Symbol
		{
			get { return _symbol; }
			set { _symbol = value;  }
		}

		/// <summary>
		/// Type of Reference
		/// </summary>
		public string TypeIdentifier
		{
			get { return _typeId; }
		}

		/// <summary>
		/// Title of the parent form
		/// </summary>
		string IHostControlView.Title
		{
			set
			{
				// The title is applied only when the hosting form is a SnapableForm; any other
				// host ignores it.
				SnapableForm form = this.ParentForm as SnapableForm;
				if (form != null)
				{
					form.Text = value;
				}
			}
		}
		#endregion

		private readonly HostControlPresenter _presenter;
		private readonly HostControlInteractor _interactor;

		/// <summary>
		/// Create <see cref="UserControl"/> object for logic host control window
		/// </summary>
		public HostControl()
		{
			// Must run first, because the constructor then hooks events on _btnProceed, which
			// InitializeComponent creates.
			InitializeComponent();
			CreateControl();
			// In the designer none of the runtime collaborators are created, so the readonly
			// fields stay null; Dispose checks them for null.
			if (!DesignMode)
			{
				_orderHandler = new MultipleOrderHandler();
				_interactor = new HostControlInteractor();
				// The presenter receives the same interactor and order handler this control uses.
				// Calls made here through _interactor and status events from _orderHandler
				// therefore involve the same objects the presenter holds.
				_presenter = new HostControlPresenter(this, _interactor, _orderHandler, L2OrderManager.Instance, new UserManager(), new AccountDetailsService());
				_priceHandler = new Business.Pricing.L1.PriceHandlerL1(PriceUpdateCallback);
				// This is the single route by which order status reaches the view.
				_orderHandler.SummaryOrderStatusChanged += SummaryOrderStatusChanged;

				if (_position != null)
				{
					if (_screenMode == EScreenMode.EDIT_STOP_LEVELS)
					{
						((IHostControlView) this).Title = translator.GetWord("ClosePosition_EditStopsLimits");
					}
					else
					{
						((IHostControlView)this).Title = translator.GetWord("ClosePosition_ClosePos");
					}
				}
				_mainSession = MainSessionView.Instance;
				_mifidIIToolTip = new ToolTip();
				_btnProceed.MouseEnter += _btnProceed_MouseEnter;
				_btnProceed.MouseLeave += _btnProceed_MouseLeave;
			}
		}

		private void _btnProceed_MouseLeave(object sender, EventArgs e)
		{
			// RemoveAll clears the shown text, and deactivating stops the tooltip from reappearing
			// until the next MouseEnter.
			_mifidIIToolTip.RemoveAll();
			_mifidIIToolTip.Active = false;
		}

		private void _btnProceed_MouseEnter(object sender, EventArgs e)
		{
			InstrumentDefinitionClass instDef = GetInstrument();
			// Shown only when the session is not compliant and a non-test instrument resolves. In
			// that case _btnProceed_Click does nothing, so the tooltip is the user's only
			// feedback.
			if (!_mainSession.IsMifid2Compliant && instDef != null && !InstrumentDefinitionClass.IsTest(instDef))
			{
				_mifidIIToolTip.Active = true;
				_mifidIIToolTip.Show(MainSessionView.MifidIIErrorMessage, _btnProceed, _btnProceed.PointToClient(Point.Empty));
			}
		}

		#region Dispose
		private bool _disposed;
		protected override void Dispose(bool disposeManaged)
		{
			// A second Dispose call returns at once. The flag is set only after managed cleanup
			// has finished.
			if (_disposed) return;
			if (disposeManaged)
			{
				// The price handler is released first. The blanket form's handlers are detached
				// before it is disposed, so its events no longer reach this control.
				if (_priceHandler != null) _priceHandler.Dispose();
				if (_blanketForm != null)
				{
					UnsubscribeBlanketFormEvents();
					_blanketForm.Dispose();
					_blanketForm = null;
				}
				if (_dealConfirmForm != null)
				{
					_dealConfirmForm.Dispose();
					_dealConfirmForm = null;
				}
				if (components != null)
				{
					components.Dispose();
				}
				if (_presenter != null)
				{
					_presenter.Dispose();
				}
				_disposed = true;
			}
			base.Dispose(disposeManaged);
		}
		#endregion

		private void PriceUpdateCallback(List<Business.Pricing.L1.PriceUpdateL1> prices)
		{
			// Each batch of L1 updates is passed on to the order handler as an array.
			_orderHandler.HandlePriceUpdates(prices.ToArray());
		}

		private void HostControl_Load(object sender, EventArgs e)
		{
			// AcceptButton is wired only when the control already sits in a form.
			if (ParentForm != null)
			{
				// pressing the enter key anywhere on the screen will trigger the Proceed Button press.
				ParentForm.AcceptButton = _btnProceed;
			}

			// Labels depend on _screenMode at Load time; changing the mode afterwards does not
			// relabel the buttons.
			PerformTranslations();
		}

        private void PerformTranslations()
        {
            _btnCancel.LabelText = translator.GetWord("Cancel");

            if (_screenMode == EScreenMode.DELETE_POSITION)
            {
                _btnProceed.LabelText = "Delete";
            }
            else
            {
                _btnProceed.LabelText = translator.GetWord("Proceed");
            }
        }

        // Create control according to Screen Mode
        private void CreateDetailsControl()
		{
			// In NONE mode the details panel stays empty and Proceed keeps its current state.
			if (_screenMode == EScreenMode.NONE) return;
			// Layout is suspended on both levels so the new child is added in one pass; both are
			// resumed and auto-scaled at the end.
			this.SuspendLayout();
			panelWithBorderDetails.SuspendLayout();
			if (_screenMode == EScreenMode.EDIT_STOP_LEVELS)
			{
                _detailsControl = new StopsAndLimits { BackColor = Color.Transparent };
			}
			else if (_screenMode == EScreenMode.CLOSE_POSITION)
			{
                _detailsControl = new ClosePosition(new ClosePositionInitializer()) { BackColor = Color.Transparent };
			}
            else if (_screenMode == EScreenMode.DELETE_POSITION)
            {
                _detailsControl = new DeletePosition(new DeletePositionInitializer()) { BackColor = Color.Transparent };
                // Delete mode starts with Proceed disabled. A DeletePosition that implements
                // ITradable can re-enable it through EnableProceedButtonRequest.
                _btnProceed.Enabled = false;
            }

			// Added only when a mode produced a control.
			if (_detailsControl != null)
			{
				panelWithBorderDetails.Controls.Add(_detailsControl);
			}

			// Details controls that implement ITradable can turn Proceed and Cancel on and off
			// through these two events.
			ITradable tradableDetailsControl = _detailsControl as ITradable;
			if (tradableDetailsControl != null)
			{
				tradableDetailsControl.EnableProceedButtonRequest += OnEnableProceedButtonRequest;
				tradableDetailsControl.EnableCancelButtonEvent += ShowCancelButton;
			}

			panelWithBorderDetails.AutoSize = true;
			panelWithBorderDetails.ResumeLayout();
			this.ResumeLayout();
			// Runs after layout resumes, so the newly added child is scaled with the rest of the
			// control.
			PerformAutoScale();
		}

		public EScreenMode ScreenMode
		{
			get
			{
				return _screenMode;
			}
			set
			{
				_screenMode = value;
				// The interactor learns of the new mode before the details control is built, so
				// while it handles the change _detailsControl still holds the previous control or
				// null.
				_interactor.OnScreenModeChanged(_screenMode);
				CreateDetailsControl();
			}
		}

		/// <summary>
		/// Create Single Position for single position
		/// </summary>
		/// <value>Position to close</value>
		public PositionDefinition Position
		{
			get { return _position; }
			set 
			{
				// Compares references. Assigning the same instance again does nothing, including
				// no price resubscription.
				if (_position == value) return;
				// Must come before the assignment, because UnsubscribePrices reads the old
				// PositionList[0] or Position. Delete mode skips both unsubscribe and subscribe.
				if (ScreenMode != EScreenMode.DELETE_POSITION) UnsubscribePrices(); // unsubscribe from old position, as setting to new position
				_position = value;
				// Orders built for the previous position are discarded.
				_orderHandler.ClearAllOrders();
                // SubscribePrices and UnsubscribePrices prefer PositionList over Position.
                // Clearing the list makes them use the new _position.
                _openPositionList = null;
                // The interactor handles the change before SubscribePrices pushes the first price
                // into the order handler.
                _interactor.OnPositionChanged(_position);
                if (ScreenMode != EScreenMode.DELETE_POSITION) SubscribePrices(); // subscribe to new position prices.
			}
		}

        //LC-6448
        public List<PositionDefinition> PositionsToClose
        {
            get { return _positionsToClose; }
            set
            {
                // Same sequence as the Position setter, but _position is not cleared. If Position
                // is still set, SubscribePrices keeps subscribing to that symbol rather than
                // PositionsToClose[0].
                if (_positionsToClose == value) return;
                if (ScreenMode != EScreenMode.DELETE_POSITION) UnsubscribePrices(); // unsubscribe from old position, as setting to new position
                _positionsToClose = value;
                _orderHandler.ClearAllOrders();
                _openPositionList = null;
                _interactor.OnPositionsToCloseChanged(_positionsToClose);
                if (ScreenMode != EScreenMode.DELETE_POSITION) SubscribePrices(); // subscribe to new position prices.
            }
        }

		/// <summary>
		/// Takes the symbol from _position, otherwise from PositionsToClose[0]; PositionList is
		/// never consulted. Returns null when neither is set; otherwise returns whatever the
		/// service writes to the out parameter, and the service's return value is ignored.
		/// </summary>
		private InstrumentDefinitionClass GetInstrument()
		{
			string symbol;
			if (_position != null)
			{
				symbol = _position.Symbol;
			}
			else if (PositionsToClose != null && PositionsToClose.Count > 0) //LC-6448
			{
				symbol = PositionsToClose[0].Symbol;
			}
			else
			{
				return null;
			}
			InstrumentDefinitionClass instrumentDefinition;
			InstrumentDefinitionService.Instance.GetInstrument(symbol, out instrumentDefinition);
			return instrumentDefinition;
		}

		private void UnsubscribePrices()
		{
			// Prefers PositionList[0], then Position. Unlike SubscribePrices, this method does not
			// fall back to PositionsToClose.
			PositionDefinition position = PositionList != null ? PositionList[0] : Position;

			if (position != null)
			    _priceHandler.RemoveInterest(position.Symbol);
		}

		private void SubscribePrices()
		{
			// Same preference as UnsubscribePrices, with PositionsToClose[0] as the last fallback.
			PositionDefinition position = PositionList != null ? PositionList[0] : Position;
			//LC-6448
			if (position == null)
			{
			    if (PositionsToClose != null && PositionsToClose.Count > 0)
			        position = PositionsToClose[0];
			}
			if (position != null)
			{
				// only needs Ask/Bid so UpdateFields.L1UpdateFields.ONLY
				Business.Pricing.L1.PriceUpdateL1 priceUpdate = _priceHandler.AddInterest(position.Symbol, position.SymbolSfx);
				// When AddInterest returns a price, it is forwarded at once, so the order handler
				// has a price before the first PriceUpdateCallback arrives.
				if (priceUpdate != null)
				{
					// pass this initial price to our screen...
					List<Business.Pricing.L1.PriceUpdateL1> list = new List<Business.Pricing.L1.PriceUpdateL1>();
					list.Add(priceUpdate);
					_orderHandler.HandlePriceUpdates(list.ToArray());
				}
			}
		}

		/// <summary>
		/// Create Multiple positions as null == _position
		/// </summary>
		/// <value>List of multiple positions</value>
		public List<OpenPositionDefinition> PositionList
		{
			get { return _openPositionList; }
			set 
			{
				if (_openPositionList == value) return;
				if (ScreenMode != EScreenMode.DELETE_POSITION) UnsubscribePrices(); // unsubscribe from old position, as setting to new position
				// Setting a list clears _position but leaves PositionsToClose as it was.
				_openPositionList = value;
				// For Multile Position list, _position is set to NULL
				_position = null;
				_orderHandler.ClearAllOrders();
				_interactor.OnPositionListChanged(_openPositionList);
                if (ScreenMode != EScreenMode.DELETE_POSITION) SubscribePrices(); // subscribe to new position prices.
			}
		}

		/// <summary>
		/// Written by SummaryOrderStatusChanged and again by TradeStatusChanged, so it holds the
		/// last status routed to the view.
		/// </summary>
		public ETradeStatus CurrentStatus
		{
			get { return _currentStatus; }
			private set { _currentStatus = value; }
		}

		/// <summary>
		/// Method for button events throught IEnableProceed interfacce
		/// </summary>		
		void OnEnableProceedButtonRequest(object sender, EnableControlEventArgs e)
		{
			// The requested state is stored and applied in OnInvalidated.
			_btnProceedEnabled = e.Enable;
			Invalidate();
		}

		private bool _btnProceedEnabled = true;
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			base.OnInvalidated(e);
			// Any invalidation re-applies the stored flag. Code that changes _btnProceed.Enabled
			// should also set _btnProceedEnabled, as OnDealAcceptedOrDeclined and
			// EnabledProceedBtn do; otherwise the next invalidation restores the stored value.
			_btnProceed.Enabled = _btnProceedEnabled;
		}

        /// <summary>
        /// Delegate method to call changed actions for the cancel button
        /// in <see cref="StopsAndLimits"/> class object
        /// </summary>
		public void ShowCancelButton(bool show)
		{
            // Off the UI thread the call is re-posted with BeginInvoke and returns before the
            // button actually changes.
            if (InvokeRequired)
            {
                BeginInvoke(new EnableWindowDelegate(ShowCancelButton), show);
            }
            else
            {
                _btnCancel.Enabled = show;
            }
		}       

        /// <summary>
		/// Set Trade Status icon and its message to show
        /// to the 'TradeStatus' control in the dealing ticket.
		/// </summary>
		/// <param name="status"><see cref="ETradeStatus"/> object indicated the current status,
		///  it can be <see cref="ETradeStatus.EStatus_Processing"/>,
		/// <see cref="ETradeStatus.EStatus_Accepted"/>, <see cref="ETradeStatus.EStatus_Rejected"/>,
		///  <see cref="ETradeStatus.EStatus_PartialReject"/>, <see cref="ETradeStatus.EStatus_AcceptedWithRejects"/></param>
		/// <param name="message"><see cref="string"/> message explaining the status.</param>
		private void SetTradeStatus(ETradeStatus status, string message)
		{
			((IHostControlView) this).SetTradeStatus(status, message);
		}

		private void _btnCancel_Click(object sender, EventArgs e)
		{
			// Cancel closes the whole hosting form.
			ParentForm.Close();
		}

		/// <summary> Method for distance checking</summary>
		/// <returns> a Bool value whether the distance check has failed or not </returns> 
		private bool HasDistanceCheckFailed()
		{
			// Returns true only when the user declines the distance warning. Every other path
			// returns false and lets the order go ahead: a non-close details control, an
			// unparsable or non-positive bid or ask, and an exception.
			ClosePosition cp = _detailsControl as ClosePosition;
			if (cp != null)
			{
				try
				{
					double ask;
					double bid;
					// The market price is the mid. For example, ask 101 and bid 99 give (101 + 99)
					// / 2 = 100.
					if (double.TryParse(cp.Ask, out ask) && double.TryParse(cp.Bid, out bid) && ask > 0 && bid > 0)
					{
						var distanceRules = GetDistanceRulesObject();
						if (distanceRules != null)
						{
							distanceRules.MarketPrice = (ask + bid)/2;
							L2ClosePosition position = null;
							// Only the first close position is inspected for a knockout
							// instrument.
							if (cp.ClosePositions != null && cp.ClosePositions[0] != null &&
							    cp.ClosePositions[0].Instrument != null)
								position = cp.ClosePositions[0];
							// get KO price as it is price to check against.
							if (position != null && position.Instrument.IsKnockout && !double.IsNaN(distanceRules.MarketPrice))
							{
								// For knockout instruments the mid is converted with the
								// position's knockout level before it is compared with the order
								// price.
								distanceRules.MarketPrice =
									(double)OpenPositionDefinition.GetKOFormattedPrice(position.Instrument,
									                                                   position.OpenPosition.Knockout,
									                                                   (decimal) distanceRules.MarketPrice);
							}
							// The placeholder {0} receives the rules object's DistanceText.
							return PriceDistanceInRange(distanceRules, "Price more than {0} away. Authorise?");
						}

						Logger.LogError(string.Format("{0}.HasDistanceCheckFailed - distanceRules == NULL", Name));
					}
					else
					{
						Logger.LogDebug(string.Format("{0}.HasDistanceCheckFailed - Invalid Bid: {1} or Ask: {2}", Name,
						                              cp.Bid, cp.Ask));
					}
				}
				catch (Exception ee)
				{
					Logger.LogError("Error while performing distance checking: ", ee);
				}
			}
			else
			{
				Logger.LogInfo(string.Format("{0}.HasDistanceCheckFailed - _detailsControl is not of ClosePosition type",
				                             Name));
			}
			return false;
		}

		private IPriceDistanceRules GetDistanceRulesObject()
		{
			ClosePosition cp = _detailsControl as ClosePosition;
			IPriceDistanceRules distanceRulesObj;
			if (cp != null)
			{
				// Shares, and betting instruments whose InstrumentType contains the FORWARD type
				// name, get equity rules. Every other instrument, and any non-close details
				// control, gets non-equity rules, so the result is never null.
				InstrumentDefinitionOTC instrSF = GetInstrument() as InstrumentDefinitionOTC;
				if (instrSF != null
				    && (instrSF.IsShare
				        || (instrSF.IsBetting && (instrSF.InstrumentType != null && instrSF.InstrumentType.Contains(InstrumentTypeEnum.FORWARD.ToString())))))
				{
					//equity and BO-FORWARD instruments
					distanceRulesObj = new EquityPriceDistanceRules(DistanceRulesValues.EquityValues);
				}
				else
				{
					//non-equity
					distanceRulesObj = new NonEquityPriceDistanceRules();
				}
			}
			else
			{
				//non-equity
				distanceRulesObj = new NonEquityPriceDistanceRules();
			}
			return distanceRulesObj;
		}

		private DialogResult ShowPriceDistanceDialog(string warningText, string warningTextbody)
		{
			CommonControls.DealTicket.PriceDistanceRules.PriceDistanceWarningFrm dlg;
			dlg = new CommonControls.DealTicket.PriceDistanceRules.PriceDistanceWarningFrm();
			dlg.StartPosition = FormStartPosition.Manual;
			// Centres the dialog horizontally and puts its top at four fifths of the parent's
			// height. For a parent at (100, 200), 500 wide and 300 high, and a dialog 200 wide: X
			// = 100 + (500 − 200) / 2 = 250 and Y = 200 + 4 × 300 / 5 = 440.
			dlg.Location = new Point(ParentForm.Location.X + ((ParentForm.Width - dlg.Width) / 2), ParentForm.Location.Y + (4 * ParentForm.Height / 5));
			dlg.TopMost = true;
			dlg.WarningText.Text = string.Format(warningTextbody, warningText);
			// Shown modal, with this control as owner.
			return dlg.ShowDialog(this);		
		}

		private bool PriceDistanceInRange(IPriceDistanceRules distanceRules, string warningTextbody)
		{
			string distanceText = CheckPriceValid(distanceRules);
			// An empty text means the price is in range or could not be checked, and the order is
			// allowed.
			if (distanceText != string.Empty)
			{
				var res = ShowPriceDistanceDialog(distanceText, warningTextbody);
				// Any answer other than Yes, including closing the dialog, counts as a failed
				// check and blocks the order.
				if (res != DialogResult.Yes)
				{
					return true;
				}
				Logger.LogInfo(string.Format("{0}.PriceDistanceInRange - User selected YES on PriceDistanceWarning Form", Name));
			} 
			else
			{
				Logger.LogInfo(string.Format ("{0}.PriceDistanceInRange - distanceText is empty", Name));
			}

			return false;
		}

		private string CheckPriceValid(IPriceDistanceRules distanceRulesObj)
		{
			bool check = true;
			// check starts true. A zero or NaN market price, a non-close control or an unparsable
			// price skips the comparison and counts as in range.
			if (distanceRulesObj.MarketPrice != 0 && !double.IsNaN(distanceRulesObj.MarketPrice))
			{
				ClosePosition assignControl = _detailsControl as ClosePosition;
				if (assignControl != null)
				{
					double price = 0;
					// The price text is parsed with the current culture, as the parameterless
					// TryParse overload does.
					if (double.TryParse(assignControl.Price, out price))
					{
						check = DistanceRulesInjector.CheckPriceDistanceForInstrument(distanceRulesObj, price, distanceRulesObj.MarketPrice);
					}
					else
					{			
						Logger.LogInfo(string.Format("{0}.CheckPriceValid - Couldn't parse control.Price {1}", Name, assignControl.Price));
					}
				}
				else
				{
					Logger.LogInfo(string.Format("{0}.CheckPriceValid - _detailsControl as ClosePosition is NULL", Name));
				}
			}
			else
			{
				Logger.LogInfo(string.Format("{0}.CheckPriceValid - distanceRulesObj.MarketPrice is not valid {1}", Name, distanceRulesObj.MarketPrice));
			}
			// DistanceText is returned only when CheckPriceDistanceForInstrument reports the price
			// out of range.
			return (check == false) ? distanceRulesObj.DistanceText : string.Empty;
		}

		private bool TryPlaceOrder()
		{
			try
			{
				// Any exception is logged and turned into false. The caller only logs that result
				// and shows no status.
				_interactor.OnPlaceOrder();
				return true;
			}
			catch (Exception ex)
			{
				Logger.LogError("Error while placing an order:", ex);
			}
			return false;
		}

        /// <summary>
        /// Handler for CapCheckForm's event. CapCheckForm informs this method what will 
        /// be submitted to pos-keeper (clicking Proceed) or canceled. 
        /// This method will proceed order and dispose CapCheckForm if user proceed it
        /// and it closes CapCheckForm and unsubscribe events otherwise.
        /// </summary>
        /// <param name="sender">object which is source of event.</param>
        /// <param name="e">EventArgs which will contain data about user reply</param>        
		private void OnDealAcceptedOrDeclined(object sender, EventArgs<bool> e)
		{
            // Runs for both answers from the cap check form. blanketForm_FormClosing also calls it
            // with false.
            bool throttle = false;
		    bool res = e.Value;
            // Batching is offered only above 100 orders: 101 prompts, 100 does not. Cancel returns
            // before the deferred block, so no orders are placed and the blanket form stays open.
            if (_orderHandler.NumberOfOrders > 100 && res) //LC-12097
            {
                var response= MessageBox.Show("These transactions will be batched to maintain optimum performance", string.Format("Updating {0} or more positions", 100), MessageBoxButtons.OKCancel,
                                           MessageBoxIcon.Warning);
                if ((response==DialogResult.Cancel)||(response==DialogResult.None))
                {
                    return;
                }
                throttle = true;
            }
            // The work is posted to the UI message loop, so this handler returns, and a closing
            // blanket form finishes closing, before the orders are placed.
            BeginInvoke((MethodInvoker)delegate
            {
                try
                {
                    try
                    {
                        if (res)
                        {
                            // The positions list must be on the handler before either placing
                            // call.
                            _orderHandler.IGUSPositions = IGUSPositions;
                            if (throttle)
                            {
                                _orderHandler.PlaceThrottledOrders();
                            }
                            else
                            {
                                _orderHandler.PlaceOrders();
                            }
                            ((IHostControlView)this).TradeStatusProcessing(ETradeStatus.EStatus_Processing, null);
                            // Both the flag and the button are cleared, so OnInvalidated does not
                            // enable Proceed again.
                            _btnProceedEnabled = false;
                            _btnProceed.Enabled = false;
                            // Price interest for the traded symbol is dropped once the orders have
                            // been sent.
                            UnsubscribePrices();
                        }
                        else
                        {
                            // A decline enables the button directly but leaves _btnProceedEnabled
                            // unchanged.
                            _btnProceed.Enabled = true;
                        }
                    }
                    catch (Exception ee)
                    {
                        Logger.LogError("Error sending cap check for position, " + ee.Message);
                    }
                }
                finally
                {
                    // close blanket form this can make down the user control
                    if (_blanketForm != null)
                    {
                        // Handlers are detached before Close. Otherwise Close would raise
                        // FormClosing, call this method again with false, and post a second
                        // deferred block.
                        UnsubscribeBlanketFormEvents();
                        _blanketForm.Close();
                        // Switching TopMost on and then off brings the parent form to the front
                        // without leaving it always on top.
                        ParentForm.TopMost = true;
                        ParentForm.TopMost = false;
                    }
                }
            });
			
		}

		private void UnsubscribeBlanketFormEvents()
		{
		    if (_blanketForm != null)
		    {
		        // Detaches exactly the four handlers that CreateDealConfirmForm attaches.
		        _blanketForm.Move -= blanketForm_Move;
		        _blanketForm.Resize -= blanketForm_Resize;
		        _blanketForm.FormClosing -= blanketForm_FormClosing;
		        _blanketForm.VisibleChanged -= blanketForm_VisibleChanged;
		    }
		}

		private void CreateDealConfirmForm(IList<IL2Position> positions)
		{
			// The blanket form is created from the parent and shown before the confirmation form
			// exists, and the confirmation form is created against the blanket form.
			_blanketForm = new BlanketForm(ParentForm);
			_blanketForm.Show();
			_blanketForm.Move += blanketForm_Move;
			_blanketForm.Resize += blanketForm_Resize;
			_blanketForm.FormClosing += blanketForm_FormClosing;
			_blanketForm.VisibleChanged += blanketForm_VisibleChanged;

			_dealConfirmForm = PositionCapCheck.Create(_blanketForm, positions);
			// The user's answer comes back only through this event.
			_dealConfirmForm.OnDealAcceptedOrDeclined += OnDealAcceptedOrDeclined;
		}

        /// <summary>
        /// Request to create capcheck form.
        /// </summary>       
		void IHostControlView.SetUpCapCheck(IList<IL2Position> positions)
		{
			// Creation must come before positioning, because PositionDealConfirmForm reads the
			// sizes of both forms.
			CreateDealConfirmForm(positions);
			PositionDealConfirmForm();
		    _dealConfirmForm.Show();
		}

		#region blanket form event handling

		private void blanketForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing the blanket form counts as declining the deal.
			OnDealAcceptedOrDeclined(this, new EventArgs<bool>(false));
		}

		private void blanketForm_Resize(object sender, EventArgs e)
		{
			PositionDealConfirmForm();
		}

		private void blanketForm_Move(object sender, EventArgs e)
		{
			PositionDealConfirmForm();
		}

		private void blanketForm_VisibleChanged(object sender, EventArgs e)
		{
			// The confirmation form follows the blanket form's visibility and is repositioned each
			// time it reappears.
			if (_blanketForm.Visible)
			{
				_dealConfirmForm.Show();
				PositionDealConfirmForm();
			}
			else
			{
				_dealConfirmForm.Hide();
			}
		}
		#endregion blanket form event handling

		private void PositionDealConfirmForm()
		{
			// Centres the form horizontally and puts its bottom edge 10 pixels below the blanket
			// form's bottom. For a blanket at (100, 100), 400 × 300, and a form 200 × 100: X = 100
			// + (400 − 200) / 2 = 200 and Y = 100 + (300 − 100) + 10 = 310.
			_dealConfirmForm.Location = new Point(_blanketForm.Location.X + ((_blanketForm.Width - _dealConfirmForm.Width) / 2),
			                                      _blanketForm.Location.Y + (_blanketForm.Height - _dealConfirmForm.Height) + 10);
		}

		private void _btnProceed_Click(object sender, EventArgs e)
		{
		    var instrument = GetInstrument();
		    // Acts only for a compliant session or a test instrument; otherwise the click does
		    // nothing. Only close mode runs the distance check before placing the order.
		    if (_mainSession.IsMifid2Compliant || (instrument != null && InstrumentDefinitionClass.IsTest(instrument)))
		    {
                bool placeResult = false;
                if(!(this._screenMode == EScreenMode.CLOSE_POSITION))
                {
                    placeResult = TryPlaceOrder();
                }
                else //Close_position screen-mode
                {
                    if (!HasDistanceCheckFailed())
                    {
                        Logger.LogDebug(string.Format("{0}._btnProceed_Click, Distance Check SUCCESS", Name));
                        placeResult = TryPlaceOrder();
                    }
                    else
                    {
                        Logger.LogDebug(string.Format("{0}._btnProceed_Click - Invalid Distance", Name));
                    }
                }

                if (!placeResult)
                    Logger.LogError(string.Format("{0}._btnProceed_Click - Error while processing order", Name));
	        }
		}

		#region ProcessMultiStateDelegate methods

		/// <summary>
		/// Only Assigner
		/// When order is accepted
		/// </summary>
		private void TradeStatusAccepted(ETradeStatus status, L2OrderStatus order)
		{
            // In close mode Cancel is disabled and no status text is set; the FIX message goes to
            // the ClosePosition control. Other modes show Accepted, and delete mode also passes on
            // the FIX message.
            if (ScreenMode == EScreenMode.CLOSE_POSITION)
            {
                ShowCancelButton(false);
                ClosePosition ctrl = _detailsControl as ClosePosition;
                if (ctrl != null && order != null) //LC-6448
                {
                    ctrl.OrderAcceptMessage = order.FixMessage;
                }
            }
            else
            {
                if (ScreenMode == EScreenMode.DELETE_POSITION)
                {
                    DeletePosition ctrl = _detailsControl as DeletePosition;
                    if (ctrl != null && order != null)
                    {
                        ctrl.OrderAcceptMessage = order.FixMessage;
                    }
                }
                SetTradeStatus(status, "Accepted");
            }

		   TradeStatusChanged(status, order);
		}

        /// <summary>
        /// Only Assigner. 
        /// It will be triggered by SummaryOrderStatusChanged event
        /// </summary>               
        private void TradeStatusAcceptedWithRejects(ETradeStatus status, L2OrderStatus order)
		{
			// Close mode leaves the status label unchanged; the details control is still notified.
			if (ScreenMode != EScreenMode.CLOSE_POSITION)
			{
				SetTradeStatus(ETradeStatus.EStatus_AcceptedWithRejects, "Accepted with some rejects");
			}

		    TradeStatusChanged(status, order);
		}
		/// <summary>
		/// Only Assigner
		/// </summary>
		private void TradeStatusRejected(ETradeStatus status, L2OrderStatus order)
		{
            String message = string.Empty;
            // The reject reason is shown only for a full reject with no list or a one-item list.
            // Partial rejects and multi-position rejects show an empty message.
            if (status == ETradeStatus.EStatus_Rejected && (_openPositionList == null || _openPositionList.Count == 1))
            {
                message = order.RejectReason;
            }
			SetTradeStatus(status, message);

			TradeStatusChanged(status, order);
		}

		/// <summary>
		/// Only Assigner
		/// Close position.
		/// </summary>
		void IHostControlView.TradeStatusProcessing(ETradeStatus status, L2OrderStatus order)
		{
			// Close mode skips the Processing text, so in that mode progress is shown only by the
			// details control.
			if (ScreenMode != EScreenMode.CLOSE_POSITION)
			{
				SetTradeStatus(ETradeStatus.EStatus_Processing, "Processing...");
			}
			
			TradeStatusChanged(status, order);
		}

        private void TradeStatusChanged(ETradeStatus status, L2OrderStatus order)
		{
			CurrentStatus = status;
			// IMultiTradable takes priority and also receives the order and the handler's status
			// description. Plain ITradable controls receive only the status.
			IMultiTradable multiDetailsControl = _detailsControl as IMultiTradable;
			if (multiDetailsControl != null)
			{
				multiDetailsControl.TradeStatusChanged(status, order, _orderHandler.OrderStatusDescription);
			}
			else
			{
				ITradable tradableDetailsControl = _detailsControl as ITradable;
				if (tradableDetailsControl != null)
				{
					tradableDetailsControl.TradeStatusChanged(status);
				}
			}
		}

		private void SummaryOrderStatusChanged(ETradeStatus status, L2OrderStatus order)
		{
			// Set before dispatching. TradeStatusChanged sets it again for every status except
			// None.
			CurrentStatus = status;
			switch (status)
			{
				case ETradeStatus.EStatus_Processing:
					TradeStatusChanged(status, order);
					break;
				case ETradeStatus.EStatus_Rejected:
					TradeStatusRejected(status, order);
					break;
				case ETradeStatus.EStatus_PartialReject:
					TradeStatusRejected(status, order);
					break;
				case ETradeStatus.EStatus_Accepted:
					TradeStatusAccepted(status, order);
					break;
				case ETradeStatus.EStatus_AcceptedWithRejects:
					TradeStatusAcceptedWithRejects(status, order);
					break;
				// None clears the label but does not notify the details control.
				case ETradeStatus.EStatus_None:
					SetTradeStatus(ETradeStatus.EStatus_None, "");
					break;
			}
		}
		#endregion ProcessMultiStateDelegate methods

		#region IHostControlView Members
		/// <summary>
		/// Set deleteReason comment in <see cref="MultipleOrderHandler"/> object.
		/// </summary>
		void IHostControlView.SetDeleteReason(DeletePosition deletePositionCtrl)
		{
			// The delete reason becomes the order handler's Comment; a null control leaves the
			// comment unchanged.
			if (deletePositionCtrl != null)
				_orderHandler.Comment = deletePositionCtrl.Reason;
		}

        /// <summary>
		/// Set the <see cref="ClosePosition"/>'s Multiple property or
		/// <see cref="DeletePosition"/>'s Multiple property based on boolean value.
		/// It indicates to form whether the details are in multiple mode or not
        /// you need to know multiple in all controls that implement ITradable
		/// </summary>
        bool IHostControlView.IsDetailsControlMultiple
        {
		    set
		    {
                // Only ClosePosition and DeletePosition hold a Multiple flag; any other details
                // control ignores this value.
                if (_detailsControl is ClosePosition)
                {
                    (_detailsControl as ClosePosition).Multiple = value;
                }
                else if (_detailsControl is DeletePosition)
                {
                    (_detailsControl as DeletePosition).Multiple = value;
                }
            }
        }

        /// <summary>
        /// Set the 'TradeStatus' control in the dealing ticket.
        /// </summary>
        /// <param name="status">
        /// <see cref="ETradeStatus"/> object indicated the current status,
        /// it can be <see cref="ETradeStatus.EStatus_Processing"/>,
        /// <see cref="ETradeStatus.EStatus_Accepted"/>,
        /// <see cref="ETradeStatus.EStatus_Rejected"/>,
        /// <see cref="ETradeStatus.EStatus_PartialReject"/>,
        /// <see cref="ETradeStatus.EStatus_AcceptedWithRejects"/>.
        /// </param>
        /// <param name="message"><see cref="string"/> message explaining the status.</param>
		void IHostControlView.SetTradeStatus(ETradeStatus status, string message)
		{
			_tradeStatus.SetStatus(status, message);
		}

		/// <summary>
		/// Set instrument label text in Summary Panel
		/// </summary>
		string IHostControlView.SummaryPanelInstrument
		{
			set { summaryPanel.Instrument = value; }
		}

		/// <summary>
		/// Set period label text in Summary Panel
		/// </summary>
		string IHostControlView.SummaryPanelPeriod
		{
			set { summaryPanel.Period = value; }
		}

		/// <summary>
		/// Set open position size label text in Summary Panel
		/// </summary>
		string IHostControlView.SummaryPanelPositionSize
		{
			set { summaryPanel.PositionSize = value; }
		}

		/// <summary>
		/// Set opened at label text in Summary Panel
		/// </summary>
		string IHostControlView.SummaryPanelOpenedAt
		{
			set
			{
			    //Knockout Issue
                PositionDefinition pos= Position;
                // Uses Position, otherwise PositionsToClose[0]; PositionList is not consulted.
                if (pos == null)
                {
                    if (PositionsToClose != null && PositionsToClose.Count > 0)
                        pos= PositionsToClose[0];
                }
                // For knockout instruments the text is parsed as a decimal and reformatted with
                // the display knockout level. Text that does not parse is shown unchanged.
                if (pos != null && pos.Instrument != null && pos.Instrument.IsKnockout)
                {
                    decimal openedAtProp;
                    if (decimal.TryParse(value, out openedAtProp))
                        value =  OpenPositionDefinition.GetKOFormattedPrice(pos.Instrument, pos.DisplayKnockoutLevel, openedAtProp).ToString();
                }

                summaryPanel.OpenedAt = value; 
            }
		}

		/// <summary>
		/// Set lot label text in Summary Panel
		/// </summary>
		string IHostControlView.SummaryPanelPositionType
		{
			set
			{ 
                // Invoke runs the assignment on the UI thread and blocks the caller until it has
                // finished. This is the only summary setter that marshals.
                Invoke((MethodInvoker)delegate { summaryPanel.PositionType = value; });
			}
		}

		/// <summary>
		/// Get <see cref="L2.EditPosition.EditPositionForm"/> object
		/// </summary>
		EditPositionForm IHostControlView.EditPositionForm
		{
			// A hard cast: it throws InvalidCastException when the parent is not an
			// EditPositionForm.
			get { return (EditPositionForm) this.Parent; }
		}

		/// <summary>
		/// Get detail control <see cref="UserControl"/> object
		/// </summary>
		Control IHostControlView.DetailsControl
		{
			get { return _detailsControl; }
		}

		/// <summary>
		/// Set to value to false for disabling the ProceedBtn
		/// </summary>
		bool IHostControlView.EnabledProceedBtn
		{
			// Both the flag and the button are set, so OnInvalidated keeps the new value.
			set { _btnProceedEnabled = value; _btnProceed.Enabled = value; }
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private FlowLayoutPanel flowLayoutPanel;
		private Summary summaryPanel;
		private PanelWithBorder panelWithBorderDetails;
		private Panel panelButtons;
		private TradeStatus _tradeStatus;
		private GraphicsButton _btnProceed;
		private GraphicsButton _btnCancel;

		/// <summary>
		/// Designer layout: a top-down flow of the summary panel, the details panel that
		/// CreateDetailsControl fills, and a button row holding the trade status, Cancel and
		/// Proceed.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HostControl));
			this.flowLayoutPanel = new FlowLayoutPanel();
			this.summaryPanel = new Summary();
			this.panelWithBorderDetails = new PanelWithBorder();
			this.panelButtons = new Panel();
			this._tradeStatus = new TradeStatus();
			this._btnProceed = new GraphicsButton();
			this._btnCancel = new GraphicsButton();
			this.flowLayoutPanel.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// flowLayoutPanel
			// 
			this.flowLayoutPanel.AutoSize = true;
			this.flowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel.Controls.Add(this.summaryPanel);
			this.flowLayoutPanel.Controls.Add(this.panelWithBorderDetails);
			this.flowLayoutPanel.Controls.Add(this.panelButtons);
			this.flowLayoutPanel.FlowDirection = FlowDirection.TopDown;
			this.flowLayoutPanel.Location = new Point(0, 0);
			this.flowLayoutPanel.Margin = new Padding(0);
			this.flowLayoutPanel.Name = "flowLayoutPanel";
			this.flowLayoutPanel.Size = new Size(280, 179);
			this.flowLayoutPanel.TabIndex = 0;
			// 
			// summaryPanel
			// 
			this.summaryPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.summaryPanel.BackColor = Color.Black;
			this.summaryPanel.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.summaryPanel.ForeColor = Color.White;
			this.summaryPanel.Instrument = "_lblInstrument";
			this.summaryPanel.Location = new Point(0, 0);
			this.summaryPanel.Margin = new Padding(0, 0, 0, 2);
			this.summaryPanel.Name = "summaryPanel";
			this.summaryPanel.OpenedAt = "_lblOpenedAt";
			this.summaryPanel.Period = "_lblPeriod";
			this.summaryPanel.PositionSize = "_lblSize";
			this.summaryPanel.PositionType = "_lblLotsType";
			this.summaryPanel.Size = new Size(280, 30);
			this.summaryPanel.TabIndex = 2;
			// 
			// panelWithBorderDetails
			// 
			this.panelWithBorderDetails.AutoSize = true;
			this.panelWithBorderDetails.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panelWithBorderDetails.BackColor = Color.Black;
			this.panelWithBorderDetails.BorderColor = Color.Gray;
			this.panelWithBorderDetails.BordersToPaint = PanelWithBorder.EBorders.Bottom;
			this.panelWithBorderDetails.BorderThickness = 1u;
			this.panelWithBorderDetails.GradientBackground = true;
			this.panelWithBorderDetails.Location = new Point(0, 32);
			this.panelWithBorderDetails.Margin = new Padding(0);
			this.panelWithBorderDetails.MinimumSize = new Size(280, 75);
			this.panelWithBorderDetails.Name = "panelWithBorderDetails";
			this.panelWithBorderDetails.Size = new Size(280, 154);
			this.panelWithBorderDetails.TabIndex = 1;
			// 
			// panelButtons
			// 
			this.panelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panelButtons.Controls.Add(this._tradeStatus);
			this.panelButtons.Controls.Add(this._btnProceed);
			this.panelButtons.Controls.Add(this._btnCancel);
			this.panelButtons.Location = new Point(0, 188);
			this.panelButtons.Margin = new Padding(0, 1, 0, 2);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new Size(280, 25);
			this.panelButtons.TabIndex = 4;
			// 
			// _tradeStatus
			// 
			this._tradeStatus.BackColor = Color.Transparent;
			this._tradeStatus.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this._tradeStatus.Location = new Point(3, 4);
			this._tradeStatus.Name = "_tradeStatus";
			this._tradeStatus.Size = new Size(150, 18);
			this._tradeStatus.TabIndex = 12;
			this._tradeStatus.TimeoutPeriod = 5000;
			this._tradeStatus.TimerEnabled = false;
			// 
			// _btnProceed
			// 
			this._btnProceed.AllowKeyboard = true;
			this._btnProceed.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._btnProceed.Depressed = ((Image)(resources.GetObject("_btnProceed.Depressed")));
			this._btnProceed.DialogResult = DialogResult.OK;
			this._btnProceed.Disabled = null;
			this._btnProceed.DrawDropDownArrow = false;
			this._btnProceed.DrawFocusRectangle = false;
			this._btnProceed.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this._btnProceed.Highlit = ((Image)(resources.GetObject("_btnProceed.Highlit")));
			this._btnProceed.Icon = null;
			this._btnProceed.LabelColor = Color.White;
			this._btnProceed.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this._btnProceed.LabelText = "Proceed";
			this._btnProceed.Location = new Point(220, 4);
			this._btnProceed.Name = "_btnProceed";
			this._btnProceed.Normal = ((Image)(resources.GetObject("_btnProceed.Normal")));
			this._btnProceed.Size = new Size(57, 18);
			this._btnProceed.TabIndex = 8;
			this._btnProceed.Click += new EventHandler(this._btnProceed_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.AllowKeyboard = true;
			this._btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._btnCancel.Depressed = ((Image)(resources.GetObject("_btnCancel.Depressed")));
			this._btnCancel.DialogResult = DialogResult.None;
			this._btnCancel.Disabled = null;
			this._btnCancel.DrawDropDownArrow = false;
			this._btnCancel.DrawFocusRectangle = false;
			this._btnCancel.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this._btnCancel.Highlit = ((Image)(resources.GetObject("_btnCancel.Highlit")));
			this._btnCancel.Icon = null;
			this._btnCancel.LabelColor = Color.White;
			this._btnCancel.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this._btnCancel.LabelText = "Cancel";
			this._btnCancel.Location = new Point(159, 4);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Normal = ((Image)(resources.GetObject("_btnCancel.Normal")));
			this._btnCancel.Size = new Size(57, 18);
			this._btnCancel.TabIndex = 7;
			this._btnCancel.Click += new EventHandler(this._btnCancel_Click);
			// 
			// HostControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.BackColor = Color.Black;
			this.Controls.Add(this.flowLayoutPanel);
			this.ForeColor = Color.White;
			this.Margin = new Padding(0);
			this.Name = "HostControl";
			this.Size = new Size(280, 179);
			this.Load += new EventHandler(this.HostControl_Load);
			this.flowLayoutPanel.ResumeLayout(false);
			this.flowLayoutPanel.PerformLayout();
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
    }
}
