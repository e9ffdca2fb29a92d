/*
 * Remembers orders over a sliding time window so that a repeat of the same order can be spotted.
 * Add stamps each order with UtcNow. Count and Contains first drop the entries older than
 * TimeWindow, so Add alone never prunes. Add, Clear, Contains and Count each lock the list, and
 * RemoveOld runs only inside those locks.
 */
using System;
using System.Collections.Generic;
using L2AutoTradeCommn;

namespace L2AutoTrade
{
  /// <summary>The orders added within the last TimeWindow. Contains looks for the same order: the same
  /// account, symbol, side, quantity, prices, order type, time in force and expiry.</summary>
  public class TimeConstrainedOrdersColl
  {
    private readonly LinkedList<KeyValuePair<DateTime, OrderValue>> m_orders = new LinkedList<KeyValuePair<DateTime, OrderValue>>();

    public TimeSpan TimeWindow { get; set; }

    public int Count
    {
      get
      {
        lock (m_orders)
        {
          RemoveOld();
          return m_orders.Count;
        }
      }
    }

    public void Add(OrderValue order)
    {
      lock (m_orders)
        m_orders.AddLast(new KeyValuePair<DateTime, OrderValue>(DateTime.UtcNow, order));
    }

    public bool Contains(OrderValue order)
    {
      lock (m_orders)
      {
        RemoveOld();
        foreach (var entry in m_orders)
        {
          OrderValue o = entry.Value;
          if (o.Account == order.Account && o.Symbol == order.Symbol && o.Side == order.Side && o.OrderQty == order.OrderQty && o.Price == order.Price
              && o.StopPx == order.StopPx && o.OrdType == order.OrdType && o.TimeInForce == order.TimeInForce && o.ExpireTime == order.ExpireTime)
            return true;
        }
        return false;
      }
    }

    public void Clear()
    {
      lock (m_orders)
        m_orders.Clear();
    }

    private void RemoveOld()
    {
      DateTime start = DateTime.UtcNow - TimeWindow;
      // Entries are appended as they are stamped, so pruning from the front stops at the first
      // entry inside the window. For example, with a 5-second window checked at 12:00:10, entries
      // from before 12:00:05 go, and one stamped exactly 12:00:05 stays.
      while (m_orders.Count > 0 && m_orders.First.Value.Key < start)
        m_orders.RemoveFirst();
    }
  }
}
