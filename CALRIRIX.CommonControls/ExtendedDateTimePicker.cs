using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>The date picker the screens place in their designers.</summary>
  public class ExtendedDateTimePicker : DateTimePicker
  {
  }
}
