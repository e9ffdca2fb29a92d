using System;

namespace CALRIRIX.Business.TickMatricies.Core
{
  /// <summary>The price steps of an instrument: one tick size for every price.</summary>
  public class TickMatrix
  {
    public TickMatrix(double tickSize)
    {
      TickSize = tickSize;
    }

    public double TickSize { get; }

    public int Decimals => DecimalsOf(TickSize);

    /// <summary>The nearest valid price.</summary>
    public double Round(double price)
    {
      if (TickSize <= 0 || double.IsNaN(price))
        return price;
      return Math.Round(Math.Round(price / TickSize) * TickSize, Math.Min(15, Decimals));
    }

    public static int DecimalsOf(double step)
    {
      if (step <= 0 || double.IsNaN(step))
        return 2;
      int decimals = 0;
      while (decimals < 10 && Math.Abs(step - Math.Round(step, decimals)) > 1e-12)
        decimals++;
      return decimals;
    }
  }

  public static class TickMatrixFactory
  {
    public static TickMatrix GetMatrix(InstrumentDefinitionClass instrument)
    {
      return new TickMatrix(instrument.TickSize);
    }

    /// <summary>The matrix of a listed instrument; the routing instrument's, when it has one.</summary>
    public static TickMatrix GetMatrix(CALRIRIX.Business.Instruments.SymbolSearchResultElement instrument,
                                       CALRIRIX.Business.Instruments.SymbolSearchResultElement routing)
    {
      return new TickMatrix((routing ?? instrument).TickSize);
    }
  }
}
