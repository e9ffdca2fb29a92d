using System.Drawing;

namespace CALRIRIX.CommonControls
{
  /// <summary>A kind of new tab the blank tab offers: its key (given to TabAdding), title, group and image.</summary>
  public class NewTabOption
  {
    public object Key { get; set; }
    public string Title { get; set; }
    public string Group { get; set; }
    public Image Image { get; set; }
  }
}
