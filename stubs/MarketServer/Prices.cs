// Stand-in for the broker's servers: level-1 prices. Each instrument's price walks randomly from its
// start price on a timer; bid, ask, last, volumes, high, low, open, close, net change and the market
// status are derived from it and pushed to the clients subscribed to the symbol; futures also carry
// implied bid and ask (5040-5043). Each trade is told to Trades.cs.
//   V  MarketDataRequest (262=id, 263=1 subscribe / 2 unsubscribe, 55=symbol) -> W snapshot, then W on
//      every move; an unknown symbol gets Y MarketDataRequestReject with a Text. With 264=0 (the book)
//      the request goes to Depth.cs, with 269=2 (trades) to Trades.cs. Exchanges with data slots
//      (ExchangeSlots.cs) give prices only to the sessions that hold one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class Prices : IServerPart
  {
    private class Quote
    {
      public InstrumentData Instrument;
      public int Decimals;
      public double Mid, Bid, Ask, Last, High, Low, Open, Close;
      public long BidSize, AskSize, LastSize, TotalVolume;
      public readonly HashSet<ClientSession> Subscribers = new HashSet<ClientSession>();
    }

    private readonly Dictionary<string, Quote> m_quotes = new Dictionary<string, Quote>(StringComparer.OrdinalIgnoreCase);
    private readonly Random m_random = new Random();
    private Server m_server;
    private Timer m_timer;
    private ExchangeSlots m_slots;

    /// <summary>The current bid and ask of a symbol (null when unknown), for other parts (orders).</summary>
    public static Func<string, double[]> CurrentBidAsk;

    /// <summary>Takes the requests for a symbol's book (264=0), for the part that keeps the books (depth).</summary>
    public static Action<ClientSession, FixMessage> DepthRequest;

    /// <summary>Takes the requests for a symbol's trades (269=2), for the part that keeps them (trades).</summary>
    public static Action<ClientSession, FixMessage> TradesRequest;

    /// <summary>Told of each trade as the price moves (symbol, price, size), for the part that keeps them (trades).</summary>
    public static Action<string, double, long> Traded;

    public void Start(Server server)
    {
      m_server = server;
      m_slots = new ExchangeSlots(server.Data.SourcePath);
      foreach (var instrument in server.Instruments)
      {
        var q = new Quote { Instrument = instrument };
        q.Decimals = Math.Max(0, (int)Math.Ceiling(-Math.Log10(instrument.TickSize) - 1e-9));
        q.Mid = q.Open = q.Close = q.Last = q.High = q.Low = instrument.StartPrice;
        Derive(q);
        m_quotes[instrument.Symbol] = q;
      }
      CurrentBidAsk = symbol =>
      {
        lock (m_quotes)
        {
          Quote q;
          return m_quotes.TryGetValue(symbol, out q) ? new[] { q.Bid, q.Ask } : null;
        }
      };
      server.RegisterHandler("V", OnMarketDataRequest);
      server.SessionClosed += session =>
      {
        lock (m_quotes)
          foreach (var q in m_quotes.Values)
            q.Subscribers.Remove(session);
        m_slots.Release(session);
      };
      m_timer = new Timer(Tick, null, server.TickMilliseconds, server.TickMilliseconds);
    }

    private void OnMarketDataRequest(ClientSession session, FixMessage msg)
    {
      if (msg.Get(FixTag.MarketDepth) == "0" && DepthRequest != null)
      {
        DepthRequest(session, msg);
        return;
      }
      if (msg.Get(FixTag.MDEntryType) == "2" && TradesRequest != null)
      {
        TradesRequest(session, msg);
        return;
      }
      string symbol = msg.Get(FixTag.Symbol);
      Quote q;
      FixMessage snapshot = null;
      ClientSession takenOver;
      var lost = new List<FixMessage>();
      lock (m_quotes)
      {
        if (!m_quotes.TryGetValue(symbol, out q))
        {
          var reject = new FixMessage("Y");
          reject.Set(FixTag.MDReqID, msg.Get(FixTag.MDReqID));
          reject.Set(FixTag.Symbol, symbol);
          reject.Set(FixTag.MDReqRejReason, "0"); // unknown symbol
          reject.Set(FixTag.Text, "Unknown symbol " + symbol);
          session.Send(reject);
          return;
        }
        if (msg.Get(FixTag.SubscriptionRequestType) == "2")
        {
          q.Subscribers.Remove(session);
          return;
        }
        bool again = !q.Subscribers.Add(session);
        snapshot = m_slots.Request(session, q.Instrument.Exchange, again, out takenOver) ? ToMessage(q) : NoPrices(q);
        if (takenOver != null)
          foreach (var other in m_quotes.Values)
            if (other.Instrument.Exchange == q.Instrument.Exchange && other.Subscribers.Contains(takenOver))
              lost.Add(NoPrices(other));
      }
      snapshot.Set(FixTag.MDReqID, msg.Get(FixTag.MDReqID));
      session.Send(m_slots.Mark(session, snapshot));
      foreach (var message in lost)
        takenOver.Send(m_slots.Mark(takenOver, message));
    }

    private void Tick(object state)
    {
      var pushes = new List<KeyValuePair<ClientSession[], FixMessage>>();
      lock (m_quotes)
      {
        foreach (var q in m_quotes.Values)
        {
          if (q.Instrument.Status != "Open")
            continue;
          Move(q);
          var sessions = q.Subscribers.Where(s => m_slots.Has(s, q.Instrument.Exchange)).ToArray();
          if (sessions.Length > 0)
            pushes.Add(new KeyValuePair<ClientSession[], FixMessage>(sessions, ToMessage(q)));
        }
      }
      foreach (var push in pushes)
        foreach (var session in push.Key)
          session.Send(m_slots.Mark(session, push.Value));
    }

    private void Move(Quote q)
    {
      double tick = q.Instrument.TickSize;
      // a step of -3..+3 ticks, scaled so that larger prices move a few basis points at most
      double ticksPerStep = Math.Max(1, Math.Round(q.Mid * 0.0004 / tick));
      int steps = m_random.Next(-3, 4);
      q.Mid = Math.Max(tick * 2, q.Mid + steps * ticksPerStep * tick / 3);
      Derive(q);
      if (m_random.NextDouble() < 0.6)
      {
        q.Last = m_random.Next(2) == 0 ? q.Bid : q.Ask;
        q.LastSize = 100 * m_random.Next(1, 50);
        q.TotalVolume += q.LastSize;
        q.High = Math.Max(q.High, q.Last);
        q.Low = Math.Min(q.Low, q.Last);
        Traded?.Invoke(q.Instrument.Symbol, q.Last, q.LastSize);
      }
    }

    private void Derive(Quote q)
    {
      double tick = q.Instrument.TickSize;
      int spreadTicks = 1 + m_random.Next(3);
      q.Bid = Round(Math.Floor((q.Mid - spreadTicks * tick / 2) / tick + 1e-9) * tick, q.Decimals);
      q.Ask = Round(q.Bid + spreadTicks * tick, q.Decimals);
      q.BidSize = 100 * m_random.Next(1, 100);
      q.AskSize = 100 * m_random.Next(1, 100);
    }

    private static double Round(double value, int decimals)
    {
      return Math.Round(value, Math.Min(decimals, 15));
    }

    /// <summary>A W without prices, for a session that has no slot of the symbol's exchange.</summary>
    private static FixMessage NoPrices(Quote q)
    {
      var msg = new FixMessage("W");
      msg.Set(FixTag.Symbol, q.Instrument.Symbol);
      return msg;
    }

    private static FixMessage ToMessage(Quote q)
    {
      var msg = new FixMessage("W");
      msg.Set(FixTag.Symbol, q.Instrument.Symbol);
      msg.Set(FixTag.BidPx, Text(q.Bid, q.Decimals));
      msg.Set(FixTag.OfferPx, Text(q.Ask, q.Decimals));
      msg.Set(FixTag.BidSize, q.BidSize.ToString(CultureInfo.InvariantCulture));
      msg.Set(FixTag.OfferSize, q.AskSize.ToString(CultureInfo.InvariantCulture));
      if (q.Instrument.Type == "Future")
      {
        // implied from the calendar spreads: a tick outside the outright touch, with sizes of its own
        msg.Set(FixTag.ImpliedBidPx, Text(q.Bid - q.Instrument.TickSize, q.Decimals));
        msg.Set(FixTag.ImpliedOfferPx, Text(q.Ask + q.Instrument.TickSize, q.Decimals));
        msg.Set(FixTag.ImpliedBidSize, (q.BidSize / 2).ToString(CultureInfo.InvariantCulture));
        msg.Set(FixTag.ImpliedOfferSize, (q.AskSize / 2).ToString(CultureInfo.InvariantCulture));
      }
      msg.Set(FixTag.MidPx, Text((q.Bid + q.Ask) / 2, q.Decimals + 1));
      msg.Set(FixTag.PublishedSpread, Text(q.Ask - q.Bid, q.Decimals));
      msg.Set(FixTag.LastPx, Text(q.Last, q.Decimals));
      msg.Set(FixTag.LastShares, q.LastSize.ToString(CultureInfo.InvariantCulture));
      msg.Set(FixTag.TotalVolumeTraded, q.TotalVolume.ToString(CultureInfo.InvariantCulture));
      msg.Set(FixTag.HighPx, Text(q.High, q.Decimals));
      msg.Set(FixTag.LowPx, Text(q.Low, q.Decimals));
      msg.Set(FixTag.OpeningPx, Text(q.Open, q.Decimals));
      msg.Set(FixTag.PrevClosePx, Text(q.Close, q.Decimals));
      msg.Set(FixTag.NetChgPrevDay, Text(q.Last - q.Close, q.Decimals));
      msg.Set(FixTag.PercentNetChange, Text(100 * (q.Last - q.Close) / q.Close, 2));
      msg.Set(FixTag.ScaleFactor, q.Instrument.ScaleFactor);
      msg.Set(FixTag.MarketStatus, q.Instrument.Status);
      if (q.Instrument.Period != "")
        msg.Set(FixTag.Period, q.Instrument.Period);
      return msg;
    }

    private static string Text(double value, int decimals)
    {
      return Round(value, decimals).ToString("F" + Math.Min(decimals, 15), CultureInfo.InvariantCulture);
    }
  }
}
