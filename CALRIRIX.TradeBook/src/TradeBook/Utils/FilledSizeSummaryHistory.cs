using System;
using System.Data;

using Syncfusion.Collections.BinaryTree;
using Syncfusion.Grouping;

using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// Summary class to get the total Filled size of an order.
    /// </summary>
    public sealed class FilledSizeSummaryHistory : SummaryBase
    {
        readonly decimal _value;

        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            // A null or DBNull value in the summary column makes the record add nothing, so such
            // rows leave group totals unchanged.
            object value = sd.GetValue(record);
            if (value == null || value is System.DBNull)
                return Empty;
            decimal total = 0;
            DataRowView rv = (DataRowView)record.GetData();
            // Rows that are not order rows still yield a summary, but with a zero total, so they
            // are counted as nothing.
            if(rv.Row is TradeBookDataSet.OrdersRow)
            {
                TradeBookDataSet.OrdersRow orderRow = (TradeBookDataSet.OrdersRow)rv.Row;
                // Buys are added as positive and every other direction as negative, so a buy of
                // 100 filled and a sell of 40 filled combine to 60.
                if (orderRow.Order.Direction == TradeDirection.Buy)
                    total = orderRow.Order.SizeFilled;
                else
                    total = -orderRow.Order.SizeFilled;
            }
            return new FilledSizeSummaryHistory(total);
        }

        /// <summary>Defines how to combine two instances of FilledSizeSummaryHistory.</summary>
        /// <param name="other">The other instance to combine in the combination.</param>
        /// <returns>The instance resulted from combining both objects.</returns>
        public override SummaryBase Combine(SummaryBase other)
        {
            return Combine((FilledSizeSummaryHistory)other);
        }

        /// <summary>
        /// This is the shared zero summary, returned for records with no value in the column.
        /// </summary>
        public static readonly FilledSizeSummaryHistory Empty = new FilledSizeSummaryHistory(0);

        public FilledSizeSummaryHistory(decimal value)
        {
            _value = value;
        }

        /// <summary>Returns the total amount represented by the summary.</summary>
        public decimal Total { get { return _value; } }

        public string TotalAsString
        {
            get
            {
                decimal total = Total;
                // The net signed total is shown without its sign, so a group netting to -60 shows
                // the same as one netting to +60, and a zero net shows a dash.
                return total == 0 ? "-" : CALRIRIX.Business.TradeBook.DataModel.Utils.SizeToString(Math.Abs(total));
            }
        }

        /// <summary>Defines how to combine two instances of FilledSizeSummaryHistory.</summary>
        /// <param name="other">The other instance to combine in the combination.</param>
        /// <returns>The instance resulted from combining both objects.</returns>
        public FilledSizeSummaryHistory Combine(FilledSizeSummaryHistory other)
        {
            {
                // A zero side adds nothing, so the other instance is returned as is and no new
                // object is created; instances are immutable, so sharing them is harmless.
                if (other.Total == 0)
                    return this;
            }
            {
                if (Total == 0)
                    return other;
            }
            return new FilledSizeSummaryHistory(Total + other.Total);
        }

        public override string ToString()
        {
            // The displayed text comes from TotalAsString, not from this method.
            return string.Empty;
        }
    }
}
