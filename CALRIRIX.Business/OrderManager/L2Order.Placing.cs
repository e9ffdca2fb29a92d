using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.Business
{
  public abstract partial class L2Order
  {
    /// <summary>The prices of the instrument when the ticket was made.</summary>
    public PriceUpdateL1 MarketPrices { get; set; }

    /// <summary>The state of the ticket's order: queued until placed, then as the server reports it.</summary>
    public EOrderState GetStatusFromOrder()
    {
      if (BaseOrder == null)
        return EOrderState.OrderQueued;
      if (BaseOrder.currentOrderStatus == "6")
        return EOrderState.OrderPendingCancel;
      switch (BaseOrder.StatusCode)
      {
        case "A": return EOrderState.OrderSent;
        case "0": return EOrderState.OrderAcknowledged;
        case "1": return EOrderState.Partial;
        case "2": return EOrderState.Filled;
        case "5": return EOrderState.Replaced;
        case "8": return EOrderState.Failed;
        default: return EOrderState.Cancelled;
      }
    }

    /// <summary>Asks the server to cancel the placed order.</summary>
    public void DeleteOrder()
    {
      if (BaseOrder != null)
        TradeBook.TradeBook.Instance.Repository.CancelOrder(BaseOrder.ClientOrderId);
    }
  }

  public partial class L2Order_Fix
  {
    /// <summary>Raised after each update of the placed order (on the connection's thread).</summary>
    public event SingleParamDelegate<L2Order> BaseOrderUpdateEvent;

    /// <summary>Smart order routing across the instrument's venues.</summary>
    public bool SOR { get; set; }

    /// <summary>Places the order; BaseOrder (with its DealID) is set when this returns. The trade book
    /// numbers the order itself: an order id given here is not used. Returns its client order id (null when not placed).</summary>
    public override string PlaceOrderWithOptionalOrderId(string orderId = null)
    {
      string orderRef, msg;
      if (!TryPlaceOrder(out orderRef, out msg))
        return null;
      BaseOrder.OrderUpdateEvent += (order, previous) => BaseOrderUpdateEvent?.Invoke(this);
      return orderRef;
    }
  }
}
