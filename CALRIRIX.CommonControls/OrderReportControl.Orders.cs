using CALRIRIX.Business;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.CommonControls
{
  /// <summary>The rejections and the order a ticket hands the report (futures window).</summary>
  public partial class OrderReportControl
  {
    /// <summary>True for OTC orders (deals), false for exchange (DMA) orders.</summary>
    public bool isOTC { get; set; }

    /// <summary>Shows a rejection's reason under the state the caller set, the newest first.</summary>
    public void DisplayStackedOrderRejectionReason(string reason)
    {
      Report(OrderState, Translator.Instance.GetWord("OrderState_" + OrderState), reason + (m_Details.Length > 0 ? "\n" + m_Details : string.Empty));
    }

    /// <summary>The report no longer shows the ticket's order.</summary>
    public void DisconnectOrder(L2Order_Fix order)
    {
      Report(EOrderState.Pending, string.Empty, string.Empty);
    }
  }
}
