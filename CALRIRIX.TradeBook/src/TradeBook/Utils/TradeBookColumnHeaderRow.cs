/*
 * Column header row with an optional fixed height. A RowHeight of -1 means unset, so
 * GetYAmountCount falls back to the base row's height; any other value is reported directly as the
 * row's vertical extent.
 */
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class TradeBookColumnHeaderRow : GridColumnHeaderRow, IGridRowHeight
    {
        private int rowHeight = -1;

        public TradeBookColumnHeaderRow(ColumnHeaderSection parent)
            : base(parent)
        {
        }

        public bool SupportsRowHeight()
        {
            return true;
        }

        public int RowHeight
        {
            get { return rowHeight; }
            set
            {
                if (rowHeight != value)
                {
                    rowHeight = value;
                    // Counters are invalidated upward so enclosing elements recompute their cached
                    // heights; assigning the same value skips this.
                    this.InvalidateCounterBottomUp();
                }
            }
        }

        public bool HasRowHeight
        { get { return rowHeight != -1; } }

        public override double GetYAmountCount()
        {
            return rowHeight != -1 ? rowHeight : base.GetYAmountCount();
        }
    }
}
