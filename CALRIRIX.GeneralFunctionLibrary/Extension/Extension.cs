using System;

namespace CALRIRIX.GeneralFunctionLibrary.Extension
{
  public static class Extension
  {
    /// <summary>The double as a decimal; values outside the decimal range, NaN and infinities give 0.</summary>
    public static decimal ToDecimal(this double value)
    {
      if (double.IsNaN(value) || double.IsInfinity(value) || Math.Abs(value) > (double)decimal.MaxValue)
        return 0m;
      return (decimal)value;
    }
  }
}
