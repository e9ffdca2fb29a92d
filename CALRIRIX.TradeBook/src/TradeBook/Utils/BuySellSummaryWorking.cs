/*
 * Summarises orders by total size rather than filled size. Each order row yields its SizeTotal,
 * positive for a buy and negative for a sell, plus one buy or sell count, and Combine adds totals
 * and counts up the group. GetDirectionCode turns the net total and the counts into a label, and
 * BuySellSummaryHistory uses the same method.
 */
using System;
using System.Data;
using Syncfusion.Collections.BinaryTree;
using Syncfusion.Grouping;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class BuySellSummaryWorking : SummaryBase
    {
        private readonly decimal _value;
        private readonly int _buyCount;
        private readonly int _sellCount;

        public static readonly BuySellSummaryWorking Empty = new BuySellSummaryWorking(decimal.Zero, 0, 0);

        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            var value = sd.GetValue(record);
            var isNull = value == null || value is DBNull;
            if (isNull) return Empty;

            decimal total = 0;
            var buyCount = 0;
            var sellCount = 0;
            var dataRow = (DataRowView)record.GetData();
            if (dataRow.Row is TradeBookDataSet.OrdersRow)
            {
                var order = (TradeBookDataSet.OrdersRow)dataRow.Row;
                if (order.Order.Direction == TradeDirection.Buy)
                {
                    total = order.Order.SizeTotal;
                    buyCount++;
                }
                else
                {
                    total = -order.Order.SizeTotal;
                    sellCount++;
                }
            }

            return new BuySellSummaryWorking(total, buyCount, sellCount);
        }

        public BuySellSummaryWorking(decimal value, int buyCount, int sellCount)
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
            get { return GetDirectionCode(_value, _buyCount, _sellCount); }
        }

        public override SummaryBase Combine(SummaryBase other)
        {
            return Combine((BuySellSummaryWorking)other);
        }

        public BuySellSummaryWorking Combine(BuySellSummaryWorking other)
        {
            // Because counts add, a group that mixes buys and sells gets the _B/S suffix even when
            // one side clearly outweighs the other.
            return new BuySellSummaryWorking(Total + other.Total, _buyCount + other._buyCount, _sellCount + other._sellCount);
        }

        public override string ToString()
        {
            return string.Empty;
        }

        public static string GetDirectionCode(decimal value, int buyCount, int sellCount)
        {
            string additionalPostFix;
            // The suffix shows which directions occurred, independent of net size; with no orders
            // of either kind it is empty.
            if (buyCount > 0 && sellCount == 0)
                additionalPostFix = "_BUY";
            else if (sellCount > 0 && buyCount == 0)
                additionalPostFix = "_SELL";
            else
                additionalPostFix = sellCount > 0 && buyCount > 0 ? "_B/S" : string.Empty;

            // The prefix comes from the sign of the net total. Example: totals 10 (buy) and -15
            // (sell) combine to -5 with counts 1 and 1, giving SELL_B/S; a single buy of 10 gives
            // BUY_BUY; Empty gives just -.
            if (value < decimal.Zero)
                return "SELL" + additionalPostFix;

            if (value > decimal.Zero)
                return "BUY" + additionalPostFix;

            // Reached on a zero net, including buys and sells that cancel exactly: +5 and -5 give
            // -_B/S.
            return "-" + additionalPostFix;
        }
    }
}
