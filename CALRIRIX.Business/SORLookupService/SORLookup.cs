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
      bool answered = wait.WaitOne(InstrumentDefinitionService.RequestTimeoutMilliseconds);
      lock (m_nodes)
      {
        if (!answered)
        {
          m_pending.Remove(sorValue);
          m_incoming.Remove(sorValue);
        }
        return m_nodes.ContainsKey(sorValue) ? new List<string>(m_nodes[sorValue]) : new List<string>();
      }
    }

    /// <summary>Venues do not change while the program runs (the server sends no venue updates), so
    /// the callback is not called.</summary>
    public void ListenToChangesOnPrimaryVenue(string sorValue, Action<List<string>> callback)
    {
    }

    /// <summary>As ListenToChangesOnPrimaryVenue: no venue is removed while the program runs.</summary>
    public void ListenToChangesOnVenue(string sorValue, Action<string> callback)
    {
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
      ManualResetEvent wait;
      lock (m_nodes)
      {
        List<string> nodes;
        if (!m_incoming.TryGetValue(sorValue, out nodes))
          return;
        if (msg.Get(FixTag.LastPositionInStatus) != "Y")
        {
          nodes.Add(msg.Get(FixTag.Symbol));
          return;
        }
        m_incoming.Remove(sorValue);
        m_nodes[sorValue] = nodes;
        m_pending.TryGetValue(sorValue, out wait);
        m_pending.Remove(sorValue);
      }
      wait?.Set();
    }
  }
}
