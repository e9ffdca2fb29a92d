// Stand-in for the broker's servers: one connected client (a FIX session over TCP).
using System;
using System.IO;
using System.Net.Sockets;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class ClientSession
  {
    private readonly TcpClient m_client;
    private readonly Stream m_stream;
    private readonly object m_sendLock = new object();
    private int m_seqNum;

    public ClientSession(int id, TcpClient client)
    {
      Id = id;
      m_client = client;
      m_client.NoDelay = true;
      m_stream = client.GetStream();
    }

    public int Id { get; }

    /// <summary>SenderCompID of the client's logon; null until it has logged on.</summary>
    public string UserName { get; set; }

    public bool IsOpen { get; private set; } = true;

    public event Action<ClientSession> Closed;

    public FixMessage Read()
    {
      return FixMessage.Read(m_stream);
    }

    public void Send(FixMessage msg)
    {
      if (!IsOpen)
        return;
      lock (m_sendLock)
      {
        msg.Set(FixTag.SenderCompID, "MARKETSERVER");
        if (UserName != null)
          msg.Set(FixTag.TargetCompID, UserName);
        msg.Set(FixTag.MsgSeqNum, (++m_seqNum).ToString());
        msg.Set(FixTag.SendingTime, DateTime.UtcNow.ToString("yyyyMMdd-HH:mm:ss.fff"));
        byte[] bytes = msg.ToBytes();
        try
        {
          m_stream.Write(bytes, 0, bytes.Length);
        }
        catch (Exception)
        {
          Close();
        }
      }
    }

    public void Close()
    {
      if (!IsOpen)
        return;
      IsOpen = false;
      try { m_client.Close(); } catch (Exception) { }
      Closed?.Invoke(this);
    }
  }
}
