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
    /// Summary class to get the total left over size of an order.
    /// </summary>
    public sealed class LeftSizeSummary : SummaryBase
    {
        readonly decimal _value;

        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            object value = sd.GetValue(record);
            // A null or DBNull summary value gives the shared zero summary, so the record does not
            // move any group total.
            if (value == null || value is System.DBNull)
                return Empty;
            decimal total = 0;
            DataRowView rv = (DataRowView)record.GetData();
            // Rows that are not order rows contribute zero rather than failing the cast.
            if(rv.Row is TradeBookDataSet.OrdersRow)
            {
                TradeBookDataSet.OrdersRow orderRow = (TradeBookDataSet.OrdersRow)rv.Row;
                // The remaining size is signed by direction: a buy with 30 left and a sell with 50
                // left combine to -20.
                if (orderRow.Order.Direction == TradeDirection.Buy)
                    total = orderRow.Order.SizeLeft;
                else
                    total = -orderRow.Order.SizeLeft;
            }
            return new LeftSizeSummary(total);
        }

        /// <summary>
        /// This is the shared zero summary used for records with no value.
        /// </summary>
        public static readonly LeftSizeSummary Empty = new LeftSizeSummary(0);

        public LeftSizeSummary(decimal value)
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
                // The absolute value hides whether the remaining net is long or short; a net of
                // zero, including fully offsetting sides, shows a dash.
                return total == 0 ? "-" : CALRIRIX.Business.TradeBook.DataModel.Utils.SizeToString(Math.Abs(total));
            }
        }

        /// <summary>Defines how to combine two instances of LeftSizeSummary.</summary>
        /// <param name="other">The other instance to combine in the combination.</param>
        /// <returns>The instance resulted from combining both objects.</returns>
        public override SummaryBase Combine(SummaryBase other)
        {
            return Combine((LeftSizeSummary)other);
        }

        /// <summary>
        /// Defines how to combine two instances of <see cref="LeftSizeSummary"/>.
        /// </summary>
        /// <param name="other">The other instance to combine in the combination.</param>
        /// <returns>The instance resulted from combining both objects.</returns>
        public LeftSizeSummary Combine(LeftSizeSummary other)
        {
            {
                // When either side is zero the other instance is returned unchanged; because the
                // value is readonly, sharing the instance is harmless.
                if (other.Total == 0)
                    return this;
            }
            {
                if (Total == 0)
                    return other;
            }
            return new LeftSizeSummary(Total + other.Total);
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
