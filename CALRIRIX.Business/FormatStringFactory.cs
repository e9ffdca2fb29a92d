using System;
using CALRIRIX.Business.TickMatricies.Core;

namespace CALRIRIX.Business
{
  /// <summary>How an instrument's prices are written: at least the decimals of its tick, more when a
  /// price holds more.</summary>
  public class FormatString
  {
    public FormatString(int minimumDecimals)
    {
      MinimumDecimals = minimumDecimals;
    }

    public int MinimumDecimals { get; }

    /// <summary>A .NET numeric format for the value, e.g. "0.00".</summary>
    public string Format(double value, int maxDecimals = 10)
    {
      int decimals = Math.Min(MinimumDecimals, maxDecimals);
      if (!double.IsNaN(value) && !double.IsInfinity(value))
        while (decimals < maxDecimals && Math.Abs(value - Math.Round(value, decimals)) > 1e-9 * Math.Max(1, Math.Abs(value)))
          decimals++;
      return decimals == 0 ? "0" : "0." + new string('0', decimals);
    }
  }

  public static class FormatStringFactory
  {
    /// <summary>The format of an instrument; with an alternative (parent) instrument, the finer of the two ticks.</summary>
    public static FormatString GetFormatString(InstrumentDefinitionClass instrument, InstrumentDefinitionClass alternative)
    {
      int decimals = TickMatrixFactory.GetMatrix(instrument).Decimals;
      if (alternative != null)
        decimals = Math.Max(decimals, TickMatrixFactory.GetMatrix(alternative).Decimals);
      return new FormatString(decimals);
    }

    public static FormatString GetFormatString(CALRIRIX.Business.Instruments.SymbolSearchResultElement instrument,
                                               CALRIRIX.Business.Instruments.SymbolSearchResultElement alternative)
    {
      int decimals = TickMatrix.DecimalsOf(instrument.TickSize);
      if (alternative != null)
        decimals = Math.Max(decimals, TickMatrix.DecimalsOf(alternative.TickSize));
      return new FormatString(decimals);
    }
  }
}
