using System.Data;
using Syncfusion.Grouping;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.TradeBook.Utils
{
    public static class TradeBookUtils
    {
        /// <summary>
        /// FX order sizes are held in millions; the notional form multiplies them out.
        /// </summary>
        private const decimal FX_NOTIONAL_MULTIPLIER = 1000000m;

        public static string FormatFX(decimal size, bool multiply)
        {
            return CALRIRIX.Business.TradeBook.DataModel.Utils.SizeToString(multiply ? size * FX_NOTIONAL_MULTIPLIER : size);
        }

        /// <summary>
        /// The trade row behind a record, or null for any other record.
        /// </summary>
        public static TradeBookDataSet.TradesRow GetTrade(Record record)
        {
            DataRowView rowView = record == null ? null : record.GetData() as DataRowView;
            return rowView == null ? null : rowView.Row as TradeBookDataSet.TradesRow;
        }

        public static BaseOrder GetModelOrder(TradeBookDataSet.OrdersRow row)
        {
            return row == null ? null : row.Order;
        }
    }
}
