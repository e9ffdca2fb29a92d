namespace CALRIRIX.Business.Rest.Session
{
  public class SessionAccount
  {
    /// <summary>A limited-risk account (permission LIMITEDRISK) may only hold positions with a guaranteed stop.</summary>
    public bool LimitedRisk => AccountManager.Instance.HasPermission("LIMITEDRISK");
  }
}
