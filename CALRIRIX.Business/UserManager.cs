using System;

namespace CALRIRIX.Business
{
  /// <summary>The logged-on user: name (from Servers.xml), the server that serves user requests,
  /// and the user's account.</summary>
  public interface IUserManager : IDisposable
  {
    bool IsBetInputUser { get; }
    bool BetInputUser { get; }
    bool IGUser { get; }
    bool HasFeature(string feature);
    bool HasFeatureFlag(string flag);
  }

  public class UserManager : IDisposable, IUserManager
  {
    private static readonly UserManager s_instance = new UserManager();

    public static UserManager Instance => s_instance;

    /// <summary>True when an account of the user may enter bets.</summary>
    public static bool IsBetInputUser => AccountManager.Instance.BetInputUser;
    bool IUserManager.IsBetInputUser => IsBetInputUser;
    public bool BetInputUser => IsBetInputUser;

    private static int s_nextOrderId;

    /// <summary>A client order id (11) not used before by this program.</summary>
    public static string NewClientOrderID => "EP" + DateTime.UtcNow.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture)
      + "-" + System.Threading.Interlocked.Increment(ref s_nextOrderId);

    /// <summary>The server name user-level requests go to (Servers.xml; unlisted names use "fix").</summary>
    public static string UserManagerServerName => "UserManager";

    /// <summary>The user's (master) account.</summary>
    public static string AccountStatic => AccountManager.Instance.Account;

    public static bool IsIGUser => AccountManager.Instance.IGUser;

    public string UserName => ServerSettings.UserName;

    public bool IGUser => IsIGUser;

    /// <summary>A feature of the user: a permission of one of the user's accounts (BetInput, SingleAccountMode, ...).</summary>
    public bool HasFeature(string feature)
    {
      return AccountManager.Instance.HasPermission(feature.ToUpperInvariant());
    }

    public bool HasFeatureFlag(string flag)
    {
      return HasFeature(flag);
    }

    /// <summary>Callers reach the user through the account manager's instance: there is one user.</summary>
    public static explicit operator UserManager(AccountManager accountManager)
    {
      return Instance;
    }

    public void Dispose()
    {
    }
  }
}
