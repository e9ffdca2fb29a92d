using Syncfusion.Collections.BinaryTree;
using Syncfusion.Grouping;

namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// Average price of a group's fills: each order's average price weighted by its filled size.
    /// </summary>
    public static class AveragePriceSummary
    {
        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            return PriceSummary.Create(sd, record, order => order.SizeFilled);
        }
    }
}
