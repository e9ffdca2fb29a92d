namespace CALRIRIX.Business.OrderManager.PriceDistanceRules
{
  /// <summary>The percentages of the market price a close may be away without authorising.</summary>
  public class DistanceRulesValues
  {
    public DistanceRulesValues(double percent)
    {
      Percent = percent;
    }

    public double Percent { get; }

    /// <summary>Shares (and forward bets).</summary>
    public static DistanceRulesValues EquityValues { get; } = new DistanceRulesValues(10);
    public static DistanceRulesValues NonEquityValues { get; } = new DistanceRulesValues(5);
  }
}
