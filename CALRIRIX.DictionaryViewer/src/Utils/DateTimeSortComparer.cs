/*
 * Orders two values as calendar dates written in the "dd-MMM-yyyy" pattern, for any caller that
 * sorts through the non-generic IComparer. Blank values are kept together at one end: last in
 * ascending order, first in descending order.
 */
using CALRIRIX.DictionaryViewer;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

namespace CALRIRIX.DictionaryViewer.Utils
{
    public class DateTimeSortComparer : IComparer
    {
        /// <summary>
        /// Picks which of the two branches in Compare runs, and is fixed by the constructor.
        /// </summary>
        private bool isAscending = true;
        public DateTimeSortComparer(bool isAscendingSortDirection)
        {
            isAscending = isAscendingSortDirection;
        }

        public int Compare(object x, object y)
        {
            if (this.isAscending)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (string.IsNullOrEmpty(Convert.ToString(x)) && string.IsNullOrEmpty(Convert.ToString(y)))
                {
                    return 0;
                }
                else if (string.IsNullOrEmpty(Convert.ToString(x)))
                {
                    // A blank x sorts after any dated y, so blanks sink to the bottom of an
                    // ascending list.
                    return 1;
                }
                else if (string.IsNullOrEmpty(Convert.ToString(y)))
                {
                    return -1;
                }
                else
                {
                    // ParseExact with the invariant culture accepts only forms like two-digit day,
                    // English month abbreviation and four-digit year; any other non-blank text
                    // throws FormatException.
                    DateTime dt1 = System.DateTime.ParseExact(x.ToString(), "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    DateTime dt2 = System.DateTime.ParseExact(y.ToString(), "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    return DateTime.Compare(dt1, dt2);
                }
                
            }
            else
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (string.IsNullOrEmpty(Convert.ToString(x)) && string.IsNullOrEmpty(Convert.ToString(y)))
                {
                    return 0;
                }
                else if (string.IsNullOrEmpty(Convert.ToString(x)))
                {
                    // Blank values are placed first when descending.
                    return -1;
                }
                else if (string.IsNullOrEmpty(Convert.ToString(y)))
                {
                    return 1;
                }
                else
                {
                    DateTime dt1 = System.DateTime.ParseExact(x.ToString(), "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    DateTime dt2 = System.DateTime.ParseExact(y.ToString(), "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    // Passing the dates in reverse order flips the sign, so later dates come
                    // first.
                    return DateTime.Compare(dt2, dt1);
                }
                
            }
        }
    }
}
