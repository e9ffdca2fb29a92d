// Stand-in for the broker's servers: the last trades of each symbol. Prices.cs tells of each trade as
// its price moves; the last five of a symbol are kept and every trade goes to the symbol's subscribers.
//   V with 269=2 (262=id, 263=1 subscribe / 2 unsubscribe, 55=symbol) -> one X per kept trade, oldest
//      first, then an X per new trade (279=0, 269=2, 278 trade id, 270 price, 271 size, 273 time HH:mm:ss);
//      an unknown symbol gets Y with a Text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class Trades : IServerPart
  {
    private const int Kept = 5;
    private readonly Dictionary<string, List<FixMessage>> m_trades = new Dictionary<string, List<FixMessage>>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, HashSet<Tuple<ClientSession, string>>> m_subscribers = new Dictionary<string, HashSet<Tuple<ClientSession, string>>>(StringComparer.OrdinalIgnoreCase); // session, MDReqID
    private Server m_server;
    private int m_nextId;

    public void Start(Server server)
    {
      m_server = server;
      Prices.TradesRequest = OnRequest;
      Prices.Traded = OnTrade;
      server.SessionClosed += session =>
      {
        lock (m_trades)
          foreach (var subscribers in m_subscribers.Values)
            subscribers.RemoveWhere(s => s.Item1 == session);
      };
    }

    private void OnRequest(ClientSession session, FixMessage msg)
    {
      string symbol = msg.Get(FixTag.Symbol), id = msg.Get(FixTag.MDReqID);
      if (m_server.Data.Find(symbol) == null)
      {
        var reject = new FixMessage("Y");
        reject.Set(FixTag.MDReqID, id);
        reject.Set(FixTag.Symbol, symbol);
        reject.Set(FixTag.MDReqRejReason, "0");
        reject.Set(FixTag.Text, "Unknown symbol " + symbol);
        session.Send(reject);
        return;
      }
      lock (m_trades)
      {
        HashSet<Tuple<ClientSession, string>> subscribers;
        if (!m_subscribers.TryGetValue(symbol, out subscribers))
          m_subscribers[symbol] = subscribers = new HashSet<Tuple<ClientSession, string>>();
        if (msg.Get(FixTag.SubscriptionRequestType) == "2")
        {
          subscribers.Remove(Tuple.Create(session, id));
          return;
        }
        subscribers.Add(Tuple.Create(session, id));
        List<FixMessage> trades;
        if (m_trades.TryGetValue(symbol, out trades))
          foreach (var trade in trades)
            session.Send(Copy(trade, id));
      }
    }

    private void OnTrade(string symbol, double price, long size)
    {
      var trade = new FixMessage("X");
      trade.Set(FixTag.Symbol, symbol);
      trade.Set(FixTag.MDUpdateAction, "0");
      trade.Set(FixTag.MDEntryType, "2");
      trade.Set(FixTag.MDEntryID, "T" + Interlocked.Increment(ref m_nextId).ToString(CultureInfo.InvariantCulture));
      trade.Set(FixTag.MDEntryPx, price.ToString("R", CultureInfo.InvariantCulture));
      trade.Set(FixTag.MDEntrySize, size.ToString(CultureInfo.InvariantCulture));
      trade.Set(FixTag.MDEntryTime, DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture));
      lock (m_trades)
      {
        List<FixMessage> trades;
        if (!m_trades.TryGetValue(symbol, out trades))
          m_trades[symbol] = trades = new List<FixMessage>();
        trades.Add(trade);
        if (trades.Count > Kept)
          trades.RemoveAt(0);
        HashSet<Tuple<ClientSession, string>> subscribers;
        if (m_subscribers.TryGetValue(symbol, out subscribers))
          foreach (var subscriber in subscribers.ToList())
            subscriber.Item1.Send(Copy(trade, subscriber.Item2));
      }
    }

    private static FixMessage Copy(FixMessage trade, string requestId)
    {
      var msg = FixMessage.Parse(trade.Encode());
      msg.Set(FixTag.MDReqID, requestId);
      return msg;
    }
  }
}
