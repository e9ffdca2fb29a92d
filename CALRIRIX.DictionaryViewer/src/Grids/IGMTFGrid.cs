/*
 * Reuses the equities grid's columns, binding and row handling unchanged, widens the control to
 * 900 and returns the same DisplayDepth of -1.
 */
using System.Windows.Forms;
using CALRIRIX.Business.Dictionary;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Instruments;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.DictionaryViewer.Grids
{
    public class IGMTFGrid : EquitiesGrid
    {
        public override int DisplayDepth
        {
            get { return -1; }
        }

        public IGMTFGrid(Control parentCtrl)
            : base(parentCtrl)
        {
            Width = 900;
        }
    }
}
