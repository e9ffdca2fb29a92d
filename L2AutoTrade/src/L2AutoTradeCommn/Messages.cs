using System;
using System.Linq;

namespace L2AutoTradeCommn
{
  /// <summary>The common part of the link's messages; their public settable properties are what
  /// DatacontractTranslator carries.</summary>
  [Serializable]
  public abstract class PortableMessage : IPortableRepresentable
  {
    public string ClientID { get; set; }
    public string ActiveCell { get; set; }

    public string ToFormula()
    {
      return "=" + GetType().Name + "(" + string.Join(",", DatacontractTranslator.Fields(this).Select(f => "\"" + f.Value + "\"")) + ")";
    }

    public override string ToString()
    {
      return DatacontractTranslator.ToPortableMessage(this);
    }
  }

  /// <summary>The host asks a new connection what it is; the add-in answers with RespondClientTypeMsg.</summary>
  [Serializable]
  public class RequestClientTypeMsg : PortableMessage
  {
  }

  /// <summary>Client type 0 is the spreadsheet add-in.</summary>
  [Serializable]
  public class RespondClientTypeMsg : PortableMessage
  {
    public int ClientType { get; set; }
  }

  /// <summary>Cancel the order of OrderRef.</summary>
  [Serializable]
  public class CancelOrderID : PortableMessage
  {
    public string OrderRef { get; set; }
  }

  /// <summary>The status of OrderRef, and its status changes from then on.</summary>
  [Serializable]
  public class OrderStatusMsg : PortableMessage
  {
    public string OrderRef { get; set; }
  }

  [Serializable]
  public class RequestOrderFilledSizeMsg : PortableMessage
  {
    public string OrderRef { get; set; }
  }

  [Serializable]
  public class RequestOrderSizeLeftMsg : PortableMessage
  {
    public string OrderRef { get; set; }
  }

  [Serializable]
  public class RequestOrderAvgPriceMsg : PortableMessage
  {
    public string OrderRef { get; set; }
  }

  /// <summary>Text for a cell.</summary>
  [Serializable]
  public class GeneralMsg : PortableMessage
  {
    public GeneralMsg()
    {
    }

    public GeneralMsg(string activeCell, string text)
    {
      ActiveCell = activeCell;
      Text = text;
    }

    public string Text { get; set; }
  }

  [Serializable]
  public class CancelOrderResponseMsg : GeneralMsg
  {
    public CancelOrderResponseMsg()
    {
    }

    public CancelOrderResponseMsg(string activeCell, string text) : base(activeCell, text)
    {
    }
  }

  /// <summary>Orders that could not be sent, with the reasons in Detail.</summary>
  [Serializable]
  public class OrderErrorMsg : GeneralMsg
  {
    public OrderErrorMsg()
    {
    }

    public OrderErrorMsg(string activeCell, string text, string detail) : base(activeCell, text)
    {
      Detail = detail;
    }

    public string Detail { get; set; }
  }

  /// <summary>The order ref of a placed order (or the reason it was not placed) for its cell.</summary>
  [Serializable]
  public class OrderPlacementResultMsg : GeneralMsg
  {
    public OrderPlacementResultMsg()
    {
    }

    public OrderPlacementResultMsg(string activeCell, string orderRef, string text) : base(activeCell, text)
    {
      OrderRef = orderRef;
    }

    public string OrderRef { get; set; }
  }

  /// <summary>A value of an order (filled size, size left, average price) for a cell.</summary>
  [Serializable]
  public abstract class OrderValueMsg : PortableMessage
  {
    protected OrderValueMsg()
    {
    }

    protected OrderValueMsg(string activeCell, string orderRef, string value)
    {
      ActiveCell = activeCell;
      OrderRef = orderRef;
      Value = value;
    }

    public string OrderRef { get; set; }
    public string Value { get; set; }
  }

  [Serializable]
  public class OrderSizeFilledMsg : OrderValueMsg
  {
    public OrderSizeFilledMsg()
    {
    }

    public OrderSizeFilledMsg(string activeCell, string orderRef, string value) : base(activeCell, orderRef, value)
    {
    }
  }

  [Serializable]
  public class OrderSizeLeftMsg : OrderValueMsg
  {
    public OrderSizeLeftMsg()
    {
    }

    public OrderSizeLeftMsg(string activeCell, string orderRef, string value) : base(activeCell, orderRef, value)
    {
    }
  }

  [Serializable]
  public class OrderAvgPriceMsg : OrderValueMsg
  {
    public OrderAvgPriceMsg()
    {
    }

    public OrderAvgPriceMsg(string activeCell, string orderRef, string value) : base(activeCell, orderRef, value)
    {
    }
  }

  /// <summary>The status of a tracked order, sent to every client when it changes.</summary>
  [Serializable]
  public class DynOrderStatusUpdateMsg : PortableMessage
  {
    public DynOrderStatusUpdateMsg()
    {
    }

    public DynOrderStatusUpdateMsg(string orderRef, string statusCode, string statusName)
    {
      OrderRef = orderRef;
      StatusCode = statusCode;
      StatusName = statusName;
    }

    public string OrderRef { get; set; }
    public string StatusCode { get; set; }
    public string StatusName { get; set; }
  }
}
