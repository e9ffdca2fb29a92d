/*
 * Opens the amend, close and delete tickets the way the launcher opens them for the Positions
 * window's commands, and checks their effect on account ACC002's positions. The constructor binds
 * m_positions to the account's open positions through PositionsController. NewPosition places an
 * order and waits for the new deal to show up in that list. Launch opens a ticket and waits for
 * its price, and Proceed confirms both the ticket and the cap-check window that follows. Dispose
 * restores the thread culture that one test changes, releases the list and closes any ticket still
 * open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.AccountManagement.Accounts;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.Positions;
using CALRIRIX.Business.Positions.Binding;
using CALRIRIX.Business.Positions.Repository;
using CALRIRIX.Business.Positions.XMLBinding;
using CALRIRIX.CommonControls;
using CALRIRIX.EditPosition;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using Xunit;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  /// <summary>The edit tickets opened as the launcher opens them for the Positions window's commands, on
  /// the MarketServer stand-in; positions of the CFD account ACC002 (whose user is a bet-input user, so
  /// amends and closes pass the cap check first).</summary>
  [Collection(MarketServerCollection.Name)]
  public class EditPositionTests : IDisposable
  {
    /// <summary>
    /// The list's entries are PositionDefinition objects already, so the adapter only casts. Any
    /// other entry type would throw InvalidCastException.
    /// </summary>
    private class Entries : IPositionAdapterFactory<PositionDefinition>
    {
      public PositionDefinition GetAdapter(PosKeeperEntry entry)
      {
        return (PositionDefinition)entry;
      }
    }

    /// <summary>
    /// Captured before any test changes it, so Dispose can restore it.
    /// </summary>
    private readonly System.Globalization.CultureInfo m_culture = Thread.CurrentThread.CurrentCulture;
    private readonly AdaptedPositionList<PositionDefinition> m_positions = new AdaptedPositionList<PositionDefinition>(new Entries(), ListChangedTypeMask.All);

    public EditPositionTests(MarketServerFixture server)
    {
      // The binding fills the list and keeps it updated as changes arrive for the account.
      PositionsController.Instance.BindToOpenPositions(m_positions, "ACC002");
    }

    public void Dispose()
    {
      Thread.CurrentThread.CurrentCulture = m_culture;
      m_positions.Dispose();
      foreach (var form in Application.OpenForms.OfType<EditPositionForm>().ToList())
        form.Close();
    }

    /// <summary>The account's positions, with the changes received so far.</summary>
    private IList<PositionDefinition> Positions()
    {
      // The no-op action only goes through the controller's dispatch before the list is read.
      PositionsController.DispatchCommand<object>(o => { }, null);
      return m_positions;
    }

    private static T Find<T>(Control root, string name) where T : Control
    {
      // Single requires a unique name: it throws when no control or several controls share it.
      return All(root).OfType<T>().Single(c => c.Name == name);
    }

    /// <summary>A new position: a market buy of 3 (or the given size) on ACC002.</summary>
    private PositionDefinition NewPosition(string symbol, decimal size = 3)
    {
      // Deal IDs present before placing, so a leftover position with the same symbol and size is
      // not mistaken for the new one.
      var known = m_positions.Select(p => p.DealID).ToList();
      var instrument = InstrumentDefinitionService.Instance.GetInstrument(symbol);
      var order = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(instrument);
      order.AccountProfile = new AccountDefinition("ACC002");
      order.Side = new OrderSide(TradeDirection.Buy);
      order.Type = (OrderType)Business.OrderManager.OrderTypes.ClassFactory.CreateInstance("1", instrument);
      order.Quantity = (double)size;
      string orderRef, msg;
      Assert.True(order.TryPlaceOrder(out orderRef, out msg), msg);
      PositionDefinition position = null;
      // The new position is the one with the requested symbol and open size whose deal ID was not
      // there before.
      Assert.True(WaitFor(() => (position = Positions().FirstOrDefault(p => p.Symbol == symbol && p.OpenSizeDecimal == size && !known.Contains(p.DealID))) != null), "no position");
      return position;
    }

    private static EditPositionForm Launch(string command, object positions)
    {
      Assert.True(L2Application.LaunchForAction(command, positions));
      // The ticket is taken as the last component the launcher opened.
      var form = (EditPositionForm)L2Application.OpenComponents.Last();
      // Delete tickets show no price, so they skip the wait. Other tickets wait until a price bar
      // has buy text or an up-down has a non-zero default.
      Assert.True(command == "deleteorder" || WaitFor(() => All(form).OfType<L2PriceBar>().Any(b => b.BuyText != "") || All(form).OfType<L2UpDown>().Any(u => u.DefaultValue != 0)), "no price");
      return form;
    }

    /// <summary>Proceed on the ticket, then on the cap check once it has passed (and lists the given level).</summary>
    private static void Proceed(EditPositionForm form, string level = null)
    {
      var proceed = Find<GraphicsButton>(form, "_btnProceed");
      Assert.True(proceed.Enabled, "Proceed is disabled");
      proceed.PerformClick();
      GraphicsButton capProceed = null;
      // The cap-check window is matched by type name. When a level is given, one of its deal rows
      // must show that text in the second column, and its Proceed button must be enabled.
      Assert.True(WaitFor(() => (capProceed = Application.OpenForms.OfType<Form>().Where(f => f.GetType().Name == "PositionCapCheck"
          && (level == null || Find<ListView>(f, "listDealDetails").Items.Cast<ListViewItem>().Any(i => i.SubItems[1].Text == level)))
        .SelectMany(f => All(f).OfType<GraphicsButton>()).FirstOrDefault(b => b.Name == "_btnProceed" && b.Enabled)) != null), "the cap check did not pass");
      capProceed.PerformClick();
    }

    [Fact]
    public void NewStopLevelIsAcceptedAndThePositionShowsIt()
    {
      var position = NewPosition("IX.D.FTSE.DAILY");
      var form = Launch("amendorder", position);
      var stop = Find<L2UpDown>(form, "_stopLevel");
      // Math.Round on decimal rounds halves to even: a default of 7512.5 gives 7412.5, which
      // rounds to 7412.
      decimal level = Math.Round(stop.DefaultValue - 100);
      stop.Value = level;
      Proceed(form);
      Assert.True(WaitFor(() => position.StopLevel == level), "stop " + position.StopLevel);
      // The ticket must also leave its "Processing..." status once the amend is done.
      Assert.True(WaitFor(() => Find<TradeStatus>(form, "_tradeStatus").Text != "Processing..."));
    }

    [Fact]
    public void StopOfASharePositionIsSetOnTheTicketOfThePositionsWindow()
    {
      var position = NewPosition("VOD.L");
      var account = new AccountDetailsService();
      // The account is looked up through the begin/end pair and wrapped with the position, so the
      // ticket receives the Positions window's parameter rather than a bare position.
      var form = Launch("amendorder", new AccountAndPosObj(account.EndAccountLookup(account.BeginAccountLookup("ACC002", null, null)), position, null));
      var stop = Find<L2UpDown>(form, "_stopLevel");
      decimal level = Math.Round(stop.DefaultValue - 1);
      stop.Value = level;
      // The cap check must list the level as two decimals with " (NG)": a level of 150 reads
      // "150.00 (NG)" with the current culture's separator.
      Proceed(form, level.ToString("0.00") + " (NG)");
      Assert.True(WaitFor(() => position.StopLevel == level), "stop " + position.StopLevel);
    }

    [Fact]
    public void StopOnTheWrongSideOfTheMarketIsRefusedBeforeSending()
    {
      var position = NewPosition("IX.D.FTSE.DAILY");
      var form = Launch("amendorder", position);
      var stop = Find<L2UpDown>(form, "_stopLevel");
      // A stop 100 above the default for this buy is flagged at once, and Proceed stays disabled,
      // so nothing is sent.
      stop.Value = Math.Round(stop.DefaultValue + 100);
      Assert.True(stop.InError);
      Assert.False(Find<GraphicsButton>(form, "_btnProceed").Enabled);
    }

    [Fact]
    public void PartCloseLeavesTheRestOpen()
    {
      var position = NewPosition("HS.D.VOD.L");
      var form = Launch("closeorder", new List<PositionDefinition> { position });
      Find<NumericUpDown>(form, "numericUpDownVol").Value = 1;
      Proceed(form);
      // The same position object is updated in place: 3 opened, 1 closed, 2 left.
      Assert.True(WaitFor(() => position.OpenSizeDecimal == 2), "size " + position.OpenSizeDecimal);
      Assert.Contains(position, Positions());
    }

    [Fact]
    public void FractionalSizeToCloseOnACommaDecimalCultureIsThePositionsSize()
    {
      var position = NewPosition("HS.D.VOD.L", 2.5m);
      // The culture is set before Launch so the ticket formats with a comma decimal separator.
      Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
      var form = Launch("closeorder", new List<PositionDefinition> { position });
      Assert.Equal(2.5m, Find<NumericUpDown>(form, "numericUpDownVol").Value);
      // The summary must show the size as "2,5", not rounded or with a dot.
      Assert.EndsWith(" 2,5", All(form).OfType<Summary>().Single().PositionSize);
    }

    [Fact]
    public void DeleteWithAnEmptyCommentDoesNotProceed()
    {
      var position = NewPosition("SAP.DE");
      var form = Launch("deleteorder", new List<PositionDefinition> { position });
      var proceed = Find<GraphicsButton>(form, "_btnProceed");
      Assert.False(proceed.Enabled);
      Find<TextBox>(form, "textBox_reason").Text = "x";
      // Proceed's state follows the reason text: any text enables it, and clearing it disables it
      // again.
      Assert.True(proceed.Enabled);
      Find<TextBox>(form, "textBox_reason").Text = "";
      Assert.False(proceed.Enabled);
    }

    [Fact]
    public void SeveralPositionsClosedAtOnceReportTheirCount()
    {
      // The second NewPosition excludes the first deal through its known IDs, so two separate KO.N
      // positions result.
      var positions = new List<PositionDefinition> { NewPosition("KO.N"), NewPosition("KO.N") };
      var form = Launch("closeorder", positions);
      Proceed(form);
      Assert.True(WaitFor(() => positions.All(p => !Positions().Contains(p))), "positions still open");
      // The status must count both closes as sent and successful.
      Assert.True(WaitFor(() => Find<Label>(form, "labelStatusDescription").Text == "Sent:2, Successful:2, Outstanding:0, Rejected:0"),
        Find<Label>(form, "labelStatusDescription").Text);
    }
  }
}
