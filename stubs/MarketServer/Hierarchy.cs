// Stand-in for the broker's REST services (HTTP on loopback, protobuf bodies): the instrument
// hierarchy ("ETDs#exchange#type#symbol"), its projection, the instrument list, the account's
// exchange entitlements and the instrument updates (long poll; POST adds, removes or modifies).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using CALRIRIX.Protobuf.Models;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;

namespace MarketServer
{
  public class Hierarchy : IServerPart
  {
    public const string EtdRoot = "ETDs";

    private static readonly Dictionary<string, Action<HttpListenerContext>> s_paths =
      new Dictionary<string, Action<HttpListenerContext>>(StringComparer.OrdinalIgnoreCase);
    private readonly List<InstrumentUpdate> m_updates = new List<InstrumentUpdate>();
    private Server m_server;
    private HttpListener m_listener;
    private long m_sequence;

    /// <summary>Another part serves the paths that start with name ("web" for web/..., see WebPages).</summary>
    public static void RegisterPath(string name, Action<HttpListenerContext> serve)
    {
      lock (s_paths)
        s_paths[name] = serve;
    }

    public void Start(Server server)
    {
      m_server = server;
      int port = server.RequestedPort("http");
      if (port == 0)
      {
        // HttpListener takes no port 0: borrow a free one from the system.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
      }
      m_listener = new HttpListener();
      m_listener.Prefixes.Add("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/");
      m_listener.Start();
      server.Announce("http", port);
      new Thread(Listen) { IsBackground = true, Name = "http" }.Start();
    }

    private void Listen()
    {
      while (m_listener.IsListening)
      {
        HttpListenerContext context;
        try
        {
          context = m_listener.GetContext();
        }
        catch (Exception)
        {
          return;
        }
        ThreadPool.QueueUserWorkItem(state => Serve(context));
      }
    }

    private void Serve(HttpListenerContext context)
    {
      if (context.Response.StatusCode == 411)
        return; // answered and closed already: HttpListener itself refuses a POST without a length
      var query = context.Request.QueryString;
      try
      {
        IMessage reply;
        switch (context.Request.Url.AbsolutePath.Trim('/'))
        {
          case "hierarchy":
            reply = GetHierarchy(query["path"] ?? "", int.Parse(query["depth"] ?? "1", CultureInfo.InvariantCulture));
            break;
          case "projection":
            reply = GetProjection(query["path"] ?? "", int.Parse(query["limit"] ?? "1000", CultureInfo.InvariantCulture));
            break;
          case "instruments":
            var list = new InstrumentList();
            list.Instruments.AddRange(Snapshot().Select(ToMessage));
            reply = list;
            break;
          case "exchanges":
            reply = GetEntitlements();
            break;
          case "instrumentupdates":
            reply = context.Request.HttpMethod == "POST" ? Apply(query) : WaitForUpdates(long.Parse(query["after"] ?? "-1", CultureInfo.InvariantCulture));
            break;
          default:
            Action<HttpListenerContext> serve;
            lock (s_paths)
              s_paths.TryGetValue(context.Request.Url.AbsolutePath.Trim('/').Split('/')[0], out serve);
            if (serve != null)
            {
              serve(context);
              return;
            }
            context.Response.StatusCode = 404;
            context.Response.Close();
            return;
        }
        byte[] body = reply.ToByteArray();
        context.Response.ContentType = "application/x-protobuf";
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
      }
      catch (Exception ex)
      {
        context.Response.StatusCode = 400;
        context.Response.StatusDescription = ex.Message.Replace('\n', ' ').Replace('\r', ' ');
        context.Response.Close();
      }
    }

    private List<InstrumentData> Snapshot()
    {
      lock (m_server.Data.Instruments)
        return m_server.Data.Instruments.ToList();
    }

    private static bool IsEtd(InstrumentData i)
    {
      return i.Type == "Future" || i.Type == "Spread";
    }

    private static string PathOf(InstrumentData i)
    {
      // Only exchange-traded derivatives are in the hierarchy; other paths reach no REST tree.
      return IsEtd(i) ? string.Join("#", EtdRoot, i.Exchange, i.Type, i.Symbol) : string.Join("#", i.Exchange, i.Type, i.Symbol);
    }

    /// <summary>The tree from the top down to path, then depth levels below it; a branch at the
    /// depth limit is an empty struct, an instrument a struct with its "securityDescription".</summary>
    private HierarchyResponse GetHierarchy(string path, int depth)
    {
      var levels = path.Length == 0 ? new string[0] : path.Split('#');
      var instruments = Snapshot().Where(IsEtd)
        .Select(i => new { Instrument = i, Path = PathOf(i).Split('#') })
        .Where(x => levels.Select((l, n) => n < x.Path.Length - 1 && x.Path[n] == l).All(b => b))
        .ToList();
      var top = new Struct();
      foreach (var x in instruments)
      {
        var node = top;
        int limit = levels.Length + Math.Max(depth, 1);
        for (int n = 0; n < x.Path.Length && n < limit; n++)
        {
          bool leaf = n == x.Path.Length - 1;
          Value child;
          if (!node.Fields.TryGetValue(x.Path[n], out child))
          {
            child = Value.ForStruct(new Struct());
            node.Fields[x.Path[n]] = child;
          }
          if (leaf)
            child.StructValue.Fields["securityDescription"] = Value.ForString(x.Instrument.Name);
          node = child.StructValue;
        }
      }
      return new HierarchyResponse { Path = path, Tree = new HierarchyTree { Tree = top } };
    }

    private HierarchyProjectionResponse GetProjection(string path, int limit)
    {
      var prefix = path.Split('#');
      var tree = new HierarchyProjectionTree();
      foreach (var i in Snapshot().Where(IsEtd).Where(i => PathOf(i).Split('#').Take(prefix.Length).SequenceEqual(prefix)).Take(limit))
      {
        tree.Items.Add(new HierarchyProjection
        {
          EtdsProjection = new ETDsProjection
          {
            InstrumentIdentifier = new InstrumentIdentifier { Value = i.Symbol },
            Name = i.Name,
            Isin = "",
            Currency = i.Currency,
            Exchange = i.Exchange,
            ExpiryDate = i.Expiry?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? ""
          }
        });
      }
      return new HierarchyProjectionResponse { Path = path, Tree = tree };
    }

    private static Instrument ToMessage(InstrumentData i)
    {
      return new Instrument
      {
        Identifier = new InstrumentIdentifier { Value = i.Symbol },
        SecurityDescription = i.Name,
        Exchange = i.Exchange,
        InstrumentType = i.Type,
        Currency = i.Currency,
        Isin = "",
        ExpiryDate = i.Expiry?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "",
        TickSize = i.TickSize
      };
    }

    /// <summary>Public exchanges are open to all; the others as the master account lists them.</summary>
    private ExchangeEntitlementList GetEntitlements()
    {
      var doc = XDocument.Load(m_server.Data.SourcePath);
      var master = doc.Root.Element("Accounts").Elements("Account").FirstOrDefault(a => (string)a.Attribute("type") == "Master");
      var listed = ((string)master?.Attribute("exchanges") ?? "").Split(',');
      var permissions = ((string)master?.Attribute("permissions") ?? "").Split(',');
      var result = new ExchangeEntitlementList();
      foreach (var e in doc.Root.Element("Exchanges")?.Elements("Exchange") ?? Enumerable.Empty<XElement>())
      {
        string id = (string)e.Attribute("id");
        bool isPublic = (bool?)e.Attribute("public") ?? false;
        bool entitled = isPublic || listed.Contains(id);
        result.Exchanges.Add(new ExchangeEntitlement
        {
          ExchangeId = id,
          DisplayName = (string)e.Attribute("name") ?? id,
          PublicHierarchy = isPublic,
          VisibleInstruments = true,
          Tradable = entitled && permissions.Contains("TRADE"),
          PermissionLevel1 = entitled && permissions.Contains("L1"),
          PermissionLevel2 = entitled && permissions.Contains("L2")
        });
      }
      return result;
    }

    /// <summary>Updates after the given sequence, waiting up to 20 s for one; -1 asks only for the
    /// current sequence (an update without instrument).</summary>
    private InstrumentUpdateList WaitForUpdates(long after)
    {
      var result = new InstrumentUpdateList();
      lock (m_updates)
      {
        if (after < 0)
        {
          result.Updates.Add(new InstrumentUpdate { Sequence = m_sequence });
          return result;
        }
        var deadline = DateTime.UtcNow.AddSeconds(20);
        while (!m_updates.Any(u => u.Sequence > after) && DateTime.UtcNow < deadline)
          Monitor.Wait(m_updates, TimeSpan.FromSeconds(1));
        result.Updates.AddRange(m_updates.Where(u => u.Sequence > after));
      }
      return result;
    }

    /// <summary>action=add (symbol, name, exchange, type, currency, expiry yyyy-MM-dd), remove
    /// (symbol) or modify (symbol and the fields to change).</summary>
    private InstrumentUpdateList Apply(System.Collections.Specialized.NameValueCollection query)
    {
      string action = query["action"], symbol = query["symbol"];
      var instruments = m_server.Data.Instruments;
      InstrumentUpdate update;
      lock (instruments)
      {
        var existing = instruments.FirstOrDefault(i => string.Equals(i.Symbol, symbol, StringComparison.OrdinalIgnoreCase));
        if (action == "add" && existing == null)
        {
          var added = new InstrumentData
          {
            Symbol = symbol, Name = query["name"] ?? symbol, Exchange = query["exchange"] ?? "", Type = query["type"] ?? "Equity",
            Currency = query["currency"] ?? "", ScaleFactor = 1, TickSize = 0.01, StartPrice = 1, Period = "", Status = "Open",
            Expiry = string.IsNullOrEmpty(query["expiry"]) ? (DateTime?)null : DateTime.ParseExact(query["expiry"], "yyyy-MM-dd", CultureInfo.InvariantCulture)
          };
          instruments.Add(added);
          update = new InstrumentUpdate { HierarchyPath = PathOf(added), Instrument = ToMessage(added) };
        }
        else if (action == "remove" && existing != null)
        {
          instruments.Remove(existing);
          update = new InstrumentUpdate { OldHierarchyPath = PathOf(existing), Instrument = ToMessage(existing) };
        }
        else if (action == "modify" && existing != null)
        {
          string oldPath = PathOf(existing);
          existing.Name = query["name"] ?? existing.Name;
          existing.Exchange = query["exchange"] ?? existing.Exchange;
          existing.Type = query["type"] ?? existing.Type;
          update = new InstrumentUpdate { OldHierarchyPath = oldPath, HierarchyPath = PathOf(existing), Instrument = ToMessage(existing) };
        }
        else
          throw new ArgumentException("cannot " + action + " " + symbol);
      }
      var result = new InstrumentUpdateList();
      lock (m_updates)
      {
        update.Sequence = ++m_sequence;
        m_updates.Add(update);
        Monitor.PulseAll(m_updates);
        result.Updates.Add(update);
      }
      return result;
    }
  }
}
