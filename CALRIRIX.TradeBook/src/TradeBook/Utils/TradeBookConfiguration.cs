using System;
using System.ComponentModel;
using CALRIRIX.Business.TradeBook;

namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// The saved state of one trade book view (one tab).
    /// </summary>
    [Serializable]
    public sealed class TradeBookConfiguration
    {
        public string Name { get; set; }
        public GridFilterConfiguration[] Filters { get; set; }
        /// <summary>Visible columns in display order, with their widths.</summary>
        public ColumnConfiguration[] WorkingColumns { get; set; }
        public ColumnConfiguration[] HistoryColumns { get; set; }
        public SortedColumnConfiguration[] WorkingSortedColumns { get; set; }
        public SortedColumnConfiguration[] HistorySortedColumns { get; set; }
        public bool WorkingSummaryView { get; set; }
        public bool HistorySummaryView { get; set; }
        public int SplitterDistance { get; set; }
        public float FontSize { get; set; }
    }

    [Serializable]
    public sealed class ColumnConfiguration
    {
        public string Name { get; set; }
        public int Width { get; set; }
    }

    [Serializable]
    public sealed class SortedColumnConfiguration
    {
        public string Name { get; set; }
        public ListSortDirection Direction { get; set; }
    }

    /// <summary>
    /// One column filter: the FilterName as text, how its values combine and the values.
    /// </summary>
    [Serializable]
    public sealed class GridFilterConfiguration
    {
        public string Name { get; set; }
        public SelectionType SelectionType { get; set; }
        public FilterListItemConfiguration[] ListItems { get; set; }
    }

    [Serializable]
    public sealed class FilterListItemConfiguration
    {
        public string Value { get; set; }
    }
}
