using System.Globalization;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business
{
  /// <summary>The ticket that closes all or part (VolToUse) of a position at the market, or at a dealer's
  /// price (PosMaintAction 4).</summary>
  public class L2ClosePosition : L2PositionTicket, IL2Position
  {
    private string m_price;

    public L2ClosePosition(PositionDefinition position) : base(position)
    {
      OpenPosition = position as OpenPositionDefinition;
      Name = position.Name;
      Quantity = position.Quantity;
    }

    public OpenPositionDefinition OpenPosition { get; }
    public string Name { get; }
    public string Quantity { get; }

    /// <summary>The price to close at; the market's closing price until one is set.</summary>
    public string Price
    {
      get { return m_price ?? MarketPrice; }
      set { m_price = value; }
    }

    protected override void AddFields(FixMessage msg)
    {
      msg.Set(FixTag.PosMaintAction, "4");
      msg.Set(FixTag.OrderQty, VolToUse.ToString(CultureInfo.InvariantCulture));
      // Bet-input (dealer) users close at the price they chose; everyone else at the market.
      decimal price;
      if (UserManager.IsBetInputUser && decimal.TryParse(m_price, out price) && price > 0)
        msg.Set(FixTag.Price, price.ToString(CultureInfo.InvariantCulture));
    }
  }
}
