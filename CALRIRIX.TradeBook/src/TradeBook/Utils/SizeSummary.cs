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
    /// Summary class to get the total size of an order.
    /// </summary>
    public sealed class SizeSummary : SummaryBase
    {
        readonly decimal _value;

        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            object value = sd.GetValue(record);
            // A record whose summary column is null or DBNull contributes the shared zero summary.
            if (value == null || value is System.DBNull)
                return Empty;
            decimal total = 0;
            DataRowView rv = (DataRowView)record.GetData();
            // Only order rows carry a direction and size; any other row type counts as zero.
            if(rv.Row is TradeBookDataSet.OrdersRow)
            {
                TradeBookDataSet.OrdersRow orderRow = rv.Row as TradeBookDataSet.OrdersRow;
                // Sells, and any direction other than Buy, are negated, so opposite sides offset
                // each other: a buy of 500 and a sell of 200 net to 300.
                if (orderRow.Order.Direction == TradeDirection.Buy)
                    total = orderRow.Order.SizeTotal;
                else
                    total = -orderRow.Order.SizeTotal;
            }
            return new SizeSummary(total);
        }

        /// <summary>
        /// This is the zero summary shared by every record that has no value.
        /// </summary>
        public static readonly SizeSummary Empty = new SizeSummary(0);

        public SizeSummary(decimal value)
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
                // Only the magnitude of the net total is shown, so the sign of a group's net size
                // is not visible; zero is shown as a dash.
                return total == 0 ? "-" : CALRIRIX.Business.TradeBook.DataModel.Utils.SizeToString(Math.Abs(total));
            }
        }

        /// <summary>Defines how to combine two instances of SizeSummary.</summary>
        /// <param name="other">The other instance to combine in the combination.</param>
        /// <returns>The instance resulted from combining both objects.</returns>
        public override SummaryBase Combine(SummaryBase other)
        {
            return Combine((SizeSummary)other);
        }

        /// <summary>
        /// Defines how to combine two instances of <see cref="SizeSummary"/>.
        /// </summary>
        /// <param name="other">The other instance to combine in the combination.</param>
        /// <returns>The instance resulted from combining both objects.</returns>
        public SizeSummary Combine(SizeSummary other)
        {
            {
                // Adding zero changes nothing, so the existing immutable instance is reused
                // instead of allocating a new one.
                if (other.Total == 0)
                    return this;
            }
            {
                if (Total == 0)
                    return other;
            }
            return new SizeSummary(Total + other.Total);
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
