namespace CALRIRIX.TradeBook.Controls.Filters
{
    /// <summary>
    /// Enumeration representing the names of the filters used in Order Blotter Grid.
    /// </summary>
    public enum FilterName
    {
        /// <summary>
        /// Client filter.
        /// </summary>
        Client = 0,
        /// <summary>
        /// Symbol filter.
        /// </summary>
        Symbol,
        /// <summary>
        /// Account filter.
        /// </summary>
        Account,
        /// <summary>
        /// Order Reference filter.
        /// </summary>
        OrderRef,
        /// <summary>
        /// Order ID filter.
        /// </summary>
        OrderId,
        /// <summary>
        /// Expiry filter.
        /// </summary>
        Expiry,
        /// <summary>
        /// Type filter.
        /// </summary>
        Type,
        /// <summary>
        /// Channel filter.
        /// </summary>
        Channel,
        /// <summary>
        /// Status filter.
        /// </summary>
        Status,
        /// <summary>
        /// Exchange filter.
        /// </summary>
        Exchange,
        /// <summary>
        /// Direction filter.
        /// </summary>
        Direction,
        /// <summary>
        /// Currency filter.
        /// </summary>
        Currency,
        /// <summary>
        /// Size filter.
        /// </summary>
        Size,
        /// <summary>
        /// SizeFilled filter.
        /// </summary>
        SizeFilled,
        /// <summary>
        /// SizeLeft filter.
        /// </summary>
        SizeLeft,
        /// <summary>
        /// Price filter.
        /// </summary>
        Price,
        /// <summary>
        /// TickDelta filter.
        /// </summary>
        TickDelta,
        /// <summary>
        /// Average price filter.
        /// </summary>
        AveragePrice,
        /// <summary>
        /// Stop price filter.
        /// </summary>
        StopPrice,
        /// <summary>
        /// AccountSiteType filter.
        /// </summary>
        AccountSiteType,
        /// <summary>
        /// Instrument Expire Date filter.
        /// </summary>
        InstrumentExpireDate,

        /// <summary>
        /// ISIN filter.
        /// </summary>
        ISIN,
    }
}
