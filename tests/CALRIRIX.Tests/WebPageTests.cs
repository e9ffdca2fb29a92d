/*
 * Tests the web page window, opened as component IE_CTRL, against pages served over HTTP by the
 * shared server fixture on the loopback address. Each test opens a window, either through a
 * command or by passing a request document, and finds its browser. It pumps messages with WaitFor
 * until the page reaches the expected state, then checks the address, title, sent scripts or
 * window text. The finally block closes the window and waits for disposal, so later tests don't
 * find it still open.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.IECtrl;
using CefSharp.WinForms;
using Xunit;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  /// <summary>The web page window (component IE_CTRL) on the MarketServer stand-in's pages.</summary>
  [Collection(MarketServerCollection.Name)]
  public class WebPageTests
  {
    private readonly string m_web;

    public WebPageTests(MarketServerFixture server)
    {
      m_web = "http://127.0.0.1:" + server.Port("http") + "/web/";
    }

    private static ChromiumControl Open(string type, string symbol)
    {
      // ("ReutersNews", "VOD.L") gives
      // "<DOC><TYPE>ReutersNews</TYPE><SYMBOL>VOD.L</SYMBOL></DOC>".
      return (ChromiumControl)L2Application.CreateComponent("IE_CTRL", "", "<DOC><TYPE>" + type + "</TYPE><SYMBOL>" + symbol + "</SYMBOL></DOC>");
    }

    private static ChromiumWebBrowser Browser(Form window)
    {
      // Single throws unless exactly one browser is a direct child of the window.
      return window.Controls.OfType<ChromiumWebBrowser>().Single();
    }

    private static void Close(Form window)
    {
      window.Close();
      // Result ignored.
      WaitFor(() => window.IsDisposed);
    }

    [Fact]
    public void TickChartLoadsTheChartAppThenSendsThemeLoginAndInstrument()
    {
      CommonCommands.ShowTickChart("VOD.L");
      // Relies on the newly opened window being last among the open components.
      var window = L2Application.OpenComponents.OfType<ChromiumControl>().Last();
      var browser = Browser(window);
      try
      {
        // Waits for the last expected script before checking the order of the earlier ones.
        Assert.True(WaitFor(() => browser.Scripts.Contains("IG.NativeInterop.toWeb('chart/instrument', 'VOD.L');")));
        Assert.Equal(m_web + "tickchart", browser.Address);
        Assert.Equal("IG.NativeInterop.toWeb('app/theme', 'nwtpDark');", browser.Scripts[0]);
        Assert.Contains("accountId: 'ACC001'", browser.Scripts[1]);
        Assert.Equal("L2 Chart", window.Text);
      }
      finally
      {
        Close(window);
      }
    }

    [Fact]
    public void NewsRequestsTheSymbolWithTheAccountsToken()
    {
      var window = Open("ReutersNews", "VOD.L");
      var browser = Browser(window);
      try
      {
        Assert.True(WaitFor(() => browser.HttpStatusCode == 200));
        Assert.StartsWith(m_web + "news?symbol=VOD.L&token=", browser.Address);
        Assert.Equal("Vodafone Group - News", browser.Title);
        Assert.Equal("Reuters News", window.Text);
      }
      finally
      {
        Close(window);
      }
    }

    [Fact]
    public void PageWithoutTokensLoadsOnce()
    {
      var window = Open("TradeCorrection", "");
      var browser = Browser(window);
      try
      {
        Assert.True(WaitFor(() => browser.HttpStatusCode == 200));
        int loads = 0;
        // Attached after the first load, so it counts only later loads.
        browser.FrameLoadEnd += (s, e) => loads++;
        // WaitFor returning false over one second shows no further load happened.
        Assert.False(WaitFor(() => loads > 0, 1000), "the page reloads itself");
        Assert.EndsWith("web/tradecorrection", browser.Address);
      }
      finally
      {
        Close(window);
      }
    }

    [Fact]
    public void PageNotFoundClosesTheWindow()
    {
      var window = Open("ReutersNews", "NOSUCH.X");
      // No browser lookup here, since the window closes itself.
      Assert.True(WaitFor(() => window.IsDisposed));
    }

    [Fact]
    public void ServerErrorGoesBackToThePreviousPage()
    {
      var window = Open("ReutersNewsFundamental", "VOD.L");
      var browser = Browser(window);
      try
      {
        Assert.True(WaitFor(() => browser.HttpStatusCode == 200));
        string first = browser.Address;
        var statuses = new System.Collections.Generic.List<int>();
        browser.FrameLoadEnd += (s, e) => statuses.Add(e.HttpStatusCode);
        ((IL2DotNetLauncherPlugin2)window).UpdateParams(new object[] { "<DOC><TYPE>ReutersNewsFundamental</TYPE><SYMBOL>FGBLM5</SYMBOL></DOC>", "FGBLM5", Point.Empty, null, Size.Empty });
        Assert.True(WaitFor(() => statuses.Contains(500)));
        // Second wait passes once the browser has returned to the first address with a good load.
        Assert.True(WaitFor(() => browser.Address == first && browser.HttpStatusCode == 200));
        Assert.False(window.IsDisposed);
      }
      finally
      {
        Close(window);
      }
    }
  }
}
