/*
 * These tests open the audit viewer through the launcher for one client order ID and read its
 * event grid and detail text. One test first drives an order through the order manager: a buy
 * limit at 1 is placed and waited on until working, then amended to 1000 and waited on until
 * filled. The viewer must then list the six audit events in order. The other test checks the error
 * label for an unknown ID and the minimum ID length that enables Go. Both close the hosting window
 * in finally.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Audit;
using CALRIRIX.Audit.Internal.Data;
using CALRIRIX.Business;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using Xunit;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  using TradeBook = CALRIRIX.Business.TradeBook.TradeBook;

  /// <summary>The audit viewer as the launcher hosts it (component EventAuditViewer), on the MarketServer stand-in.</summary>
  [Collection(MarketServerCollection.Name)]
  public class AuditTests
  {
    public AuditTests(MarketServerFixture server)
    {
    }

    private static T Find<T>(Control root, string name) where T : Control
    {
      // Searching all children finds nested controls; First throws when the name is absent.
      return (T)root.Controls.Find(name, true).First();
    }

    private static AuditCtrl Open(string clientOrderId)
    {
      // The component's arguments are an XML fragment holding the ClientOrderID element.
      return (AuditCtrl)L2Application.CreateComponent("EventAuditViewer", "<ClientOrderID>" + clientOrderId + "</ClientOrderID>");
    }

    /// <summary>A buy limit order of VOD.L at 1 (working), amended to 1000 so that it fills.</summary>
    private static string PlaceAmendAndFill()
    {
      var instrument = InstrumentDefinitionService.Instance.GetInstrument("VOD.L");
      var order = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(instrument);
      order.AccountProfile = new AccountDefinition("ACC001");
      order.Side = new OrderSide(TradeDirection.Buy);
      order.Type = (OrderType)Business.OrderManager.OrderTypes.ClassFactory.CreateInstance("2", instrument);
      ((IOrderType_LimitPrice)order.Type).LimitPrice = 1;
      order.Quantity = 100;
      string orderRef, msg;
      Assert.True(order.TryPlaceOrder(out orderRef, out msg), msg);
      // Status "0" is New in FIX OrdStatus. The amendment is built from the repository's order
      // only after it is working.
      Assert.True(WaitFor(() => TradeBook.Instance.Repository.GetOrder(orderRef)?.StatusCode == "0"));
      var amend = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(TradeBook.Instance.Repository.GetOrder(orderRef));
      ((IOrderType_LimitPrice)amend.Type).LimitPrice = 1000;
      Assert.True(amend.TryPlaceOrder(out _, out msg), msg);
      // Status "2" is Filled in FIX OrdStatus.
      Assert.True(WaitFor(() => TradeBook.Instance.Repository.GetOrder(orderRef)?.StatusCode == "2"));
      return orderRef;
    }

    [Fact]
    public void OrderPlacedAmendedAndFilledShowsItsEventsInOrderWithTheDetailsOfTheSelectedOne()
    {
      string orderRef = PlaceAmendAndFill();
      var audit = Open(orderRef);
      var window = audit.FindForm();
      try
      {
        var grid = All(audit).OfType<DataGridView>().First();
        // Events arrive asynchronously, so the test waits until the last row reads "Filled" before
        // reading all actions.
        Assert.True(WaitFor(() => grid.Rows.Count > 0 && grid.Rows.Cast<DataGridViewRow>().Last().Cells["action"].Value as string == "Filled"));
        var actions = grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["action"].Value).ToList();
        Assert.Equal(new[] { "New order request", "New", "Amend request", "Replaced", "Partially filled", "Filled" }, actions);
        Assert.True(grid.Columns["technical_source"].Visible);

        // Moving the current cell to row 1, the "New" event, is what refreshes the details box.
        grid.CurrentCell = grid.Rows[1].Cells[0];
        // StringSplitOptions.None keeps blank lines, so the indexes 0, 2 and 3 below stay
        // positional.
        var details = Find<TextBox>(audit, "_txtDetails").Text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        Assert.Equal("Buy 100 VOD.L at 1", details[0]);
        // The patterns allow padding spaces before the tab that separates label and value.
        Assert.Matches(@"^Side: *\tBuy$", details[2]);
        Assert.Matches(@"^Account: *\tACC001$", details[3]);
        Assert.Contains(details, l => l.StartsWith("Quantity:") && l.EndsWith("\t100"));
      }
      finally
      {
        window.Close();
      }
    }

    [Fact]
    public void UnknownOrderShowsTheErrorAndAShortIdDoesNotEnableGo()
    {
      var audit = Open("NOSUCH1");
      var window = audit.FindForm();
      try
      {
        Assert.True(WaitFor(() => All(audit).OfType<Label>().Any(l => l.Visible && l.Text == "Unknown order NOSUCH1")));

        var id = Find<TextBox>(audit, "textBox1");
        var go = Find<Control>(audit, "btnGo");
        // Three characters leave Go disabled and four enable it, so the shortest accepted ID is
        // four characters.
        id.Text = "abc";
        Assert.False(go.Enabled);
        id.Text = "abcd";
        Assert.True(go.Enabled);
      }
      finally
      {
        window.Close();
      }
    }
  }
}
