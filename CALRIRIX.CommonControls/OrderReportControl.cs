using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business.OrderManager.Orders;

namespace CALRIRIX.CommonControls
{
  /// <summary>The order status strip of a deal ticket: the state and a line of text; a click shows the
  /// details below it, the control growing by ExpansionSize.</summary>
  public partial class OrderReportControl : OrderReportSectionCtrl
  {
    private string m_Details = string.Empty;

    public OrderReportControl()
    {
      ShowOrderStateImagesAndText = true;
      ExpansionAllowed = true;
      ExpandState = State.Collapsed;
      ExpansionChanged += (s, e) => Height += e.Expanded ? ExpansionSize : -ExpansionSize;
    }

    public int ExpansionSize { get; set; } = 40;

    /// <summary>Shows an order's state, its text (centre) and details (when expanded).</summary>
    public void Report(EOrderState state, string text, string details)
    {
      if (InvokeRequired)
      {
        BeginInvoke((MethodInvoker)(() => Report(state, text, details)));
        return;
      }
      OrderState = state;
      TitleCenter = text;
      m_Details = details ?? string.Empty;
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (ExpandState == State.Expanded)
        TextRenderer.DrawText(e.Graphics, m_Details, Font, new Rectangle(4, Height - ExpansionSize, Width - 8, ExpansionSize), ForeColor, TextFormatFlags.WordBreak);
    }
  }
}
