using System;

namespace CALRIRIX.CommonControls.EventArguments
{
  /// <summary>A tab is about to be removed.</summary>
  public class TabRemovingEventArgs : EventArgs
  {
    public TabRemovingEventArgs(int tabIndex)
    {
      TabIndex = tabIndex;
    }

    public int TabIndex { get; }
  }
}
