/*
 * Keeps per-account sets of open positions, share holdings and working orders, and feeds them to
 * bound lists. Positions arrive as 35=AP server messages and working orders as trade-book order
 * updates. Both paths update a Session's entries under the static lock and pass each change to
 * that session's sinks, which only queue it on their lists. The queued changes reach the rows when
 * DispatchCommand runs every registered Apply before its command. The first bind of an account
 * starts its load, and a reconnect drops everything and asks again. FxRates turns currency amounts
 * into one another using mid prices of pairs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using CALRIRIX.Business.Positions.Binding;
using CALRIRIX.Business.Positions.Repository;
using CALRIRIX.Business.Positions.XMLBinding;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business.Positions.Repository
{
  /// <summary>Makes the row object a list shows for an entry of the position keeper.</summary>
  public interface IPositionAdapterFactory<T>
  {
    T GetAdapter(PosKeeperEntry entry);
  }
}

namespace CALRIRIX.Business.Positions.Binding
{
  /// <summary>The kinds of list change an adapted list passes on.</summary>
  public struct ListChangedTypeMask
  {
    /// <summary>
    /// Bit n is set when the ListChangedType with value n is let through.
    /// </summary>
    private int m_bits;

    public static ListChangedTypeMask All => new ListChangedTypeMask { m_bits = -1 };

    public static ListChangedTypeMask GetMask(params ListChangedType[] types)
    {
      // Each type sets its own bit, so ItemAdded (1) and ItemDeleted (2) give 2 | 4 = 6; All uses
      // -1, which has every bit set.
      return new ListChangedTypeMask { m_bits = types.Aggregate(0, (bits, t) => bits | 1 << (int)t) };
    }

    public bool Contains(ListChangedType type)
    {
      // With the mask 6, Reset (0) tests bit 1 and gives false, while ItemDeleted (2) tests bit 4
      // and gives true.
      return (m_bits & 1 << (int)type) != 0;
    }
  }

  /// <summary>
  /// A list of row objects made by a factory from the entries of the accounts it is bound to. The
  /// positions controller queues the entries' changes; they are applied when a command is dispatched
  /// (PositionsController.DispatchCommand, on the screen's thread).
  /// </summary>
  public class AdaptedPositionList<T> : BindingList<T>, IDisposable
  {
    private readonly IPositionAdapterFactory<T> m_factory;
    private readonly ListChangedTypeMask m_mask;
    /// <summary>
    /// Maps each entry to the row object the factory made for it, so later changes find the same
    /// row.
    /// </summary>
    private readonly Dictionary<PosKeeperEntry, T> m_rows = new Dictionary<PosKeeperEntry, T>();
    /// <summary>
    /// The changes waiting for the next Apply, which several threads may add to; true means add or
    /// update, false means remove, and null means show again.
    /// </summary>
    private readonly List<KeyValuePair<PosKeeperEntry, bool?>> m_pending = new List<KeyValuePair<PosKeeperEntry, bool?>>();

    public AdaptedPositionList(IPositionAdapterFactory<T> factory, ListChangedTypeMask mask) : this(factory, mask, null)
    {
    }

    public AdaptedPositionList(IPositionAdapterFactory<T> factory, ListChangedTypeMask mask, object tag)
    {
      m_factory = factory;
      m_mask = mask;
    }

    /// <summary>Queues an entry to be added or updated (true), removed (false) or shown again (null).</summary>
    internal void Queue(PosKeeperEntry entry, bool? add)
    {
      lock (m_pending)
        m_pending.Add(new KeyValuePair<PosKeeperEntry, bool?>(entry, add));
    }

    /// <summary>
    /// Runs only from DispatchCommand, under the controller's lock.
    /// </summary>
    internal void Apply()
    {
      KeyValuePair<PosKeeperEntry, bool?>[] pending;
      lock (m_pending)
      {
        // Takes the queue and clears it in one locked step, so entries queued while the rows are
        // being built wait for the next dispatch instead of being lost.
        pending = m_pending.ToArray();
        m_pending.Clear();
      }
      foreach (var change in pending)
      {
        T row;
        bool known = m_rows.TryGetValue(change.Key, out row);
        // A true change for an unknown entry makes a row and hooks the entry's PropertyChanged; a
        // true or null change for a known entry refreshes its row; a false change for a known
        // entry removes it. A null or false change for an unknown entry does nothing, so an add
        // followed by a remove in one batch leaves no row.
        if (change.Value == true && !known)
        {
          m_rows[change.Key] = row = m_factory.GetAdapter(change.Key);
          change.Key.PropertyChanged += OnEntryChanged;
          Add(row);
        }
        else if (change.Value != false && known)
          ResetItem(IndexOf(row));
        else if (change.Value == false && known)
        {
          m_rows.Remove(change.Key);
          change.Key.PropertyChanged -= OnEntryChanged;
          // The row is disposed only after it has left the list.
          Remove(row);
          (row as IDisposable)?.Dispose();
        }
      }
    }

    /// <summary>A touched entry's row is shown again (ItemChanged) at the next dispatch.</summary>
    private void OnEntryChanged(object sender, PropertyChangedEventArgs e)
    {
      // The event can be raised from any thread, so it is queued rather than applied at once.
      Queue((PosKeeperEntry)sender, null);
    }

    /// <summary>
    /// Unhooks every entry and disposes every row; Clear then raises a Reset change, which is
    /// passed on only if the mask holds Reset.
    /// </summary>
    internal void Reset()
    {
      lock (m_pending)
        m_pending.Clear();
      foreach (var pair in m_rows)
      {
        pair.Key.PropertyChanged -= OnEntryChanged;
        (pair.Value as IDisposable)?.Dispose();
      }
      m_rows.Clear();
      Clear();
    }

    protected override void OnListChanged(ListChangedEventArgs e)
    {
      // Events whose type is not in the mask are swallowed, so without ItemChanged the refreshes
      // made by ResetItem never reach the screen.
      if (m_mask.Contains(e.ListChangedType))
        base.OnListChanged(e);
    }

    public void Dispose()
    {
      // Goes through the controller so that the unbind, the removal of Apply and the Reset all
      // happen under its lock.
      PositionsController.Instance.Unsubscribe(this);
    }
  }
}

namespace CALRIRIX.Business.Positions
{
  public enum PositionControllerStatus
  {
    Loading,
    Ready
  }

  /// <summary>
  /// The position keeper: open positions and share holdings per account, asked of the positions
  /// server (35=AN, answered and then kept up to date by 35=AP), and the working orders of the
  /// orders layer (TradeBook). Lists bound to an account get its entries; changes reach them when a
  /// command is dispatched.
  /// </summary>
  public class PositionsController
  {
    public const string ServerName = "Positions";

    private static readonly object s_lock = new object();
    /// <summary>
    /// Built on first use of Instance, so the constructor's event hooks are made exactly once.
    /// </summary>
    private static readonly Lazy<PositionsController> s_instance = new Lazy<PositionsController>(() => new PositionsController());

    private class Session
    {
      /// <summary>
      /// Keyed by DealID for positions and by ClientOrderId for orders, with ordinal case-sensitive
      /// keys.
      /// </summary>
      public readonly Dictionary<string, PositionDefinition> Entries = new Dictionary<string, PositionDefinition>();
      /// <summary>
      /// One sink per bound list; each sink filters entries and queues them on its list.
      /// </summary>
      public readonly List<Action<PosKeeperEntry, bool>> Lists = new List<Action<PosKeeperEntry, bool>>();
      /// <summary>
      /// For positions, this is set by the server's last-position message; for orders, it is set as
      /// soon as the trade book has been read.
      /// </summary>
      public bool Loaded;
    }

    /// <summary>
    /// Both session maps match account ids ignoring case, as LoadOrders does.
    /// </summary>
    private readonly Dictionary<string, Session> m_positions = new Dictionary<string, Session>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, Session> m_orders = new Dictionary<string, Session>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Each list's unbind action, chained so that a list bound to several accounts leaves all of
    /// them.
    /// </summary>
    private readonly Dictionary<object, Action> m_unbind = new Dictionary<object, Action>();
    /// <summary>
    /// The Apply of every bound list, run by DispatchCommand.
    /// </summary>
    private readonly List<Action> m_apply = new List<Action>();

    private PositionsController()
    {
      ServerConnection.MessageReceived += OnMessage;
      ServerConnection.Reconnected += c => ResetAllSessions();
      TradeBook.TradeBook.Instance.Repository.OrderUpdateEvent += u => OnOrder(u.Order);
    }

    public static PositionsController Instance => s_instance.Value;

    /// <summary>Raised after ResetAllSessions has dropped every entry.</summary>
    public event EventHandler SessionsReset;

    public PositionControllerStatus Status
    {
      // Only the positions sessions count, and with none bound, All over an empty set is true, so
      // the status is Ready.
      get { lock (s_lock) return m_positions.Values.All(s => s.Loaded) ? PositionControllerStatus.Ready : PositionControllerStatus.Loading; }
    }

    /// <summary>Runs a command of a screen under the controller's lock, after the queued changes have
    /// reached the lists.</summary>
    public static void DispatchCommand<T>(Action<T> command, T arg)
    {
      lock (s_lock)
      {
        // Iterates a copy, so the loop survives m_apply being changed while it runs; s_lock can be
        // taken again on the same thread.
        foreach (var apply in Instance.m_apply.ToList())
          apply();
        // Runs after the lists have caught up, so the command sees rows that match the entries.
        command(arg);
      }
    }

    public void BindToOpenPositions<T>(AdaptedPositionList<T> list, string account)
    {
      // The open-positions list and the holdings list share one session per account and differ
      // only in this filter.
      Bind(list, m_positions, account, e => !(e is PortfolioDefinition));
    }

    public void BindToPhysicalHoldings<T>(AdaptedPositionList<T> list, string account)
    {
      Bind(list, m_positions, account, e => e is PortfolioDefinition);
    }

    public void BindToWorkingOrders<T>(AdaptedPositionList<T> list, string account)
    {
      Bind(list, m_orders, account, e => true);
    }

    public void Unsubscribe<T>(AdaptedPositionList<T> list)
    {
      if (list == null)
        return;
      lock (s_lock)
      {
        Action unbind;
        // A list that was never bound has no unbind action, but its Apply removal and Reset still
        // run.
        if (m_unbind.TryGetValue(list, out unbind))
          unbind();
        m_unbind.Remove(list);
        m_apply.Remove(list.Apply);
        list.Reset();
      }
    }

    /// <summary>Drops every entry and asks the server again for the positions of every bound account.</summary>
    public void ResetAllSessions()
    {
      lock (s_lock)
      {
        foreach (var pair in m_positions)
        {
          // Queues a removal of every row before the entries are dropped, so the lists empty at
          // the next dispatch.
          foreach (var entry in pair.Value.Entries.Values)
            Notify(pair.Value, entry, false);
          pair.Value.Entries.Clear();
          pair.Value.Loaded = false;
          // Requests the same subscription type that the first bind used, and Loaded stays false
          // until the server marks its last position.
          Request(pair.Key, "1");
        }
        // Order sessions keep their entries, and LoadOrders replays the trade book's orders for
        // the account, which updates the known ones.
        foreach (var pair in m_orders)
          LoadOrders(pair.Key, pair.Value);
      }
      // Raised after the lock is released.
      SessionsReset?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Asks the server to split the size off the position as a new position.</summary>
    public void SplitPosition(PositionDefinition position, decimal size)
    {
      var msg = Maintenance(position);
      // The size is sent as a double.
      msg.Set(FixTag.OrderQty, (double)size);
      ServerConnection.For(ServerName).Send(msg);
    }

    /// <summary>Asks the server to roll the position over at its expiry (or not).</summary>
    public void SetAutoRoll(PositionDefinition position, bool autoRoll)
    {
      var msg = Maintenance(position);
      msg.Set(FixTag.AutoRoll, autoRoll ? "Y" : "N");
      ServerConnection.For(ServerName).Send(msg);
    }

    private static FixMessage Maintenance(PositionDefinition position)
    {
      var msg = new FixMessage("AM");
      msg.Set(FixTag.Ref, position.DealID);
      msg.Set(FixTag.Account, position.Account);
      return msg;
    }

    private void Bind<T>(AdaptedPositionList<T> list, Dictionary<string, Session> sessions, string account, Func<PositionDefinition, bool> wanted)
    {
      lock (s_lock)
      {
        Session session;
        bool added = !sessions.TryGetValue(account, out session);
        if (added)
          sessions[account] = session = new Session();
        // The cast holds because sessions store only PositionDefinition subclasses.
        Action<PosKeeperEntry, bool> sink = (entry, add) => { if (wanted((PositionDefinition)entry)) list.Queue(entry, add); };
        session.Lists.Add(sink);
        Action unbind;
        m_unbind.TryGetValue(list, out unbind);
        // Captures the earlier unbind action and calls it first, so each bind adds one more
        // session to leave.
        m_unbind[list] = () => { unbind?.Invoke(); session.Lists.Remove(sink); };
        // Delegate equality compares the target and the method, so a list bound to several
        // accounts is applied once per dispatch.
        if (!m_apply.Contains(list.Apply))
          m_apply.Add(list.Apply);
        // Replays the session's current entries as adds, so a list bound late still gets every
        // row.
        foreach (var entry in session.Entries.Values)
          sink(entry, true);
        // Only the bind that created the session starts the load.
        if (!added)
          return;
        if (sessions == m_orders)
          LoadOrders(account, session);
        else
          Request(account, "1");
      }
    }

    private static void Request(string account, string type)
    {
      var msg = new FixMessage("AN");
      msg.Set(FixTag.Account, account);
      msg.Set(FixTag.SubscriptionRequestType, type);
      ServerConnection.For(ServerName).Send(msg);
    }

    private void LoadOrders(string account, Session session)
    {
      // Matches accounts ignoring case, like the session maps.
      foreach (var order in TradeBook.TradeBook.Instance.Repository.Orders.Where(o => string.Equals(o.Account, account, StringComparison.OrdinalIgnoreCase)))
        OnOrder(order);
      session.Loaded = true;
    }

    private void OnOrder(BaseOrder order)
    {
      lock (s_lock)
      {
        Session session;
        // Orders with no account, or for an account no list is bound to, are ignored.
        if (order.Account == null || !m_orders.TryGetValue(order.Account, out session))
          return;
        PositionDefinition entry;
        bool known = session.Entries.TryGetValue(order.ClientOrderId, out entry);
        // A new working order gets an entry; a known order is updated in place; an unknown order
        // that is no longer working leaves entry null and is dropped.
        if (order.IsWorking && !known)
          session.Entries[order.ClientOrderId] = entry = new WorkingOrderDefinition(order);
        else if (known)
          ((WorkingOrderDefinition)entry).Update();
        if (entry == null)
          return;
        // A filled or cancelled order that was known is removed and its lists are told to drop its
        // row; one still working refreshes the row.
        if (!order.IsWorking)
          session.Entries.Remove(order.ClientOrderId);
        Notify(session, entry, order.IsWorking);
      }
    }

    private void OnMessage(ServerConnection connection, FixMessage msg)
    {
      if (msg.Get(FixTag.MsgType) != "AP")
        return;
      lock (s_lock)
      {
        Session session;
        // Messages for accounts no list is bound to are dropped.
        if (!m_positions.TryGetValue(msg.Get(FixTag.Account), out session))
          return;
        // The "Y" flag ends the initial snapshot and carries no position.
        if (msg.Get(FixTag.LastPositionInStatus) == "Y")
        {
          session.Loaded = true;
          return;
        }
        string dealId = msg.Get(FixTag.Ref);
        decimal size = Number(msg, FixTag.OrderQty);
        PositionDefinition entry;
        if (!session.Entries.TryGetValue(dealId, out entry))
        {
          // A zero size for an unknown deal has nothing to add or remove.
          if (size == 0)
            return;
          // The entry's class is fixed when the deal is first seen; later messages only update its
          // fields.
          session.Entries[dealId] = entry = msg.Get(FixTag.AccountType) == "Physical" ? new PortfolioDefinition() : (PositionDefinition)new OpenPositionDefinition();
        }
        entry.DealID = dealId;
        entry.Account = msg.Get(FixTag.Account);
        entry.AccountName = msg.Get(FixTag.AccountName);
        entry.Symbol = msg.Get(FixTag.Symbol);
        entry.MarketName = msg.Get(FixTag.SecurityDesc);
        entry.AssetType = msg.Get(FixTag.InstrumentType);
        entry.Period = msg.Get(FixTag.Period);
        // Side "2" is a sell, and any other value is taken as bought.
        entry.Direction = msg.Get(FixTag.Side) == "2" ? "-" : "+";
        entry.OpenSizeDecimal = size;
        entry.OpenPrice = Number(msg, FixTag.Price);
        entry.StopLevel = Number(msg, FixTag.StopLevel);
        entry.LimitLevel = Number(msg, FixTag.LimitLevel);
        entry.GuaranteedStop = msg.Get(FixTag.GuaranteedStop) == "Y";
        entry.TrailingDistance = Number(msg, FixTag.TrailingDistance);
        entry.TrailingStep = Number(msg, FixTag.TrailingStep);
        entry.Currency = Currency.Get(msg.Get(FixTag.Currency));
        entry.Channel = "DMA";
        entry.AutoRoll = msg.Get(FixTag.AutoRoll) == "Y";
        DateTime date;
        entry.Date = DateTime.TryParseExact(msg.Get(FixTag.TradeDate), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : (DateTime?)null;
        // A zero size means the position is gone: its fields are updated, it is dropped from the
        // session and the lists are told to remove it.
        if (size == 0)
          session.Entries.Remove(dealId);
        Notify(session, entry, size != 0);
      }
    }

    private static void Notify(Session session, PosKeeperEntry entry, bool add)
    {
      foreach (var sink in session.Lists)
        sink(entry, add);
    }

    private static decimal Number(FixMessage msg, FixTag tag)
    {
      double value = msg.GetDouble(tag);
      // A NaN reading becomes 0, which StopType treats as no stop.
      return double.IsNaN(value) ? 0 : (decimal)value;
    }
  }

  /// <summary>FX rates from the level-1 prices of currency pairs (XXXYYY), directly or through USD;
  /// GBX is a hundredth of GBP.</summary>
  internal static class FxRates
  {
    /// <summary>
    /// NaN marks a symbol that has been asked for but has no price yet.
    /// </summary>
    private static readonly Dictionary<string, double> s_mids = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
    private static readonly PriceHandlerL1 s_prices = new PriceHandlerL1(new L1PriceUpdateDelegate(OnPrices));

    public static decimal? Rate(string from, string to)
    {
      // GBX to USD gives a scale of 0.01 / 1 = 0.01, and with GBPUSD at 1.25 the rate is 0.0125;
      // GBP to GBX gives 1 / 0.01 = 100 and returns at once.
      decimal scale = (from == "GBX" ? 0.01m : 1) / (to == "GBX" ? 0.01m : 1);
      from = from == "GBX" ? "GBP" : from;
      to = to == "GBX" ? "GBP" : to;
      if (from == to)
        return scale;
      // Uses the direct pair, or else a cross through USD: EURUSD 1.1 times USDJPY 150 gives 165.
      // Lifted arithmetic makes the result null if any mid is missing.
      return (Pair(from, to) ?? Pair(from, "USD") * Pair("USD", to)) * scale;
    }

    private static decimal? Pair(string from, string to)
    {
      if (from == to)
        return 1;
      decimal? direct = Mid(from + to);
      if (direct != null)
        return direct;
      // Falls back to the inverse pair, so with no USDGBP price but GBPUSD at 1.25, the rate is
      // 0.8.
      return 1 / Mid(to + from);
    }

    private static decimal? Mid(string symbol)
    {
      lock (s_mids)
      {
        double mid;
        if (s_mids.TryGetValue(symbol, out mid))
          return double.IsNaN(mid) ? (decimal?)null : (decimal)mid;
        // The placeholder stops repeat subscriptions for a symbol while no price has come.
        s_mids[symbol] = double.NaN;
      }
      PriceUpdateL1 latest = s_prices.AddInterest(symbol, string.Empty);
      // Stores any latest price it already has, but this call still returns null; the stored mid
      // is read on the next call.
      if (latest != null)
        OnPrices(new List<PriceUpdateL1> { latest });
      return null;
    }

    private static void OnPrices(List<PriceUpdateL1> updates)
    {
      // Uses the mid price, or else the bid and ask average, so a bid of 1.2498 and an ask of
      // 1.2502 give 1.25. A NaN bid or ask leaves NaN, which Mid reads as no price.
      lock (s_mids)
        foreach (var update in updates.Where(u => u.L1 != null))
          s_mids[update.Symbol] = !double.IsNaN(update.L1.MidPrice) ? update.L1.MidPrice : (update.L1.BestBid + update.L1.BestAsk) / 2;
    }
  }
}
