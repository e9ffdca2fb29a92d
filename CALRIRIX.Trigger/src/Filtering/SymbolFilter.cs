using System.Collections.Generic;


namespace CALRIRIX.Trigger.Filtering
{
  public class SymbolFilter : TriggerFilterBase
  {
    public SymbolFilter(ICollection<StockPriceControl> symbols):base(symbols)
    {
    }

    /// <summary>
    /// Ranks by ticker symbol, compared with string.CompareTo using the current culture. Duplicate
    /// symbols are all kept.
    /// </summary>
    protected override List<ControlInterfaceKey> OrderTheList(LeaderBoard.EFilterDirection direction)
    {
      var newList = new List<ControlInterfaceKey>();

      foreach(var sym in _symbolBasedOrdering)
      {
        var key = new ComparableToControlInterfaceKey<string>(sym.StockAttributesOnDisplay.Symbol,  sym, (int)direction);
        newList.Add(key);
      }
      
      //default IComparable implementation is an ascending sorting algorithm
      //sorting is done negative if 1 (desc) and positive if 0 (asc), also see ComparableToControlInterfaceKey for more details
      newList.Sort();

      return newList;
    }
  }
}
