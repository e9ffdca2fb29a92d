namespace CALRIRIX.Business.InstrumentStopDistanceRules
{
  /// <summary>How close to the market an instrument's stops may be, in points.</summary>
  public class InstrumentDistanceRule
  {
    public InstrumentDistanceRule(string symbol, decimal minNormalStopDistance, decimal minGuaranteedStopDistance)
    {
      Symbol = symbol;
      MinNormalStopDistance = minNormalStopDistance;
      MinGuaranteedStopDistance = minGuaranteedStopDistance;
    }

    public string Symbol { get; }
    public decimal MinNormalStopDistance { get; }
    public decimal MinGuaranteedStopDistance { get; }
  }
}
