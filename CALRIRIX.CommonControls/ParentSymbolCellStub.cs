using System.Runtime.Serialization;
using Syncfusion.Windows.Forms.Grid;

namespace CALRIRIX.CommonControls
{
  /// <summary>The static cell model that a parent order's symbol cell builds on.</summary>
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
