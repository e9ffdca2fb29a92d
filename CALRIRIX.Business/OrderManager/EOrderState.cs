namespace CALRIRIX.Business.OrderManager.Orders
{
  /// <summary>
  /// The state of an order ticket. The names of the order list (OrderQueued, OrderSent,
  /// OrderAcknowledged, OrderPendingCancel) and of the status colours (Pending, Accepted) name
  /// the same states.
  /// </summary>
  public enum EOrderState
  {
    OrderQueued,
    OrderSent,
    Pending = OrderSent,
    OrderAcknowledged,
    Accepted = OrderAcknowledged,
    OrderPendingCancel,
    Partial,
    Replaced,
    Filled,
    Cancelled,
    Failed,
    ExchangeRejected,
    TradingPlatformRejected
  }
}
