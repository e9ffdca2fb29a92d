namespace CALRIRIX.Business
{
  /// <summary>A ticket on an open position, as the cap check and the edit tickets read it.</summary>
  public interface IL2Position
  {
    string Account { get; }
    string Price { get; }
    string StopLevel { get; }
    string LimitLevel { get; }
    string TrailingStep { get; }
    InstrumentDefinitionClass Instrument { get; }
    decimal VolToUse { get; }
    /// <summary>True for a bought position.</summary>
    bool Side { get; }
    bool TrailingStop { get; }
    bool GuaranteedStop { get; }
    PositionType PositionType { get; }
  }
}
