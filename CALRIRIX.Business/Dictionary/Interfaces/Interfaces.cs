using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALRIRIX.Business.Dictionary.DataModel;

namespace CALRIRIX.Business.Dictionary.Interfaces
{
  /// <summary>The dictionary's context menu as the views use it.</summary>
  public interface IDictionaryMenu
  {
    float FontSize { get; set; }
    event EventHandler FontSizeChanged;
    event CancelEventHandler Opening;
  }

  /// <summary>A control that knows the control it logically belongs to.</summary>
  public interface IControlTreeNode
  {
    Control LogicalParent { get; set; }
  }
}

namespace CALRIRIX.Business.Dictionary.Interfaces.Controllers
{
  public interface IBrowseController
  {
    BrowseModel Model { get; }
    /// <summary>An exchange's hierarchy is known (raised off the UI thread).</summary>
    event EventHandler<SymbolEntryUpdateEventArgs> ExchangeAddedEvent;
    /// <summary>An exchange's hierarchy changed.</summary>
    event EventHandler<SymbolEntryUpdateEventArgs> SymbolEntryBulkUpdateEvent;
    /// <summary>Instruments expired and left the hierarchy.</summary>
    event EventHandler<SymbolEntryMassUpdateEventArgs> InstrumentsExpiredEvent;
    void OnViewLoad();
    void SetSelectedNode(SymbolEntry entry);
    void SetSelectedExchange(string exchange);
  }

  public interface ISearchController
  {
    SearchModel Model { get; }
    void OnViewLoad();
    void UpdateActiveFilters(string filter, bool selected);
  }
}

namespace CALRIRIX.Business.Dictionary.Interfaces.Views
{
  public interface IBrowseView
  {
    void SetController(Controllers.IBrowseController controller);
  }

  public interface ISearchView
  {
    void SetController(Controllers.ISearchController controller);
  }
}
