using System;
using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.Business.Pricing.Level2
{
  /// <summary>One entry of a symbol's order book: a price level (or an order) of one side; a price of 0
  /// is a market order. Side is the side that trades against it: Sell for a bid, Buy for an offer.</summary>
  public class PriceDepthItem : ICloneable
  {
    public double Price { get; set; }
    public long Volume { get; set; }
    public string OrderId { get; set; }
    public string MarketMaker { get; set; } = string.Empty;
    public Direction Side { get; set; }

    public object Clone()
    {
      return MemberwiseClone();
    }
  }
}
