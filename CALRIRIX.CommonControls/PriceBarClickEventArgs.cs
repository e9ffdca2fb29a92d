using System;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.CommonControls
{
  /// <summary>A price clicked on a price strip and the direction of a deal at it.</summary>
  public class PriceBarClickEventArgs : EventArgs
  {
    public PriceBarClickEventArgs(string price, TradeDirection direction)
    {
      Price = price;
      Direction = direction;
    }

    public string Price { get; }
    public TradeDirection Direction { get; }
  }
}
