using System;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.Business.TradeBook.DataModel
{
  /// <summary>
  /// An order of the trade book as its execution reports left it. StatusCode is the FIX OrdStatus (39)
  /// of the order; currentOrderStatus also holds the pending states ("6" deleting, "E" replacing)
  /// from the moment a cancel or amend is sent until the server answers.
  /// </summary>
  public class BaseOrder : IOrder
  {
    public string ClientOrderId { get; internal set; }
    /// <summary>The client order id of the latest request of the order (it changes with each cancel or amend).</summary>
    internal string LastClOrdId { get; set; }
    /// <summary>The server's OrderID (37).</summary>
    public string OrderId { get; internal set; }
    public string DealID => ClientOrderId;
    public string Symbol { get; internal set; }
    /// <summary>The symbol with its suffix, as the trade book screens take it (VOD.L).</summary>
    public string SymbolSfx => Symbol;
    public string Account { get; internal set; }
    public TradeDirection Direction { get; internal set; }
    /// <summary>FIX OrdType (40) and TimeInForce (59) codes.</summary>
    public string OrdType { get; internal set; }
    public string TimeInForce { get; internal set; }
    public DateTime? ExpireTime { get; internal set; }
    public decimal Price { get; internal set; }
    public decimal StopPrice { get; internal set; }
    public decimal AveragePrice { get; internal set; }
    public decimal SizeTotal { get; internal set; }
    public decimal SizeFilled { get; internal set; }
    public decimal SizeLeft { get; internal set; }
    public string StatusCode { get; internal set; } = "A";
    public string currentOrderStatus { get; internal set; } = "A";
    public string RejectionReason { get; internal set; }
    public string Channel { get; internal set; }
    public string Currency { get; internal set; }
    public string Exchange { get; internal set; }
    public string Isin { get; internal set; }
    public string SecurityDesc { get; internal set; }
    public string InstrumentExpiry { get; internal set; }
    public string AccountType { get; internal set; }
    public string InstrumentType { get; internal set; }
    public decimal TickSize { get; internal set; }
    public DateTime OrderDateTime { get; internal set; }
    public DateTime LastUpdate { get; internal set; }
    public bool IsParentOrder => false;
    public bool IsIcebergParked => false;
    public bool IsFX => InstrumentType == "FX";

    /// <summary>The touch price the order waits for: the ask for a buy, the bid for a sell (0 = none yet).</summary>
    public decimal CurrentSymbolPrice { get; internal set; }

    /// <summary>A live priced order whose distance from the touch is shown.</summary>
    public bool NeedsPricingInformation => IsWorking && Price != 0 && CurrentSymbolPrice != 0;

    public bool IsWorking => StatusCode == "0" || StatusCode == "1" || StatusCode == "A";

    /// <summary>How far (in % of the touch) the price is from the touch; 0 when it touches; null without prices.</summary>
    public decimal? TicksDelta
    {
      get
      {
        if (!NeedsPricingInformation)
          return null;
        decimal distance = Direction == TradeDirection.Buy ? CurrentSymbolPrice - Price : Price - CurrentSymbolPrice;
        return distance <= 0 ? 0 : Math.Round(distance / CurrentSymbolPrice * 100, 2);
      }
    }

    public string TicksDeltaAsString
    {
      get
      {
        decimal? delta = TicksDelta;
        return delta == null ? "-" : delta == 0 ? "T" : delta.Value.ToString("0.00") + "%";
      }
    }

    /// <summary>The status as the trade book names it (translated with OrderStatusName).</summary>
    public string StatusName
    {
      get
      {
        switch (StatusCode)
        {
          case "A": return "PLACING";
          case "0": return "WORKING";
          case "1": return "PARTIAL FILL";
          case "2": return "FILLED";
          case "3": return "DONE FOR DAY";
          case "4": return "DELETED";
          case "8": return "REJECTED";
          case "C": return "EXPIRED";
          default: return "PENDING";
        }
      }
    }

    public string SizeFilledAsString => Utils.SizeToString(SizeFilled);
    public string SizeLeftAsString => Utils.SizeToString(SizeLeft);
    public string AveragePriceAsString => SizeFilled == 0 ? string.Empty : Utils.FormatPrice(SymbolSfx, AveragePrice.ToString(), this);

    /// <summary>Raised (on the connection's thread) after each update of the order.</summary>
    public event OrderUpdateDelegate OrderUpdateEvent;

    internal void RaiseUpdate(BaseOrder previous)
    {
      OrderUpdateEvent?.Invoke(this, previous);
    }

    internal BaseOrder Copy()
    {
      var copy = (BaseOrder)MemberwiseClone();
      copy.OrderUpdateEvent = null;
      return copy;
    }
  }

  public class Order : BaseOrder
  {
    /// <summary>The order is still working and no cancel is outstanding.</summary>
    public bool CanBeDeleted => IsWorking && currentOrderStatus != "6";
  }
}
