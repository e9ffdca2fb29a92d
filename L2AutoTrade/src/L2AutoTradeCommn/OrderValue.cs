/*
 * An order message: its public settable properties are the fields sent over the link, with FIX
 * codes kept as strings and ExpireTime as text. ID is given a new Guid per instance and is not
 * sent. ToString gives a one-line summary in the invariant culture instead of the wire line.
 */
using System;
using System.Globalization;

namespace L2AutoTradeCommn
{
  /// <summary>An order from a sheet cell, with FIX codes: Side (54), OrdType (40), TimeInForce (59) and
  /// ExpireTime (126, as DATETIME_FORMAT). ID names it on this side of the link.</summary>
  [Serializable]
  public class OrderValue : PortableMessage
  {
    /// <summary>
    /// Day/month/four-digit-year text for ExpireTime.
    /// </summary>
    public const string DATETIME_FORMAT = "dd/MM/yyyy";

    public OrderValue()
    {
    }

    public OrderValue(string account, string symbol, string side, double price, double orderQty, string expireTime, string ordType, double stopPx, string timeInForce)
    {
      Account = account;
      Symbol = symbol;
      Side = side;
      Price = price;
      OrderQty = orderQty;
      ExpireTime = expireTime;
      OrdType = ordType;
      StopPx = stopPx;
      TimeInForce = timeInForce;
    }

    /// <summary>
    /// The setter is private, so DatacontractTranslator.Fields skips ID; a received order gets a
    /// new Guid.
    /// </summary>
    public Guid ID { get; private set; } = Guid.NewGuid();
    public string Account { get; set; }
    public string Symbol { get; set; }
    public string Side { get; set; }
    public double Price { get; set; }
    public double OrderQty { get; set; }
    public string ExpireTime { get; set; }
    public string OrdType { get; set; }
    public double StopPx { get; set; }
    public string TimeInForce { get; set; }
    public string OrderRef { get; set; }

    /// <summary>
    /// Overrides PortableMessage.ToString, so this text is not the wire format.
    /// </summary>
    public override string ToString()
    {
      return string.Format(CultureInfo.InvariantCulture, "[{0}] {1} {2} side {3} {4} @ {5} stop {6} type {7} tif {8} expiry {9} ref {10}",
        ActiveCell, Account, Symbol, Side, OrderQty, Price, StopPx, OrdType, TimeInForce, ExpireTime, OrderRef);
    }
  }
}
