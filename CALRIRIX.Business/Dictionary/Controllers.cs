/*
 * Controllers for the dictionary's browse and search screens, each updating its own model and
 * raising it to the view. BrowseController subscribes to the instrument service on a worker thread
 * once the view loads, rebuilds the asset-class hierarchies on every change and reports new,
 * changed or expired entries through events. SearchController subscribes to the search service at
 * construction; both drop their subscriptions in Unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Dictionary.Interfaces;
using CALRIRIX.Business.Dictionary.Interfaces.Controllers;
using CALRIRIX.Business.InstrumentProviderService;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.Business.Dictionary
{
  /// <summary>
  /// Builds the exchanges' hierarchies from the instruments the server lists, keeps them current
  /// and holds the browse selection.
  /// </summary>
  public class BrowseController : IBrowseController
  {
    private readonly InstrumentDefinitionService m_instruments;
    /// <summary>
    /// Latest hierarchy per root (asset class) path, matched case-insensitively; every access here
    /// takes its lock.
    /// </summary>
    private readonly Dictionary<string, SymbolEntry> m_roots = new Dictionary<string, SymbolEntry>(StringComparer.OrdinalIgnoreCase);
    private bool m_loaded;

    public event EventHandler<SymbolEntryUpdateEventArgs> ExchangeAddedEvent;
    public event EventHandler<SymbolEntryUpdateEventArgs> SymbolEntryBulkUpdateEvent;
    public event EventHandler<SymbolEntryMassUpdateEventArgs> InstrumentsExpiredEvent;

    public BrowseController(IDictionaryMenu menu) : this(menu, InstrumentDefinitionService.Instance)
    {
    }

    public BrowseController(IDictionaryMenu menu, InstrumentDefinitionService instruments)
    {
      m_instruments = instruments;
      Model = new BrowseModel { BrowseSectionTitle = "Hierarchy", SearchSectionTitle = "Details", ContextMenu = menu };
    }

    public BrowseModel Model { get; }

    /// <summary>Shows the model at once, then loads the hierarchies off the calling thread.</summary>
    public void OnViewLoad()
    {
      Model.RaiseModelUpdated();
      // Subscribing and the first build run on a pool thread, so the first events are raised off
      // the UI thread and a failure is only logged.
      Task.Run(() =>
      {
        try
        {
          m_instruments.InstrumentsExpired += OnInstrumentsExpired;
          m_instruments.SymbolSearchInstrumentsChanged += OnInstrumentsChanged;
          m_loaded = true;
          Rebuild();
        }
        catch (Exception ex)
        {
          Logger.LogError("Loading the dictionary hierarchy failed", ex);
        }
      });
    }

    public void Unload()
    {
      m_instruments.InstrumentsExpired -= OnInstrumentsExpired;
      m_instruments.SymbolSearchInstrumentsChanged -= OnInstrumentsChanged;
    }

    public void SetSelectedNode(SymbolEntry entry)
    {
      if (entry == null)
        return;
      // The selection is filed under the entry's root: its ParentRoot, or its own path when it is
      // a root, whose ParentRoot is empty.
      string exchange = string.IsNullOrEmpty(entry.ParentRoot) ? entry.Path : entry.ParentRoot;
      Model.SetSelectedNode(exchange, entry);
      Model.SelectedExchange = exchange;
      Model.RaiseModelUpdated();
    }

    public void SetSelectedExchange(string exchange)
    {
      Model.SelectedExchange = exchange;
      Model.RaiseModelUpdated();
    }

    private void OnInstrumentsChanged(object sender, EventArgs e)
    {
      if (m_loaded)
        Rebuild();
    }

    /// <summary>A new exchange is added; an exchange whose instruments changed is updated.</summary>
    private void Rebuild()
    {
      foreach (var root in SymbolEntryRepository.Build(m_instruments.GetSymbolSearchInstruments()))
      {
        SymbolEntry old;
        bool known;
        lock (m_roots)
        {
          known = m_roots.TryGetValue(root.Path, out old);
          m_roots[root.Path] = root;
        }
        // A root path seen for the first time raises ExchangeAddedEvent; a known one raises
        // SymbolEntryBulkUpdateEvent only if its leaves differ, and is otherwise replaced
        // silently.
        if (!known)
          ExchangeAddedEvent?.Invoke(this, new SymbolEntryUpdateEventArgs(root.Path, root));
        else if (!SameLeaves(old, root))
          SymbolEntryBulkUpdateEvent?.Invoke(this, new SymbolEntryUpdateEventArgs(root.Path, root));
      }
    }

    /// <summary>
    /// Equal when both trees hold the same leaves in the same depth-first order, compared by path
    /// and display name only; a renamed instrument differs, one whose other fields alone changed
    /// does not.
    /// </summary>
    private static bool SameLeaves(SymbolEntry a, SymbolEntry b)
    {
      var left = new List<SymbolEntry>();
      var right = new List<SymbolEntry>();
      SymbolEntryRepository.GetChildrenRecursively(a, ref left);
      SymbolEntryRepository.GetChildrenRecursively(b, ref right);
      return left.Select(l => l.Path + "|" + l.DisplayName).SequenceEqual(right.Select(r => r.Path + "|" + r.DisplayName));
    }

    private void OnInstrumentsExpired(object sender, List<string> symbols)
    {
      List<SymbolEntry> roots;
      lock (m_roots)
        roots = m_roots.Values.ToList();
      foreach (var root in roots)
      {
        var leaves = new List<SymbolEntry>();
        SymbolEntryRepository.GetChildrenRecursively(root, ref leaves);
        // A leaf is expired when its instrument's symbol is in the list; roots with none are
        // skipped and raise nothing.
        var expired = leaves.Where(l => symbols.Contains(l.Instrument.Symbol)).ToList();
        if (expired.Count == 0)
          continue;
        // Leaves sit three levels down (asset class, exchange, instrument type), as Build makes
        // them, so they are removed from each type branch of the stored tree in place; one event
        // goes out per affected root.
        foreach (var exchange in root.Children)
          foreach (var type in exchange.Children)
            type.Children?.RemoveAll(expired.Contains);
        InstrumentsExpiredEvent?.Invoke(this, new SymbolEntryMassUpdateEventArgs(expired));
      }
    }
  }

  /// <summary>Runs the search screen's searches through the search service as client "Dictionary".</summary>
  public class SearchController : ISearchController
  {
    /// <summary>
    /// Sent with each Research call and checked on every completed search, so results for other
    /// clients are ignored.
    /// </summary>
    public const string ClientName = "Dictionary";

    private readonly SearchService m_service;

    public SearchController(IDictionaryMenu menu) : this(menu, SearchService.Instance)
    {
    }

    public SearchController(IDictionaryMenu menu, SearchService service)
    {
      m_service = service;
      Model = new SearchModel { SearchBoxTitle = "Search", SearchOptionsTitle = "Search Options", ContextMenu = menu };
      m_service.SearchCompleted += OnSearchCompleted;
    }

    public SearchModel Model { get; }

    public void OnViewLoad()
    {
      Model.RaiseModelUpdated();
    }

    public void UpdateActiveFilters(string filter, bool selected)
    {
      // Ticking or unticking a filter updates the view at once and reruns the search; the results
      // come back later through OnSearchCompleted.
      Model.SelectedFilters[filter] = selected;
      Model.RaiseModelUpdated();
      m_service.Research(ClientName);
    }

    public void Unload()
    {
      m_service.SearchCompleted -= OnSearchCompleted;
    }

    private void OnSearchCompleted(object sender, SearchCompletedEventArgs e)
    {
      if (e.Client != ClientName)
        return;
      Model.SearchResults = e.Results;
      Model.RaiseModelUpdated();
    }
  }
}
