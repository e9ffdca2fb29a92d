using CALRIRIX.Business.Rest.Session;

namespace IG.L2.FrontEnd.DealingRest.TokenManagement
{
  /// <summary>The older way to the REST session's tokens, by header name (null for an unknown header or
  /// while there is no session).</summary>
  public static class L2DealerTokenManager
  {
    public static SecurityToken GetSecurityToken(string headerName)
    {
      SessionToken token = headerName == MainSessionView.CstHeader ? MainSessionView.Instance.CST
        : headerName == MainSessionView.XstHeader ? MainSessionView.Instance.XST : null;
      return token == null ? null : new SecurityToken(token);
    }
  }

  public class SecurityToken
  {
    public SecurityToken(SessionToken parameter)
    {
      Parameter = parameter;
    }

    public SessionToken Parameter { get; }
  }

  public static class AccountSecurityToken
  {
    public const string HeaderName = MainSessionView.XstHeader;
  }

  public static class ClientSecurityToken
  {
    public const string HeaderName = MainSessionView.CstHeader;
  }
}
