/*
 * Grid record that adds only the blinking marker, so the engine can register single records as
 * blinking.
 */
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class TradeBookRecord : GridRecord, IBlinkingTradeBookElement
    {
        public TradeBookRecord(Table parentTable)
            : base(parentTable)
        {
        }
    }
}
