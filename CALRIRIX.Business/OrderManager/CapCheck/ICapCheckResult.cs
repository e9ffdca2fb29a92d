using System.Collections;

namespace CALRIRIX.Business.OrderManager
{
  /// <summary>The answer of the pre-trade cap check: the accounts' exposure against their limit.</summary>
  public interface ICapCheckResult
  {
    CapStatus Status { get; }
    /// <summary>One text per account over its limit.</summary>
    ICollection FailureDescriptionList { get; }
    decimal Exposure { get; }
    decimal Limit { get; }
  }
}
