namespace CALRIRIX.GeneralFunctionLibrary.Interfaces
{
  /// <summary>A plug-in window that is told when the definition of its instrument changes.</summary>
  public interface IL2DynamicUpdateSubscriber
  {
    void OnInstrumentVersionChanged();
  }
}
