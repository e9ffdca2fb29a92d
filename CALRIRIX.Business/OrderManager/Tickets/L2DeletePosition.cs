using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business
{
  /// <summary>The ticket that deletes a position with a reason the client sees on the statement (PosMaintAction 3).</summary>
  public class L2DeletePosition : L2Order_OTC
  {
    public L2DeletePosition(PositionDefinition position) : base(position)
    {
      Instrument = position.Instrument;
      Name = position.Name;
      Account = position.Account;
      ScaleFactor = position.ScaleFactor;
    }

    public string Name { get; }
    public string Account { get; }
    public double ScaleFactor { get; }
    public string Reason { get; set; }
    public string AccountType { get; set; }
    public string WebSiteId { get; set; }

    protected override void AddFields(FixMessage msg)
    {
      msg.Set(FixTag.PosMaintAction, "3");
      msg.Set(FixTag.Text, Reason ?? string.Empty);
    }
  }
}
