// Stand-in for the broker's servers: listens on loopback, reads FIX 4.2 messages from each client and
// hands them to the handler registered for their MsgType. Request handlers live in their own files as
// IServerPart classes (see ReferenceData.cs, Prices.cs); each registers its handlers in Start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  /// <summary>A piece of the server (request handlers, extra listeners). Every non-abstract class that
  /// implements it is created at start and its Start called once the FIX listener runs.</summary>
  public interface IServerPart
  {
    void Start(Server server);
  }

  public class Server
  {
    private readonly Dictionary<string, Action<ClientSession, FixMessage>> m_handlers =
      new Dictionary<string, Action<ClientSession, FixMessage>>();
    private readonly List<ClientSession> m_sessions = new List<ClientSession>();
    private readonly Dictionary<string, int> m_requestedPorts;
    private TcpListener m_listener;
    private int m_nextSessionId;

    public Server(MarketData data, IDictionary<string, int> ports, int tickMilliseconds)
    {
      Data = data;
      m_requestedPorts = new Dictionary<string, int>(ports, StringComparer.OrdinalIgnoreCase);
      TickMilliseconds = tickMilliseconds;
    }

    public MarketData Data { get; }
    public int TickMilliseconds { get; }
    public int FixPort { get; private set; }

    /// <summary>The instruments the server knows (symbol, name, exchange, type, ...).</summary>
    public IReadOnlyList<InstrumentData> Instruments => Data.Instruments;

    public event Action<ClientSession> SessionClosed;

    /// <summary>The port asked for a named listener ("fix", "http", ...); 0 = any free port.</summary>
    public int RequestedPort(string name)
    {
      int port;
      return m_requestedPorts.TryGetValue(name, out port) ? port : 0;
    }

    /// <summary>Prints the parseable start line of a listener: "LISTENING name port".</summary>
    public void Announce(string name, int port)
    {
      lock (Console.Out)
        Console.WriteLine("LISTENING {0} {1}", name, port);
    }

    public void RegisterHandler(string msgType, Action<ClientSession, FixMessage> handler)
    {
      lock (m_handlers)
        m_handlers[msgType] = handler;
    }

    public ClientSession[] Sessions
    {
      get { lock (m_sessions) return m_sessions.ToArray(); }
    }

    public void Start()
    {
      m_listener = new TcpListener(IPAddress.Loopback, RequestedPort("fix"));
      m_listener.Start();
      FixPort = ((IPEndPoint)m_listener.LocalEndpoint).Port;
      Announce("fix", FixPort);

      foreach (var type in typeof(Server).Assembly.GetTypes()
        .Where(t => typeof(IServerPart).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
        .OrderBy(t => t.FullName))
      {
        ((IServerPart)Activator.CreateInstance(type)).Start(this);
      }

      new Thread(AcceptLoop) { IsBackground = true, Name = "accept" }.Start();
      lock (Console.Out)
        Console.WriteLine("READY");
    }

    /// <summary>Closes every client connection (the "drop" command): clients see the link fail.</summary>
    public void DropAll()
    {
      foreach (var s in Sessions)
        s.Close();
    }

    public void Stop()
    {
      m_listener?.Stop();
      DropAll();
    }

    private void AcceptLoop()
    {
      while (true)
      {
        TcpClient client;
        try
        {
          client = m_listener.AcceptTcpClient();
        }
        catch (Exception)
        {
          return;
        }
        var session = new ClientSession(Interlocked.Increment(ref m_nextSessionId), client);
        session.Closed += OnSessionClosed;
        lock (m_sessions)
          m_sessions.Add(session);
        new Thread(() => ReadLoop(session)) { IsBackground = true, Name = "session " + session.Id }.Start();
      }
    }

    private void OnSessionClosed(ClientSession session)
    {
      lock (m_sessions)
        m_sessions.Remove(session);
      SessionClosed?.Invoke(session);
    }

    private void ReadLoop(ClientSession session)
    {
      try
      {
        FixMessage msg;
        while ((msg = session.Read()) != null)
          Dispatch(session, msg);
      }
      catch (Exception ex)
      {
        if (session.IsOpen)
          Console.Error.WriteLine("session {0}: {1}", session.Id, ex.Message);
      }
      session.Close();
    }

    private void Dispatch(ClientSession session, FixMessage msg)
    {
      string msgType = msg.Get(FixTag.MsgType);
      Action<ClientSession, FixMessage> handler;
      lock (m_handlers)
        m_handlers.TryGetValue(msgType, out handler);
      if (handler == null)
      {
        Reject(session, msg, "Unsupported message type " + msgType, 3);
        return;
      }
      try
      {
        handler(session, msg);
      }
      catch (Exception ex)
      {
        Reject(session, msg, ex.Message, 0);
      }
    }

    /// <summary>Business message reject (35=j) for a request the server cannot serve.</summary>
    public static void Reject(ClientSession session, FixMessage request, string text, int reason)
    {
      var reply = new FixMessage("j");
      reply.Set(FixTag.RefMsgType, request.Get(FixTag.MsgType));
      reply.Set(FixTag.BusinessRejectReason, reason.ToString());
      reply.Set(FixTag.Text, text);
      if (request.Exists(FixTag.ClOrdID))
        reply.Set(FixTag.ClOrdID, request.Get(FixTag.ClOrdID));
      if (request.Exists(FixTag.MsgSeqNum))
        reply.Set(FixTag.BusinessRejectRefID, request.Get(FixTag.MsgSeqNum));
      session.Send(reply);
    }
  }
}
