/*
 * Builds one partial price summary per order record and merges them up the grouping tree. Each
 * summary carries price × weight, the weight itself, and the symbol suffix used for formatting.
 * TotalAsString divides the sums back into an average. Create is shared with the fill-weighted
 * variant, which passes a different weight.
 */
using System;
using System.Data;
using Syncfusion.Collections.BinaryTree;
using Syncfusion.Grouping;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary;

namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// Size-weighted average of the price column of a group's orders: prices 10 for 100 and 12
    /// for 300 give 11.5. Orders without a readable price or size count for nothing.
    /// </summary>
    public sealed class PriceSummary : SummaryBase
    {
        private readonly decimal _weightedPrices;
        private readonly decimal _size;
        private readonly string _symbolSfx;

        public static readonly PriceSummary Empty = new PriceSummary(0, 0, null);

        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            return Create(sd, record, order => order.SizeTotal);
        }

        /// <summary>
        /// The price of each order is weighted by the size that weight picks from it.
        /// </summary>
        internal static PriceSummary Create(SummaryDescriptor sd, Record record, Func<BaseOrder, decimal> weight)
        {
            // A record adds nothing, by returning the shared Empty, when it has no value in the
            // column, has no order row or has a price that cannot be parsed.
            var value = sd.GetValue(record);
            if (value == null || value is DBNull)
                return Empty;
            var dataRow = (DataRowView)record.GetData();
            var orderRow = dataRow.Row as TradeBookDataSet.OrdersRow;
            decimal price;
            if (orderRow == null || !CommonUtils.TryParseDecimal(value.ToString(), out price))
                return Empty;
            decimal size = weight(orderRow.Order);
            // For a price of 10.5 and a weight of 200, this holds 2100 and 200.
            return new PriceSummary(price * size, size, orderRow.Order.SymbolSfx);
        }

        public PriceSummary(decimal weightedPrices, decimal size, string symbolSfx)
        {
            _weightedPrices = weightedPrices;
            _size = size;
            _symbolSfx = symbolSfx;
        }

        public string TotalAsString
        {
            get
            {
                // A zero total weight shows "-" instead of dividing by zero. Otherwise the average
                // is passed as text to the price formatter together with the kept suffix.
                return _size == 0 ? "-" : CALRIRIX.Business.TradeBook.DataModel.Utils.FormatPrice(_symbolSfx, (_weightedPrices / _size).ToString());
            }
        }

        public override SummaryBase Combine(SummaryBase other)
        {
            return Combine((PriceSummary)other);
        }

        public PriceSummary Combine(PriceSummary other)
        {
            // Sides of weight zero are dropped rather than summed, so Empty never replaces the
            // suffix of a real order. When both sides are real, the left suffix is kept.
            if (other._size == 0)
                return this;
            if (_size == 0)
                return other;
            return new PriceSummary(_weightedPrices + other._weightedPrices, _size + other._size, _symbolSfx);
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
