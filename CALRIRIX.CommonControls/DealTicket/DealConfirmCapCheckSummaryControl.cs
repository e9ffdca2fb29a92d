using System.Globalization;
using System.Windows.Forms;
using CALRIRIX.Business.OrderManager;

namespace CALRIRIX.CommonControls.DealTicket
{
  /// <summary>The account's exposure and limit as the cap check gave them.</summary>
  public class DealConfirmCapCheckSummaryControl : UserControl
  {
    private readonly Label m_text = new Label { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(4) };

    public DealConfirmCapCheckSummaryControl()
    {
      Controls.Add(m_text);
      Height = 20;
    }

    public string AccountCurrency { get; set; }

    public void PopulateAccountDetails(ICapCheckResult result, bool showAll)
    {
      MethodInvoker show = () => m_text.Text = result == null || result.Status == CapStatus.Running || result.Status == CapStatus.Timeout ? string.Empty
        : string.Format(CultureInfo.CurrentCulture, "Exposure {0:N2} {2} of limit {1:N2} {2}", result.Exposure, result.Limit, AccountCurrency);
      if (InvokeRequired)
        BeginInvoke(show);
      else
        show();
    }
  }
}
