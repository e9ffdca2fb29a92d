using System;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using Google.Protobuf;

namespace CALRIRIX.Business.Rest
{
  /// <summary>GETs of the broker's REST services (host and "http" port from ServerSettings), with
  /// protobuf bodies.</summary>
  public static class RestClient
  {
    public const string ServerName = "http";

    public static string BaseUrl =>
      string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/", ServerSettings.Host, ServerSettings.GetPort(ServerName));

    public static T Get<T>(string resource, MessageParser<T> parser) where T : IMessage<T>
    {
      using (var client = new WebClient())
      {
        client.Headers[HttpRequestHeader.Accept] = "application/x-protobuf";
        byte[] body = client.DownloadData(BaseUrl + resource);
        return parser.ParseFrom(body);
      }
    }

    /// <summary>GETs resource off the calling thread and hands the reply to callback; on a failure it logs
    /// and hands on the empty reply that whenFailed makes.</summary>
    public static void GetAsync<T>(string resource, MessageParser<T> parser, Func<T> whenFailed, Action<T> callback) where T : IMessage<T>
    {
      Task.Run(() =>
      {
        T response;
        try
        {
          response = Get(resource, parser);
        }
        catch (Exception ex)
        {
          Logger.Log(LogLevel.Error, "REST request failed: " + resource, ex);
          response = whenFailed();
        }
        callback?.Invoke(response);
      });
    }

    public static string Escape(string value)
    {
      return Uri.EscapeDataString(value ?? string.Empty);
    }
  }
}
