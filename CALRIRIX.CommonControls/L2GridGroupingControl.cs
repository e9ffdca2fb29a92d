using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.CommonControls
{
  /// <summary>The grouping grid the screens place on their forms.</summary>
  public class L2GridGroupingControl : GridGroupingControl
  {
  }
}
