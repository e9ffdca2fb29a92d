namespace CALRIRIX.Business.TradeBook.DataModel
{
  /// <summary>The side of a price level or an order of the book; None for neither.</summary>
  public enum Direction
  {
    None,
    Buy,
    Sell
  }
}
