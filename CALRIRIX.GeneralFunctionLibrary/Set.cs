using System.Collections.Generic;

namespace CALRIRIX.GeneralFunctionLibrary
{
  /// <summary>A collection that holds each item once.</summary>
  public class Set<T> : HashSet<T>
  {
  }
}
