using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.CommonControls
{
  /// <summary>The grouping grid the screens place in their designers.</summary>
  public class L2GridGroupingControl : GridGroupingControl
  {
  }
}
