using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.Hedging;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.CommonControls.DealTicket.CommonTickets
{
    /// <summary>
    /// The DMA ticket of the futures window: direction, order type (limit, market, stop, stop limit),
    /// lots, price, stop and account. Proceed sends the ticket's order (or its amend) through the orders
    /// layer and follows its state in OrderReportCtrl; Cancel raises CancelOrderEvent.
    /// </summary>
    public class DealTicketHostFutures : UserControl
    {
        private static readonly string[] TypeCodes = { "2", "1", "3", "4" };
        private readonly Translator _translator = Translator.Instance;
        private readonly RadioButton _buy = new RadioButton { Name = "buy", Location = new Point(8, 8), Size = new Size(70, 20) };
        private readonly RadioButton _sell = new RadioButton { Name = "sell", Location = new Point(80, 8), Size = new Size(70, 20) };
        private readonly ComboBox _type = new ComboBox { Name = "type", Location = new Point(160, 6), Size = new Size(110, 21), DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly NumericUpDown _lots = new NumericUpDown { Name = "lots", Location = new Point(80, 40), Size = new Size(80, 21), Maximum = 100000 };
        private readonly TextBox _price = new TextBox { Name = "price", Location = new Point(80, 70), Size = new Size(80, 21) };
        private readonly TextBox _stop = new TextBox { Name = "stop", Location = new Point(240, 70), Size = new Size(80, 21) };
        private readonly ComboBox _account = new ComboBox { Name = "account", Location = new Point(80, 100), Size = new Size(120, 21), DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Button _proceed = new Button { Name = "proceed", Location = new Point(240, 140), Size = new Size(75, 25), FlatStyle = FlatStyle.Flat };
        private readonly Button _cancel = new Button { Name = "cancel", Location = new Point(320, 140), Size = new Size(75, 25), FlatStyle = FlatStyle.Flat };
        private L2Order_Fix _order;
        private BaseOrder _followed;
        private ExposureHedgeDefinition _exposureHedge;

        public event MethodInvoker CancelOrderEvent;
        public event SingleParamDelegate<decimal> VolumeChangedEvent;
        public event SingleParamDelegate<string> AccountChangedEvent;

        public DealTicketHostFutures()
        {
            _buy.Text = _translator.GetWord("Futures_Buy");
            _sell.Text = _translator.GetWord("Futures_Sell");
            _type.Items.AddRange(new object[] { "Limit", "Market", "Stop", "Stop Limit" });
            _type.SelectedIndex = 0;
            _proceed.Text = _translator.GetWord("Proceed");
            _cancel.Text = _translator.GetWord("Cancel");
            Controls.AddRange(new Control[] { _buy, _sell, _type, _lots, _price, _stop, _account, _proceed, _cancel,
                Caption("Lots", 40), Caption("DealTicket_Price", 70), Caption("Account", 100), new Label { Text = _translator.GetWord("Stop"), Location = new Point(170, 73), AutoSize = true } });
            _account.DropDown += (s, e) => FillAccounts();
            _type.SelectedIndexChanged += (s, e) => ShowPriceFields();
            _lots.ValueChanged += (s, e) => VolumeChangedEvent?.Invoke(_lots.Value);
            _account.SelectionChangeCommitted += (s, e) => AccountChangedEvent?.Invoke(Account);
            _proceed.Click += (s, e) => Proceed();
            _cancel.Click += (s, e) => CancelOrderEvent?.Invoke();
            ShowPriceFields();
        }

        private Label Caption(string word, int y)
        {
            return new Label { Text = _translator.GetWord(word), Location = new Point(8, y + 3), AutoSize = true };
        }

        public OrderReportControl OrderReportCtrl { get; set; }
        public bool AutomaticOrderProcessing { get; set; }

        /// <summary>The ticket's order: a new one for the instrument, or one to amend (its values shown, only size and prices open).</summary>
        public L2Order_Fix L2OrderFix
        {
            get { return _order; }
            set
            {
                _order = value;
                Follow(value?.BaseOrder);
                bool amend = value != null && value.IsAmend;
                _buy.Enabled = _sell.Enabled = _type.Enabled = _account.Enabled = !amend;
                if (!amend)
                    return;
                _buy.Checked = value.Side?.Direction == TradeDirection.Buy;
                _sell.Checked = value.Side?.Direction == TradeDirection.Sell;
                _type.SelectedIndex = Math.Max(0, Array.IndexOf(TypeCodes, value.Type?.ID));
                Volume = (int)value.Quantity;
                _price.Text = (value.Type as IOrderType_LimitPrice)?.LimitPrice.ToString(CultureInfo.CurrentCulture) ?? string.Empty;
                _stop.Text = (value.Type as IOrderType_StopPrice)?.StopPrice.ToString(CultureInfo.CurrentCulture) ?? string.Empty;
                Account = value.AccountProfile?.Account;
            }
        }

        /// <summary>An exposure to hedge: the ticket takes its direction and size.</summary>
        public ExposureHedgeDefinition ExposureHedge
        {
            get { return _exposureHedge; }
            set
            {
                _exposureHedge = value;
                if (value == null)
                    return;
                _buy.Checked = value.Direction == TradeDirection.Buy;
                _sell.Checked = value.Direction == TradeDirection.Sell;
                Volume = (int)value.Size;
            }
        }

        public string DefaultAccount
        {
            set { if (_account.SelectedIndex < 0) Account = value; }
        }

        public string Account
        {
            get { return _account.SelectedItem as string; }
            set
            {
                FillAccounts();
                if (value != null && _account.Items.Contains(value)) _account.SelectedItem = value;
            }
        }

        /// <summary>The user's accounts, listed once they are known.</summary>
        private void FillAccounts()
        {
            if (_account.Items.Count == 0)
                _account.Items.AddRange(AccountManager.Instance.SubAccounts.Concat(new AccountDefinition[] { AccountManager.Instance.MasterAccount })
                    .Where(a => a != null).Select(a => (object)a.Account).ToArray());
        }

        public int Volume
        {
            get { return (int)_lots.Value; }
            set { _lots.Value = Math.Max(_lots.Minimum, Math.Min(_lots.Maximum, value)); }
        }

        /// <summary>Pre-fills a limit order at the price touched, in that direction; a volume of 0 keeps the lots.</summary>
        public void InitFromTouch(double price, decimal volume, TradeDirection direction)
        {
            _buy.Checked = direction == TradeDirection.Buy;
            _sell.Checked = direction == TradeDirection.Sell;
            if (_type.Enabled)
                _type.SelectedIndex = 0;
            _price.Text = price.ToString(CultureInfo.CurrentCulture);
            if (volume > 0)
                Volume = (int)volume;
        }

        public void ResetTicket()
        {
            if (_order != null && _order.IsAmend)
            {
                L2OrderFix = _order;
                return;
            }
            _buy.Checked = _sell.Checked = false;
            _type.SelectedIndex = 0;
            _price.Text = _stop.Text = string.Empty;
            Volume = 0;
        }

        private void ShowPriceFields()
        {
            _price.Enabled = _type.SelectedIndex == 0 || _type.SelectedIndex == 3;
            _stop.Enabled = _type.SelectedIndex >= 2;
        }

        private void Proceed()
        {
            if (_order == null)
                return;
            double price, stop;
            var type = (OrderType)Business.OrderManager.OrderTypes.ClassFactory.CreateInstance(TypeCodes[_type.SelectedIndex], _order.Instrument);
            if (type is IOrderType_LimitPrice)
                ((IOrderType_LimitPrice)type).LimitPrice = double.TryParse(_price.Text, out price) ? price : 0;
            if (type is IOrderType_StopPrice)
                ((IOrderType_StopPrice)type).StopPrice = double.TryParse(_stop.Text, out stop) ? stop : 0;
            _order.Type = type;
            _order.Side = _buy.Checked ? new OrderSide(TradeDirection.Buy) : _sell.Checked ? new OrderSide(TradeDirection.Sell) : null;
            _order.Quantity = Volume;
            _order.AccountProfile = AccountManager.Instance.GetAccount(Account);
            string orderRef, msg;
            if (!_order.TryPlaceOrder(out orderRef, out msg))
            {
                OrderReportCtrl?.Report(EOrderState.Failed, msg, null);
                return;
            }
            Follow(_order.BaseOrder);
            OrderReportCtrl?.Report(EOrderState.OrderSent, orderRef, null);
        }

        private void Follow(BaseOrder order)
        {
            if (_followed != null)
                _followed.OrderUpdateEvent -= OnOrderUpdate;
            _followed = order;
            if (order != null)
                order.OrderUpdateEvent += OnOrderUpdate;
        }

        private void OnOrderUpdate(IOrder order, IOrder previous)
        {
            var update = (BaseOrder)order;
            OrderReportCtrl?.Report(_order.GetStatusFromOrder(), update.ClientOrderId + " " + OrderStatusName.GetSafeTranslatedStatus(update.StatusName), update.RejectionReason);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Follow(null);
            base.Dispose(disposing);
        }
    }
}
