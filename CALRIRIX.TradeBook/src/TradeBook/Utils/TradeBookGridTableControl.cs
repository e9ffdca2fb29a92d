/*
 * Table control that always reports one frozen row, ignoring whatever the base implementation
 * would return.
 */
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class TradeBookGridTableControl : GridTableControl
    {
        public TradeBookGridTableControl(GridModel model)
            : base(model)
        {
        }

        public override int InternalGetFrozenRows()
        {
            return 1;
        }
    }
}
