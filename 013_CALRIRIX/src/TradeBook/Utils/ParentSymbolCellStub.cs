using System.Runtime.Serialization;
using Syncfusion.Windows.Forms.Grid;

namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// Base of the symbol cell that carries the add-wave icon: a static (text) cell.
    /// </summary>
    public class ParentSymbolCellStub : GridStaticCellModel
    {
        protected ParentSymbolCellStub(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ParentSymbolCellStub(GridModel grid) : base(grid)
        {
        }
    }
}
