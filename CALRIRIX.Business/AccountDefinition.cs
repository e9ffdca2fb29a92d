using System;

namespace CALRIRIX.Business
{
  /// <summary>A trading account of the user, as the server describes it.</summary>
  public class AccountDefinition : AccountManagement.IAllocationIdentifier
  {
    public AccountDefinition(string account)
    {
      Account = account;
    }

    /// <summary>The account's identifier (what orders name).</summary>
    public string Account { get; }

    /// <summary>The account's name, shown beside its identifier.</summary>
    public string AccountID { get; internal set; }

    public string Currency { get; internal set; }

    /// <summary>Master, CFD or Physical.</summary>
    public string AccountType { get; internal set; }

    public string[] Permissions { get; internal set; } = new string[0];

    public bool IsPhysicalAccount => AccountType == "Physical";

    public bool HasPermission(string permission)
    {
      return Array.IndexOf(Permissions, permission) >= 0;
    }
  }

  /// <summary>The master account that holds the user's sub-accounts.</summary>
  public class MasterAccountDefinition : AccountDefinition
  {
    public MasterAccountDefinition(string account) : base(account)
    {
    }
  }
}
