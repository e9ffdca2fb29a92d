namespace CALRIRIX.GeneralFunctionLibrary
{
  /// <summary>A message from the broker's servers, as handed to the business layer's listeners.</summary>
  public interface IL2Message
  {
  }
}
