using System;
using System.Collections.Generic;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business.SORLookupService
{
  /// <summary>
  /// The smart order routing nodes of an instrument: the symbols of the venues that trade it, one per
  /// venue, under the instrument's SOR value. Asked of the server once per SOR value (35=US, the SOR
  /// value in SecurityID; answered by one UT per venue symbol, then a UT with LastPositionInStatus=Y).
  /// </summary>
  public class SORLookup
  {
    public const string NodesRequest = "US";
    public const string NodesReply = "UT";

    private readonly Dictionary<string, List<string>> m_nodes = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, List<string>> m_incoming = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, ManualResetEvent> m_pending = new Dictionary<string, ManualResetEvent>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, Action<List<string>>> m_primaryVenueListeners = new Dictionary<string, Action<List<string>>>();
    private readonly Dictionary<string, Action<string>> m_venueListeners = new Dictionary<string, Action<string>>();

    public static SORLookup Instance { get; } = new SORLookup();

    private SORLookup()
    {
      ServerConnection.MessageReceived += OnMessage;
    }

    /// <summary>The venue symbols of a SOR value (empty for none), waiting for the server the first time.</summary>
    public List<string> GetNodes(string sorValue)
    {
      if (string.IsNullOrEmpty(sorValue))
        return new List<string>();
      ManualResetEvent wait;
      lock (m_nodes)
      {
        if (m_nodes.ContainsKey(sorValue))
          return new List<string>(m_nodes[sorValue]);
        if (!m_pending.TryGetValue(sorValue, out wait))
        {
          m_pending[sorValue] = wait = new ManualResetEvent(false);
          m_incoming[sorValue] = new List<string>();
          var msg = new FixMessage(NodesRequest);
          msg.Set(FixTag.SecurityID, sorValue);
          ServerConnection.For(InstrumentDefinitionService.ServerName).Send(msg);
        }
      }
      wait.WaitOne(InstrumentDefinitionService.RequestTimeoutMilliseconds);
      lock (m_nodes)
        return m_nodes.ContainsKey(sorValue) ? new List<string>(m_nodes[sorValue]) : new List<string>();
    }

    /// <summary>The callback hears the new node list when the primary venue of the SOR value changes.</summary>
    public void ListenToChangesOnPrimaryVenue(string sorValue, Action<List<string>> callback)
    {
      lock (m_nodes)
        m_primaryVenueListeners[sorValue ?? string.Empty] = (Action<List<string>>)Delegate.Combine(GetListener(m_primaryVenueListeners, sorValue), callback);
    }

    /// <summary>The callback hears the venue symbol when a venue of the SOR value is removed.</summary>
    public void ListenToChangesOnVenue(string sorValue, Action<string> callback)
    {
      lock (m_nodes)
        m_venueListeners[sorValue ?? string.Empty] = (Action<string>)Delegate.Combine(GetListener(m_venueListeners, sorValue), callback);
    }

    private static T GetListener<T>(Dictionary<string, T> listeners, string sorValue) where T : class
    {
      T listener;
      return listeners.TryGetValue(sorValue ?? string.Empty, out listener) ? listener : null;
    }

    /// <summary>The instrument itself, or for a venue node the instrument whose symbol is its SOR value.</summary>
    public static InstrumentDefinitionClass SymbolObjectToParentInstrument(InstrumentDefinitionClass instrument)
    {
      InstrumentDefinitionClass parent;
      if (instrument == null || string.IsNullOrEmpty(instrument.SOR_Value) || instrument.SOR_Value == instrument.Symbol
          || !InstrumentDefinitionService.Instance.GetInstrument(instrument.SOR_Value, out parent))
        return instrument;
      return parent;
    }

    private void OnMessage(ServerConnection connection, FixMessage msg)
    {
      if (msg.Get(FixTag.MsgType) != NodesReply)
        return;
      string sorValue = msg.Get(FixTag.SecurityID);
      ManualResetEvent wait = null;
      List<string> previous;
      Action<List<string>> primaryVenueListener;
      Action<string> venueListener;
      List<string> nodes;
      lock (m_nodes)
      {
        if (!m_incoming.TryGetValue(sorValue, out nodes))
          m_incoming[sorValue] = nodes = new List<string>();
        if (msg.Get(FixTag.LastPositionInStatus) != "Y")
        {
          nodes.Add(msg.Get(FixTag.Symbol));
          return;
        }
        m_incoming.Remove(sorValue);
        m_nodes.TryGetValue(sorValue, out previous);
        m_nodes[sorValue] = nodes;
        if (m_pending.TryGetValue(sorValue, out wait))
          m_pending.Remove(sorValue);
        primaryVenueListener = GetListener(m_primaryVenueListeners, sorValue);
        venueListener = GetListener(m_venueListeners, sorValue);
      }
      wait?.Set();
      if (previous == null)
        return;
      foreach (string removed in previous.FindAll(n => !nodes.Contains(n)))
        venueListener?.Invoke(removed);
      if (nodes.Count > 0 && (previous.Count == 0 || previous[0] != nodes[0]))
        primaryVenueListener?.Invoke(new List<string>(nodes));
    }
  }
}
