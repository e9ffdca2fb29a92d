namespace CALRIRIX.Business.Hedging
{
  /// <summary>An exposure to hedge: the instrument to deal and the size and direction that would cover it.</summary>
  public class ExposureHedgeDefinition
  {
    public ExposureHedgeDefinition(InstrumentDefinitionClass instrument, GeneralFunctionLibrary.EnumTypes.TradeDirection direction, decimal size)
    {
      InstrumentDefinition = instrument;
      Direction = direction;
      Size = size;
    }

    public InstrumentDefinitionClass InstrumentDefinition { get; }
    public GeneralFunctionLibrary.EnumTypes.TradeDirection Direction { get; }
    public decimal Size { get; }
  }
}
