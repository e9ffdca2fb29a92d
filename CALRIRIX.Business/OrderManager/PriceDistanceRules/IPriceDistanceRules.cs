namespace CALRIRIX.Business.OrderManager.PriceDistanceRules
{
  /// <summary>How far from the market a dealer may close a position without authorising it.</summary>
  public interface IPriceDistanceRules
  {
    double MarketPrice { get; set; }
    /// <summary>The largest distance allowed, as the warning shows it.</summary>
    string DistanceText { get; }
    /// <summary>The largest distance allowed from the market price.</summary>
    double MaxDistance { get; }
  }
}
