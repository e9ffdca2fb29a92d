/*
 * Describes the account-side model that positions and orders are shown for, and how an account's
 * details are fetched from the server. ProfileDefinition and AccountDefinition both satisfy
 * IAllocationIdentifier through their Account name; ProfileManager offers no profiles.
 * AccountDetailsService.BeginAccountLookup sends a UC request, listens on ServerConnection for the
 * matching UD reply, and completes a task with an AccountDetails or an
 * IdentifierNotFoundException, with a timeout as fallback; EndAccountLookup unwraps that task.
 * AccountRequester chains the two and turns the outcome into a found or notFound callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CALRIRIX.Business.AccountManagement.Accounts;
using CALRIRIX.Business.Positions;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business.AccountManagement
{
  /// <summary>What positions and orders are shown for: one account, or a profile of several.</summary>
  public interface IAllocationIdentifier
  {
    string Account { get; }
  }

  /// <summary>A named set of accounts with their allocations.</summary>
  public class ProfileDefinition : IAllocationIdentifier
  {
    public ProfileDefinition(string name)
    {
      Account = name;
    }

    public string Account { get; }
    /// <summary>
    /// Keyed by the account object itself, so finding an allocation depends on AccountDefinition's
    /// equality; the values are the allocations given to SetAccount.
    /// </summary>
    public IDictionary<AccountDefinition, int> map { get; } = new Dictionary<AccountDefinition, int>();
    /// <summary>
    /// False for a profile with no accounts; otherwise every account must be Physical.
    /// </summary>
    public bool IsPhysicalProfile => map.Count > 0 && map.Keys.All(a => a.IsPhysicalAccount);

    public void SetAccount(AccountDefinition account, int allocation)
    {
      // Setting an account again replaces its allocation rather than adding a second entry.
      map[account] = allocation;
    }
  }

  /// <summary>The user's allocation profiles; the server defines none, so the list is empty.</summary>
  public class ProfileManager
  {
    public static ProfileManager Instance { get; } = new ProfileManager();

    /// <summary>
    /// A fresh empty array on each read, so HasProfile is false for any name.
    /// </summary>
    public IEnumerable<ProfileDefinition> Profiles => new ProfileDefinition[0];

    public bool HasProfile(string name)
    {
      return Profiles.Any(p => p.Account == name);
    }
  }

  public interface IAccountDetails
  {
    string Account { get; }
    string Currency { get; }
    bool IsEmptyAccount { get; }
    bool IsPhysicalAccount { get; }
    bool IsIGUSAccount { get; }
    bool IsBettingAccount { get; }
    bool IsCFDAccount { get; }
    /// <summary>The account may place trailing stops (permission TRAILING).</summary>
    bool TrailingStops { get; }
    string SiteType { get; }
    string WebSiteID { get; }
  }

  /// <summary>An account's details as the server gives them (35=UD); empty without an account.</summary>
  public class AccountDetails : IAccountDetails
  {
    public string Account { get; internal set; } = string.Empty;
    public string AccountName { get; internal set; }
    public string Currency { get; internal set; }
    public string AccountType { get; internal set; }
    /// <summary>
    /// Account starts as an empty string, so a details object built without one counts as empty.
    /// </summary>
    public bool IsEmptyAccount => string.IsNullOrEmpty(Account);
    public bool IsPhysicalAccount => AccountType == "Physical";
    public bool IsIGUSAccount => false;
    public string Permissions { get; internal set; } = string.Empty;
    public bool IsBettingAccount => AccountType == "Bet";
    public bool IsCFDAccount => AccountType == "CFD";
    /// <summary>
    /// Exact, case-sensitive match on the comma-separated entries: "TRADE,TRAILING" gives true,
    /// "TRADE, TRAILING" gives false because of the space, and an empty Permissions splits into one
    /// empty entry and gives false.
    /// </summary>
    public bool TrailingStops => Array.IndexOf(Permissions.Split(','), "TRAILING") >= 0;
    public string SiteType => AccountType;
    /// <summary>The stand-in's accounts belong to no web site.</summary>
    public string WebSiteID => null;

    public static bool IsIGUSAccountInstance(IAccountDetails details)
    {
      // A null details object counts as not IGUS.
      return details != null && details.IsIGUSAccount;
    }
  }

  public static class AccountDetailsExtensions
  {
    /// <summary>Reached through an IAccountDetails property named AccountDetails; the same as AccountDetails.IsIGUSAccountInstance.</summary>
    public static bool IsIGUSAccountInstance(this IAccountDetails self, IAccountDetails details)
    {
      // The receiver is ignored; only the argument is tested.
      return AccountDetails.IsIGUSAccountInstance(details);
    }
  }

  /// <summary>An account's details with the positions (and the deal ids) an edit is for.</summary>
  public class AccountAndPosObj
  {
    public AccountAndPosObj(IAccountDetails accountDetails, PositionDefinition position, List<string> dealIds)
    {
      AccountDetails = accountDetails;
      Positions = new List<PositionDefinition> { position };
      DealIds = dealIds;
    }

    public AccountAndPosObj(IAccountDetails accountDetails, List<OpenPositionDefinition> positions, List<string> dealIds)
    {
      AccountDetails = accountDetails;
      // Cast copies the open positions into a new list typed with their base class.
      Positions = positions.Cast<PositionDefinition>().ToList();
      DealIds = dealIds;
    }

    public IAccountDetails AccountDetails { get; }
    public List<PositionDefinition> Positions { get; }
    public List<string> DealIds { get; }
  }
}

namespace CALRIRIX.Business.AccountManagement.Accounts
{
  public class IdentifierNotFoundException : Exception
  {
    public IdentifierNotFoundException(string identifier, string message) : base(message)
    {
      Identifier = identifier;
    }

    public string Identifier { get; }
  }

  /// <summary>Looks an account's details up on the server (35=UC, answered by 35=UD).</summary>
  public class AccountDetailsService : IAccountDetailsService, IDisposable
  {
    /// <summary>
    /// Shared by every lookup; a change affects lookups started after it.
    /// </summary>
    public static int TimeoutMilliseconds = 10000;

    public IAsyncResult BeginAccountLookup(string account, AsyncCallback callback, object state)
    {
      var source = new TaskCompletionSource<AccountDetails>(state);
      Action<ServerConnection, FixMessage> handler = null;
      // The handler removes itself at its first matching reply, so one lookup completes from at
      // most one UD message.
      handler = (c, msg) =>
      {
        // Other message types and replies for other accounts are ignored; the account comparison
        // ignores case.
        if (msg.Get(FixTag.MsgType) != "UD" || !string.Equals(msg.Get(FixTag.Account), account, StringComparison.OrdinalIgnoreCase))
          return;
        ServerConnection.MessageReceived -= handler;
        // A Text field in the reply means the server did not find the account; the text becomes
        // the exception message.
        if (msg.Exists(FixTag.Text))
          source.TrySetException(new IdentifierNotFoundException(account, msg.Get(FixTag.Text)));
        else
          source.TrySetResult(new AccountDetails { Account = msg.Get(FixTag.Account), AccountName = msg.Get(FixTag.AccountName), Currency = msg.Get(FixTag.Currency), AccountType = msg.Get(FixTag.AccountType), Permissions = msg.Get(FixTag.Permissions) });
      };
      // Subscribed before the request is sent, so a reply that arrives at once is not missed.
      ServerConnection.MessageReceived += handler;
      var request = new FixMessage("UC");
      request.Set(FixTag.Account, account ?? string.Empty);
      ServerConnection.For(PositionsController.ServerName).Send(request);
      // The delay runs even after an answer; TrySetException then does nothing because the task is
      // already complete, so whichever of reply and timeout comes first decides the outcome.
      Task.Delay(TimeoutMilliseconds).ContinueWith(t =>
      {
        ServerConnection.MessageReceived -= handler;
        source.TrySetException(new IdentifierNotFoundException(account, "No answer for account " + account));
      });
      // The callback receives the task itself, which is the IAsyncResult that EndAccountLookup
      // expects.
      if (callback != null)
        source.Task.ContinueWith(t => callback(t));
      return source.Task;
    }

    /// <summary>Nothing to release: each lookup drops its subscription when answered or timed out.</summary>
    public void Dispose()
    {
    }

    public IAccountDetails EndAccountLookup(IAsyncResult result)
    {
      // Only a result from this class's BeginAccountLookup can be passed; any other IAsyncResult
      // fails this cast.
      var task = (Task<AccountDetails>)result;
      try
      {
        // Result blocks until the reply or the timeout if the lookup has not finished yet.
        return task.Result;
      }
      catch (AggregateException ex)
      {
        // The AggregateException from Result is unwrapped so callers can catch
        // IdentifierNotFoundException directly.
        throw ex.InnerException;
      }
    }
  }
}

namespace CALRIRIX.Business.BetInputAccountService
{
  /// <summary>Account details lookups with callbacks (on a worker thread).</summary>
  public class AccountRequester
  {
    public static AccountRequester Instance { get; } = new AccountRequester();

    public void GetDetailsForAccount(string account, Action<AccountManagement.AccountDetails> found, Action<string> notFound)
    {
      // A new service per call; it holds no state between lookups.
      var service = new AccountDetailsService();
      service.BeginAccountLookup(account, ar =>
      {
        try
        {
          // Cast back to the concrete class, which is what the service completes its task with.
          found((AccountManagement.AccountDetails)service.EndAccountLookup(ar));
        }
        catch (IdentifierNotFoundException ex)
        {
          // A not-found answer and a timeout both arrive here, with the account that was asked
          // for; other exceptions are not caught here.
          notFound(ex.Identifier);
        }
      }, null);
    }
  }
}
