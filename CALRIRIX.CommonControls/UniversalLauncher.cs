using System;
using System.Security;
using CALRIRIX.GeneralFunctionLibrary.Launcher;

namespace CALRIRIX.CommonControls
{
  /// <summary>
  /// Opens other screens through the launcher: the L2 screen (its L2Screen command), the tick chart
  /// (a web page) and the trigger page (component TRIGGER). A screen whose component is not registered
  /// opens nothing (L2Application logs it).
  /// </summary>
  public class UniversalLauncher : IDisposable
  {
    public void LaunchL2Screen(string symbol)
    {
      CommonCommands.ShowL2Screen(symbol);
    }

    public void LaunchTickChart(string symbol)
    {
      CommonCommands.ShowTickChart(symbol);
    }

    /// <summary>A trigger page named name over the symbols.</summary>
    public void LaunchTriggerPage(string[] symbols, string name)
    {
      L2Application.CreateComponent("TRIGGER", "<Name>" + SecurityElement.Escape(name) + "</Name><Symbols>" + string.Join(",", symbols) + "</Symbols>");
    }

    public void Dispose()
    {
    }
  }
}
