using System.Collections.Generic;
using System.Linq;
using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.Business.TradeBook
{
  /// <summary>Own orders by price: PublicOrderUpdate(price, own size left at it) when one of them changes,
  /// for the price it was at before too.</summary>
  public class DMATradePad : TradePadHandler
  {
    private readonly Dictionary<string, decimal> m_prices = new Dictionary<string, decimal>();

    public DMATradePad(Direction side) : base(side)
    {
    }

    public event System.Action<decimal, decimal> PublicOrderUpdate;

    public decimal PublicSize(decimal price)
    {
      return PublicOrders.Where(o => o.Price == price).Sum(o => o.SizeLeft);
    }

    protected override void OrderChanged(BaseOrder order)
    {
      decimal before;
      lock (m_prices)
      {
        if (!m_prices.TryGetValue(order.ClientOrderId, out before))
          before = order.Price;
        m_prices[order.ClientOrderId] = order.Price;
      }
      PublicOrderUpdate?.Invoke(order.Price, PublicSize(order.Price));
      if (before != order.Price)
        PublicOrderUpdate?.Invoke(before, PublicSize(before));
    }
  }
}
