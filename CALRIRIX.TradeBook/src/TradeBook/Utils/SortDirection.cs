using System.Data.SqlTypes;
using System.Windows.Forms;

using CALRIRIX.Business.TradeBook;
using CALRIRIX.TradeBook.Controls.Filters;
using CALRIRIX.CommonControls;

namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// Provides values that indicates the ordering direction; ascending (0) or descending (1).
    /// </summary>
    public enum SortDirection
    {
        /// <summary>
        /// Indicates ascending ordering.
        /// </summary>
        Acending = 0,

        /// <summary>
        /// Indicates descending ordering.
        /// </summary>
        Descending = 1
    }
}
