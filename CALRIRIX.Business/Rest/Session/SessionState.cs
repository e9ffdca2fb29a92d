namespace CALRIRIX.Business.Rest.Session
{
  /// <summary>What the REST session says of the user's current account.</summary>
  public class SessionState
  {
    public SessionAccount CurrentAccount { get; } = new SessionAccount();
  }
}
