// Stand-in for the broker's servers: the event audit trail of each order. Orders.cs records every request it
// takes (D, F, G) and every execution report it sends; the trail is kept in memory while the server runs.
//   ~  get event audit log (5010 EventAuditRef: a client order id or the order id of the order)
//      -> one ~ per event: 5012 action, 5011 status, 5016/5017 date (dd/MM/yyyy) and time (HH:mm:ss.fff),
//         5013 details, 5014 more details ("Label: value, ..."), 5015 technical source (fills only)
//      -> then the end marker ~ with 5007; for an unknown order it carries 103 with the error instead
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class Audit : IServerPart
  {
    private class Trail
    {
      public string OrderId;
      public List<string> ClOrdIds;
      public readonly List<FixMessage> Events = new List<FixMessage>();
    }

    private static readonly List<Trail> s_trails = new List<Trail>();

    public void Start(Server server)
    {
      server.RegisterHandler("~", OnAuditRequest);
    }

    /// <summary>Adds a request the order took, or a report it sent, to the order's trail.</summary>
    public static void Record(string orderId, List<string> clOrdIds, FixMessage msg)
    {
      string type = msg.Get(FixTag.MsgType), exec = msg.Get(FixTag.ExecType);
      string action = type == "D" ? "New order request" : type == "F" ? "Cancel request" : type == "G" ? "Amend request"
        : ExecTypeName(exec);
      string status = type == "D" ? "Pending new" : type == "F" ? "Pending cancel" : type == "G" ? "Pending replace"
        : ExecTypeName(msg.Get(FixTag.OrdStatus));
      string side = !msg.Exists(FixTag.Side) ? "" : msg.Get(FixTag.Side) == "1" ? "Buy" : "Sell";
      var audit = new FixMessage("~");
      DateTime now = DateTime.Now;
      audit.Set(FixTag.EventAuditAction, action);
      audit.Set(FixTag.EventAuditLogMsg, status);
      audit.Set(FixTag.message_date, now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
      audit.Set(FixTag.message_time, now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture));
      string details = string.Join(" ", new[] { side, msg.Get(FixTag.OrderQty), msg.Get(FixTag.Symbol) }.Where(p => p != ""))
        + (msg.Exists(FixTag.Price) ? " at " + msg.Get(FixTag.Price) : "");
      audit.Set(FixTag.EventAuditLogString, details + (msg.Exists(FixTag.Text) ? " - " + msg.Get(FixTag.Text) : ""));
      var more = new List<string>();
      foreach (var field in new[] { Tuple.Create("Side", side), Tuple.Create("Account", msg.Get(FixTag.Account)),
                                    Tuple.Create("Quantity", msg.Get(FixTag.OrderQty)), Tuple.Create("Price", msg.Get(FixTag.Price)),
                                    Tuple.Create("Fill quantity", msg.Get(FixTag.LastShares)), Tuple.Create("Currency", msg.Get(FixTag.Currency)) })
        if (field.Item2 != "")
          more.Add(field.Item1 + ": " + field.Item2);
      audit.Set(FixTag.ExtendedAuditLogString, string.Join(", ", more));
      audit.Set(FixTag.TechnicalSource, msg.Exists(FixTag.LastShares) ? "Matching engine" : "");
      lock (s_trails)
      {
        var trail = s_trails.FirstOrDefault(t => t.OrderId == orderId);
        if (trail == null)
          s_trails.Add(trail = new Trail { OrderId = orderId, ClOrdIds = clOrdIds });
        trail.Events.Add(audit);
      }
    }

    private void OnAuditRequest(ClientSession session, FixMessage msg)
    {
      string id = msg.Get(FixTag.EventAuditRef);
      List<FixMessage> events;
      lock (s_trails)
        events = s_trails.Where(t => t.OrderId == id || t.ClOrdIds.Contains(id)).SelectMany(t => t.Events).ToList();
      foreach (var audit in events)
        session.Send(FixMessage.Parse(audit.Encode()));
      var end = new FixMessage("~");
      end.Set(FixTag.EventAuditRef, id);
      end.Set(FixTag.LastPositionInStatus, "Y");
      if (events.Count == 0)
        end.Set(FixTag.OrdRejReason, "Unknown order " + id);
      session.Send(end);
    }

    private static string ExecTypeName(string code)
    {
      switch (code)
      {
        case "0": return "New";
        case "1": return "Partially filled";
        case "2": return "Filled";
        case "4": return "Cancelled";
        case "5": return "Replaced";
        case "8": return "Rejected";
        case "C": return "Expired";
        default: return code;
      }
    }
  }
}
