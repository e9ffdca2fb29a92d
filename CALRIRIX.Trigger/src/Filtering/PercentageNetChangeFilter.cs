using System.Collections.Generic;
using CALRIRIX.GeneralFunctionLibrary.Logger;


namespace CALRIRIX.Trigger.Filtering
{
  public class PercentageNetChangeFilter : TriggerFilterBase
  {
    public PercentageNetChangeFilter(ICollection<StockPriceControl> symbols):base(symbols)
    {

    }

    /// <summary>
    /// Ranks by the last percentage net change. A new list is built on each call, so refreshes use
    /// current values.
    /// </summary>
    protected override List<ControlInterfaceKey> OrderTheList(
        LeaderBoard.EFilterDirection direction)
    {
      var newList = new List<ControlInterfaceKey>();

      foreach (var symbol in _symbolBasedOrdering)
      {
        double price = symbol.LastPriceOfUnderlyingPercentageNetChange;

        // Asc becomes 0 and Desc becomes 1. The key reverses comparisons for 1.
        var key = new ComparableToControlInterfaceKey<double>(price, symbol, (int)direction);

        if (!newList.Contains(key))
        {
          newList.Add(key);
        }
        else
        {
          Logger.LogError("Triggerpage: Error building price based list");
        }
      }

      //default IComparable implementation is an ascending sorting algorithm
      //sorting is done negative if 1 (desc) and positive if 0 (asc), also see ComparableToControlInterfaceKey for more details
      newList.Sort();

      return newList;
    }
  }
}
