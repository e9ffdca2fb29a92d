using System.Security;
using CALRIRIX.Business;
using CALRIRIX.GeneralFunctionLibrary.Launcher;

namespace CALRIRIX.CommonControls
{
  /// <summary>Commands the screens send to the launcher (L2Application.Commands).</summary>
  public static class CommonCommands
  {
    /// <summary>The web page window (tick charts, news, help, ...).</summary>
    public const string WebPageComponent = "IE_CTRL";

    /// <summary>Opens the instrument ("L2") screen for the symbol.</summary>
    public static void ShowL2Screen(string symbol)
    {
      IL2ApplicationCommands commands = L2Application.Commands;
      if (commands != null && !string.IsNullOrEmpty(symbol))
        commands.Action("L2Screen", symbol);
    }

    /// <summary>Opens the tick chart of an instrument (or symbol).</summary>
    public static void ShowTickChart(object instrument)
    {
      ShowWebPageFor("ChartScreen", instrument);
    }

    /// <summary>Opens the Reuters news of an instrument (or symbol).</summary>
    public static void ShowReutersNews(object instrument)
    {
      ShowWebPageFor("NewsScreen", instrument);
    }

    /// <summary>"ChartScreen" or "NewsScreen" for an instrument (or symbol): through the launcher when one
    /// runs, which keeps it in its Charts or News history and opens it with ShowWebPage.</summary>
    public static void ShowWebPageFor(string command, object instrument)
    {
      IL2ApplicationCommands commands = L2Application.Commands;
      if (commands != null)
        commands.Action(command, instrument);
      else
        ShowWebPage(command, instrument);
    }

    /// <summary>Brings to the front the web page window of "ChartScreen" (the tick chart) or "NewsScreen"
    /// (Reuters news) for the instrument (or symbol), or opens one.</summary>
    public static void ShowWebPage(string command, object instrument)
    {
      string type = command == "NewsScreen" ? "ReutersNews" : "TickChart";
      string symbol = instrument.ToString();
      var definition = instrument as InstrumentDefinitionClass;
      string doc = "<DOC><TYPE>" + type + "</TYPE><SYMBOL>" + SecurityElement.Escape(symbol) + "</SYMBOL>"
                   + (definition == null ? "" : "<GROUP>" + SecurityElement.Escape(definition.Name) + "</GROUP>") + "</DOC>";
      if (!L2Application.SetFocusToExistingComponent(WebPageComponent, "IEContainer" + type + symbol))
        L2Application.CreateComponent(WebPageComponent, "", doc);
    }
  }
}
