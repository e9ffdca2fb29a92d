/*
 * Holds the level-1 prices of one symbol, built from a FIX market-data message by FromMessage,
 * which keeps NaN where GetDouble gives NaN for a price but turns such a volume into 0 and such a
 * scale factor into 1. Clone gives each handler its own copy, and Get reads a field by its FidTag
 * so PriceHandlerL1 can tell whether an update changed the fields a handler filters on.
 */
using System;
using CALRIRIX.Business.Pricing.Common;
using CALRIRIX.GeneralFunctionLibrary.Fid;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business.Pricing.L1
{
  /// <summary>Level-1 prices of a symbol; NaN where the feed gives no price.</summary>
  public class PriceDataL1
  {
    public double BestBid = double.NaN;
    public double BestAsk = double.NaN;
    public long BestBidVolume;
    public long BestAskVolume;
    public double ImpliedBestBid = double.NaN;
    public double ImpliedBestAsk = double.NaN;
    public long ImpliedBestBidVolume;
    public long ImpliedBestAskVolume;
    public double MidPrice = double.NaN;
    public double PublishedSpread = double.NaN;
    public double LastTradePrice = double.NaN;
    public long LastTradeVolume;
    public long TotalTradeVolume;
    public double TradeHigh = double.NaN;
    public double TradeLow = double.NaN;
    public double OpeningPrice = double.NaN;
    public double ClosingPrice = double.NaN;
    public double LastPriceNetChangeOnDay = double.NaN;
    public double PercentageNetChange = double.NaN;
    /// <summary>
    /// Defaults to 1, the same value FromMessage uses when the message gives NaN.
    /// </summary>
    public double ScaleFactor = 1;
    public string Period = string.Empty;
    public MarketStatus MarketStatus;

    /// <summary>High and low of the SETS order book; the feed gives one high and low for both.</summary>
    public double SETSTradeHigh => TradeHigh;
    public double SETSTradeLow => TradeLow;

    internal static PriceDataL1 FromMessage(FixMessage msg)
    {
      var l1 = new PriceDataL1();
      l1.BestBid = msg.GetDouble(FixTag.BidPx);
      l1.BestAsk = msg.GetDouble(FixTag.OfferPx);
      l1.BestBidVolume = Volume(msg, FixTag.BidSize);
      l1.BestAskVolume = Volume(msg, FixTag.OfferSize);
      l1.ImpliedBestBid = msg.GetDouble(FixTag.ImpliedBidPx);
      l1.ImpliedBestAsk = msg.GetDouble(FixTag.ImpliedOfferPx);
      l1.ImpliedBestBidVolume = Volume(msg, FixTag.ImpliedBidSize);
      l1.ImpliedBestAskVolume = Volume(msg, FixTag.ImpliedOfferSize);
      l1.MidPrice = msg.GetDouble(FixTag.MidPx);
      l1.PublishedSpread = msg.GetDouble(FixTag.PublishedSpread);
      l1.LastTradePrice = msg.GetDouble(FixTag.LastPx);
      l1.LastTradeVolume = Volume(msg, FixTag.LastShares);
      l1.TotalTradeVolume = Volume(msg, FixTag.TotalVolumeTraded);
      l1.TradeHigh = msg.GetDouble(FixTag.HighPx);
      l1.TradeLow = msg.GetDouble(FixTag.LowPx);
      l1.OpeningPrice = msg.GetDouble(FixTag.OpeningPx);
      // ClosingPrice holds the previous session's close (PrevClosePx), not a close of the current
      // day.
      l1.ClosingPrice = msg.GetDouble(FixTag.PrevClosePx);
      l1.LastPriceNetChangeOnDay = msg.GetDouble(FixTag.NetChgPrevDay);
      l1.PercentageNetChange = msg.GetDouble(FixTag.PercentNetChange);
      double scale = msg.GetDouble(FixTag.ScaleFactor);
      // A NaN scale would turn anything multiplied by it into NaN, so 1 is used instead.
      l1.ScaleFactor = double.IsNaN(scale) ? 1 : scale;
      l1.Period = msg.Get(FixTag.Period);
      MarketStatus status;
      // Matches the status text to a MarketStatus name ignoring case, e.g. "suspended" gives
      // Suspended; text that matches no name, or no text at all, gives Unknown.
      l1.MarketStatus = Enum.TryParse(msg.Get(FixTag.MarketStatus), true, out status) ? status : MarketStatus.Unknown;
      return l1;
    }

    private static long Volume(FixMessage msg, FixTag tag)
    {
      double value = msg.GetDouble(tag);
      // NaN becomes 0 and other values are truncated toward zero, e.g. 1500.9 gives 1500.
      return double.IsNaN(value) ? 0 : (long)value;
    }

    internal PriceDataL1 Clone()
    {
      // A shallow copy is enough: every field is a number, an enum or an immutable string, so the
      // copy shares nothing a later change to either object could reach.
      return (PriceDataL1)MemberwiseClone();
    }

    internal object Get(FidTag field)
    {
      // Values come back boxed, so callers compare them with Equals; any tag not listed here
      // returns MarketStatus.
      switch (field)
      {
        case FidTag.BestBid: return BestBid;
        case FidTag.BestAsk: return BestAsk;
        case FidTag.BestBidVolume: return BestBidVolume;
        case FidTag.BestAskVolume: return BestAskVolume;
        case FidTag.MidPrice: return MidPrice;
        case FidTag.LastTradePrice: return LastTradePrice;
        case FidTag.LastTradeVolume: return LastTradeVolume;
        case FidTag.TotalTradeVolume: return TotalTradeVolume;
        case FidTag.TradeHigh: return TradeHigh;
        case FidTag.TradeLow: return TradeLow;
        case FidTag.OpeningPrice: return OpeningPrice;
        case FidTag.ClosingPrice: return ClosingPrice;
        case FidTag.NetChange: return LastPriceNetChangeOnDay;
        case FidTag.PercentageNetChange: return PercentageNetChange;
        default: return MarketStatus;
      }
    }
  }
}
