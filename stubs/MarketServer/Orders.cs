// Stand-in for the broker's servers: orders. Orders are checked, then worked against the moving prices
// of Prices.cs: a market order fills at once at the touch, a limit order when the touch reaches its
// price (an order of more than one lot in two parts), a stop order once the touch crosses its stop.
// Every execution report is kept with its order, so that the orders of a day can be listed again.
//   D  NewOrderSingle (11, 1, 55, 54, 38, 40, 44, 99, 59, 126) -> 8 new (150=0), or rejected (150=8,
//      103 and 58: unknown symbol, unknown account, size not positive, no limit price, market closed)
//   F  OrderCancelRequest (41 or 37, 11) -> 8 cancelled (150=4), or 9 OrderCancelReject (434=1)
//   G  OrderCancelReplaceRequest (41 or 37, 11, 38, 44, 99) -> 8 replaced (150=5), or 9 (434=2)
//   H  OrderStatusRequest: with 11 (or 37) the reports of that order; without, those of all the user's
//      orders of the day 75 (yyyyMMdd, today when absent), each sent again with 20=3 (status)
//   fills: 8 with 150=1 partial fill / 2 fill, 32 LastShares, 31 LastPx, 14 CumQty, 151 LeavesQty, 6 AvgPx
//   every fill goes to Positions.Fill
//   expiry: a GTD order (59=6) past its 126 ExpireTime gets 8 with 150=C, 39=C
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class Orders : IServerPart
  {
    private class Order
    {
      public string User, OrderId, ClOrdId, OrigClOrdId, Account, Symbol, Side, OrdType, Tif, Status = "0";
      public double Qty, Price, StopPx, Cum, AvgPx;
      public DateTime Date;
      public DateTime? ExpireTime;
      public bool Triggered;
      public InstrumentData Instrument;
      public AccountData AccountData;
      public readonly List<string> ClOrdIds = new List<string>();
      public readonly List<string> Reports = new List<string>();
      public bool Working => Status == "0" || Status == "1";
      public bool Buy => Side == "1";
    }

    private readonly List<Order> m_orders = new List<Order>();

    /// <summary>The working priced orders of a symbol as {0 buy / 1 sell, price, size left}, for other parts (depth).</summary>
    public static Func<string, List<double[]>> WorkingLimits;
    private readonly Random m_random = new Random();
    private Server m_server;
    private Timer m_timer;
    private int m_nextId;

    public void Start(Server server)
    {
      m_server = server;
      server.RegisterHandler("D", OnNewOrder);
      server.RegisterHandler("F", OnCancel);
      server.RegisterHandler("G", OnReplace);
      server.RegisterHandler("H", OnStatusRequest);
      AddEarlierDays();
      WorkingLimits = symbol =>
      {
        lock (m_orders)
          return m_orders.Where(o => o.Working && o.Price != 0 && string.Equals(o.Symbol, symbol, StringComparison.OrdinalIgnoreCase))
            .Select(o => new[] { o.Buy ? 0 : 1, o.Price, o.Qty - o.Cum }).ToList();
      };
      m_timer = new Timer(Tick, null, server.TickMilliseconds, server.TickMilliseconds);
    }

    private void OnNewOrder(ClientSession session, FixMessage msg)
    {
      var o = new Order
      {
        User = session.UserName,
        OrderId = "O" + Interlocked.Increment(ref m_nextId),
        ClOrdId = msg.Get(FixTag.ClOrdID),
        Account = msg.Get(FixTag.Account),
        Symbol = msg.Get(FixTag.Symbol),
        Side = msg.Get(FixTag.Side),
        OrdType = msg.Get(FixTag.OrdType),
        Tif = msg.Exists(FixTag.TimeInForce) ? msg.Get(FixTag.TimeInForce) : "0",
        Qty = Number(msg, FixTag.OrderQty),
        Price = Number(msg, FixTag.Price),
        StopPx = Number(msg, FixTag.StopPx),
        Date = DateTime.Today,
        ExpireTime = Time(msg.Get(FixTag.ExpireTime))
      };
      o.ClOrdIds.Add(o.ClOrdId);
      Audit.Record(o.OrderId, o.ClOrdIds, msg);
      o.Instrument = m_server.Data.Find(o.Symbol);
      o.AccountData = m_server.Data.Accounts.FirstOrDefault(a => string.Equals(a.Id, o.Account, StringComparison.OrdinalIgnoreCase));
      string reject = o.Instrument == null ? "1Unknown symbol " + o.Symbol
        : o.AccountData == null ? "0Unknown account " + o.Account
        : o.Qty <= 0 ? "0Order size must be positive"
        : (o.OrdType == "2" || o.OrdType == "4") && o.Price <= 0 ? "0A limit order needs a price"
        : o.Instrument.Status != "Open" ? "2Market closed" : null;
      lock (m_orders)
      {
        m_orders.Add(o);
        if (reject != null)
        {
          o.Status = "8";
          var report = Report(o, "8", DateTime.UtcNow);
          report.Set(FixTag.OrdRejReason, reject.Substring(0, 1));
          report.Set(FixTag.Text, reject.Substring(1));
          Send(o, report);
          return;
        }
        Send(o, Report(o, "0", DateTime.UtcNow));
        Work(o);
      }
    }

    private void OnCancel(ClientSession session, FixMessage msg)
    {
      lock (m_orders)
      {
        Order o = Find(session, msg);
        if (o == null || !o.Working)
        {
          CancelReject(session, msg, o, "1", o == null ? "Unknown order" : "Order is not working");
          return;
        }
        NewRequest(o, msg);
        o.Status = "4";
        Send(o, Report(o, "4", DateTime.UtcNow));
      }
    }

    private void OnReplace(ClientSession session, FixMessage msg)
    {
      lock (m_orders)
      {
        Order o = Find(session, msg);
        double qty = Number(msg, FixTag.OrderQty);
        if (o == null || !o.Working || qty <= o.Cum)
        {
          CancelReject(session, msg, o, "2", o == null ? "Unknown order" : !o.Working ? "Order is not working" : "Size must be more than the filled size");
          return;
        }
        NewRequest(o, msg);
        o.Qty = qty;
        if (msg.Exists(FixTag.Price))
          o.Price = Number(msg, FixTag.Price);
        if (msg.Exists(FixTag.StopPx))
          o.StopPx = Number(msg, FixTag.StopPx);
        Send(o, Report(o, "5", DateTime.UtcNow));
        Work(o);
      }
    }

    private void OnStatusRequest(ClientSession session, FixMessage msg)
    {
      string id = msg.Get(FixTag.ClOrdID);
      DateTime day = Time(msg.Get(FixTag.TradeDate)) ?? DateTime.Today;
      List<string> reports;
      lock (m_orders)
        reports = m_orders.Where(o => (o.User == null || o.User == session.UserName)
            && (id != "" ? o.ClOrdIds.Contains(id) || o.OrderId == id : o.Date == day.Date))
          .SelectMany(o => o.Reports).ToList();
      foreach (string text in reports)
      {
        var report = FixMessage.Parse(text);
        report.Set(FixTag.ExecTransType, "3");
        session.Send(report);
      }
    }

    private Order Find(ClientSession session, FixMessage msg)
    {
      string orderId = msg.Get(FixTag.OrderID), orig = msg.Get(FixTag.OrigClOrdID);
      return m_orders.FirstOrDefault(o => o.User == session.UserName && (o.OrderId == orderId || o.ClOrdIds.Contains(orig)));
    }

    /// <summary>A cancel or replace request becomes the order's latest request.</summary>
    private static void NewRequest(Order o, FixMessage msg)
    {
      Audit.Record(o.OrderId, o.ClOrdIds, msg);
      o.OrigClOrdId = o.ClOrdId;
      o.ClOrdId = msg.Get(FixTag.ClOrdID);
      o.ClOrdIds.Add(o.ClOrdId);
    }

    private static void CancelReject(ClientSession session, FixMessage request, Order o, string responseTo, string text)
    {
      var reply = new FixMessage("9");
      reply.Set(FixTag.OrderID, o?.OrderId ?? "NONE");
      reply.Set(FixTag.ClOrdID, request.Get(FixTag.ClOrdID));
      reply.Set(FixTag.OrigClOrdID, request.Get(FixTag.OrigClOrdID));
      reply.Set(FixTag.OrdStatus, o?.Status ?? "8");
      reply.Set(FixTag.CxlRejResponseTo, responseTo);
      reply.Set(FixTag.Text, text);
      session.Send(reply);
    }

    private void Tick(object state)
    {
      lock (m_orders)
        foreach (var o in m_orders.Where(o => o.Working).ToList())
        {
          if (o.Tif == "6" && o.ExpireTime < DateTime.UtcNow)
          {
            o.Status = "C";
            Send(o, Report(o, "C", DateTime.UtcNow));
          }
          else
            Work(o);
        }
    }

    /// <summary>Fills what the touch allows: all of a market order; half of a limit order first, then the rest.</summary>
    private void Work(Order o)
    {
      double[] bidAsk = Prices.CurrentBidAsk?.Invoke(o.Symbol);
      if (bidAsk == null)
        return;
      double touch = o.Buy ? bidAsk[1] : bidAsk[0];
      if (o.OrdType == "3" || o.OrdType == "4")
      {
        o.Triggered |= o.Buy ? touch >= o.StopPx : touch <= o.StopPx;
        if (!o.Triggered)
          return;
      }
      bool limit = o.OrdType == "2" || o.OrdType == "4";
      if (limit && (o.Buy ? touch > o.Price : touch < o.Price))
        return;
      double left = o.Qty - o.Cum;
      double size = limit && o.Cum == 0 && left > 1 ? Math.Ceiling(left / 2) : left;
      o.AvgPx = (o.AvgPx * o.Cum + touch * size) / (o.Cum + size);
      o.Cum += size;
      o.Status = o.Cum >= o.Qty ? "2" : "1";
      var report = Report(o, o.Status, DateTime.UtcNow);
      report.Set(FixTag.LastShares, size);
      report.Set(FixTag.LastPx, touch);
      Send(o, report);
      Positions.Fill(o.AccountData, o.Instrument, o.Buy, size, touch, DateTime.Now);
    }

    /// <summary>An execution report of the order as it is now.</summary>
    private FixMessage Report(Order o, string execType, DateTime utc)
    {
      var msg = new FixMessage("8");
      msg.Set(FixTag.OrderID, o.OrderId);
      msg.Set(FixTag.ClOrdID, o.ClOrdId);
      if (o.OrigClOrdId != null)
        msg.Set(FixTag.OrigClOrdID, o.OrigClOrdId);
      msg.Set(FixTag.ExecID, "E" + Interlocked.Increment(ref m_nextId));
      msg.Set(FixTag.ExecTransType, "0");
      msg.Set(FixTag.ExecType, execType);
      msg.Set(FixTag.OrdStatus, o.Status);
      msg.Set(FixTag.Account, o.Account);
      msg.Set(FixTag.Symbol, o.Symbol);
      msg.Set(FixTag.Side, o.Side);
      msg.Set(FixTag.OrderQty, o.Qty);
      msg.Set(FixTag.OrdType, o.OrdType);
      if (o.Price != 0)
        msg.Set(FixTag.Price, o.Price);
      if (o.StopPx != 0)
        msg.Set(FixTag.StopPx, o.StopPx);
      msg.Set(FixTag.TimeInForce, o.Tif);
      if (o.ExpireTime != null)
        msg.Set(FixTag.ExpireTime, o.ExpireTime.Value.ToString("yyyyMMdd-HH:mm:ss", CultureInfo.InvariantCulture));
      msg.Set(FixTag.CumQty, o.Cum);
      msg.Set(FixTag.LeavesQty, o.Working ? o.Qty - o.Cum : 0);
      msg.Set(FixTag.AvgPx, o.AvgPx);
      msg.Set(FixTag.TransactTime, utc.ToString("yyyyMMdd-HH:mm:ss.fff", CultureInfo.InvariantCulture));
      msg.Set(FixTag.TradeDate, o.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
      if (o.Instrument != null)
      {
        msg.Set(FixTag.Currency, o.Instrument.Currency);
        msg.Set(FixTag.SecurityExchange, o.Instrument.Exchange);
        msg.Set(FixTag.SecurityDesc, o.Instrument.Name);
        msg.Set(FixTag.InstrumentType, o.Instrument.Type);
        msg.Set(FixTag.TickSize, o.Instrument.TickSize);
        if (o.Instrument.Expiry.HasValue)
          msg.Set(FixTag.ExpireDate, o.Instrument.Expiry.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
      }
      if (o.AccountData != null)
        msg.Set(FixTag.AccountType, o.AccountData.Type);
      return msg;
    }

    /// <summary>Keeps the report with the order and sends it to the order's user.</summary>
    private void Send(Order o, FixMessage report)
    {
      o.Reports.Add(report.Encode());
      Audit.Record(o.OrderId, o.ClOrdIds, report);
      foreach (var session in m_server.Sessions.Where(s => s.UserName == o.User))
        session.Send(FixMessage.Parse(report.Encode()));
    }

    /// <summary>A few done orders of the three days before today, for every user.</summary>
    private void AddEarlierDays()
    {
      var instruments = m_server.Instruments.Where(i => i.Status == "Open").ToList();
      for (int day = 1; day <= 3; day++)
        for (int n = 0; n < 2; n++)
        {
          var instrument = instruments[m_random.Next(instruments.Count)];
          var account = m_server.Data.Accounts[m_random.Next(m_server.Data.Accounts.Count)];
          var o = new Order
          {
            OrderId = "O" + Interlocked.Increment(ref m_nextId), ClOrdId = "H" + day + "-" + n, Account = account.Id,
            Symbol = instrument.Symbol, Side = m_random.Next(2) == 0 ? "1" : "2", OrdType = "2", Tif = "0",
            Qty = 100 * m_random.Next(1, 10), Price = instrument.StartPrice, Date = DateTime.Today.AddDays(-day),
            Instrument = instrument, AccountData = account
          };
          o.ClOrdIds.Add(o.ClOrdId);
          DateTime placed = o.Date.AddHours(9 + n).ToUniversalTime();
          o.Reports.Add(Report(o, "0", placed).Encode());
          if (n == 0)
          {
            o.Cum = o.Qty;
            o.AvgPx = o.Price;
            o.Status = "2";
            var fill = Report(o, "2", placed.AddMinutes(30));
            fill.Set(FixTag.LastShares, o.Qty);
            fill.Set(FixTag.LastPx, o.Price);
            o.Reports.Add(fill.Encode());
            Positions.Fill(account, instrument, o.Buy, o.Qty, o.Price, o.Date);
          }
          else
          {
            o.Status = "4";
            o.Reports.Add(Report(o, "4", placed.AddMinutes(30)).Encode());
          }
          m_orders.Add(o);
        }
    }

    private static double Number(FixMessage msg, FixTag tag)
    {
      double value = msg.GetDouble(tag);
      return double.IsNaN(value) ? 0 : value;
    }

    private static DateTime? Time(string text)
    {
      DateTime time;
      return DateTime.TryParseExact(text, new[] { "yyyyMMdd-HH:mm:ss.fff", "yyyyMMdd-HH:mm:ss", "yyyyMMdd" }, CultureInfo.InvariantCulture,
        DateTimeStyles.None, out time) ? time : (DateTime?)null;
    }
  }
}
