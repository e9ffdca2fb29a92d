using System;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.FenmeVan
{
    public class EquityHelpers
    {
        public static double mo_Bid = 999999;
        public static double mo_Ask = 0;

        /// <summary>
        /// A zero price is treated as a market order. Buy compares ascending with zero staying 0.
        /// Sell compares descending with zero mapped to mo_Bid. Either way a zero price gets a
        /// negative result. For example, Sell(0, 10) becomes 10.CompareTo(999999), which gives -1.
        /// </summary>
        public static int PriceCompare(double thisprice, double otherprice, Direction Side)
        {
            int returnValue = 0;

            if (Side == Direction.Buy)
            {
                // if 'otherprice' is disabled, enforce MO rules on this price
                if (otherprice == 0)
                    otherprice = mo_Ask;

                // if 'thisprice' is disabled, enforce MO rules
                if (thisprice == 0)
                    thisprice = mo_Ask;

                returnValue = thisprice.CompareTo(otherprice);
            }
            else
            {
                // if 'otherprice' is disabled, enforce MO rules on this price
                if (otherprice == 0)
                    otherprice = mo_Bid;

                // if 'thisprice' is disabled, enforce MO rules
                if (thisprice == 0)
                    thisprice = mo_Bid;

                // The operands are reversed, so sell prices order from highest to lowest.
                returnValue = otherprice.CompareTo(thisprice);
            }

            return returnValue;
        }

    }
}
