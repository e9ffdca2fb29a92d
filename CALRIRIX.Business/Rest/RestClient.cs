using System;
using System.Globalization;
using System.Net;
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

    public static string Escape(string value)
    {
      return Uri.EscapeDataString(value ?? string.Empty);
    }
  }
}
