using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  public delegate void TransactionDelegate();

  /// <summary>The touch prices of an instrument: the sell (bid) price and size on the left half, the buy
  /// (ask) price and size on the right; a double-click on a half raises its event.</summary>
  public class L2PriceBar : BaseControl
  {
    public enum QtyPos
    {
      Right,
      Below
    }

    private string m_SellText = string.Empty, m_BuyText = string.Empty, m_SellQty = string.Empty, m_BuyQty = string.Empty;

    public event TransactionDelegate SellDoubleClicked;
    public event TransactionDelegate BuyDoubleClicked;

    public Color BarColour { get; set; } = Color.FromArgb(255, 242, 100);
    public Color HighLightColour { get; set; }
    public Color InactiveBackgroundColor { get; set; }
    public Color InactiveTextColor { get; set; }
    public Color LabelColour { get; set; } = Color.Black;
    public bool BuyHighlighEnabled { get; set; }
    public bool BuyHighlightedPermanently { get; set; }
    public bool BuyInactive { get; set; }
    public bool BuySellTextVisible { get; set; }
    public bool DrawOneClickBorder { get; set; }
    public bool FXMode { get; set; }
    public bool SellHighlighEnabled { get; set; }
    public bool SellHighlightedPermanently { get; set; }
    public bool SellInactive { get; set; }
    public bool ShowOneClickDealingTooltip { get; set; }
    public bool ShowVolume { get; set; } = true;
    public int FXDenominator { get; set; }
    public int TickDenominator { get; set; }
    public int IndexOfFirstLargeCharBuySide { get; set; }
    public int IndexOfFirstLargeCharSellSide { get; set; }
    public QtyPos QtyPosition { get; set; }

    public string SellText { get { return m_SellText; } set { m_SellText = value ?? string.Empty; Invalidate(); } }
    public string BuyText { get { return m_BuyText; } set { m_BuyText = value ?? string.Empty; Invalidate(); } }
    public string SellQty { get { return m_SellQty; } set { m_SellQty = value ?? string.Empty; Invalidate(); } }
    public string BuyQty { get { return m_BuyQty; } set { m_BuyQty = value ?? string.Empty; Invalidate(); } }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      if (e.X < Width / 2)
        SellDoubleClicked?.Invoke();
      else
        BuyDoubleClicked?.Invoke();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      int half = Width / 2;
      using (var brush = new SolidBrush(BarColour))
        e.Graphics.FillRectangle(brush, ClientRectangle);
      e.Graphics.DrawLine(Pens.Gray, half, 0, half, Height);
      using (var font = new Font(Font.FontFamily, 14F, FontStyle.Bold))
      {
        Paint(e.Graphics, font, new Rectangle(0, 0, half, Height), m_SellText, m_SellQty);
        Paint(e.Graphics, font, new Rectangle(half, 0, Width - half, Height), m_BuyText, m_BuyQty);
      }
      PaintBorders(e.Graphics);
    }

    private void Paint(Graphics g, Font font, Rectangle r, string price, string qty)
    {
      var flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
      if (ShowVolume && qty.Length > 0)
      {
        TextRenderer.DrawText(g, price, font, new Rectangle(r.X, r.Y, r.Width, r.Height * 2 / 3), LabelColour, flags);
        TextRenderer.DrawText(g, qty, Font, new Rectangle(r.X, r.Y + r.Height * 2 / 3, r.Width, r.Height / 3), LabelColour, flags);
      }
      else
        TextRenderer.DrawText(g, price, font, r, LabelColour, flags);
    }
  }
}
