/*
 * An immutable deposit result; DepositProvider gives a zero Deposit for every status but Ok, and
 * Message may be empty.
 */
namespace CALRIRIX.Business.Deposit
{
  public class DepositOutputData
  {
    public DepositOutputData(DepositStatus status, decimal deposit, string message)
    {
      Status = status;
      Deposit = deposit;
      Message = message;
    }

    public DepositStatus Status { get; }
    public decimal Deposit { get; }
    public string Message { get; }
  }
}
