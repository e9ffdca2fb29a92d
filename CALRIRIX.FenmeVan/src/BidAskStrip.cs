/*
 * Shows the best bid and ask of the current instrument from L1 price updates, which are marshalled
 * to the UI thread and formatted by the instrument. Setting Instrument drops the old subscription,
 * clears the prices and shows the snapshot returned by the new subscription. Both buttons go
 * through Deal. With Account set, Deal places a market order of the spinner's size and reports the
 * result to OrderStatus. Without an account it only raises BidClick or AskClick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.FenmeVan
{
    /// <summary>
    /// The bid and ask of the instrument with a size between them. Once an account is set (one click
    /// dealing), a click on the bid sells and a click on the ask buys that size at market for the
    /// account; otherwise a click raises BidClick or AskClick.
    /// </summary>
    public class BidAskStrip : UserControl, IDealTicket
    {
        private readonly Button _bid = new Button(), _ask = new Button();
        /// <summary>
        /// Order sizes range from 1 to 1,000,000 and start at 1.
        /// </summary>
        private readonly NumericUpDown _size = new NumericUpDown { Minimum = 1, Maximum = 1000000, Value = 1 };
        private readonly PriceHandlerL1 _pricing;
        private InstrumentDefinitionClass _instrument;

        public event MethodInvoker BidClick;
        public event MethodInvoker AskClick;

        public BidAskStrip()
        {
            // OnPrices receives the update batches and hands display to the UI thread with
            // BeginInvoke.
            _pricing = new PriceHandlerL1(new L1PriceUpdateDelegate(OnPrices));
            foreach (Button button in new[] { _bid, _ask })
            {
                button.FlatStyle = FlatStyle.Flat;
                button.ForeColor = Color.White;
                // The bid docks left and the ask right. _size is added to Controls first, so it is
                // docked last and fills the gap between them.
                button.Dock = button == _bid ? DockStyle.Left : DockStyle.Right;
                button.Width = 100;
            }
            _bid.BackColor = Color.FromArgb(0, 70, 140);
            _ask.BackColor = Color.FromArgb(140, 0, 0);
            _size.Dock = DockStyle.Fill;
            // A click on the bid sells and a click on the ask buys.
            _bid.Click += (s, e) => Deal(TradeDirection.Sell, BidClick);
            _ask.Click += (s, e) => Deal(TradeDirection.Buy, AskClick);
            Controls.AddRange(new Control[] { _size, _bid, _ask });
        }

        public IAllocationIdentifier Account { get; set; }
        public L2Order_Fix Order { get; set; }
        public OrderReportControl OrderStatus { get; set; }
        public SectionControl SectionControl { get; set; }

        public bool OneClickEnabled
        {
            // One-click dealing is on exactly when an account is set.
            get { return Account != null; }
        }

        public InstrumentDefinitionClass Instrument
        {
            get { return _instrument; }
            set
            {
                // The old symbol's interest is removed before the field changes, so only the
                // current instrument stays subscribed.
                if (_instrument != null)
                    _pricing.RemoveInterest(_instrument.Symbol);
                _instrument = value;
                // The prices are cleared so the old instrument's prices do not stay on screen.
                _bid.Text = _ask.Text = string.Empty;
                if (value != null)
                    Show(_pricing.AddInterest(value.Symbol, value.SymbolSfx));
            }
        }

        public Size AspectTo(Int32 width)
        {
            Width = width;
            return Size;
        }

        private void OnPrices(List<PriceUpdateL1> updates)
        {
            // BeginInvoke needs a window handle, so batches that arrive before the handle exists
            // are dropped. Only the last update of a batch is shown: of three updates, only the
            // third.
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)(() => Show(updates[updates.Count - 1])));
        }

        private void Show(PriceUpdateL1 update)
        {
            // Late updates for a previous symbol, or any null part, leave the buttons unchanged.
            if (update == null || update.L1 == null || _instrument == null || update.Symbol != _instrument.Symbol)
                return;
            _bid.Text = _instrument.FormatPriceAsString(update.L1.BestBid);
            _ask.Text = _instrument.FormatPriceAsString(update.L1.BestAsk);
        }

        /// <summary>With one click dealing on, sends a market order of the size for the account.</summary>
        private void Deal(TradeDirection side, MethodInvoker click)
        {
            if (!OneClickEnabled)
            {
                // Without one-click dealing, the click is only passed on to any subscriber.
                if (click != null) click();
                return;
            }
            if (_instrument == null)
                return;
            L2Order_Fix order = (L2Order_Fix)L2OrderManager.Instance.NewOrder(_instrument);
            order.AccountProfile = Account as AccountDefinition;
            order.Side = new OrderSide(side);
            order.Type = new OrderType_Market();
            // The spinner's decimal value becomes the order's double quantity.
            order.Quantity = (double)_size.Value;
            string orderRef, msg;
            bool sent = order.TryPlaceOrder(out orderRef, out msg);
            // Order keeps only orders that were actually sent.
            if (sent) Order = order;
            if (OrderStatus != null)
                OrderStatus.Report(sent ? EOrderState.OrderSent : EOrderState.Failed, sent ? orderRef : Translator.Instance.GetWord("DealTicket_Refused"), msg);
        }

        protected override void Dispose(bool disposing)
        {
            // The price handler is disposed with the control.
            if (disposing)
                _pricing.Dispose();
            base.Dispose(disposing);
        }
    }
}
