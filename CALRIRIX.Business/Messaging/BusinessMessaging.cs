using System;
using CALRIRIX.Business;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.Messaging.Delegates;

namespace CALRIRIX.Messaging
{
  /// <summary>Passes every message from the servers to a listener (text, message type as the group,
  /// sequence number, server) until disposed.</summary>
  public class BusinessMessaging : IDisposable
  {
    private readonly NewBusinessMessageDelegate m_callback;

    public BusinessMessaging(NewBusinessMessageDelegate callback)
    {
      m_callback = callback;
      ServerConnection.MessageReceived += OnMessage;
    }

    private void OnMessage(ServerConnection connection, FixMessage msg)
    {
      uint id;
      uint.TryParse(msg.Get(FixTag.MsgSeqNum), out id);
      m_callback(msg.ToString(), msg.Get(FixTag.MsgType), id, connection.Host + ":" + connection.Port);
    }

    public void Dispose()
    {
      ServerConnection.MessageReceived -= OnMessage;
    }
  }
}
