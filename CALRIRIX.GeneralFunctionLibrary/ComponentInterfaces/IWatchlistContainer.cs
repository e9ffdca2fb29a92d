namespace CALRIRIX.GeneralFunctionLibrary.ComponentInterfaces
{
  /// <summary>A screen holding named watch lists that other screens can add symbols to.</summary>
  public interface IWatchlistContainer
  {
    string[] Watchlists { get; }

    /// <summary>Adds the symbols to the watch list of that name, creating it when asked; false when it is missing.</summary>
    bool AddToWatchlist(string watchlistName, string[] symbols, bool create);
  }
}
