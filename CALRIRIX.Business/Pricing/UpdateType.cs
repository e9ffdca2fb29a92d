namespace CALRIRIX.Business.Pricing
{
  /// <summary>The kind of an update (IUpdate.TypeID), and the side of a depth change.</summary>
  public enum UpdateType
  {
    Unknown,
    InstrumentDefinitionUpdate,
    AccountUpdate,
    DepthBid,
    DepthAsk
  }
}
