using System;
using System.Net.Sockets;

namespace CALRIRIX.Messaging
{
  /// <summary>The errors of the business layer's link to the broker's servers: ErrorMessage is raised
  /// with a socket error code when a connection drops.</summary>
  public class SecomConnection
  {
    public static SecomConnection Instance { get; } = new SecomConnection();

    public event Action<int> ErrorMessage;

    private SecomConnection()
    {
      Business.ServerConnection.ConnectionLost += connection => ErrorMessage?.Invoke((int)SocketError.ConnectionReset);
    }
  }
}
