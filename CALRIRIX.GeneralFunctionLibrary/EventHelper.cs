using System;
using System.ComponentModel;

namespace CALRIRIX.GeneralFunctionLibrary
{
  public static class EventHelper
  {
    /// <summary>
    /// Raises the handler on the thread of the control it belongs to: from another thread the call is
    /// posted there and returns at once; on that thread (or for a handler without a control) it runs now.
    /// </summary>
    public static void FireEventOnUI<T>(EventHandler<EventArgs<T>> handler, object sender, T value)
    {
      if (handler == null)
        return;
      EventArgs<T> args = new EventArgs<T>(value);
      foreach (EventHandler<EventArgs<T>> single in handler.GetInvocationList())
      {
        ISynchronizeInvoke target = single.Target as ISynchronizeInvoke;
        if (target != null && target.InvokeRequired)
          target.BeginInvoke(single, new object[] { sender, args });
        else
          single(sender, args);
      }
    }
  }
}
