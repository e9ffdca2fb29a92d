/*
 * Checks placed orders from end to end against the running market server. The tests cover three
 * cases: a market order fills with one trade, an unknown symbol is rejected with the server's
 * reason, and a working limit order deleted from the trade book ends deleted. NewOrder builds an
 * order, Place sends it, and WaitForStatus polls the shared TradeBook data set until the order's
 * row reaches a status.
 */
using System;
using System.Threading;
using CALRIRIX.Business;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using Xunit;

namespace CALRIRIX.Tests
{
  using TradeBook = CALRIRIX.Business.TradeBook.TradeBook;

  [Collection(MarketServerCollection.Name)]
  public class OrdersTests
  {
    /// <summary>
    /// The singleton book's data set; every read here locks this object before touching its rows.
    /// </summary>
    private readonly TradeBookDataSet m_data = TradeBook.Instance.DataSet;

    public OrdersTests(MarketServerFixture server)
    {
    }

    private static L2Order_Fix NewOrder(string ordType, double limitPrice)
    {
      var instrument = InstrumentDefinitionService.Instance.GetInstrument("VOD.L");
      var order = (L2Order_Fix)L2OrderManager.GetInstance(false).NewOrder(instrument);
      order.AccountProfile = new AccountDefinition("ACC001");
      order.Side = new OrderSide(TradeDirection.Buy);
      // Type codes are FIX OrdType values ("1" market, "2" limit); a limit price is set only when
      // the type takes one, so a market order ignores its 0.
      order.Type = (OrderType)Business.OrderManager.OrderTypes.ClassFactory.CreateInstance(ordType, instrument);
      if (order.Type is IOrderType_LimitPrice)
        ((IOrderType_LimitPrice)order.Type).LimitPrice = limitPrice;
      order.Quantity = 100;
      return order;
    }

    private string Place(L2Order_Fix order)
    {
      string orderRef, msg;
      Assert.True(order.TryPlaceOrder(out orderRef, out msg), msg);
      return orderRef;
    }

    /// <summary>Waits until the order's row shows the status; the row's column value then.</summary>
    private string WaitForStatus(string orderRef, string status, string column)
    {
      var end = DateTime.UtcNow.AddSeconds(10);
      while (true)
      {
        lock (m_data)
        {
          var row = m_data.Orders.FindByClOrdID(orderRef);
          // && binds tighter than ||, so the loop returns once the row has the status, or after 10
          // s whatever the status is; it returns the column's value, or null if the row never
          // appeared.
          if (row != null && (string)row["v_Status"] == status || DateTime.UtcNow > end)
            return row == null ? null : (string)row[column];
        }
        Thread.Sleep(20);
      }
    }

    [Fact]
    public void MarketOrderIsAcknowledgedFilledAndShownWithItsTrade()
    {
      string orderRef = Place(NewOrder("1", 0));

      // A non-empty exchange order id shows the server acknowledged the order.
      Assert.NotEqual("", WaitForStatus(orderRef, "FILLED", "v_Order_id"));
      lock (m_data)
      {
        Assert.Equal("100", m_data.Orders.FindByClOrdID(orderRef).v_Size_filled);
        var trades = m_data.Trades.Select("ClOrdID='" + orderRef + "'");
        Assert.Single(trades);
        Assert.Equal("100", ((TradeBookDataSet.TradesRow)trades[0]).v_Size);
        // The trade row's parent relation leads back to the very same order row.
        Assert.Same(m_data.Orders.FindByClOrdID(orderRef), ((TradeBookDataSet.TradesRow)trades[0]).OrdersRow);
      }
    }

    [Fact]
    public void OrderForAnUnknownSymbolIsRejectedWithTheReason()
    {
      var order = NewOrder("1", 0);
      order.Symbol = "NOSUCH.X";

      Assert.Equal("Unknown symbol NOSUCH.X", WaitForStatus(Place(order), "REJECTED", "v_Rejection_reason"));
    }

    [Fact]
    public void WorkingLimitOrderDeletedFromTheTradeBookEndsCancelled()
    {
      // A buy limit of 1, far below the 60 to 85 range TickerTests expects for VOD.L, keeps the
      // order working.
      string orderRef = Place(NewOrder("2", 1));
      Assert.Equal("0", WaitForStatus(orderRef, "WORKING", "inv_Status"));

      TradeBook.Instance.DeleteOrder(orderRef);

      Assert.Equal("4", WaitForStatus(orderRef, "DELETED", "inv_Status"));
      // The repository's copy of the order shows no fill was recorded before the delete.
      Assert.Equal("0", TradeBook.Instance.Repository.GetOrder(orderRef).SizeFilledAsString);
    }
  }
}
