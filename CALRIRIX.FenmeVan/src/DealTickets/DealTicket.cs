/*
 * A deal ticket that lays out its fields in a two-column grid and fills them from an L2Order_Fix
 * through the Order setter. Send either amends the held order or builds a new one from the fields,
 * then follows that order's update events. TypeCodes and ValidityCodes turn list indices into the
 * IDs given to the order-type and time-in-force factories. Each update is reported to OrderStatus,
 * refreshes the section title, and raises ResetRequest once the order stops working.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.FenmeVan.DealTickets
{
    /// <summary>
    /// The deal ticket: side, order type, size, limit and stop price, validity and account, sent as a
    /// FIX order (L2Order_Fix). The order sent, or the order a ticket amends (size and prices only),
    /// has its state reported to OrderStatus as the server answers; once it no longer works, ResetRequest is raised.
    /// </summary>
    public class DealTicket : DealTicketControl, IDealTicket, ILimitPrice
    {
        /// <summary>
        /// Index i of the type list maps to TypeCodes[i]. The items added in the constructor
        /// (market, limit, stop, stop-limit) must stay in this order, and ShowPrices relies on "2",
        /// "3" and "4".
        /// </summary>
        private static readonly string[] TypeCodes = { "1", "2", "3", "4" };
        /// <summary>
        /// Day maps to "0" and GTC to "1", matching the order of the validity items.
        /// </summary>
        private static readonly string[] ValidityCodes = { "0", "1" };

        private readonly Translator _translator = Translator.Instance;
        private readonly ComboBox _side = new ComboBox(), _type = new ComboBox(), _validity = new ComboBox(), _account = new ComboBox();
        private readonly TextBox _size = new TextBox(), _price = new TextBox(), _stop = new TextBox();
        private readonly Button _send = new Button();
        private L2Order_Fix _order;
        private BaseOrder _followed;
        private OrderReportControl _orderStatus;
        private SectionControl _section;

        public DealTicket(L2Order_Fix order)
        {
            Size = new Size(257, 106);
            ForeColor = Color.White;
            _side.Items.AddRange(new object[] { _translator.GetWord("DealTicket_Buy"), _translator.GetWord("DealTicket_Sell") });
            _type.Items.AddRange(new object[] { _translator.GetWord("DealTicket_Market"), _translator.GetWord("DealTicket_Limit"), _translator.GetWord("DealTicket_Stop"), _translator.GetWord("DealTicket_StopLimit") });
            _validity.Items.AddRange(new object[] { _translator.GetWord("DealTicket_Day"), _translator.GetWord("DealTicket_GTC") });
            // Sub-accounts are listed first, then the master account, with nulls skipped. The
            // items are account names.
            foreach (AccountDefinition account in AccountManager.Instance.SubAccounts.Concat(new[] { AccountManager.Instance.MasterAccount }).Where(a => a != null))
                _account.Items.Add(account.Account);
            Add(_side, 0, 0, "DealTicket_Side");
            Add(_type, 1, 0, "DealTicket_Type");
            Add(_size, 0, 1, "DealTicket_Size");
            Add(_price, 1, 1, "DealTicket_Price");
            Add(_stop, 0, 2, "DealTicket_StopPrice");
            Add(_validity, 1, 2, "DealTicket_Validity");
            Add(_account, 0, 3, "DealTicket_Account");
            _send.Bounds = new Rectangle(133, 80, 120, 22);
            _send.BackColor = Color.FromArgb(88, 88, 88);
            _send.Click += (s, e) => Send();
            Controls.Add(_send);
            _type.SelectedIndexChanged += (s, e) => ShowPrices();
            // Order is set last because its setter fills the controls created above and calls
            // ShowPrices.
            Order = order;
        }

        private void Add(Control control, int column, int row, string label)
        {
            // Columns are 129 px apart and rows 26 px apart. Column 1, row 2 puts the label at
            // (133, 56) and the control at (185, 56).
            Controls.Add(new Label { Text = _translator.GetWord(label), Bounds = new Rectangle(4 + column * 129, 4 + row * 26, 50, 20), TextAlign = ContentAlignment.MiddleLeft });
            control.Bounds = new Rectangle(56 + column * 129, 4 + row * 26, 70, 20);
            if (control is ComboBox)
                ((ComboBox)control).DropDownStyle = ComboBoxStyle.DropDownList;
            Controls.Add(control);
        }

        public override bool InitialStateExpanded
        {
            get { return _order != null && _order.IsAmend; }
        }

        public L2Order_Fix Order
        {
            get { return _order; }
            set
            {
                _order = value;
                // The follow happens before the null check, so setting null also unsubscribes from
                // the previous order.
                Follow(value == null ? null : value.BaseOrder as BaseOrder);
                if (value == null)
                    return;
                // Any side other than Sell, including none, shows as Buy.
                _side.SelectedIndex = value.Side != null && value.Side.Direction == TradeDirection.Sell ? 1 : 0;
                // A null type selects limit. An unknown type ID gives IndexOf -1, which Math.Max
                // turns into market.
                _type.SelectedIndex = value.Type == null ? 1 : Math.Max(0, Array.IndexOf(TypeCodes, value.Type.ID));
                _validity.SelectedIndex = value.Type == null ? 0 : Math.Max(0, Array.IndexOf(ValidityCodes, value.Type.TimeInForce.ID));
                Account = value.AccountProfile ?? (IAllocationIdentifier)AccountManager.Instance.SubAccounts.FirstOrDefault();
                // A quantity of zero or less leaves the size empty.
                _size.Text = value.Quantity > 0 ? value.Quantity.ToString(CultureInfo.CurrentCulture) : string.Empty;
                IOrderType_LimitPrice limit = value.Type as IOrderType_LimitPrice;
                IOrderType_StopPrice stop = value.Type as IOrderType_StopPrice;
                _price.Text = limit != null ? limit.LimitPrice.ToString(CultureInfo.CurrentCulture) : string.Empty;
                _stop.Text = stop != null ? stop.StopPrice.ToString(CultureInfo.CurrentCulture) : string.Empty;
                // An amend ticket can change only size and prices.
                _side.Enabled = _type.Enabled = _validity.Enabled = _account.Enabled = !value.IsAmend;
                _send.Text = _translator.GetWord(value.IsAmend ? "DealTicket_Amend" : "DealTicket_Send");
                ShowPrices();
            }
        }

        public InstrumentDefinitionClass Instrument
        {
            get { return _order == null ? null : _order.Instrument; }
        }

        public IAllocationIdentifier Account
        {
            // The account is looked up by the name selected in the list.
            get { return AccountManager.Instance.GetAccount(_account.SelectedItem as string); }
            set { _account.SelectedItem = value == null ? null : value.Account; }
        }

        public OrderReportControl OrderStatus
        {
            get { return _orderStatus; }
            set { _orderStatus = value; }
        }

        public SectionControl SectionControl
        {
            get { return _section; }
            set
            {
                _section = value;
                // The title is "Amend" plus the order id for an amend ticket, and empty otherwise.
                // It is set only when both a section and an order exist.
                if (value != null && _order != null)
                    value.TitleCenter = _order.IsAmend ? _translator.GetWord("DealTicket_Amend") + " " + ((BaseOrder)_order.BaseOrder).OrderId : string.Empty;
            }
        }

        public string LimitPrice
        {
            get { return _price.Text; }
            set
            {
                _price.Text = value;
                // Entering a limit price on a new market ticket switches it to limit, so the price
                // is actually used.
                if (!_order.IsAmend && _type.SelectedIndex == 0)
                    _type.SelectedIndex = 1;
            }
        }

        public long Quantity
        {
            set { _size.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        public Size AspectTo(Int32 width)
        {
            Width = width;
            return Size;
        }

        private void ShowPrices()
        {
            // Math.Max maps "nothing selected" (-1) to the market code.
            string code = TypeCodes[Math.Max(0, _type.SelectedIndex)];
            // The limit price is used by limit and stop-limit orders; the stop price by stop and
            // stop-limit orders.
            _price.Enabled = code == "2" || code == "4";
            _stop.Enabled = code == "3" || code == "4";
        }

        private static double Number(TextBox box)
        {
            double value;
            // A disabled box or unparsable text gives 0. Parsing uses the current culture, so
            // "1,5" is 1.5 in a comma-decimal culture.
            return box.Enabled && double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : 0;
        }

        /// <summary>Sends the ticket (a new order, or the amend); a refused ticket reports why.</summary>
        private void Send()
        {
            // An amend reuses the held order. A new ticket gets a fresh order for the same
            // instrument, so the order that filled the ticket is not changed.
            L2Order_Fix order = _order.IsAmend ? _order : (L2Order_Fix)L2OrderManager.Instance.NewOrder(_order.Instrument);
            if (!_order.IsAmend)
            {
                order.AccountProfile = Account as AccountDefinition;
                order.Side = new OrderSide(_side.SelectedIndex == 1 ? TradeDirection.Sell : TradeDirection.Buy);
                order.Type = (OrderType)Business.OrderManager.OrderTypes.ClassFactory.CreateInstance(TypeCodes[_type.SelectedIndex], order.Instrument);
                order.Type.TimeInForce = (TimeInForce)Business.OrderManager.TimeInForces.ClassFactory.CreateInstance(ValidityCodes[_validity.SelectedIndex]);
            }
            // Size and prices are written for both amends and new orders.
            order.Quantity = Number(_size);
            // Only order types that take a limit or stop price receive one.
            if (order.Type is IOrderType_LimitPrice) ((IOrderType_LimitPrice)order.Type).LimitPrice = Number(_price);
            if (order.Type is IOrderType_StopPrice) ((IOrderType_StopPrice)order.Type).StopPrice = Number(_stop);
            string orderRef, msg;
            if (!order.TryPlaceOrder(out orderRef, out msg))
            {
                // A refused order is not kept; the ticket keeps its previous order and
                // subscription.
                Report(EOrderState.Failed, _translator.GetWord("DealTicket_Refused"), msg);
                return;
            }
            _order = order;
            // The ticket now follows the sent order in place of the previous one.
            Follow((BaseOrder)order.BaseOrder);
            Report(EOrderState.OrderSent, orderRef, null);
            OnNewOrderRequest();
        }

        private void Follow(BaseOrder order)
        {
            // Unsubscribing first keeps the ticket following at most one order.
            if (_followed != null)
                _followed.OrderUpdateEvent -= OnOrderUpdate;
            _followed = order;
            if (order != null)
                order.OrderUpdateEvent += OnOrderUpdate;
        }

        private void OnOrderUpdate(IOrder order, IOrder previous)
        {
            BaseOrder update = (BaseOrder)order;
            SectionControl section = _section;
            if (section != null) // the amend title gets the order id, known once the server answers
                section.BeginInvoke((MethodInvoker)(() => SectionControl = _section));
            Report(_order.GetStatusFromOrder(), OrderStatusName.GetSafeTranslatedStatus(update.StatusName), update.RejectionReason);
            // ResetRequest is raised on the thread that delivered the update.
            if (!update.IsWorking)
                OnResetRequest();
        }

        private void Report(EOrderState state, string text, string details)
        {
            if (_orderStatus != null)
                _orderStatus.Report(state, text, details);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Follow(null);
            base.Dispose(disposing);
        }
    }
}
