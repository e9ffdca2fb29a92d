using CALRIRIX.Business.Algos.Enumerations;

namespace CALRIRIX.Business.Algos.Market
{
  /// <summary>An algorithmic strategy offered on an exchange; Name is the FIX TargetStrategy (847) it is sent with.</summary>
  public class AlgorithmicStrategy
  {
    public AlgorithmicStrategy(ExchangeDefinition exchange, AlgorithmicStrategyType type)
    {
      Exchange = exchange;
      Type = type;
    }

    public ExchangeDefinition Exchange { get; }
    public AlgorithmicStrategyType Type { get; }
    public string Name => Type.ToString();
  }
}
