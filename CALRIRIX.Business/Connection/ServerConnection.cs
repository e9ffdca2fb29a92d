using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.Business
{
  /// <summary>
  /// The FIX session to one of the broker's servers (host and port from ServerSettings). It connects
  /// and logs on at first use; when the link drops it reconnects in the background and raises
  /// Reconnected, so that its users send their requests and subscriptions again.
  /// Messages are raised on the connection's reader thread.
  /// </summary>
  public class ServerConnection
  {
    private static readonly Dictionary<string, ServerConnection> s_connections = new Dictionary<string, ServerConnection>();

    private readonly object m_lock = new object();
    private TcpClient m_client;
    private Stream m_stream;
    private int m_seqNum;
    private bool m_reconnecting;
    private bool m_closed;

    /// <summary>Every message from any server.</summary>
    public static event Action<ServerConnection, FixMessage> MessageReceived;

    /// <summary>A dropped connection is back (logged on again): requests must be sent again.</summary>
    public static event Action<ServerConnection> Reconnected;

    /// <summary>An open connection dropped (it is being reconnected).</summary>
    public static event Action<ServerConnection> ConnectionLost;

    public static int ConnectTimeoutMilliseconds = 3000;
    public static int ReconnectIntervalMilliseconds = 250;

    private ServerConnection(string host, int port)
    {
      Host = host;
      Port = port;
    }

    public string Host { get; }
    public int Port { get; }

    public bool IsConnected
    {
      get { lock (m_lock) return m_stream != null; }
    }

    /// <summary>The connection to the named server (one per host and port).</summary>
    public static ServerConnection For(string serverName)
    {
      string host = ServerSettings.Host;
      int port = ServerSettings.GetPort(serverName);
      string key = host + ":" + port;
      lock (s_connections)
      {
        ServerConnection connection;
        if (!s_connections.TryGetValue(key, out connection))
          s_connections[key] = connection = new ServerConnection(host, port);
        return connection;
      }
    }

    /// <summary>Closes every connection for good (program exit, or settings pointing elsewhere).</summary>
    public static void CloseAll()
    {
      lock (s_connections)
      {
        foreach (var connection in s_connections.Values)
          connection.Close();
        s_connections.Clear();
      }
    }

    /// <summary>Sends a message, connecting first if needed. False when the server can't be reached;
    /// the connection then keeps trying and raises Reconnected when it is back.</summary>
    public bool Send(FixMessage msg)
    {
      if (!IsConnected && !Connect())
      {
        StartReconnecting();
        return false;
      }
      lock (m_lock)
      {
        if (m_stream == null)
          return false;
        if (!msg.Exists(FixTag.BeginString))
          msg.Set(FixTag.BeginString, FixMessage.DefaultBeginString);
        msg.Set(FixTag.SenderCompID, ServerSettings.UserName);
        msg.Set(FixTag.MsgSeqNum, (++m_seqNum).ToString());
        msg.Set(FixTag.SendingTime, DateTime.UtcNow.ToString("yyyyMMdd-HH:mm:ss.fff"));
        byte[] bytes = msg.ToBytes();
        try
        {
          m_stream.Write(bytes, 0, bytes.Length);
          return true;
        }
        catch (Exception ex)
        {
          Logger.LogError("Sending to " + Host + ":" + Port + " failed", ex);
        }
      }
      Lost(m_client);
      return false;
    }

    private bool Connect()
    {
      lock (m_lock)
      {
        if (m_closed)
          return false;
        if (m_stream != null)
          return true;
        var client = new TcpClient();
        try
        {
          var result = client.BeginConnect(Host, Port, null, null);
          if (!result.AsyncWaitHandle.WaitOne(ConnectTimeoutMilliseconds) || !client.Connected)
          {
            client.Close();
            return false;
          }
          client.EndConnect(result);
          client.NoDelay = true;
          m_client = client;
          m_stream = client.GetStream();
          m_seqNum = 0;
        }
        catch (Exception)
        {
          client.Close();
          return false;
        }
        var logon = new FixMessage("A");
        logon.Set(FixTag.SenderCompID, ServerSettings.UserName);
        logon.Set(FixTag.MsgSeqNum, (++m_seqNum).ToString());
        logon.Set(FixTag.HeartBtInt, "30");
        byte[] bytes = logon.ToBytes();
        m_stream.Write(bytes, 0, bytes.Length);
        var reader = new Thread(() => ReadLoop(client, m_stream)) { IsBackground = true, Name = "FIX " + Host + ":" + Port };
        reader.Start();
        return true;
      }
    }

    private void ReadLoop(TcpClient client, Stream stream)
    {
      try
      {
        FixMessage msg;
        while ((msg = FixMessage.Read(stream)) != null)
        {
          try
          {
            MessageReceived?.Invoke(this, msg);
          }
          catch (Exception ex)
          {
            Logger.LogError("A listener failed on " + msg, ex);
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogInfo("Connection to " + Host + ":" + Port + " lost: " + ex.Message);
      }
      Lost(client);
    }

    private void Lost(TcpClient client)
    {
      lock (m_lock)
      {
        if (client == null || m_client != client)
          return; // already handled
        m_stream = null;
        m_client = null;
        try { client.Close(); } catch (Exception) { }
      }
      ConnectionLost?.Invoke(this);
      StartReconnecting();
    }

    private void StartReconnecting()
    {
      lock (m_lock)
      {
        if (m_reconnecting || m_closed)
          return;
        m_reconnecting = true;
      }
      new Thread(() =>
      {
        while (true)
        {
          Thread.Sleep(ReconnectIntervalMilliseconds);
          lock (m_lock)
          {
            if (m_closed)
            {
              m_reconnecting = false;
              return;
            }
          }
          if (Connect())
            break;
        }
        lock (m_lock)
          m_reconnecting = false;
        Logger.LogInfo("Reconnected to " + Host + ":" + Port);
        Reconnected?.Invoke(this);
      }) { IsBackground = true, Name = "reconnect " + Host + ":" + Port }.Start();
    }

    private void Close()
    {
      TcpClient client;
      lock (m_lock)
      {
        m_closed = true;
        client = m_client;
        m_client = null;
        m_stream = null;
      }
      if (client != null)
        client.Close();
    }
  }
}
