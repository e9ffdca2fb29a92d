// Stand-in for the broker's servers: the user's exchange data slots, kept for Prices.cs. An exchange of
// marketdata.xml with slots="N" gives its level-1 prices to at most N sessions at once (no attribute: no
// limit). A session asking for a symbol of an exchange whose slots are taken gets no prices of it; one
// asking again for a symbol it has (a re-subscription) takes over the slot that was taken longest ago.
// Every W a session receives carries the state of its slots until it has them again:
//   5040 ExchangeSlotExpired=Y  a slot of it was taken over, or it has none (then with 5041=Y as well)
//   5041 NoSlotAvailable=Y      it asked for an exchange whose slots were all taken
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class ExchangeSlots
  {
    private readonly Dictionary<string, int> m_slots = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, List<ClientSession>> m_holders = new Dictionary<string, List<ClientSession>>(StringComparer.OrdinalIgnoreCase);
    /// <summary>Per session, the exchanges it lacks a slot of: true when none was free, false when taken over.</summary>
    private readonly Dictionary<ClientSession, Dictionary<string, bool>> m_missing = new Dictionary<ClientSession, Dictionary<string, bool>>();

    public ExchangeSlots(string dataPath)
    {
      foreach (var e in XDocument.Load(dataPath).Root.Element("Exchanges")?.Elements("Exchange") ?? Enumerable.Empty<XElement>())
        if (e.Attribute("slots") != null)
        {
          m_slots[(string)e.Attribute("id")] = (int)e.Attribute("slots");
          m_holders[(string)e.Attribute("id")] = new List<ClientSession>();
        }
    }

    /// <summary>Whether the session may have the exchange's prices after asking (again: a re-subscription);
    /// taken over: the session that lost its slot to it, or null.</summary>
    public bool Request(ClientSession session, string exchange, bool again, out ClientSession takenOver)
    {
      takenOver = null;
      int slots;
      if (!m_slots.TryGetValue(exchange, out slots))
        return true;
      lock (m_holders)
      {
        var holders = m_holders[exchange];
        if (holders.Contains(session))
          return true;
        if (holders.Count >= slots)
        {
          if (!again || slots == 0)
          {
            Missing(session)[exchange] = true;
            return false;
          }
          takenOver = holders[0];
          holders.RemoveAt(0);
          Missing(takenOver)[exchange] = false;
        }
        holders.Add(session);
        Missing(session).Remove(exchange);
        return true;
      }
    }

    public bool Has(ClientSession session, string exchange)
    {
      lock (m_holders)
        return !m_holders.ContainsKey(exchange) || m_holders[exchange].Contains(session);
    }

    /// <summary>The message as the session gets it: a copy with the flags when it lacks a slot.</summary>
    public FixMessage Mark(ClientSession session, FixMessage msg)
    {
      Dictionary<string, bool> missing;
      bool noSlot;
      lock (m_holders)
      {
        if (!m_missing.TryGetValue(session, out missing) || missing.Count == 0)
          return msg;
        noSlot = missing.ContainsValue(true);
      }
      var copy = FixMessage.Parse(msg.Encode());
      copy.Set(FixTag.ExchangeSlotExpired, "Y");
      if (noSlot)
        copy.Set(FixTag.NoSlotAvailable, "Y");
      return copy;
    }

    public void Release(ClientSession session)
    {
      lock (m_holders)
      {
        foreach (var holders in m_holders.Values)
          holders.Remove(session);
        m_missing.Remove(session);
      }
    }

    private Dictionary<string, bool> Missing(ClientSession session)
    {
      Dictionary<string, bool> missing;
      if (!m_missing.TryGetValue(session, out missing))
        m_missing[session] = missing = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
      return missing;
    }
  }
}
