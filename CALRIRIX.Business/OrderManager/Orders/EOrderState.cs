namespace CALRIRIX.Business.OrderManager.Orders
{
  /// <summary>Where a ticket's order stands, as the order report shows it.</summary>
  public enum EOrderState
  {
    Pending,
    OrderSent,
    OrderAcknowledged,
    Partial,
    Filled,
    Failed,
    ExchangeRejected,
    TradingPlatformRejected
  }
}
