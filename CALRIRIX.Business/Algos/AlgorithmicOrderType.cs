/*
 * Names the kinds of algorithmic order; Unconstrained is its only member.
 */
namespace CALRIRIX.Business.Algos.Enumerations
{
  public enum AlgorithmicOrderType
  {
    Unconstrained
  }
}
