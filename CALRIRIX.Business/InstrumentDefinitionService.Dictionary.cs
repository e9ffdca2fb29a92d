/*
 * Keeps the full instrument list the server offers over REST, patches it from a background thread
 * that keeps asking for updates past the last sequence seen, and drops expired instruments on a
 * one-minute timer while at least one screen has started the expiry service. The list, the three
 * update handler fields, the poller and the expiry counter and timer are all guarded by
 * m_listLock. The code here never edits the list in place but swaps in a new one. Subscribing to
 * any update event starts the poller. Applying an update also evicts the symbol's cached
 * definition, so the next GetInstrument asks the server again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CALRIRIX.Business.Instruments;
using CALRIRIX.Business.Rest;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.Protobuf.Models;

namespace CALRIRIX.Business
{
  public interface IInstrumentDefinitionService
  {
    /// <summary>The alternative instruments the elements name, by symbol.</summary>
    Dictionary<string, SymbolSearchResultElement> GetALTMappings(List<SymbolSearchResultElement> elements);
    /// <summary>The instruments that route the elements' orders, by the element's symbol.</summary>
    Dictionary<string, SymbolSearchResultElement> GetSORMappings(List<SymbolSearchResultElement> elements);
  }

  /// <summary>The instrument universe the server lists (REST), its live additions, removals and
  /// changes, and the expiry of instruments while a screen runs the expiry service.</summary>
  public partial class InstrumentDefinitionService
  {
    private readonly object m_listLock = new object();
    /// <summary>
    /// Null until the first successful fetch; a failed fetch leaves it null, so the next call
    /// fetches again.
    /// </summary>
    private List<SymbolSearchResultElement> m_universe;
    private EventHandler<InstrumentUpdate> m_added, m_removed, m_modified;
    private Thread m_updatePoller;
    /// <summary>
    /// Highest update sequence seen so far; only the poller thread reads and writes it, so it sits
    /// outside the lock.
    /// </summary>
    private long m_lastSequence = -1;
    private System.Threading.Timer m_expiryTimer;
    /// <summary>
    /// The number of StartInstrumentExpiryService calls not yet matched by a stop.
    /// </summary>
    private int m_expiryUsers;
    /// <summary>
    /// Lower bound of the expiry window; each check covers the time since the last check up to now.
    /// </summary>
    private DateTime m_lastExpiryCheck;

    /// <summary>Raised when the listed universe changed (loaded or updated).</summary>
    public event EventHandler SymbolSearchInstrumentsChanged;

    /// <summary>Raised with the symbols of instruments that expired while the expiry service ran.</summary>
    public event EventHandler<List<string>> InstrumentsExpired;

    public event EventHandler<InstrumentUpdate> InstrumentUpdateEventAdded
    {
      // Any subscription starts the poller, which starts only once; nothing here stops it when
      // handlers are removed.
      add { lock (m_listLock) m_added += value; StartUpdatePoller(); }
      remove { lock (m_listLock) m_added -= value; }
    }

    public event EventHandler<InstrumentUpdate> InstrumentUpdateEventRemoved
    {
      add { lock (m_listLock) m_removed += value; StartUpdatePoller(); }
      remove { lock (m_listLock) m_removed -= value; }
    }

    public event EventHandler<InstrumentUpdate> InstrumentUpdateEventModified
    {
      add { lock (m_listLock) m_modified += value; StartUpdatePoller(); }
      remove { lock (m_listLock) m_modified -= value; }
    }

    public bool GetInstrument(string symbol, out InstrumentDefinitionClass definition)
    {
      definition = GetInstrument(symbol);
      return definition != null;
    }

    /// <summary>Every instrument the server lists, fetched once and kept current by the updates.</summary>
    public IList<SymbolSearchResultElement> GetSymbolSearchInstruments()
    {
      lock (m_listLock)
        if (m_universe != null)
          return m_universe;
      // The request runs outside the lock, so two first callers can both fetch; the later
      // assignment wins.
      List<SymbolSearchResultElement> list;
      try
      {
        list = RestClient.Get("instruments", InstrumentList.Parser).Instruments.Select(ToElement).ToList();
      }
      catch (Exception ex)
      {
        Logger.LogError("Instrument list request failed", ex);
        // The empty list is not stored and no change event is raised, so the next call tries
        // again.
        return new List<SymbolSearchResultElement>();
      }
      lock (m_listLock)
        m_universe = list;
      SymbolSearchInstrumentsChanged?.Invoke(this, EventArgs.Empty);
      return list;
    }

    public static SymbolSearchResultElement ToElement(Instrument instrument)
    {
      return new SymbolSearchResultElement
      {
        Symbol = instrument.Identifier?.Value,
        Name = instrument.SecurityDescription,
        Exchange = instrument.Exchange,
        InstrumentType = instrument.InstrumentType,
        CurrencyISOCode = instrument.Currency,
        DisplayIsin = instrument.Isin,
        TickSize = instrument.TickSize,
        ExpiryDate = DateTime.TryParseExact(instrument.ExpiryDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var expiry)
          ? expiry.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture) : string.Empty,
      };
    }

    public Dictionary<string, SymbolSearchResultElement> GetALTMappings(List<SymbolSearchResultElement> elements)
    {
      // Keys match without regard to case, so alternatives named in two cases share one entry.
      var result = new Dictionary<string, SymbolSearchResultElement>(StringComparer.OrdinalIgnoreCase);
      var universe = GetSymbolSearchInstruments();
      foreach (var alt in elements.Where(e => !string.IsNullOrEmpty(e.AltInstrument)).Select(e => e.AltInstrument).Distinct())
      {
        var found = universe.FirstOrDefault(i => string.Equals(i.Symbol, alt, StringComparison.OrdinalIgnoreCase));
        if (found != null)
          result[alt] = found;
      }
      return result;
    }

    /// <summary>The server routes no instrument through another, so no element has one.</summary>
    public Dictionary<string, SymbolSearchResultElement> GetSORMappings(List<SymbolSearchResultElement> elements)
    {
      return new Dictionary<string, SymbolSearchResultElement>(StringComparer.OrdinalIgnoreCase);
    }

    public void StartInstrumentExpiryService()
    {
      lock (m_listLock)
      {
        // Only the first user creates the timer; it first fires after 60 s and then every 60 s.
        // Later calls just count.
        if (m_expiryUsers++ > 0)
          return;
        // The window starts now, so instruments that expired before the service started are not
        // reported.
        m_lastExpiryCheck = DateTime.Now;
        m_expiryTimer = new System.Threading.Timer(state => CheckExpiries(), null, 60000, 60000);
      }
    }

    public void StopInstrumentExpiryService()
    {
      lock (m_listLock)
      {
        // A stop with no users is ignored; only the stop that brings the count to zero disposes
        // the timer.
        if (m_expiryUsers == 0 || --m_expiryUsers > 0)
          return;
        m_expiryTimer.Dispose();
        m_expiryTimer = null;
      }
    }

    /// <summary>Instruments whose expiry date passed since the last check leave the universe.</summary>
    private void CheckExpiries()
    {
      var now = DateTime.Now;
      List<string> expired;
      lock (m_listLock)
      {
        // With no list yet the window still moves on, so expiries in that time are never reported.
        if (m_universe == null) { m_lastExpiryCheck = now; return; }
        // An instrument expires when the midnight after its expiry date falls in (last check,
        // now]. With the last check at 23:59:30 and now at 00:00:30, an instrument dated the day
        // that just ended is reported. Each midnight falls in one window only, so it is reported
        // once.
        expired = m_universe.Where(i => DateTime.TryParseExact(i.ExpiryDate, "dd-MMM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
                                        && d.AddDays(1) > m_lastExpiryCheck && d.AddDays(1) <= now).Select(i => i.Symbol).ToList();
        m_lastExpiryCheck = now;
        if (expired.Count > 0)
          m_universe = m_universe.Where(i => !expired.Contains(i.Symbol)).ToList();
      }
      // Raised outside the lock, on the timer's thread.
      if (expired.Count > 0)
        InstrumentsExpired?.Invoke(this, expired);
    }

    private void StartUpdatePoller()
    {
      lock (m_listLock)
      {
        // The check and creation share the lock, so concurrent subscribers create one thread only.
        if (m_updatePoller != null)
          return;
        m_updatePoller = new Thread(PollUpdates) { IsBackground = true, Name = "instrument updates" };
      }
      m_updatePoller.Start();
    }

    /// <summary>Waits on the server for instrument updates after the last one seen and raises them.</summary>
    private void PollUpdates()
    {
      while (true)
      {
        try
        {
          // Asks only for updates after the highest sequence seen; after a failure the same
          // request is repeated a second later.
          var list = RestClient.Get("instrumentupdates?after=" + m_lastSequence.ToString(CultureInfo.InvariantCulture), InstrumentUpdateList.Parser);
          foreach (var update in list.Updates)
          {
            // Max keeps the sequence from moving back if updates come out of order.
            m_lastSequence = Math.Max(m_lastSequence, update.Sequence);
            if (update.Instrument == null)
              continue;   // the server's current sequence, when this poller starts
            // The list is patched before handlers run, so they see the changed universe.
            ApplyToUniverse(update);
            EventHandler<InstrumentUpdate> handler;
            // No old path means added, no new path means removed, both mean modified. The handler
            // is read under the lock and invoked outside it, on the poller thread.
            lock (m_listLock)
              handler = string.IsNullOrEmpty(update.OldHierarchyPath) ? m_added
                : string.IsNullOrEmpty(update.HierarchyPath) ? m_removed : m_modified;
            handler?.Invoke(this, update);
          }
        }
        catch (Exception ex)
        {
          // An exception thrown by a handler also lands here and ends that batch.
          Logger.Log(LogLevel.DEBUG, "Instrument update poll failed", ex);
          Thread.Sleep(1000);
        }
      }
    }

    private void ApplyToUniverse(InstrumentUpdate update)
    {
      string symbol = update.Instrument.Identifier?.Value;
      lock (m_listLock)
      {
        // Before the first fetch there is no list to patch, and the update is not kept.
        if (m_universe == null)
          return;
        // Every entry of the symbol is dropped, without regard to case, and a new element is added
        // only when the update has a hierarchy path: a removal drops it, a change replaces it.
        var list = m_universe.Where(i => !string.Equals(i.Symbol, symbol, StringComparison.OrdinalIgnoreCase)).ToList();
        if (!string.IsNullOrEmpty(update.HierarchyPath))
          list.Add(ToElement(update.Instrument));
        m_universe = list;
      }
      // The cache has its own lock in the other partial; the two locks are never held together
      // here.
      lock (m_lock)
        m_cache.Remove(symbol);
      SymbolSearchInstrumentsChanged?.Invoke(this, EventArgs.Empty);
    }
  }
}
