using System;
using System.Collections.Generic;
using System.Linq;
using CALRIRIX.Business.Instruments;

namespace CALRIRIX.Business.InstrumentProviderService
{
  /// <summary>The instrument kinds a search result can be filtered by.</summary>
  public enum InstrumentTypes
  {
    OTC,
    IGMTF,
    Equity,
    Future,
    FX
  }

  /// <summary>Tags of the search filter's check boxes.</summary>
  public static class SearchFilterType
  {
    public const string EQUITIES = "EQUITIES";
    public const string FX = "FX";
    public const string FUTURES = "FUTURES";
    public const string IGMTF = "IGMTF";
  }

  /// <summary>What the instrument universe holds, for the search filter's check boxes.</summary>
  public class SearchResult
  {
    public SearchResult(bool isBetInputUser, bool containsFutures, bool containsEquities, bool containsFX, bool containsOTC,
                        bool containsIGMTF, List<string> instrumentTypes)
    {
      IsBetInputUser = isBetInputUser;
      ContainsFutures = containsFutures;
      ContainsEquities = containsEquities;
      ContainsFX = containsFX;
      ContainsOTC = containsOTC;
      ContainsIGMTF = containsIGMTF;
      InstrumentTypes = instrumentTypes;
    }

    public bool IsBetInputUser { get; }
    public bool ContainsFutures { get; }
    public bool ContainsEquities { get; }
    public bool ContainsFX { get; }
    public bool ContainsOTC { get; }
    public bool ContainsIGMTF { get; }
    public List<string> InstrumentTypes { get; }
  }

  public class SearchCompletedEventArgs : EventArgs
  {
    public SearchCompletedEventArgs(string client, string text, List<SymbolSearchResultElement> results)
    {
      Client = client;
      Text = text;
      Results = results;
    }

    public string Client { get; }
    public string Text { get; }
    public List<SymbolSearchResultElement> Results { get; }
  }

  public interface ISearchService
  {
    bool ContainsFutures { get; }
    bool ContainsEquities { get; }
    bool ContainsFX { get; }
    bool ContainsOTC { get; }
    bool ContainsIGMTF { get; }
    /// <summary>The OTC instrument types of the universe.</summary>
    List<string> InstrumentTypes { get; }
    event EventHandler NewInstrumentTypeAdded;
    event EventHandler<SearchCompletedEventArgs> SearchCompleted;
    void UpdateFilterForClient(string client, Func<SymbolSearchResultElement, bool> filter);
    void RemoveSearchClient(string client);
    void Search(string client, string text);
  }

  /// <summary>
  /// Searches the instruments the server lists by symbol and name. Each client (screen) has its own
  /// filter and last search; a new filter runs the client's last search again.
  /// </summary>
  public class SearchService : ISearchService
  {
    private static readonly SearchService s_instance = new SearchService();

    private readonly object m_lock = new object();
    private readonly Dictionary<string, Func<SymbolSearchResultElement, bool>> m_filters = new Dictionary<string, Func<SymbolSearchResultElement, bool>>();
    private readonly Dictionary<string, string> m_lastSearch = new Dictionary<string, string>();
    private readonly HashSet<string> m_knownTypes = new HashSet<string>();

    public static SearchService Instance => s_instance;

    public event EventHandler NewInstrumentTypeAdded;
    public event EventHandler<SearchCompletedEventArgs> SearchCompleted;

    private SearchService()
    {
      InstrumentDefinitionService.Instance.SymbolSearchInstrumentsChanged += OnInstrumentsChanged;
    }

    private IList<SymbolSearchResultElement> Instruments => InstrumentDefinitionService.Instance.GetSymbolSearchInstruments();

    public bool ContainsFutures => Instruments.Any(i => i.IsFuture);
    public bool ContainsEquities => Instruments.Any(i => i.IsEquity);
    public bool ContainsFX => Instruments.Any(i => i.IsForex);
    public bool ContainsOTC => Instruments.Any(i => i.IsOTC);
    public bool ContainsIGMTF => Instruments.Any(i => i.IsIGMTF);

    public List<string> InstrumentTypes =>
      Instruments.Where(i => i.IsOTC).Select(i => i.InstrumentType).Distinct().OrderBy(t => t).ToList();

    public void UpdateFilterForClient(string client, Func<SymbolSearchResultElement, bool> filter)
    {
      string text;
      lock (m_lock)
      {
        m_filters[client] = filter;
        m_lastSearch.TryGetValue(client, out text);
      }
      if (text != null)
        Search(client, text);
    }

    public void RemoveSearchClient(string client)
    {
      lock (m_lock)
      {
        m_filters.Remove(client);
        m_lastSearch.Remove(client);
      }
    }

    /// <summary>Runs the client's search again, as after a change of its filter's settings.</summary>
    public void Research(string client)
    {
      string text;
      lock (m_lock)
        m_lastSearch.TryGetValue(client, out text);
      if (text != null)
        Search(client, text);
    }

    /// <summary>Instruments whose symbol or name contains the text (without regard to case) and that
    /// pass the client's filter; an empty text finds nothing.</summary>
    public void Search(string client, string text)
    {
      Func<SymbolSearchResultElement, bool> filter;
      lock (m_lock)
      {
        m_lastSearch[client] = text ?? string.Empty;
        m_filters.TryGetValue(client, out filter);
      }
      var results = new List<SymbolSearchResultElement>();
      string term = (text ?? string.Empty).Trim();
      if (term.Length > 0)
        results = Instruments.Where(i => (Contains(i.Symbol, term) || Contains(i.Name, term)) && (filter == null || filter(i))).ToList();
      SearchCompleted?.Invoke(this, new SearchCompletedEventArgs(client, text, results));
    }

    private static bool Contains(string value, string term)
    {
      return value != null && value.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    private void OnInstrumentsChanged(object sender, EventArgs e)
    {
      // The first list only seeds the known types; a type seen later is new.
      bool added = false, first;
      lock (m_lock)
      {
        first = m_knownTypes.Count == 0;
        foreach (var type in Instruments.Select(i => i.InstrumentType).Distinct())
          added |= m_knownTypes.Add(type);
      }
      if (added && !first)
        NewInstrumentTypeAdded?.Invoke(this, EventArgs.Empty);
    }
  }
}
