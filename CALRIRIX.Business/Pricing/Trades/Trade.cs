namespace CALRIRIX.Business.Pricing.Trades
{
  /// <summary>A trade on the exchange; Time as the exchange gives it (HH:mm:ss).</summary>
  public class Trade
  {
    public string TradeId { get; set; }
    public double Price { get; set; }
    public long Volume { get; set; }
    public string Time { get; set; }
  }
}
