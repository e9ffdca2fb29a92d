/*
 * Sends a limit day order at the current touch price when Buy or Sell is clicked, for the lot
 * count and account chosen on the panel. Setting Instrument registers interest in its symbol with
 * a level-1 price handler, and each batch of updates is posted to the UI thread with BeginInvoke,
 * where it refreshes the cached touch and the button captions. Deal reads that cached touch, asks
 * for confirmation unless LadderDisableConfirms is set, and builds the order through the order
 * manager. Once the order is placed, every status update of it is forwarded to OrderReport. The
 * price handler is created on the first Instrument assignment and disposed with the panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.CommonControls.Equities
{
  /// <summary>
  /// One-click (ladder) dealing: a lot size, an account and a Buy and a Sell button that send a limit day
  /// order at the touch (the offer for a buy, the bid for a sell) at once, after a confirmation unless
  /// LadderDisableConfirms. LadderInvert puts the offer side first. The order's state goes to OrderReport.
  /// </summary>
  public class OneClickDealingPanel : UserControl
  {
    /// <summary>
    /// Lot count, from 0 (the control's default Minimum) to 100000; the Volume setter clamps into
    /// this range.
    /// </summary>
    private readonly NumericUpDown m_Lots = new NumericUpDown { Name = "lots", Maximum = 100000, Value = 1, Width = 60, Dock = DockStyle.Left };
    /// <summary>
    /// DropDownList allows only listed accounts; the list is filled by Fill on the first drop-down
    /// or the first Account assignment.
    /// </summary>
    private readonly ComboBox m_Account = new ComboBox { Name = "account", DropDownStyle = ComboBoxStyle.DropDownList, Width = 90, Dock = DockStyle.Left };
    private readonly Button m_Buy = new Button { Name = "buy", Dock = DockStyle.Right, Width = 110, FlatStyle = FlatStyle.Flat, BackColor = Color.RoyalBlue };
    private readonly Button m_Sell = new Button { Name = "sell", Dock = DockStyle.Right, Width = 110, FlatStyle = FlatStyle.Flat, BackColor = Color.Firebrick };
    /// <summary>
    /// Buy and Sell captions, the confirmation text and the lots label are all looked up through
    /// this translator.
    /// </summary>
    private readonly Translator m_Words = Translator.Instance;
    private PriceHandlerL1 m_Prices;
    /// <summary>
    /// The last level-1 snapshot; while null, both buttons show "-" and Deal does nothing.
    /// </summary>
    private PriceDataL1 m_Touch;
    private InstrumentDefinitionClass m_Instrument;
    private bool m_LadderInvert;

    /// <summary>
    /// Raised on every change, including changes made in code through Volume or Account.
    /// </summary>
    public event SingleParamDelegate<decimal> OnLotSizeChanged;
    public event SingleParamDelegate<string> OnAccountChanged;

    public OneClickDealingPanel()
    {
      // Docking is applied from the end of the collection back, so the label, lots and account
      // stack from the left in that order, Buy docks rightmost and Sell sits beside it.
      Controls.AddRange(new Control[] { m_Sell, m_Buy, m_Account, m_Lots, new Label { Text = m_Words.GetWord("Lots"), Dock = DockStyle.Left, Width = 35, TextAlign = ContentAlignment.MiddleLeft } });
      m_Lots.ValueChanged += (s, e) => OnLotSizeChanged?.Invoke(m_Lots.Value);
      m_Account.SelectedIndexChanged += (s, e) => OnAccountChanged?.Invoke(Account);
      m_Account.DropDown += (s, e) => Fill();
      m_Buy.Click += (s, e) => Deal(TradeDirection.Buy);
      m_Sell.Click += (s, e) => Deal(TradeDirection.Sell);
      // With no instrument yet, the buttons read "BUY -" and "SELL -".
      ShowTouch();
    }

    /// <summary>
    /// When false, Deal returns at once, so the buttons only display prices.
    /// </summary>
    public bool OneClickDealing { get; set; }
    public bool LadderDisableConfirms { get; set; }
    public bool DisableAccount { get { return !m_Account.Enabled; } set { m_Account.Enabled = !value; } }
    public OrderReportControl OrderReport { get; set; }
    public Ladder.Ladder.GFX_MODE LadderMode { get; set; }

    public bool LadderInvert
    {
      get { return m_LadderInvert; }
      set
      {
        m_LadderInvert = value;
        // With invert, Buy docks left; BringToFront makes it dock last, so it lands just right of
        // the account box while Sell stays docked right.
        m_Buy.Dock = value ? DockStyle.Left : DockStyle.Right;
        m_Buy.BringToFront();
      }
    }

    public InstrumentDefinitionClass Instrument
    {
      get { return m_Instrument; }
      set
      {
        // The handler is created lazily, with OnPrices as its callback.
        if (m_Prices == null)
          m_Prices = new PriceHandlerL1(new L1PriceUpdateDelegate(OnPrices));
        // Interest in the previous symbol is dropped before the new one is added.
        if (m_Instrument != null)
          m_Prices.RemoveInterest(m_Instrument.Symbol);
        m_Instrument = value;
        // Touch is null when value is null or AddInterest gives no snapshot; the buttons then show
        // "-" until the first update.
        m_Touch = value == null ? null : m_Prices.AddInterest(value.Symbol, value.SymbolSfx)?.L1;
        ShowTouch();
      }
    }

    public decimal Volume
    {
      get { return m_Lots.Value; }
      // For example, 250000 becomes 100000 and -5 becomes 0.
      set { m_Lots.Value = Math.Max(m_Lots.Minimum, Math.Min(m_Lots.Maximum, value)); }
    }

    public string DefaultAccountToUse
    {
      // Applies only while no account is selected, so it never overrides the user's choice.
      set { if (string.IsNullOrEmpty(Account)) Account = value; }
    }

    public string Account
    {
      get { return m_Account.SelectedItem as string; }
      set
      {
        Fill();
        // Values not in the list, and null, leave the current selection unchanged.
        if (m_Account.Items.Contains(value ?? string.Empty))
          m_Account.SelectedItem = value;
      }
    }

    private void Fill()
    {
      // The list is built once: sub-accounts first, then the master account, with null entries
      // dropped.
      if (m_Account.Items.Count == 0)
        m_Account.Items.AddRange(AccountManager.Instance.SubAccounts.Concat(new AccountDefinition[] { AccountManager.Instance.MasterAccount }).Where(a => a != null).Select(a => (object)a.Account).ToArray());
    }

    private void OnPrices(List<PriceUpdateL1> updates)
    {
      // BeginInvoke needs a window handle, so batches that arrive before the handle exists are
      // dropped.
      if (!IsHandleCreated)
        return;
      BeginInvoke((MethodInvoker)delegate
      {
        // Only the last update of the batch counts; a null L1 keeps the previous touch.
        m_Touch = updates.Last().L1 ?? m_Touch;
        ShowTouch();
      });
    }

    private double Touch(TradeDirection direction)
    {
      // A buy is priced at the best ask and a sell at the best bid; NaN means there are no prices
      // yet.
      return m_Touch == null ? double.NaN : direction == TradeDirection.Buy ? m_Touch.BestAsk : m_Touch.BestBid;
    }

    private void ShowTouch()
    {
      m_Buy.Text = m_Words.GetWord("BUY") + " " + Price(TradeDirection.Buy);
      m_Sell.Text = m_Words.GetWord("SELL") + " " + Price(TradeDirection.Sell);
    }

    private string Price(TradeDirection direction)
    {
      double price = Touch(direction);
      return double.IsNaN(price) || m_Instrument == null ? "-" : m_Instrument.FormatPriceAsString(price);
    }

    private void Deal(TradeDirection direction)
    {
      double price = Touch(direction);
      // Nothing is sent unless one-click dealing is on, an instrument is set and a touch price is
      // known.
      if (!OneClickDealing || m_Instrument == null || double.IsNaN(price))
        return;
      // For example, "BUY 5 Lots ABC 101.25" with translated words; anything but OK cancels the
      // deal.
      if (!LadderDisableConfirms && MessageBox.Show(this, string.Format("{0} {1} {2} {3} {4}", m_Words.GetWord(direction == TradeDirection.Buy ? "BUY" : "SELL"),
            Volume, m_Words.GetWord("Lots"), m_Instrument.Symbol, Price(direction)), "CALRIRIX", MessageBoxButtons.OKCancel) != DialogResult.OK)
        return;
      var order = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(m_Instrument);
      order.AccountProfile = AccountManager.Instance.GetAccount(Account);
      order.Side = new OrderSide(direction);
      // The limit is the touch read before the confirmation dialog, not a fresh one.
      order.Type = new OrderType_Limit { LimitPrice = price };
      order.Quantity = (double)Volume;
      string orderRef, msg;
      // On failure the message is reported and no update handler is attached.
      if (!order.TryPlaceOrder(out orderRef, out msg))
      {
        OrderReport?.Report(EOrderState.Failed, msg, null);
        return;
      }
      OrderReport?.Report(EOrderState.OrderSent, orderRef, null);
      order.BaseOrder.OrderUpdateEvent += (o, previous) =>
      {
        var update = order.BaseOrder;
        // Status "2" reports Filled, "1" Partial, "8" Failed, and any other code
        // OrderAcknowledged.
        OrderReport?.Report(update.StatusCode == "2" ? EOrderState.Filled : update.StatusCode == "1" ? EOrderState.Partial
          : update.StatusCode == "8" ? EOrderState.Failed : EOrderState.OrderAcknowledged, OrderStatusName.GetSafeTranslatedStatus(update.StatusName), update.RejectionReason);
      };
    }

    protected override void Dispose(bool disposing)
    {
      // The price handler is released only on an explicit dispose.
      if (disposing)
        m_Prices?.Dispose();
      base.Dispose(disposing);
    }
  }
}
