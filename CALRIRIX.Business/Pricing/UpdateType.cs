namespace CALRIRIX.Business.Pricing
{
  /// <summary>The kind of a price update: a level of the bid or of the ask side of the book.</summary>
  public enum UpdateType
  {
    Unknown,
    DepthBid,
    DepthAsk
  }
}
