/*
 * Models the browse and search views read: plain settable state plus an event that hands the whole
 * model to listeners when a controller calls RaiseModelUpdated.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.Business.Dictionary.Interfaces;
using CALRIRIX.Business.Instruments;

namespace CALRIRIX.Business.Dictionary.DataModel
{
  public class BrowseModelEventArgs : EventArgs
  {
    public BrowseModelEventArgs(BrowseModel model)
    {
      Model = model;
    }

    public BrowseModel Model { get; }
  }

  /// <summary>What the browse view shows: titles, menu, the selected exchange and node per exchange.</summary>
  public class BrowseModel
  {
    /// <summary>
    /// Selected node per root (asset class) path, so each tab keeps its own selection; every get
    /// and set takes its lock.
    /// </summary>
    private readonly Dictionary<string, SymbolEntry> m_selectedNodes = new Dictionary<string, SymbolEntry>();

    public event EventHandler<BrowseModelEventArgs> ModelUpdatedEvent;

    public string BrowseSectionTitle { get; set; }
    public string SearchSectionTitle { get; set; }
    public IDictionaryMenu ContextMenu { get; set; }
    public string SelectedExchange { get; set; }

    public SymbolEntry GetSelectedNode(string exchange)
    {
      lock (m_selectedNodes)
      {
        SymbolEntry node;
        // A null exchange, or one never selected, gives null rather than throwing.
        return exchange != null && m_selectedNodes.TryGetValue(exchange, out node) ? node : null;
      }
    }

    public void SetSelectedNode(string exchange, SymbolEntry node)
    {
      lock (m_selectedNodes)
        m_selectedNodes[exchange] = node;
    }

    /// <summary>
    /// Handlers run synchronously on the calling thread and receive this same model, not a copy.
    /// </summary>
    public void RaiseModelUpdated()
    {
      ModelUpdatedEvent?.Invoke(this, new BrowseModelEventArgs(this));
    }
  }

  public class SearchModelEventArgs : EventArgs
  {
    public SearchModelEventArgs(SearchModel model)
    {
      Model = model;
    }

    public SearchModel Model { get; }
  }

  /// <summary>What the search view shows: titles, menu, the filters ticked and the results.</summary>
  public class SearchModel
  {
    public event EventHandler<SearchModelEventArgs> ModelUpdatedEvent;

    public string SearchBoxTitle { get; set; }
    public string SearchOptionsTitle { get; set; }
    public IDictionaryMenu ContextMenu { get; set; }
    /// <summary>
    /// Filter name to ticked state; SearchController changes it in place, so the view sees the
    /// change only after RaiseModelUpdated.
    /// </summary>
    public Dictionary<string, bool> SelectedFilters { get; } = new Dictionary<string, bool>();
    /// <summary>
    /// Starts empty and is replaced whole by each completed search for the Dictionary client.
    /// </summary>
    public List<SymbolSearchResultElement> SearchResults { get; set; } = new List<SymbolSearchResultElement>();

    public void RaiseModelUpdated()
    {
      ModelUpdatedEvent?.Invoke(this, new SearchModelEventArgs(this));
    }
  }
}
