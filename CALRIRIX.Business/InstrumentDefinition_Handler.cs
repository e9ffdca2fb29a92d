using System;
using System.Collections.Generic;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.Business
{
  /// <summary>A screen's instruments: AddInstrument gives the cached definition at once, or null and
  /// raises InstrumentUpdateEvent when the server's answer (or its "not found") arrives.</summary>
  public class InstrumentDefinition_Handler : IDisposable
  {
    public enum InstrumentRangeSearch
    {
      /// <summary>The symbol exactly as given.</summary>
      BySymbol,
      /// <summary>The instrument named by the symbol's primary name; the server resolves symbols
      /// without regard to case.</summary>
      BySamePrimaryName
    }

    private readonly InstrumentDefinitionService m_service;
    private readonly HashSet<string> m_symbols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    private bool m_disposed;

    public event SingleParamDelegate<IUpdate> InstrumentUpdateEvent;

    public InstrumentDefinition_Handler() : this(InstrumentDefinitionService.Instance)
    {
    }

    public InstrumentDefinition_Handler(InstrumentDefinitionService service)
    {
      m_service = service;
      m_service.InstrumentUpdate += OnInstrumentUpdate;
    }

    public InstrumentDefinitionClass AddInstrument(string symbol)
    {
      return AddInstrument(symbol, InstrumentRangeSearch.BySymbol);
    }

    public InstrumentDefinitionClass AddInstrument(string symbol, InstrumentRangeSearch range)
    {
      if (string.IsNullOrEmpty(symbol))
        return null;
      lock (m_symbols)
        m_symbols.Add(symbol);
      bool notFound;
      return m_service.BeginGetInstrument(symbol, out notFound);
    }

    public void ClearInstruments()
    {
      lock (m_symbols)
        m_symbols.Clear();
    }

    private void OnInstrumentUpdate(InstrumentDefinitionUpdate update)
    {
      lock (m_symbols)
        if (!m_symbols.Contains(update.Symbol))
          return;
      InstrumentUpdateEvent?.Invoke(update);
    }

    public void Dispose()
    {
      if (m_disposed)
        return;
      m_disposed = true;
      m_service.InstrumentUpdate -= OnInstrumentUpdate;
      ClearInstruments();
    }
  }
}
