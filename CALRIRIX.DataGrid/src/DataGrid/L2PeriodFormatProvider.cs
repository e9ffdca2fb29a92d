using System;

namespace CALRIRIX.DataGrid
{
  //enables the Period of the coding labels to be displayed differently in the grids:
  // undated periods are shown as "-", some display modes drop the first three characters of the name,
  // others show the full name, and any other mode shows "-"
  public class L2PeriodFormatProvider: IFormatProvider, ICustomFormatter
  {
    /// <summary>
    /// Selects the display mode; only 0 to 4 and 6 to 9 have a rule.
    /// </summary>
    private readonly int m_helperValue;

    #region IFormatProvider Members

    /// <summary>
    /// Returns itself for every requested type, so it also acts as the custom formatter.
    /// </summary>
    public object GetFormat(Type formatType)
    {
      return this;
    }

    public L2PeriodFormatProvider(int helperValue)
    {
      m_helperValue = helperValue;
    }

    public string Format(string format, object arg, IFormatProvider formatProvider)
    {
      var periodName = arg.ToString();

      // "Undated" is shown as "-" whatever the mode.
      switch (periodName)
      {
        case "Undated":
          return "-";
      }

      switch (m_helperValue)
      {
        case 3:
        case 4:
        case 6:
        case 7:
        case 8:
        case 9:
          // Names shorter than three characters throw here.
          return periodName.Substring(3);

        case 0:
        case 1:
        case 2:
          return periodName;

        default:
          // Mode 5 and unlisted modes also show "-".
          return "-";
      }
    }

    #endregion
  }
}
