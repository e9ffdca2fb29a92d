/*
 * Drives the ticker window through its launcher against the running market server and checks what
 * the tape shows and what it saves. Each test moves the process's current directory to a fresh
 * temp folder, where the tickers save their settings. Dispose restores the directory and deletes
 * the folder. Open launches a tab and waits for loading to end. StockAt points the mouse at a tile
 * and asks the animation which stock is there. Moved compares two pictures of the tape taken a
 * second apart to measure how far it scrolled.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.Ticker.Internal.Business;
using CALRIRIX.Ticker.Internal.Controls;
using Xunit;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  /// <summary>The ticker as Watchlist Pro opens it (TickerLauncher, component TICKER), on the MarketServer
  /// stand-in. Each test runs in a folder of its own, where the tickers are saved (Config/account).</summary>
  [Collection(MarketServerCollection.Name)]
  public class TickerTests : IDisposable
  {
    /// <summary>
    /// Kept so Dispose can restore it, since the current directory is shared by the whole process.
    /// </summary>
    private readonly string m_cwd = Environment.CurrentDirectory;
    /// <summary>
    /// A new Guid for each test instance keeps the folders apart.
    /// </summary>
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.Ticker." + Guid.NewGuid().ToString("N"));
    private readonly MarketServerFixture m_server;

    public TickerTests(MarketServerFixture server)
    {
      m_server = server;
      Directory.CreateDirectory(m_dir);
      Environment.CurrentDirectory = m_dir;
      Cursor.Position = Away;
    }

    /// <summary>Where the mouse is left, off every window (the tape stops under it).</summary>
    private static readonly Point Away = new Point(1270, 1010);

    public void Dispose()
    {
      Cursor.Position = Away;
      Environment.CurrentDirectory = m_cwd;
      Directory.Delete(m_dir, true);
    }

    private static TickerCtrl Open(string name, params string[] symbols)
    {
      var launcher = new TickerLauncher(name);
      foreach (string symbol in symbols)
        launcher.AddStock(symbol, "", symbol + " name");
      launcher.OpenTickerWindow();
      // The window just opened is taken to be the last TickerCtrl in OpenComponents.
      var ticker = L2Application.OpenComponents.OfType<TickerCtrl>().Last();
      // Single throws unless the ticker holds exactly one LoadingCtrl; the wait ends when that
      // control is hidden.
      Assert.True(WaitFor(() => !ticker.Controls.OfType<LoadingCtrl>().Single().Visible));
      return ticker;
    }

    private static AnimationController Animation(TickerCtrl ticker)
    {
      // _animation is private, so reflection reads it; renaming that field breaks these tests at
      // run time, not at build time.
      return (AnimationController)typeof(TickerCtrl).GetField("_animation", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ticker);
    }

    /// <summary>The stock of the tile the mouse points at (as the tooltip shows it).</summary>
    private static Stock StockAt(TickerCtrl ticker, int tile)
    {
      // Aims the real cursor at the middle of the tile; e.g. with Sprite.Width 100 and Height 40,
      // tile 2 is at (250, 20) in panel coordinates.
      Cursor.Position = ticker.AnimationPanel.PointToScreen(new Point(tile * Sprite.Width + Sprite.Width / 2, Sprite.Height / 2));
      return Animation(ticker).GetStockForMousePosition();
    }

    /// <summary>How far the tape moved left in a second: the shift that best lays the later picture on the earlier.</summary>
    private static int Moved(TickerCtrl ticker)
    {
      // Captures the panel as a grid holding the green channel of each pixel, read with GetPixel.
      Func<int[,]> picture = () =>
      {
        var panel = ticker.AnimationPanel;
        using (var bitmap = new Bitmap(panel.Width, panel.Height))
        {
          panel.DrawToBitmap(bitmap, new Rectangle(Point.Empty, panel.Size));
          var pixels = new int[panel.Width, panel.Height];
          for (int x = 0; x < panel.Width; x++)
            for (int y = 0; y < panel.Height; y++)
              pixels[x, y] = bitmap.GetPixel(x, y).G;
          return pixels;
        }
      };
      var before = picture();
      // A condition that never holds is used here as a one-second pause between the two pictures.
      WaitFor(() => false, 1000);
      var after = picture();
      // Only the first width columns of the later picture are compared, so x + shift stays inside
      // the earlier picture for every shift below Sprite.Width.
      int width = before.GetLength(0) - Sprite.Width, height = before.GetLength(1);
      // Tries each shift from 0 to Sprite.Width − 1 and keeps the one with the fewest differing
      // pixels; OrderBy is stable, so a tie goes to the smaller shift. A move of Sprite.Width
      // pixels or more cannot be reported as such.
      return Enumerable.Range(0, Sprite.Width).OrderBy(shift =>
        Enumerable.Range(0, width).Sum(x => Enumerable.Range(0, height).Count(y => before[x + shift, y] != after[x, y]))).First();
    }

    [Fact]
    public void WatchlistTabOpensATileForEachSymbolWithALivePrice()
    {
      var ticker = Open("Tab 1", "VOD.L", "BARC.L", "HSBA.L");
      try
      {
        Assert.Equal("Tab 1", ticker.ParentForm.Text);
        // Tile 3 lies past the three symbols, so no stock is found there.
        Assert.Equal(new[] { "VOD.L", "BARC.L", "HSBA.L", null }, Enumerable.Range(0, 4).Select(i => StockAt(ticker, i)?.Symbol));
        var stock = StockAt(ticker, 0);
        Assert.True(WaitFor(() => stock.CurrentPrice != 0));
        decimal first = stock.CurrentPrice;
        // A second, different price shows that updates keep arriving after the first one.
        Assert.True(WaitFor(() => stock.CurrentPrice != first));
        Assert.InRange((double)stock.CurrentPrice, 60, 85);
      }
      finally
      {
        ticker.ParentForm.Close();
      }
    }

    [Fact]
    public void FasterSpeedMovesTheTapeFurtherThanSlower()
    {
      var ticker = Open("Tab 2", "VOD.L", "BARC.L", "HSBA.L", "BP.L", "AAPL.O", "MSFT.O");
      try
      {
        // A client area three tiles wide is half the length of the six-stock tape.
        ticker.ParentForm.ClientSize = new Size(Sprite.Width * 3, Sprite.Height);
        var animation = Animation(ticker);
        animation.Speed = AnimationController.ESpeed.SLOWEST;
        int slow = Moved(ticker);
        animation.Speed = AnimationController.ESpeed.FASTEST;
        int fast = Moved(ticker);
        // On failure the message reports both measured speeds.
        Assert.True(slow > 0 && fast > slow, "slowest " + slow + " px, fastest " + fast + " px a second");
      }
      finally
      {
        ticker.ParentForm.Close();
      }
    }

    [Fact]
    public void StocksAndSpeedChosenInTheMenuAreSavedAndComeBackAtTheNextStart()
    {
      var ticker = Open("Tab 3", "VOD.L", "BP.L");
      // Item 0 of the panel's context menu is taken as the speed submenu.
      var speed = (ToolStripMenuItem)ticker.AnimationPanel.ContextMenuStrip.Items[0];
      speed.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Faster").PerformClick();
      string openComponents = Path.Combine(m_dir, "OpenComponents.xml");
      // Launch details are saved before the shutdown, so that RestoreComponents can later reopen
      // the ticker from the file.
      L2Application.SaveLaunchDetails(openComponents);
      L2Application.ShutdownComponents();

      // The screen saved in the test's folder is looked up by the ticker's UniqueID.
      var screen = new ConfigManager()[ticker.UniqueID];
      Assert.Equal("Tab 3", screen.Name);
      Assert.Equal(AnimationController.ESpeed.FASTER, screen.Speed);
      Assert.Equal(new[] { "VOD.L", "BP.L" }, screen.Stocks.Select(s => s.Symbol));

      L2Application.RestoreComponents(openComponents);
      var again = L2Application.OpenComponents.OfType<TickerCtrl>().Last();
      try
      {
        Assert.True(WaitFor(() => !again.Controls.OfType<LoadingCtrl>().Single().Visible));
        // The same UniqueID shows the restored ticker is the saved screen.
        Assert.Equal(ticker.UniqueID, again.UniqueID);
        Assert.Equal(AnimationController.ESpeed.FASTER, Animation(again).Speed);
        Assert.Equal(new[] { "VOD.L", "BP.L" }, Enumerable.Range(0, 2).Select(i => StockAt(again, i).Symbol));
      }
      finally
      {
        again.ParentForm.Close();
      }
    }

    /// <summary>SIX has one data slot (marketdata.xml): another session asking again for NESN.S takes it over.</summary>
    [Fact]
    public void ExchangeSlotTakenByAnotherSessionShowsTheNoticeAndResubscribeTakesItBack()
    {
      var ticker = Open("Tab 4", "NESN.S", "VOD.L");
      try
      {
        // The notice is found as the only child Panel that holds a Button.
        var notice = ticker.Controls.OfType<Panel>().Single(p => p.Controls.OfType<Button>().Any());
        var stock = StockAt(ticker, 0);
        Assert.True(WaitFor(() => stock.CurrentPrice != 0));
        Assert.False(notice.Visible);
        // A second FIX session, connected straight to the server's fix listener.
        using (var other = new TcpClient("127.0.0.1", m_server.Port("fix")))
        {
          // Type V is a FIX market data request; SubscriptionRequestType 1 asks for a snapshot
          // plus updates.
          var request = new FixMessage("V");
          request.Set(FixTag.MDReqID, "1");
          request.Set(FixTag.SubscriptionRequestType, "1");
          request.Set(FixTag.Symbol, "NESN.S");
          // The request goes out twice on the same connection; ToBytes is called once for the
          // bytes and once for their length.
          for (int i = 0; i < 2; i++)
            other.GetStream().Write(request.ToBytes(), 0, request.ToBytes().Length);
          // Losing the slot shows in the ticker as the notice appearing and the price dropping to
          // 0.
          Assert.True(WaitFor(() => notice.Visible && stock.CurrentPrice == 0));
          Assert.Equal("Exchange data slot expired", notice.Controls.OfType<Label>().Single().Text);

          // The notice's button resubscribes, which hides the notice and brings prices back.
          notice.Controls.OfType<Button>().Single().PerformClick();
          Assert.True(WaitFor(() => !notice.Visible && stock.CurrentPrice != 0));
        }
      }
      finally
      {
        ticker.ParentForm.Close();
      }
    }
  }
}
