/*
 * Supplies a summary that carries nothing. Every record maps to the one shared Empty instance,
 * Combine keeps the current instance, and both Value and ToString yield an empty string, so a
 * summary column using it shows blank cells.
 */
using Syncfusion.Collections.BinaryTree;
using Syncfusion.Grouping;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class EmptySummary : SummaryBase
    {
        public static readonly EmptySummary Empty = new EmptySummary();

        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            return Empty;
        }

        public string Value
        {
            get { return string.Empty; }
        }

        public override SummaryBase Combine(SummaryBase other)
        {
            return Combine((EmptySummary)other);
        }

        public EmptySummary Combine(EmptySummary other)
        {
            return this;
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
