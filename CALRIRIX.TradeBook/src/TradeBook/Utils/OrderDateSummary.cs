/*
 * Reduces a group of order rows to its latest OrderDateTime: each record yields its order's date,
 * and Combine keeps the later of two, with ties keeping the current instance. Empty holds
 * DateTime.MinValue, so every real date beats it.
 */
using System;
using System.Data;
using Syncfusion.Collections.BinaryTree;
using Syncfusion.Grouping;
using CALRIRIX.Business.TradeBook;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class OrderDateSummary : SummaryBase
    {
        private readonly DateTime _orderDate;

        public static readonly OrderDateSummary Empty = new OrderDateSummary(DateTime.MinValue);

        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            var value = sd.GetValue(record);
            var isNull = value == null || value is DBNull;
            if (isNull) return Empty;

            var dataRow = (DataRowView)record.GetData();
            // The record's row must be an OrdersRow; any other row type throws
            // InvalidCastException at this cast.
            var r = (TradeBookDataSet.OrdersRow)dataRow.Row;

            return new OrderDateSummary(r.Order.OrderDateTime);
        }

        public OrderDateSummary(DateTime lastUpdateDate)
        {
            _orderDate = lastUpdateDate;
        }

        public DateTime Value
        {
            get { return _orderDate; }
        }

        public override SummaryBase Combine(SummaryBase other)
        {
            return Combine((OrderDateSummary)other);
        }

        public OrderDateSummary Combine(OrderDateSummary other)
        {
            // Latest wins, so a group shows its most recent order date rather than its first.
            if (Value >= other.Value)
                return this;
            return other;
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
