namespace CALRIRIX.Business.Pricing.Common
{
  /// <summary>The level-1 price fields a screen shows (used as column tags).</summary>
  public enum Fields
  {
    StockName,
    Period,
    Bid,
    Ask,
    BidVol,
    AskVol,
    Last,
    Net,
    Change,
    CumVol,
    ClosePrice,
    OpenPrice,
    TradeHigh,
    TradeLow,
    ReutersNews
  }
}
