using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>A half-transparent dark form laid over a window while a dialog on it waits for an answer.</summary>
  public class BlanketForm : Form
  {
    public BlanketForm(Form parent)
    {
      FormBorderStyle = FormBorderStyle.None;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.Manual;
      BackColor = Color.Black;
      Opacity = 0.5;
      Bounds = parent.Bounds;
      Owner = parent;
    }
  }
}
