/*
 * Spreads version of the OTC grid that loads its own default instruments and hides the instrument
 * type column.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Instruments;

namespace CALRIRIX.DictionaryViewer.Grids.DevExpGrids
{
    public class SpreadsDEGrid : OTCDEGrid
    {
        public SpreadsDEGrid(Control parentCtrl) : base(parentCtrl)
        {
            // Takes effect because _defaultInstruments is read only when LoadDefaultInstruments
            // runs.
            _defaultInstruments = new[] { "CS.D.EURUSD.TODAY.IP", "CS.D.GBPUSD.TODAY.IP", "IX.D.DAX.DAILY.IP", 
                "IX.D.DOW.DAILY.IP", "IX.D.FTSE.DAILY.IP", "PB.D.FTUPDN.TEST.IP"};
        }

        protected override void InitializeGrid()
        {
            base.InitializeGrid();
            // Runs after OTCDEGrid's layout, so it hides the column that layout had placed and
            // captioned.
            MakeColumnsInvisible(new List<string> { "InstrumentType" });
        }
    }
}
