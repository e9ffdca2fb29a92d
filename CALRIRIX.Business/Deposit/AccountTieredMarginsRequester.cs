namespace CALRIRIX.Business.Deposit
{
  /// <summary>Tiered margins: the part of a deal above 1,000 units takes half as much margin again.</summary>
  public class AccountTieredMarginsRequester
  {
    public const decimal FirstTierSize = 1000;

    /// <summary>The margin of a deal of the size at the price, with the base rate for the first tier.</summary>
    public decimal Margin(decimal size, decimal price, decimal baseRate)
    {
      decimal first = System.Math.Min(size, FirstTierSize);
      return (first * baseRate + (size - first) * baseRate * 1.5m) * price;
    }
  }
}
