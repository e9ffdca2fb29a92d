/*
 * Read-only view of one symbol's level-1 update, as interface-typed callbacks receive it.
 */
using CALRIRIX.Business.Pricing.L1;

namespace CALRIRIX.Business.Pricing.Common.Interfaces
{
  public interface IPriceUpdateL1
  {
    string Symbol { get; }
    PriceDataL1 L1 { get; }
    bool IsExchangeSlotExpired { get; }
    bool IsNoSlotAvailable { get; }
  }
}
