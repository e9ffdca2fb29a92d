/*
 * Drives the watchlist form as L2Application creates it, feeding in symbols by typing into the
 * grid's insertion row or dropping tab-separated text, and pressing buttons and keys by invoking
 * the controls' non-public handlers. The static constructor makes the test domain run as a program
 * once, before any test. Each instance points the working directory at a new folder holding a
 * per-user Config folder and removes it in Dispose. Order-list tests queue their checks with
 * BeginInvoke before clicking Send All, so the checks run inside the dialog that click shows and
 * then close it, which lets the click return.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.WatchlistPro;
using Xunit;
using DataRow = Xceed.Grid.DataRow;
using GridControl = Xceed.Grid.GridControl;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  /// <summary>Watchlist Pro as the launcher creates it, on the MarketServer stand-in; each test keeps its
  /// Config folder (TradeBasket.xml) in a folder of its own.</summary>
  [Collection(MarketServerCollection.Name)]
  public class WatchlistProTests : IDisposable
  {
    private readonly string m_cwd = Environment.CurrentDirectory;
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.WatchlistPro." + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// A static constructor runs once per domain, so the host program is built and executed only
    /// once; TriggerTests forces it to run through RunClassConstructor.
    /// </summary>
    static WatchlistProTests()
    {
      // The grid creates its price and instrument handlers only in a program (an entry assembly);
      // the test domain gets one from a program that does nothing.
      string dir = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.Host." + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      var name = new AssemblyName("WatchlistProTestHost");
      // With Save access the assembly can only be written to disk, not run from memory, so it is
      // saved and then executed from the file.
      var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, dir);
      var type = assembly.DefineDynamicModule(name.Name, name.Name + ".exe").DefineType("Host");
      var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
      // Main consists of a single return instruction.
      main.GetILGenerator().Emit(OpCodes.Ret);
      type.CreateType();
      // Set before Save so the written program has Main as its entry point.
      assembly.SetEntryPoint(main);
      assembly.Save(name.Name + ".exe");
      // Executing the file makes it the domain's entry assembly; its Main returns at once.
      AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(dir, name.Name + ".exe"));
    }

    public WatchlistProTests(MarketServerFixture server)
    {
      // CreateDirectory also creates the missing parent folders, so the test folder and its
      // per-user Config folder appear in one call.
      Directory.CreateDirectory(Path.Combine(m_dir, "Config", Environment.UserName));
      Environment.CurrentDirectory = m_dir;
    }

    public void Dispose()
    {
      // The working directory is restored before the delete, for the same reason as in the trigger
      // tests.
      Environment.CurrentDirectory = m_cwd;
      Directory.Delete(m_dir, true);
    }

    private static FormTradeBasket Open()
    {
      var form = (FormTradeBasket)L2Application.CreateComponent("WATCHLIST_PRO", "");
      Assert.NotNull(form);
      // Waits until a visible basket grid exists; Grid gives null until then.
      Assert.True(WaitFor(() => Grid(form) != null));
      return form;
    }

    private static void Close(Form form)
    {
      form.Close();
      // A form that is merely hidden also counts as closed; the wait lasts at most five seconds.
      WaitFor(() => form.IsDisposed || !form.Visible, 5000);
    }

    private static GridControl Grid(Control root, string name = "gridBasketControl")
    {
      // Searches all descendants by name and keeps the first visible grid, or returns null.
      return root.Controls.Find(name, true).OfType<GridControl>().FirstOrDefault(g => g.Visible);
    }

    private static void Click(Control root, string button)
    {
      var control = root.Controls.Find(button, true)[0];
      // Invoking OnClick raises Click synchronously; indexing the result with 0 throws if no
      // control has that name.
      typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
    }

    private static object Cell(DataRow row, string field)
    {
      return row.Cells[field].Value;
    }

    /// <summary>Types the symbol into the grid's insertion row and presses Enter.</summary>
    private static void TypeIn(GridControl grid, string symbol)
    {
      // Single requires the grid to have exactly one insertion row.
      var cell = grid.FooterRows.OfType<Xceed.Grid.InsertionRow>().Single().Cells["Symbol"];
      grid.CurrentCell = cell;
      cell.EnterEdit();
      // The cell is made current and put into edit first, because the editor's text box is reached
      // only through the cell in edit.
      var box = ((Xceed.Editors.WinTextBox)cell.CellEditorControl).TextBoxArea;
      box.Text = symbol;
      // Enter commits the typed symbol as a new row.
      typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
    }

    private static void Drop(GridControl grid, string text)
    {
      // The text is dropped as plain text at 10, 10 with a copy effect; lines are split by CRLF
      // and fields by tabs.
      typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
        .Invoke(grid, new object[] { new DragEventArgs(new DataObject(DataFormats.Text, text), 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy) });
    }

    private static DataRow Row(GridControl grid, string symbol)
    {
      // First row whose symbol matches exactly, including case, or null.
      return grid.DataRows.FirstOrDefault(r => (string)Cell(r, "Symbol") == symbol);
    }

    /// <summary>Runs the action on the order list that Send All opens for two basket orders (not yet sent), then closes it.</summary>
    private static void OnOrderList(FormTradeBasket form, Action<GridControl> action)
    {
      var grid = Grid(form);
      // Each line gives symbol, quantity, price, order type, two empty fields, side and a last
      // field.
      Drop(grid, "BARC.L\t100\t1\tLimit\t\t\tBUY\tACC001\r\nHSBA.L\t50\t1000\tLimit\t\t\tBUY\tACC001");
      // Both rows must be priced before trading is shown.
      Assert.True(WaitFor(() => grid.DataRows.Count == 2 && grid.DataRows.All(r => Cell(r, "Last") != null)));
      Click(form, "buttonShowTrading");
      // The delegate is queued now but runs only when messages are next pumped, which happens
      // while Send All's dialog is up; closing the dialog there lets the click below return.
      form.BeginInvoke(new MethodInvoker(() =>
      {
        var dialog = Application.OpenForms.OfType<FormTradeControl>().Single();
        action(Grid(dialog, "tradeGridControl"));
        dialog.Close();
      }));
      Click(form, "buttonSendAll");
    }

    [Fact]
    public void TypedSymbolGetsItsNameAndAMovingLast()
    {
      var form = Open();
      try
      {
        var grid = Grid(form);
        // Typed in lower case, yet the row is expected under the upper-case symbol.
        TypeIn(grid, "vod.l");
        Assert.True(WaitFor(() => Row(grid, "VOD.L") != null && Cell(Row(grid, "VOD.L"), "Last") != null), "no price");
        var row = Row(grid, "VOD.L");
        Assert.Equal("Vodafone Group", Cell(row, "StockName"));
        var first = Cell(row, "Last");
        // The row object stays the same; the wait is for its own Last to change.
        Assert.True(WaitFor(() => !Equals(Cell(row, "Last"), first)), "Last does not move");
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void UnknownSymbolIsMarkedAndGetsNoPrices()
    {
      var form = Open();
      try
      {
        var grid = Grid(form);
        TypeIn(grid, "NOSUCH.L");
        // A known symbol is typed after the unknown one; once it has a price, the unknown row has
        // had at least as long to be looked up.
        TypeIn(grid, "KO.N");
        Assert.True(WaitFor(() => Row(grid, "KO.N") != null && Cell(Row(grid, "KO.N"), "Last") != null), "no price for the known symbol");
        var row = Row(grid, "NOSUCH.L");
        Assert.Equal("Unknown symbol", row.ErrorDescription);
        Assert.Null(Cell(row, "Last"));
        Assert.Null(Cell(row, "StockName"));
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void PastedListWithQuantityAndPriceFillsTheOrderFields()
    {
      var form = Open();
      try
      {
        var grid = Grid(form);
        // The first line gives only symbol, quantity and price; the second adds order type and, in
        // the seventh field, side.
        Drop(grid, "BARC.L\t250\t231.5\r\nMSFT.O\t10\t400\tLimit\t\t\tSELL");
        Assert.True(WaitFor(() => Row(grid, "MSFT.O") != null && Cell(Row(grid, "MSFT.O"), "StockName") != null));
        var barclays = Row(grid, "BARC.L");
        Assert.Equal("250", Cell(barclays, "Quantity"));
        // The quantity stays the text "250" while the price becomes the double 231.5.
        Assert.Equal(231.5, Cell(barclays, "PriceLevel"));
        Assert.Equal("SELL", Cell(Row(grid, "MSFT.O"), "Side"));
        // The order type Limit is stored as "2".
        Assert.Equal("2", Cell(Row(grid, "MSFT.O"), "OrderType"));
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void DeleteOnAPriceColumnRemovesTheSelectedRows()
    {
      var form = Open();
      try
      {
        var grid = Grid(form);
        Drop(grid, "VOD.L\r\nBARC.L\r\nBP.L");
        Assert.True(WaitFor(() => grid.DataRows.Count == 3));
        // Selects the first and third rows, with the current cell on a price column.
        grid.DataRows[0].IsSelected = grid.DataRows[2].IsSelected = true;
        grid.CurrentCell = grid.DataRows[2].Cells["Bid"];
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
        // Both selected rows go and the middle one stays.
        Assert.Equal(new[] { "BARC.L" }, grid.DataRows.Select(r => (string)Cell(r, "Symbol")));
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void DeletingOneOfTwoRowsOfASymbolKeepsTheOtherPriced()
    {
      var form = Open();
      try
      {
        var grid = Grid(form);
        // The same symbol twice, giving two rows that share its prices.
        Drop(grid, "VOD.L\r\nVOD.L");
        Assert.True(WaitFor(() => grid.DataRows.Count == 2 && grid.DataRows.All(r => Cell(r, "Last") != null)));
        grid.DataRows[0].IsSelected = true;
        grid.CurrentCell = grid.DataRows[0].Cells["Bid"];
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
        var row = grid.DataRows.Single();
        var last = Cell(row, "Last");
        // The remaining row still gets updates, so deleting one row kept the symbol's prices for
        // the other.
        Assert.True(WaitFor(() => !Equals(Cell(row, "Last"), last)), "Last does not move after the delete");
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void TypedHybridSymbolGetsPrices()
    {
      var form = Open();
      try
      {
        var grid = Grid(form);
        TypeIn(grid, "BP.HYB");
        Assert.True(WaitFor(() => Row(grid, "BP.L") != null && Cell(Row(grid, "BP.L"), "Last") != null), "no price");
        // The hybrid suffix typed in becomes a row under the .L symbol, with Venue set to Hybrid.
        Assert.Equal("Hybrid", Cell(Row(grid, "BP.L"), "Venue"));
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void SendAllPlacesTheOrdersAndCancelAllCancelsThoseStillWorking()
    {
      var form = Open();
      try
      {
        var grid = Grid(form);
        // Two buy orders, one limited at 1 and the other at 1000.
        Drop(grid, "BARC.L\t100\t1\tLimit\t\t\tBUY\tACC001\r\nHSBA.L\t50\t1000\tLimit\t\t\tBUY\tACC001");
        Assert.True(WaitFor(() => grid.DataRows.Count == 2 && grid.DataRows.All(r => Cell(r, "Last") != null)));
        Click(form, "buttonShowTrading");
        var statuses = new List<string>();
        form.BeginInvoke(new MethodInvoker(() =>
        {
          var dialog = Application.OpenForms.OfType<FormTradeControl>().Single();
          var orders = Grid(dialog, "tradeGridControl");
          Click(dialog, "buttonSend");
          // Waits until each order is WORKING or FILLED; the result is ignored here, and a timeout
          // shows up in the statuses assertion.
          WaitFor(() => orders.DataRows.All(r => (string)Cell(r, "columnStatus") == "WORKING" || (string)Cell(r, "columnStatus") == "FILLED"));
          statuses.AddRange(orders.DataRows.Select(r => Cell(r, "columnSymbol") + " " + Cell(r, "columnStatus")));
          Click(dialog, "CancelBasketButton");
          // Only the first row is awaited as DELETED.
          WaitFor(() => (string)Cell(orders.DataRows[0], "columnStatus") == "DELETED");
          statuses.AddRange(orders.DataRows.Select(r => Cell(r, "columnSymbol") + " " + Cell(r, "columnStatus")));
          dialog.Close();
        }));
        Click(form, "buttonSendAll");
        // The first order is working and then deleted by Cancel All, while the filled one keeps
        // FILLED both times.
        Assert.Equal(new[] { "BARC.L WORKING", "HSBA.L FILLED", "BARC.L DELETED", "HSBA.L FILLED" }, statuses);
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void DeleteTakesTheSelectedOrderOffTheOrderList()
    {
      var form = Open();
      try
      {
        var symbols = new List<object>();
        OnOrderList(form, orders =>
        {
          orders.DataRows[0].IsSelected = true;
          typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(orders, new object[] { new KeyEventArgs(Keys.Delete) });
          // The symbols are captured inside the delegate, before the dialog closes.
          symbols.AddRange(orders.DataRows.Select(r => Cell(r, "columnSymbol")));
        });
        Assert.Equal(new object[] { "HSBA.L" }, symbols);
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void ClickOnTheRemoveButtonTakesTheOrderOffTheOrderList()
    {
      var form = Open();
      try
      {
        var symbols = new List<object>();
        OnOrderList(form, orders =>
        {
          var cell = orders.DataRows[1].Cells["columnAction"];
          // Scans every point 2 pixels in, row by row, for the first whose visual element is the
          // second order's action cell; this can take up to Height × Width hit tests.
          var at = (from y in Enumerable.Range(0, orders.Height) from x in Enumerable.Range(0, orders.Width)
                    where orders.GetVisualGridElementAtPoint(new Point(x + 2, y + 2)) == cell select new Point(x + 2, y + 2)).First();
          // The pointer is moved too, so the real cursor matches the event's coordinates.
          Cursor.Position = orders.PointToScreen(at);
          typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(orders, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
          symbols.AddRange(orders.DataRows.Select(r => Cell(r, "columnSymbol")));
        });
        // The second order is the one removed, leaving the first.
        Assert.Equal(new object[] { "BARC.L" }, symbols);
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void NormalFontSizeIsEightPointTwoFiveWhereTheDecimalSeparatorIsAComma()
    {
      var form = Open();
      // Kept so the culture can be put back both at once after each change and in the finally
      // block.
      var culture = Thread.CurrentThread.CurrentCulture;
      try
      {
        var basket = (BasketGrid)Grid(form).Parent;
        // Under de-DE the comma is the decimal separator and '.' groups digits, so the text 8.25
        // read by that culture's rules gives 825.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        ((ToolStripMenuItem)Grid(form).ContextMenuStrip.Items["miFontSize"]).DropDownItems["miFontSizeNormal"].PerformClick();
        // Restored at once so the assertion and the order-list steps start in the original
        // culture.
        Thread.CurrentThread.CurrentCulture = culture;
        Assert.Equal(8.25f, basket.FontSize);
        var sizes = new List<float>();
        OnOrderList(form, orders =>
        {
          Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
          ((ToolStripMenuItem)orders.ContextMenuStrip.Items["miFontSize"]).DropDownItems["miFontSizeNormal"].PerformClick();
          Thread.CurrentThread.CurrentCulture = culture;
          // The size is read inside the delegate while the dialog is still open.
          sizes.Add(((TradeControl)orders.Parent).FontSize);
        });
        Assert.Equal(new[] { 8.25f }, sizes);
      }
      finally
      {
        Thread.CurrentThread.CurrentCulture = culture;
        Close(form);
      }
    }

    [Fact]
    public void IndexBasketIsFilledWithTheIndexConstituents()
    {
      var form = Open();
      try
      {
        var tabs = (CALRIRIX.CommonControls.TabControl)form.Controls.Find("tabControl1", true)[0];
        // Waits until the tab control offers the index key among its new-tab options.
        Assert.True(WaitFor(() => tabs.NewTabOptions.Any(o => (string)o.Key == "DJIA")), "no index offered");
        // The private AddNewTab is given the key and the display name.
        tabs.GetType().GetMethod("AddNewTab", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tabs, new object[] { "DJIA", "Dow Jones Industrial Average" });
        Assert.True(WaitFor(() => Grid(form).DataRows.Count == 4), "constituents not loaded");
        Assert.Equal("Dow Jones Industrial Average", tabs.SelectedTab.Name);
        // The constituents must arrive in exactly this order.
        Assert.Equal(new[] { "IBM.N", "KO.N", "MSFT.O", "AAPL.O" }, Grid(form).DataRows.Select(r => (string)Cell(r, "Symbol")));
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void TabMenuOpensTheTriggerPageOfTheTabsSymbols()
    {
      var form = Open();
      try
      {
        TypeIn(Grid(form), "KO.N");
        Assert.True(WaitFor(() => Row(Grid(form), "KO.N") != null));
        // The menu's handler is invoked directly with the form as sender.
        form.GetType().GetMethod("tabControl1_CreateTriggerPage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        var page = Application.OpenForms.OfType<CALRIRIX.Trigger.TriggerPage>().Single();
        // The page takes the name of the tab, the same name the reopen test finds among
        // form.Watchlists.
        Assert.Equal("Ticker Pro 1", page.DataID);
        page.Close();
      }
      finally
      {
        Close(form);
      }
    }

    [Fact]
    public void BasketsComeBackPricedAfterCloseAndReopen()
    {
      var form = Open();
      TypeIn(Grid(form), "BP.L");
      // Waits until the row has been looked up and its Venue filled before closing.
      Assert.True(WaitFor(() => Row(Grid(form), "BP.L") != null && (string)Cell(Row(Grid(form), "BP.L"), "Venue") == "Hybrid"));
      Close(form);

      // Reopened with the same working directory, so it reads what the first run stored there.
      form = Open();
      try
      {
        Assert.True(WaitFor(() => Row(Grid(form), "BP.L") != null && Cell(Row(Grid(form), "BP.L"), "Last") != null), "basket not restored with prices");
        // the two empty baskets of the first run are not kept
        Assert.Equal(new[] { "Ticker Pro 1" }, form.Watchlists);
      }
      finally
      {
        Close(form);
      }
    }
  }
}
