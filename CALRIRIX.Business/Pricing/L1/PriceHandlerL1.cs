/*
 * Shares one server level-1 subscription per symbol among every PriceHandlerL1 that wants it. A
 * handler records its symbols and optional field filters in m_interests and registers with the
 * static Subscriptions table, which sends a FIX MarketDataRequest (35=V) for the first handler of
 * a symbol and a cancel when the last one leaves. Each 35=W or 35=Y from the pricing connection
 * becomes one PriceUpdateL1, stored as the symbol's latest and handed to every registered handler,
 * which checks it against the previous prices and passes its own copy to the callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CALRIRIX.Business.Pricing.Common;
using CALRIRIX.Business.Pricing.Common.Interfaces;
using CALRIRIX.GeneralFunctionLibrary.Fid;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.Business.Pricing.L1
{
  public delegate void L1PriceUpdateDelegate(List<PriceUpdateL1> updates);
  public delegate void L1PriceUpdateInterfaceDelegate(List<IPriceUpdateL1> updates);

  /// <summary>
  /// A screen's level-1 subscriptions. Updates come to the callback on the pricing connection's
  /// thread, each handler with its own copies. However many handlers want a symbol, the server is
  /// asked for it once (35=V) and told when the last handler lets it go.
  /// </summary>
  public class PriceHandlerL1 : IPriceHandlerL1
  {
    public const string ServerName = "Pricing";

    /// <summary>
    /// Always takes a List of PriceUpdateL1; both constructors wrap their delegate into this shape.
    /// </summary>
    private Action<List<PriceUpdateL1>> m_callback;
    /// <summary>
    /// Symbol to field filter, compared case-insensitively; a null filter means every update is
    /// passed on.
    /// </summary>
    private readonly Dictionary<string, FidTag[]> m_interests = new Dictionary<string, FidTag[]>(StringComparer.OrdinalIgnoreCase);
    private bool m_disposed;

    public PriceHandlerL1(L1PriceUpdateDelegate callback)
    {
      m_callback = updates => callback(updates);
    }

    public PriceHandlerL1(L1PriceUpdateInterfaceDelegate callback)
    {
      SetCallback(callback);
    }

    public void SetCallback(L1PriceUpdateInterfaceDelegate callback)
    {
      // Casts each update and builds a new list on every delivery, since a List<PriceUpdateL1>
      // cannot be passed as a List<IPriceUpdateL1>.
      m_callback = updates => callback(updates.Cast<IPriceUpdateL1>().ToList());
    }

    /// <summary>Subscribes to a symbol; the latest update the program has of it, or null until the
    /// server's snapshot arrives (through the callback).</summary>
    public PriceUpdateL1 AddInterest(string symbol, string symbolSfx)
    {
      return AddInterest(symbol, symbolSfx, null);
    }

    /// <summary>Subscribes to a symbol; with fields, only updates that change one of them are passed on.</summary>
    public PriceUpdateL1 AddInterest(string symbol, string symbolSfx, FidTag[] fields)
    {
      // A disposed handler or an empty symbol subscribes nothing and returns null.
      if (m_disposed || string.IsNullOrEmpty(symbol))
        return null;
      lock (m_interests)
        m_interests[symbol] = fields != null && fields.Length > 0 ? fields : null;
      // For a symbol some handler already holds, this returns a copy of its latest update and asks
      // the server nothing.
      return Subscriptions.Add(this, symbol);
    }

    public void RemoveInterest(string symbol)
    {
      if (string.IsNullOrEmpty(symbol))
        return;
      lock (m_interests)
        if (!m_interests.Remove(symbol))
          return;
      Subscriptions.Remove(this, symbol);
    }

    /// <summary>Asks the server again for a fresh snapshot of every symbol of this handler.</summary>
    public void NotifyOfNeedForRerequest()
    {
      string[] symbols;
      lock (m_interests)
        symbols = m_interests.Keys.ToArray();
      // Sends a new 35=V for each of these symbols that still has a shared entry, which refreshes
      // the other handlers sharing it too.
      Subscriptions.Rerequest(symbols);
    }

    public void Dispose()
    {
      if (m_disposed)
        return;
      // Set first so Deliver drops updates arriving during disposal and AddInterest refuses new
      // symbols.
      m_disposed = true;
      string[] symbols;
      lock (m_interests)
      {
        // The symbols are copied and cleared under this lock, then released outside it, where
        // Subscriptions takes its own lock.
        symbols = m_interests.Keys.ToArray();
        m_interests.Clear();
      }
      foreach (string symbol in symbols)
        Subscriptions.Remove(this, symbol);
    }

    private void Deliver(PriceUpdateL1 update, PriceDataL1 previous)
    {
      FidTag[] fields;
      lock (m_interests)
        if (m_disposed || !m_interests.TryGetValue(update.Symbol, out fields))
          return;
      // With a filter and earlier prices, an update that leaves every filtered field equal is
      // dropped: filter {BestBid}, previous BestBid 101.5, new BestBid 101.5 with a new BestAsk
      // delivers nothing. Boxed doubles treat NaN as equal to NaN, so a field staying NaN counts
      // as unchanged; the first update and updates without prices always pass.
      if (fields != null && previous != null && update.L1 != null
          && fields.All(f => Equals(previous.Get(f), update.L1.Get(f))))
        return;
      try
      {
        // Each handler gets its own copy, so changes one screen makes to its update do not reach
        // the others.
        m_callback(new List<PriceUpdateL1> { update.Copy() });
      }
      catch (Exception ex)
      {
        // A failing callback is logged and swallowed so the remaining handlers of the symbol still
        // receive the update.
        Logger.LogError("L1 price callback failed for " + update.Symbol, ex);
      }
    }

    /// <summary>The program's server subscriptions: one per symbol, shared by the handlers.</summary>
    private static class Subscriptions
    {
      /// <summary>
      /// Per symbol: the handlers sharing it, the request id the server knows the subscription by,
      /// and the last update received, null until the first arrives.
      /// </summary>
      private class Entry
      {
        public readonly HashSet<PriceHandlerL1> Handlers = new HashSet<PriceHandlerL1>();
        public string RequestId;
        public PriceUpdateL1 Latest;
      }

      private static readonly Dictionary<string, Entry> s_entries = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
      /// <summary>
      /// Shared by all symbols; Interlocked keeps ids distinct when handlers subscribe from several
      /// threads.
      /// </summary>
      private static int s_nextRequestId;

      static Subscriptions()
      {
        ServerConnection.MessageReceived += OnMessage;
        // Any reconnection re-subscribes every symbol in the table, so the server sends fresh
        // snapshots.
        ServerConnection.Reconnected += c => Rerequest(null);
      }

      public static PriceUpdateL1 Add(PriceHandlerL1 handler, string symbol)
      {
        Entry entry;
        bool first = false;
        lock (s_entries)
        {
          // Only the first handler of a symbol creates the entry and its request id; the 35=V is
          // sent after the lock is released.
          if (!s_entries.TryGetValue(symbol, out entry))
          {
            s_entries[symbol] = entry = new Entry();
            entry.RequestId = Interlocked.Increment(ref s_nextRequestId).ToString(CultureInfo.InvariantCulture);
            first = true;
          }
          entry.Handlers.Add(handler);
          if (!first)
            return entry.Latest?.Copy();
        }
        Send(symbol, entry.RequestId, "1");
        return null;
      }

      public static void Remove(PriceHandlerL1 handler, string symbol)
      {
        Entry entry;
        lock (s_entries)
        {
          // Nothing is sent unless this handler was registered and was the last one; the entry
          // goes before the cancel, so a later Add creates a new entry and request id.
          if (!s_entries.TryGetValue(symbol, out entry) || !entry.Handlers.Remove(handler) || entry.Handlers.Count > 0)
            return;
          s_entries.Remove(symbol);
        }
        Send(symbol, entry.RequestId, "2");
      }

      /// <summary>Subscribes again (all symbols when null); the server answers with a snapshot.</summary>
      public static void Rerequest(string[] symbols)
      {
        var requests = new List<KeyValuePair<string, string>>();
        // Symbol and id pairs are collected under the lock and sent after it, so no send holds the
        // table.
        lock (s_entries)
          foreach (var pair in s_entries)
            if (symbols == null || symbols.Contains(pair.Key, StringComparer.OrdinalIgnoreCase))
              requests.Add(new KeyValuePair<string, string>(pair.Key, pair.Value.RequestId));
        foreach (var request in requests)
          Send(request.Key, request.Value, "1");
      }

      private static void Send(string symbol, string requestId, string requestType)
      {
        var msg = new FixMessage("V");
        msg.Set(FixTag.MDReqID, requestId);
        // 263 is 1 to subscribe to a snapshot and updates, 2 to cancel the subscription under the
        // same MDReqID.
        msg.Set(FixTag.SubscriptionRequestType, requestType);
        msg.Set(FixTag.Symbol, symbol);
        ServerConnection.For(ServerName).Send(msg);
      }

      private static void OnMessage(ServerConnection connection, FixMessage msg)
      {
        string msgType = msg.Get(FixTag.MsgType);
        // Only market-data snapshots (W) and request rejects (Y) are handled; a reject yields an
        // update with no prices and status NotFound carrying the server's text.
        if (msgType != "W" && msgType != "Y")
          return;
        string symbol = msg.Get(FixTag.Symbol);
        PriceUpdateL1 update = msgType == "W"
          ? new PriceUpdateL1(symbol, PriceDataL1.FromMessage(msg), new SubscriptionDetails(SubscriptionStatus.TrafficOK, string.Empty))
          : new PriceUpdateL1(symbol, null, new SubscriptionDetails(SubscriptionStatus.NotFound, msg.Get(FixTag.Text)));
        // The slot flags are read from either message type and are true only when the tag holds
        // "Y".
        update.IsExchangeSlotExpired = msg.Get(FixTag.ExchangeSlotExpired) == "Y";
        update.IsNoSlotAvailable = msg.Get(FixTag.NoSlotAvailable) == "Y";
        PriceHandlerL1[] handlers;
        PriceDataL1 previous;
        lock (s_entries)
        {
          Entry entry;
          // Messages for symbols no handler holds any more, including those arriving after the
          // last Remove, are dropped.
          if (!s_entries.TryGetValue(symbol, out entry))
            return;
          // The previous prices are taken before Latest is replaced, so Deliver compares the new
          // update with the one before it.
          previous = entry.Latest?.L1;
          entry.Latest = update;
          // Handlers are copied under the lock and called outside it, so other threads can add or
          // remove interests while callbacks run.
          handlers = entry.Handlers.ToArray();
        }
        foreach (var handler in handlers)
          handler.Deliver(update, previous);
      }
    }
  }
}
