using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.Business.TradeBook
{
  /// <summary>
  /// The user's orders and trades (DataSet, kept by Repository from the order server's execution
  /// reports), the order comments, and the actions the trade book screens start on an order.
  /// DataSet changes are made on the SynchronizingObject's thread when one is set (a screen sets
  /// itself), otherwise on the connection's thread under a lock on DataSet.
  /// </summary>
  public class TradeBook
  {
    private static readonly Lazy<TradeBook> s_instance = new Lazy<TradeBook>(() => new TradeBook());

    private readonly Dictionary<string, string> m_comments = new Dictionary<string, string>();
    private PriceHandlerL1 m_prices;

    private TradeBook()
    {
      DataSet = new TradeBookDataSet();
      Repository = new TradeBookRepository(this);
    }

    public static TradeBook Instance => s_instance.Value;

    public TradeBookDataSet DataSet { get; }
    public TradeBookRepository Repository { get; }
    public ISynchronizeInvoke SynchronizingObject { get; set; }

    /// <summary>Keeps the working orders' touch prices (CurrentSymbolPrice, TicksDelta) up to date.</summary>
    public bool EnablePriceUpdates
    {
      get { return m_prices != null; }
      set
      {
        if (value == EnablePriceUpdates)
          return;
        if (!value)
        {
          m_prices.Dispose();
          m_prices = null;
          return;
        }
        m_prices = new PriceHandlerL1(new L1PriceUpdateDelegate(Repository.OnPrices));
        foreach (BaseOrder order in Repository.Orders.Where(o => o.IsWorking))
          WatchPrice(order);
      }
    }

    internal void WatchPrice(BaseOrder order)
    {
      PriceUpdateL1 latest = m_prices?.AddInterest(order.Symbol, order.SymbolSfx);
      if (latest != null)
        Repository.OnPrices(new List<PriceUpdateL1> { latest });
    }

    public static void WriteDebugLine(string text)
    {
      Logger.LogDebug(text);
    }

    public Dictionary<string, string> GetOrderSequencesWithComments()
    {
      lock (m_comments)
        return new Dictionary<string, string>(m_comments);
    }

    public void SetOrderComment(string clOrdId, string text)
    {
      lock (m_comments)
      {
        if (string.IsNullOrEmpty(text))
          m_comments.Remove(clOrdId);
        else
          m_comments[clOrdId] = text;
      }
    }

    public string GetOrderComment(string clOrdId)
    {
      string text;
      lock (m_comments)
        return clOrdId != null && m_comments.TryGetValue(clOrdId, out text) ? text : null;
    }

    /// <summary>A CFD sub-account (shown as IGINDEX).</summary>
    public bool IsIGAccount(string account)
    {
      return AccountManager.Instance.GetAccount(account)?.AccountType == "CFD";
    }

    /// <summary>The master account of a user with sub-accounts (shown as OMNIBUS).</summary>
    public bool IsIGOmnibusAccount(string account)
    {
      return AccountManager.Instance.IGUser && account == AccountManager.Instance.Account;
    }

    /// <summary>Opens a futures order in the Futures window's amend ticket (FUTURES_NEW), any other in the
    /// screen registered for the L2Screen action (its amend ticket).</summary>
    public void AmendOrder(BaseOrder order)
    {
      if (order.InstrumentType != "Future")
      {
        L2Application.LaunchForAction("L2Screen", order);
        return;
      }
      var ticket = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(order);
      ticket.Instrument = InstrumentDefinitionService.Instance.GetInstrument(order.Symbol);
      L2Application.CreateComponent("FUTURES_NEW", "", ticket);
    }

    public void DeleteOrder(string clOrdId)
    {
      Repository.CancelOrder(clOrdId);
    }

    /// <summary>Asks the server again for the order's execution reports; missing trades are added.</summary>
    public void RequestTrades(string clOrdId)
    {
      Repository.RequestOrders(clOrdId, null);
    }

    /// <summary>Loads the orders and trades of a day (today's are loaded at start).</summary>
    public void RequestOrders(DateTime date)
    {
      Repository.RequestOrders(null, date);
    }

    /// <summary>Places a child order for what is left of a parent order.</summary>
    public void SendWaveOrder(BaseOrder order)
    {
      Repository.Place(order, order.SizeLeft);
    }

    public void LaunchL2Audit(string clOrdId)
    {
      L2Application.CreateComponent("EventAuditViewer", "<ClientOrderID>" + SecurityElement.Escape(clOrdId) + "</ClientOrderID>");
    }

    /// <summary>News and fundamentals exist for equities.</summary>
    public bool CanLaunchNewsFund(string symbol)
    {
      return InstrumentDefinitionService.Instance.GetInstrument(symbol)?.Type == InstrumentDefinitionType.EQUITY;
    }

    public bool IsInstrumentAccessAllowedL1(string symbol)
    {
      return InstrumentDefinitionService.Instance.GetInstrument(symbol)?.Exchange?.PermissionLevel1 ?? false;
    }

    public bool IsInstrumentAccessAllowedL2(string symbol)
    {
      return InstrumentDefinitionService.Instance.GetInstrument(symbol)?.Exchange?.PermissionLevel2 ?? false;
    }

    /// <summary>Writes every order message sent and received to the log.</summary>
    public void EnableLogging(bool enable)
    {
      Repository.Logging = enable;
    }
  }
}
