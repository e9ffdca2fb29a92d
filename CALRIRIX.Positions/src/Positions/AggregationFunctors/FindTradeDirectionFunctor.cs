/*
 * Finds the common buy/sell direction of a group's position rows, taking BS from the first row and
 * switching to "Both" once a row differs.
 */
using CALRIRIX.Positions;
using Syncfusion.Grouping;

namespace Positions.AggregationFunctors
{
    /// <summary>
    /// Aggregation function for trade direction.
    /// </summary>
    internal class FindTradeDirectionFunctor : IAggregationFunctor
    {
        protected string _direction = null;
        /// <summary>
        /// Performes the operation.
        /// </summary>
        /// <param name="record">Current Record</param>
        public bool Operate(Record record)
        {
            PositionRowObject row = ((Element)record).GetData() as PositionRowObject;
            if (row != null)
            {
                // A null or empty direction is replaced by the next row's BS, so empty values
                // never count as a mismatch.
                if (string.IsNullOrEmpty(_direction))
                {
                    _direction = row.BS;
                }
                else if (_direction.CompareTo(row.BS) != 0)
                {
                    // For example, rows with B, B and S give "Both" at the third row, which then
                    // returns true.
                    _direction = "Both";
                    return true;
                }
            }

            return false;
        }

        public void Reset()
        {
            _direction = null;
        }

        public string Direction
        {
            get { return _direction; }
        }
    }
}
