using CALRIRIX.Business.Pricing.Common;
using CALRIRIX.Business.Pricing.Common.Interfaces;

namespace CALRIRIX.Business.Pricing.L1
{
  /// <summary>A level-1 update of one symbol as a handler receives it (its own copy). L1 is null
  /// when the subscription carries no prices (symbol not found, link down).</summary>
  public class PriceUpdateL1 : IPriceUpdateL1
  {
    public PriceUpdateL1(string symbol, PriceDataL1 l1, SubscriptionDetails subscriptionDetails)
    {
      Symbol = symbol;
      L1 = l1;
      SubscriptionDetails = subscriptionDetails;
    }

    public string Symbol { get; }
    public PriceDataL1 L1 { get; }
    public SubscriptionDetails SubscriptionDetails { get; }

    /// <summary>An exchange data slot of the user's session was taken over (or none was free); its
    /// prices stop until the symbols are asked for again.</summary>
    public bool IsExchangeSlotExpired { get; internal set; }

    /// <summary>No exchange data slot was free for the user's session.</summary>
    public bool IsNoSlotAvailable { get; internal set; }

    internal PriceUpdateL1 Copy()
    {
      return new PriceUpdateL1(Symbol, L1?.Clone(), SubscriptionDetails) { IsExchangeSlotExpired = IsExchangeSlotExpired, IsNoSlotAvailable = IsNoSlotAvailable };
    }
  }
}
