using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business
{
  /// <summary>
  /// The stock indices the server offers (35=UI answered by one UJ per index, then a UJ with
  /// LastPositionInStatus=Y), downloaded once at first use; an index's constituents are asked for on
  /// request (UI with the index key in SecurityID) and handed to the callback when the last UJ has come.
  /// </summary>
  public static class IndicesManager
  {
    public const string IndicesRequest = "UI";
    public const string IndicesReply = "UJ";

    public class StockIndex
    {
      public string Name;
      public int GroupSortIndex;
      public Image Image;
      public string[] StockSymbols = new string[0];
    }

    private static readonly Dictionary<string, List<string>> s_incoming = new Dictionary<string, List<string>>();
    private static readonly Dictionary<string, StringDelegate> s_requests = new Dictionary<string, StringDelegate>();

    public static readonly object SyncRoot = new object();
    public static IDictionary<string, StockIndex> Indices { get; } = new Dictionary<string, StockIndex>();
    public static bool IndicesDownloadedEventRaised { get; private set; }
    public static event Action IndicesDownloaded;

    static IndicesManager()
    {
      ServerConnection.MessageReceived += OnMessage;
      ServerConnection.For(InstrumentDefinitionService.ServerName).Send(new FixMessage(IndicesRequest));
    }

    /// <summary>Asks for the constituents of an index; the callback gets the key once Indices[key].StockSymbols holds them.</summary>
    public static void RequestIndex(string key, StringDelegate callback)
    {
      lock (SyncRoot)
      {
        s_requests[key] = callback;
        s_incoming[key] = new List<string>();
      }
      var msg = new FixMessage(IndicesRequest);
      msg.Set(FixTag.SecurityID, key);
      ServerConnection.For(InstrumentDefinitionService.ServerName).Send(msg);
    }

    private static void OnMessage(ServerConnection connection, FixMessage msg)
    {
      if (msg.Get(FixTag.MsgType) != IndicesReply)
        return;
      string key = msg.Get(FixTag.SecurityID);
      bool last = msg.Get(FixTag.LastPositionInStatus) == "Y";
      StringDelegate callback = null;
      lock (SyncRoot)
      {
        if (!msg.Exists(FixTag.Symbol))
        {
          if (!last)
            Indices[key] = new StockIndex { Name = msg.Get(FixTag.SecurityDesc), GroupSortIndex = int.Parse(msg.Get(FixTag.Ref), CultureInfo.InvariantCulture) };
        }
        else if (s_incoming.ContainsKey(key))
          s_incoming[key].Add(msg.Get(FixTag.Symbol));
        if (last && s_requests.TryGetValue(key, out callback))
        {
          Indices[key].StockSymbols = s_incoming[key].ToArray();
          s_requests.Remove(key);
          s_incoming.Remove(key);
        }
      }
      if (callback != null)
        callback(key);
      else if (last && key.Length == 0)
      {
        IndicesDownloadedEventRaised = true;
        IndicesDownloaded?.Invoke();
      }
    }
  }
}
