using System;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.Business.TradeBook.DataModel
{
  public static class Utils
  {
    /// <summary>A price text with the decimals of the order's tick size (at least two without an order);
    /// text that is not a number is returned as it is.</summary>
    public static string FormatPrice(string symbolSfx, string price, BaseOrder order = null)
    {
      decimal value;
      if (!decimal.TryParse(price, out value))
        return price;
      int decimals = order != null && order.TickSize > 0 ? Decimals(order.TickSize) : Math.Max(2, Decimals(value));
      return value.ToString("F" + decimals);
    }

    public static string SizeToString(decimal size)
    {
      return size.ToString("#,0.##########");
    }

    private static int Decimals(decimal value)
    {
      return (decimal.GetBits(value / 1.0000000000000000000000000000m)[3] >> 16) & 0xFF;
    }
  }
}

namespace CALRIRIX.Business.TradeBook
{
  public static class OrderStatusName
  {
    /// <summary>The status name (PLACING, WORKING, FILLED, ...) in the user's language; the name itself
    /// when there is no translation.</summary>
    public static string GetSafeTranslatedStatus(string status)
    {
      return Translator.Instance.GetSafeWord(status);
    }
  }
}
