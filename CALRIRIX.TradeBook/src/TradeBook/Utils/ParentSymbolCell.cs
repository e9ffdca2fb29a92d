/*
 * Grid cell model that builds on ParentSymbolCellStub, turns off floating, and hands the grid a
 * ParentSymbolCellRenderer for drawing.
 */
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using System.Windows.Forms;
using CALRIRIX.CommonControls;

namespace CALRIRIX.TradeBook.Utils
{
	public class ParentSymbolCell : ParentSymbolCellStub
	{
        /// <summary>
        /// Deserialization constructor; all stored state is restored by the base class.
        /// </summary>
        protected ParentSymbolCell(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
			
		}

        public ParentSymbolCell(GridModel grid) : base(grid)
        {
            this.AllowFloating = false;
        }

		public override GridCellRendererBase CreateRenderer(GridControlBase control)
		{
            // Each call returns a new renderer tied to the given control and to this model.
            return new ParentSymbolCellRenderer(control,this);
		}
	}
}
