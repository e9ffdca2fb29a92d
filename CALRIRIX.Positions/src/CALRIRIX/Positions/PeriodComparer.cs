/*
 * Sorts period strings by the date they parse to, trying "ddMMMyy" then "MMMyy" with the current
 * culture. Nulls and non-strings sort first, and strings that don't parse sort before ones that
 * do.
 */
using System;
using System.Collections;
using System.Globalization;

namespace CALRIRIX.Positions
{
	/// <summary>
	/// Summary description for PeriodComparer.
	/// </summary>
	public sealed class PeriodComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			string s1 = x as string;
			string s2 = y as string;
			if (s1 == null && s2 == null) return 0;
			if (s1 == null) return -1;
			if (s2 == null) return 1;

			string[] formats = { "ddMMMyy", "MMMyy"};
			
			DateTime dt1, dt2;
			bool success1 = DateTime.TryParseExact(s1, formats, null, DateTimeStyles.None, out dt1);
			bool success2 = DateTime.TryParseExact(s2, formats, null, DateTimeStyles.None, out dt2);

			// return result if both strings could be parsed
			if (success1 && success2)
			{
				return dt1.CompareTo(dt2);
			}

			// When only one side parses, that side sorts after the other.
			if (success1) return 1;
			if (success2) return -1;

			// When neither side parses, the strings are compared as text using the current
			// culture.
			return s1.CompareTo(s2);
		}
	}
}
