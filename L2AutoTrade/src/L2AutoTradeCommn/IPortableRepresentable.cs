namespace L2AutoTradeCommn
{
  /// <summary>A message of the link with the spreadsheet add-in. ClientID is the connection it came from
  /// (set by the receiver), ActiveCell the sheet cell it belongs to.</summary>
  public interface IPortableRepresentable
  {
    string ClientID { get; set; }
    string ActiveCell { get; }

    /// <summary>The message written as a sheet formula, for error reports.</summary>
    string ToFormula();
  }
}
