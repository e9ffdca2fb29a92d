/*
 * Orders values numerically by parsing their text as decimals; null sorts before any value, and
 * two nulls compare equal.
 */
using System;
using System.Collections;
using CALRIRIX.GeneralFunctionLibrary;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class TextNumberComparer : IComparer
    {
        public int Compare(Object x, Object y)
        {
            if (x == null && y == null) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            var d1 = GetDecimalValue(x.ToString());
            var d2 = GetDecimalValue(y.ToString());

            return d1.CompareTo(d2);
        }

        private decimal GetDecimalValue(string value)
        {
            decimal result;
            // Only the text before the first backslash is parsed, so "12.5\3" compares as 12.5.
            var pos = value.IndexOf('\\');
            if (pos == -1)
                CommonUtils.TryParseDecimal(value, out result);
            else
            {
                var str = value.Split('\\');
                CommonUtils.TryParseDecimal(str[0], out result);
            }
            return result;
        }
    }
}
