/*
 * Drives the launcher's L2 screen against the market server fixture. It covers depth order and
 * movement, depth after dropped links, orders sent and amended from the deal ticket, a double
 * click on a depth level, the context menu entry, and an unknown symbol. Each test runs with a new
 * temp folder as the current directory, set by the constructor. Dispose closes the screen in
 * m_form, restores the previous directory and deletes the folder. Tests that place orders cancel
 * them in finally blocks, so the orders don't stay working in the shared trade book.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.CommonControls;
using CALRIRIX.FenmeVan;
using CALRIRIX.FenmeVan.DataSource;
using CALRIRIX.FenmeVan.DealTickets;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  using TradeBook = CALRIRIX.Business.TradeBook.TradeBook;

  /// <summary>The L2 screen as the launcher opens it for a symbol (the L2Screen action), on the MarketServer stand-in.</summary>
  [Collection(MarketServerCollection.Name)]
  public class L2ScreenTests : IDisposable
  {
    /// <summary>
    /// Saved so Dispose can restore the current directory the constructor replaces with m_dir.
    /// </summary>
    private readonly string m_cwd = Environment.CurrentDirectory;
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.L2Screen." + Guid.NewGuid().ToString("N"));
    private readonly MarketServerFixture m_server;
    /// <summary>
    /// The screen under test, set by Open or, where another path opens the screen, taken from the
    /// launcher's open components, so Dispose can close it either way.
    /// </summary>
    private FenmeVanForm m_form;

    public L2ScreenTests(MarketServerFixture server)
    {
      m_server = server;
      Directory.CreateDirectory(m_dir);
      Environment.CurrentDirectory = m_dir;
    }

    public void Dispose()
    {
      if (m_form != null && !m_form.IsDisposed)
      {
        m_form.Close();
        // The result isn't asserted, so a slow close doesn't fail the test before the directory is
        // restored and deleted.
        WaitFor(() => m_form.IsDisposed || !m_form.Visible, 5000);
      }
      Environment.CurrentDirectory = m_cwd;
      Directory.Delete(m_dir, true);
    }

    private T Find<T>(string name = null) where T : Control
    {
      // Unlike the futures tests' Find, this returns null when nothing matches, which lets Ticket
      // be null for a screen with no ticket.
      return All(m_form).OfType<T>().FirstOrDefault(c => name == null || c.Name == name);
    }

    private static void Click(Control control)
    {
      // Calls the protected OnClick directly, so the click is handled with no mouse event.
      control.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
    }

    /// <summary>Opens the screen for the symbol, with its depth (and the ticket, when asked) expanded.</summary>
    private void Open(string symbol, bool ticket = false)
    {
      // LaunchForAction must report success; the new screen is taken as the last FenmeVanForm
      // among the open components.
      Assert.True(L2Application.LaunchForAction("L2Screen", symbol));
      m_form = L2Application.OpenComponents.OfType<FenmeVanForm>().Last();
      // The wait result is ignored, because for a symbol the screen can't resolve the title stays
      // empty, and the unknown-symbol test expects exactly that.
      WaitFor(() => m_form.Text != "", 3000);
      Click(Find<SectionControl>("SectionDepth"));
      // The ticket section is clicked only while it is not yet expanded.
      if (ticket && Find<SectionControl>("sectionDealTicket").ExpandState != SectionControl.State.Expanded)
        Click(Find<SectionControl>("sectionDealTicket"));
    }

    private List<SimpleDepthGridRowObject> Rows()
    {
      // Reads the depth grid's displayed record rows in display order and unwraps each one to its
      // row object; OfType skips display elements that aren't record rows.
      return Find<GridGroupingControl>("grid").Table.DisplayElements.OfType<GridRecordRow>().Select(r => (SimpleDepthGridRowObject)r.GetData()).ToList();
    }

    /// <summary>
    /// Null when the screen has no ticket, since Find returns null.
    /// </summary>
    private DealTicket Ticket => Find<DealTicket>();

    private static T Field<T>(object owner, string name)
    {
      // Only non-public instance fields declared on the owner's runtime type are found.
      return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    [Fact]
    public void DepthShowsBidsAndAsksInPriceOrderThatChangeWithThePrice()
    {
      Open("VOD.L");
      Assert.Equal("Vodafone Group", m_form.Text);
      Assert.True(WaitFor(() => Rows().Count >= 10), "no depth");
      var rows = Rows();
      // A NaN price marks a row with no level on that side, so only real levels are compared.
      var bids = rows.Select(r => r.Bid_Price).Where(p => !double.IsNaN(p)).ToList();
      var asks = rows.Select(r => r.Ask_Price).Where(p => !double.IsNaN(p)).ToList();
      // Bids must fall and asks must rise down the grid, with the best bid below the best ask.
      Assert.Equal(bids.OrderByDescending(p => p), bids);
      Assert.Equal(asks.OrderBy(p => p), asks);
      Assert.True(bids[0] < asks[0]);
      Assert.True(WaitFor(() => Rows()[0].Bid_Price != bids[0] || Rows()[0].Ask_Price != asks[0]), "the book does not move");
    }

    [Fact]
    public void DepthIsTakenAgainAfterTheLinkDrops()
    {
      Open("VOD.L");
      Assert.True(WaitFor(() => Rows().Count >= 10), "no depth");
      // The bid level count before the drop; afterwards the grid must change and come back to the
      // same count, so the depth is taken again rather than left still or part-filled.
      int levels = Rows().Count(r => !double.IsNaN(r.Bid_Price));
      m_server.DropConnections();
      Thread.Sleep(300);
      var before = Rows().Select(r => r.Bid_Price).ToList();
      Assert.True(WaitFor(() => !Rows().Select(r => r.Bid_Price).SequenceEqual(before) && Rows().Count(r => !double.IsNaN(r.Bid_Price)) == levels), "the book stays still");
      var bids = Rows().Select(r => r.Bid_Price).Where(p => !double.IsNaN(p)).ToList();
      Assert.Equal(bids.OrderByDescending(p => p), bids);
      Assert.Equal(levels, bids.Count);
    }

    [Fact]
    public void LimitOrderSentFromTheTicketIsMarkedInTheDepthAndShownInTheTradeBook()
    {
      Open("BARC.L", true);
      Assert.True(WaitFor(() => Rows().Count >= 10), "no depth");
      // A bid 3% under the best bid, rounded to one decimal (for example 200 * 0.97 = 194.0), so
      // the order rests in the book below the market.
      double price = Math.Round(Rows()[0].Bid_Price * 0.97, 1);
      Ticket.LimitPrice = price.ToString();
      Ticket.Quantity = 7;
      Field<Button>(Ticket, "_send").PerformClick();
      // Once sent, the ticket turns into an amend ticket for the same order, which is how the test
      // knows the send went through.
      Assert.True(WaitFor(() => Ticket.Order.IsAmend), "not sent");
      var order = (Business.TradeBook.DataModel.BaseOrder)Ticket.Order.BaseOrder;
      try
      {
        // The depth row at the order's price must flag the own order and its volume of 7.
        Assert.True(WaitFor(() => Rows().Any(r => r.Bid_Price == price && r.Bid_OwnOrder && r.Bid_OwnOrderVolume == 7)), "not marked in the depth");
        Assert.True(WaitFor(() => Find<SectionControl>("sectionDealTicket").TitleCenter == "Amend " + order.OrderId), Find<SectionControl>("sectionDealTicket").TitleCenter);
        // Opens the trade book screen and looks for the order's ClOrdID in its working orders
        // grid.
        var book = (Form)L2Application.CreateComponent("TRADEBOOK", "");
        Assert.True(WaitFor(() => All(book).OfType<GridGroupingControl>().First(g => g.Name == "workingOrdersGridGroupingControl").Table.DisplayElements
          .OfType<GridRecordRow>().Any(r => (r.GetData() as DataRowView)?.Row["ClOrdID"] as string == order.ClientOrderId)), "not in the Trade Book");
        book.Close();
        var status = Find<OrderReportControl>("OrderStatus");
        TradeBook.Instance.DeleteOrder(order.ClientOrderId);
        Assert.True(WaitFor(() => status.OrderState == Business.OrderManager.Orders.EOrderState.Cancelled), status.OrderState.ToString());
        Assert.Equal("Cancelled", status.Title);
      }
      finally
      {
        // Cancels through the repository whatever happens, so a failed assert doesn't leave the
        // order working.
        TradeBook.Instance.Repository.CancelOrder(order.ClientOrderId);
      }
    }

    [Fact]
    public void MarketOrderSentFromTheTicketShowsItsFillThenANewTicket()
    {
      Open("VOD.L", true);
      // Index 0 of the type box is the choice the test treats as a market order.
      Field<ComboBox>(Ticket, "_type").SelectedIndex = 0;
      Ticket.Quantity = 2;
      var status = Find<OrderReportControl>("OrderStatus");
      // a slow screen: the fill comes before the sent order's amend ticket is made
      status.Invalidated += (s, e) => { if (status.OrderState == Business.OrderManager.Orders.EOrderState.OrderSent) Thread.Sleep(300); };
      Field<Button>(Ticket, "_send").PerformClick();
      // The fill must still show as Filled, after which the ticket must go back to a new-order
      // ticket instead of the amend ticket.
      Assert.True(WaitFor(() => status.OrderState == Business.OrderManager.Orders.EOrderState.Filled), status.OrderState.ToString());
      Assert.Equal("Filled", status.Title);
      Assert.True(WaitFor(() => !Ticket.Order.IsAmend), "still the amend ticket");
    }

    [Fact]
    public void DoubleClickOnALevelFillsTheTicketWithTheSummedVolume()
    {
      Open("HSBA.L", true);
      Assert.True(WaitFor(() => Rows().Count >= 3), "no depth");
      var grid = Find<GridGroupingControl>("grid");
      List<PriceDepthItem> levels = null;
      Find<MarketDepthGrid>().DoubleClickDepth_Event += (items, column) => levels = items;
      // Passes row 2 + 2 and column 1 to the grid's non-public RaiseDoubleClick; the asserts
      // expect that to be the third level, so the event hands back the three levels down to it.
      typeof(GridGroupingControl).GetMethod("RaiseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { 2 + 2, 1 });
      Assert.Equal(3, levels.Count);
      // The ticket size must be the sum of the three volumes, and its price the third level's
      // price.
      Assert.Equal(levels.Sum(l => l.Volume).ToString(), Field<TextBox>(Ticket, "_size").Text);
      Assert.Equal(levels[2].Price, double.Parse(Ticket.LimitPrice));
    }

    [Fact]
    public void OrderOpenedFromTheTradeBookIsAmendedInTheTicket()
    {
      // Builds and places a limit buy of 3 at 100 directly through the order manager, before any
      // screen is open.
      var order = (Business.L2Order_Fix)Business.L2OrderManager.Instance.NewOrder(Business.InstrumentDefinitionService.Instance.GetInstrument("AAPL.O"));
      order.AccountProfile = new Business.AccountDefinition("ACC001");
      order.Side = new Business.OrderManager.OrderSide(GeneralFunctionLibrary.EnumTypes.TradeDirection.Buy);
      order.Type = new Business.OrderManager.OrderType_Limit { LimitPrice = 100 };
      order.Quantity = 3;
      string orderRef, msg;
      Assert.True(order.TryPlaceOrder(out orderRef, out msg), msg);
      var placed = (Business.TradeBook.DataModel.BaseOrder)order.BaseOrder;
      try
      {
        Assert.True(WaitFor(() => placed.StatusCode == "0"), "not working");
        TradeBook.Instance.AmendOrder(placed);
        // AmendOrder opens an L2 screen itself, so m_form is taken from the launcher's list for
        // Dispose to close.
        m_form = L2Application.OpenComponents.OfType<FenmeVanForm>().Last();
        Assert.True(WaitFor(() => Ticket != null && Ticket.Visible), "no amend ticket shown");
        Assert.True(Ticket.Order.IsAmend);
        Field<TextBox>(Ticket, "_size").Text = "5";
        Field<Button>(Ticket, "_send").PerformClick();
        // The new size of 5 must reach the placed order's total.
        Assert.True(WaitFor(() => placed.SizeTotal == 5), "not amended");
      }
      finally
      {
        TradeBook.Instance.Repository.CancelOrder(orderRef);
      }
    }

    [Fact]
    public void TicketWithoutASizeRefusesToSend()
    {
      Open("BP.L", true);
      Field<TextBox>(Ticket, "_size").Text = "";
      Field<Button>(Ticket, "_send").PerformClick();
      var status = Find<OrderReportControl>("OrderStatus");
      // Asserted without WaitFor, so the refusal must already show when the click returns.
      Assert.Equal(Business.OrderManager.Orders.EOrderState.Failed, status.OrderState);
      Assert.Equal("Order refused", status.TitleCenter);
      Assert.False(Ticket.Order.IsAmend);
    }

    [Fact]
    public void ContextMenuLevel2ItemOpensTheScreenForTheSymbol()
    {
      using (var menu = new L2ContextMenu())
      {
        menu.Symbols.Add("BP.L");
        // The items are built after the symbol list is filled, and the Level2 item must be
        // enabled.
        menu.AddL2Items();
        Assert.True(menu.L2ContextMenuItems[L2ContextMenuItemIDs.Level2].Enabled);
        menu.L2ContextMenuItems[L2ContextMenuItemIDs.Level2].PerformClick();
      }
      m_form = L2Application.OpenComponents.OfType<FenmeVanForm>().Last();
      Assert.True(WaitFor(() => m_form.Text == "BP"), m_form.Text);
      // DataID is expected to end with the symbol the screen was opened for.
      Assert.Equal("NadexL2BP.L", ((IL2DotNetLauncherPlugin)m_form).DataID);
    }

    [Fact]
    public void UnknownSymbolLeavesTheScreenEmpty()
    {
      Open("NOSUCH.X");
      // Gives the screen time and one pass of the message loop, then expects nothing to have
      // loaded.
      Thread.Sleep(500);
      Application.DoEvents();
      Assert.Equal("", m_form.Text);
      Assert.Null(Ticket);
      Assert.Empty(Rows());
    }
  }
}
