/*
 * Works out a deal's deposit locally: the input is checked size first, then the tiered margin is
 * taken and, for a guaranteed stop, capped by the loss at the stop; every outcome, overflow
 * included, comes back as a status, not an exception.
 */
using System;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.Business.Deposit
{
  /// <summary>
  /// Works a deal's deposit out locally: the tiered margin of its value; with a guaranteed stop, no more
  /// than the loss at the stop.
  /// </summary>
  public class DepositProvider : IDepositProvider
  {
    private readonly InstrumentDepositSettings m_settings;
    private readonly string m_account;
    private readonly Logger m_logger;
    private readonly AccountTieredMarginsRequester m_tiers;

    public DepositProvider(InstrumentDepositSettings settings, string account, Logger logger, AccountTieredMarginsRequester tiers)
    {
      m_settings = settings;
      m_account = account;
      m_logger = logger;
      m_tiers = tiers;
    }

    public DepositOutputData GetDeposit(DepositInputData input)
    {
      // The checks run in this order, so a size of zero reports InvalidSizeForCalculation even
      // when the price is missing too.
      if (input.Size <= 0)
        return new DepositOutputData(DepositStatus.InvalidSizeForCalculation, 0, "Invalid size");
      if (input.Size < m_settings.MinimumSize)
        return new DepositOutputData(DepositStatus.SizeTooSmall, 0, "Size too small");
      if (input.Price <= 0)
        return new DepositOutputData(DepositStatus.Incomplete, 0, string.Empty);
      try
      {
        // E.g. size 1,500, price 10, rate 0.05: (1,000 × 0.05 + 500 × 0.05 × 1.5) × 10 = 875; a
        // guaranteed stop 0.4 away caps it at 1,500 × 0.4 = 600.
        decimal deposit = m_tiers.Margin(input.Size, input.Price, m_settings.MarginRate);
        if (input.StopType == StopType.Guaranteed && input.StopDistance > 0)
          deposit = Math.Min(deposit, input.Size * input.StopDistance);
        return new DepositOutputData(DepositStatus.Ok, deposit, string.Empty);
      }
      catch (OverflowException ex)
      {
        m_logger.Error("Deposit of account " + m_account + ": " + ex.Message);
        return new DepositOutputData(DepositStatus.CalculationError, 0, "Cannot calculate the deposit");
      }
    }

    public void Dispose()
    {
    }
  }
}
