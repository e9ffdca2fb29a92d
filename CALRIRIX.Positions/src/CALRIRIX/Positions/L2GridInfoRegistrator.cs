/*
 * Registers the "L2GridView" view type, so a grid creates L2GridView instances paired with
 * L2GridViewInfo for layout calculation.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace CALRIRIX.Positions
{
    public class L2GridInfoRegistrator : GridInfoRegistrator
    {
        public override BaseView CreateView(GridControl grid)
        {
            return new L2GridView(grid);
        }

        public override BaseViewInfo CreateViewInfo(BaseView view)
        {
            // The cast assumes the view was produced by CreateView above.
            return new L2GridViewInfo((L2GridView)view);
        }

        public override string ViewName => "L2GridView";
    }
}
