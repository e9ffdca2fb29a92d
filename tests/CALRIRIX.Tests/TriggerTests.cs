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

namespace CALRIRIX.Tests
{
  /// <summary>The trigger page as Watchlist Pro opens it (UniversalLauncher.LaunchTriggerPage), on the
  /// MarketServer stand-in. Each test runs in a folder of its own.</summary>
  [Collection(MarketServerCollection.Name)]
  public class TriggerTests : IDisposable
  {
    private readonly string m_cwd = Environment.CurrentDirectory;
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
      new UniversalLauncher().LaunchTriggerPage(new[] { "VOD.L", "BARC.L", " ", "VOD.L", "BP.L" }, "Tab 1");
      m_page = L2Application.OpenComponents.OfType<TriggerPage>().Last();
      m_board = m_page.Controls.OfType<TriggerControl>().Single();
      Assert.True(WaitFor(() => Rows().Count == 3 && Rows().All(r => Last(r) != null)), "no prices");
    }

    public void Dispose()
    {
      m_page.Close();
      WaitFor(() => m_page.IsDisposed, 3000);
      Environment.CurrentDirectory = m_cwd;
      Directory.Delete(m_dir, true);
    }

    private static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
    {
      var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
      while (DateTime.UtcNow < end)
      {
        Application.DoEvents();
        if (condition())
          return true;
        Thread.Sleep(20);
      }
      return false;
    }

    /// <summary>The board's rows in display order.</summary>
    private List<RowData> Rows()
    {
      var rows = (List<RowData>)typeof(TriggerControl).GetField("_rowData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_board);
      return Enumerable.Range(0, rows.Count).Select(i => rows[i]).ToList();
    }

    private static double? Last(RowData row)
    {
      string text = row.GetTextForColumnNumber(4);
      return text.Length == 0 ? (double?)null : double.Parse(text, CultureInfo.CurrentCulture);
    }

    private void Mouse(string method, Point point, int clicks)
    {
      typeof(TriggerControl).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(m_board, new object[] { new MouseEventArgs(MouseButtons.Left, clicks, point.X, point.Y, 0) });
    }

    [Fact]
    public void RowsAppearForEachDistinctSymbolWithAMovingLast()
    {
      Assert.Equal(new[] { "BARC.L", "BP.L", "VOD.L" }, Rows().Select(r => r.Symbol).OrderBy(s => s));
      var first = Rows().ToDictionary(r => r.Symbol, Last);
      Assert.True(WaitFor(() => Rows().All(r => Last(r) != first[r.Symbol])), "Last does not move");
    }

    [Fact]
    public void ClickingTheLastHeaderTwiceFlipsTheOrder()
    {
      var last = m_board.GetVisibleColumns().Single(c => c.Name == "Last");
      var header = new Point(last.Offset + last.Width / 2, RowData.HeaderRowHeight / 2);
      Func<int, bool> sorted = sign => Rows().Zip(Rows().Skip(1), (a, b) => sign * Last(a).Value.CompareTo(Last(b).Value) <= 0).All(x => x);

      Mouse("OnMouseClick", header, 1);
      var direction = m_board.Direction;
      Assert.Equal(RowData.ESortMode.Last, m_board.SortMode);
      Assert.True(WaitFor(() => sorted(direction == RowData.EDirection.ASC ? 1 : -1)), "not sorted " + direction);

      Mouse("OnMouseClick", header, 1);
      Assert.NotEqual(direction, m_board.Direction);
      Assert.True(WaitFor(() => sorted(direction == RowData.EDirection.ASC ? -1 : 1)), "not sorted " + m_board.Direction);
    }

    [Fact]
    public void HidingThePageDropsItsPricesAndShowingItTakesThemAgain()
    {
      var queue = (Dictionary<string, CALRIRIX.Business.Pricing.L1.PriceUpdateL1>)typeof(TriggerControl)
        .GetField("_queueOfPrices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_board);
      m_page.Hide();
      WaitFor(() => false, 300);
      lock (queue)
        queue.Clear();
      WaitFor(() => false, 1000);
      Assert.Empty(queue);

      m_page.Show();
      var shown = Rows().ToDictionary(r => r.Symbol, Last);
      Assert.True(WaitFor(() => Rows().All(r => Last(r) != shown[r.Symbol])), "Last does not move again");
    }

    [Fact]
    public void LayoutComesBackWhenThePageOpensAgain()
    {
      var menu = m_board.ContextMenuStrip;
      ((ToolStripMenuItem)menu.Items[0]).DropDownItems["Bid"].PerformClick();
      ((ToolStripMenuItem)menu.Items[1]).DropDownItems[3].PerformClick();
      var chg = m_board.GetVisibleColumns().Single(c => c.Name == "Chg");
      Mouse("OnMouseClick", new Point(chg.Offset + chg.Width / 2, RowData.HeaderRowHeight / 2), 1);
      m_page.Close();
      WaitFor(() => m_page.IsDisposed, 3000);

      Open();
      Assert.Equal(14f, m_board.FontSize);
      Assert.Equal(new[] { "Symbol", "Bid", "Last", "Chg", "Spacer" }, m_board.GetVisibleColumns().Select(c => c.Name));
      Assert.Equal(RowData.ESortMode.Chg, m_board.SortMode);
    }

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
      var saved = L2Application.Commands;
      L2Application.Commands = recorder;
      try
      {
        string symbol = Rows()[1].Symbol;
        Mouse("OnMouseDoubleClick", new Point(5, RowData.HeaderRowHeight + RowData.RowHeight + 5), 2);
        Assert.Equal(Tuple.Create("L2Screen", (object)symbol), recorder.Actions.Single());
      }
      finally
      {
        L2Application.Commands = saved;
      }
    }
  }
}
