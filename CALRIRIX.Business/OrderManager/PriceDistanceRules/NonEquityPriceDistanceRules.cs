/*
 * Reuses the equity price-distance rules unchanged and only hands the base the NonEquityValues
 * set.
 */
namespace CALRIRIX.Business.OrderManager.PriceDistanceRules
{
  public class NonEquityPriceDistanceRules : EquityPriceDistanceRules
  {
    public NonEquityPriceDistanceRules() : base(DistanceRulesValues.NonEquityValues)
    {
    }
  }
}
