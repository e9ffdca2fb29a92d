using System;

namespace CALRIRIX.CommonControls.EventArguments
{
  /// <summary>A tab is about to take a new name.</summary>
  public class TabRenamingEventArgs : EventArgs
  {
    public TabRenamingEventArgs(int tabIndex, string newName)
    {
      TabIndex = tabIndex;
      NewName = newName;
    }

    public int TabIndex { get; }
    public string NewName { get; }
  }
}
