using System;
using System.Linq;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.Business.TradeBook
{
  /// <summary>The user's own working orders resting on one side of a symbol's book, from the trade book; the
  /// subclasses tell the book's rows which of them rest where. A side of the book is named by the side that
  /// trades against it (as its entries are): Sell for the bids, where the user's buy orders rest.</summary>
  public abstract class TradePadHandler : IDisposable
  {
    private readonly Direction m_side;

    protected TradePadHandler(Direction side)
    {
      m_side = side;
      TradeBook.Instance.Repository.OrderUpdateEvent += OnOrderUpdate;
    }

    public string Symbol { get; set; }

    /// <summary>The working orders of the symbol on this side.</summary>
    protected BaseOrder[] PublicOrders
    {
      get { return TradeBook.Instance.Repository.Orders.Where(IsMine).Where(o => o.IsWorking).ToArray(); }
    }

    private bool IsMine(BaseOrder order)
    {
      return string.Equals(order.Symbol, Symbol, StringComparison.OrdinalIgnoreCase)
        && (order.Direction == TradeDirection.Buy ? Direction.Sell : Direction.Buy) == m_side;
    }

    private void OnOrderUpdate(OrderUpdate update)
    {
      if (IsMine(update.Order))
        OrderChanged(update.Order);
    }

    protected abstract void OrderChanged(BaseOrder order);

    public void Dispose()
    {
      TradeBook.Instance.Repository.OrderUpdateEvent -= OnOrderUpdate;
    }
  }
}
