/*
 * Totals profit and loss over a group's open position rows, in both order currency and base
 * currency. Rows can be limited to a set of accounts through VisAccounts. The first row counted
 * supplies the reference base and order currency names. CurrenciesDiffer or OrderCurrenciesDiffer
 * is set when a later row's display name differs from that reference. Reset clears the totals, the
 * first row and both flags.
 */
using System.Collections.Generic;
using CALRIRIX.Positions;
using Syncfusion.Grouping;

namespace Positions.AggregationFunctors
{
    /// <summary>
    /// Aggregation function for PL.
    /// </summary>
    public class ProfitLossAggregationFunctor : IAggregationFunctor
    {
        protected decimal _pl = 0.00m;
        protected decimal _basepl = 0.00m;
        protected OpenPositionRowObject _firstRow = null;
        private string _baseCurrencyName = string.Empty;
        private bool _currenciesDiffer = false;
        private string _orderCurrencyName = string.Empty;
        private bool _orderCurrenciesDiffer = false;
        /// <summary>
        /// Account filter: null counts every row.
        /// </summary>
        List<string> _visAccount = null;

        public decimal ProfitLoss
        {
            get { return _pl; }
        }
        public decimal BaseCurrencyProfitLoss
        {
            get { return _basepl; }
        }
        public OpenPositionRowObject FirstRow
        {
            get { return _firstRow; }
        }
        public bool CurrenciesDiffer
        {
            get { return _currenciesDiffer; }
        }
        public bool OrderCurrenciesDiffer
        {
            get { return _orderCurrenciesDiffer; }
        }
        #region IAggregationFunctor Members

        public bool Operate(Record record)
        {
            OpenPositionRowObject row = ((Element)record).GetData() as OpenPositionRowObject;
            if (row != null)
            {
                if (_visAccount != null)
                {
                    // BinarySearch only gives correct results when the list is sorted, so
                    // VisAccounts must be assigned in sorted order.
                    if (_visAccount.BinarySearch(row.Account) < 0)
                    {
                        return false;
                    }
                }
                // Reset sets _firstRow to null, so after a Reset the currency names are reassigned
                // from the next row that is counted.
                if (_firstRow == null)
                {
                    _firstRow = row;
                    _baseCurrencyName = row.BaseCurrency.DisplayName;
                    _orderCurrencyName = row.OrderCurrency.DisplayName;
                }
                if (_baseCurrencyName != row.BaseCurrency.DisplayName)
                {
                    _currenciesDiffer = true;
                }
                if (_orderCurrencyName != row.OrderCurrency.DisplayName)
                {
                    _orderCurrenciesDiffer = true;
                }
                // Each total skips its own NoPrice value on its own, so a row can add to one sum
                // and not the other. For example, profit or loss values of 10, -4 and NoPrice give
                // a total of 6.
                if (System.Math.Abs(row.ProfitLoss) != PositionRowObject.NoPrice)
                    _pl += row.ProfitLoss;

                if (System.Math.Abs(row.BaseCurrencyProfitLoss) != PositionRowObject.NoPrice)
                    _basepl += row.BaseCurrencyProfitLoss;
            }
            // Always returns false, including for rows that are filtered out.
            return false;
        }

        public void Reset()
        {
            _pl = 0.00m;
            _basepl = 0.00m;
            _firstRow = null;
            _currenciesDiffer = false;
            _orderCurrenciesDiffer = false;
        }

        #endregion

        public List<string> VisAccounts
        {
            get { return _visAccount; }
            set { _visAccount = value; }
        }
    }
}
