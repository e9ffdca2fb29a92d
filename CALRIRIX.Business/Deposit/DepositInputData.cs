/*
 * A deal as handed to IDepositProvider.GetDeposit; DepositProvider reads only Size, Price,
 * StopType and StopDistance.
 */
using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.Business.Deposit
{
  /// <summary>A deal whose deposit is asked for.</summary>
  public class DepositInputData
  {
    /// <summary>
    /// In DepositProvider, zero or less, or below the instrument's minimum size, gives a zero
    /// deposit and an error status.
    /// </summary>
    public decimal Size { get; set; }
    public decimal Price { get; set; }
    public decimal StopDistance { get; set; }
    public Direction Direction { get; set; }
    public StopType StopType { get; set; }
    public string DealId { get; set; }
    public string TrailingStop { get; set; }
    public string TrailingStopDistance { get; set; }
    public string TrailingStopIncrement { get; set; }
    public string LimitLevel { get; set; }
    public string StopLevel { get; set; }
    public string Account { get; set; }
  }
}
