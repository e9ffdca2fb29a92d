namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
  /// <summary>A web page window that can follow a host screen (attached mode): the host creates it with
  /// object[] { request, symbol, location, null, size } and hands it new ones through UpdateParams.</summary>
  public interface IL2AttachedIEControl
  {
  }
}
