/*
 * Listens for spreadsheet add-ins on loopback. An accept thread names each client "ClientN",
 * stores a line writer for it and starts a reader thread. Each reader raises DataReceived for
 * every non-blank line and removes its client when the stream ends or fails. Writers are shared by
 * the accept, reader and sending threads under a lock on the dictionary. Dispose stops the
 * listener and closes every stream, which ends the reader threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CALRIRIX.Business;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace L2AutoTradeCommn
{
  /// <summary>
  /// Raised as CONNECTING on start, CONNECTED and DISCONNECTED per client, and DISCONNECTED_ALL on
  /// Dispose.
  /// </summary>
  public enum ConnectionStatus
  {
    CONNECTING,
    CONNECTED,
    DISCONNECTED,
    DISCONNECTED_ALL
  }

  public class ConnectionStatusEventArgs : EventArgs
  {
    public ConnectionStatusEventArgs(ConnectionStatus status, string clientID)
    {
      Status = status;
      ClientID = clientID;
    }

    public ConnectionStatus Status { get; }
    public string ClientID { get; }
  }

  /// <summary>
  /// The program's end of the link with the spreadsheet add-ins: listens on loopback on the port of
  /// the "autotrade" entry of the program's server settings (Servers.xml), takes several clients, each
  /// named by an ID, and raises each line a client sends (DatacontractTranslator's format) on that
  /// client's reader thread.
  /// </summary>
  public class SocketHost : IDisposable
  {
    public const string SettingsName = "autotrade";

    private readonly Dictionary<string, StreamWriter> m_clients = new Dictionary<string, StreamWriter>();
    private TcpListener m_listener;
    /// <summary>
    /// Raised with Interlocked, so IDs run Client1, Client2, … without repeats.
    /// </summary>
    private int m_lastID;
    private bool m_disposed;

    public event EventHandler<DataReceivedEventArgs> DataReceived;
    public event EventHandler<ConnectionStatusEventArgs> ConnStatusChanged;

    public void StartListening()
    {
      m_listener = new TcpListener(IPAddress.Loopback, ServerSettings.GetPort(SettingsName));
      m_listener.Start();
      Raise(ConnectionStatus.CONNECTING, null);
      new Thread(Accept) { IsBackground = true, Name = "SocketHost accept" }.Start();
    }

    private void Accept()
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
          // Stopping the listener in Dispose makes AcceptTcpClient throw, which ends this thread.
          return; // disposed
        }
        string id = "Client" + Interlocked.Increment(ref m_lastID);
        var stream = client.GetStream();
        lock (m_clients)
          m_clients[id] = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        new Thread(() => Read(id, client, stream)) { IsBackground = true, Name = "SocketHost " + id }.Start();
        Raise(ConnectionStatus.CONNECTED, id);
      }
    }

    private void Read(string id, TcpClient client, Stream stream)
    {
      try
      {
        var reader = new StreamReader(stream, Encoding.UTF8);
        string line;
        while ((line = reader.ReadLine()) != null)
        {
          if (line.Length == 0)
            continue;
          try
          {
            // A handler's exception is logged and reading goes on, so one bad message does not
            // drop the client.
            DataReceived?.Invoke(this, new DataReceivedEventArgs(id, line));
          }
          catch (Exception ex)
          {
            Logger.LogError("Message of " + id + " not handled: " + line, ex);
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogInfo(id + " disconnected: " + ex.Message);
      }
      bool known;
      lock (m_clients)
        known = m_clients.Remove(id);
      client.Close();
      if (known && !m_disposed)
        Raise(ConnectionStatus.DISCONNECTED, id);
    }

    /// <summary>Sends the message to every client.</summary>
    public void SendMessage(IPortableRepresentable message)
    {
      string[] ids;
      lock (m_clients)
        ids = new List<string>(m_clients.Keys).ToArray();
      foreach (string id in ids)
        SendMessage(message, id);
    }

    /// <summary>Sends the message to one client; a client no longer connected is skipped.</summary>
    public void SendMessage(IPortableRepresentable message, string clientID)
    {
      StreamWriter writer;
      lock (m_clients)
        if (clientID == null || !m_clients.TryGetValue(clientID, out writer))
          return;
      try
      {
        // Locking the writer keeps lines sent from different threads from mixing.
        lock (writer)
          writer.WriteLine(DatacontractTranslator.ToPortableMessage(message));
      }
      catch (Exception ex)
      {
        Logger.LogInfo("Sending to " + clientID + " failed: " + ex.Message);
      }
    }

    private void Raise(ConnectionStatus status, string clientID)
    {
      ConnStatusChanged?.Invoke(this, new ConnectionStatusEventArgs(status, clientID));
    }

    public void Dispose()
    {
      m_disposed = true;
      m_listener?.Stop();
      lock (m_clients)
      {
        foreach (var writer in m_clients.Values)
          writer.BaseStream.Close();
        m_clients.Clear();
      }
      Raise(ConnectionStatus.DISCONNECTED_ALL, null);
    }

    public class DataReceivedEventArgs : EventArgs
    {
      public DataReceivedEventArgs(string workerID, string data)
      {
        WorkerID = workerID;
        Data = data;
      }

      public string WorkerID { get; }
      public string Data { get; }
    }
  }
}
