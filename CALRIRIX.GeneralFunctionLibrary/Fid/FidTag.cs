namespace CALRIRIX.GeneralFunctionLibrary.Fid
{
  /// <summary>The level-1 price fields a subscriber can ask for.</summary>
  public enum FidTag
  {
    BestBid,
    BestAsk,
    BestBidVolume,
    BestAskVolume,
    MidPrice,
    LastTradePrice,
    LastTradeVolume,
    TotalTradeVolume,
    TradeHigh,
    TradeLow,
    OpeningPrice,
    ClosingPrice,
    NetChange,
    PercentageNetChange,
    MarketStatus
  }
}
