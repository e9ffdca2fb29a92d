using System.Windows.Forms;
using CALRIRIX.Business;

namespace CALRIRIX.CommonControls.DealTicket
{
  /// <summary>A deal's consideration (its value) with the currency's signs.</summary>
  public class ConsiderationLabel : Label
  {
    private string m_consideration = string.Empty;
    private Currency m_currency;

    public string Consideration
    {
      get { return m_consideration; }
      set { m_consideration = value ?? string.Empty; UpdateText(); }
    }

    public Currency Currency
    {
      get { return m_currency; }
      set { m_currency = value; UpdateText(); }
    }

    private void UpdateText()
    {
      Text = m_currency == null ? m_consideration : m_currency.Prefix + m_consideration + m_currency.Postfix;
    }
  }
}
