/*
 * Joins cap check failure texts, each by its ToString, into one line or into a tooltip with one
 * text per line.
 */
using System.Collections;
using System.Linq;

namespace CALRIRIX.Business.OrderManager
{
  public static class CapCheckHelper
  {
    public static string TransformFailListInToString(ICollection failures)
    {
      // An empty collection gives an empty string.
      return string.Join("; ", failures.Cast<object>());
    }

    public static string TransformFailListInToToolTipString(ICollection failures)
    {
      return string.Join("\n", failures.Cast<object>());
    }
  }
}
