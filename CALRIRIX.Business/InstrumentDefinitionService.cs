/*
 * Fetches instrument definitions from the server with 35=c requests and caches the 35=d answers by
 * symbol, without regard to case. Request sorts each symbol into cached, known not found, already
 * pending or new; only a new one is sent. Pending requests share one wait handle. GetInstrument
 * blocks on that handle up to the timeout and then reads the cache, while BeginGetInstrument
 * returns at once. OnMessage stores the answer, clears the pending entry, signals waiters and
 * raises InstrumentUpdate. After a reconnect every pending symbol is sent again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes.Futures;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business
{
  /// <summary>
  /// Instrument definitions, asked of the server on demand (35=c, answered by 35=d) and cached.
  /// A symbol the server does not know is remembered as not found. Requests still open when the
  /// connection drops are sent again after it is back.
  /// </summary>
  public partial class InstrumentDefinitionService : IInstrumentDefinitionService
  {
    public const string ServerName = "InstrumentDefinition";
    /// <summary>
    /// After this wait GetInstrument gives null, but the request stays pending, so a later answer
    /// still fills the cache.
    /// </summary>
    public static int RequestTimeoutMilliseconds = 5000;

    /// <summary>
    /// Built when the type is first used; its constructor subscribes to the connection's static
    /// events.
    /// </summary>
    private static readonly InstrumentDefinitionService s_instance = new InstrumentDefinitionService();

    private readonly object m_lock = new object();
    private readonly Dictionary<string, InstrumentDefinitionClass> m_cache =
      new Dictionary<string, InstrumentDefinitionClass>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Holds the server's reason text. No code here removes an entry, so a symbol once not found is
    /// not asked for again.
    /// </summary>
    private readonly Dictionary<string, string> m_notFound = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// One handle per open request, shared by every caller waiting on that symbol.
    /// </summary>
    private readonly Dictionary<string, ManualResetEvent> m_pending =
      new Dictionary<string, ManualResetEvent>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Incremented with Interlocked, so each sent message, re-sends included, gets its own
    /// SecurityReqID.
    /// </summary>
    private int m_nextRequestId;

    /// <summary>A definition arrived or a symbol was not found.</summary>
    internal event Action<InstrumentDefinitionUpdate> InstrumentUpdate;

    private InstrumentDefinitionService()
    {
      ServerConnection.MessageReceived += OnMessage;
      ServerConnection.Reconnected += c => Rerequest();
    }

    public static InstrumentDefinitionService Instance => s_instance;

    /// <summary>The definition of a symbol, waiting for the server when it is not cached yet; null when
    /// the server does not know the symbol (or does not answer in time).</summary>
    public InstrumentDefinitionClass GetInstrument(string symbol)
    {
      if (string.IsNullOrEmpty(symbol))
        return null;
      InstrumentDefinitionClass instrument;
      ManualResetEvent wait = Request(symbol, out instrument);
      // A null wait with a null instrument means the symbol is known not found, so there is
      // nothing to wait for.
      if (instrument != null || wait == null)
        return instrument;
      // The wait's result is ignored; the cache decides, so a timeout or a not-found answer both
      // give null.
      wait.WaitOne(RequestTimeoutMilliseconds);
      lock (m_lock)
      {
        m_cache.TryGetValue(symbol, out instrument);
        return instrument;
      }
    }

    /// <summary>The cached definition, or null after asking the server for it (the answer is raised
    /// as an InstrumentDefinitionUpdate).</summary>
    internal InstrumentDefinitionClass BeginGetInstrument(string symbol, out bool notFound)
    {
      InstrumentDefinitionClass instrument;
      // True only for a symbol already known not found; a pending or just-sent request gives false
      // with a null instrument.
      notFound = Request(symbol, out instrument) == null && instrument == null;
      return instrument;
    }

    private ManualResetEvent Request(string symbol, out InstrumentDefinitionClass instrument)
    {
      ManualResetEvent wait;
      lock (m_lock)
      {
        // The check and the adding of the pending entry share one lock, so concurrent first
        // callers send one request; Send runs outside it.
        if (m_cache.TryGetValue(symbol, out instrument))
          return null;
        if (m_notFound.ContainsKey(symbol))
          return null;
        if (m_pending.TryGetValue(symbol, out wait))
          return wait;
        m_pending[symbol] = wait = new ManualResetEvent(false);
      }
      Send(symbol);
      return wait;
    }

    private void Send(string symbol)
    {
      var msg = new FixMessage("c");
      msg.Set(FixTag.SecurityReqID, Interlocked.Increment(ref m_nextRequestId).ToString(CultureInfo.InvariantCulture));
      msg.Set(FixTag.Symbol, symbol);
      ServerConnection.For(ServerName).Send(msg);
    }

    private void Rerequest()
    {
      List<string> symbols;
      // The keys are copied so sending does not hold the lock; entries stay pending until an
      // answer arrives.
      lock (m_lock)
        symbols = new List<string>(m_pending.Keys);
      foreach (string symbol in symbols)
        Send(symbol);
    }

    private void OnMessage(ServerConnection connection, FixMessage msg)
    {
      if (msg.Get(FixTag.MsgType) != "d")
        return;
      string symbol = msg.Get(FixTag.Symbol);
      InstrumentDefinitionClass instrument = null;
      ManualResetEvent wait;
      lock (m_lock)
      {
        // Only response type "1" gives a definition; any other answer records the symbol as not
        // found, with its text.
        if (msg.Get(FixTag.SecurityResponseType) == "1")
          m_cache[symbol] = instrument = FromMessage(msg);
        else
          m_notFound[symbol] = msg.Get(FixTag.Text);
        // The pending entry is matched by the reply's Symbol tag; a reply nobody asked for is
        // still cached.
        if (m_pending.TryGetValue(symbol, out wait))
          m_pending.Remove(symbol);
      }
      // Waiters are signalled after the lock is released; the event is raised for found and
      // not-found answers alike.
      wait?.Set();
      InstrumentUpdate?.Invoke(new InstrumentDefinitionUpdate(symbol, instrument, msg.Get(FixTag.Text)));
    }

    private static InstrumentDefinitionClass FromMessage(FixMessage msg)
    {
      string type = msg.Get(FixTag.InstrumentType);
      string exchange = msg.Get(FixTag.SecurityExchange);
      InstrumentDefinitionClass instrument;
      InstrumentDefinitionType kind;
      switch (type)
      {
        case "Equity":
          instrument = exchange == "LSE" ? new InstrumentDefinitionLSE() : new InstrumentDefinitionEquity();
          kind = InstrumentDefinitionType.EQUITY;
          break;
        case "Future": instrument = new InstrumentDefinitionFuture(); kind = InstrumentDefinitionType.FUTURE; break;
        case "Spread": instrument = new InstrumentDefinitionRSP(); kind = InstrumentDefinitionType.SPREAD; break;
        case "OTC":
        case "Bet":
        // OTC, Bet and HS share the OTC class; Currency also uses it but with the CURRENCY kind,
        // which IsCFD counts too.
        case "HS": instrument = new InstrumentDefinitionOTC(); kind = InstrumentDefinitionType.OTC; break;
        case "Currency": instrument = new InstrumentDefinitionOTC(); kind = InstrumentDefinitionType.CURRENCY; break;
        // Any other type falls back to the base class marked FX.
        default: instrument = new InstrumentDefinitionClass(); kind = InstrumentDefinitionType.FX; break;
      }
      instrument.Type = kind;
      instrument.InstrumentType = type;
      instrument.Symbol = msg.Get(FixTag.Symbol);
      instrument.Name = msg.Get(FixTag.SecurityDesc);
      instrument.Exchange = ExchangeDefinitionService.Get(exchange);
      instrument.Currency = msg.Get(FixTag.Currency);
      instrument.TickSize = msg.GetDouble(FixTag.TickSize);
      double scale = msg.GetDouble(FixTag.ScaleFactor);
      // A NaN scale becomes 1, leaving prices unscaled.
      instrument.ScaleFactorFromFeed = double.IsNaN(scale) ? 1 : scale;
      instrument.PeriodPrompt = msg.Get(FixTag.Period);
      instrument.MarketStatus = msg.Get(FixTag.MarketStatus);
      instrument.SOR_Value = msg.Get(FixTag.SORValue);
      string expiry = msg.Get(FixTag.ExpireDate);
      // Only an eight-character yyyyMMdd value sets ExpiryDate; any other length leaves it null,
      // and eight characters that do not parse as a date make ParseExact throw.
      if (expiry.Length == 8)
        instrument.ExpiryDate = DateTime.ParseExact(expiry, "yyyyMMdd", CultureInfo.InvariantCulture);
      return instrument;
    }
  }
}
