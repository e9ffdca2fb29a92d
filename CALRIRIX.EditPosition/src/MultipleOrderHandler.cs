using System;
using System.Collections.Generic;
using System.Linq;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.Pricing;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.Pricing.Common.Interfaces;

namespace CALRIRIX.EditPosition
{
	/// <summary>
	/// Class to handle tracking status of multi orders
	/// </summary>
	public class MultipleOrderHandler : IMultipleOrderHandler
	{
		/// <summary>
		/// MsgType "j" is the FIX business message reject and "8" is the execution report.
		/// </summary>
		private const string FIX_MESSAGE_TYPE_FAILED_BUSINESS_REQUEST = "j";
		private const string FIX_MESSAGE_TYPE_EXECUTION_REPORT = "8";
		/// <summary>
		/// These are OrdStatus values, checked against a different tag than MsgType, so the shared
		/// "8" does not clash. OrdStatus "2" is FIX Filled; it is treated here as accepted.
		/// </summary>
		private const string FIX_MESSAGE_TYPE_ORDER_STATUS_ACCEPTED = "2";
		private const string FIX_MESSAGE_TYPE_ORDER_STATUS_REJECTED = "8";

		//When throttled, orders are placed in batches of 100 with a 10 second pause between batches
		public const int MULTI_ORDER_BATCH_SIZE = 100;
		/// <summary>
		/// Pause in seconds between throttled batches. With 250 orders, it pauses after the 100th
		/// and 200th orders, 20 seconds in all.
		/// </summary>
		private const int MULTI_ORDER_PAUSE = 10;


		//Keep track of each order with some positional info that links back to a grid cell
		private Dictionary<PositionDefinition, L2Order> _orderDictionary = new Dictionary<PositionDefinition, L2Order>();

		//Holder for order statuses, any status with a value - we're interested in
		private Dictionary<string, L2OrderStatus> _activeOrderDictionary = new Dictionary<string, L2OrderStatus>();

		//Keep track of summary state of all orders
		private HostControl.ETradeStatus _summaryState = HostControl.ETradeStatus.EStatus_None;

		/// <summary>
		/// Raised under the lock on every status change, even when the summary is unchanged.
		/// </summary>
		public event L2SummaryOrderStatusDelegate SummaryOrderStatusChanged;

		/// <summary>
		/// Keep track of number of rejected orders
		/// </summary>
		private int _rejectedOrders = 0;

		/// <summary>
		/// Keep track of number of accepted orders
		/// </summary>
		private int _acceptedOrders = 0;

		/// <summary>
		/// Throttle order rate at macro level only
		/// </summary>
		private bool _isThrottled = false;

		/// <summary>
		/// Access to language specific strings
		/// </summary>
		private readonly CALRIRIX.GeneralFunctionLibrary.Translator.Translator translator = CALRIRIX.GeneralFunctionLibrary.Translator.Translator.Instance;

		/// <summary>
		/// Initialize
		/// </summary>
		public MultipleOrderHandler()
		{
		}

		#region IMultipleOrderHandler Members

		/// <summary>
		/// Number of orders being tracked
		/// </summary>
		public int NumberOfOrders {
			get {
				// This lock guards both dictionaries and the counters.
				lock (_orderDictionary) {
					return _orderDictionary.Count;
				}
			}
		}

		private List<string> _igusPositions;

		public List<string> IGUSPositions {
			get { return _igusPositions; }
			set { _igusPositions = value; }
		}

		/// <summary>
		/// Add an order to the tracking queue
		/// </summary>
		/// <param name="pos">Positional object</param>
		/// <param name="order">order associated with grid</param>
		/// <returns>success</returns>
		public bool AddOrder(PositionDefinition pos, L2Order order) {
			lock (_orderDictionary) {
				// A duplicate position or a null order returns false, and no handler is attached.
				if (!_orderDictionary.ContainsKey(pos) && order != null) {
					order.OnBusinessEvent += order_OnBusinessEvent;
					_orderDictionary.Add(pos, order);
					return true;
				}
				return false;
			}
		}

		public void HandlePriceUpdates(IPriceUpdateL1[] prices) {
			foreach (IPriceUpdateL1 price in prices) {
				foreach (var order in _orderDictionary.Values) {
					// Matches on the internal symbol or on the instrument symbol. Orders that are
					// neither amend nor close orders are left as they are.
					if (order.InternalSymbol != price.Symbol && (order.Instrument == null || order.Instrument.Symbol != price.Symbol))
						continue;
					var aorder = order as L2AmendOpenPosition;
					if (aorder != null) {
						aorder.AskPx = price.L1.BestAsk.ToString();
						aorder.BidPx = price.L1.BestBid.ToString();
						aorder.MarketStatus = price.L1.MarketStatus;
						var instr = aorder.Instrument as InstrumentDefinitionOTC;
						if (instr != null) {
							aorder.ControlledRiskSpread = instr.LRPremiumFactor.ToString();
						}
						aorder.PublishedSpread = price.L1.PublishedSpread.ToString();
					} else {
						var corder = order as L2ClosePosition;
						if (corder != null) {
							corder.AskPx = price.L1.BestAsk.ToString();
							corder.BidPx = price.L1.BestBid.ToString();
							var instr = corder.Instrument as InstrumentDefinitionOTC;
							if (instr != null) {
								corder.ControlledRiskSpread = instr.LRPremiumFactor.ToString();
							}
							corder.PublishedSpread = price.L1.PublishedSpread.ToString();
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets a comment to be passed to all orders.
		/// </summary>
		public string Comment {
			set {
				// Only delete orders take the comment, and only those already added.
				foreach (var order in _orderDictionary.Values) {
					if (order is L2DeletePosition) (order as L2DeletePosition).Reason = value;
				}
			}
		}

		/// <summary>
		/// Places all orders on a background thread with throttling switched on
		/// </summary>
		public void PlaceThrottledOrders() {
			Logger.LogInfo(string.Format("Placing {0} orders, throttling is on", NumberOfOrders));
			try {
				// Set before the thread starts so that PlaceOrders sees it. PlaceOrders clears it
				// when the loop ends.
				_isThrottled = true;
				Thread t = new Thread(PlaceOrdersNoOrderId) {
					Name = "PositionsAmendThrottlingThread"
				};
				// Errors raised inside the thread are not caught by this block.
				t.Start();
			} catch (Exception ex) {
				Logger.LogError("Unable to place orders", ex);
			}
		}

		private void PlaceOrdersNoOrderId() {
			try {
				PlaceOrders();
			} catch (Exception ex) {
				Logger.LogError("Unable to place orders", ex);
			} finally {
				_isThrottled = false;
			}
		}

		/// <summary>
		/// Places all tracked orders, pausing between batches when throttled
		/// </summary>
		public void PlaceOrders(string orderId = null) {

			// Runs at the start of every placement, including on the throttling thread.
			EditPositionForm.SetLocaleToGB();

			int count = 0;
			lock (_orderDictionary) {
				foreach (L2Order order in _orderDictionary.Values) {
					var aorder = order as L2AmendOpenPosition;
					if (aorder != null) aorder.IGUSPositionIds = IGUSPositions;
					// The single-order path uses the supplied id and returns at once. The throttle
					// count and flag reset are skipped.
					if (_orderDictionary.Values.Count == 1 && !string.IsNullOrEmpty(orderId)) {
						order.PlaceOrderWithOptionalOrderId(orderId);
						if (!_activeOrderDictionary.ContainsKey(orderId))
							_activeOrderDictionary.Add(orderId, new L2OrderStatus(order, orderId, OrderStatusChanged));
						return;
					} else {
						// An empty returned id leaves the order untracked, so it never counts
						// toward the summary. A repeated id makes Add throw.
						string placedOrderId = order.PlaceOrderWithOptionalOrderId();
						if (!string.IsNullOrEmpty(placedOrderId)) {
							_activeOrderDictionary.Add(placedOrderId, new L2OrderStatus(order, placedOrderId, OrderStatusChanged));
						}
					}

					if (_isThrottled) {
						// Counts only when throttled, so direct calls never pause. The lock is
						// held while sleeping, so status events wait for the pause.
						count++;
						if (count % MULTI_ORDER_BATCH_SIZE == 0) {
							Logger.LogInfo(string.Format("Placed {0} orders, pausing for {1} seconds", count, MULTI_ORDER_PAUSE));
							Thread.Sleep(TimeSpan.FromSeconds(MULTI_ORDER_PAUSE));
						}
					}
				}
				// Reset so that later direct calls are not paused.
				_isThrottled = false;
			}
		}

		/// <summary>
		/// Clears all order history
		/// </summary>
		protected void ClearOrderHistory() {
			lock (_orderDictionary) {
				foreach (L2Order order in _orderDictionary.Values) {
					// Orders stay tracked but no longer feed status. ClearAllOrders removes them;
					// the nested lock works because Monitor locks re-enter.
					order.OnBusinessEvent -= order_OnBusinessEvent;
				}
				_activeOrderDictionary.Clear();
			}
		}

		/// <summary>
		/// Clears orders and order history
		/// </summary>
		public void ClearAllOrders() {
			lock (_orderDictionary) {
				ClearOrderHistory();
				_orderDictionary.Clear();
			}
		}


		/// <summary>
		/// Status of all to date placed orders
		/// </summary>
		public List<L2OrderStatus> OrderStatusList {
			get {
				List<L2OrderStatus> arrOrd = null;
				lock (_orderDictionary) {
					foreach (L2OrderStatus ordStat in _activeOrderDictionary.Values) {
						// Returns null rather than an empty list when nothing has been placed.
						if (arrOrd == null) arrOrd = new List<L2OrderStatus>();
						arrOrd.Add(ordStat);
					}
				}
				return arrOrd;
			}
		}

		public HostControl.ETradeStatus SummaryStatus {
			get {
				return _summaryState;
			}
		}

		public int RejectedOrderCount {
			get {
				return _rejectedOrders;
			}
		}

		public string OrderStatusDescription {
			get {
				string format = translator.GetWord("ClosePosition_Sent") + ":{0}, " + translator.GetWord("ClosePosition_Successful") + ":{1}, " + translator.GetWord("ClosePosition_Outstanding") + ":{2}, " + translator.GetWord("ClosePosition_Rejected") + ":{3}";
				// Outstanding counts tracked orders minus accepted and rejected ones. For example,
				// 10 orders with 6 accepted and 1 rejected gives 3. The counts come from the last
				// OrderStatusChanged.
				return string.Format(format, _orderDictionary.Count, _acceptedOrders, _orderDictionary.Count - (_acceptedOrders + _rejectedOrders), _rejectedOrders);
			}
		}

		/// <summary>
		/// Fires when a unit trades status has changed - recompile resultant statuses
		/// and bubble the summary status for outwards client display
		/// </summary>
		/// <param name="currentOrder">order current status objects</param>
		public void OrderStatusChanged(L2OrderStatus currentOrder) {
			lock (_orderDictionary) {
				// Recounts every status on each call. States outside the switch count toward none
				// of the totals.
				int outstanding = 0;
				int rejected = 0;
				int total = 0;
				HostControl.ETradeStatus state = HostControl.ETradeStatus.EStatus_None;

				foreach (L2OrderStatus ordStatus in _activeOrderDictionary.Values) {

					switch (ordStatus.OrderState) {
						case EOrderState.ORDER_CONFIRMED:
						case EOrderState.ORDER_FILL:
						case EOrderState.ORDER_PARTIAL_FILL:
							total++;
							break;
						case EOrderState.ORDER_REJECTED:
							rejected++;
							break;
						case EOrderState.ORDER_SENT:
						case EOrderState.ORDER_NOT_SENT:
							outstanding++;
							break;
					}
				}

				// Accepted includes confirmed, filled and partially filled orders.
				_acceptedOrders = total;

				//Sent and placed
				if (total == _activeOrderDictionary.Count)
					state = HostControl.ETradeStatus.EStatus_Accepted;
				//Rejected - anything that is not passed
				else if (rejected > 0) {
					//All rejected
					if (_activeOrderDictionary.Count == rejected) 
						state = HostControl.ETradeStatus.EStatus_Rejected;
					else { 
						//Nothing outstanding
						if (outstanding == 0)
							state = HostControl.ETradeStatus.EStatus_AcceptedWithRejects;
					//Somewhere there were rejects
						else
							state = HostControl.ETradeStatus.EStatus_PartialReject;
					}
				}
				//Outstanding
				else if (outstanding > 0)
					state = HostControl.ETradeStatus.EStatus_Processing;

				if (_summaryState != state || _rejectedOrders != rejected) {
					_summaryState = state;
					_rejectedOrders = rejected;
				}

				if (SummaryOrderStatusChanged != null) {
					SummaryOrderStatusChanged(_summaryState, currentOrder);
				}
			}
		}

		/// <summary>
		/// Respond to aggregated order status events
		/// </summary>
		/// <param name="msg"></param>
		public void order_OnBusinessEvent(FixMessage msg) {
			try {
				string orderId;

				L2OrderStatus orderStatus;
				lock (_orderDictionary) {
					// Messages without a ClOrdID, or for orders that were not placed here, are
					// ignored. The lock covers only the lookup.
					if (!msg.TryGet(FixTag.ClOrdID, out orderId) || !_activeOrderDictionary.TryGetValue(orderId, out orderStatus)) {
						return;
					}
				}

				// A business reject takes its reason from Text and drops the stored message.
				if (msg.Get(FixTag.MsgType) == FIX_MESSAGE_TYPE_FAILED_BUSINESS_REQUEST) {
					orderStatus.RejectReason = msg.Get(FixTag.Text);
					orderStatus.FixMessage = null;
					orderStatus.OrderState = EOrderState.ORDER_REJECTED;
					return;
				}

				if (msg.Get(FixTag.MsgType) == FIX_MESSAGE_TYPE_EXECUTION_REPORT) {
					string account = string.Empty;
					string status = msg.Get(FixTag.OrdStatus);
					// Only rejected and accepted statuses change state. Any other status leaves
					// the order as it is.
					switch (status) {
						case FIX_MESSAGE_TYPE_ORDER_STATUS_REJECTED:
							// The account prefers CustAcctID, then Account, and is otherwise
							// empty.
							if (msg.TryGet(FixTag.CustAcctID, out account)) {
								orderStatus.Account = account;
							} else if (msg.TryGet(FixTag.Account, out account)) {
								orderStatus.Account = account;
							} else {
								orderStatus.Account = string.Empty;
							}
							orderStatus.RejectReason = msg.Get(FixTag.OrdRejReason);
							orderStatus.FixMessage = null;
							orderStatus.OrderState = EOrderState.ORDER_REJECTED;
							break;
						case FIX_MESSAGE_TYPE_ORDER_STATUS_ACCEPTED:
							if (msg.TryGet(FixTag.CustAcctID, out account)) {
								orderStatus.Account = account;
							} else if (msg.TryGet(FixTag.Account, out account)) {
								orderStatus.Account = account;
							} else {
								orderStatus.Account = string.Empty;
							}
							// An accepted order keeps its message and clears any earlier reject
							// reason.
							orderStatus.FixMessage = msg;
							orderStatus.RejectReason = "";
							orderStatus.OrderState = EOrderState.ORDER_CONFIRMED;
							break;
					}
				}
			} catch (Exception) {
			}
		}
		#endregion
	}
}
