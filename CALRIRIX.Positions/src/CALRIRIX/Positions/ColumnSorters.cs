using System;
using System.Collections;

using CALRIRIX.GeneralFunctionLibrary;

namespace CALRIRIX.Positions
{
	/// <summary>
	/// Sorts on String objects that are actually datetimes.
	/// </summary>
	public sealed class TextDateComparer : IComparer
	{
		#region Methods
		/// <summary>
		/// Nulls sort first. Values are parsed with the current culture. If only x does not parse,
		/// the result is -1. If only y fails, it is 1. If neither parses, they are equal.
		/// </summary>
		public int Compare(object x, object y)
		{
            if (x == null && y == null) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

			DateTime dtX, dtY;

            if (DateTime.TryParse(x.ToString(), out dtX))
            {
                if (DateTime.TryParse(y.ToString(), out dtY))
                {
                    return dtX.CompareTo(dtY);
                }
                return 1;
            }

		    return DateTime.TryParse(y.ToString(), out dtY) ? -1 : 0;
        }
        #endregion
	}

	/// <summary>
	/// Summary description for Numeric Comparison.
	/// </summary>
	public sealed class TextNumberComparer : IComparer
	{
		#region Methods
		public int Compare(object x, object y)
		{
			// Nulls sort before any number.
			if (x == null && y == null) return 0;
			if (x == null) return -1;
			if (y == null) return 1;

			decimal nX = GetDecimalValue(x.ToString());
			decimal nY = GetDecimalValue(y.ToString());

			return nX.CompareTo(nY);
		}
		/// <summary>
		/// Only the text before the first backslash is parsed, so "12\5" compares as 12.
		/// </summary>
		private decimal GetDecimalValue(string value)
		{
			decimal decValue;
			int index = value.IndexOf('\\');
			// does not contain a '\' so can't be a price
			if (index == -1) CommonUtils.TryParseDecimal(value, out decValue);
			else
			{
				string[] values = value.Split('\\');
				CommonUtils.TryParseDecimal(values[0], out decValue);
			}
			return decValue;
		}
		
		#endregion Methods
	}

	/// <summary>
	/// Summary description for TickDeltaComparer.
	/// </summary>
    public sealed class TickDeltaComparer : IComparer
    {
        #region Methods

        /// <summary>
        /// Compares two tick delta values.
        /// </summary>
        /// <param name="x">Object representing the tick delta value in string format. </param>
        /// <param name="y">Object representing the tick delta value in string format. </param>
        /// <returns>
        /// A value indicating a less than, equal to or greater than relationship 
        /// between the two objects.
        /// </returns>
        public int Compare(object x, object y)
        {
            if (x == null && y == null) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            double nX = GetDoubleValue(x.ToString());
            double nY = GetDoubleValue(y.ToString());

            return nX.CompareTo(nY);
        }

        /// <summary>
        /// Converts a tick delta string value to a number, mapping the special
        /// values "-" and "T" to fixed numbers.
        /// </summary>
        /// <param name="value">Tick delta value in string format.</param>
        /// <returns>
        /// Double representing the given <paramref name="value"/>. "-" is returned
        /// as Double.MaxValue and "T" as 0.
        /// </returns>
        private double GetDoubleValue(string value)
        {
            // "-" sorts above every number and "T" sorts as zero. Percent signs are removed, so
            // "1.5%" compares as 1.5.
            if (value == "-")
            {
                return Double.MaxValue;
            }
            if (value == "T")
            {
                return 0;
            }
            value = value.Replace("%", string.Empty);
            double dblValue;
            CommonUtils.TryParseDouble(value, out dblValue);

            return dblValue; 
        }
        #endregion
    }
}
