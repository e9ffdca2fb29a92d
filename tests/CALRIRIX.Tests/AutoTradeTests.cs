/*
 * Each test gets a fresh temporary folder as the current directory, a free loopback port, and a
 * copy of the fixture's Servers.xml with an "autotrade" entry for that port; ServerSettings points
 * at the copy before the installer runs, and Dispose undoes all of this. A background thread reads
 * the window's socket, answers the client-type request itself and queues every other line for
 * Receive. Private controls of the window are reached by field name through reflection. Message
 * boxes are answered by a polling timer that must be armed before the action that opens them.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using CALRIRIX.Business;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using L2AutoTrade;
using L2AutoTradeBootstrap;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  using TradeBook = CALRIRIX.Business.TradeBook.TradeBook;

  /// <summary>The Auto Trade window as the launcher creates it, on the MarketServer stand-in, with the test
  /// playing the Excel add-in over the window's socket (one text line per message). Each test has its own
  /// folder (Config) and its own listening port (the "autotrade" entry of a Servers.xml of its own).</summary>
  [Collection(MarketServerCollection.Name)]
  public class AutoTradeTests : IDisposable
  {
    /// <summary>
    /// Kept so Dispose can restore the process-wide current directory, which the constructor
    /// switches to the test folder.
    /// </summary>
    private readonly string m_cwd = Environment.CurrentDirectory;
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.AutoTrade." + Guid.NewGuid().ToString("N"));
    private readonly string m_settings;
    private readonly string m_fixtureSettings;
    private readonly int m_port;
    private TcpClient m_client;
    /// <summary>
    /// Lines from the window other than the client-type request; the reader thread adds to it and
    /// Receive takes from it.
    /// </summary>
    private readonly BlockingCollection<string> m_received = new BlockingCollection<string>();

    public AutoTradeTests(MarketServerFixture server)
    {
      Directory.CreateDirectory(m_dir);
      Environment.CurrentDirectory = m_dir;
      // Port 0 makes the system pick a free port; the listener is stopped right away so the window
      // can bind that port itself.
      var free = new TcpListener(IPAddress.Loopback, 0);
      free.Start();
      m_port = ((IPEndPoint)free.LocalEndpoint).Port;
      free.Stop();
      // m_fixtureSettings keeps the fixture's path so Dispose can point ServerSettings back at it.
      var servers = XDocument.Load(m_fixtureSettings = server.SettingsPath);
      servers.Root.Add(new XElement("Server", new XAttribute("name", "autotrade"), new XAttribute("port", m_port)));
      servers.Save(m_settings = Path.Combine(m_dir, "Servers.xml"));
      ServerSettings.SettingsPath = m_settings;
      // Runs only after SettingsPath names the test's own Servers.xml.
      new InstallerClassFacade().StartInstallation();
    }

    public void Dispose()
    {
      // ToArray copies the list first, because closing a form takes it out of
      // Application.OpenForms during the loop.
      foreach (Form form in Application.OpenForms.OfType<AutoTradeForm>().ToArray())
        Close(form);
      m_client?.Close();
      ServerSettings.SettingsPath = m_fixtureSettings;
      Environment.CurrentDirectory = m_cwd;
      Directory.Delete(m_dir, true);
    }

    /// <summary>
    /// GetField returns null for an unknown name, so a mistyped field name fails here with a
    /// NullReferenceException, and a wrong T with an InvalidCastException.
    /// </summary>
    private static T Field<T>(object owner, string name)
    {
      return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>Clicks the button of the next message box that opens, and records its caption.</summary>
    private static Func<string> Answer(string button)
    {
      // Stays null until a box is clicked; the returned function reads it later, so callers either
      // poll it or call it after the action that showed the box.
      string text = null;
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      timer.Tick += (sender, e) =>
      {
        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
        {
          // A form counts only if its type name contains "Message" and it has a button whose text
          // without the mnemonic ampersand matches, so "&Yes" matches "Yes".
          var answer = form.GetType().Name.Contains("Message") ? form.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == button) : null;
          if (answer == null)
            continue;
          // Stopped before the click so one Answer never clicks a second box.
          timer.Stop();
          text = form.Text;
          answer.PerformClick();
          return;
        }
      };
      timer.Start();
      return () => text;
    }

    private static AutoTradeForm Open()
    {
      var form = (AutoTradeForm)L2Application.CreateComponent("AUTO_TRADE_CLIENT", "");
      Assert.NotNull(form);
      return form;
    }

    private static void Close(Form form)
    {
      form.Close();
      WaitFor(() => form.IsDisposed, 5000);
    }

    /// <summary>Connects like the add-in and answers the window's client-type request (and waits to be counted).</summary>
    private void Connect(AutoTradeForm form, bool counted = true)
    {
      m_client = new TcpClient();
      m_client.Connect(IPAddress.Loopback, m_port);
      // The thread captures this local copy, so a later Connect that replaces m_client leaves this
      // reader on its own connection.
      var client = m_client;
      new Thread(() =>
      {
        try
        {
          var reader = new StreamReader(client.GetStream());
          string line;
          while ((line = reader.ReadLine()) != null)
          {
            // Answering the client-type request here keeps it out of m_received; ClientType=0 is
            // the reply the window then counts as a client.
            if (line.StartsWith("RequestClientTypeMsg"))
              Send("RespondClientTypeMsg\tClientType=0");
            else
              m_received.Add(line);
          }
        }
        catch (IOException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
      }) { IsBackground = true }.Start();
      // Passing false skips the wait for the status text, for when the count is held up on
      // purpose.
      if (counted)
        Assert.True(WaitFor(() => Field<TextBox>(form, "_connectionStatusTb").Text == "Connected: 1 client(s)"), "not connected");
    }

    private void Send(string line)
    {
      // Each message is one line, so the newline ends it.
      var bytes = System.Text.Encoding.UTF8.GetBytes(line + "\n");
      m_client.GetStream().Write(bytes, 0, bytes.Length);
    }

    /// <summary>The next line received that starts with the prefix (others are skipped).</summary>
    private string Receive(string prefix, int milliseconds = 10000)
    {
      string line = null;
      // TryTake removes every line it looks at, so lines with another prefix are dropped for good,
      // not put back.
      Assert.True(WaitFor(() => m_received.TryTake(out line) && line.StartsWith(prefix), milliseconds), "no " + prefix);
      return line;
    }

    private static string Value(string line, string name)
    {
      // Fields split on tabs and each on its first '=' only, so "Text=a=b" gives "a=b"; a missing
      // name gives null.
      return line.Split('\t').Select(f => f.Split(new[] { '=' }, 2)).Where(f => f[0] == name).Select(f => f[1]).FirstOrDefault();
    }

    private static string Order(string symbol, string ordType, double price, string cell)
    {
      return string.Format("OrderValue\tAccount=ACC001\tSymbol={0}\tSide=1\tPrice={1}\tOrderQty=10\tOrdType={2}\tStopPx=0\tTimeInForce=0\tActiveCell={3}", symbol, price, ordType, cell);
    }

    private static GridRecordRow[] Rows(AutoTradeForm form, string grid)
    {
      // Reads the "TopGrid" or "BottomGrid" property of the dual grid; only record rows among the
      // display elements are counted.
      var control = (GridGroupingControl)Field<Control>(form, "_dualGrid").GetType().GetProperty(grid).GetValue(Field<Control>(form, "_dualGrid"));
      return control.Table.DisplayElements.OfType<GridRecordRow>().ToArray();
    }

    [Fact]
    public void AnOrderLineIsListedAsPending_AndPlacedReachesTheTradeBookWithItsRefSentToTheCell()
    {
      var form = Open();
      Connect(form);

      Send(Order("VOD.L", "2", 1, "$B$2"));
      Assert.True(WaitFor(() => Rows(form, "TopGrid").Length == 1), "not pending");
      Assert.Equal("VOD.L", ((DataRowView)Rows(form, "TopGrid")[0].GetData())["Symbol"]);

      var pending = Field<GridGroupingControl>(form, "_gridPendingOrders");
      pending.Table.SelectedRecords.Add(Rows(form, "TopGrid")[0].GetRecord());
      // Armed before the click, because the menu item shows a modal Yes/No box before placing.
      var yes = Answer("Yes");
      Field<ToolStripMenuItem>(form, "m_sendToOSToolStripMenuItem").PerformClick();

      string result = Receive("OrderPlacementResultMsg");
      Assert.Equal("Place orders", yes());
      Assert.Equal("$B$2", Value(result, "ActiveCell"));
      Assert.NotNull(TradeBook.Instance.Repository.GetOrder(Value(result, "OrderRef")));
      // A placed order leaves the pending grid and appears once in the history grid.
      Assert.True(WaitFor(() => Rows(form, "TopGrid").Length == 0 && Rows(form, "BottomGrid").Length == 1), "not in history");
    }

    [Fact]
    public void AnOrderOnAnUnknownSymbolAnswersOrderSendingFailed()
    {
      var form = Open();
      Connect(form);

      Send(Order("NOSUCH.L", "2", 1, "$C$3"));

      string reply = Receive("GeneralMsg");
      Assert.Equal("Order sending failed.", Value(reply, "Text"));
      Assert.Equal("$C$3", Value(reply, "ActiveCell"));
      Assert.Contains("exchange permissions", Value(Receive("OrderErrorMsg"), "Detail"));
      Assert.Empty(Rows(form, "TopGrid"));
    }

    [Fact]
    public void ADuplicateInsideTheMinimumIntervalTurnsAutoProcessOff()
    {
      var form = Open();
      Connect(form);
      var auto = Field<CheckBox>(form, "_autoProcessCb");
      // With auto-process on, an incoming order is placed without first waiting in the pending
      // grid.
      auto.Checked = true;

      Send(Order("VOD.L", "2", 1, "$D$4"));
      Receive("OrderPlacementResultMsg");
      // Armed before the duplicate is sent, since the throttle box opens on its arrival.
      var ok = Answer("OK");
      Send(Order("VOD.L", "2", 1, "$D$5"));

      Assert.True(WaitFor(() => ok() != null), "no throttle message");
      Assert.Equal("Order throttle", ok());
      Assert.False(auto.Checked);
      Assert.True(WaitFor(() => Rows(form, "TopGrid").Length == 1), "the duplicate is not pending");
    }

    [Fact]
    public void ACancelByRefCancelsAWorkingOrder()
    {
      var form = Open();
      Connect(form);
      Field<CheckBox>(form, "_autoProcessCb").Checked = true;
      Send(Order("BARC.L", "2", 1, "$E$5"));
      string orderRef = Value(Receive("OrderPlacementResultMsg"), "OrderRef");
      // These tests treat status code "0" as working, "4" as cancelled and "2" as filled.
      Assert.True(WaitFor(() => TradeBook.Instance.Repository.GetOrder(orderRef).StatusCode == "0"), "not working");

      Send("CancelOrderID\tOrderRef=" + orderRef + "\tActiveCell=$E$6");

      Assert.Equal("CALRIRIX order '" + orderRef + "' cancelled.", Value(Receive("CancelOrderResponseMsg"), "Text"));
      Assert.True(WaitFor(() => TradeBook.Instance.Repository.GetOrder(orderRef).StatusCode == "4"), "not cancelled");
    }

    [Fact]
    public void AStatusPushReachesTheClientAfterAFill()
    {
      var form = Open();
      Connect(form);
      Field<CheckBox>(form, "_autoProcessCb").Checked = true;

      Send(Order("HSBA.L", "2", 100000, "$F$6"));
      string orderRef = Value(Receive("OrderPlacementResultMsg"), "OrderRef");

      // Pushes for earlier statuses may come first, so pushes are skipped until one carries code
      // "2".
      string push;
      do
        push = Receive("DynOrderStatusUpdateMsg");
      while (Value(push, "StatusCode") != "2");
      Assert.Equal(orderRef, Value(push, "OrderRef"));
      Assert.Equal("FILLED", Value(push, "StatusName"));
    }

    [Fact]
    public void AnOrderPlacedWhileDisconnectedStillPushesItsStatusAfterReconnecting()
    {
      var form = Open();
      Connect(form);
      Send(Order("BP.L", "2", 1, "$H$8"));
      Assert.True(WaitFor(() => Rows(form, "TopGrid").Length == 1), "not pending");
      var ok = Answer("OK");
      // Disconnecting while a client is counted shows an error box captioned "Excel connection
      // error".
      Field<ToolStripMenuItem>(form, "m_disconnectToolStripItemDisconnect").PerformClick();
      Assert.Equal("Excel connection error", ok());

      Field<GridGroupingControl>(form, "_gridPendingOrders").Table.SelectedRecords.Add(Rows(form, "TopGrid")[0].GetRecord());
      Answer("Yes");
      Field<ToolStripMenuItem>(form, "m_sendToOSToolStripMenuItem").PerformClick();
      Assert.True(WaitFor(() => Rows(form, "BottomGrid").Length == 1), "not in history");
      // No result message can arrive while disconnected, so the reference is read from the
      // OrderValue kept in the history row.
      string orderRef = ((L2AutoTradeCommn.OrderValue)((DataRowView)Rows(form, "BottomGrid")[0].GetData())["OrderValue"]).OrderRef;
      Assert.True(WaitFor(() => TradeBook.Instance.Repository.GetOrder(orderRef)?.StatusCode == "0"), "not working");

      // The menu item makes the window listen again; Connect then opens a new client socket, which
      // replaces m_client.
      Field<ToolStripMenuItem>(form, "m_connToolStripItemConnect").PerformClick();
      Connect(form);
      Send("CancelOrderID\tOrderRef=" + orderRef + "\tActiveCell=$H$9");
      string push;
      do
        push = Receive("DynOrderStatusUpdateMsg");
      while (Value(push, "StatusCode") != "4");
      Assert.Equal(orderRef, Value(push, "OrderRef"));
    }

    [Fact]
    public void DisconnectWhileAClientIsBeingCountedDoesNotWaitForTheCount()
    {
      var form = Open();
      var clients = Field<object>(form, "_connectedClients");
      // Holding the window's client list lock blocks the count of the client that Connect opens
      // next.
      Monitor.Enter(clients);
      Connect(form, false);
      // The condition never holds, so this waits the full second while the count is blocked.
      WaitFor(() => false, 1000);
      Monitor.Exit(clients);
      // the window's thread is busy while the count goes on; Disconnect then takes the clients
      Thread.Sleep(500);
      // Once released, the count must give the lock back within a second for Disconnect to take
      // it.
      Assert.True(Monitor.TryEnter(clients, 1000), "the count holds the clients until the window is free");
      Monitor.Exit(clients);
      var ok = Answer("OK");
      Field<ToolStripMenuItem>(form, "m_disconnectToolStripItemDisconnect").PerformClick();
      Assert.Equal("Excel connection error", ok());
    }

    [Fact]
    public void PendingOrdersAreKeptWhenTheWindowIsReopened_AndCanStillBePlaced()
    {
      var form = Open();
      Connect(form);
      Send(Order("BP.L", "2", 1, "$G$7"));
      Assert.True(WaitFor(() => Rows(form, "TopGrid").Length == 1), "not pending");
      Close(form);

      form = Open();
      Connect(form);
      // The pending order from the first window survives closing and is shown again.
      Assert.Single(Rows(form, "TopGrid"));
      // Checking auto-process asks for confirmation with a Yes/No box captioned "Auto-process
      // Orders", then places the pending order.
      var yes = Answer("Yes");
      Field<CheckBox>(form, "_autoProcessCb").Checked = true;

      Assert.Equal("$G$7", Value(Receive("OrderPlacementResultMsg"), "ActiveCell"));
      Assert.Equal("Auto-process Orders", yes());
    }

    [Fact]
    public void ASecondWindowOpensWithoutAnException_AndShowsTheFailedListenInItsStatus()
    {
      // The first window keeps the port, so the second one's listen fails on the same port.
      Open();
      var second = Open();

      Assert.False(second.IsDisposed);
      Assert.Equal("Address already in use", Field<TextBox>(second, "_connectionStatusTb").Text);
    }

    [Fact]
    public void LaunchExcelWithoutAStartMenuShortcutSaysExcelCannotBeFound()
    {
      var form = Open();
      var ok = Answer("OK");
      // PerformClick is found by reflection, since the field is read only as a Control.
      Field<Control>(form, "m_btStartExcel").GetType().GetMethod("PerformClick").Invoke(Field<Control>(form, "m_btStartExcel"), null);

      Assert.True(WaitFor(() => ok() != null), "no message");
      Assert.Equal("Excel", ok());
    }
  }
}
