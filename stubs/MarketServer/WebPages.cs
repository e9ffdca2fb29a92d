// Stand-in for the broker's web servers (HTTP, beside the REST services): the REST session (POST
// session: tokens in the CST and X-SECURITY-TOKEN headers) and the pages of the web page window, one
// small HTML page each: web/tickchart (the chart application), web/news and web/fundamentals
// (?symbol=&token=, the token being the AES news token of the protocol: a token naming no known account
// is redirected (302) to web/login, an unknown symbol is 404, fundamentals of a non-equity fail (500)),
// web/help?area=, web/myaccount, web/tradecorrection and web/login. Other web/ paths are 404.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace MarketServer
{
  public class WebPages : IServerPart
  {
    private Server m_server;

    public void Start(Server server)
    {
      m_server = server;
      Hierarchy.RegisterPath("session", OpenSession);
      Hierarchy.RegisterPath("web", Serve);
    }

    private static void OpenSession(HttpListenerContext context)
    {
      context.Response.AddHeader("CST", Guid.NewGuid().ToString("N"));
      context.Response.AddHeader("X-SECURITY-TOKEN", Guid.NewGuid().ToString("N"));
      context.Response.Close();
    }

    private void Serve(HttpListenerContext context)
    {
      var query = context.Request.QueryString;
      var response = context.Response;
      try
      {
        string page = context.Request.Url.AbsolutePath.Trim('/').Substring(3).Trim('/').ToLowerInvariant();
        switch (page)
        {
          case "tickchart":
            Write(response, "Tick Chart", "Tick chart application: the window chooses the instrument and theme.");
            break;
          case "news":
          case "fundamentals":
            string account = AccountOfNewsToken(query["token"]);
            if (!m_server.Data.Accounts.Any(a => a.Id == account))
            {
              response.Redirect("/web/login");
              response.Close();
              break;
            }
            InstrumentData i = m_server.Data.Find(query["symbol"] ?? "");
            if (i == null)
            {
              Fail(response, 404, "No such instrument");
              break;
            }
            if (page == "fundamentals" && i.Type != "Equity")
              throw new InvalidOperationException("No fundamentals for a " + i.Type);
            Write(response, i.Name + (page == "news" ? " - News" : " - Fundamentals"),
              string.Format(CultureInfo.InvariantCulture, "{0} ({1}), {2}, {3} {4}, market {5}. For account {6}.",
                i.Name, i.Symbol, i.Exchange, i.Type, i.Currency, i.Status, account));
            break;
          case "help":
            Write(response, "Help - " + query["area"], "Help on " + query["area"] + ".");
            break;
          case "myaccount":
            Write(response, "My Account", "Accounts: " + string.Join(", ", m_server.Data.Accounts.Select(a => a.Id + " " + a.Name)) + ".");
            break;
          case "tradecorrection":
            Write(response, "Trade Correction", "Send a trade correction request for the selected positions.");
            break;
          case "login":
            Write(response, "Log in", "The session has ended: log in again.");
            break;
          default:
            Fail(response, 404, "No such page");
            break;
        }
      }
      catch (Exception ex)
      {
        Fail(response, 500, ex.Message);
      }
    }

    /// <summary>The account of a news token: hex of AES-128 (zero key, ECB) of account + ddMMyyyyHHmmss.</summary>
    private static string AccountOfNewsToken(string token)
    {
      try
      {
        byte[] data = Enumerable.Range(0, token.Length / 2).Select(n => Convert.ToByte(token.Substring(n * 2, 2), 16)).ToArray();
        using (var aes = new RijndaelManaged { Key = new byte[16], Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 })
        {
          string text = Encoding.ASCII.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
          return text.Length > 14 ? text.Substring(0, text.Length - 14) : null;
        }
      }
      catch (Exception)
      {
        return null;
      }
    }

    private static void Fail(HttpListenerResponse response, int status, string message)
    {
      response.StatusCode = status;
      Write(response, status + " " + message, message);
    }

    private static void Write(HttpListenerResponse response, string title, string text)
    {
      byte[] body = Encoding.UTF8.GetBytes("<html><head><title>" + WebUtility.HtmlEncode(title) + "</title></head><body><p>"
                                           + WebUtility.HtmlEncode(text) + "</p></body></html>");
      response.ContentType = "text/html; charset=utf-8";
      response.ContentLength64 = body.Length;
      response.OutputStream.Write(body, 0, body.Length);
      response.Close();
    }
  }
}
