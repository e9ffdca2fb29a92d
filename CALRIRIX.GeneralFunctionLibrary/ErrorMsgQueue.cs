using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CALRIRIX.GeneralFunctionLibrary
{
  /// <summary>
  /// Collects error messages and hands them on together: once no new one has come for DelayMilliseconds,
  /// one message per client, the header followed by that client's messages (on a thread-pool thread).
  /// </summary>
  public class ErrorMsgQueue
  {
    public static int DelayMilliseconds = 300;

    private readonly string m_header;
    private readonly List<ErrorMsgItem> m_items = new List<ErrorMsgItem>();
    private readonly Timer m_timer;

    public event EventHandler<EventArgs<ErrorMsgItem>> MessageReady;

    public ErrorMsgQueue(string header)
    {
      m_header = header;
      m_timer = new Timer(Flush);
    }

    public void Enqueue(ErrorMsgItem item)
    {
      lock (m_items)
      {
        m_items.Add(item);
        m_timer.Change(DelayMilliseconds, Timeout.Infinite);
      }
    }

    private void Flush(object state)
    {
      ErrorMsgItem[] items;
      lock (m_items)
      {
        items = m_items.ToArray();
        m_items.Clear();
      }
      foreach (var client in items.GroupBy(i => i.ClientID))
      {
        try
        {
          MessageReady?.Invoke(this, new EventArgs<ErrorMsgItem>(new ErrorMsgItem(m_header + string.Join("\n", client.Select(i => i.Message)), client.Key)));
        }
        catch (Exception ex)
        {
          Logger.Logger.LogError("Error message not delivered", ex);
        }
      }
    }

    public class ErrorMsgItem
    {
      public ErrorMsgItem(string message, string clientID)
      {
        Message = message;
        ClientID = clientID;
      }

      public string Message { get; }
      public string ClientID { get; }
    }
  }
}
