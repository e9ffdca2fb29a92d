/*
 * Tracks one L2Order after it is sent: its state, order ID, account, rejection text and FIX
 * message. When code in this assembly changes the state, OrderStatusChanged fires with this
 * object, so the callback given to the constructor hears of each transition.
 */
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.Business;

namespace CALRIRIX.EditPosition
{
	public class L2OrderStatus 
	{
		private EOrderState _order_state = EOrderState.ORDER_NOT_SENT;
		private L2Order _l2Order = null;
		private string _rejectReason = string.Empty;
		private string _orderID = string.Empty;
		private string _account = string.Empty;
		private FixMessage _fixMessage = null;

		public event L2OrderStatusDelegate OrderStatusChanged;


		public L2OrderStatus(L2Order order, string orderID, L2OrderStatusDelegate callback)
		{
			this._l2Order = order;
			// The state starts as ORDER_SENT rather than the field's default, and no event fires
			// because the field is set directly.
			this._order_state = EOrderState.ORDER_SENT;
			this._orderID = orderID;

			this.OrderStatusChanged += callback;
		}

		public EOrderState OrderState
		{
			get { return this._order_state; }

			internal set
			{
				// Setting the same state again is ignored, so listeners see only real changes.
				if (this._order_state != value)
				{
					this._order_state = value;

					if (this.OrderStatusChanged != null)
						this.OrderStatusChanged(this);
				}
			}
		}  

		public FixMessage FixMessage
		{
			get { return this._fixMessage; }
			internal set { this._fixMessage = value; }
		}

		public string RejectReason
		{
			get { return this._rejectReason; }
			internal set { this._rejectReason = value; }
		}

		public string Account
		{
			get { return this._account; }
			internal set { this._account = value; }
		}


		public string OrderID
		{
			get	{ return this._orderID; }
		}

		public L2Order Order { 
			get {
				return this._l2Order; 
			}
		}


	}
}
