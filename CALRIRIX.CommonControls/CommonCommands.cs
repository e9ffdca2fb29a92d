using CALRIRIX.Business;
using CALRIRIX.GeneralFunctionLibrary.Launcher;

namespace CALRIRIX.CommonControls
{
  /// <summary>Commands the screens send to the launcher (L2Application.Commands).</summary>
  public static class CommonCommands
  {
    /// <summary>Opens the instrument ("L2") screen for the symbol.</summary>
    public static void ShowL2Screen(string symbol)
    {
      IL2ApplicationCommands commands = L2Application.Commands;
      if (commands != null && !string.IsNullOrEmpty(symbol))
        commands.Action("L2Screen", symbol);
    }

    /// <summary>Opens the Reuters news (REUTERS_NEWS) of the instrument.</summary>
    public static void ShowReutersNews(InstrumentDefinitionClass instrument)
    {
      if (instrument != null)
        L2Application.CreateComponent("REUTERS_NEWS", "<Symbol>" + instrument.Symbol + "</Symbol>");
    }
  }
}
