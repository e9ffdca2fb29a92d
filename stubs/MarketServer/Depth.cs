// Stand-in for the broker's servers: level-2 prices. Each subscribed symbol has a book of ten price
// levels a side, stepping out a tick at a time from the moving bid and ask of Prices.cs, each level with
// a volume of its own that changes now and then; the working limit orders of Orders.cs rest at their
// prices and add their size left to the level (a level of their own when outside the ten).
//   V with 264=0 MarketDepth (262=id, 263=1 subscribe / 2 unsubscribe, 55=symbol) -> one X per entry of
//      the book (279=0 new), then an X per entry inserted, changed or deleted on every move (279=0/1/2,
//      269=0 bid / 1 offer, 278 entry id, 270 price, 271 size); an unknown symbol gets Y with a Text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class Depth : IServerPart
  {
    private const int Levels = 10;

    private class Book
    {
      public InstrumentData Instrument;
      public int Decimals;
      public Dictionary<string, double[]> Entries = new Dictionary<string, double[]>(); // id -> {side, price, size}
      public readonly Dictionary<double, long> Volumes = new Dictionary<double, long>();
      public readonly HashSet<Tuple<ClientSession, string>> Subscribers = new HashSet<Tuple<ClientSession, string>>(); // session, MDReqID
    }

    private readonly Dictionary<string, Book> m_books = new Dictionary<string, Book>(StringComparer.OrdinalIgnoreCase);
    private readonly Random m_random = new Random();
    private Server m_server;
    private Timer m_timer;

    public void Start(Server server)
    {
      m_server = server;
      Prices.DepthRequest = OnDepthRequest;
      server.SessionClosed += session =>
      {
        lock (m_books)
          foreach (var book in m_books.Values)
            book.Subscribers.RemoveWhere(s => s.Item1 == session);
      };
      m_timer = new Timer(Tick, null, server.TickMilliseconds, server.TickMilliseconds);
    }

    private void OnDepthRequest(ClientSession session, FixMessage msg)
    {
      string symbol = msg.Get(FixTag.Symbol), id = msg.Get(FixTag.MDReqID);
      var instrument = m_server.Data.Find(symbol);
      if (instrument == null)
      {
        var reject = new FixMessage("Y");
        reject.Set(FixTag.MDReqID, id);
        reject.Set(FixTag.Symbol, symbol);
        reject.Set(FixTag.MDReqRejReason, "0");
        reject.Set(FixTag.Text, "Unknown symbol " + symbol);
        session.Send(reject);
        return;
      }
      lock (m_books)
      {
        Book book;
        if (!m_books.TryGetValue(symbol, out book))
        {
          book = m_books[symbol] = new Book { Instrument = instrument };
          book.Decimals = Math.Max(0, (int)Math.Ceiling(-Math.Log10(instrument.TickSize) - 1e-9));
          book.Entries = Build(book);
        }
        if (msg.Get(FixTag.SubscriptionRequestType) == "2")
        {
          book.Subscribers.Remove(Tuple.Create(session, id));
          return;
        }
        book.Subscribers.Add(Tuple.Create(session, id));
        foreach (var entry in book.Entries)
          session.Send(Entry(book, id, "0", entry.Key, entry.Value));
      }
    }

    private void Tick(object state)
    {
      lock (m_books)
        foreach (var book in m_books.Values.Where(b => b.Subscribers.Count > 0))
        {
          var entries = Build(book);
          var changes = new List<KeyValuePair<string, FixMessage>>();
          foreach (var old in book.Entries.Where(e => !entries.ContainsKey(e.Key)))
            changes.Add(new KeyValuePair<string, FixMessage>("2", Entry(book, null, "2", old.Key, old.Value)));
          foreach (var entry in entries)
          {
            double[] old;
            if (!book.Entries.TryGetValue(entry.Key, out old))
              changes.Add(new KeyValuePair<string, FixMessage>("0", Entry(book, null, "0", entry.Key, entry.Value)));
            else if (old[2] != entry.Value[2])
              changes.Add(new KeyValuePair<string, FixMessage>("1", Entry(book, null, "1", entry.Key, entry.Value)));
          }
          book.Entries = entries;
          foreach (var subscriber in book.Subscribers)
            foreach (var change in changes)
            {
              var msg = FixMessage.Parse(change.Value.Encode());
              msg.Set(FixTag.MDReqID, subscriber.Item2);
              subscriber.Item1.Send(msg);
            }
        }
    }

    /// <summary>The book as it is now: entry id ("B"/"A" and the price) -> {0 bid / 1 offer, price, size}.</summary>
    private Dictionary<string, double[]> Build(Book book)
    {
      var entries = new Dictionary<string, double[]>();
      double[] bidAsk = Prices.CurrentBidAsk?.Invoke(book.Instrument.Symbol);
      if (bidAsk == null)
        return entries;
      double tick = book.Instrument.TickSize;
      if (m_random.NextDouble() < 0.5 && book.Volumes.Count > 0)
        book.Volumes.Remove(book.Volumes.Keys.ElementAt(m_random.Next(book.Volumes.Count)));
      for (int i = 0; i < Levels; i++)
      {
        Add(book, entries, 0, bidAsk[0] - i * tick, Volume(book, Math.Round(bidAsk[0] - i * tick, book.Decimals)));
        Add(book, entries, 1, bidAsk[1] + i * tick, Volume(book, Math.Round(bidAsk[1] + i * tick, book.Decimals)));
      }
      foreach (var order in Orders.WorkingLimits?.Invoke(book.Instrument.Symbol) ?? new List<double[]>())
        Add(book, entries, order[0], order[1], (long)order[2]);
      foreach (double price in book.Volumes.Keys.Where(p => !entries.Values.Any(e => e[1] == p)).ToList())
        book.Volumes.Remove(price);
      return entries;
    }

    private long Volume(Book book, double price)
    {
      long volume;
      if (!book.Volumes.TryGetValue(price, out volume))
        book.Volumes[price] = volume = 100 * m_random.Next(1, 100);
      return volume;
    }

    private static void Add(Book book, Dictionary<string, double[]> entries, double side, double price, long size)
    {
      price = Math.Round(price, book.Decimals);
      if (price <= 0)
        return;
      string id = (side == 0 ? "B" : "A") + price.ToString(CultureInfo.InvariantCulture);
      double[] entry;
      if (entries.TryGetValue(id, out entry))
        entry[2] += size;
      else
        entries[id] = new[] { side, price, size };
    }

    private static FixMessage Entry(Book book, string requestId, string action, string id, double[] entry)
    {
      var msg = new FixMessage("X");
      if (requestId != null)
        msg.Set(FixTag.MDReqID, requestId);
      msg.Set(FixTag.Symbol, book.Instrument.Symbol);
      msg.Set(FixTag.MDUpdateAction, action);
      msg.Set(FixTag.MDEntryType, entry[0] == 0 ? "0" : "1");
      msg.Set(FixTag.MDEntryID, id);
      msg.Set(FixTag.MDEntryPx, entry[1].ToString("F" + book.Decimals, CultureInfo.InvariantCulture));
      msg.Set(FixTag.MDEntrySize, entry[2]);
      return msg;
    }
  }
}
