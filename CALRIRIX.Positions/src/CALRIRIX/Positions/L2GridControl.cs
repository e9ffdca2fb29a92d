/*
 * Grid control whose default view is an L2GridView: it registers L2GridInfoRegistrator among its
 * available views and creates its default view by that registrator's name.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;

namespace CALRIRIX.Positions
{
    public class L2GridControl : GridControl
    {
        public L2GridControl()
        {

        }

        protected override BaseView CreateDefaultView()
        {
            return CreateView(new L2GridInfoRegistrator().ViewName);
        }

        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            base.RegisterAvailableViewsCore(collection);
            collection.Add(new L2GridInfoRegistrator());
        }
    }
}
