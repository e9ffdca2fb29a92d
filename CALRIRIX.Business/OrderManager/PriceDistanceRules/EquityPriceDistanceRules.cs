/*
 * Sets the allowed close distance as a fixed percentage of the market price.
 */
namespace CALRIRIX.Business.OrderManager.PriceDistanceRules
{
  public class EquityPriceDistanceRules : IPriceDistanceRules
  {
    private readonly DistanceRulesValues m_values;

    public EquityPriceDistanceRules(DistanceRulesValues values)
    {
      m_values = values;
    }

    public double MarketPrice { get; set; }
    public string DistanceText => m_values.Percent + "%";
    /// <summary>
    /// At a market price of 250 with EquityValues (10 percent) this gives 25; a negative price
    /// still gives a positive distance.
    /// </summary>
    public double MaxDistance => System.Math.Abs(MarketPrice) * m_values.Percent / 100;
  }
}
