using System;

namespace CALRIRIX.Business.Algos.OrderService
{
  /// <summary>OrderStatus is the FIX OrdStatus (39) of the order; RejectionReason the server's or the service's text.</summary>
  public class OrderStatusChangedEventArgs : EventArgs
  {
    public OrderStatusChangedEventArgs(string orderStatus, string rejectionReason)
    {
      OrderStatus = orderStatus;
      RejectionReason = rejectionReason;
    }

    public string OrderStatus { get; }
    public string RejectionReason { get; }
  }
}
