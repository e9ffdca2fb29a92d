using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.CommonControls
{
  /// <summary>Tells the user that the definition of an instrument a screen shows has changed.</summary>
  public static class DynamicInstrumentDialog
  {
    public static void ShowMessage(IWin32Window owner, string symbol)
    {
      MessageBox.Show(owner, string.Format(Translator.Instance.GetWord("DynamicInstrument_Changed"), symbol),
        Translator.Instance.GetWord("DynamicInstrument_Title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
  }
}
