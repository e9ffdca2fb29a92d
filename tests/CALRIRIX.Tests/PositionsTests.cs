using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.Positions;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace CALRIRIX.Tests
{
  /// <summary>The positions window as the launcher creates it, on the MarketServer stand-in; the
  /// account is chosen in its account box as the user does. Each test runs in a folder of its own.</summary>
  [Collection(MarketServerCollection.Name)]
  public class PositionsTests : IDisposable
  {
    private readonly string m_cwd = Environment.CurrentDirectory;
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.Positions." + Guid.NewGuid().ToString("N"));

    public PositionsTests(MarketServerFixture server)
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
      return false;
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

    private static PositionsFormDex Open(string account)
    {
      var form = (PositionsFormDex)L2Application.CreateComponent("POSITIONS", "");
      Assert.NotNull(form);
      WaitFor(() => false, 300);
      var panel = All(form).OfType<CommonControls.BetInput.AccountManagement.Panels.AccountInfo.NewAccountInfoPanel>().Single();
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
      return (GridView)All(form).OfType<T>().Single().Grid.MainView;
    }

    /// <summary>The rows the grid shows (data rows, in display order).</summary>
    private static List<T> Rows<T>(GridView view)
    {
      return Enumerable.Range(0, view.RowCount).Select(i => view.GetVisibleRowHandle(i)).Where(view.IsDataRow).Select(h => view.GetRow(h)).OfType<T>().ToList();
    }

    private static string Place(string account, string symbol, string ordType, double limit)
    {
      var instrument = InstrumentDefinitionService.Instance.GetInstrument(symbol);
      var order = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(instrument);
      order.AccountProfile = new AccountDefinition(account);
      order.Side = new OrderSide(TradeDirection.Buy);
      order.Type = (OrderType)Business.OrderManager.OrderTypes.ClassFactory.CreateInstance(ordType, instrument);
      if (order.Type is IOrderType_LimitPrice)
        ((IOrderType_LimitPrice)order.Type).LimitPrice = limit;
      order.Quantity = 3;
      string orderRef, msg;
      Assert.True(order.TryPlaceOrder(out orderRef, out msg), msg);
      return orderRef;
    }

    private static string Diag(PositionsFormDex form)
    {
      var op = All(form).OfType<OpenPositionsDex>().Single();
      var combo = All(form).OfType<CommonControls.AccountComboBox>().Last();
      var v = (GridView)op.Grid.MainView;
      Func<string, object> f = n => form.GetType().GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(form);
      var am = AccountManager.Instance;
      return $"ig={am.IGUser} cfd={am.HasCFDSubAccounts} phys={am.HasPhysicalSubAccounts} master={am.MasterAccount?.Account} tab={All(form).OfType<CommonControls.TabControl>().Count()} bet={f("_isBetInput")} disposed={form.IsDisposed} loaded={f("_isLoaded")} svc={f("_accountService")} canRefresh={f("_canRefresh")} combo={combo.Text} valid={combo.IsValid} bound={op.BoundList.Count} rows={v.RowCount} data={v.DataRowCount} filter={v.ActiveFilterString} vis={string.Join(",", op.BoundList.Cast<PositionRowObject>().Select(r => r.Symbol + ":" + r.Visible + ":" + r.Size))}";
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
        Assert.True(WaitFor(() => (row = Rows<OpenPositionRowObject>(view).FirstOrDefault(r => r.Symbol == "BARC.L" && r.Size == 3)) != null), "no BARC.L position " + Diag(form));
        decimal first = 0;
        Assert.True(WaitFor(() => (first = row.CurrentPrice) != PositionRowObject.NoPrice));
        Assert.True(WaitFor(() => row.CurrentPrice != first), "the price did not move");
        decimal price = row.CurrentPrice, profit = row.ProfitLoss;
        Assert.Equal((price - row.OpenPrice) * 3, profit);
        Assert.Equal(profit.ToString("#,0.00") + "p", view.GetRowCellDisplayText(view.FindRow(row), view.Columns["ProfitLoss"]));
      }
      finally
      {
        Close(form);
      }
    }
  }
}
