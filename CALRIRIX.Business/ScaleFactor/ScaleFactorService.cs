using System;
using System.Collections.Generic;
using System.Linq;

namespace CALRIRIX.Business.ScaleFactor
{
  /// <summary>The scale factors of instruments (points per price unit), from their definitions.
  /// BeginGetScaleFactor answers from the cache at once and loads the others in the background,
  /// raising ScaleFactorCacheUpdated when they are in.</summary>
  public class ScaleFactorService
  {
    private static readonly ScaleFactorService s_instance = new ScaleFactorService();
    private readonly Dictionary<string, double> m_cache = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);

    public event EventHandler<ScalingFactorUpdatedEventArgs> ScaleFactorCacheUpdated;

    public static ScaleFactorService Instance => s_instance;

    /// <summary>The known factors of the instruments (an alternative's factor stands for the instrument
    /// that names it); the others are fetched and announced by ScaleFactorCacheUpdated.</summary>
    public Dictionary<string, double> BeginGetScaleFactor(List<CALRIRIX.Business.Instruments.SymbolSearchResultElement> instruments,
                                                          Dictionary<string, CALRIRIX.Business.Instruments.SymbolSearchResultElement> alternatives)
    {
      var result = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
      var known = BeginGetScaleFactor(instruments.Select(i => string.IsNullOrEmpty(i.AltInstrument) || !alternatives.ContainsKey(i.AltInstrument) ? i.Symbol : i.AltInstrument));
      foreach (var instrument in instruments)
      {
        double factor;
        string key = string.IsNullOrEmpty(instrument.AltInstrument) || !alternatives.ContainsKey(instrument.AltInstrument) ? instrument.Symbol : instrument.AltInstrument;
        if (known.TryGetValue(key, out factor))
          result[instrument.Symbol] = factor;
      }
      return result;
    }

    public Dictionary<string, double> BeginGetScaleFactor(IEnumerable<string> symbols)
    {
      var known = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
      var missing = new List<string>();
      lock (m_cache)
        foreach (string symbol in symbols)
        {
          double factor;
          if (m_cache.TryGetValue(symbol, out factor))
            known[symbol] = factor;
          else
            missing.Add(symbol);
        }
      if (missing.Count > 0)
        System.Threading.ThreadPool.QueueUserWorkItem(state =>
        {
          foreach (string symbol in missing)
          {
            var instrument = InstrumentDefinitionService.Instance.GetInstrument(symbol);
            if (instrument == null)
              continue;
            lock (m_cache)
              m_cache[symbol] = instrument.ScaleFactorFromFeed;
            ScaleFactorCacheUpdated?.Invoke(this, new ScalingFactorUpdatedEventArgs(symbol, instrument.ScaleFactorFromFeed));
          }
        });
      return known;
    }
  }
}
