/*
 * Exposes the colours a trade book view paints with as instance properties, each one a
 * pass-through to the matching member of Theme. Every getter reads Theme again on each call, so a
 * renderer holding a TradeBookTheme gets whatever Theme returns at the time it paints.
 * PartialFillCellRenderer, for example, takes its fill bar colours from here.
 */
using System.Drawing;
using CALRIRIX.TradeBook.HistoryWindow;

namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// The palette of a trade book view, read from the trade book Theme.
    /// </summary>
    public sealed class TradeBookTheme
    {
        /// <summary>
        /// Grid body and header colours, followed by the side colours for buy and sell.
        /// </summary>
        public Color RowText { get { return Theme.RowText; } }
        public Color RowBack { get { return Theme.RowBack; } }
        public Color RowBackAlternating { get { return Theme.RowBackAlternating; } }
        public Color HeaderBack { get { return Theme.HeaderBack; } }
        public Color HeaderTextNonFilterable { get { return Theme.HeaderTextNonFilterable; } }
        public Color Buy { get { return Theme.Buy; } }
        public Color Sell { get { return Theme.Sell; } }

        /// <summary>
        /// One colour per order status. The names are kept as Theme spells them, so each property
        /// here needs a member of the same name in Theme.
        /// </summary>
        public Color STATUS_COLOR_NEW { get { return Theme.STATUS_COLOR_NEW; } }
        public Color STATUS_COLOR_PARKED { get { return Theme.STATUS_COLOR_PARKED; } }
        public Color STATUS_COLOR_WORKING { get { return Theme.STATUS_COLOR_WORKING; } }
        public Color STATUS_COLOR_PARKED_PARENT_PARTIAL_FILL { get { return Theme.STATUS_COLOR_PARKED_PARENT_PARTIAL_FILL; } }
        public Color STATUS_COLOR_PARTIAL_FILL { get { return Theme.STATUS_COLOR_PARTIAL_FILL; } }
        /// <summary>
        /// The partial-fill bar uses this colour, or the parked-parent colour below when the order
        /// is a parked parent.
        /// </summary>
        public Color STATUS_COLOR_FILL { get { return Theme.STATUS_COLOR_FILL; } }
        public Color STATUS_COLOR_FILL_PARKED_PARENT { get { return Theme.STATUS_COLOR_FILL_PARKED_PARENT; } }
        public Color STATUS_COLOR_DONE_FOR_DAY { get { return Theme.STATUS_COLOR_DONE_FOR_DAY; } }
        public Color STATUS_COLOR_CANCELLED { get { return Theme.STATUS_COLOR_CANCELLED; } }
        public Color STATUS_COLOR_PENDING_CANCEL { get { return Theme.STATUS_COLOR_PENDING_CANCEL; } }
        public Color STATUS_COLOR_REPLACED { get { return Theme.STATUS_COLOR_REPLACED; } }
        public Color STATUS_COLOR_STOPPED { get { return Theme.STATUS_COLOR_STOPPED; } }
        public Color STATUS_COLOR_REJECTED { get { return Theme.STATUS_COLOR_REJECTED; } }
        public Color STATUS_COLOR_SUSPENDED { get { return Theme.STATUS_COLOR_SUSPENDED; } }
        public Color STATUS_COLOR_PENDING_NEW { get { return Theme.STATUS_COLOR_PENDING_NEW; } }
        public Color STATUS_COLOR_CALCULATED { get { return Theme.STATUS_COLOR_CALCULATED; } }
        public Color STATUS_COLOR_EXPIRED { get { return Theme.STATUS_COLOR_EXPIRED; } }
        public Color STATUS_COLOR_ACCEPTED_FOR_BIDDING { get { return Theme.STATUS_COLOR_ACCEPTED_FOR_BIDDING; } }
        public Color STATUS_COLOR_PENDING_REPLACE { get { return Theme.STATUS_COLOR_PENDING_REPLACE; } }
        public Color STATUS_COLOR_PENDING_TRADE_REPORT { get { return Theme.STATUS_COLOR_PENDING_TRADE_REPORT; } }
        public Color STATUS_COLOR_PENDING_CASH { get { return Theme.STATUS_COLOR_PENDING_CASH; } }
    }
}
