using System;
using System.Collections.Generic;
using System.Threading;

namespace CALRIRIX.GeneralFunctionLibrary
{
  /// <summary>
  /// Items handled one at a time, in order, on a background thread of the queue's own. ProcessItem
  /// returning false drops the items still waiting; later items are handled again.
  /// </summary>
  public abstract class WorkerQueueWrapper<T> : IDisposable
  {
    private readonly Queue<T> m_queue = new Queue<T>();
    private bool m_disposed;

    protected WorkerQueueWrapper()
    {
      new Thread(Run) { IsBackground = true, Name = GetType().Name }.Start();
    }

    /// <summary>The items still waiting.</summary>
    public int Count
    {
      get { lock (m_queue) return m_queue.Count; }
    }

    public void Enqueue(T item)
    {
      lock (m_queue)
      {
        m_queue.Enqueue(item);
        Monitor.Pulse(m_queue);
      }
    }

    protected abstract bool ProcessItem(T item);

    private void Run()
    {
      while (true)
      {
        T item;
        lock (m_queue)
        {
          while (m_queue.Count == 0 && !m_disposed)
            Monitor.Wait(m_queue);
          if (m_disposed)
            return;
          item = m_queue.Dequeue();
        }
        try
        {
          if (!ProcessItem(item))
            lock (m_queue) m_queue.Clear();
        }
        catch (Exception ex)
        {
          Logger.Logger.LogError(GetType().Name + " failed on " + item, ex);
        }
      }
    }

    public void Dispose()
    {
      lock (m_queue)
      {
        m_disposed = true;
        m_queue.Clear();
        Monitor.Pulse(m_queue);
      }
    }
  }
}
