using System;
using System.Collections.Generic;
using CALRIRIX.Business.TickMatricies.Core;

namespace CALRIRIX.Business.Instruments
{
  /// <summary>An instrument as the search and the dictionary list it.</summary>
  public class SymbolSearchResultElement
  {
    public string Symbol { get; set; }
    public string SymSfx { get; set; } = string.Empty;
    public string Name { get; set; }
    public string Exchange { get; set; }
    /// <summary>The server's instrument type: Equity, Future, FX, OTC, Spread, Currency, Bet, HS, IGMTF.</summary>
    public string InstrumentType { get; set; }
    public string CurrencyISOCode { get; set; }
    public string DisplayIsin { get; set; }
    /// <summary>dd-MMM-yyyy, empty when the instrument does not expire.</summary>
    public string ExpiryDate { get; set; }
    public string AltInstrument { get; set; }
    public double TickSize { get; set; }
    public double AdjustedScalingFactor { get; set; } = 1;
    public FormatString FormatString { get; set; }
    public TickMatrix TickMatrix { get; set; }

    public bool IsEquity => InstrumentType == "Equity";
    public bool IsShare => IsEquity;
    public bool IsFuture => InstrumentType == "Future" || InstrumentType == "Spread";
    public bool IsForex => InstrumentType == "FX";
    public bool IsOTC => InstrumentType == "OTC" || InstrumentType == "Currency" || InstrumentType == "Bet" || InstrumentType == "HS";
    public bool IsIGMTF => InstrumentType == "IGMTF";

    /// <summary>Orders by name, then symbol, without regard to case.</summary>
    public class SymbolSearchResultElementComparer : IComparer<SymbolSearchResultElement>
    {
      public int Compare(SymbolSearchResultElement x, SymbolSearchResultElement y)
      {
        int result = string.Compare(x?.Name, y?.Name, StringComparison.CurrentCultureIgnoreCase);
        return result != 0 ? result : string.Compare(x?.Symbol, y?.Symbol, StringComparison.OrdinalIgnoreCase);
      }
    }
  }
}
