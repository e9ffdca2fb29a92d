/*
 * A deposit calculator; as IDisposable, its owner disposes it when done.
 */
using System;

namespace CALRIRIX.Business.Deposit
{
  public interface IDepositProvider : IDisposable
  {
    DepositOutputData GetDeposit(DepositInputData input);
  }
}
