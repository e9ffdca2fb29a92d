/*
 * Grid row that shows one L2Order_Fix. AssignOrder fills the symbol, venue, quantity, price,
 * validity, account, status, type and side cells from the order. ShowOrderStatus later colours and
 * labels the status cell as the order's state changes. The order is kept in m_order, which
 * ShowOrderStatus, OrderID and OrderStatus read, so AssignOrder or OrderData must set it before
 * ShowOrderStatus is called. SendOrder is a flag kept for callers and is not read here.
 */
using System;
using System.Drawing;
using CALRIRIX.Business;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.VisualStyle.PreDefinedColours;
using Xceed.Grid;

namespace CALRIRIX.WatchlistPro
{
    public class OrderDataRow : DataRow
    {
        /// <summary>
        /// The order represented by this selln data row
        /// </summary>
        private L2Order_Fix m_order;

        /// <summary>
        /// Defaults to true for every new row; only the SendOrder property changes it.
        /// </summary>
        private bool _sendOrder = true;

        public OrderDataRow()
            : base()
        {
        }

        /// <summary>
        /// Copy constructor passed the template row to the Xceed base, used by CreateInstance.
        /// </summary>
        protected OrderDataRow(OrderDataRow template)
            : base(template)
        {
        }

        public OrderDataRow(RowSelector rowSelector)
            : base(rowSelector)
        {
        }

        /// <summary>
        /// Xceed builds new rows from a template through this method, so overriding it makes those
        /// rows OrderDataRow and not plain DataRow.
        /// </summary>
        protected override Row CreateInstance()
        {
            return new OrderDataRow(this);
        }

        public void AssignOrder(L2Order_Fix order)
        {
            m_order = order;

            Cells["columnSymbol"].Value = InstrumentDefinitionClass.GetDisplaySymbolFromInstrument(order.Instrument);
            
            // The venue cell is written only when the exchange has a ShortName, so otherwise it
            // keeps whatever value it held.
            if(order.Instrument.Exchange.GetProperty("ShortName") != null)
                Cells["columnVenue"].Value = order.Instrument.Exchange.GetProperty("ShortName");

            // Tranche orders show the total and tranche size, e.g. quantity 1000 with tranche 100
            // gives "1000 \ 100".
            if (order.Type is Business.OrderManager.IOrderType_TranchQty)
                Cells["columnQuantity"].Value = order.Quantity + " \\ " + (order.Type as Business.OrderManager.IOrderType_TranchQty).TranchSize;
            else
                Cells["columnQuantity"].Value = order.Quantity.ToString();

            // Only limit-price order types set a price; for others the price cell is left
            // unchanged.
            if (order.Type is Business.OrderManager.IOrderType_LimitPrice)
                Cells["columnPrice"].Value = (order.Type as Business.OrderManager.IOrderType_LimitPrice).LimitPrice;

            Cells["columnValid"].Value = order.Type.TimeInForce.ToString();

            // UserManager is disposed right after the account check.
            using (var userManager = new UserManager())
            {
                // The MASTER label is used only when the user is an IG user and the order belongs
                // to the master account definition; otherwise the account code is shown.
                Cells["columnAccount"].Value = userManager.IGUser && order.AccountProfile is MasterAccountDefinition ? "MASTER" : order.AccountProfile.Account;
            }

            var temp = order.BaseOrder as BaseOrder;
        
            // The status code is filled only when the base order is a BaseOrder.
            if(temp != null)
                Cells["columnStatus"].Value = temp.StatusCode;
            
            Cells["columnDetails"].Value = string.Empty;
            Cells["columnAction"].Value = null;
            Cells["columnType"].Value = order.Type.ToString();
            Cells["columnSide"].Value = order.Side.Direction.ToString().ToUpper();

            // The side cell is coloured Buy for buy orders and Sell for all other directions.
            Cells["columnSide"].BackColor = (order.Side.Direction == CALRIRIX.GeneralFunctionLibrary.EnumTypes.TradeDirection.Buy ? L2TradeColours.Buy : L2TradeColours.Sell);
        }

        /// <summary>
        /// Gets/Sets the order represented by this OrderDataRow
        /// </summary>
        public L2Order_Fix OrderData
        {
            get { return m_order; }
            set { m_order = value; }
        }

        public string OrderID
        {
            get
            {
                // Empty string when there is no order or no base order yet.
                return m_order != null && m_order.BaseOrder != null ? m_order.BaseOrder.DealID : string.Empty;
            }
        }

        public bool SendOrder
        {
            set { _sendOrder = value; }
            get { return _sendOrder; }
        }

        public string OrderStatus
        {
            get
            {
                // Returns "0" when no order or base order is present, else the order's state as
                // text.
                return m_order != null && m_order.BaseOrder != null ? m_order.GetStatusFromOrder().ToString() : "0";
            }
        }

        /// <summary>
        /// Requires m_order to be set, since its BaseOrder is read at once.
        /// </summary>
        public void ShowOrderStatus()
        {
            var colour = Color.Black;
            var fore = Color.Black;
            var trimmedOrder = m_order.BaseOrder as BaseOrder;
            // An order whose base order is not a BaseOrder is shown in the removed colour and
            // skips the state switch.
            if (trimmedOrder == null) { colour = OrderStatusColours.removedColour; }
            else
                switch (m_order.GetStatusFromOrder())
                {
                    case EOrderState.Accepted:
                        colour = OrderStatusColours.newColour;
                        break;
                    case EOrderState.Replaced:
                        colour = OrderStatusColours.replacedColour;
                        break;
                    case EOrderState.Partial:
                        colour = OrderStatusColours.partiallyFilledColour;
                        break;
                    case EOrderState.Filled:
                        colour = OrderStatusColours.filledColour;
                        break;
                    // A failed order also puts its rejection reason into the details cell.
                    case EOrderState.Failed:
                        colour = OrderStatusColours.rejectedColour;
                        Cells["columnDetails"].Value = trimmedOrder.RejectionReason;
                        break;
                    case EOrderState.Pending:
                        colour = OrderStatusColours.placingColour;
                        break;
                    // Unlisted states get black back colour with white text; every other case
                    // keeps black text.
                    default:
                        colour = Color.Black;
                        fore = Color.White;
                        break;
                }

            // The ID is written only while the cell is empty, so the first non-empty ID stays.
            if (Cells["columnOrderID"].Value == null || Cells["columnOrderID"].Value.ToString() == string.Empty)
            {
                Cells["columnOrderID"].Value = OrderID;
            }

            if(trimmedOrder != null)
                Cells["columnStatus"].Value = trimmedOrder.StatusName;
            
            Cells["columnStatus"].BackColor = colour;
            Cells["columnStatus"].ForeColor = fore;

            // Repaints the action cell so it reflects the new status.
            Cells["columnAction"].Invalidate();
        }
    }
}
