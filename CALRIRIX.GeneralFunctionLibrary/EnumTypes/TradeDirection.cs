namespace CALRIRIX.GeneralFunctionLibrary.EnumTypes
{
  /// <summary>The side of an order or trade.</summary>
  public enum TradeDirection
  {
    Buy,
    Sell,
    None,
    Cross,
    Long,
    Short
  }
}
