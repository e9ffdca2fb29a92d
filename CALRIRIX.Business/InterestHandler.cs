using System;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.Business
{
  /// <summary>Sends requests of an interest group to a named server and raises UpdateEvent for every
  /// message of that group that comes back (on the connection's thread).</summary>
  public class InterestHandler : IDisposable
  {
    public delegate void OnUpdate(IL2Message msg);

    private readonly InterestGroup m_group;
    private bool m_disposed;

    public event OnUpdate UpdateEvent;

    public InterestHandler(InterestGroup group)
    {
      m_group = group;
      ServerConnection.MessageReceived += OnMessage;
    }

    /// <summary>Sends msg to the server named serverName (see Servers.xml). Messages go out in the
    /// order they are sent; priority is kept for the callers' sake and does not reorder them.</summary>
    public void SendMessage(FixMessage msg, string serverName, uint priority)
    {
      if (m_disposed)
        throw new ObjectDisposedException(GetType().Name);
      if (!ServerConnection.For(serverName).Send(msg))
        Logger.LogError("Server '" + serverName + "' not reachable; " + m_group.Name + " request not sent");
    }

    private void OnMessage(ServerConnection connection, FixMessage msg)
    {
      if (m_group.Wants(msg))
        UpdateEvent?.Invoke(msg);
    }

    public void Dispose()
    {
      if (m_disposed)
        return;
      m_disposed = true;
      ServerConnection.MessageReceived -= OnMessage;
    }
  }
}
