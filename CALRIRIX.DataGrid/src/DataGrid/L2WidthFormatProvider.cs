using System;

namespace CALRIRIX.DataGrid
{
  //enables the width of the coding labels to be displayed differently in the grids by cutting them
  //to the given number of characters (eg: "1m", "1s", "CL")
  public class L2WidthFormatProvider: IFormatProvider, ICustomFormatter
  {
    private readonly int m_helperValue;

    #region IFormatProvider Members

    public object GetFormat(Type formatType)
    {
      return this;
    }

    public L2WidthFormatProvider(int helperValue)
    {
      m_helperValue = helperValue;
    }

    public string Format(string format, object arg, IFormatProvider formatProvider)
    {
      // A null argument throws.
      var text = arg.ToString();
      // A value of 2 turns "CLOSE" into "CL"; a negative value throws in Substring.
      if (text.Length <= m_helperValue)
        return text;
      return text.Substring(0, m_helperValue);
    }

    #endregion
  }
}
