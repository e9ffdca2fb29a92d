using System.Drawing;
using CALRIRIX.CommonControls.Properties;

namespace CALRIRIX.CommonControls
{
  /// <summary>Images the screens share.</summary>
  public static class CommonResources
  {
    public static Bitmap Reuters_Button => (Bitmap)Resources.ResourceManager.GetObject("Reuters_Button");
    public static Bitmap Reuters_Button_Disabled => (Bitmap)Resources.ResourceManager.GetObject("Reuters_Button_Disabled");
  }
}
