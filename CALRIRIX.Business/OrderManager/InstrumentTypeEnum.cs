namespace CALRIRIX.Business
{
  /// <summary>Kinds of betting instrument named in an instrument's type.</summary>
  public enum InstrumentTypeEnum
  {
    SPOT,
    FORWARD
  }
}
