using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>A dark, half transparent window over its parent while a confirmation is shown above it;
  /// it follows the parent's bounds.</summary>
  public class BlanketForm : Form
  {
    private readonly Form m_parent;

    public BlanketForm(Form parent)
    {
      m_parent = parent;
      Owner = parent;
      FormBorderStyle = FormBorderStyle.None;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.Manual;
      BackColor = Color.Black;
      Opacity = 0.5;
      Bounds = parent.Bounds;
      parent.Move += FollowParent;
      parent.Resize += FollowParent;
    }

    private void FollowParent(object sender, System.EventArgs e)
    {
      Bounds = m_parent.Bounds;
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      m_parent.Move -= FollowParent;
      m_parent.Resize -= FollowParent;
      base.OnFormClosed(e);
    }
  }
}
