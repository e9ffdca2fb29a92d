namespace CALRIRIX.GeneralFunctionLibrary.EnumTypes
{
  /// <summary>The kinds of instrument grid.</summary>
  public enum EGridType
  {
    Standard,
    Equity,
    Future,
    Fx,
    Otc,
    Mtf
  }
}
