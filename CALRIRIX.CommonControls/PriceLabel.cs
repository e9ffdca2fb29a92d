using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business;

namespace CALRIRIX.CommonControls
{
  /// <summary>A price in the instrument's format ("-" for none), green above StartPrice and red below it
  /// (its own colour when StartPrice is NaN); ShowPlus puts a "+" before a positive price.</summary>
  public class PriceLabel : Label
  {
    private double m_Price = double.NaN;
    private Color? m_Colour;

    public InstrumentDefinitionClass Instrument { get; set; }
    public double StartPrice { get; set; } = double.NaN;
    public bool ShowPlus { get; set; }

    public double Price
    {
      get { return m_Price; }
      set
      {
        m_Price = value;
        if (m_Colour == null)
          m_Colour = ForeColor;
        if (double.IsNaN(value) || Instrument == null)
        {
          Text = "-";
          return;
        }
        Text = (ShowPlus && value > 0 ? "+" : string.Empty) + Instrument.FormatPriceAsString(value);
        ForeColor = double.IsNaN(StartPrice) || value == StartPrice ? m_Colour.Value : value > StartPrice ? Color.LimeGreen : Color.Red;
      }
    }
  }
}
