/*
 * Subclasses Syncfusion's GridRecord, passing the parent table to the base constructor unchanged
 * and adding no behaviour.
 */
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;

namespace CALRIRIX.Positions.Utils
{
    public class PositionsRecord
       :GridRecord
    {
        public PositionsRecord(Table parentTable)
            :base(parentTable) 
        { }
    }
}
