/*
 * Parses futures symbols of exactly four parts separated by '_' or '/', returning either the
 * middle two parts rejoined or the last part; a null or empty symbol, or any other part count,
 * throws ArgumentException.
 */
using System;
using System.Linq;

namespace CALRIRIX.Futures.Business
{
    public class FuturesHelper
    {
        private static readonly char[] SEPARATORS = { '_', '/' };

        public static string GetSymbol(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                throw new ArgumentException("'symbol' cannot be null or empty.", nameof(symbol));
            }

            var result = string.Empty;

            var parts = SplitSymbol(symbol);

            var separators = SEPARATORS.Where(s => symbol.Contains(s)).ToList();

            // A symbol using both separators is rejected, so Single below gets the one separator
            // it uses; a four-part split guarantees at least one is present. For "A_B_C_D" the
            // result is "B_C".
            if (separators.Count() > 1)
            {
                throw new ArgumentException("'symbol' invalid separator value", nameof(symbol));
            }

            if (parts.Count() == 4)
            {
                result = string.Format("{0}{1}{2}", parts[1], separators.Single(), parts[2]);
            }

            return result;
        }

        public static string GetExpiry(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                throw new ArgumentException("'symbol' cannot be null or empty.", nameof(symbol));
            }

            var parts = SplitSymbol(symbol);

            // For "A/B/C/D" this returns "D".
            return parts[3] ?? "";
        }

        private static string[] SplitSymbol(string symbol)
        {
            var parts = symbol.Split(SEPARATORS);

            if (parts.Count() != 4)
            {
                throw new ArgumentException("Invalid symbol " + symbol);
            }

            return parts;
        }
       
    }
}
