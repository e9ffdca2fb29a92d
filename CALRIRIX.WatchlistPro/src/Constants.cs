/*
 * Maps each watchlist grid column to a fixed index from 0 to 15, sixteen in all, matching
 * MaxOptionalColumns.
 */
namespace CALRIRIX.WatchlistPro
{
    public class Constants
    {
        public const int MaxOptionalColumns = 16;
        /// <summary>
        /// The indexes are static fields rather than constants, so they can be reassigned at run
        /// time and cannot be used as switch case labels.
        /// </summary>
        public static int StockName  =  0;
        public static int BidVol     =  1;
        public static int Bid        =  2;
        public static int Ask        = 3;
        public static int AskVol     =  4;
        public static int Last       =  5;
        public static int Net        = 6;
        public static int Change     = 7;
        public static int CumVolume  = 8;
        public static int ClosePrice = 9;
        public static int OpenPrice  = 10;
        public static int TradeHigh  = 11;
        public static int TradeLow   = 12;
        public static int TickChart  = 13;
        public static int ReutersNews = 14;
        public static int Period      = 15;
    }
}
