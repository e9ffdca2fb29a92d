/*
 * Builds the amend ticket for an open position. The shared ticket base copies the account, side,
 * levels and live prices from the position, and this class adds the deal id and currency. It
 * writes the stop, limit, guaranteed and trailing fields into the outgoing FIX message, and raises
 * an event after the base has placed the order.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.Business.Pricing.Common;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business
{
  /// <summary>The ticket that amends a position's stop (normal, guaranteed or trailing) and limit (PosMaintAction 2).</summary>
  public class L2AmendOpenPosition : L2PositionTicket, IL2Position
  {
    public L2AmendOpenPosition(PositionDefinition position) : base(position)
    {
      // The 'as' cast leaves Position null when the position passed in is not an
      // OpenPositionDefinition; PositionId and Currency are still read from it.
      Position = position as OpenPositionDefinition;
      PositionId = position.DealID;
      Currency = position.Currency;
    }

    public new OpenPositionDefinition Position { get; }
    public string PositionId { get; }
    public Currency Currency { get; }
    public string Price => MarketPrice;
    public MarketStatus MarketStatus { get; set; }
    public List<string> IGUSPositionIds { get; set; }
    public bool IsValid => !string.IsNullOrEmpty(PositionId) && !string.IsNullOrEmpty(Account);

    /// <summary>Raised once the ticket has been sent.</summary>
    public event Action PostPlaceOrderEvent;

    protected override void AddFields(FixMessage msg)
    {
      msg.Set(FixTag.PosMaintAction, "2");
      msg.Set(FixTag.StopLevel, StopLevel);
      msg.Set(FixTag.LimitLevel, LimitLevel);
      msg.Set(FixTag.GuaranteedStop, GuaranteedStop ? "Y" : "N");
      // TrailingStop starts as the position's TrailingDistance > 0, so a position with no trailing
      // distance sends neither trailing field.
      if (TrailingStop)
      {
        msg.Set(FixTag.TrailingDistance, TrailingDistance);
        msg.Set(FixTag.TrailingStep, TrailingStep);
      }
    }

    public override string PlaceOrderWithOptionalOrderId(string orderId = null)
    {
      string id = base.PlaceOrderWithOptionalOrderId(orderId);
      PostPlaceOrderEvent?.Invoke();
      return id;
    }
  }
}
