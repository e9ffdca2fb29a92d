/*
 * Drives the trigger page through its real launcher and checks its rows, sorting, pricing, saved
 * layout and double-click command by reaching its private fields and mouse handlers with
 * reflection. The constructor makes a fresh temporary folder the working directory and opens a
 * page on five symbol entries. Each test reads the board's private row list through Rows and the
 * Last column through Last, and sends mouse events through Mouse or a local equivalent. Dispose
 * closes whichever page m_page holds at the end, so a test that reopens the page leaves the new
 * one to be closed there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.Trigger;
using CALRIRIX.Trigger.Trigger2;
using Xunit;
using static CALRIRIX.Tests.Ui;
using Logger = CALRIRIX.GeneralFunctionLibrary.Logger.Logger;

namespace CALRIRIX.Tests
{
  /// <summary>The trigger page as Watchlist Pro opens it (UniversalLauncher.LaunchTriggerPage), on the
  /// MarketServer stand-in. Each test runs in a folder of its own.</summary>
  [Collection(MarketServerCollection.Name)]
  public class TriggerTests : IDisposable
  {
    /// <summary>
    /// Kept so Dispose can put the working directory back before it deletes the test folder.
    /// </summary>
    private readonly string m_cwd = Environment.CurrentDirectory;
    /// <summary>
    /// A new GUID per instance gives each test its own folder.
    /// </summary>
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.Trigger." + Guid.NewGuid().ToString("N"));
    private TriggerPage m_page;
    private TriggerControl m_board;

    public TriggerTests(MarketServerFixture server)
    {
      Directory.CreateDirectory(m_dir);
      Environment.CurrentDirectory = m_dir;
      Open();
    }

    private void Open()
    {
      // The list holds a blank entry and a repeated symbol, so the three rows expected below show
      // that blanks are dropped and duplicates collapse into one row.
      new UniversalLauncher().LaunchTriggerPage(new[] { "VOD.L", "BARC.L", " ", "VOD.L", "BP.L" }, "Tab 1");
      // Takes the last trigger page listed, since another trigger page may already be open when
      // this runs again.
      m_page = L2Application.OpenComponents.OfType<TriggerPage>().Last();
      m_board = m_page.Controls.OfType<TriggerControl>().Single();
      // Fails the constructor if, within the default ten seconds of pumping, the board does not
      // reach three rows that each have a Last value, so every test can assume all rows are
      // priced.
      Assert.True(WaitFor(() => Rows().Count == 3 && Rows().All(r => Last(r) != null)), "no prices");
    }

    public void Dispose()
    {
      m_page.Close();
      // Waits up to three seconds for the close to finish before the folder under the page is
      // removed.
      WaitFor(() => m_page.IsDisposed, 3000);
      // The working directory is moved back first, because a folder in use as the working
      // directory may not be deletable.
      Environment.CurrentDirectory = m_cwd;
      Directory.Delete(m_dir, true);
    }

    /// <summary>The board's rows in display order.</summary>
    private List<RowData> Rows()
    {
      // The list is read by reflection and copied into a new list, so the caller holds a snapshot
      // whose order a later re-sort of the board does not change.
      var rows = (List<RowData>)typeof(TriggerControl).GetField("_rowData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_board);
      return Enumerable.Range(0, rows.Count).Select(i => rows[i]).ToList();
    }

    private static double? Last(RowData row)
    {
      string text = row.GetTextForColumnNumber(4);
      // An empty cell means no price yet and gives null; any other text is parsed with the current
      // culture.
      return text.Length == 0 ? (double?)null : double.Parse(text, CultureInfo.CurrentCulture);
    }

    private void Mouse(string method, Point point, int clicks)
    {
      // Calls the control's non-public handler directly, so the event runs synchronously without a
      // window message; clicks is 1 for a click and 2 for a double-click.
      typeof(TriggerControl).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(m_board, new object[] { new MouseEventArgs(MouseButtons.Left, clicks, point.X, point.Y, 0) });
    }

    [Fact]
    public void RowsAppearForEachDistinctSymbolWithAMovingLast()
    {
      // The symbols are sorted before comparing, so this check ignores the board's display order.
      Assert.Equal(new[] { "BARC.L", "BP.L", "VOD.L" }, Rows().Select(r => r.Symbol).OrderBy(s => s));
      // A snapshot per symbol: the wait then needs every row's Last to differ from its own first
      // value, not just one row's.
      var first = Rows().ToDictionary(r => r.Symbol, Last);
      Assert.True(WaitFor(() => Rows().All(r => Last(r) != first[r.Symbol])), "Last does not move");
    }

    [Fact]
    public void ClickingTheLastHeaderTwiceFlipsTheOrder()
    {
      var last = m_board.GetVisibleColumns().Single(c => c.Name == "Last");
      // The click point is the middle of the Last column inside the header band.
      var header = new Point(last.Offset + last.Width / 2, RowData.HeaderRowHeight / 2);
      // Compares each row with the next: sign 1 demands non-decreasing Last and -1 non-increasing.
      // For Last values 1, 2, 3 the comparisons give -1 and -1, which passes with sign 1 and fails
      // with -1. Value is safe only because Open waited for every row to be priced.
      Func<int, bool> sorted = sign => Rows().Zip(Rows().Skip(1), (a, b) => sign * Last(a).Value.CompareTo(Last(b).Value) <= 0).All(x => x);

      Mouse("OnMouseClick", header, 1);
      // The direction is read after the first click, so the test does not depend on which
      // direction a first click picks.
      var direction = m_board.Direction;
      Assert.Equal(RowData.ESortMode.Last, m_board.SortMode);
      Assert.True(WaitFor(() => sorted(direction == RowData.EDirection.ASC ? 1 : -1)), "not sorted " + direction);

      Mouse("OnMouseClick", header, 1);
      // A second click on the same header must flip the direction, and the wait checks that the
      // rows follow the reversed sign.
      Assert.NotEqual(direction, m_board.Direction);
      Assert.True(WaitFor(() => sorted(direction == RowData.EDirection.ASC ? -1 : 1)), "not sorted " + m_board.Direction);
    }

    [Fact]
    public void HidingThePageDropsItsPricesAndShowingItTakesThemAgain()
    {
      // The board's private queue of pending price updates, keyed by symbol.
      var queue = (Dictionary<string, CALRIRIX.Business.Pricing.L1.PriceUpdateL1>)typeof(TriggerControl)
        .GetField("_queueOfPrices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_board);
      m_page.Hide();
      // Pumps for 300 ms so the page can act on being hidden before the queue is emptied.
      WaitFor(() => false, 300);
      lock (queue)
        queue.Clear();
      WaitFor(() => false, 1000);
      // After a further second of pumping, an empty queue means no updates were queued while the
      // page was hidden.
      Assert.Empty(queue);

      m_page.Show();
      // After showing, Last must move again from the values it had at that moment.
      var shown = Rows().ToDictionary(r => r.Symbol, Last);
      Assert.True(WaitFor(() => Rows().All(r => Last(r) != shown[r.Symbol])), "Last does not move again");
      // taken again for the same fields: only updates that change one of them
      var handler = typeof(TriggerControl).GetField("_priceHandlerL1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_board);
      var fields = (Dictionary<string, CALRIRIX.GeneralFunctionLibrary.Fid.FidTag[]>)handler.GetType()
        .GetField("m_interests", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler);
      // Exactly three entries carry fields, one for each row's symbol.
      Assert.Equal(3, fields.Count(f => f.Value != null));
    }

    [Fact]
    public void APassThatFailsEachTimeIsTriedAgainOnlyAfterThePause()
    {
      var queue = (Dictionary<string, CALRIRIX.Business.Pricing.L1.PriceUpdateL1>)typeof(TriggerControl)
        .GetField("_queueOfPrices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_board);
      var locker = typeof(TriggerControl).GetField("_priceLocker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_board);
      string log = Logger.LogFile;
      // Redirected into the test folder so only this test's log lines are counted; the finally
      // block restores the old file even if a step throws.
      Logger.LogFile = Path.Combine(m_dir, "test.log");
      try
      {
        // sorted on Last, a pass redraws nothing before it fails
        var last = m_board.GetVisibleColumns().Single(c => c.Name == "Last");
        Mouse("OnMouseClick", new Point(last.Offset + last.Width / 2, RowData.HeaderRowHeight / 2), 1);
        // a price of a symbol without a row fails each pass
        lock (locker)
          queue["NOROW.L"] = new CALRIRIX.Business.Pricing.L1.PriceUpdateL1("NOROW.L", null, null);
        // One second of pumping lets pricing passes run while the entry without a row is queued.
        WaitFor(() => false, 1000);
        lock (locker)
          queue.Remove("NOROW.L");
      }
      finally
      {
        Logger.LogFile = log;
      }
      // At least one "pricing thread" line shows the failure was logged; at most eight in that
      // second shows the failing pass was not retried continuously.
      Assert.InRange(File.ReadAllLines(Path.Combine(m_dir, "test.log")).Count(l => l.Contains("pricing thread")), 1, 8);
    }

    [Fact]
    public void LayoutComesBackWhenThePageOpensAgain()
    {
      // Shows the Bid column, then picks the fourth entry of the second menu, whose effect the
      // reopened page is checked against as font size 14.
      var menu = m_board.ContextMenuStrip;
      ((ToolStripMenuItem)menu.Items[0]).DropDownItems["Bid"].PerformClick();
      ((ToolStripMenuItem)menu.Items[1]).DropDownItems[3].PerformClick();
      var chg = m_board.GetVisibleColumns().Single(c => c.Name == "Chg");
      // Sorts on Chg, so the reopened page must bring back a sort mode other than the one the
      // earlier tests set.
      Mouse("OnMouseClick", new Point(chg.Offset + chg.Width / 2, RowData.HeaderRowHeight / 2), 1);
      m_page.Close();
      WaitFor(() => m_page.IsDisposed, 3000);

      // Open reassigns m_page and m_board to the new page, and Dispose later closes that one.
      Open();
      Assert.Equal(14f, m_board.FontSize);
      // Bid now sits between Symbol and Last among the visible columns.
      Assert.Equal(new[] { "Symbol", "Bid", "Last", "Chg", "Spacer" }, m_board.GetVisibleColumns().Select(c => c.Name));
      Assert.Equal(RowData.ESortMode.Chg, m_board.SortMode);
    }

    [Fact]
    public void WatchlistTabMenuOpensThePageEachTime()
    {
      // Watchlist Pro's grids launch pages only in a program: WatchlistProTests gives the test domain one
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(WatchlistProTests).TypeHandle);
      var form = (Form)L2Application.CreateComponent("WATCHLIST_PRO", "");
      var pages = new List<TriggerPage>();
      try
      {
        var tabs = (CommonControls.TabControl)form.Controls.Find("tabControl1", true)[0];
        Assert.True(WaitFor(() => tabs.SelectedTab != null));
        Action<Control, string, Point, MouseButtons> mouse = (control, method, point, button) => typeof(Control)
          .GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new MouseEventArgs(button, 1, point.X, point.Y, 0) });
        // Done twice: the menu must open a page on each use, not only the first.
        for (int i = 0; i < 2; i++)
        {
          // A right-click near the tab control's top-left corner raises its context menu.
          mouse(tabs, "OnMouseDown", new Point(5, 5), MouseButtons.Right);
          // the menu shown: Mono keeps every tool strip in ToolStripManager
          var menu = ((List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
            .Select(w => w.Target).OfType<ContextMenuStrip>().Single(m => m.Visible);
          var item = menu.Items.Cast<ToolStripItem>().Single(t => t.Text == "Trigger Control Option").Bounds;
          // Move, down and up at a point 5 pixels inside the item, in the order a real click
          // produces, so the item is hot before it is pressed.
          foreach (var method in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
            mouse(menu, method, new Point(item.X + 5, item.Y + 5), MouseButtons.Left);
          // Two rather than one: the page opened by the constructor is also a TriggerPage that is
          // not in pages.
          Assert.True(WaitFor(() => L2Application.OpenComponents.OfType<TriggerPage>().Except(pages).Count() == 2), "no trigger page opened");
          pages.Add(L2Application.OpenComponents.OfType<TriggerPage>().Last());
        }
      }
      finally
      {
        // The pages opened here are closed before the form; the constructor's page is left to
        // Dispose.
        pages.ForEach(p => p.Close());
        form.Close();
      }
    }

    /// <summary>
    /// Takes the place of L2Application.Commands during the double-click test, so a command is
    /// recorded instead of carried out.
    /// </summary>
    private class CommandRecorder : IL2ApplicationCommands
    {
      public readonly List<Tuple<string, object>> Actions = new List<Tuple<string, object>>();

      public void Action(string command, object parameter)
      {
        Actions.Add(Tuple.Create(command, parameter));
      }
    }

    [Fact]
    public void DoubleClickOpensTheL2ScreenOfTheRow()
    {
      var recorder = new CommandRecorder();
      // The previous handler is saved and put back in the finally block, so later tests get the
      // real one.
      var saved = L2Application.Commands;
      L2Application.Commands = recorder;
      try
      {
        string symbol = Rows()[1].Symbol;
        // The y value passes the header and the first row by 5 pixels, landing in the second row.
        // With a header of 20 and rows of 18, for example, y = 43 falls between 38 and 56.
        Mouse("OnMouseDoubleClick", new Point(5, RowData.HeaderRowHeight + RowData.RowHeight + 5), 2);
        // Single fails if the double-click issues no command or more than one.
        Assert.Equal(Tuple.Create("L2Screen", (object)symbol), recorder.Actions.Single());
      }
      finally
      {
        L2Application.Commands = saved;
      }
    }
  }
}
