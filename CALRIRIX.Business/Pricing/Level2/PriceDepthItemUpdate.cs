namespace CALRIRIX.Business.Pricing.Level2
{
  public enum PriceDepthItemUpdateAction
  {
    Insert,
    Update,
    Delete
  }

  /// <summary>An entry of the book inserted, changed or deleted (FIX MDUpdateAction 279 = 0, 1, 2).</summary>
  public class PriceDepthItemUpdate
  {
    public PriceDepthItemUpdate(PriceDepthItem item, PriceDepthItemUpdateAction action)
    {
      Item = item;
      Action = action;
    }

    public PriceDepthItem Item { get; }
    public PriceDepthItemUpdateAction Action { get; }
  }
}
