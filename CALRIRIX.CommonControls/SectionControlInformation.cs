using CALRIRIX.Business;

namespace CALRIRIX.CommonControls
{
  /// <summary>A section title bar about an instrument: its name as the title.</summary>
  public class SectionControlInformation : SectionControl
  {
    private InstrumentDefinitionClass m_Instrument;

    public InstrumentDefinitionClass Instrument
    {
      get { return m_Instrument; }
      set
      {
        m_Instrument = value;
        Title = value?.Name ?? string.Empty;
      }
    }
  }
}
