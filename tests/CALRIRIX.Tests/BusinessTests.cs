/*
 * These tests cover the business layer against the shared market server fixture: instrument
 * lookup, level-one price subscriptions, reconnection, account details and FIX encoding. Price
 * handlers deliver batches on their own threads into a Recorder. The Recorder stores the batches
 * under a lock and pulses waiters, so a test can block until a condition over all updates so far
 * holds, or until a timeout passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes.Futures;
using CALRIRIX.Business.Pricing.Common;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using Xunit;

namespace CALRIRIX.Tests
{
  [Collection(MarketServerCollection.Name)]
  public class BusinessTests
  {
    private readonly MarketServerFixture m_server;

    public BusinessTests(MarketServerFixture server)
    {
      m_server = server;
    }

    private class Recorder
    {
      private readonly List<PriceUpdateL1> m_updates = new List<PriceUpdateL1>();

      public void OnUpdates(List<PriceUpdateL1> updates)
      {
        lock (m_updates)
        {
          m_updates.AddRange(updates);
          // PulseAll under the same lock wakes every WaitFor blocked on m_updates, so each can
          // re-check its condition.
          Monitor.PulseAll(m_updates);
        }
      }

      public int Count { get { lock (m_updates) return m_updates.Count; } }

      public PriceUpdateL1[] Updates { get { lock (m_updates) return m_updates.ToArray(); } }

      /// <summary>
      /// The condition is tested on a snapshot while holding the lock. Monitor.Wait releases the
      /// lock while blocked and waits only for the time left, so the total never passes the
      /// deadline. With the default 8000 ms, a batch at 3 s triggers a recheck with about 5 s still
      /// allowed.
      /// </summary>
      public bool WaitFor(Func<PriceUpdateL1[], bool> condition, int milliseconds = 8000)
      {
        var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
        lock (m_updates)
        {
          while (!condition(m_updates.ToArray()))
          {
            var left = end - DateTime.UtcNow;
            if (left <= TimeSpan.Zero)
              return false;
            Monitor.Wait(m_updates, left);
          }
          return true;
        }
      }
    }

    private static bool Moved(PriceUpdateL1[] updates)
    {
      // Updates without L1 data, such as error answers, are skipped. For example, mids of 1.0850,
      // 1.0850 and 1.0851 give two distinct values, so this returns true.
      return updates.Where(u => u.L1 != null).Select(u => u.L1.MidPrice).Distinct().Count() >= 2;
    }

    [Fact]
    public void InstrumentIsResolvedWithItsFieldsAndAnUnknownSymbolIsNotFound()
    {
      var future = InstrumentDefinitionService.Instance.GetInstrument("FDAXM5");
      Assert.IsType<InstrumentDefinitionFuture>(future);
      Assert.Equal("DAX Future Jun 2025", future.Name);
      Assert.Equal("EUREX", future.Exchange.ExchangeID);
      Assert.Equal("EUR", future.Currency);
      Assert.Equal(new DateTime(2025, 6, 20), future.ExpiryDate);
      // VOD.L prices are formatted to two decimals, so 72.5 becomes "72.50".
      Assert.Equal("72.50", InstrumentDefinitionService.Instance.GetInstrument("VOD.L").FormatPriceAsString(72.5));

      var updates = new List<IUpdate>();
      using (var handler = new InstrumentDefinition_Handler())
      {
        handler.InstrumentUpdateEvent += u => { lock (updates) updates.Add(u); };
        // The unknown symbol gives null at once, and the not-found answer arrives later as an
        // event. SpinUntil's result is not checked; Assert.Single below fails if nothing came
        // within 5 s.
        Assert.Null(handler.AddInstrument("NO.SUCH.SYMBOL"));
        SpinWait.SpinUntil(() => { lock (updates) return updates.Count > 0; }, 5000);
      }
      var notFound = Assert.IsType<InstrumentDefinitionUpdate>(Assert.Single(updates));
      Assert.True(notFound.Deleted);
      Assert.Contains("Unknown symbol", notFound.Text);
      // The not-found answer leaves nothing in the service for that symbol.
      Assert.Null(InstrumentDefinitionService.Instance.GetInstrument("NO.SUCH.SYMBOL"));
    }

    [Fact]
    public void TwoHandlersOnOneSymbolBothGetMovingPricesAndRemovingOneKeepsTheOther()
    {
      var first = new Recorder();
      var second = new Recorder();
      using (var handlerA = new PriceHandlerL1(first.OnUpdates))
      using (var handlerB = new PriceHandlerL1(second.OnUpdates))
      {
        handlerA.AddInterest("EURUSD", "");
        handlerB.AddInterest("EURUSD", "");
        Assert.True(first.WaitFor(Moved), "first handler saw no moving prices");
        Assert.True(second.WaitFor(Moved), "second handler saw no moving prices");
        Assert.All(first.Updates, u => Assert.Equal(SubscriptionStatus.TrafficOK, u.SubscriptionDetails.Status));
        Assert.All(first.Updates, u => Assert.True(u.L1.BestBid < u.L1.BestAsk));

        handlerA.RemoveInterest("EURUSD");
        // The pause lets batches already in flight for handlerA arrive before the counts are
        // taken. After that, first must stay still while second gains three more updates.
        Thread.Sleep(300);
        int firstCount = first.Count;
        int secondCount = second.Count;
        Assert.True(second.WaitFor(u => u.Length >= secondCount + 3), "second handler lost its prices");
        Assert.Equal(firstCount, first.Count);
      }
    }

    [Fact]
    public void UnknownSymbolSubscriptionIsAnsweredWithAnError()
    {
      var recorder = new Recorder();
      using (var handler = new PriceHandlerL1(recorder.OnUpdates))
      {
        handler.AddInterest("NO.SUCH.SYMBOL", "");
        Assert.True(recorder.WaitFor(u => u.Length > 0));
        var update = recorder.Updates[0];
        // The answer to an unknown symbol carries no L1 data, only a NotFound status.
        Assert.Null(update.L1);
        Assert.Equal(SubscriptionStatus.NotFound, update.SubscriptionDetails.Status);
      }
    }

    [Fact]
    public void DroppedConnectionIsReestablishedAndSubscriptionsComeBack()
    {
      var recorder = new Recorder();
      var reconnected = new ManualResetEvent(false);
      // Reconnected is a static event, so the handler is detached in finally to keep it out of
      // later tests.
      Action<ServerConnection> onReconnected = c => reconnected.Set();
      ServerConnection.Reconnected += onReconnected;
      try
      {
        using (var handler = new PriceHandlerL1(recorder.OnUpdates))
        {
          handler.AddInterest("GBPUSD", "");
          Assert.True(recorder.WaitFor(u => u.Length > 0));

          m_server.DropConnections();
          Assert.True(reconnected.WaitOne(10000), "no reconnection");
          int countAtReconnect = recorder.Count;
          // Three updates past the count at reconnection show the subscription resumed on the new
          // connection.
          Assert.True(recorder.WaitFor(u => u.Length >= countAtReconnect + 3), "subscription did not come back");
        }
      }
      finally
      {
        ServerConnection.Reconnected -= onReconnected;
      }
    }

    [Fact]
    public void AccountDetailsComeFromTheServer()
    {
      var accounts = AccountManager.Instance;
      Assert.Equal("ACC001", accounts.Account);
      Assert.Equal("ACC001", UserManager.AccountStatic);
      Assert.True(accounts.IGUser);
      var shares = accounts.GetAccount("ACC003");
      Assert.Equal("Share dealing sub-account", shares.AccountID);
      Assert.Equal("USD", shares.Currency);
      Assert.Equal("ACC003", Assert.Single(accounts.PhysicalSubAccounts).Account);
      Assert.False(accounts.HasAccount("ACC999"));
      Assert.Equal(MarketServerFixture.UserName, new UserManager().UserName);
    }

    [Fact]
    public void FixMessageRoundTripsAndABadChecksumIsRefused()
    {
      var msg = new FixMessage("D");
      msg.Set(FixTag.Symbol, "VOD.L");
      msg.Set(FixTag.Price, "72.50");
      msg.Set(FixTag.Text, "café");
      string wire = msg.Encode();
      // The encoded message begins with BeginString and the BodyLength tag, and fields are
      // separated by the SOH character as in FIX.
      Assert.StartsWith("8=FIX.4.2\u00019=", wire);

      var parsed = FixMessage.Parse(wire);
      Assert.Equal("D", parsed.Get(FixTag.MsgType));
      Assert.Equal("VOD.L", parsed.Get(FixTag.Symbol));
      // A non-ASCII value survives encoding and parsing.
      Assert.Equal("café", parsed.Get(FixTag.Text));
      Assert.False(parsed.Exists(FixTag.Account));
      // A missing tag reads as an empty string, so Exists is the way to tell absent from empty.
      Assert.Equal(string.Empty, parsed.Get(FixTag.Account));
      Assert.Equal(wire, parsed.Encode());

      // "72.60" has the same length as "72.50", so BodyLength still matches and only the checksum
      // disagrees; that alone must make Parse throw.
      string tampered = wire.Replace("72.50", "72.60");
      Assert.Throws<FormatException>(() => FixMessage.Parse(tampered));
    }
  }
}
