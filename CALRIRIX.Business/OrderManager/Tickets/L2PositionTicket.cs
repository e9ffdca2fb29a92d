/*
 * Holds the state that the amend and close tickets share. It is copied once from the position when
 * a ticket is made: side, size, scale, and the stop, limit and trailing values as strings. Live
 * bid and offer prices are pushed in through BidPx and AskPx, which raise change events only on a
 * new value. MarketPrice picks the side that a close would trade against.
 */
using System.Globalization;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.Business
{
  /// <summary>What the amend and close tickets share: the position's side, size, account and the live prices.</summary>
  public abstract class L2PositionTicket : L2Order_OTC
  {
    private string m_bidPx, m_askPx;

    protected L2PositionTicket(PositionDefinition position) : base(position)
    {
      Instrument = position.Instrument;
      Account = position.Account;
      // A Direction of "+" means bought; any other value, null included, makes the ticket a sold
      // side (false).
      Side = position.Direction == "+";
      VolToUse = position.OpenSizeDecimal;
      ScaleFactor = position.ScaleFactor;
      // Invariant culture keeps a dot as the decimal point whatever the machine's locale, so 1.5
      // is written as "1.5" in the FIX fields that AddFields sets from these strings.
      StopLevel = position.StopLevel.ToString(CultureInfo.InvariantCulture);
      LimitLevel = position.LimitLevel.ToString(CultureInfo.InvariantCulture);
      GuaranteedStop = position.GuaranteedStop;
      TrailingStop = position.TrailingStop;
      TrailingDistance = position.TrailingDistance.ToString(CultureInfo.InvariantCulture);
      TrailingStep = position.TrailingStep.ToString(CultureInfo.InvariantCulture);
    }

    public event StringDelegate OnBidChanged;
    public event StringDelegate OnAskChanged;

    public string Account { get; set; }
    public bool Side { get; set; }
    public decimal VolToUse { get; set; }
    public double ScaleFactor { get; set; }
    public string StopLevel { get; set; }
    public string LimitLevel { get; set; }
    public string TrailingStep { get; set; }
    public string TrailingDistance { get; set; }
    public bool GuaranteedStop { get; set; }
    public bool TrailingStop { get; set; }
    public string ControlledRiskSpread { get; set; }
    public string PublishedSpread { get; set; }
    public string AccountType { get; set; }
    public string WebSiteId { get; set; }
    public PositionType PositionType => Instrument != null && Instrument.IsKnockout ? PositionType.Knockout : PositionType.Linear;
    /// <summary>The closing price: the bid for a bought position, the offer for a sold one.</summary>
    public string MarketPrice => Side ? BidPx : AskPx;

    public string BidPx
    {
      get { return m_bidPx; }
      set
      {
        // Setting the same string again returns early, so the listeners hear only real changes and
        // not every repeated tick.
        if (m_bidPx == value)
          return;
        m_bidPx = value;
        OnBidChanged?.Invoke(value);
      }
    }

    public string AskPx
    {
      get { return m_askPx; }
      set
      {
        if (m_askPx == value)
          return;
        m_askPx = value;
        OnAskChanged?.Invoke(value);
      }
    }
  }
}
