using System;
using CALRIRIX.Business.Deposit;
using LORROTEC.L2.FrontEnd.DealingRest.Responses;
using LORROTEC.L2.FrontEnd.DealingRest.Services;

namespace LORROTEC.L2.FrontEnd.DealingRest
{
  /// <summary>The REST margin valuation service. The stand-in servers do not serve it, so it is not used
  /// and the tickets work deposits out locally (DepositProvider).</summary>
  public class FlexibleMarginProvider
  {
    public static FlexibleMarginProvider Instance { get; } = new FlexibleMarginProvider();

    public bool CanUseFlexibleMarginService => false;

    public void GetDeposit(DepositInputData input, FlexibleMarginServiceTypes type, Action<bool, MarginValuationResponse> callback, string orderId)
    {
      callback(false, null);
    }
  }
}

namespace LORROTEC.L2.FrontEnd.DealingRest.Services
{
  public enum FlexibleMarginServiceTypes
  {
    Stops
  }
}

namespace LORROTEC.L2.FrontEnd.DealingRest.Responses
{
  public class MarginValuationResponse
  {
    public class CurrencyAmount
    {
      public string CurrencyCode { get; set; }
      public decimal Amount { get; set; }
    }

    public CurrencyAmount DepositDeltaTradeCcy { get; set; }
    public CurrencyAmount DepositDeltaAccountCcy { get; set; }
  }
}
