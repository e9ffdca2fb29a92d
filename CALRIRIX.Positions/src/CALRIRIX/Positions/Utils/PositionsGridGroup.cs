/*
 * Subclasses Syncfusion's GridGroup, passing the parent section to the base constructor unchanged
 * and adding no behaviour.
 */
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;


namespace CALRIRIX.Positions.Utils
{
    public class PositionsGridGroup
        :GridGroup
    {
        public PositionsGridGroup(Section parent)
            : base(parent)
        { }
    }
}
