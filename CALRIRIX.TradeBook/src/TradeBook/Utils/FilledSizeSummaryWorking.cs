/*
 * Adds up filled size per order, signed positive for buys and negative for sells, and exposes the
 * result both as a decimal and as text formatted from its absolute value. A record with no value
 * for the descriptor, or whose row is not an order, counts as zero.
 */
using System;
using System.Data;
using Syncfusion.Collections.BinaryTree;
using Syncfusion.Grouping;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class FilledSizeSummaryWorking : SummaryBase
    {
        private readonly decimal _value;

        public static readonly FilledSizeSummaryWorking Empty = new FilledSizeSummaryWorking(decimal.Zero);

        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            var value = sd.GetValue(record);
            var isNull = value == null || value is DBNull;
            if (isNull) return Empty;

            decimal total = 0;
            var dataRow = (DataRowView)record.GetData();
            if (dataRow.Row is TradeBookDataSet.OrdersRow)
            {
                var order = (TradeBookDataSet.OrdersRow)dataRow.Row;
                if (order.Order.Direction == TradeDirection.Buy)
                    total = order.Order.SizeFilled;
                else
                    total = -order.Order.SizeFilled;
            }
            return new FilledSizeSummaryWorking(total);
        }

        public FilledSizeSummaryWorking(decimal value)
        {
            _value = value;
        }

        public decimal Total => _value;

        /// <summary>
        /// The text drops the sign, so nets of -7 and 7 produce the same string.
        /// </summary>
        public string TotalAsString => CALRIRIX.Business.TradeBook.DataModel.Utils.SizeToString(Math.Abs(Total));

        public override SummaryBase Combine(SummaryBase other)
        {
            return Combine((FilledSizeSummaryWorking)other);
        }

        public FilledSizeSummaryWorking Combine(FilledSizeSummaryWorking other)
        {
            // Adding zero cannot change the sum, so an existing instance is returned instead of a
            // new one; the result equals Total + other.Total in every case.
            if (other.Total == decimal.Zero) return this;
            if (Total == decimal.Zero) return other;
            return new FilledSizeSummaryWorking(Total + other.Total);
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
