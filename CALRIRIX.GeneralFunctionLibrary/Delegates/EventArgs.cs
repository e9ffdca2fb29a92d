// Declared in namespace System because its callers write both EventArgs<T> (with "using System;") and
// System.EventArgs<T>.
namespace System
{
  /// <summary>Event arguments that carry one value.</summary>
  public class EventArgs<T> : EventArgs
  {
    public EventArgs(T value)
    {
      Value = value;
    }

    public T Value { get; private set; }
  }
}
