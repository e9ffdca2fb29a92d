using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.TradeBook;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;

namespace CALRIRIX.Tests
{
  using TradeBook = CALRIRIX.Business.TradeBook.TradeBook;

  /// <summary>The trade book window as the launcher creates it, on the MarketServer stand-in; each test
  /// keeps its Config folder (layout, comments) in a folder of its own.</summary>
  [Collection(MarketServerCollection.Name)]
  public class TradeBookTests : IDisposable
  {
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
      return condition();
    }

    private static IEnumerable<Control> All(Control root)
    {
      foreach (Control child in root.Controls)
      {
        yield return child;
        foreach (var grandChild in All(child))
          yield return grandChild;
      }
    }

    private static T Find<T>(Control root, string name) where T : Control
    {
      return All(root).OfType<T>().First(c => c.Name == name && c.Visible);
    }

    /// <summary>The order ids of the records a grid shows.</summary>
    private static List<string> Shown(Form form, string grid)
    {
      return Find<GridGroupingControl>(form, grid).Table.DisplayElements.OfType<GridRecordRow>()
        .Select(r => (r.GetData() as DataRowView)?.Row["ClOrdID"] as string).ToList();
    }

    private static string Diag(Form form)
    {
      var g = All(form).OfType<GridGroupingControl>().First(c => c.Name == "workingOrdersGridGroupingControl");
      var v = g.DataSource as DataView;
      return "orders=" + TradeBook.Instance.DataSet.Orders.Rows.Count + " view=" + (v == null ? "null" : v.Count + " filter=" + v.RowFilter) + " elements=" + g.Table.DisplayElements.Count + " types=" + string.Join(",", g.Table.DisplayElements.Select(e => e.GetType().Name)) + " visible=" + g.Visible + " statuses=" + string.Join(",", TradeBook.Instance.DataSet.Orders.Rows.Cast<DataRow>().Select(r => r["v_Status"]));
    }

    private static string PlaceLimitBuy(double price)
    {
      var order = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(InstrumentDefinitionService.Instance.GetInstrument("VOD.L"));
      order.AccountProfile = new AccountDefinition("ACC001");
      order.Side = new OrderSide(TradeDirection.Buy);
      order.Type = (OrderType)Business.OrderManager.OrderTypes.ClassFactory.CreateInstance("2", order.Instrument);
      ((IOrderType_LimitPrice)order.Type).LimitPrice = price;
      order.Quantity = 1;
      string orderRef, msg;
      Assert.True(order.TryPlaceOrder(out orderRef, out msg), msg);
      return orderRef;
    }

    private static TradeBookForm Open()
    {
      var form = (TradeBookForm)L2Application.CreateComponent("TRADEBOOK", "");
      Assert.NotNull(form);
      return form;
    }

    private static void Close(Form form)
    {
      form.Close();
      WaitFor(() => form.IsDisposed || !form.Visible, 5000);
    }

    [Fact]
    public void OrderAppearsInLiveThenFillsAndMovesToCompleted()
    {
      var form = Open();
      try
      {
        string orderRef = PlaceLimitBuy(1);
        Assert.True(WaitFor(() => Shown(form, "workingOrdersGridGroupingControl").Contains(orderRef)), Diag(form));
        Assert.DoesNotContain(orderRef, Shown(form, "historyOrdersGridGroupingControl"));

        var amend = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(TradeBook.Instance.Repository.GetOrder(orderRef));
        ((IOrderType_LimitPrice)amend.Type).LimitPrice = 1000;
        string ignored, msg;
        Assert.True(amend.TryPlaceOrder(out ignored, out msg), msg);

        Assert.True(WaitFor(() => Shown(form, "historyOrdersGridGroupingControl").Contains(orderRef)), "not in Completed");
        Assert.True(WaitFor(() => !Shown(form, "workingOrdersGridGroupingControl").Contains(orderRef)), "still in Live");
      }
      finally
      {
        Close(form);
      }
    }
  }
}
