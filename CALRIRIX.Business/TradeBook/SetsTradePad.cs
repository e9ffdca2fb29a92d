using System.Linq;
using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.Business.TradeBook
{
  /// <summary>Own orders by the book's order id (the server's OrderID): PublicOrderUpdate(id, working)
  /// when one of them changes.</summary>
  public class SetsTradePad : TradePadHandler
  {
    public SetsTradePad(Direction side) : base(side)
    {
    }

    public event System.Action<string, bool> PublicOrderUpdate;

    public bool IsPublicOrder(string orderId)
    {
      return PublicOrders.Any(o => o.OrderId == orderId);
    }

    protected override void OrderChanged(BaseOrder order)
    {
      PublicOrderUpdate?.Invoke(order.OrderId, order.IsWorking);
    }
  }
}
