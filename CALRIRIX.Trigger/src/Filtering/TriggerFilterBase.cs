using System.Collections.Generic;


namespace CALRIRIX.Trigger.Filtering
{
  /// <summary>
  /// Base for every column filter. Each holds the shared list of price controls and builds a fresh
  /// ranking from it on each request, so later price changes show up on the next call.
  /// </summary>
  public abstract class TriggerFilterBase : ITriggerFilter
  {
    //we need to delegate the ordering functionality to filters, so we need
    //a reference to the 'elements' we want to order for
    protected readonly ICollection<StockPriceControl> _symbolBasedOrdering;

    protected TriggerFilterBase(ICollection<StockPriceControl> symbols)
    {
      _symbolBasedOrdering = symbols;
    }

    /// <summary>
    /// Builds a new sorted list of keys on each call. The direction is passed to each key, because
    /// the key's comparison decides the order.
    /// </summary>
    protected abstract List<ControlInterfaceKey> OrderTheList(
        LeaderBoard.EFilterDirection direction);

    //don't want them to override the function as it is the definition of this type
    //and also using OrderTheList so they can also only afffect that
    public List<ControlInterfaceKey> GetCurrentView(
        LeaderBoard.EFilterDirection direction)
    {
      // Not virtual, so subclasses can change only how the list is built and ordered.
      return OrderTheList(direction);
    }
  }
}
