/*
 * Builds an XML list of stocks, one AddStock call at a time, and hands it with the window name to
 * the launcher's TICKER component when OpenTickerWindow is called.
 */
using System.Security;
using System.Text;
using CALRIRIX.GeneralFunctionLibrary.Launcher;

namespace CALRIRIX.CommonControls
{
  /// <summary>Gathers stocks and opens a ticker window (component TICKER) named name that scrolls them.</summary>
  public class TickerLauncher
  {
    private readonly string m_name;
    private readonly StringBuilder m_stocks = new StringBuilder();

    public TickerLauncher(string name)
    {
      m_name = name;
    }

    public void AddStock(string symbol, string symbolSfx, string display)
    {
      // Each value is escaped, so a symbol A&B is written as Symbol="A&amp;B".
      m_stocks.Append("<Stock Symbol=\"" + SecurityElement.Escape(symbol) + "\" Sfx=\"" + SecurityElement.Escape(symbolSfx) + "\">" + SecurityElement.Escape(display) + "</Stock>");
    }

    public void OpenTickerWindow()
    {
      // The builder is never emptied, so a second call opens a window with every stock added so
      // far.
      L2Application.CreateComponent("TICKER", "<Name>" + SecurityElement.Escape(m_name) + "</Name><Stocks>" + m_stocks + "</Stocks>");
    }
  }
}
