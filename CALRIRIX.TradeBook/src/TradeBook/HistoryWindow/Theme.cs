/*
 * A fixed palette for the trade book history grid. It covers rows, headers, selection, trade
 * direction, the group drop area and the status bar, plus highlight colors for order types and
 * order statuses. Each property builds its Color on every read and keeps no state. The
 * three-argument FromArgb calls give alpha 255, so those colors are fully opaque.
 */
using System.Drawing;

namespace CALRIRIX.TradeBook.HistoryWindow
{
    internal static class Theme
    {
        #region Brushes
        ////////////////////////////////////////////////////////////////////////////

        public static Color RowText { get { return Color.White; } }
        /// <summary>
        /// Alternating rows differ only in background, since the text stays white in both.
        /// </summary>
        public static Color RowTextAlternating { get { return Color.White; } }

        public static Color RowBack { get { return Color.Black; } }
        /// <summary>
        /// Rows alternate between black RowBack and this dark grey.
        /// </summary>
        public static Color RowBackAlternating { get { return Color.FromArgb( 47, 47, 53 ); } }

        ///////////////////////////////////////////////////////////////////////////

        public static Color HeaderBack { get { return Color.Black; } }
        /// <summary>
        /// Header text shows three states: not filterable in darker blue, filterable in lighter
        /// blue, and an active filter in white.
        /// </summary>
        public static Color HeaderTextNonFilterable { get { return Color.FromArgb( 31, 100, 228 ); } }
        public static Color HeaderTextFilterable { get { return Color.FromArgb( 55, 161, 255 ); } }
        public static Color HeaderTextFiltered { get { return Color.White; } }

        ///////////////////////////////////////////////////////////////////////////

        public static Color SelectionBack { get { return Color.Transparent; } }
        public static Color SelectionFront { get { return Color.FromArgb( 253, 201, 45 ); } }

        ///////////////////////////////////////////////////////////////////////////

        public static Color Buy { get { return Color.FromArgb( 41, 129, 206 ); } }
        /// <summary>
        /// Buy, Sell and Zero each have a distinct hue, while DirectionText is plain white.
        /// </summary>
        public static Color Sell { get { return Color.FromArgb( 251, 85, 86 ); } }
        public static Color Zero { get { return Color.FromArgb( 99, 231, 99 ); } }
        public static Color DirectionText { get { return Color.White; } }

        ///////////////////////////////////////////////////////////////////////////

        public static Color GroupDropBack { get { return Color.Black; } }
        /// <summary>
        /// The same light blue as HeaderTextFilterable.
        /// </summary>
        public static Color GroupDropText { get { return Color.FromArgb( 55, 161, 255 ); } }

        ///////////////////////////////////////////////////////////////////////////

        public static Color StatusBack { get { return Color.Black; } }
        public static Color StatusText { get { return Color.White; } }
        /// <summary>
        /// Black text, in contrast to the white StatusText on the same black StatusBack.
        /// </summary>
        public static Color StatusSolidText { get { return Color.Black; } }

        #endregion

        #region AdditionalBrushes

        public static Color BRUSH_ICEBERG { get { return Color.FromArgb( 250, 200, 200 ); } }             // Rose
        public static Color BRUSH_HIDDEN { get { return Color.FromArgb( 184, 180, 180 ); } }              // Grey
        public static Color BRUSH_OFFBOOK { get { return Color.FromArgb( 150, 230, 150 ); } }             // Green
        /// <summary>
        /// The same value as STATUS_COLOR_DONE_FOR_DAY, so the two cannot be told apart by color
        /// alone.
        /// </summary>
        public static Color BRUSH_OFFBOOK_OC { get { return Color.FromArgb( 128, 128, 255 ); } }             // Blue - Offbook Opening Call
        public static Color BRUSH_RSP_TYPE { get { return Color.FromArgb( 185, 218, 255 ); } }            // Rappels
        /// <summary>
        /// The same value as STATUS_COLOR_REPLACED.
        /// </summary>
        public static Color BRUSH_STOP_ORDER { get { return Color.FromArgb( 192, 255, 255 ); } }          // Stop (Pale Blue-Cyan)
        public static Color BRUSH_PARENT_ORDER { get { return Color.FromArgb( 255, 200, 100 ); } }       // Iceberg
        /// <summary>
        /// A named system color, like Salmon and YellowGreen further down.
        /// </summary>
        public static Color BRUSH_PEGGED_TYPE { get { return Color.LightSteelBlue; } }       // Pegged
        /// <summary>
        /// The only entry with an explicit alpha, and that alpha is 255, so it is as opaque as the
        /// rest.
        /// </summary>
        public static Color TOUCH_PRICE_COLOR { get { return Color.FromArgb( 255, 255, 242, 100 ); } }

        #endregion

        #region New Colors

        public static Color STATUS_COLOR_NEW { get { return Color.FromArgb( 215, 118, 0 ); } }
        public static Color STATUS_COLOR_PARKED { get { return Color.FromArgb( 255, 218, 185 ); } }
        public static Color STATUS_COLOR_WORKING { get { return Color.FromArgb( 240, 179, 35 ); } }
        public static Color STATUS_COLOR_PARKED_PARENT_PARTIAL_FILL { get { return Color.FromArgb( 255, 243, 210 ); } }
        public static Color STATUS_COLOR_PARTIAL_FILL { get { return Color.FromArgb( 56, 142, 60 ); } }
        public static Color STATUS_COLOR_FILL { get { return Color.FromArgb( 27, 94, 32 ); } }
        /// <summary>
        /// The trailing hex comments give the same color written as AARRGGBB.
        /// </summary>
        public static Color STATUS_COLOR_DONE_FOR_DAY { get { return Color.FromArgb( 128, 128, 255 ); } } // FF8080FF
        public static Color STATUS_COLOR_CANCELLED { get { return Color.FromArgb( 255, 157, 60 ); } }   // FFFF9D3C
        /// <summary>
        /// Shares its value with STATUS_COLOR_CANCELLED.
        /// </summary>
        public static Color STATUS_COLOR_PENDING_CANCEL { get { return Color.FromArgb( 255, 157, 60 ); } }// FFFF9D3C
        public static Color STATUS_COLOR_REPLACED { get { return Color.FromArgb( 192, 255, 255 ); } }    // FFC0FFFF
        public static Color STATUS_COLOR_STOPPED { get { return Color.FromArgb( 128, 128, 128 ); } }     // FF808080
        public static Color STATUS_COLOR_REJECTED { get { return Color.FromArgb( 211, 47, 47 ); } }      // FFD32F2F
        public static Color STATUS_COLOR_SUSPENDED { get { return Color.FromArgb( 255, 128, 255 ); } }   // FFFF80FF
        /// <summary>
        /// Reads STATUS_COLOR_NEW instead of holding its own value, so changing NEW also changes
        /// PENDING_NEW.
        /// </summary>
        public static Color STATUS_COLOR_PENDING_NEW { get { return STATUS_COLOR_NEW; } }
        public static Color STATUS_COLOR_CALCULATED { get { return Color.Salmon; } }
        public static Color STATUS_COLOR_EXPIRED { get { return Color.FromArgb( 192, 128, 255 ); } } // FFC080FF
        public static Color STATUS_COLOR_ACCEPTED_FOR_BIDDING { get { return Color.YellowGreen; } }
        public static Color STATUS_COLOR_PENDING_REPLACE { get { return Color.FromArgb( 0, 198, 198 ); } }
        public static Color STATUS_COLOR_PENDING_TRADE_REPORT { get { return Color.FromArgb( 123, 176, 0 ); } }
        public static Color STATUS_COLOR_PENDING_CASH { get { return Color.FromArgb( 255, 108, 146 ); } }
        ///Parent Order Satus Colors
        public static Color STATUS_COLOR_FILL_PARKED_PARENT { get { return Color.FromArgb( 212, 167, 42 ); } }
        /// <summary>
        /// A slightly brighter, more saturated companion to STATUS_COLOR_FILL_PARKED_PARENT.
        /// </summary>
        public static Color STATUS_COLOR_PARTIAL_FILL_PARKED_PARENT { get { return Color.FromArgb( 245, 191, 41 ); } } // F5BF29

        #endregion
    }
}
