namespace CALRIRIX.Business.Deposit
{
  /// <summary>An instrument's margin: a share in a fifth of its value, anything else a twentieth.</summary>
  public class InstrumentDepositSettings
  {
    private InstrumentDepositSettings(decimal marginRate, decimal minimumSize)
    {
      MarginRate = marginRate;
      MinimumSize = minimumSize;
    }

    public decimal MarginRate { get; }
    public decimal MinimumSize { get; }

    public static InstrumentDepositSettings FromInstrument(InstrumentDefinitionClass instrument)
    {
      bool share = instrument.Type == InstrumentDefinitionType.EQUITY || instrument.InstrumentType == "HS";
      return new InstrumentDepositSettings(share ? 0.2m : 0.05m, (decimal)(instrument.TickSize > 0 ? 0.01 : 1));
    }
  }
}
