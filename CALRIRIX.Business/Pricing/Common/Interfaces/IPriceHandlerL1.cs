using System;
using CALRIRIX.Business.Pricing.L1;

namespace CALRIRIX.Business.Pricing.Common.Interfaces
{
  /// <summary>A screen's level-1 subscriptions (PriceHandlerL1), for callers that set their callback later.</summary>
  public interface IPriceHandlerL1 : IDisposable
  {
    void SetCallback(L1PriceUpdateInterfaceDelegate callback);
    PriceUpdateL1 AddInterest(string symbol, string symbolSfx);
    void NotifyOfNeedForRerequest();
  }
}
