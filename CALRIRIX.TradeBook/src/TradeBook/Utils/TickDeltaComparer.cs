/*
 * Orders text values numerically as doubles after removing percent signs; null sorts first, and
 * two nulls compare equal.
 */
using System;
using System.Collections;
using CALRIRIX.GeneralFunctionLibrary;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class TickDeltaComparer : IComparer
    {
        public int Compare(Object x, Object y)
        {
            if (x == null && y == null) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            var d1 = GetDoubleValue(x.ToString());
            var d2 = GetDoubleValue(y.ToString());

            return d1.CompareTo(d2);
        }

        private double GetDoubleValue(string value)
        {
            // "-" maps to double.MaxValue so it sorts after ordinary numbers in ascending order,
            // and "T" sorts as zero; "2.5%" becomes 2.5.
            if (value == "-")
                return double.MaxValue;
            if (value == "T")
                return 0;
            value = value.Replace("%", string.Empty);
            double result;
            CommonUtils.TryParseDouble(value, out result);
            return result;
        }
    }
}
