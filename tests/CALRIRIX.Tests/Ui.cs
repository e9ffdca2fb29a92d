using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace CALRIRIX.Tests
{
  /// <summary>What the screen tests share: waiting while the forms' messages are pumped, and the controls of a form.</summary>
  public static class Ui
  {
    /// <summary>Pumps the UI messages until the condition holds or the time is up; the condition's last value.</summary>
    public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
    {
      var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
      while (DateTime.UtcNow < end)
      {
        Application.DoEvents();
        if (condition())
          return true;
        Thread.Sleep(20);
      }
      return condition();
    }

    /// <summary>Every control below the root, depth first.</summary>
    public static IEnumerable<Control> All(Control root)
    {
      foreach (Control child in root.Controls)
      {
        yield return child;
        foreach (var grandChild in All(child))
          yield return grandChild;
      }
    }
  }
}
