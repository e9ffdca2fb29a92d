/*
 * Sums the deposit of the position rows in a grid group, in both the row currency and the base
 * currency, while tracking whether the total can be shown. Operate is called once per record and
 * reads the record's data as a PositionRowObject. Reset clears every field and should be called
 * before a new group is aggregated. A margined row or a row without a price zeroes both totals and
 * marks them invalid. Priced rows add to the running sums.
 */
using CALRIRIX.Positions;
using Syncfusion.Grouping;

namespace Positions.AggregationFunctors
{
    /// <summary>
    /// Aggregation function for deposit.
    /// </summary>
    internal class DepositAggregationFunctor : IAggregationFunctor
    {
        private decimal _deposit;
        private decimal _baseCurrencyDeposit;
        private bool _isValid;
        private bool _isMargined;
        /// <summary>
        /// Holds the data of the first record seen since Reset.
        /// </summary>
        private PositionRowObject _firstRow;

        public decimal Deposit
        {
            get { return _deposit; }
            set { _deposit = value; }
        }
        public decimal BaseCurrencyDeposit
        {
            get { return _baseCurrencyDeposit; }
            set { _baseCurrencyDeposit = value; }
        }
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }
        public bool IsMargined
        {
            get { return _isMargined; }
            set { _isMargined = value; }
        }
        public PositionRowObject FirstRow
        {
            get { return _firstRow; }
            set { _firstRow = value; }
        }

        #region IAggregationFunctor Members

        public bool Operate(Record record)
        {
            // Records whose data is not a PositionRowObject give null here and are otherwise
            // ignored.
            PositionRowObject row = ((Element)record).GetData() as PositionRowObject;
            // If the first record has no PositionRowObject, _firstRow stays null, so the next
            // record is tried again.
            if (_firstRow == null)
                _firstRow = row;

            if (row != null)
            {
                // A margined row ends the aggregation: IsMargined is set, the totals are cleared
                // to zero and the method returns true.
                if (row.IsMargined)
                    {
                        this.IsMargined = true;
                        this.IsValid = false;
                        this.Deposit = 0.00m;
                        this.BaseCurrencyDeposit = 0.00m;
                        return true;
                    }
                else
                {
                    // A row whose deposit magnitude equals the NoPrice marker clears the totals
                    // and marks them invalid without setting IsMargined, then returns true.
                    if (System.Math.Abs(row.Deposit) == PositionRowObject.NoPrice)
                    {
                        this.IsMargined = false;
                        this.IsValid = false;
                        this.Deposit = 0.00m;
                        this.BaseCurrencyDeposit = 0.00m;
                        return true;
                    }
                    else
                    {
                        this.IsMargined = false;
                        this.IsValid = true;
                        // For example, priced rows with deposits 100 and 250 leave Deposit at 350,
                        // and the base-currency sum grows in the same way.
                        this.Deposit += row.Deposit;
                        this.BaseCurrencyDeposit += row.BaseCurrencyDeposit;
                        return false;
                    }
                }
            }

            return false;
        }

        public  void Reset()
        {
            this.IsMargined = false;
            this.IsValid = false;
            this.Deposit = 0.00m;
            this.BaseCurrencyDeposit = 0.00m;
            this.FirstRow = null;
        }

        #endregion
    }
}
