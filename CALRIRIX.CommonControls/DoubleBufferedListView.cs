using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>A list view that paints without flicker.</summary>
  public class DoubleBufferedListView : ListView
  {
    public DoubleBufferedListView()
    {
      DoubleBuffered = true;
    }
  }
}
