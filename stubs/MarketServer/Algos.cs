// Stand-in for the broker's servers: algorithmic orders. A neutral-urgency order is checked, then worked
// against the moving prices of Prices.cs: on every tick a slice of its size (a tenth at Low urgency, a
// quarter at Medium, half at High) fills at the touch, until all of it is done.
//   UAO AlgoNewOrder (11, 1, 55, 54, 38, 847 TargetStrategy, 5044 urgency, 5045 breach %) -> 8 new (150=0,
//      40=1, 847), or rejected (150=8, 39=8, 58: unknown strategy, symbol or account, no direction,
//      size not positive, no urgency, market closed)
//   fills: 8 with 150=1 partial fill / 2 fill, 32, 31, 14, 151, 6; every fill goes to Positions.Fill
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class Algos : IServerPart
  {
    private class AlgoOrder
    {
      public string User, OrderId, ClOrdId, Account, Symbol, Side, Strategy, Urgency, Status = "0";
      public double Qty, Cum, AvgPx, Slice;
      public InstrumentData Instrument;
      public AccountData AccountData;
    }

    private static readonly Dictionary<string, double> s_slices = new Dictionary<string, double> { { "Low", 0.1 }, { "Medium", 0.25 }, { "High", 0.5 } };
    private readonly List<AlgoOrder> m_orders = new List<AlgoOrder>();
    private Server m_server;
    private Timer m_timer;
    private int m_nextId;

    public void Start(Server server)
    {
      m_server = server;
      server.RegisterHandler("UAO", OnNewOrder);
      m_timer = new Timer(Tick, null, server.TickMilliseconds, server.TickMilliseconds);
    }

    private void OnNewOrder(ClientSession session, FixMessage msg)
    {
      double qty = msg.GetDouble(FixTag.OrderQty);
      var o = new AlgoOrder
      {
        User = session.UserName,
        OrderId = "A" + Interlocked.Increment(ref m_nextId),
        ClOrdId = msg.Get(FixTag.ClOrdID),
        Account = msg.Get(FixTag.Account),
        Symbol = msg.Get(FixTag.Symbol),
        Side = msg.Get(FixTag.Side),
        Strategy = msg.Get(FixTag.TargetStrategy),
        Urgency = msg.Get(FixTag.AlgoUrgency),
        Qty = double.IsNaN(qty) ? 0 : qty,
        Instrument = m_server.Data.Find(msg.Get(FixTag.Symbol))
      };
      o.AccountData = m_server.Data.Accounts.FirstOrDefault(a => string.Equals(a.Id, o.Account, StringComparison.OrdinalIgnoreCase));
      string reject = o.Strategy != "NeutralUrgency" ? "Unknown strategy " + o.Strategy
        : o.Instrument == null ? "Unknown symbol " + o.Symbol
        : o.AccountData == null ? "Unknown account " + o.Account
        : o.Side != "1" && o.Side != "2" ? "No direction"
        : o.Qty <= 0 ? "Order size must be positive"
        : !s_slices.TryGetValue(o.Urgency, out o.Slice) ? "No urgency"
        : o.Instrument.Status != "Open" ? "Market closed" : null;
      lock (m_orders)
      {
        if (reject != null)
        {
          o.Status = "8";
          var report = Report(o, "8");
          report.Set(FixTag.Text, reject);
          Send(o, report);
          return;
        }
        m_orders.Add(o);
        Send(o, Report(o, "0"));
      }
    }

    private void Tick(object state)
    {
      lock (m_orders)
        foreach (var o in m_orders.Where(o => o.Status == "0" || o.Status == "1").ToList())
        {
          double[] bidAsk = Prices.CurrentBidAsk?.Invoke(o.Symbol);
          if (bidAsk == null)
            continue;
          double touch = o.Side == "1" ? bidAsk[1] : bidAsk[0];
          double size = Math.Min(o.Qty - o.Cum, Math.Max(1, Math.Ceiling(o.Qty * o.Slice)));
          o.AvgPx = (o.AvgPx * o.Cum + touch * size) / (o.Cum + size);
          o.Cum += size;
          o.Status = o.Cum >= o.Qty ? "2" : "1";
          var report = Report(o, o.Status);
          report.Set(FixTag.LastShares, size);
          report.Set(FixTag.LastPx, touch);
          Send(o, report);
          Positions.Fill(o.AccountData, o.Instrument, o.Side == "1", size, touch, DateTime.Now);
        }
    }

    private FixMessage Report(AlgoOrder o, string execType)
    {
      var msg = new FixMessage("8");
      msg.Set(FixTag.OrderID, o.OrderId);
      msg.Set(FixTag.ClOrdID, o.ClOrdId);
      msg.Set(FixTag.ExecID, "AE" + Interlocked.Increment(ref m_nextId));
      msg.Set(FixTag.ExecTransType, "0");
      msg.Set(FixTag.ExecType, execType);
      msg.Set(FixTag.OrdStatus, o.Status);
      msg.Set(FixTag.Account, o.Account);
      msg.Set(FixTag.Symbol, o.Symbol);
      msg.Set(FixTag.Side, o.Side);
      msg.Set(FixTag.OrderQty, o.Qty);
      msg.Set(FixTag.OrdType, "1");
      msg.Set(FixTag.TimeInForce, "0");
      msg.Set(FixTag.TargetStrategy, o.Strategy);
      msg.Set(FixTag.CumQty, o.Cum);
      msg.Set(FixTag.LeavesQty, o.Status == "0" || o.Status == "1" ? o.Qty - o.Cum : 0);
      msg.Set(FixTag.AvgPx, o.AvgPx);
      msg.Set(FixTag.TransactTime, DateTime.UtcNow.ToString("yyyyMMdd-HH:mm:ss.fff", CultureInfo.InvariantCulture));
      msg.Set(FixTag.TradeDate, DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
      if (o.Instrument != null)
      {
        msg.Set(FixTag.Currency, o.Instrument.Currency);
        msg.Set(FixTag.SecurityExchange, o.Instrument.Exchange);
        msg.Set(FixTag.SecurityDesc, o.Instrument.Name);
        msg.Set(FixTag.InstrumentType, o.Instrument.Type);
        msg.Set(FixTag.TickSize, o.Instrument.TickSize);
      }
      if (o.AccountData != null)
        msg.Set(FixTag.AccountType, o.AccountData.Type);
      return msg;
    }

    private void Send(AlgoOrder o, FixMessage report)
    {
      foreach (var session in m_server.Sessions.Where(s => s.UserName == o.User))
        session.Send(FixMessage.Parse(report.Encode()));
    }
  }
}
