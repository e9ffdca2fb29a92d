/*
 * Keeps a full order-book subscription (35=V, 264=0) per symbol for one screen and turns each
 * incremental refresh (35=X) into a single PriceDepthItemUpdate for the callback. m_requests holds
 * each symbol's request id, used to drop messages of other requests, and m_entries the order ids
 * and sides delivered so far; both are added and removed together, so a symbol in one is in the
 * other. On a reconnection of the pricing connection those ids become Delete updates, so the
 * screen empties its book before the server sends it again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.Business.Pricing.Level2
{
  public delegate void L2PriceUpdateDelegate(string symbol, List<PriceDepthItemUpdate> updates);

  /// <summary>
  /// A screen's level-2 subscriptions: the order book of each symbol (35=V with 264=0), first as inserts of
  /// every entry, then as its inserts, changes and deletes (35=X, one entry each), given to the callback on
  /// the pricing connection's thread. After a reconnection the entries given so far are deleted and the
  /// book is asked for again.
  /// </summary>
  public class PriceHandlerL2 : IDisposable
  {
    private static int s_nextRequestId;

    private readonly L2PriceUpdateDelegate m_callback;
    private readonly Dictionary<string, string> m_requests = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, Dictionary<string, Direction>> m_entries = new Dictionary<string, Dictionary<string, Direction>>(StringComparer.OrdinalIgnoreCase);

    public PriceHandlerL2(L2PriceUpdateDelegate callback)
    {
      m_callback = callback;
      ServerConnection.MessageReceived += OnMessage;
      ServerConnection.Reconnected += OnReconnected;
    }

    public void AddInterest(string symbol)
    {
      // The id is drawn before the checks, so a refused symbol still uses up a number.
      string id = "L2-" + Interlocked.Increment(ref s_nextRequestId).ToString(CultureInfo.InvariantCulture);
      lock (m_requests)
      {
        // A symbol already held keeps its first request and nothing is sent again.
        if (string.IsNullOrEmpty(symbol) || m_requests.ContainsKey(symbol))
          return;
        m_requests[symbol] = id;
        m_entries[symbol] = new Dictionary<string, Direction>();
      }
      Send(symbol, id, "1");
    }

    public void RemoveInterest(string symbol)
    {
      string id;
      lock (m_requests)
        if (symbol == null || !m_requests.TryGetValue(symbol, out id) || !m_requests.Remove(symbol) || !m_entries.Remove(symbol))
          return;
      Send(symbol, id, "2");
    }

    public void Dispose()
    {
      // Events are detached first so later messages and reconnections no longer reach this handler
      // while its symbols are cancelled.
      ServerConnection.MessageReceived -= OnMessage;
      ServerConnection.Reconnected -= OnReconnected;
      string[] symbols;
      lock (m_requests)
        symbols = m_requests.Keys.ToArray();
      foreach (string symbol in symbols)
        RemoveInterest(symbol);
    }

    private static void Send(string symbol, string requestId, string requestType)
    {
      var msg = new FixMessage("V");
      msg.Set(FixTag.MDReqID, requestId);
      msg.Set(FixTag.SubscriptionRequestType, requestType);
      // 264=0 asks for the full depth of the book.
      msg.Set(FixTag.MarketDepth, "0");
      msg.Set(FixTag.Symbol, symbol);
      ServerConnection.For(L1.PriceHandlerL1.ServerName).Send(msg);
    }

    private void OnMessage(ServerConnection connection, FixMessage msg)
    {
      if (msg.Get(FixTag.MsgType) != "X")
        return;
      string symbol = msg.Get(FixTag.Symbol), id;
      string action = msg.Get(FixTag.MDUpdateAction);
      // MDEntryType 0 is a bid, recorded as Sell, the side that trades against it; any other type
      // counts as an offer. A missing price gives 0, a market order, and a missing size gives
      // volume 0.
      var item = new PriceDepthItem
      {
        OrderId = msg.Get(FixTag.MDEntryID),
        Side = msg.Get(FixTag.MDEntryType) == "0" ? Direction.Sell : Direction.Buy,
        Price = msg.Exists(FixTag.MDEntryPx) ? msg.GetDouble(FixTag.MDEntryPx) : 0,
        Volume = msg.Exists(FixTag.MDEntrySize) ? (long)msg.GetDouble(FixTag.MDEntrySize) : 0
      };
      lock (m_requests)
      {
        // A message whose MDReqID is not the symbol's current id, such as one for a cancelled
        // earlier request, is dropped before it can change m_entries.
        if (!m_requests.TryGetValue(symbol, out id) || id != msg.Get(FixTag.MDReqID))
          return;
        // m_entries tracks the ids still on the screen: a delete removes one, any other action
        // records or refreshes its side.
        if (action == "2")
          m_entries[symbol].Remove(item.OrderId);
        else
          m_entries[symbol][item.OrderId] = item.Side;
      }
      // 279=2 is a delete, 1 an update, and anything else, including 0 or a missing tag, an
      // insert.
      var update = new PriceDepthItemUpdate(item, action == "2" ? PriceDepthItemUpdateAction.Delete
        : action == "1" ? PriceDepthItemUpdateAction.Update : PriceDepthItemUpdateAction.Insert);
      Deliver(symbol, new List<PriceDepthItemUpdate> { update });
    }

    private void OnReconnected(ServerConnection connection)
    {
      // Reconnections of other connections leave the books as they are.
      if (connection != ServerConnection.For(L1.PriceHandlerL1.ServerName))
        return;
      var deletes = new Dictionary<string, List<PriceDepthItemUpdate>>();
      lock (m_requests)
        foreach (var entries in m_entries)
        {
          // A book holding bid A and offer B gives Delete A (Sell) and Delete B (Buy), each with
          // price and volume 0; the ids are then cleared so the resent book starts from nothing.
          deletes[entries.Key] = entries.Value.Select(e => new PriceDepthItemUpdate(new PriceDepthItem { OrderId = e.Key, Side = e.Value }, PriceDepthItemUpdateAction.Delete)).ToList();
          entries.Value.Clear();
        }
      foreach (var symbol in deletes)
      {
        // Deletes go out before the new request, so the screen is empty when the resent inserts
        // arrive; a symbol removed meanwhile gets its deletes but no new request.
        Deliver(symbol.Key, symbol.Value);
        string id;
        lock (m_requests)
          if (!m_requests.TryGetValue(symbol.Key, out id))
            continue;
        // The same request id is reused, so the resent book passes the id check in OnMessage.
        Send(symbol.Key, id, "1");
      }
    }

    private void Deliver(string symbol, List<PriceDepthItemUpdate> updates)
    {
      try
      {
        // Logged and swallowed so an exception from the screen does not propagate into the
        // connection's event.
        m_callback(symbol, updates);
      }
      catch (Exception ex)
      {
        Logger.LogError("L2 price callback failed for " + symbol, ex);
      }
    }
  }
}
