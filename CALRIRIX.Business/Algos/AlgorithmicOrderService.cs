using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using CALRIRIX.Business.Algos.AlgoOrders.NeutralAlgos;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business.Algos.OrderService
{
  /// <summary>
  /// Sends algorithmic orders to the order server (custom message UAO: the order with its TargetStrategy,
  /// urgency and breach percent); the server works them and reports them as orders (8), which the trade
  /// book shows. OrderStatusChanged is raised for a rejection: by the server (OrdStatus 8) or by the
  /// service itself, when the order cannot be sent (OrdStatus empty).
  /// </summary>
  public class AlgorithmicOrderService : IDisposable
  {
    private static int s_nextId;
    private readonly HashSet<string> m_sent = new HashSet<string>();
    private readonly SynchronizationContext m_context = SynchronizationContext.Current;

    public AlgorithmicOrderService()
    {
      ServerConnection.MessageReceived += OnMessage;
    }

    public event EventHandler<OrderStatusChangedEventArgs> OrderStatusChanged;

    public void SendOrder(NeutralUrgencyOrder order)
    {
      string reason = order.Strategy == null ? "No algorithmic strategy on this exchange"
        : order.SelectedIdentifier == null ? "No account chosen"
        : order.Instrument == null ? "No instrument" : null;
      if (reason != null)
      {
        OrderStatusChanged?.Invoke(this, new OrderStatusChangedEventArgs(string.Empty, reason));
        return;
      }
      string clOrdId = "AL" + DateTime.UtcNow.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "-" + Interlocked.Increment(ref s_nextId);
      lock (m_sent)
        m_sent.Add(clOrdId);
      var msg = new FixMessage("UAO");
      msg.Set(FixTag.ClOrdID, clOrdId);
      msg.Set(FixTag.Account, order.SelectedIdentifier.Account);
      msg.Set(FixTag.Symbol, order.Instrument.Symbol);
      msg.Set(FixTag.Side, order.Direction == TradeDirection.Buy ? "1" : order.Direction == TradeDirection.Sell ? "2" : "");
      msg.Set(FixTag.OrderQty, order.Size.ToString(CultureInfo.InvariantCulture));
      msg.Set(FixTag.TargetStrategy, order.Strategy.Name);
      msg.Set(FixTag.AlgoUrgency, order.Urgency.ToString());
      msg.Set(FixTag.AlgoBreachPercent, order.BreachPercent);
      msg.Set(FixTag.TransactTime, DateTime.UtcNow.ToString("yyyyMMdd-HH:mm:ss.fff", CultureInfo.InvariantCulture));
      ServerConnection.For(TradeBook.TradeBookRepository.ServerName).Send(msg);
    }

    private void OnMessage(ServerConnection connection, FixMessage msg)
    {
      if (msg.Get(FixTag.MsgType) != "8" || msg.Get(FixTag.OrdStatus) != "8")
        return;
      lock (m_sent)
        if (!m_sent.Remove(msg.Get(FixTag.ClOrdID)))
          return;
      var args = new OrderStatusChangedEventArgs("8", msg.Get(FixTag.Text));
      // raised on the thread that made the service (a screen's), when it has a context
      if (m_context != null)
        m_context.Post(state => OrderStatusChanged?.Invoke(this, args), null);
      else
        OrderStatusChanged?.Invoke(this, args);
    }

    public void Dispose()
    {
      ServerConnection.MessageReceived -= OnMessage;
    }
  }
}
