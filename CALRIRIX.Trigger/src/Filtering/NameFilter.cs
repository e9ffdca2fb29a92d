using System;
using System.Collections.Generic;
using L2BusinessLibrary;


namespace CALRIRIX.Trigger.Filtering
{
  public class NameFilter : TriggerFilterBase
  {
    public NameFilter(ICollection<StockPriceControl> symbols) : base(symbols)
    {
    }

    /// <summary>
    /// Ranks by display name, compared with string.CompareTo, which uses the current culture.
    /// Duplicate names are all kept.
    /// </summary>
    protected override List<ControlInterfaceKey> OrderTheList(LeaderBoard.EFilterDirection direction)
    {
      var newList = new List<ControlInterfaceKey>();

      foreach (var sym in _symbolBasedOrdering)
      {
        var key = new ComparableToControlInterfaceKey<string>(sym.StockAttributesOnDisplay.Name, sym, (int)direction);
        newList.Add(key);
      }

      //default IComparable implementation is an ascending sorting algorithm
      //sorting is done negative if 1 (desc) and positive if 0 (asc), also see ComparableToControlInterfaceKey for more details
      newList.Sort();

      return newList;
    }
  }
}
