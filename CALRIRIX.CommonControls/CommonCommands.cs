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

    /// <summary>Opens a tick chart of the instrument (the screen registered for the ChartScreen command).</summary>
    public static void ShowTickChart(InstrumentDefinitionClass instrument)
    {
      IL2ApplicationCommands commands = L2Application.Commands;
      if (commands != null && instrument != null)
        commands.Action("ChartScreen", instrument.Symbol);
    }
  }
}
