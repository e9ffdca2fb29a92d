/*
 * Carries a holding's new book cost with the account, market name, quantity, currency and deal ID
 * that identify it; every value is set once by the constructor and cannot change afterwards.
 */
namespace CALRIRIX.Business.Positions.Updates
{
  /// <summary>A new book cost for a holding, handed to the amend ticket.</summary>
  public class BookCostUpdate
  {
    /// <summary>
    /// Stores each argument as given, without checks, so a null or empty string or a null currency
    /// passes through unchanged.
    /// </summary>
    public BookCostUpdate(string bookCost, string account, string name, decimal quantity, Currency currency, string dealId)
    {
      BookCost = bookCost;
      Account = account;
      Name = name;
      Quantity = quantity;
      Currency = currency;
      DealId = dealId;
    }

    public string BookCost { get; }
    public string Account { get; }
    public string Name { get; }
    public decimal Quantity { get; }
    public Currency Currency { get; }
    public string DealId { get; }
  }
}
