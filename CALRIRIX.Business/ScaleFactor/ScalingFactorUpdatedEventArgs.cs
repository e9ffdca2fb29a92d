using System;

namespace CALRIRIX.Business.ScaleFactor
{
  /// <summary>The scale factor of a symbol is now known (or has changed).</summary>
  public class ScalingFactorUpdatedEventArgs : EventArgs
  {
    public ScalingFactorUpdatedEventArgs(string symbol, double scalingFactor)
    {
      Symbol = symbol;
      ScalingFactor = scalingFactor;
    }

    public string Symbol { get; }
    public double ScalingFactor { get; }
  }
}
