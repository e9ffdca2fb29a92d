using System.Drawing;

namespace CALRIRIX.Futures.Controls
{
    /// <summary>
    /// The colours and fonts the futures window draws with.
    /// </summary>
    public static class FuturesStyles
    {
        /// <summary>
        /// Colours the futures window paints with. Down is used only for a net change that parses
        /// below zero; Up covers everything else.
        /// </summary>
        public static class Colours
        {
            public static readonly Color Label = Color.FromArgb(160, 160, 160);
            public static readonly Color Trades = Color.White;
            public static readonly Color DefaultTitle = Color.FromArgb(255, 204, 0);
            public static readonly Color Up = Color.FromArgb(0, 192, 0);
            public static readonly Color Down = Color.FromArgb(230, 40, 40);
        }

        /// <summary>
        /// Shared font instances that live for the whole process, so no control may dispose them.
        /// </summary>
        public static class Fonts
        {
            public static readonly Font TitleInstrumentNameFont = new Font("Arial", 8.25F, FontStyle.Bold);
            public static readonly Font TitleDataFont = new Font("Arial", 8.25F);
            public static readonly Font DetailsTrade = new Font("Arial", 8.25F);
            public static readonly Font DetailsTradeTime = new Font("Arial", 7F);
        }
    }
}
