using CALRIRIX.Business;

namespace CALRIRIX.CommonControls
{
  /// <summary>A section title bar about an instrument: its name shows as the bar's tool tip.</summary>
  public class SectionControlInformation : SectionControl
  {
    private readonly System.Windows.Forms.ToolTip m_Tip = new System.Windows.Forms.ToolTip();
    private InstrumentDefinitionClass m_Instrument;

    public InstrumentDefinitionClass Instrument
    {
      get { return m_Instrument; }
      set
      {
        m_Instrument = value;
        m_Tip.SetToolTip(this, value?.Name);
      }
    }
  }
}
