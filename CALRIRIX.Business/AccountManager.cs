/*
 * Keeps the user's accounts in a process-wide singleton fed by the server. The constructor
 * subscribes to ServerConnection and sends a UA request, and sends it again after each
 * reconnection. OnMessage collects the UB replies into a separate incoming list; at the reply
 * marked as last it swaps that list in as the current one and raises UpdateEvent. Every query goes
 * through the Accounts property, whose first read blocks until the first complete load or the
 * timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CALRIRIX.Business.Pricing;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business
{
  /// <summary>The user's accounts, asked of the server (35=UA, answered by one 35=UB per account) at
  /// first use and again after a reconnection; UpdateEvent tells when they have been (re)loaded.</summary>
  public class AccountManager : IDisposable
  {
    public const string AccountsRequest = "UA";
    public const string AccountsReply = "UB";
    /// <summary>
    /// Waited only once, on the first read of Accounts; later reads do not wait.
    /// </summary>
    public static int LoadTimeoutMilliseconds = 5000;

    private static readonly object s_lock = new object();
    private static AccountManager s_instance;

    private readonly object m_lock = new object();
    /// <summary>
    /// Set at the end of the first complete batch and never reset.
    /// </summary>
    private readonly ManualResetEvent m_loaded = new ManualResetEvent(false);
    private List<AccountDefinition> m_accounts = new List<AccountDefinition>();
    private bool m_waited;
    /// <summary>
    /// The batch being received; Request discards it so a reconnection starts a fresh batch.
    /// </summary>
    private List<AccountDefinition> m_incoming = new List<AccountDefinition>();

    public event SingleParamDelegate<IUpdate> UpdateEvent;

    private AccountManager()
    {
      // Subscribed before the request so the first replies are not missed.
      ServerConnection.MessageReceived += OnMessage;
      ServerConnection.Reconnected += c => Request();
      Request();
    }

    public static AccountManager Instance
    {
      get
      {
        // The lock makes concurrent first calls build a single instance.
        lock (s_lock)
          return s_instance ?? (s_instance = new AccountManager());
      }
    }

    /// <summary>The master account's identifier.</summary>
    public string Account => MasterAccount?.Account;

    /// <summary>
    /// The first account of type Master, or null before the accounts arrive.
    /// </summary>
    public MasterAccountDefinition MasterAccount => Accounts.OfType<MasterAccountDefinition>().FirstOrDefault();

    /// <summary>
    /// ToList takes a snapshot, so the result does not change when a new batch replaces the list.
    /// </summary>
    public IEnumerable<AccountDefinition> SubAccounts => Accounts.Where(a => !(a is MasterAccountDefinition)).ToList();
    public IEnumerable<AccountDefinition> CFDSubAccounts => Accounts.Where(a => a.AccountType == "CFD").ToList();
    public IEnumerable<AccountDefinition> PhysicalSubAccounts => Accounts.Where(a => a.AccountType == "Physical").ToList();
    public bool HasCFDSubAccounts => CFDSubAccounts.Any();
    public bool HasPhysicalSubAccounts => PhysicalSubAccounts.Any();

    /// <summary>A user whose master account holds sub-accounts.</summary>
    public bool IGUser => MasterAccount != null && SubAccounts.Any();

    public bool BetInputUser => HasPermission("BETINPUT");

    public bool HasPermission(string permission)
    {
      return Accounts.Any(a => a.HasPermission(permission));
    }

    public bool HasAccount(string account)
    {
      return GetAccount(account) != null;
    }

    public AccountDefinition GetAccount(string account)
    {
      // The comparison ignores case.
      return Accounts.FirstOrDefault(a => string.Equals(a.Account, account, StringComparison.OrdinalIgnoreCase));
    }

    private List<AccountDefinition> Accounts
    {
      get
      {
        // the first reader waits for the server's answer; later readers take what has come
        if (!m_waited)
        {
          // If the first load takes longer than the timeout, this reader gets the list as it
          // stands, possibly empty.
          m_loaded.WaitOne(LoadTimeoutMilliseconds);
          m_waited = true;
        }
        // The reference is read under the lock; a list is not added to after it is swapped in,
        // only replaced.
        lock (m_lock)
          return m_accounts;
      }
    }

    private void Request()
    {
      lock (m_lock)
        m_incoming = new List<AccountDefinition>();
      ServerConnection.For(UserManager.UserManagerServerName).Send(new FixMessage(AccountsRequest));
    }

    private void OnMessage(ServerConnection connection, FixMessage msg)
    {
      if (msg.Get(FixTag.MsgType) != AccountsReply)
        return;
      lock (m_lock)
      {
        // Each reply describes one account until one marked LastPositionInStatus Y, which ends the
        // batch without adding an account: three account replies followed by the marker give a
        // list of three.
        if (msg.Get(FixTag.LastPositionInStatus) != "Y")
        {
          string id = msg.Get(FixTag.Account);
          string type = msg.Get(FixTag.AccountType);
          // Master accounts get their own subclass so MasterAccount can find them by type.
          var account = type == "Master" ? new MasterAccountDefinition(id) : new AccountDefinition(id);
          account.AccountID = msg.Get(FixTag.AccountName);
          account.Currency = msg.Get(FixTag.Currency);
          account.AccountType = type;
          // Empty entries are dropped: "A,,B" gives two permissions and an empty field gives none.
          account.Permissions = msg.Get(FixTag.Permissions).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
          m_incoming.Add(account);
          return;
        }
        // Swapped whole, so readers never see a half-received batch.
        m_accounts = m_incoming;
        m_incoming = new List<AccountDefinition>();
      }
      // Set outside the lock; it also wakes a first reader that is still waiting.
      m_loaded.Set();
      UpdateEvent?.Invoke(new AccountUpdate());
    }

    public void Dispose()
    {
      // the one instance lives as long as the program; screens call Dispose on their reference
    }

    private class AccountUpdate : IUpdate
    {
      public UpdateType TypeID() { return UpdateType.AccountUpdate; }
    }
  }
}
