namespace CALRIRIX.Business
{
  /// <summary>Makes the tickets on a position.</summary>
  public interface IL2OrderManager
  {
    object AmendOrder(PositionDefinition position);
    object CloseOrder(PositionDefinition position);
    object DeleteOrder(PositionDefinition position);
  }
}
