/*
 * Linear or knockout, which a ticket works out from its instrument's IsKnockout flag.
 */
namespace CALRIRIX.Business
{
  public enum PositionType
  {
    Linear,
    Knockout
  }
}
