/*
 * Drives the positions window that the launcher creates, choosing the account by typing it into
 * the window's account box. It checks open positions with live profit and loss, totals when a
 * price is missing, the portfolio daily total, working orders, grouping, the find panel,
 * context-menu commands, a delete by a second user, and restoring the layout. Orders are placed
 * directly through the order manager with Place, and the tests then poll the DevExpress grid views
 * for the resulting rows. As in the other window tests, each test runs in a temporary current
 * directory that Dispose restores and deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using CALRIRIX.Business;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.Positions;
using Positions;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  /// <summary>The positions window as the launcher creates it, on the MarketServer stand-in; the
  /// account is chosen in its account box as the user does. Each test runs in a folder of its own.</summary>
  [Collection(MarketServerCollection.Name)]
  public class PositionsTests : IDisposable
  {
    private readonly string m_cwd = Environment.CurrentDirectory;
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.Positions." + Guid.NewGuid().ToString("N"));
    private readonly MarketServerFixture m_server;

    public PositionsTests(MarketServerFixture server)
    {
      m_server = server;
      Directory.CreateDirectory(m_dir);
      Environment.CurrentDirectory = m_dir;
    }

    public void Dispose()
    {
      Environment.CurrentDirectory = m_cwd;
      Directory.Delete(m_dir, true);
    }

    private static PositionsFormDex Open(string account)
    {
      var form = (PositionsFormDex)L2Application.CreateComponent("POSITIONS", "");
      Assert.NotNull(form);
      // The condition is never true, so this call only lets 300 ms pass before the account panel
      // is looked up.
      WaitFor(() => false, 300);
      var panel = All(form).OfType<CommonControls.BetInput.AccountManagement.Panels.AccountInfo.NewAccountInfoPanel>().Single();
      // Typing the account name into the combo box selects the account as a user would.
      All(panel).OfType<CommonControls.AccountComboBox>().Single().Text = account;
      return form;
    }

    private static void Close(Form form)
    {
      form.Close();
      WaitFor(() => form.IsDisposed || !form.Visible, 5000);
    }

    private static GridView View<T>(Form form) where T : PositionsControlBaseDex
    {
      // The grid's main view is cast to GridView, which Rows and the column lookups need.
      return (GridView)All(form).OfType<T>().Single().Grid.MainView;
    }

    /// <summary>The rows the grid shows (data rows, in display order).</summary>
    private static List<T> Rows<T>(GridView view)
    {
      // Visible indexes are turned into row handles, group rows are dropped by IsDataRow, and rows
      // of other types are dropped by OfType.
      return Enumerable.Range(0, view.RowCount).Select(i => view.GetVisibleRowHandle(i)).Where(view.IsDataRow).Select(h => view.GetRow(h)).OfType<T>().ToList();
    }

    private static T Open<T>(PositionsFormDex form, string symbol) where T : PositionRowObject
    {
      T row = null;
      // Waits for a row of the given symbol in the open-positions grid.
      Assert.True(WaitFor(() => (row = Rows<T>(View<OpenPositionsDex>(form)).FirstOrDefault(r => r.Symbol == symbol) as T) != null), "no " + symbol + " row");
      return row;
    }

    private static string Place(string account, string symbol, string ordType, double limit)
    {
      var instrument = InstrumentDefinitionService.Instance.GetInstrument(symbol);
      var order = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(instrument);
      order.AccountProfile = new AccountDefinition(account);
      order.Side = new OrderSide(TradeDirection.Buy);
      order.Type = (OrderType)Business.OrderManager.OrderTypes.ClassFactory.CreateInstance(ordType, instrument);
      // A limit price is set only on order types that take one.
      if (order.Type is IOrderType_LimitPrice)
        ((IOrderType_LimitPrice)order.Type).LimitPrice = limit;
      // Type "1" orders get size 3 and every other type size 1, which the size checks in the tests
      // rely on.
      order.Quantity = ordType == "1" ? 3 : 1;
      string orderRef, msg;
      Assert.True(order.TryPlaceOrder(out orderRef, out msg), msg);
      return orderRef;
    }

    [Fact]
    public void FilledOrderAppearsAsOpenPositionWhoseProfitFollowsThePrice()
    {
      var form = Open("ACC002");
      try
      {
        Place("ACC002", "BARC.L", "1", 0);
        var view = View<OpenPositionsDex>(form);
        OpenPositionRowObject row = null;
        Assert.True(WaitFor(() => (row = Rows<OpenPositionRowObject>(view).FirstOrDefault(r => r.Symbol == "BARC.L" && r.Size == 3)) != null), "no BARC.L position");
        decimal first = 0;
        // NoPrice is the sentinel for a price not yet received.
        Assert.True(WaitFor(() => (first = row.CurrentPrice) != PositionRowObject.NoPrice));
        Assert.True(WaitFor(() => row.CurrentPrice != first), "the price did not move");
        // Profit and loss must equal the price move times the size of 3: open 200 and current
        // 201.5 give 4.5.
        Assert.True(WaitFor(() => row.ProfitLoss == (row.CurrentPrice - row.OpenPrice) * 3), "the P/L is not the move times the size");
        // The cell shows the value formatted "#,0.00" in the current culture with a "p" suffix,
        // for example "1,234.50p".
        Assert.True(WaitFor(() => view.GetRowCellDisplayText(view.FindRow(row), view.Columns["ProfitLoss"]) == row.ProfitLoss.ToString("#,0.00") + "p"), "the P/L cell");
      }
      finally
      {
        Close(form);
      }
    }
    [Fact]
    public void TotalProfitShowsADashWhenAPriceIsMissing()
    {
      var form = Open("ACC002");
      try
      {
        Place("ACC002", "NESN.S", "1", 0);
        var row = Open<OpenPositionRowObject>(form, "NESN.S");
        var total = All(form).OfType<Label>().Single(l => l.Name == "TotalPL");
        Assert.True(WaitFor(() => row.ProfitLoss != PositionRowObject.NoPrice), "no price for the position");
        // The position has a price, but its base-currency value stays missing.
        Assert.Equal(PositionRowObject.NoPrice, row.BaseCurrencyProfitLoss);
        // With one base-currency value missing, the total label shows "-" instead of a partial
        // sum.
        Assert.True(WaitFor(() => total.Text == "-"), total.Text);
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void PortfolioDailyTotalIsMissingWhenAHoldingHasNoBaseCurrencyValue()
    {
      // The portfolio check uses ACC003.
      var form = Open("ACC003");
      try
      {
        Place("ACC003", "NESN.S", "1", 0);
        var portfolio = All(form).OfType<global::Positions.Portfolio.PortfolioCtlDex>().Single();
        Assert.True(WaitFor(() => Rows<global::Positions.Portfolio.PortfolioRowObject>(View<global::Positions.Portfolio.PortfolioCtlDex>(form)).Any(r => r.Symbol == "NESN.S" && r.CurrentPrice != PositionRowObject.NoPrice)), "no priced NESN.S holding");
        // A holding with no base-currency value must leave the daily total missing as well.
        Assert.True(WaitFor(() => portfolio.DailyBalance == PositionRowObject.NoPrice), "daily total " + portfolio.DailyBalance);
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void WorkingOrderAppearsUnderWorkingOrdersUntilCancelled()
    {
      var form = Open("ACC002");
      try
      {
        // A type "2" order at limit 1 stays working; the row checks below expect it as a Limit
        // order of size 1.
        string orderRef = Place("ACC002", "VOD.L", "2", 1);
        var view = View<WorkingOrdersDex>(form);
        WorkingOrderRowObject row = null;
        Assert.True(WaitFor(() => (row = Rows<WorkingOrderRowObject>(view).FirstOrDefault(r => r.DealID == orderRef)) != null), "no working order");
        Assert.Equal("Limit", row.OrderType);
        Assert.Equal(1m, row.Size);
        // The order is cancelled through the trade book, not through the window.
        Business.TradeBook.TradeBook.Instance.DeleteOrder(orderRef);
        Assert.True(WaitFor(() => Rows<WorkingOrderRowObject>(view).All(r => r.DealID != orderRef)), "the cancelled order stayed");
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void CollapsedTwoLevelGroupingOfWorkingOrdersDraws()
    {
      var form = Open("ACC002");
      try
      {
        string orderRef = Place("ACC002", "VOD.L", "2", 1);
        var orders = All(form).OfType<WorkingOrdersDex>().Single();
        Assert.True(WaitFor(() => Rows<WorkingOrderRowObject>(View<WorkingOrdersDex>(form)).Any(r => r.DealID == orderRef)), "no working order");
        // Groups by market and then by side, collapses everything and draws the grid. The test
        // passes if drawing does not throw.
        orders.AggregateEnter(new[] { "DisplayName", "BS" });
        orders.CollapseAll();
        using (var bitmap = new System.Drawing.Bitmap(orders.Grid.Width, orders.Grid.Height))
          orders.Grid.DrawToBitmap(bitmap, new System.Drawing.Rectangle(System.Drawing.Point.Empty, orders.Grid.Size));
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void MarketFilterNarrowsTheRows()
    {
      var form = Open("ACC002");
      try
      {
        Place("ACC002", "HSBA.L", "1", 0);
        Place("ACC002", "BP.L", "1", 0);
        Open<OpenPositionRowObject>(form, "HSBA.L");
        Open<OpenPositionRowObject>(form, "BP.L");
        var view = View<OpenPositionsDex>(form);
        var grid = All(form).OfType<OpenPositionsDex>().Single().Grid;
        // A press and release at (5, 5) on the grid are expected to open its find panel, as the
        // next assertion checks.
        var header = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
        Invoke(grid, "OnMouseDown", header);
        Invoke(grid, "OnMouseUp", header);
        var find = All(grid).OfType<TextBox>().Single();
        Assert.True(find.Visible, "the find panel did not open");
        // "HSBC" does not occur in the symbol "HSBA.L", so the match must come from another column
        // of the row.
        find.Text = "HSBC";
        Assert.True(WaitFor(() => Rows<OpenPositionRowObject>(view).Count > 0 && Rows<OpenPositionRowObject>(view).All(r => r.Symbol == "HSBA.L")));
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void SummaryViewGroupsByMarket()
    {
      var form = Open("ACC002");
      try
      {
        Place("ACC002", "VOD.L", "1", 0);
        Open<OpenPositionRowObject>(form, "VOD.L");
        All(form).OfType<CheckBox>().Single(c => c.Name == "checkBoxSummary").Checked = true;
        var view = View<OpenPositionsDex>(form);
        // The summary check box groups the grid by market name first.
        Assert.Equal("DisplayName", view.GroupedColumns[0].FieldName);
        var markets = Enumerable.Range(0, view.RowCount).Select(view.GetVisibleRowHandle).Where(view.IsGroupRow).Select(h => view.GetGroupRowValue(h)).ToList();
        Assert.Contains("Vodafone Group", markets);
        // Every market appears in exactly one group row.
        Assert.Equal(markets.Distinct().Count(), markets.Count);
      }
      finally
      {
        Close(form);
      }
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
    public void ClosePositionRaisesCloseorderWithTheSelectedPositions()
    {
      var recorder = new CommandRecorder();
      var saved = L2Application.Commands;
      L2Application.Commands = recorder;
      var form = Open("ACC002");
      try
      {
        Place("ACC002", "BP.L", "1", 0);
        var row = Open<OpenPositionRowObject>(form, "BP.L");
        var view = View<OpenPositionsDex>(form);
        // The selection is cleared first, so only this row is selected when the command runs.
        view.ClearSelection();
        view.SelectRow(view.FindRow(row));
        var menu = All(form).OfType<OpenPositionsDex>().Single().Grid.ContextMenuStrip;
        menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Name == "CloseOrderItem").PerformClick();

        Assert.Equal("closeorder", recorder.Actions.Single().Item1);
        // The command parameter must hold exactly the selected row's position.
        Assert.Equal(new[] { row.Position }, ((IEnumerable<PositionDefinition>)recorder.Actions.Single().Item2).ToArray());
      }
      finally
      {
        L2Application.Commands = saved;
        Close(form);
      }
    }

    [Fact]
    public void SecondUserDeletesAPositionWithAComment()
    {
      // the second user of marketdata.xml, as user="trader2" in Servers.xml starts it
      var servers = XDocument.Load(m_server.SettingsPath);
      // A copy of the settings with the other user is written into this test's folder and made
      // current. Dropping connections makes the client log in again as that user.
      servers.Root.SetAttributeValue("user", "trader2");
      servers.Save("Servers.xml");
      ServerSettings.SettingsPath = Path.GetFullPath("Servers.xml");
      m_server.DropConnections();
      var recorder = new CommandRecorder();
      var saved = L2Application.Commands;
      L2Application.Commands = recorder;
      WaitFor(() => !UserManager.Instance.HasFeatureFlag("TradeCorrection"));
      var form = Open("ACC002");
      Form ticket = null;
      try
      {
        Assert.False(UserManager.Instance.HasFeatureFlag("TradeCorrection"));
        Place("ACC002", "BARC.L", "1", 0);
        var row = Open<OpenPositionRowObject>(form, "BARC.L");
        var view = View<OpenPositionsDex>(form);
        view.ClearSelection();
        view.SelectRow(view.FindRow(row));
        var grid = All(form).OfType<OpenPositionsDex>().Single().Grid;
        // A right-button release at (5, 5) is sent to the grid before the menu item is clicked.
        Invoke(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
        grid.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Name == "DeleteOrderItem").PerformClick();
        // The recorded command and parameter are handed to the launcher, which opens the delete
        // ticket.
        Assert.True(L2Application.LaunchForAction(recorder.Actions.Single().Item1, recorder.Actions.Single().Item2));
        ticket = (Form)L2Application.OpenComponents.Last();
        // The delete ticket needs a reason before Proceed does anything.
        All(ticket).OfType<TextBox>().Single(t => t.Name == "textBox_reason").Text = "booked twice";
        All(ticket).OfType<CommonControls.GraphicsButton>().Single(b => b.Name == "_btnProceed").PerformClick();
        Assert.True(WaitFor(() => !Rows<OpenPositionRowObject>(view).Contains(row)), "the position stayed");
      }
      finally
      {
        // Teardown order: restore the commands and settings path, reconnect, then wait for the
        // first user's flag, so later tests run as that user.
        L2Application.Commands = saved;
        ServerSettings.SettingsPath = m_server.SettingsPath;
        m_server.DropConnections();
        WaitFor(() => UserManager.Instance.HasFeatureFlag("TradeCorrection"));
        ticket?.Close();
        Close(form);
      }
    }

    [Fact]
    public void LayoutComesBackAfterReopening()
    {
      var form = Open("ACC002");
      var menu = All(form).OfType<OpenPositionsDex>().Single().Grid.ContextMenuStrip;
      // The "largeToolStripMenuItem" entry may sit in a submenu, so it is found by the recursive
      // Find.
      Find(menu.Items, "largeToolStripMenuItem").PerformClick();
      View<OpenPositionsDex>(form).Columns["Account"].Width = 123;
      Close(form);

      form = Open("ACC002");
      try
      {
        var view = View<OpenPositionsDex>(form);
        // 14 is the font size the large menu item sets, and it must survive the reopen along with
        // the column width.
        Assert.Equal(14f, All(form).OfType<OpenPositionsDex>().Single().GetFontSize());
        Assert.Equal(123, view.Columns["Account"].Width);
      }
      finally
      {
        Close(form);
      }
    }

    /// <summary>
    /// Searches the menu depth-first through the submenus and returns the first item with the name,
    /// or null.
    /// </summary>
    private static ToolStripMenuItem Find(ToolStripItemCollection items, string name)
    {
      foreach (var item in items.OfType<ToolStripMenuItem>())
      {
        var found = item.Name == name ? item : Find(item.DropDownItems, name);
        if (found != null)
          return found;
      }
      return null;
    }

    private static void Invoke(Control control, string method, MouseEventArgs e)
    {
      // Looked up on the runtime type, so the most derived override is found; inherited protected
      // methods are included.
      control.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { e });
    }
  }
}
