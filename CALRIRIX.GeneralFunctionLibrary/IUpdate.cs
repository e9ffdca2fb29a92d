namespace CALRIRIX.GeneralFunctionLibrary
{
  public enum UpdateType
  {
    Unknown,
    InstrumentDefinitionUpdate,
    AccountUpdate
  }

  /// <summary>An update raised by a business service to its listeners; TypeID tells its kind.</summary>
  public interface IUpdate
  {
    UpdateType TypeID();
  }
}
