namespace CALRIRIX.Business.Pricing.Common
{
  /// <summary>The state of a price subscription. Subscribed and TrafficOK are one state: prices flow.</summary>
  public enum SubscriptionStatus
  {
    Pending,
    TrafficOK,
    Subscribed = TrafficOK,
    NotFound,
    Failed = NotFound,
    Disconnected
  }

  public class SubscriptionDetails
  {
    public SubscriptionDetails(SubscriptionStatus status, string statusMessage)
    {
      Status = status;
      StatusMessage = statusMessage;
    }

    public SubscriptionStatus Status { get; }
    public string StatusMessage { get; }
  }

  /// <summary>The trading state of an instrument's market, as the price feed gives it; the STATUS_
  /// members and PRESENDING are the states of a working order.</summary>
  public enum MarketStatus
  {
    Unknown,
    Open,
    Tradeable,
    Closed,
    Suspended,
    Amending,
    Call,
    AuctionNoEdits,
    OpenForAuction,
    OpenForPhoneDealing,
    HaltedDelayed,
    Postponed,
    SessionsSuspended,
    AtCange,
    STATUS_O,
    STATUS_AMENDSEND,
    STATUS_PEND_OPEN,
    STATUS_PEND_AMENDSEND,
    STATUS_PEND_CLOSE,
    STATUS_F,
    STATUS_C,
    PRESENDING
  }
}
