/*
 * Statuses a deposit request can end in, and the stop kinds.
 */
namespace CALRIRIX.Business.Deposit
{
  public enum DepositStatus
  {
    Ok,
    Incomplete,
    InvalidSizeForCalculation,
    SizeTooSmall,
    CalculationError
  }

  public enum StopType
  {
    Normal,
    Guaranteed
  }
}
