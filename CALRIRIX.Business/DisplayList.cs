using System.Collections;
using System.Collections.Generic;

namespace CALRIRIX.Business
{
  /// <summary>A value with the text it is shown as.</summary>
  public class DisplayItem<TDisplay, TData>
  {
    public DisplayItem(TDisplay display, TData data)
    {
      Display = display;
      Data = data;
    }

    public TDisplay Display { get; }
    public TData Data { get; }
  }

  /// <summary>A list of display items (order types, times in force, ...).</summary>
  public class DisplayList
  {
    private readonly List<DisplayItem<string, string>> m_items = new List<DisplayItem<string, string>>();

    public IEnumerable Data => m_items;

    public void Add(string display, string data)
    {
      m_items.Add(new DisplayItem<string, string>(display, data));
    }
  }
}
