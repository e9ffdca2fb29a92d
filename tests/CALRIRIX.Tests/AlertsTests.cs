/*
 * Each test drives the alerts window against the shared market server fixture. The constructor
 * points AlertsManager at a temporary XML file unique to the test instance, and the test opens
 * AlertsForm, reaching its private fields and methods by reflection. Grid rows are polled with
 * WaitFor until live prices or form timers have acted. Message boxes are answered by a WinForms
 * timer that finds the dialog and clicks a named button, so that timer must be armed before the
 * click that opens the box. Dispose closes any alert windows left open and deletes the file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.AlertsUI;
using CALRIRIX.Business.Alerts;
using CALRIRIX.CommonControls;
using CALRIRIX.DataGrid;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using Xunit;
using DataRow = Xceed.Grid.DataRow;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  [Collection(MarketServerCollection.Name)]
  public class AlertsTests : IDisposable
  {
    /// <summary>
    /// The Guid in the name keeps test instances on separate files, so no test reads alerts saved
    /// by another.
    /// </summary>
    private readonly string m_file = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.Alerts." + Guid.NewGuid().ToString("N") + ".xml");

    public AlertsTests(MarketServerFixture server)
    {
      AlertsManager.FilePath = m_file;
    }

    public void Dispose()
    {
      // OpenForms is copied with ToArray first, because closing a form removes it from the
      // collection being enumerated.
      foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
        if (form is AlertsForm || form is AlertEditForm)
          form.Close();
      // File.Delete does nothing when the file was never written, so tests that never save still
      // dispose cleanly.
      File.Delete(m_file);
    }

    /// <summary>
    /// A wrong or renamed field name gives a null FieldInfo and a NullReferenceException here,
    /// before any assertion runs.
    /// </summary>
    private static T Field<T>(object owner, string name)
    {
      return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    private static void Call(object owner, string name)
    {
      owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, null);
    }

    /// <summary>Clicks the button of the next message box that opens, and records its caption.</summary>
    private static Func<string> Answer(string button)
    {
      // The caption stays null until a matching box has been answered, which is why a getter is
      // returned rather than the text.
      string text = null;
      // A WinForms timer ticks only while the UI thread pumps messages, which the modal message
      // box loop does while it is open. The timer must therefore start before the click that shows
      // the box.
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      timer.Tick += (sender, e) =>
      {
        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
        {
          if (!form.GetType().Name.Contains("MessageBox"))
            continue;
          // Mnemonic ampersands are stripped before comparing, so "&Yes" matches "Yes".
          var answer = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == button);
          if (answer == null)
            continue;
          // The timer is stopped before the click, so one call answers one box only; later boxes
          // need another Answer.
          timer.Stop();
          text = form.Text;
          answer.PerformClick();
          return;
        }
      };
      timer.Start();
      return () => text;
    }

    private static AlertsForm OpenAlertsForm()
    {
      var form = new AlertsForm();
      form.Show();
      // DoEvents lets the new form handle its pending load and paint messages before the test
      // looks at it.
      Application.DoEvents();
      return form;
    }

    private static L2GridControl Grid(AlertsForm form)
    {
      return Field<L2GridControl>(form, "gridAlerts");
    }

    private static DataRow RowOf(AlertsForm form, string symbol)
    {
      // This gives null until the form has built the row, so callers wrap it in WaitFor.
      return Grid(form).DataRows.FirstOrDefault(r => (string)r.Cells["Symbol"].Value == symbol);
    }

    private static Alert AddAlert(string symbol, AlertCondition condition, double value, string comment = "")
    {
      // The editor is bypassed here. The alert goes straight into the manager's list with the next
      // ID, LastTrade as its field and the instrument found by symbol.
      var manager = AlertsManager.Instance;
      var alert = new Alert
      {
        ID = manager.NextID(),
        Symbol = symbol,
        Field = AlertField.LastTrade,
        Condition = condition,
        TriggerValue = value,
        Comment = comment,
        InstrumentDefinition = manager.FindInstrument(symbol)
      };
      manager.Alerts.Add(alert);
      return alert;
    }

    private static AlertEditForm OpenEditor(AlertsForm form)
    {
      Field<GraphicsButton>(form, "buttonAdd").PerformClick();
      Application.DoEvents();
      // Single also asserts that exactly one editor window is open.
      return L2Application.OpenComponents.OfType<AlertEditForm>().Single();
    }

    [Fact]
    public void AlertAddedThroughTheEditorShowsItsRowWithLiveLastTrade()
    {
      var form = OpenAlertsForm();
      var editor = OpenEditor(form);
      Field<TextBox>(editor, "_symbol").Text = "VOD.L";
      Field<TextBox>(editor, "_value").Text = "1000";
      Field<TextBox>(editor, "_comment").Text = "sell some";
      Field<Button>(editor, "_ok").PerformClick();

      Assert.True(WaitFor(() => RowOf(form, "VOD.L") != null));
      Assert.True(editor.IsDisposed);
      var row = RowOf(form, "VOD.L");
      Assert.Equal("Vodafone Group", row.Cells["Name"].Value);
      Assert.Equal(">", row.Cells["Condition"].Value);
      Assert.Equal(1000m, row.Cells["Value"].Value);
      Assert.Equal("sell some", row.Cells["Comments"].Value);
      // The cell must first hold a positive decimal and then change value, which shows it follows
      // the price feed after the first snapshot.
      Assert.True(WaitFor(() => row.Cells["LastTrade"].Value is decimal && (decimal)row.Cells["LastTrade"].Value > 0m));
      var first = row.Cells["LastTrade"].Value;
      Assert.True(WaitFor(() => !Equals(row.Cells["LastTrade"].Value, first)));
      Assert.Equal(string.Empty, row.ErrorDescription);
    }

    [Fact]
    public void AlertWhoseConditionHoldsFlashesAndResetRearmsIt()
    {
      // LargerThan 0 holds for any positive last trade, so the alert triggers as soon as a price
      // arrives.
      var alert = AddAlert("BARC.L", AlertCondition.LargerThan, 0);
      int triggered = 0;
      alert.Triggered += (sender, e) => Interlocked.Increment(ref triggered);
      var form = OpenAlertsForm();
      string word = Translator.Instance.GetWord("Alerts_Triggered");

      Assert.True(WaitFor(() => RowOf(form, "BARC.L") != null && RowOf(form, "BARC.L").ErrorDescription == word));
      var row = RowOf(form, "BARC.L");
      // The first wait catches the red flash and the second waits for the flash to end.
      Assert.True(WaitFor(() => row.BackColor == Color.Red));
      Assert.True(WaitFor(() => row.BackColor != Color.Red));

      row.IsSelected = true;
      Call(form, "ResetSelectedAlerts");
      Assert.Equal(string.Empty, row.ErrorDescription);

      // The price still meets the condition, so the re-armed alert triggers again.
      int before = triggered;
      Assert.True(WaitFor(() => triggered > before && row.ErrorDescription == word));
      Assert.True(alert.Trigger);
    }

    [Fact]
    public void DeleteRemovesTheAlertAndItsRowOnlyAfterYes()
    {
      var alert = AddAlert("HSBA.L", AlertCondition.SmallerThan, 1);
      var form = OpenAlertsForm();
      Assert.True(WaitFor(() => RowOf(form, "HSBA.L") != null));
      RowOf(form, "HSBA.L").IsSelected = true;
      var deleteButton = Field<GraphicsButton>(form, "buttonDelete");

      // This is armed before the click; the caption it records is checked against the box's title.
      var asked = Answer("No");
      deleteButton.PerformClick();
      Assert.Equal("CALRIRIX Dealer", asked());
      Assert.NotNull(RowOf(form, "HSBA.L"));
      Assert.Contains(alert, AlertsManager.Instance.Alerts);

      Answer("Yes");
      deleteButton.PerformClick();
      Assert.Null(RowOf(form, "HSBA.L"));
      Assert.DoesNotContain(alert, AlertsManager.Instance.Alerts);
    }

    [Fact]
    public void DeleteCancelledByAnotherSubscriberKeepsTheAlertAndItsRow()
    {
      var alert = AddAlert("HSBA.L", AlertCondition.SmallerThan, 1);
      // The subscriber cancels every removal. It is detached in finally so the singleton manager
      // does not keep cancelling in later tests.
      TwoParamsDelegate<Alert, CancelEventArgs> keep = (a, e) => e.Cancel = true;
      AlertsManager.Instance.RemovingAlert += keep;
      try
      {
        var form = OpenAlertsForm();
        Assert.True(WaitFor(() => RowOf(form, "HSBA.L") != null));
        RowOf(form, "HSBA.L").IsSelected = true;
        Answer("Yes");
        Field<GraphicsButton>(form, "buttonDelete").PerformClick();
        Assert.NotNull(RowOf(form, "HSBA.L"));
        Assert.Contains(alert, AlertsManager.Instance.Alerts);
      }
      finally
      {
        AlertsManager.Instance.RemovingAlert -= keep;
      }
    }

    [Fact]
    public void AlertOnAnUnknownSymbolEndsAsAGreyUnknownRow()
    {
      File.WriteAllText(m_file, "<Alerts><Alert ID=\"1\" Symbol=\"NOSUCH.X\" Field=\"LastTrade\" Condition=\"LargerThan\" Value=\"5\" Comment=\"gone\" Trigger=\"false\" /></Alerts>");
      AlertsManager.FilePath = m_file;
      var form = OpenAlertsForm();
      // No row exists at first, because the row appears only once the instrument retries give up.
      Assert.Empty(Grid(form).DataRows);

      // The form retries every 2 s, 20 times; the same retries, faster.
      Field<System.Windows.Forms.Timer>(form, "_instrumentRefreshTimer").Interval = 10;
      Assert.True(WaitFor(() => RowOf(form, "NOSUCH.X") != null));
      var row = RowOf(form, "NOSUCH.X");
      Assert.Equal("UNKNOWN", row.Cells["Name"].Value);
      Assert.Equal("gone", row.Cells["Comments"].Value);
      // A grey row and IsDisabled are what the unknown symbol ends in.
      Assert.Equal(SystemColors.ControlDark, row.BackColor);
      Assert.True(AlertsManager.Instance.Alerts.Single().IsDisabled);
    }

    [Fact]
    public void AlertsSavedOnCloseAreThereAtTheNextStart()
    {
      var form = OpenAlertsForm();
      AddAlert("BP.L", AlertCondition.LargerThanOrEqual, 999.5, "kept");
      Assert.True(WaitFor(() => RowOf(form, "BP.L") != null));
      form.Close();

      AlertsManager.FilePath = m_file;
      var next = OpenAlertsForm();
      Assert.True(WaitFor(() => RowOf(next, "BP.L") != null));
      var row = RowOf(next, "BP.L");
      // The values checked after reopening are 999.5 as a double becoming decimal 999.5m and
      // LargerThanOrEqual shown as ">=".
      Assert.Equal(">=", row.Cells["Condition"].Value);
      Assert.Equal(999.5m, row.Cells["Value"].Value);
      Assert.Equal("kept", row.Cells["Comments"].Value);
    }

    [Fact]
    public void EditorRefusesAnEmptyValue()
    {
      var form = OpenAlertsForm();
      var editor = OpenEditor(form);
      Field<TextBox>(editor, "_symbol").Text = "VOD.L";
      // A single space must count as an empty value.
      Field<TextBox>(editor, "_value").Text = " ";

      var asked = Answer("OK");
      Field<Button>(editor, "_ok").PerformClick();
      // The refusal box carries the editor's own title, the editor stays open and no alert is
      // added.
      Assert.Equal(editor.Text, asked());
      Assert.False(editor.IsDisposed);
      Assert.Empty(AlertsManager.Instance.Alerts);
    }
  }
}
