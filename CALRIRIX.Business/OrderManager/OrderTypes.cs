using System;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.Business.OrderManager
{
  /// <summary>An order as the order layer hands it to its listeners.</summary>
  public interface IOrder
  {
    string ClientOrderId { get; }
  }

  /// <summary>Raised with the order after an update and a copy of it as it was before.</summary>
  public delegate void OrderUpdateDelegate(IOrder order, IOrder previous);

  public class OrderSide
  {
    public OrderSide(TradeDirection direction)
    {
      Direction = direction;
    }

    public TradeDirection Direction { get; }
  }

  public interface IOrderType_LimitPrice
  {
    double LimitPrice { get; set; }
  }

  public interface IOrderType_StopPrice
  {
    double StopPrice { get; set; }
  }

  /// <summary>An order sent in tranches of TranchSize.</summary>
  public interface IOrderType_TranchQty
  {
    double TranchSize { get; set; }
  }

  /// <summary>An order type by its FIX OrdType (40) code, with the time in force it is sent with.</summary>
  public abstract class OrderType
  {
    protected OrderType(string id, string fullName)
    {
      ID = id;
      FullName = fullName;
    }

    public string ID { get; }
    public string FullName { get; }
    public TimeInForce TimeInForce { get; set; } = new TimeInForce("0", "DAY");
    /// <summary>The literal the order entry screen marks the order with.</summary>
    public string OrderTypeLiteral { get; set; }

    public override string ToString()
    {
      return FullName;
    }
  }

  public class OrderType_Market : OrderType
  {
    public OrderType_Market() : base("1", "MARKET") { }
  }

  public class OrderType_Limit : OrderType, IOrderType_LimitPrice
  {
    public OrderType_Limit() : base("2", "LIMIT") { }
    public double LimitPrice { get; set; }
  }

  public class OrderType_StopMarket : OrderType, IOrderType_StopPrice
  {
    public OrderType_StopMarket() : base("3", "STOP") { }
    public double StopPrice { get; set; }
  }

  public class OrderType_StopLimit : OrderType, IOrderType_LimitPrice, IOrderType_StopPrice
  {
    public OrderType_StopLimit() : base("4", "STOP LIMIT") { }
    public double LimitPrice { get; set; }
    public double StopPrice { get; set; }
  }

  /// <summary>A time in force by its FIX TimeInForce (59) code.</summary>
  public class TimeInForce
  {
    public TimeInForce(string id, string fullName)
    {
      ID = id;
      FullName = fullName;
    }

    public string ID { get; }
    public string FullName { get; }

    public override string ToString()
    {
      return FullName;
    }
  }

  public interface ITimeInForce_Date
  {
    DateTime Date { get; set; }
  }

  /// <summary>Good till date: the order expires at Date (FIX ExpireTime 126).</summary>
  public class TimeInForce_GTD : TimeInForce, ITimeInForce_Date
  {
    public TimeInForce_GTD() : base("6", "GTD") { }
    public DateTime Date { get; set; }
  }
}

namespace CALRIRIX.Business.OrderManager.OrderTypes
{
  public static class ClassFactory
  {
    /// <summary>The order type of a FIX OrdType code (1 market, 2 limit, 3 stop, 4 stop limit); null for others.</summary>
    public static object CreateInstance(string code, InstrumentDefinitionClass instrument)
    {
      switch (code)
      {
        case "1": return new OrderType_Market();
        case "2": return new OrderType_Limit();
        case "3": return new OrderType_StopMarket();
        case "4": return new OrderType_StopLimit();
        default: return null;
      }
    }
  }
}

namespace CALRIRIX.Business.OrderManager.TimeInForces
{
  public static class ClassFactory
  {
    /// <summary>The time in force of a FIX code (0 day, 1 GTC, 6 GTD); null for others.</summary>
    public static object CreateInstance(string code)
    {
      switch (code)
      {
        case "0": return new TimeInForce("0", "DAY");
        case "1": return new TimeInForce("1", "GTC");
        case "6": return new TimeInForce_GTD();
        default: return null;
      }
    }
  }
}
