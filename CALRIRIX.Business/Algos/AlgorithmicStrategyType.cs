/*
 * Lists strategy types; AlgorithmicStrategy.Name sends a member's name, NeutralUrgency, as
 * TargetStrategy.
 */
namespace CALRIRIX.Business.Algos.Enumerations
{
  public enum AlgorithmicStrategyType
  {
    NeutralUrgency
  }
}
