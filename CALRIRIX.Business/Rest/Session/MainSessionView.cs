namespace CALRIRIX.Business.Rest.Session
{
  /// <summary>The user's session: what the master account is allowed (MiFID II: permission MIFID2).</summary>
  public class MainSessionView
  {
    public static MainSessionView Instance { get; } = new MainSessionView();

    public static string MifidIIErrorMessage => "Trading is not available: the account is not MiFID II compliant.";

    public bool IsMifid2Compliant => AccountManager.Instance.MasterAccount?.HasPermission("MIFID2") == true;
  }
}
