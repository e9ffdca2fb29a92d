using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  public static class MessageBoxFactory
  {
    public static void showError(Control owner, string message)
    {
      MessageBox.Show(owner, message, "CALRIRIX", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
  }
}
