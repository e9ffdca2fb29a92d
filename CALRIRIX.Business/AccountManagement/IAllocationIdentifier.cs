namespace CALRIRIX.Business.AccountManagement
{
  /// <summary>What an order can be allocated to: an account (its identifier).</summary>
  public interface IAllocationIdentifier
  {
    string Account { get; }
  }
}
