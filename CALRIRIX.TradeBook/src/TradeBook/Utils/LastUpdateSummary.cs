/*
 * Reduces a group of order rows to the latest LastUpdate time: each record yields its order's
 * timestamp, and Combine keeps the later of two. Empty holds DateTime.MinValue, so it never wins
 * against a real timestamp and acts as the identity.
 */
using System;
using System.Data;
using Syncfusion.Collections.BinaryTree;
using Syncfusion.Grouping;
using CALRIRIX.Business.TradeBook;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class LastUpdateSummary : SummaryBase
    {
        private readonly DateTime _lastUpdateDate;

        public static readonly LastUpdateSummary Empty = new LastUpdateSummary(DateTime.MinValue);

        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            var value = sd.GetValue(record);
            var isNull = value == null || value is DBNull;
            if (isNull) return Empty;

            var dataRow = (DataRowView)record.GetData();
            // The record's row must be an OrdersRow; any other row type throws
            // InvalidCastException at this cast.
            var r = (TradeBookDataSet.OrdersRow)dataRow.Row;

            return new LastUpdateSummary(r.Order.LastUpdate);
        }

        public LastUpdateSummary(DateTime lastUpdateDate)
        {
            _lastUpdateDate = lastUpdateDate;
        }

        public DateTime Value
        {
            get { return _lastUpdateDate; }
        }

        public override SummaryBase Combine(SummaryBase other)
        {
            return Combine((LastUpdateSummary)other);
        }

        public LastUpdateSummary Combine(LastUpdateSummary other)
        {
            // On equal times the current instance is kept.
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
