/*
 * Keeps one user's session settings and a messaging subscription whose handler is passed in at
 * construction, records once whether a trade snapshot has arrived, and formats timestamps for FIX
 * messages. A lock shared with callers guards the snapshot flag, and Dispose releases the
 * messaging reference.
 */
using CALRIRIX.Messaging;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALRIRIX.Messaging.Delegates;
using CALRIRIX.Business.Pricing.Trades;

namespace CALRIRIX.Futures.Business {
  public class OrderManager : IDisposable {
    #region Implementing IDisposable

    bool m_disposed = false;

    const string INTEREST_GROUP_L1 = "Level1_";
    const string INTEREST_TYPE_L1 = "";

    string m_currentSymbol = "";
    string m_clientOrderIDPrefix;
    string m_senderCompID;
    string m_userName;
    string m_sfx;
    Control m_parentControl = null;
    BusinessMessaging m_businessMessages = null;
    bool m_tradeSnapshotReceived = false;
    /// <summary>
    /// Public so outside code can lock on the same object when it reads or resets
    /// TradeSnapshotReceived alongside TradeUpdateCallback.
    /// </summary>
    public object TradeSnapshotReceivedLock = new object();
    string m_mainAccount = null;

    public bool TradeSnapshotReceived
    {
      get { return m_tradeSnapshotReceived; }
      set { m_tradeSnapshotReceived = value; }
    }

    public string MainAccount
    {
      get { return m_mainAccount; }
      set { m_mainAccount = value; }
    }

    public string SFX
    {
      get { return m_sfx; }
      set { m_sfx = value; }
    }

    public OrderManager(string clientOrderIDPrefix, string senderCompID, string userName, Control parentControl, string symbol, string sfx) {
      m_clientOrderIDPrefix = clientOrderIDPrefix;
      m_senderCompID = senderCompID;
      m_userName = userName;
      m_parentControl = parentControl;
      m_currentSymbol = symbol;
      m_sfx = sfx;
      m_businessMessages = new BusinessMessaging(new NewBusinessMessageDelegate(OnBusinessMessage));
    }

    /// <summary>
    /// The check and the set happen inside one lock, so of two concurrent callbacks only the first
    /// sets the flag and the other returns early.
    /// </summary>
    protected virtual void TradeUpdateCallback(List<TradeUpdate> trades)
    {
      lock (TradeSnapshotReceivedLock)
      {
        if (TradeSnapshotReceived) return;
        TradeSnapshotReceived = true;
      }
    }

    private void OnBusinessMessage(string theMessage, string theGroup, uint messageId, string theServer) {
    }

    ~OrderManager() {
      Dispose(false);
    }

    /// <summary>
    /// Work is done only when disposing is true, and m_disposed is set there, so a second Dispose
    /// call returns at once.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      if (m_disposed) return;
      if (disposing) {
        unregister_bus();
        GC.SuppressFinalize(this);
        m_disposed = true;
      }
    }

    public void unregister_bus() {
            if (m_businessMessages == null) return;
      try {
        m_businessMessages = null;
      } catch {
      }
    }

    /// <summary>
    /// Adding 1439 minutes moves a local midnight to 23:59 of the same day; with a +2 hour local
    /// offset that becomes 21:59 UTC.
    /// </summary>
    public static string GetFIXExpiryDateAndTime(DateTime date) {
      date = date.AddMinutes(60 * 24 - 1);
      date = date.ToUniversalTime();
      string result = date.ToString("yyyyMMdd-HH:mm:ss.fff");
      return result;
    }

    /// <summary>
    /// Uses the same FIX UTC format as GetFIXExpiryDateAndTime, so the two strings can be compared.
    /// </summary>
    public static string GetCurrentDateAndTime() {
      string result = DateTime.UtcNow.ToString("yyyyMMdd-HH:mm:ss.fff");
      return result;
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion Implementing IDisposable
  }
}
