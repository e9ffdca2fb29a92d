using System.Globalization;

namespace CALRIRIX.GeneralFunctionLibrary
{
  /// <summary>Parsing of numbers as the screens show them (the user's culture, with group separators).</summary>
  public static class CommonUtils
  {
    public static bool TryParseDecimal(string text, out decimal value)
    {
      return decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out value);
    }

    public static bool TryParseDouble(string text, out double value)
    {
      return double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out value);
    }
  }
}
