namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// Settings shared by every trade book view; restored and saved with the layout (Persister).
    /// </summary>
    public static class TradeBookOptions
    {
        public static bool UseCustomSoundFile { get; set; }
        public static string CustomSoundFile { get; set; }
        public static bool UseCustomOCSoundFile { get; set; }
        public static string CustomOCSoundFile { get; set; }
        public static bool ShowHeatmap { get; set; }

        /// <summary>
        /// How long a changed row blinks, in milliseconds.
        /// </summary>
        public static int BlinkInterval { get; set; } = 2000;
    }
}
