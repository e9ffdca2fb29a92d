/*
 * Declares plain data types for position and order grids: a font-size and row-height pair, string
 * keys for grid columns, grouping modes, font size steps, a three-value level enum and a callback
 * shape for filter counts. None of them holds logic, so callers fill and read them directly.
 */
namespace CALRIRIX.Positions
{
    /// <summary>
    /// Couples a float font size with an integer row height. Neither setter checks its value, so
    /// zero or negative numbers are stored as given.
    /// </summary>
    public class FontRowSize
    {
        public float FontSize { get; set; }
        public int RowHeight { get; set; }
    }
}

namespace Positions
{
    /// <summary>
    /// Constant names for grid columns.
    /// </summary>
    public class GridColNames
    {
        /// <summary>
        /// Each constant is a column key string. The value need not match the constant's name:
        /// COL_TradeDate maps to "Date" and COL_Latest to "CurrentPrice".
        /// </summary>
        public const string COL_LimitPrice = "LimitPrice";
        public const string COL_StopPrice = "StopPrice";
        public const string COL_LimitDistance = "LimitDistance";
        public const string COL_StopDistance = "StopDistance";
        public const string COL_TradeDate = "Date";
        public const string COL_ProfitLoss = "ProfitLoss";
        public const string COL_ProfitLossPerc = "ProfitLossPerc";
        public const string COL_DailyPL = "DailyPL";
        public const string COL_Consideration = "Consideration";
        public const string COL_AssetType = "AssetType";
        public const string COL_ContractExpiryDate = "ContractExpiryDate";
        public const string COL_Period = "Period";
        public const string COL_Account = "Account";
        public const string COL_AccountName = "AccountName";
        public const string COL_DisplayName = "DisplayName";
        public const string COL_Deposit = "Deposit";
        public const string COL_Size = "Size";
        public const string COL_SizeOriginal = "SizeOriginal";
        public const string COL_OpenPrice = "OpenPrice";
        public const string COL_StopType = "StopType";
        public const string COL_GoodUntil = "GoodUntil";
        public const string COL_OrderType = "OrderType";
        public const string COL_Latest = "CurrentPrice";
        public const string COL_Channel = "Channel";
        public const string COL_DisplayKnockoutLevel = "DisplayKnockoutLevel";
        public const string COL_AutoRoll = "AutoRoll";
        public const string COL_BS = "BS";
        public const string COL_Isin = "Isin";
        public const string COL_TALSANIAParentId = "TALSANIAParentID";
        public const string COL_WorkingIndicator = "WorkingIndicator";
        public const string COL_TALSANIAPartOfOTOOrOCO = "TALSANIAPartOfOTOOrOCO";
    }

    /// <summary>
    /// Values are set explicitly, so adding or reordering members keeps the existing numbers.
    /// </summary>
    public enum EGroupingType
    {
        None = 0,
        Month = 1,
        Asset = 2,
        Summary = 3,
        TALSANIAWorkingOrders = 4
    }

    public delegate void FilterStatsChanged(int totalItems, int visibleItems);

    /// <summary>
    /// Members take implicit values 0 to 3 in declared order, so inserting one renumbers every
    /// member after it.
    /// </summary>
    public enum FontRowSizeTypes
    {
        Normal,
        Medium,
        Large,
        Largest,
    }

    /// <summary>
    /// Values are implicit: Full is 0, Market 1 and Direction 2.
    /// </summary>
    public enum Level
    {
        Full, Market, Direction
    }
}
