/*
 * Keeps the trade book's orders and exchanges FIX messages about them with the order server
 * through an InterestHandler. Request builds each outgoing message and registers its client order
 * id in m_byId before Send, so that the reply can be matched. Each incoming message goes through
 * OnMessage, which finds or creates the order and then passes the change to Dispatch. Dispatch
 * runs Update on the book's synchronizing thread or under a lock on the DataSet, and Update
 * applies the change, writes the row through WriteRow and raises the events. Locking on m_byId
 * guards the id map, the parent map and the order list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.Business.TradeBook
{
  /// <summary>An order after an update.</summary>
  public class OrderUpdate
  {
    public OrderUpdate(BaseOrder order)
    {
      Order = order;
    }

    public BaseOrder Order { get; }
  }

  public delegate void OrderUpdateEventHandler(OrderUpdate orderUpdate);

  /// <summary>
  /// The orders of the trade book and their traffic with the order server (FIX 4.2): new orders (D),
  /// cancels (F) and amends (G) go out; execution reports (8) and cancel rejects (9) come back and
  /// update the order, its row in Orders (or ChildOrders) and its trades. Today's orders are asked
  /// for (H) at start and after a reconnection, an earlier day's on request.
  /// </summary>
  public class TradeBookRepository
  {
    /// <summary>
    /// Destination name that Send passes with every outgoing message.
    /// </summary>
    public const string ServerName = "OrderServer";

    private readonly TradeBook m_book;
    private readonly InterestHandler m_handler = new InterestHandler(InterestGroup.Orders);
    /// <summary>
    /// Maps every client order id of an order's chain, and its server OrderID once a report carries
    /// one, to the same order object, so any of them finds it.
    /// </summary>
    private readonly Dictionary<string, BaseOrder> m_byId = new Dictionary<string, BaseOrder>();
    /// <summary>
    /// Child order to parent; an order's presence here sends its row to ChildOrders and its trades
    /// to ChildTrades.
    /// </summary>
    private readonly Dictionary<BaseOrder, BaseOrder> m_parents = new Dictionary<BaseOrder, BaseOrder>();
    /// <summary>
    /// Every registered order, in the order of registration and without duplicates.
    /// </summary>
    private readonly List<BaseOrder> m_orders = new List<BaseOrder>();
    /// <summary>
    /// ExecIDs already taken in Apply, so that a report sent again is recognised.
    /// </summary>
    private readonly HashSet<string> m_execIds = new HashSet<string>();
    /// <summary>
    /// Shared counter for the suffixes of new client order ids, always incremented with
    /// Interlocked.
    /// </summary>
    private int m_nextId;

    /// <summary>Raised after every update of an order (on the thread that changed the DataSet).</summary>
    public event OrderUpdateEventHandler OrderUpdateEvent;

    internal TradeBookRepository(TradeBook book)
    {
      m_book = book;
      // The handler is subscribed before the first request is sent, so replies to it reach
      // OnMessage.
      m_handler.UpdateEvent += msg => OnMessage((FixMessage)msg);
      // Asks for today's orders again after every reconnection.
      ServerConnection.Reconnected += c => RequestOrders(null, null);
      RequestOrders(null, null);
    }

    internal bool Logging { get; set; }

    internal BaseOrder[] Orders
    {
      // Returns a copy taken under the lock, so callers can enumerate it while other threads
      // register orders.
      get { lock (m_byId) return m_orders.ToArray(); }
    }

    /// <summary>The order of a client order id (any of its chain) or of a server order id; null if unknown.</summary>
    public BaseOrder GetOrder(string id)
    {
      BaseOrder order;
      // The null check is needed because Dictionary.TryGetValue throws on a null key.
      lock (m_byId)
        return id != null && m_byId.TryGetValue(id, out order) ? order : null;
    }

    /// <summary>Asks the server to cancel a working order; the order shows DELETING until it answers.</summary>
    public void CancelOrder(string clOrdId)
    {
      BaseOrder order = GetOrder(clOrdId);
      if (order == null || !order.IsWorking)
        return;
      // Request runs first so the new cancel id is registered before Send; status 6 (FIX Pending
      // Cancel) is only shown until a report or a cancel reject (9) replaces it.
      var msg = Request("F", order);
      Dispatch(() => Update(order, o => o.currentOrderStatus = "6"));
      Send(msg);
    }

    /// <summary>True when the account has an order still working.</summary>
    public bool TryAccountHasLiveDMAOrder(string account)
    {
      // Compares accounts ignoring case.
      return Orders.Any(o => o.IsWorking && string.Equals(o.Account, account, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Sends the order of a ticket.</summary>
    internal BaseOrder Place(L2Order_Fix ticket)
    {
      InstrumentDefinitionClass instrument = ticket.Instrument;
      var order = new Order
      {
        Symbol = ticket.Symbol,
        Account = ticket.AccountProfile.Account,
        Direction = ticket.Side.Direction,
        OrdType = ticket.Type.ID,
        TimeInForce = ticket.Type.TimeInForce.ID,
        ExpireTime = (ticket.Type.TimeInForce as ITimeInForce_Date)?.Date,
        Price = (decimal)((ticket.Type as IOrderType_LimitPrice)?.LimitPrice ?? 0),
        StopPrice = (decimal)((ticket.Type as IOrderType_StopPrice)?.StopPrice ?? 0),
        SizeTotal = (decimal)ticket.Quantity,
        Channel = ticket.Channel ?? "DMA",
        Currency = instrument.Currency,
        Exchange = instrument.Exchange?.ExchangeID,
        Isin = instrument.Isin,
        InstrumentType = instrument.InstrumentType,
        TickSize = (decimal)instrument.TickSize,
        SecurityDesc = instrument.Name,
        AccountType = ticket.AccountProfile.AccountType
      };
      return Place(order, null);
    }

    /// <summary>Places the order, or with a size a child order of it for that size (a wave).</summary>
    internal BaseOrder Place(BaseOrder order, decimal? size)
    {
      // With a size, the copy is what gets sent and returned, and the parent is left unchanged;
      // its entry in m_parents makes WriteRow file the row under ChildOrders with ParentClOrdID.
      if (size != null)
      {
        BaseOrder parent = order;
        order = parent.Copy();
        order.SizeTotal = size.Value;
        lock (m_byId)
          m_parents[order] = parent;
      }
      // "TB", fourteen digits of UTC time, a dash and the counter; the counter keeps ids distinct
      // even within the same second.
      order.ClientOrderId = "TB" + DateTime.UtcNow.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "-" + Interlocked.Increment(ref m_nextId);
      order.OrderId = null;
      // Clears state that a copy might carry over from its parent, so the new order starts
      // unfilled with status A (FIX Pending New).
      order.SizeFilled = order.AveragePrice = 0;
      order.SizeLeft = order.SizeTotal;
      order.RejectionReason = null;
      order.StatusCode = order.currentOrderStatus = "A";
      order.OrderDateTime = order.LastUpdate = DateTime.Now;
      var msg = Request("D", order);
      Dispatch(() => Update(order, null));
      Send(msg);
      return order;
    }

    /// <summary>Asks the server to change a working order's size and prices.</summary>
    internal void Replace(BaseOrder order, decimal size, decimal price, decimal stopPrice)
    {
      // Request copies size and prices from the order; the new values are then set on the message
      // only, and the order keeps its old values until an execution report updates them in Apply.
      var msg = Request("G", order);
      msg.Set(FixTag.OrderQty, size.ToString(CultureInfo.InvariantCulture));
      msg.Set(FixTag.Price, price.ToString(CultureInfo.InvariantCulture));
      msg.Set(FixTag.StopPx, stopPrice.ToString(CultureInfo.InvariantCulture));
      Dispatch(() => Update(order, o => o.currentOrderStatus = "E"));
      Send(msg);
    }

    /// <summary>Asks for the execution reports of one order, or of all the user's orders of a day (today when null).</summary>
    internal void RequestOrders(string clOrdId, DateTime? date)
    {
      // H is the FIX order status request; when both arguments are null it carries only its
      // message type.
      var msg = new FixMessage("H");
      if (clOrdId != null)
        msg.Set(FixTag.ClOrdID, clOrdId);
      if (date != null)
        msg.Set(FixTag.TradeDate, date.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
      Send(msg);
    }

    /// <summary>A request about an order: a new order (D) in full, a cancel (F) or amend (G) with a new
    /// client order id that joins the order's chain.</summary>
    private FixMessage Request(string msgType, BaseOrder order)
    {
      // For F and G the new id is the order's first ClientOrderId plus a counter suffix, and
      // OrigClOrdID is the previous request's id. For example, if order X is cancelled when the
      // counter reaches 9 and later amended at 10, it sends Orig X with new X-9, then Orig X-9
      // with new X-10. ClientOrderId itself never changes, so the row lookup stays the same.
      var msg = new FixMessage(msgType);
      string clOrdId = order.ClientOrderId;
      if (msgType != "D")
      {
        msg.Set(FixTag.OrigClOrdID, order.LastClOrdId);
        msg.Set(FixTag.OrderID, order.OrderId);
        clOrdId += "-" + Interlocked.Increment(ref m_nextId);
      }
      order.LastClOrdId = clOrdId;
      // Registered before the message exists on the wire, so a reply carrying the new id finds the
      // order.
      Register(order, clOrdId);
      msg.Set(FixTag.ClOrdID, clOrdId);
      msg.Set(FixTag.Account, order.Account);
      msg.Set(FixTag.Symbol, order.Symbol);
      msg.Set(FixTag.Side, order.Direction == TradeDirection.Buy ? "1" : "2");
      msg.Set(FixTag.OrderQty, order.SizeTotal.ToString(CultureInfo.InvariantCulture));
      msg.Set(FixTag.OrdType, order.OrdType);
      if (order.Price != 0)
        msg.Set(FixTag.Price, order.Price.ToString(CultureInfo.InvariantCulture));
      if (order.StopPrice != 0)
        msg.Set(FixTag.StopPx, order.StopPrice.ToString(CultureInfo.InvariantCulture));
      msg.Set(FixTag.TimeInForce, order.TimeInForce);
      if (order.ExpireTime != null)
        msg.Set(FixTag.ExpireTime, order.ExpireTime.Value.ToUniversalTime().ToString("yyyyMMdd-HH:mm:ss", CultureInfo.InvariantCulture));
      msg.Set(FixTag.TransactTime, DateTime.UtcNow.ToString("yyyyMMdd-HH:mm:ss.fff", CultureInfo.InvariantCulture));
      return msg;
    }

    private void Send(FixMessage msg)
    {
      if (Logging)
        Logger.LogInfo("Order message out: " + msg);
      m_handler.SendMessage(msg, ServerName, 0);
    }

    private void Register(BaseOrder order, string id)
    {
      lock (m_byId)
      {
        // List.Contains is a linear search, done under the same lock as the map.
        if (!m_orders.Contains(order))
          m_orders.Add(order);
        // Null or empty ids are not mapped, so an order with no OrderID yet is not put under an
        // empty key.
        if (!string.IsNullOrEmpty(id))
          m_byId[id] = order;
      }
    }

    private void OnMessage(FixMessage msg)
    {
      if (Logging)
        Logger.LogInfo("Order message in: " + msg);
      // Tries ClOrdID, then OrderID, then OrigClOrdID, so a message still finds the order when
      // only one of its ids is known here.
      BaseOrder order = GetOrder(msg.Get(FixTag.ClOrdID)) ?? GetOrder(msg.Get(FixTag.OrderID)) ?? GetOrder(msg.Get(FixTag.OrigClOrdID));
      if (order == null)
      {
        // Only execution reports create an unknown order, for example answers to an H request
        // about orders this process never placed; other message types for an unknown order are
        // dropped.
        if (msg.Get(FixTag.MsgType) != "8")
          return;
        order = new Order { ClientOrderId = msg.Get(FixTag.ClOrdID), LastClOrdId = msg.Get(FixTag.ClOrdID), Channel = "DMA" };
        Register(order, order.ClientOrderId);
      }
      if (msg.Get(FixTag.MsgType) == "9")
        Dispatch(() => Update(order, o =>
        {
          // A cancel reject returns the shown status to the last non-pending status kept in
          // StatusCode and records the server's text.
          o.currentOrderStatus = o.StatusCode;
          o.RejectionReason = msg.Get(FixTag.Text);
        }));
      else
      {
        // Maps the server OrderID as well, so later messages carrying only that id find the order.
        Register(order, msg.Get(FixTag.OrderID));
        Dispatch(() => Update(order, o => Apply(o, msg)));
      }
    }

    /// <summary>Takes an execution report into the order; a fill adds its trade.</summary>
    private void Apply(BaseOrder order, FixMessage msg)
    {
      DateTime time = Time(msg.Get(FixTag.TransactTime)) ?? DateTime.Now;
      string execType = msg.Get(FixTag.ExecType);
      // ExecType 1 (partial fill) or 2 (fill) with positive LastShares; other reports change the
      // order but add no trade.
      bool fill = (execType == "1" || execType == "2") && Number(msg, FixTag.LastShares) > 0;
      // a report sent again (20=3) that was taken before only adds its trade when missing
      bool taken = !m_execIds.Add(msg.Get(FixTag.ExecID));
      if (msg.Get(FixTag.ExecTransType) == "3" && taken)
      {
        if (fill)
          AddTrade(order, msg, time);
        return;
      }
      // A report that is not a resend is applied in full even when its ExecID was seen, and every
      // field is overwritten; numeric tags that are missing or unparsable become 0 through Number.
      order.OrderId = msg.Get(FixTag.OrderID);
      order.Symbol = msg.Get(FixTag.Symbol);
      order.Account = msg.Get(FixTag.Account);
      order.Direction = msg.Get(FixTag.Side) == "1" ? TradeDirection.Buy : TradeDirection.Sell;
      order.OrdType = msg.Get(FixTag.OrdType);
      order.TimeInForce = msg.Get(FixTag.TimeInForce);
      order.ExpireTime = Time(msg.Get(FixTag.ExpireTime));
      order.Price = Number(msg, FixTag.Price);
      order.StopPrice = Number(msg, FixTag.StopPx);
      order.SizeTotal = Number(msg, FixTag.OrderQty);
      order.SizeFilled = Number(msg, FixTag.CumQty);
      order.SizeLeft = Number(msg, FixTag.LeavesQty);
      order.AveragePrice = Number(msg, FixTag.AvgPx);
      order.Currency = msg.Get(FixTag.Currency);
      order.Exchange = msg.Get(FixTag.SecurityExchange);
      order.InstrumentType = msg.Get(FixTag.InstrumentType);
      order.TickSize = Number(msg, FixTag.TickSize);
      order.SecurityDesc = msg.Get(FixTag.SecurityDesc);
      order.InstrumentExpiry = msg.Get(FixTag.ExpireDate);
      order.AccountType = msg.Get(FixTag.AccountType);
      // Only the first report sets the order date; later ones change LastUpdate alone.
      if (order.OrderDateTime == default(DateTime))
        order.OrderDateTime = time;
      order.LastUpdate = time;
      string status = msg.Get(FixTag.OrdStatus);
      order.currentOrderStatus = status;
      // StatusCode skips the pending states 6 and E, so a later cancel reject can restore the
      // status that was shown before.
      if (status != "6" && status != "E")
        order.StatusCode = status;
      if (status == "8" || msg.Get(FixTag.ExecType) == "8")
        order.RejectionReason = msg.Get(FixTag.Text);
      if (fill)
        AddTrade(order, msg, time);
      // Working orders are handed to the book for price watching after every report.
      if (order.IsWorking)
        m_book.WatchPrice(order);
    }

    private void AddTrade(BaseOrder order, FixMessage msg, DateTime time)
    {
      bool child;
      lock (m_byId)
        child = m_parents.ContainsKey(order);
      // The same parent test as in WriteRow, so each trade goes to the trade table that matches
      // its order's row.
      var table = child ? (DataTable)m_book.DataSet.ChildTrades : m_book.DataSet.Trades;
      string execId = msg.Get(FixTag.ExecID);
      // A second guard beside m_execIds: a trade whose execution id is already in the table is
      // never added twice.
      if (table.Rows.Find(execId) != null)
        return;
      var row = table.NewRow();
      row["ClOrdID"] = order.ClientOrderId;
      row["t_Execution_id"] = execId;
      row["v_Order_ref"] = order.ClientOrderId;
      row["t_Account"] = order.Account;
      row["v_Account_site_type"] = order.AccountType;
      row["t_Hedge_id"] = string.Empty;
      row["v_Buy_Sell"] = order.Direction == TradeDirection.Buy ? "BUY" : "SELL";
      row["v_Price"] = Utils.FormatPrice(order.SymbolSfx, Number(msg, FixTag.LastPx).ToString(), order);
      row["v_Size"] = Utils.SizeToString(Number(msg, FixTag.LastShares));
      row["t_Date"] = time;
      table.Rows.Add(row);
    }

    /// <summary>Touch prices of the working orders.</summary>
    internal void OnPrices(List<PriceUpdateL1> updates)
    {
      foreach (PriceUpdateL1 update in updates.Where(u => u.L1 != null))
        foreach (BaseOrder order in Orders.Where(o => o.IsWorking && string.Equals(o.Symbol, update.Symbol, StringComparison.OrdinalIgnoreCase)))
        {
          // A buy is compared with the best ask and a sell with the best bid, the prices each
          // would trade against; NaN means no price, and such an update is skipped.
          double touch = order.Direction == TradeDirection.Buy ? update.L1.BestAsk : update.L1.BestBid;
          if (!double.IsNaN(touch))
            Dispatch(() => Update(order, o => o.CurrentSymbolPrice = (decimal)touch));
        }
    }

    /// <summary>Runs a change of the orders and the DataSet on the SynchronizingObject's thread, or here under a lock.</summary>
    private void Dispatch(Action action)
    {
      // When a marshal is needed, BeginInvoke queues the action and returns at once, so the change
      // runs later on the owner's thread, in queue order. If queuing throws, the action runs here
      // instead.
      var sync = m_book.SynchronizingObject;
      if (sync != null && sync.InvokeRequired)
      {
        try
        {
          sync.BeginInvoke(action, null);
          return;
        }
        catch (Exception ex)
        {
          Logger.LogDebug("Trade book update not marshalled: " + ex.Message);
        }
      }
      // Without a synchronizing object the action runs on the caller's thread, serialised by the
      // lock on the DataSet.
      lock (m_book.DataSet)
        action();
    }

    /// <summary>Changes an order (change null: a new order), writes its row and raises the update events.</summary>
    private void Update(BaseOrder order, Action<BaseOrder> change)
    {
      // The copy taken before the change is what RaiseUpdate receives as the previous state.
      BaseOrder previous = order.Copy();
      decimal? ticks = order.TicksDelta;
      change?.Invoke(order);
      // The flag is true only when this change moved TicksDelta; for example, 2 to 3 gives true,
      // and the next update that leaves it at 3 writes false.
      WriteRow(order, ticks != order.TicksDelta);
      order.RaiseUpdate(previous);
      OrderUpdateEvent?.Invoke(new OrderUpdate(order));
    }

    private void WriteRow(BaseOrder order, bool ticksChanged)
    {
      TradeBookDataSet data = m_book.DataSet;
      BaseOrder parent;
      lock (m_byId)
        m_parents.TryGetValue(order, out parent);
      // Parent membership decides the table, so a child order's row and its ParentClOrdID go to
      // ChildOrders.
      var table = parent != null ? (DataTable)data.ChildOrders : data.Orders;
      var row = (TradeBookDataSet.OrderRowBase)table.Rows.Find(order.ClientOrderId);
      bool added = row == null;
      // A new row is added only after every column is filled; an existing one is changed inside
      // BeginEdit and EndEdit, so all its column changes end as one edit.
      if (added)
      {
        row = (TradeBookDataSet.OrderRowBase)table.NewRow();
        row["ClOrdID"] = order.ClientOrderId;
        if (parent != null)
          row["ParentClOrdID"] = parent.ClientOrderId;
      }
      else
        row.BeginEdit();
      row.Order = order;
      string status = OrderStatusName.GetSafeTranslatedStatus(order.StatusName);
      string expiry = order.ExpireTime?.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture) ?? string.Empty;
      // Falls back to the raw OrdType code when the factory gives no OrderType.
      string type = (OrderManager.OrderTypes.ClassFactory.CreateInstance(order.OrdType, null) as OrderType)?.FullName ?? order.OrdType;
      // v_Client is the logged-on user's name on every row.
      Set(row, "v_Client", ServerSettings.UserName, data.FilterClient);
      Set(row, "v_Isin", order.Isin, data.FilterIsin);
      Set(row, "v_Symbol", order.Symbol, data.FilterSymbol);
      Set(row, "v_Security_desc", order.SecurityDesc, null);
      Set(row, "v_Account", order.Account, data.FilterAccount);
      Set(row, "v_Account_site_type", order.AccountType, data.FilterAccountSiteType);
      Set(row, "v_Order_ref", order.ClientOrderId, null);
      Set(row, "v_Order_id", order.OrderId, null);
      Set(row, "v_Buy_Sell", order.Direction == TradeDirection.Buy ? "BUY" : "SELL", null);
      Set(row, "v_Price", order.Price == 0 ? string.Empty : Utils.FormatPrice(order.SymbolSfx, order.Price.ToString(), order), null);
      Set(row, "v_Ticks_delta", order.TicksDeltaAsString, null);
      Set(row, "v_Size", Utils.SizeToString(order.SizeTotal), null);
      Set(row, "v_Size_filled", order.SizeFilledAsString, null);
      Set(row, "v_Size_left", order.SizeLeftAsString, null);
      Set(row, "v_Average_price", order.AveragePriceAsString, null);
      Set(row, "v_Stop_price", order.StopPrice == 0 ? string.Empty : Utils.FormatPrice(order.SymbolSfx, order.StopPrice.ToString(), order), null);
      Set(row, "v_Status", status, null);
      Set(row, "v_Type", type, data.FilterType);
      Set(row, "v_Channel", order.Channel, data.FilterChannel);
      Set(row, "v_Currency", order.Currency, data.FilterCurrency);
      Set(row, "v_Expiry_date_time", expiry, data.FilterExpiry);
      Set(row, "v_Instrument_expire_date", order.InstrumentExpiry, data.FilterExpiryDate);
      Set(row, "v_Rejection_reason", order.RejectionReason, null);
      Set(row, "v_Trade_report", string.Empty, null);
      Set(row, "inv_Symbol", order.Symbol, null);
      Set(row, "inv_Symbol_sfx", order.SymbolSfx, null);
      Set(row, "inv_Filter_symbol_sfx", order.Exchange, data.FilterExchange);
      Set(row, "inv_Status", order.StatusCode, null);
      Set(row, "inv_Iceberg_public", string.Empty, null);
      row["inv_Size"] = order.SizeTotal;
      row["inv_Size_filled"] = order.SizeFilled;
      row["inv_Size_left"] = order.SizeLeft;
      row["inv_Price"] = order.Price;
      row["inv_Average_price"] = order.AveragePrice;
      row["inv_Stop_price"] = order.StopPrice;
      // A null TicksDelta is stored as DBNull.
      row["inv_Ticks_delta"] = (object)order.TicksDelta ?? DBNull.Value;
      row["inv_Symbol_price"] = order.CurrentSymbolPrice;
      row["v_Order_date"] = order.OrderDateTime;
      row["v_Last_update"] = order.LastUpdate;
      row.inv_Ticks_Changed = ticksChanged;
      if (added)
        table.Rows.Add(row);
      else
        row.EndEdit();
    }

    private static void Set(DataRow row, string column, string value, DataTable filter)
    {
      // The row gets an empty string for null, while the filter gets the raw value, which
      // AddFilterValue drops when it is null or empty.
      row[column] = value ?? string.Empty;
      if (filter != null)
        TradeBookDataSet.AddFilterValue(filter, value);
    }

    private static decimal Number(FixMessage msg, FixTag tag)
    {
      decimal value;
      // Parses with the invariant culture and NumberStyles.Number, so "1,000.5" gives 1000.5; a
      // missing, empty or unparsable tag gives 0.
      return decimal.TryParse(msg.Get(tag), NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    private static DateTime? Time(string text)
    {
      DateTime time;
      // Accepts the FIX UTC timestamp with or without milliseconds, reads it as UTC and returns
      // local time; null or unparsable text gives null.
      return DateTime.TryParseExact(text, new[] { "yyyyMMdd-HH:mm:ss.fff", "yyyyMMdd-HH:mm:ss" }, CultureInfo.InvariantCulture,
        DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time) ? time.ToLocalTime() : (DateTime?)null;
    }
  }
}
