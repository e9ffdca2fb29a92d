using System;
using System.Drawing;
using Syncfusion.Windows.Forms.Grid;

namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// Fills the left part of the cell in the fill colour, as wide as the filled share of the
    /// order (filled / total), then draws the cell text over it.
    /// </summary>
    public sealed class PartialFillCellRenderer : GridStaticCellRenderer
    {
        private readonly TradeBookTheme _theme;

        public PartialFillCellRenderer(GridControlBase grid, PartialFillCell cellModel)
            : base(grid, cellModel)
        {
            _theme = cellModel.Theme;
        }

        protected override void OnDraw(Graphics graphics, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            var descriptor = style.Tag as TradeBookPartialFillOrderStatusDescriptor;
            if (descriptor != null && descriptor.Order.SizeTotal > 0)
            {
                decimal filled = Math.Min(descriptor.Order.SizeFilled, descriptor.Order.SizeTotal);
                int width = (int)(clientRectangle.Width * filled / descriptor.Order.SizeTotal);
                using (var brush = new SolidBrush(descriptor.IsParkedParent ? _theme.STATUS_COLOR_FILL_PARKED_PARENT : _theme.STATUS_COLOR_FILL))
                    graphics.FillRectangle(brush, clientRectangle.X, clientRectangle.Y, width, clientRectangle.Height);
            }
            base.OnDraw(graphics, clientRectangle, rowIndex, colIndex, style);
        }
    }
}
