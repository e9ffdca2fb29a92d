/*
 * Carries one grid row's instrument fields as strings; the constructor sets all but
 * HasExchangePermission. ExpiryDate stays text in the dd-MMM-yyyy form that DateTimeSortComparer
 * parses.
 */
namespace CALRIRIX.DictionaryViewer.Views
{
    /// <summary>A row of a REST grid: an exchange-traded instrument of the projection.</summary>
    public class ETDsRowObject
    {
        public ETDsRowObject(string symbol, string name, string isin, string currency, string exchange, string expiryDate)
        {
            Symbol = symbol;
            Name = name;
            ISIN = isin;
            Currency = currency;
            Exchange = exchange;
            ExpiryDate = expiryDate;
        }

        public string Symbol { get; set; }
        public string Name { get; set; }
        public string ISIN { get; set; }
        public string Currency { get; set; }
        public string Exchange { get; set; }
        /// <summary>dd-MMM-yyyy, empty when unknown.</summary>
        public string ExpiryDate { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays false until assigned.
        /// </summary>
        public bool HasExchangePermission { get; set; }
    }
}
