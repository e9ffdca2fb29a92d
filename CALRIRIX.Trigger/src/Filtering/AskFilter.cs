using System.Collections.Generic;
using CALRIRIX.GeneralFunctionLibrary.Logger;


namespace CALRIRIX.Trigger.Filtering
{
  public class AskFilter : TriggerFilterBase
  {
    public AskFilter(ICollection<StockPriceControl> symbols) : base(symbols)
    {
    }

    /// <summary>
    /// Ranks by the last ask price. The result is a new list, so callers may keep or change it.
    /// </summary>
    protected override List<ControlInterfaceKey> OrderTheList(
        LeaderBoard.EFilterDirection direction)
    {
      var newList = new List<ControlInterfaceKey>();

      foreach (var symbol in _symbolBasedOrdering)
      {
        double price = symbol.LastPriceOfUnderlyingAsk;
        // Passing the direction as an int gives 0 for Asc and 1 for Desc. The key turns this into
        // a sign on each comparison.
        var key = new ComparableToControlInterfaceKey<double>(price, symbol,  (int)direction);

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
