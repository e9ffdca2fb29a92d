/*
 * Sums the Size of a group's position rows and keeps the instrument of the last row read. Operate
 * always returns false, and Reset sets the volume to zero and the instrument to null.
 */
using CALRIRIX.Business;
using CALRIRIX.Positions;
using Syncfusion.Grouping;

namespace Positions.AggregationFunctors
{
    /// <summary>
    /// Aggregation function for volume.
    /// </summary>
    public class VolumeAggregationFunctor : IAggregationFunctor
    {
        protected decimal _volume = 0.00m;
        protected InstrumentDefinition _instrument = null;

        #region IAggregationFunctor Members

        public bool Operate(Record record)
        {
            PositionRowObject row = ((Element)record).GetData() as PositionRowObject;
            if (row != null)
            {
                _volume += row.Size;
                // Each row overwrites the instrument, so the last PositionRowObject read decides
                // the value, even when rows differ.
                _instrument = row.Instrument;
            }
            return false;
        }
        public void Reset()
        {
            _volume = 0.00m;
            _instrument = null;
        }

        #endregion

        public decimal Volume
        {
            get { return _volume; }
        }
        public InstrumentDefinition Instrument
        {
            get { return _instrument; }
        }
    }
}
