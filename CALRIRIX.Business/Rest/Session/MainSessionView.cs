using System;
using System.Net;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.Business.Rest.Session
{
  /// <summary>The user's session with the broker's REST services (POST "session" at the first use): its
  /// client token (CST) and account token (X-SECURITY-TOKEN), null while no session could be opened.</summary>
  public class MainSessionView
  {
    public const string CstHeader = "CST";
    public const string XstHeader = "X-SECURITY-TOKEN";

    private static readonly MainSessionView s_instance = new MainSessionView();
    private SessionToken m_cst, m_xst;

    public static MainSessionView Instance => s_instance;

    public SessionToken CST { get { Open(); return m_cst; } }
    public SessionToken XST { get { Open(); return m_xst; } }

    /// <summary>The loopback servers keep the MiFID II order records, so every session is compliant.</summary>
    public bool IsMifid2Compliant => true;

    public static string MifidIIErrorMessage => "Trading is not available: the session is not MiFID II compliant.";

    public static SessionState SessionState { get; } = new SessionState();

    private void Open()
    {
      lock (this)
      {
        if (m_cst != null)
          return;
        try
        {
          using (var client = new WebClient())
          {
            client.UploadString(RestClient.BaseUrl + "session?user=" + RestClient.Escape(ServerSettings.UserName), "");
            m_xst = new SessionToken(XstHeader, client.ResponseHeaders[XstHeader]);
            m_cst = new SessionToken(CstHeader, client.ResponseHeaders[CstHeader]);
          }
        }
        catch (Exception ex)
        {
          Logger.Log(LogLevel.Error, "Cannot open the REST session", ex);
        }
      }
    }
  }
}
