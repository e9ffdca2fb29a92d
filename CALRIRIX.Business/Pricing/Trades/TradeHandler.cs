/*
 * Subscribes one screen to the trades of symbols with a MarketDataRequest for entry type 2 and
 * passes each trade from an incremental refresh (35=X, 269=2) to the callback as a one-trade
 * TradeUpdate. m_requests maps each symbol to its request id, and messages carrying another
 * MDReqID are dropped. On a reconnection of the pricing connection every held symbol is requested
 * again under its old id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business.Pricing.Trades
{
  public delegate void TradeUpdateDelegate(List<TradeUpdate> trades);

  /// <summary>A screen's subscriptions to the last trades of symbols (MarketDataRequest for entry type 2,
  /// trade). The server answers with its last trades, then each new trade; they come to the callback on
  /// the pricing connection's thread, oldest first.</summary>
  public class TradeHandler : IDisposable
  {
    private static int s_nextRequestId;
    private readonly TradeUpdateDelegate m_callback;
    private readonly Dictionary<string, string> m_requests = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public TradeHandler(TradeUpdateDelegate callback)
    {
      m_callback = callback;
      ServerConnection.MessageReceived += OnMessage;
      ServerConnection.Reconnected += OnReconnected;
    }

    public void AddInterest(string symbol, string symbolSfx)
    {
      // The id is drawn before the checks, so a refused or repeated symbol still uses up a number;
      // the "T-" prefix keeps these ids apart from the "L2-" ids of depth requests.
      string id = "T-" + Interlocked.Increment(ref s_nextRequestId).ToString(CultureInfo.InvariantCulture);
      lock (m_requests)
      {
        if (string.IsNullOrEmpty(symbol) || m_requests.ContainsKey(symbol))
          return;
        m_requests[symbol] = id;
      }
      Send(symbol, id, "1");
    }

    public void RemoveInterest(string symbol)
    {
      string id;
      lock (m_requests)
        if (symbol == null || !m_requests.TryGetValue(symbol, out id) || !m_requests.Remove(symbol))
          return;
      Send(symbol, id, "2");
    }

    public void Dispose()
    {
      // Events are detached before the cancels, so later messages and reconnections no longer
      // reach this handler.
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
      // 269=2 limits the request to trades.
      msg.Set(FixTag.MDEntryType, "2");
      msg.Set(FixTag.Symbol, symbol);
      ServerConnection.For(L1.PriceHandlerL1.ServerName).Send(msg);
    }

    /// <summary>The subscriptions are sent again on the new link; trades shown already are known by their id.</summary>
    private void OnReconnected(ServerConnection connection)
    {
      if (connection != ServerConnection.For(L1.PriceHandlerL1.ServerName))
        return;
      KeyValuePair<string, string>[] requests;
      lock (m_requests)
        requests = m_requests.ToArray();
      foreach (var request in requests)
        Send(request.Key, request.Value, "1");
    }

    private void OnMessage(ServerConnection connection, FixMessage msg)
    {
      if (msg.Get(FixTag.MsgType) != "X" || msg.Get(FixTag.MDEntryType) != "2")
        return;
      string symbol = msg.Get(FixTag.Symbol), id;
      lock (m_requests)
        if (!m_requests.TryGetValue(symbol, out id) || id != msg.Get(FixTag.MDReqID))
          return;
      var trade = new Trade
      {
        TradeId = msg.Get(FixTag.MDEntryID),
        Price = msg.GetDouble(FixTag.MDEntryPx),
        Volume = (long)msg.GetDouble(FixTag.MDEntrySize),
        Time = msg.Get(FixTag.MDEntryTime)
      };
      // Each callback carries one trade of one symbol.
      m_callback(new List<TradeUpdate> { new TradeUpdate(symbol, new[] { trade }) });
    }
  }
}
