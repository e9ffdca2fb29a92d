/*
 * Carries a profit or loss amount, the currency it is stated in and a flag saying whether it is
 * valid to event handlers; the constructor sets all three and they are read-only afterwards.
 */
using System;
using CALRIRIX.Business;

namespace Positions.Adapters
{
    public class ProfitCalculationEventArgs : EventArgs
    { 
        private decimal _profitLoss;
        private bool _valid;
        private Currency _currency;
        public decimal ProfitLoss
        {
            get { return _profitLoss; }
        }
        public bool Valid
        {
            get { return _valid; }
        }
        public Currency Currency
        {
            get { return _currency; }
        }

        public ProfitCalculationEventArgs(decimal pL, bool valid, Currency currency)
        {
            _profitLoss = pL;
            _valid = valid;
            _currency = currency;
        }
    }
}
