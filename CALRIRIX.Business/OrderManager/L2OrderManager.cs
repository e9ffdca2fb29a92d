using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business
{
  /// <summary>Makes the order tickets: a new order for an instrument, or an amend of a trade book order.</summary>
  public class L2OrderManager : IL2OrderManager
  {
    private static readonly L2OrderManager s_instance = new L2OrderManager();

    public static L2OrderManager Instance => s_instance;

    public static L2OrderManager GetInstance(bool unused)
    {
      return s_instance;
    }

    public object NewOrder(InstrumentDefinitionClass instrument)
    {
      return new L2Order_Fix { Instrument = instrument };
    }

    /// <summary>A ticket on a position or working order of the position keeper.</summary>
    public object NewOrder(PositionDefinition position)
    {
      return new OrderManager.Orders.L2Order_OTC(position);
    }

    /// <summary>The ticket that amends the stop and limit of a position.</summary>
    public object AmendOrder(PositionDefinition position)
    {
      return new L2AmendOpenPosition(position);
    }

    /// <summary>The ticket that closes a position at the market.</summary>
    public object CloseOrder(PositionDefinition position)
    {
      return new L2ClosePosition(position);
    }

    /// <summary>The ticket that deletes a position (with a reason the client sees on the statement).</summary>
    public object DeleteOrder(PositionDefinition position)
    {
      return new L2DeletePosition(position);
    }

    /// <summary>A ticket that amends the order (TryPlaceOrder sends the new size and prices).</summary>
    public object NewOrder(BaseOrder order)
    {
      var type = (OrderType)OrderManager.OrderTypes.ClassFactory.CreateInstance(order.OrdType, null);
      if (type is IOrderType_LimitPrice)
        ((IOrderType_LimitPrice)type).LimitPrice = (double)order.Price;
      if (type is IOrderType_StopPrice)
        ((IOrderType_StopPrice)type).StopPrice = (double)order.StopPrice;
      return new L2Order_Fix
      {
        IsAmend = true,
        BaseOrder = order,
        Symbol = order.Symbol,
        AccountProfile = new AccountDefinition(order.Account),
        Side = new OrderSide(order.Direction),
        Type = type,
        Quantity = (double)order.SizeTotal
      };
    }
  }

  public abstract partial class L2Order
  {
    private InstrumentDefinitionClass m_instrument;

    public InstrumentDefinitionClass Instrument
    {
      get { return m_instrument; }
      set
      {
        m_instrument = value;
        Symbol = value?.Symbol;
      }
    }

    public string Symbol { get; set; }
    public string InternalSymbol => Symbol;
    public bool IsAmend { get; internal set; }

    /// <summary>The server's execution report (35=8) or business reject (35=j) for the ticket.</summary>
    public event SingleParamDelegate<FixMessage> OnBusinessEvent;

    /// <summary>Sends the ticket under the client order id given, or a new one; returns the id (null when not sent).</summary>
    public abstract string PlaceOrderWithOptionalOrderId(string orderId = null);

    protected void RaiseBusinessEvent(FixMessage msg)
    {
      OnBusinessEvent?.Invoke(msg);
    }

    /// <summary>The trade book order once placed (or the order amended); its status follows the server.</summary>
    public BaseOrder BaseOrder { get; internal set; }
  }

  /// <summary>An order ticket sent to the order server over FIX.</summary>
  public partial class L2Order_Fix : L2Order
  {
    public AccountDefinition AccountProfile { get; set; }
    public OrderSide Side { get; set; }
    public OrderType Type { get; set; }
    public double Quantity { get; set; }
    public string Channel { get; set; }
    public bool AutoTradeSOR { get; set; }
    public Pricing.L1.PriceUpdateL1 MarketPrices { get; set; }
    public double MidPrice => MarketPrices.L1.MidPrice;

    /// <summary>True while a ticket works the order (sends it), false while it only shows it.</summary>
    public bool ActionMode { get; private set; }

    public void SetActionMode(bool actionMode)
    {
      ActionMode = actionMode;
    }

    /// <summary>Cancels the order of an amend ticket.</summary>
    public void DeleteOrder()
    {
      TradeBook.TradeBook.Instance.Repository.CancelOrder(((BaseOrder)BaseOrder).ClientOrderId);
    }

    public bool IsValid => (Instrument != null || IsAmend) && AccountProfile != null && Side != null && Type != null && Quantity > 0
      && (!(Type is IOrderType_LimitPrice) || ((IOrderType_LimitPrice)Type).LimitPrice > 0)
      && (!(Type is IOrderType_StopPrice) || ((IOrderType_StopPrice)Type).StopPrice > 0);

    /// <summary>Sends the order (or the amend); orderRef is the trade book's client order id. The
    /// server's answer comes later as the status of BaseOrder.</summary>
    public bool TryPlaceOrder(out string orderRef, out string msg)
    {
      orderRef = null;
      if (!IsValid)
      {
        msg = "Invalid order";
        return false;
      }
      var book = TradeBook.TradeBook.Instance.Repository;
      if (IsAmend)
      {
        var order = (BaseOrder)BaseOrder;
        book.Replace(order, (decimal)Quantity, (decimal)((Type as IOrderType_LimitPrice)?.LimitPrice ?? 0), (decimal)((Type as IOrderType_StopPrice)?.StopPrice ?? 0));
        orderRef = order.ClientOrderId;
      }
      else
      {
        BaseOrder = book.Place(this);
        orderRef = ((BaseOrder)BaseOrder).ClientOrderId;
      }
      msg = string.Empty;
      return true;
    }
  }
}

namespace CALRIRIX.Business.OrderManager.Orders
{
  /// <summary>A ticket on a position or working order of the position keeper (opened by the edit tickets).</summary>
  public class L2Order_OTC : L2Order
  {
    public L2Order_OTC(PositionDefinition position)
    {
      Position = position;
      Symbol = position.Symbol;
    }

    public PositionDefinition Position { get; }

    /// <summary>Adds what the ticket asks of the position (PosMaintAction and its fields).</summary>
    protected virtual void AddFields(FixMessage msg)
    {
    }

    /// <summary>Sends the ticket to the position keeper (35=AM with 11); its answer (35=8 or j with the same 11)
    /// is raised as OnBusinessEvent.</summary>
    public override string PlaceOrderWithOptionalOrderId(string orderId = null)
    {
      if (string.IsNullOrEmpty(orderId))
        orderId = UserManager.NewClientOrderID;
      var msg = new FixMessage("AM");
      msg.Set(FixTag.ClOrdID, orderId);
      msg.Set(FixTag.Ref, Position.DealID);
      msg.Set(FixTag.Account, Position.Account);
      AddFields(msg);
      System.Action<ServerConnection, FixMessage> handler = null;
      handler = (connection, reply) =>
      {
        string type = reply.Get(FixTag.MsgType);
        if ((type != "8" && type != "j") || reply.Get(FixTag.ClOrdID) != orderId)
          return;
        ServerConnection.MessageReceived -= handler;
        RaiseBusinessEvent(reply);
      };
      ServerConnection.MessageReceived += handler;
      ServerConnection.For(Positions.PositionsController.ServerName).Send(msg);
      return orderId;
    }
  }

  /// <summary>Several tickets edited together.</summary>
  public class MultipleOrder
  {
    public MultipleOrder(System.Collections.Generic.List<L2Order_OTC> orders, IUserManager userManager)
    {
      Orders = orders;
    }

    public System.Collections.Generic.List<L2Order_OTC> Orders { get; }
  }
}
