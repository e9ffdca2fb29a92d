using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace L2AutoTrade
{
  public partial class AutoTradeForm
  {
    /// <summary>The direction of a FIX Side (54) code: 1 buy, 2 sell; other sides are not traded here.</summary>
    private static bool TryGetOrderDirection(string side, out TradeDirection direction)
    {
      direction = side == SELL_SYMBOL ? TradeDirection.Sell : TradeDirection.Buy;
      return side == BUY_SYMBOL || side == SELL_SYMBOL;
    }
  }
}
