// Stand-in for the broker's servers: positions, kept from the fills of orders (Orders.cs calls Fill).
// On a Physical (share) account a fill changes the holding of the symbol (quantity, average price);
// on any other account it closes positions of the other direction, oldest first, and opens a
// position (a deal) with what is left. Each Physical account starts with two share holdings.
//   AN  RequestForPositions (1 account, 263: 1 subscribe, 2 unsubscribe) -> one AP per position, then
//       an AP with 5007=Y; later changes of the account are pushed as AP (38=0: position closed)
//   AP  PositionReport: 5001 deal id, 1, 55, 54, 38 size, 44 opening price, 5004 stop level,
//       5003 limit level, 75 trade date, 15, 107, 5027, 5006, 5031 account type, 5030 account name
//   AM  PositionMaintenanceRequest (5001 deal id) with 38: splits that size off as a new position; with
//       5008 Y/N: rolls the position over at expiry or not; otherwise sets 5004 stop level and 5003 limit
//       level (absent or 0 = none) -> AP of the position(s), or j for an unknown deal
//   UC  account details request (1) -> UD (1, 5030, 15, 5031, 5032), or UD with 58 for an unknown account
//   AM  with 11 ClOrdID: a ticket of the edit tickets on the deal 5001, by 712 PosMaintAction:
//       2 amend: 5004 stop, 5003 limit (absent or 0 = none), 5040 guaranteed Y/N, 5041/5042 trailing
//         distance and step; a stop (or limit) on the wrong side of the closing price (a bought
//         position's bid, a sold one's offer) is refused;
//       4 close: 38 size (at most the position's) at the market, or at 44 when given (dealer);
//       3 delete: 58 comment of 1-50 characters;
//       -> 8 ExecutionReport (11, 1, 5001, 55, 54, 38, 44, 432 period, 39 2 done / 8 refused with 103 and 58 the
//       reason) and, when done, the AP of the position; j with 11 for an unknown deal
//   UF  cap check (5005 request id, 1) -> UG (5005, 1, 39 0 passed / 8 failed with 58, 5043 exposure:
//       the open positions at the market price, 5044 the account's limit; none = no limit)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class Positions : IServerPart
  {
    private class Position
    {
      public string DealId;
      public AccountData Account;
      public InstrumentData Instrument;
      public bool Buy, AutoRoll, Guaranteed;
      public double Size, OpenPrice, Stop, Limit, TrailingDistance, TrailingStep;
      public DateTime Date;
    }

    private static readonly List<Position> s_positions = new List<Position>();
    private static readonly Dictionary<ClientSession, HashSet<string>> s_subscribers = new Dictionary<ClientSession, HashSet<string>>();
    private static Server s_server;
    private static int s_nextId;

    public void Start(Server server)
    {
      s_server = server;
      server.RegisterHandler("AN", OnRequest);
      server.RegisterHandler("AM", OnMaintenance);
      server.RegisterHandler("UC", OnAccountDetails);
      server.RegisterHandler("UF", OnCapCheck);
      server.SessionClosed += session => { lock (s_positions) s_subscribers.Remove(session); };
      var shares = server.Instruments.Where(i => i.Type == "Equity").Take(2).ToList();
      foreach (var account in server.Data.Accounts.Where(a => a.Type == "Physical"))
        foreach (var instrument in shares)
          Fill(account, instrument, true, 100, instrument.StartPrice, DateTime.Today.AddDays(-7));
    }

    /// <summary>A fill of an order: changes the account's positions and tells its subscribers.</summary>
    public static void Fill(AccountData account, InstrumentData instrument, bool buy, double size, double price, DateTime date)
    {
      lock (s_positions)
      {
        var changed = new List<Position>();
        if (account.Type == "Physical")
        {
          var holding = s_positions.FirstOrDefault(p => p.Account == account && p.Instrument == instrument);
          if (holding == null)
            s_positions.Add(holding = new Position { DealId = "H" + ++s_nextId, Account = account, Instrument = instrument, Buy = true, Date = date });
          double quantity = holding.Size + (buy ? size : -size);
          if (buy)
            holding.OpenPrice = (holding.OpenPrice * holding.Size + price * size) / quantity;
          holding.Size = Math.Max(0, quantity);
          holding.Date = date;
          changed.Add(holding);
        }
        else
        {
          foreach (var p in s_positions.Where(p => p.Account == account && p.Instrument == instrument && p.Buy != buy).ToList())
          {
            double closed = Math.Min(size, p.Size);
            p.Size -= closed;
            size -= closed;
            changed.Add(p);
            if (size <= 0)
              break;
          }
          if (size > 0)
          {
            var p = new Position { DealId = "D" + ++s_nextId, Account = account, Instrument = instrument, Buy = buy, Size = size, OpenPrice = price, Date = date };
            s_positions.Add(p);
            changed.Add(p);
          }
        }
        s_positions.RemoveAll(p => p.Size <= 0);
        foreach (var p in changed)
          Push(p);
      }
    }

    private static void Push(Position p)
    {
      foreach (var pair in s_subscribers.Where(s => s.Value.Contains(p.Account.Id)))
        pair.Key.Send(Report(p));
    }

    private void OnRequest(ClientSession session, FixMessage msg)
    {
      string account = msg.Get(FixTag.Account);
      lock (s_positions)
      {
        HashSet<string> accounts;
        if (!s_subscribers.TryGetValue(session, out accounts))
          s_subscribers[session] = accounts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        if (msg.Get(FixTag.SubscriptionRequestType) == "2")
        {
          accounts.Remove(account);
          return;
        }
        accounts.Add(account);
        foreach (var p in s_positions.Where(p => string.Equals(p.Account.Id, account, StringComparison.OrdinalIgnoreCase)))
          session.Send(Report(p));
      }
      var end = new FixMessage("AP");
      end.Set(FixTag.Account, account);
      end.Set(FixTag.LastPositionInStatus, "Y");
      session.Send(end);
    }

    private void OnMaintenance(ClientSession session, FixMessage msg)
    {
      lock (s_positions)
      {
        var p = s_positions.FirstOrDefault(x => x.DealId == msg.Get(FixTag.Ref));
        if (p == null)
        {
          Server.Reject(session, msg, "Unknown deal " + msg.Get(FixTag.Ref), 0);
          return;
        }
        if (msg.Exists(FixTag.ClOrdID))
        {
          Ticket(session, msg, p);
          return;
        }
        double split = Level(msg, FixTag.OrderQty);
        if (split > 0 && split < p.Size)
        {
          var part = new Position { DealId = "D" + ++s_nextId, Account = p.Account, Instrument = p.Instrument, Buy = p.Buy, Size = split, OpenPrice = p.OpenPrice, Stop = p.Stop, Limit = p.Limit, AutoRoll = p.AutoRoll, Date = p.Date };
          p.Size -= split;
          s_positions.Add(part);
          Push(part);
        }
        else if (msg.Exists(FixTag.AutoRoll))
          p.AutoRoll = msg.Get(FixTag.AutoRoll) == "Y";
        else if (!msg.Exists(FixTag.OrderQty))
        {
          p.Stop = Level(msg, FixTag.StopLevel);
          p.Limit = Level(msg, FixTag.LimitLevel);
        }
        Push(p);
      }
    }

    private static void Ticket(ClientSession session, FixMessage msg, Position p)
    {
      double[] bidAsk = Prices.CurrentBidAsk(p.Instrument.Symbol);
      double closing = bidAsk == null ? double.NaN : p.Buy ? bidAsk[0] : bidAsk[1];
      double size = 0, price = closing;
      string reason = double.IsNaN(closing) ? "No price for " + p.Instrument.Symbol : null;
      switch (reason == null ? msg.Get(FixTag.PosMaintAction) : null)
      {
        case "2":
          double stop = Level(msg, FixTag.StopLevel), limit = Level(msg, FixTag.LimitLevel);
          bool guaranteed = msg.Get(FixTag.GuaranteedStop) == "Y";
          if (stop != 0 && (p.Buy ? stop >= closing : stop <= closing))
            reason = string.Format(CultureInfo.InvariantCulture, "Stop level {0} is on the wrong side of the market ({1})", stop, closing);
          else if (limit != 0 && (p.Buy ? limit <= closing : limit >= closing))
            reason = string.Format(CultureInfo.InvariantCulture, "Limit level {0} is on the wrong side of the market ({1})", limit, closing);
          else if (guaranteed && stop == 0)
            reason = "A guaranteed stop needs a stop level";
          else
          {
            p.Stop = stop;
            p.Limit = limit;
            p.Guaranteed = guaranteed;
            p.TrailingDistance = Level(msg, FixTag.TrailingDistance);
            p.TrailingStep = Level(msg, FixTag.TrailingStep);
          }
          break;
        case "4":
          size = Level(msg, FixTag.OrderQty);
          if (size <= 0 || size > p.Size)
            reason = string.Format(CultureInfo.InvariantCulture, "Size to close must be more than 0 and at most {0}", p.Size);
          else
          {
            if (msg.Exists(FixTag.Price))
              price = Level(msg, FixTag.Price);
            p.Size -= size;
          }
          break;
        case "3":
          if (msg.Get(FixTag.Text).Length < 1 || msg.Get(FixTag.Text).Length > 50)
            reason = "A comment of 1 to 50 characters is needed";
          else
            p.Size = 0;
          break;
        case null:
          break;
        default:
          reason = "Unknown position maintenance action " + msg.Get(FixTag.PosMaintAction);
          break;
      }
      var report = new FixMessage("8");
      report.Set(FixTag.ClOrdID, msg.Get(FixTag.ClOrdID));
      report.Set(FixTag.Account, p.Account.Id);
      report.Set(FixTag.Ref, p.DealId);
      report.Set(FixTag.Symbol, p.Instrument.Symbol);
      report.Set(FixTag.Side, p.Buy ? "1" : "2");
      report.Set(FixTag.OrderQty, size);
      report.Set(FixTag.Price, price);
      if (p.Instrument.Period != "")
        report.Set(FixTag.ExpireDate, p.Instrument.Period);
      report.Set(FixTag.OrdStatus, reason == null ? "2" : "8");
      report.Set(FixTag.ExecType, reason == null ? "2" : "8");
      if (reason != null)
      {
        report.Set(FixTag.OrdRejReason, reason);
        report.Set(FixTag.Text, reason);
      }
      session.Send(report);
      if (reason != null)
        return;
      s_positions.RemoveAll(x => x.Size <= 0);
      Push(p);
    }

    private void OnCapCheck(ClientSession session, FixMessage msg)
    {
      string id = msg.Get(FixTag.Account);
      var account = s_server.Data.Accounts.FirstOrDefault(a => string.Equals(a.Id, id, StringComparison.OrdinalIgnoreCase));
      double exposure = 0;
      lock (s_positions)
        foreach (var p in s_positions.Where(x => x.Account == account))
        {
          double[] bidAsk = Prices.CurrentBidAsk(p.Instrument.Symbol);
          exposure += p.Size * (bidAsk == null ? p.OpenPrice : (bidAsk[0] + bidAsk[1]) / 2);
        }
      double limit = account == null ? 0 : account.Limit;
      var reply = new FixMessage("UG");
      reply.Set(FixTag.OrderReference, msg.Get(FixTag.OrderReference));
      reply.Set(FixTag.Account, id);
      reply.Set(FixTag.Exposure, Math.Round(exposure, 2));
      reply.Set(FixTag.CreditLimit, limit);
      string failure = account == null ? "Unknown account " + id
        : limit > 0 && exposure > limit ? string.Format(CultureInfo.InvariantCulture, "Exposure {0:0.00} is over the limit {1:0.00}", exposure, limit) : null;
      reply.Set(FixTag.OrdStatus, failure == null ? "0" : "8");
      if (failure != null)
        reply.Set(FixTag.Text, failure);
      session.Send(reply);
    }

    private void OnAccountDetails(ClientSession session, FixMessage msg)
    {
      string id = msg.Get(FixTag.Account);
      var account = s_server.Data.Accounts.FirstOrDefault(a => string.Equals(a.Id, id, StringComparison.OrdinalIgnoreCase));
      var reply = new FixMessage("UD");
      reply.Set(FixTag.Account, id);
      if (account == null)
        reply.Set(FixTag.Text, "Unknown account " + id);
      else
      {
        reply.Set(FixTag.AccountName, account.Name);
        reply.Set(FixTag.Currency, account.Currency);
        reply.Set(FixTag.AccountType, account.Type);
        reply.Set(FixTag.Permissions, s_server.Data.PermissionsOf(account, session.UserName));
      }
      session.Send(reply);
    }

    private static FixMessage Report(Position p)
    {
      var msg = new FixMessage("AP");
      msg.Set(FixTag.Ref, p.DealId);
      msg.Set(FixTag.Account, p.Account.Id);
      msg.Set(FixTag.AccountName, p.Account.Name);
      msg.Set(FixTag.AccountType, p.Account.Type);
      msg.Set(FixTag.Symbol, p.Instrument.Symbol);
      msg.Set(FixTag.Side, p.Buy ? "1" : "2");
      msg.Set(FixTag.OrderQty, p.Size);
      msg.Set(FixTag.Price, p.OpenPrice);
      if (p.Stop != 0)
        msg.Set(FixTag.StopLevel, p.Stop);
      if (p.Limit != 0)
        msg.Set(FixTag.LimitLevel, p.Limit);
      msg.Set(FixTag.AutoRoll, p.AutoRoll ? "Y" : "N");
      msg.Set(FixTag.GuaranteedStop, p.Guaranteed ? "Y" : "N");
      if (p.TrailingDistance > 0)
      {
        msg.Set(FixTag.TrailingDistance, p.TrailingDistance);
        msg.Set(FixTag.TrailingStep, p.TrailingStep);
      }
      msg.Set(FixTag.TradeDate, p.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
      msg.Set(FixTag.Currency, p.Instrument.Currency);
      msg.Set(FixTag.SecurityDesc, p.Instrument.Name);
      msg.Set(FixTag.InstrumentType, p.Instrument.Type);
      if (p.Instrument.Period != "")
        msg.Set(FixTag.Period, p.Instrument.Period);
      return msg;
    }

    private static double Level(FixMessage msg, FixTag tag)
    {
      double value = msg.GetDouble(tag);
      return double.IsNaN(value) ? 0 : value;
    }
  }
}
