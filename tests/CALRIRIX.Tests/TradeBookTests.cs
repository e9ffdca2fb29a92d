/*
 * Drives the trade book window against the running market server, as the launcher creates it
 * (component TRADEBOOK). PlaceLimit places orders, and Shown reads a grid as the order id of each
 * display row. Invoke reaches protected handlers such as OnMouseDown, OnClick and
 * ProcessDialogKey, at points worked out by AtCell. Each test moves the current directory to its
 * own temp folder, and Dispose restores the directory and deletes the folder. The tests cover the
 * move from Live to Completed, the two filters, reopening the window, the chart menu item, resent
 * fills and a restarted book.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.TradeBook;
using CALRIRIX.TradeBook.Controls.Filters;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  using TradeBook = CALRIRIX.Business.TradeBook.TradeBook;

  /// <summary>The trade book window as the launcher creates it, on the MarketServer stand-in; each test
  /// keeps its Config folder (layout, comments) in a folder of its own.</summary>
  [Collection(MarketServerCollection.Name)]
  public class TradeBookTests : IDisposable
  {
    /// <summary>
    /// Kept so Dispose can restore the process-wide current directory.
    /// </summary>
    private readonly string m_cwd = Environment.CurrentDirectory;
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.TradeBook." + Guid.NewGuid().ToString("N"));

    public TradeBookTests(MarketServerFixture server)
    {
      Directory.CreateDirectory(m_dir);
      Environment.CurrentDirectory = m_dir;
    }

    public void Dispose()
    {
      Environment.CurrentDirectory = m_cwd;
      Directory.Delete(m_dir, true);
    }

    private static T Find<T>(Control root, string name) where T : Control
    {
      // Only visible controls match, so a hidden control with the same name is passed over; First
      // throws when none matches.
      return All(root).OfType<T>().First(c => c.Name == name && c.Visible);
    }

    /// <summary>The order ids of the rows a grid shows, by display row (null for a row other than a record's).</summary>
    private static List<string> Shown(Form form, string grid)
    {
      // Rows that are not records give null rather than being dropped, so each position in the
      // list stays a display row number, which RightClick passes to AtCell.
      return Find<GridGroupingControl>(form, grid).Table.DisplayElements
        .Select(r => ((r as GridRecordRow)?.GetData() as DataRowView)?.Row["ClOrdID"] as string).ToList();
    }

    internal static string PlaceLimit(TradeDirection side, double price, string symbol = "VOD.L")
    {
      // Every order is for quantity 1 on ACC001. The tests use a buy at 1 to leave an order
      // working and a buy at 1000 to have it filled.
      var order = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(InstrumentDefinitionService.Instance.GetInstrument(symbol));
      order.AccountProfile = new AccountDefinition("ACC001");
      order.Side = new OrderSide(side);
      order.Type = (OrderType)Business.OrderManager.OrderTypes.ClassFactory.CreateInstance("2", order.Instrument);
      ((IOrderType_LimitPrice)order.Type).LimitPrice = price;
      order.Quantity = 1;
      string orderRef, msg;
      Assert.True(order.TryPlaceOrder(out orderRef, out msg), msg);
      return orderRef;
    }

    private static void Invoke(Control control, string method, object e)
    {
      // The overload is chosen by e's runtime type; e.g. Keys.Enter boxed as object still finds
      // ProcessDialogKey(Keys). GetMethod returns null when nothing matches, which makes the call
      // throw.
      control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new[] { e });
    }

    /// <summary>Mouse event args at the middle of the column's cell in the grid's row (1: the header row).</summary>
    private static MouseEventArgs AtCell(GridGroupingControl grid, string column, int row = 1, MouseButtons button = MouseButtons.Left)
    {
      var body = grid.TableControl;
      // Scans columns from 0 until one whose cell belongs to the named column; the loop ends only
      // through that return.
      for (int col = 0; ; col++)
      {
        var style = body.GetTableViewStyleInfo(row, col);
        if (style.TableCellIdentity.Column?.Name != column)
          continue;
        var cell = body.GetCellRenderer(row, col).GetCellClientRectangle(row, col, style, false);
        // The point is the cell's centre: a cell at Left 120, Width 60, Top 20 and Height 18 gives
        // (150, 29).
        return new MouseEventArgs(button, 1, cell.Left + cell.Width / 2, cell.Top + cell.Height / 2, 0);
      }
    }

    /// <summary>Right-clicks the order's row in the grid: its menu, open.</summary>
    private static ContextMenuStrip RightClick(Form form, string grid, string orderRef)
    {
      var control = Find<GridGroupingControl>(form, grid);
      // The row is the order's position in Shown; IndexOf gives -1 when the order is not shown.
      var e = AtCell(control, "v_Symbol", Shown(form, grid).IndexOf(orderRef), MouseButtons.Right);
      // The right-button mouse-down is delivered to the grid body before the menu is shown, in the
      // order a real right-click would follow.
      Invoke(control.TableControl, "OnMouseDown", e);
      control.ContextMenuStrip.Show(control, e.Location);
      return control.ContextMenuStrip;
    }

    private static TradeBookForm Open()
    {
      // The cast throws if the created component is not a TradeBookForm.
      var form = (TradeBookForm)L2Application.CreateComponent("TRADEBOOK", "");
      Assert.NotNull(form);
      return form;
    }

    private static void Close(Form form)
    {
      form.Close();
      // Waits up to 5 s for the form to be disposed or hidden; the result is not checked.
      WaitFor(() => form.IsDisposed || !form.Visible, 5000);
    }

    [Fact]
    public void OrderAppearsInLiveThenFillsAndMovesToCompleted()
    {
      var form = Open();
      try
      {
        string orderRef = PlaceLimit(TradeDirection.Buy, 1);
        Assert.True(WaitFor(() => Shown(form, "workingOrdersGridGroupingControl").Contains(orderRef)), "not in Live");
        Assert.DoesNotContain(orderRef, Shown(form, "historyOrdersGridGroupingControl"));

        // A new order is built from the working one, its limit is raised from 1 to 1000 and it is
        // sent, which fills it; the reference it returns is not needed.
        var amend = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(TradeBook.Instance.Repository.GetOrder(orderRef));
        ((IOrderType_LimitPrice)amend.Type).LimitPrice = 1000;
        string ignored, msg;
        Assert.True(amend.TryPlaceOrder(out ignored, out msg), msg);

        // Both moves are polled, because the grids update after the fill report arrives.
        Assert.True(WaitFor(() => Shown(form, "historyOrdersGridGroupingControl").Contains(orderRef)), "not in Completed");
        Assert.True(WaitFor(() => !Shown(form, "workingOrdersGridGroupingControl").Contains(orderRef)), "still in Live");
      }
      finally
      {
        Close(form);
      }
    }
  

    [Fact]
    public void DirectionFilterNarrowsTheLiveOrdersAndItsResetButtonRestoresThem()
    {
      var form = Open();
      try
      {
        // A sell at 100000 stays working like the buy at 1, which gives one live order on each
        // side.
        string buy = PlaceLimit(TradeDirection.Buy, 1), sell = PlaceLimit(TradeDirection.Sell, 100000);
        Assert.True(WaitFor(() => Shown(form, "workingOrdersGridGroupingControl").Contains(buy) && Shown(form, "workingOrdersGridGroupingControl").Contains(sell)));
        var grid = Find<GridGroupingControl>(form, "workingOrdersGridGroupingControl");

        // A click on the v_Buy_Sell header cell (row 1) opens that column's FilterForm.
        Invoke(grid.TableControl, "OnMouseClick", AtCell(grid, "v_Buy_Sell"));
        var filterForm = Application.OpenForms.OfType<FilterForm>().Single(f => f.Visible);
        All(filterForm).OfType<ListView>().Single().Items.Cast<ListViewItem>().Single(i => i.Text == "BUY").Checked = true;
        // Enter applies the checked values and closes the filter.
        Invoke(filterForm, "ProcessDialogKey", Keys.Enter);

        Assert.True(WaitFor(() => !Shown(form, "workingOrdersGridGroupingControl").Contains(sell)), "not filtered");
        Assert.Contains(buy, Shown(form, "workingOrdersGridGroupingControl"));

        // The mouse moves over the header first; the reset control is then looked up among the
        // visible ones.
        Invoke(grid.TableControl, "OnMouseMove", AtCell(grid, "v_Buy_Sell"));
        Invoke(All(form).OfType<ResetFilterControl>().Single(c => c.Visible), "OnClick", EventArgs.Empty);
        Assert.True(WaitFor(() => Shown(form, "workingOrdersGridGroupingControl").Contains(sell)), "filter not cleared");
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void ExchangeFilterNarrowsTheRowsAndAMiddleClickClearsIt()
    {
      var form = Open();
      try
      {
        // VOD.L and AAPL.O give one order on each exchange; the filter checks only LSE.
        string lse = PlaceLimit(TradeDirection.Buy, 1), nasdaq = PlaceLimit(TradeDirection.Buy, 1, "AAPL.O");
        Assert.True(WaitFor(() => Shown(form, "workingOrdersGridGroupingControl").Contains(lse) && Shown(form, "workingOrdersGridGroupingControl").Contains(nasdaq)));
        var button = Find<Control>(form, "exchangeFilterGraphicsButton");

        // A left click on the button opens the exchange filter, and the middle click further down
        // clears it.
        Invoke(button, "OnClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        var filterForm = Application.OpenForms.OfType<FilterForm>().Single(f => f.Visible);
        All(filterForm).OfType<ListView>().Single().Items.Cast<ListViewItem>().Single(i => i.Text == "LSE").Checked = true;
        Invoke(filterForm, "ProcessDialogKey", Keys.Enter);

        Assert.True(WaitFor(() => !Shown(form, "workingOrdersGridGroupingControl").Contains(nasdaq)), "not filtered");
        Assert.Contains(lse, Shown(form, "workingOrdersGridGroupingControl"));

        Invoke(button, "OnClick", new MouseEventArgs(MouseButtons.Middle, 1, 5, 5, 0));
        Assert.True(WaitFor(() => Shown(form, "workingOrdersGridGroupingControl").Contains(nasdaq)), "filter not cleared");
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void ViewsAndCommentsComeBackAfterCloseAndReopen()
    {
      string orderRef = PlaceLimit(TradeDirection.Buy, 1);
      var form = Open();
      var tabs = Find<CommonControls.TabControl>(form, "tabControl");
      Find<CheckBox>(form, "workingOrdersSummaryViewCheckBox").Checked = true;
      // Places the click past the first tab's text plus 20 px, on the blank tab after it, which
      // adds a second tab; e.g. a name 90 px wide gives x = 110.
      int blankTab = TextRenderer.MeasureText(tabs.Tabs[0].Name, tabs.Font).Width + 20;
      Invoke(tabs, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, blankTab, 5, 0));
      Assert.Equal(2, tabs.Tabs.Count);
      // A click at (5, 5) returns to the first tab before the form closes.
      Invoke(tabs, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
      TradeBook.Instance.SetOrderComment(orderRef, "call the client");
      Close(form);
      // The comment is cleared in memory after the close, so after reopening it can only come back
      // from what was saved.
      TradeBook.Instance.SetOrderComment(orderRef, null);

      form = Open();
      try
      {
        tabs = Find<CommonControls.TabControl>(form, "tabControl");
        // "Trade Book 2" is the tab added by the click on the blank tab.
        Assert.Equal(new[] { "Default Trade Book", "Trade Book 2" }, new[] { tabs.Tabs[0].Name, tabs.Tabs[1].Name });
        Assert.True(Find<CheckBox>(form, "workingOrdersSummaryViewCheckBox").Checked);
        Assert.Equal("call the client", TradeBook.Instance.GetOrderComment(orderRef));
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void OrderMenusChartItemOpensTheOrdersSymbol()
    {
      var form = Open();
      try
      {
        string orderRef = PlaceLimit(TradeDirection.Buy, 1);
        Assert.True(WaitFor(() => Shown(form, "workingOrdersGridGroupingControl").Contains(orderRef)));
        // Find with true also searches submenus; Single needs exactly one match.
        var item = RightClick(form, "workingOrdersGridGroupingControl", orderRef).Items.Find("displayTickChartToolStripMenuItem", true).Single();
        Assert.True(item.Enabled);
        Assert.False(item.Owner.Items.Find("launchTimeSalesToolStripMenuItem", true).Single().Enabled, "Time & Sales has no screen");
        item.PerformClick();
        // The chart opens as a ChromiumControl component; the last one listed is taken as the new
        // window.
        var window = L2Application.OpenComponents.OfType<IECtrl.ChromiumControl>().Last();
        var browser = window.Controls.OfType<CefSharp.WinForms.ChromiumWebBrowser>().Single();
        // Polls the browser's Scripts for the call that opens the chart for VOD.L.
        Assert.True(WaitFor(() => browser.Scripts.Contains("IG.NativeInterop.toWeb('chart/instrument', 'VOD.L');")));
        Close(window);
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void ShowingAFilledOrdersTradesKeepsItFilledAndExpanded()
    {
      var form = Open();
      try
      {
        // A buy at 1000 fills at once, so the order lands in Completed.
        string orderRef = PlaceLimit(TradeDirection.Buy, 1000);
        var order = TradeBook.Instance.Repository.GetOrder(orderRef);
        Assert.True(WaitFor(() => Shown(form, "historyOrdersGridGroupingControl").Contains(orderRef)), "not in Completed");
        var statuses = new List<string>();
        // The handler is added once the order is already filled, so it records the status of each
        // later update.
        order.OrderUpdateEvent += (o, previous) => statuses.Add(((BaseOrder)o).StatusName);
        RightClick(form, "historyOrdersGridGroupingControl", orderRef).Items.Find("viewToolStripMenuItem", true).Single().PerformClick();

        // At least two updates arrive after the View item, and every one reports FILLED.
        Assert.True(WaitFor(() => statuses.Count >= 2), "no reports again");
        Assert.Equal(new[] { "FILLED" }, statuses.Distinct());
        // Two display rows carry this order id after the View item.
        Assert.Equal(2, Shown(form, "historyOrdersGridGroupingControl").Count(id => id == orderRef));
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void ABookStartedAfterAnOrderFilledLearnsItFilledWithItsTrade()
    {
      string orderRef = PlaceLimit(TradeDirection.Buy, 1000);
      Assert.True(WaitFor(() => TradeBook.Instance.Repository.GetOrder(orderRef)?.StatusName == "FILLED"), "not filled");
      // the program started again: a new book learns the day's orders from the reports sent again (New and Fill at one time)
      var restarted = (TradeBook)Activator.CreateInstance(typeof(TradeBook), true);
      Assert.True(WaitFor(() => restarted.Repository.GetOrder(orderRef)?.StatusName == "FILLED"), "not filled after the restart");
      Assert.Equal("FILLED", restarted.DataSet.Orders.FindByClOrdID(orderRef)["v_Status"]);
      // Exactly one trade row, so the resent fill is not recorded twice.
      Assert.Single(restarted.DataSet.Trades.Select("ClOrdID = '" + orderRef + "'"));
    }
  }
}
