using System;

namespace CALRIRIX.Business.OrderManager.PriceDistanceRules
{
  public static class DistanceRulesInjector
  {
    /// <summary>True when the price is within the rules' distance of the market price.</summary>
    public static bool CheckPriceDistanceForInstrument(IPriceDistanceRules rules, double price, double market)
    {
      rules.MarketPrice = market;
      return Math.Abs(price - market) <= rules.MaxDistance;
    }
  }
}
