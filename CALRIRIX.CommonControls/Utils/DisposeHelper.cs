using System;

namespace CALRIRIX.CommonControls.Utils
{
  public static class DisposeHelper
  {
    /// <summary>Disposes the object, if any, and clears the reference.</summary>
    public static void Dispose<T>(ref T item) where T : class, IDisposable
    {
      if (item != null)
        item.Dispose();
      item = null;
    }
  }
}
