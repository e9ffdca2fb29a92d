namespace L2AutoTradeCommn
{
  /// <summary>Sheet cell addresses.</summary>
  public static class CellAddressTranls
  {
    /// <summary>The address without its absolute markers: "$B$2" gives "B2".</summary>
    public static string ExtractCellNoDollar(string cell)
    {
      return cell == null ? string.Empty : cell.Replace("$", "");
    }
  }
}
