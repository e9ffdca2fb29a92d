using CALRIRIX.Business.Pricing;

namespace CALRIRIX.GeneralFunctionLibrary
{
  /// <summary>An update raised by a business service to its listeners; TypeID tells its kind.</summary>
  public interface IUpdate
  {
    UpdateType TypeID();
  }
}
