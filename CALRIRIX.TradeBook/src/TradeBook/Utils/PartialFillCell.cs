using Syncfusion.Windows.Forms.Grid;

namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// Status cell of a partly filled order: a bar over the filled share under the status text.
    /// </summary>
    public class PartialFillCell : GridStaticCellModel
    {
        public PartialFillCell(GridModel grid, TradeBookTheme theme) : base(grid)
        {
            Theme = theme;
            this.AllowFloating = false;
        }

        internal TradeBookTheme Theme { get; private set; }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new PartialFillCellRenderer(control, this);
        }
    }
}
