using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>A grouping grid whose records are selected as in a list box (click, Ctrl+click), so that
  /// Table.SelectedRecords holds them.</summary>
  public class L2GridGroupingControlEx : L2GridGroupingControl
  {
    public L2GridGroupingControlEx()
    {
      TableOptions.ListBoxSelectionMode = SelectionMode.MultiExtended;
    }
  }
}
