/*
 * Group summary for the grouping grid that keeps one text value per group. Each record gives its
 * column value as text, and a record with no value gives the shared Empty. Combine keeps the left
 * side unless its text is empty, so a group ends up with the first non-empty value in combine
 * order. The text is read through FirstItem, because ToString yields nothing.
 */
using System;
using Syncfusion.Collections.BinaryTree;
using Syncfusion.Grouping;

namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// Shows the first non-empty value of a group, e.g. the symbol of a symbol group.
    /// </summary>
    public sealed class FirstItemSummary : SummaryBase
    {
        private readonly string _firstItem;

        public static readonly FirstItemSummary Empty = new FirstItemSummary(string.Empty);

        public static ITreeTableSummary CreateSummaryMethod(SummaryDescriptor sd, Record record)
        {
            var value = sd.GetValue(record);
            if (value == null || value is DBNull)
                return Empty;
            return new FirstItemSummary(value.ToString());
        }

        public FirstItemSummary(string firstItem)
        {
            _firstItem = firstItem;
        }

        public string FirstItem
        {
            get { return _firstItem; }
        }

        public override SummaryBase Combine(SummaryBase other)
        {
            return Combine((FirstItemSummary)other);
        }

        public FirstItemSummary Combine(FirstItemSummary other)
        {
            return _firstItem.Length == 0 ? other : this;
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
