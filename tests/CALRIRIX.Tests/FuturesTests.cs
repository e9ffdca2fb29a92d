/*
 * Drives the futures window end to end. Each test opens the window through the launcher for a
 * symbol and waits for prices from the shared market server fixture. It then acts on controls
 * found by name or reaches private state through reflection, and closes the window so the launcher
 * drops it. Expectations are conditions passed to WaitFor, whose result is asserted. The
 * constructor first gives the test domain an entry assembly, because the window wires itself up
 * only when one exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.CommonControls;
using CALRIRIX.Futures;
using CALRIRIX.Futures.Controls;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using Xunit;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  using TradeBook = CALRIRIX.Business.TradeBook.TradeBook;

  /// <summary>The futures window as the launcher creates it (FUTURES_NEW for a symbol), on the MarketServer stand-in.</summary>
  [Collection(MarketServerCollection.Name)]
  public class FuturesTests
  {
    /// <summary>
    /// Shared by the whole test collection, so DropConnections cuts the link for every window open
    /// on it.
    /// </summary>
    private readonly MarketServerFixture m_server;

    public FuturesTests(MarketServerFixture server)
    {
      m_server = server;
      // the window wires itself only in a program (it does nothing in the forms designer, where there
      // is no entry assembly): the test domain is given an entry assembly, as the launcher's has
      if (Assembly.GetEntryAssembly() == null)
      {
        // Emits, saves and runs an executable whose Main only returns. Running it with
        // ExecuteAssembly makes it the domain's entry assembly, so GetEntryAssembly stops
        // returning null and later instances skip this block. The file gets a unique name in the
        // temp folder and is deleted once it has run.
        string dir = Path.GetTempPath(), file = "CALRIRIX.Tests.Entry." + Guid.NewGuid().ToString("N") + ".exe";
        var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(Path.GetFileNameWithoutExtension(file)), AssemblyBuilderAccess.Save, dir);
        var type = builder.DefineDynamicModule(file, file).DefineType("Program");
        var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), new[] { typeof(string[]) });
        main.GetILGenerator().Emit(OpCodes.Ret);
        type.CreateType();
        builder.SetEntryPoint(main);
        builder.Save(file);
        AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(dir, file));
        File.Delete(Path.Combine(dir, file));
      }
    }

    private static T Find<T>(Control root, string name = null) where T : Control
    {
      // First throws when nothing matches, so a missing control fails the test at once; with no
      // name, the first control of type T is taken.
      return All(root).OfType<T>().First(c => name == null || c.Name == name);
    }

    private static object Field(object owner, string name)
    {
      // Looks the field up on the owner's runtime type only, public or not; a wrong name makes
      // GetField return null, and the GetValue call then throws.
      return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }

    /// <summary>Opens the window for the symbol and waits until its prices are shown.</summary>
    private static FuturesControlHostForm Open(string symbol, out FuturesControl control)
    {
      // The symbol goes in as the XML parameter string the launcher hands to the plug-in.
      var form = (FuturesControlHostForm)L2Application.CreateComponent("FUTURES_NEW", "<Symbol>" + symbol + "</Symbol>");
      control = Find<FuturesControl>(form);
      var strip = Find<AggrYellowStripControl>(control);
      // Ready means the title shows the symbol and the strip has a bid; the title is also the
      // failure message.
      Assert.True(WaitFor(() => form.Text == symbol && strip.Bid != ""), form.Text);
      return form;
    }

    /// <summary>Closes the window as the user does; the launcher lets it go.</summary>
    private static void Close(Form form)
    {
      form.Close();
      // Waits until the launcher has removed the form from its open components, so the next test
      // starts without it.
      Assert.True(WaitFor(() => !L2Application.OpenComponents.Contains(form)));
    }

    [Fact]
    public void PricesAndLastTradesUpdate()
    {
      FuturesControl control;
      using (var form = Open("FDAXM5", out control))
      {
        var strip = Find<AggrYellowStripControl>(control);
        // The details control's m_tradeQ is read through reflection as a plain collection; the
        // test needs two trades and afterwards checks only that its last item changes, locking on
        // the collection for each read.
        var trades = (ICollection)Field(Find<FuturesDetails>(control), "m_tradeQ");
        string bid = strip.Bid;
        Assert.True(WaitFor(() => strip.Bid != bid && trades.Count >= 2));
        Assert.True(double.Parse(strip.Ask) > double.Parse(strip.Bid));

        // After the links drop and a pause, trades must keep arriving, so the window has to
        // reconnect by itself.
        m_server.DropConnections();
        Thread.Sleep(500);
        object newest;
        lock (trades)
          newest = trades.Cast<object>().Last();
        Assert.True(WaitFor(() => { lock (trades) return trades.Cast<object>().Last() != newest; }), "no trade after the link dropped");

        FuturesControl other;
        // Opens and closes a second window on the same symbol; closing it must not stop trades
        // reaching the first window.
        Close(Open("FDAXM5", out other));
        lock (trades)
          newest = trades.Cast<object>().Last();
        Assert.True(WaitFor(() => { lock (trades) return trades.Cast<object>().Last() != newest; }), "no trade after a second window on the symbol closed");
        Close(form);
      }
    }

    [Fact]
    public void DmaLimitOrderSentFromTheTicketReachesTheTradeBook()
    {
      FuturesControl control;
      using (var form = Open("FGBLM5", out control))
      {
        var ticket = control.dealTicketControl;
        Find<RadioButton>(ticket, "sell").Checked = true;
        Find<TextBox>(ticket, "price").Text = "150";
        ticket.Volume = 3;
        ticket.Account = "ACC001";
        // Sends a sell of 3 at 150 on ACC001 through the ticket's own controls.
        Find<Button>(ticket, "proceed").PerformClick();

        // The client order id from the ticket's order is the key to the trade book's Orders table.
        string orderRef = ticket.L2OrderFix.BaseOrder.ClientOrderId;
        TradeBookDataSet.OrdersRow row = null;
        // row is assigned inside the condition so that the asserts below can read the row found.
        Assert.True(WaitFor(() => (row = TradeBook.Instance.DataSet.Orders.FindByClOrdID(orderRef)) != null && (string)row["v_Status"] == "WORKING"));
        Assert.Equal("FGBLM5", row["v_Symbol"]);
        Assert.Equal("3", row["v_Size"]);
        // Deleting the order from the trade book must show as Cancelled in the window's order
        // report.
        TradeBook.Instance.DeleteOrder(orderRef);
        Assert.True(WaitFor(() => control.sectionControlOrderReport.OrderState == Business.OrderManager.Orders.EOrderState.Cancelled), "not shown cancelled");
        Close(form);
      }
    }

    [Fact]
    public void TypingAnotherSymbolSwitchesTheWindow()
    {
      FuturesControl control;
      using (var form = Open("FGBLM5", out control))
      {
        var strip = Find<AggrYellowStripControl>(control);
        control.futuresTitle1.Select();
        // Keys go one at a time to the form's protected OnKeyPress through reflection while the
        // title is selected, ending with Enter.
        var onKeyPress = typeof(Form).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (char key in "ESM5\r")
          onKeyPress.Invoke(form, new object[] { new KeyPressEventArgs(key) });

        // A bid above 1000 shows prices of the new symbol rather than ones left from FGBLM5.
        Assert.True(WaitFor(() => form.Text == "ESM5" && control.Instrument.Symbol == "ESM5" && strip.Bid != "" && double.Parse(strip.Bid) > 1000));
        Close(form);
      }
    }

    [Fact]
    public void AlgoOrderOfSizeZeroIsRefused()
    {
      FuturesControl control;
      using (var form = Open("FGBLM5", out control))
      {
        var algo = Find<FuturesHedgingAlgoControl>(control);
        // Tab 1 holds the algo control.
        Find<CommonControls.TabControl>(control).SelectedTabIndex = 1;
        Find<Button>(algo, "buy").PerformClick();
        Find<ComboBox>(algo, "comboBoxUrgency").Text = "Medium";
        Find<CommonControls.DealTicket.OrderAccountSelector>(algo, "orderAccountSelector").SetSelection("ACC002");
        // With no size entered, proceed stays disabled, so the test calls the model's non-public
        // Submit directly to get past the button.
        Assert.False(Find<GraphicsButton>(algo, "proceedButton").Enabled);

        typeof(Futures.Business.FuturesAlgoModel).GetMethod("Submit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(algo.Model, null);
        // The refusal is expected as ExchangeRejected, with the size message in the report's
        // m_Details.
        Assert.True(WaitFor(() => control.sectionControlOrderReport.OrderState == Business.OrderManager.Orders.EOrderState.ExchangeRejected
          && ((string)Field(control.sectionControlOrderReport, "m_Details")).Contains("Order size must be positive")));
        Close(form);
      }
    }

    [Fact]
    public void ImpliedPricesShowWithTheDefaultOption()
    {
      FuturesControl control;
      using (var form = Open("FDAXM5", out control))
      {
        var strip = Find<AggrYellowStripControl>(control);
        // With the default option the strip uses implied bid and ask, and its _bidImplied text
        // must parse to a positive price.
        Assert.True(WaitFor(() => strip.UsingImpliedBA && double.TryParse((string)Field(strip, "_bidImplied"), out double bid) && bid > 0));
        Close(form);
      }
    }

    [Fact]
    public void AmendingAFuturesOrderInTheTradeBookOpensTheFuturesWindow()
    {
      // Places a sell limit at 150 through the trade book tests' helper.
      string orderRef = TradeBookTests.PlaceLimit(GeneralFunctionLibrary.EnumTypes.TradeDirection.Sell, 150, "FGBLM5");
      Business.TradeBook.DataModel.BaseOrder order = null;
      // Waits for the repository to report status code "0" for the order before amending it.
      Assert.True(WaitFor(() => (order = TradeBook.Instance.Repository.GetOrder(orderRef))?.StatusCode == "0"));
      TradeBook.Instance.AmendOrder(order);

      // AmendOrder is expected to open a futures window, taken as the last window of that type
      // among the launcher's open components.
      var form = L2Application.OpenComponents.OfType<FuturesControlHostForm>().Last();
      var control = Find<FuturesControl>(form);
      // The ticket must hold the very order object from the repository, and its price field must
      // show the order's limit.
      Assert.True(WaitFor(() => form.Text == "FGBLM5" && control.dealTicketControl.L2OrderFix?.BaseOrder == order));
      Assert.True(control.L2OrderFix.IsAmend);
      Assert.Equal("150", Find<TextBox>(control.dealTicketControl, "price").Text);
      Close(form);
    }
  }
}
