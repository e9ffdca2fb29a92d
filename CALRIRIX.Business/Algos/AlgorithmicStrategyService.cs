using CALRIRIX.Business.Algos.Enumerations;
using CALRIRIX.Business.Algos.Market;

namespace CALRIRIX.Business.Algos.StrategyService
{
  public static class AlgorithmicStrategyService
  {
    /// <summary>The strategy of that type on the exchange; null where the exchange offers no algorithmic trading.</summary>
    public static AlgorithmicStrategy GetStrategyByType(ExchangeDefinition exchange, AlgorithmicStrategyType type)
    {
      return exchange != null && exchange.SupportsAlgorithmicTrading ? new AlgorithmicStrategy(exchange, type) : null;
    }
  }
}
