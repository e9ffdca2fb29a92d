using System.Drawing;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.CommonControls
{
  /// <summary>A section title that can also show the state of an order (its name as the title, in the
  /// after-sending colour once the order is sent).</summary>
  public class OrderReportSectionCtrl : SectionControl
  {
    private EOrderState m_OrderState;

    public string FXTitle { get; set; }
    public bool ShowOrderStateImagesAndText { get; set; }
    public int TimeFadeOut { get; set; }
    public int TimeHighlighted { get; set; }
    public Color TitleCenterColorAfterSending { get; set; } = Color.White;

    public EOrderState OrderState
    {
      get { return m_OrderState; }
      set
      {
        m_OrderState = value;
        if (!ShowOrderStateImagesAndText)
          return;
        Title = value == EOrderState.Pending ? string.Empty : Translator.Instance.GetWord("OrderState_" + value);
        TitleColour = value == EOrderState.Failed ? Color.Red : value == EOrderState.Pending ? Color.White : TitleCenterColorAfterSending;
      }
    }
  }
}
