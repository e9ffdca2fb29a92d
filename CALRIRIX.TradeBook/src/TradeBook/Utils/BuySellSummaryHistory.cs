/*
 * Builds a per-record summary from an order row's filled size, signed positive for buys and
 * negative for sells, along with one buy or sell count. Combine adds totals and counts, so a
 * group's summary reflects all of its orders. A record with no value for the descriptor, or whose
 * row is not an OrdersRow, contributes zero. The Value text comes from
 * BuySellSummaryWorking.GetDirectionCode, so it follows the same net-sign and mixed-direction
 * rules as the working-size summary.
 */
using System;
using System.Data;
using Syncfusion.Collections.BinaryTree;
using Syncfusion.Grouping;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class BuySellSummaryHistory : SummaryBase
    {
        private readonly decimal _value;
        private readonly int _buyCount;
        private readonly int _sellCount;

        /// <summary>
        /// Identity for Combine: a zero total and zero counts leave any other summary unchanged.
        /// </summary>
        public static readonly BuySellSummaryHistory Empty = new BuySellSummaryHistory(decimal.Zero, 0, 0);

        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            var value = sd.GetValue(record);
            var isNull = value == null || value is DBNull;
            if (isNull) return Empty;

            decimal total = 0;
            var buyCount = 0;
            var sellCount = 0;
            var dataRow = (DataRowView)record.GetData();
            // A row that is not an order falls through with total 0 and both counts 0, which
            // combines the same way Empty does.
            if (dataRow.Row is TradeBookDataSet.OrdersRow)
            {
                var order = (TradeBookDataSet.OrdersRow)dataRow.Row;
                if (order.Order.Direction == TradeDirection.Buy)
                {
                    total = order.Order.SizeFilled;
                    buyCount++;
                }
                else
                {
                    total = -order.Order.SizeFilled;
                    sellCount++;
                }
            }

            return new BuySellSummaryHistory(total, buyCount, sellCount);
        }

        public BuySellSummaryHistory(decimal value, int buyCount, int sellCount)
        {
            _value = value;
            _buyCount = buyCount;
            _sellCount = sellCount;
        }

        private decimal Total
        {
            get { return _value; }
        }

        public string Value
        {
            get { return BuySellSummaryWorking.GetDirectionCode(_value, _buyCount, _sellCount); }
        }

        public override SummaryBase Combine(SummaryBase other)
        {
            return Combine((BuySellSummaryHistory)other);
        }

        public BuySellSummaryHistory Combine(BuySellSummaryHistory other)
        {
            // Counts add as well as totals, so a group holding one buy and one sell ends with
            // counts 1 and 1, whatever its net size.
            return new BuySellSummaryHistory(Total + other.Total, _buyCount + other._buyCount, _sellCount + other._sellCount);
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
