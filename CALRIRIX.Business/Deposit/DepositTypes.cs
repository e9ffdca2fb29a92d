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

  public enum Direction
  {
    BUY,
    SELL
  }

  public enum StopType
  {
    Normal,
    Guaranteed
  }
}
