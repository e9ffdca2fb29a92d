using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>
  /// The sell (bid, left) and buy (offer, right) prices of an instrument side by side, each with its
  /// quantity; a side can be highlighted for good or shown inactive.
  /// </summary>
  public class L2PriceBar : BaseControl
  {
    public enum QtyPos
    {
      Top,
      Right,
      Bottom
    }

    private string m_buyText = string.Empty, m_sellText = string.Empty;

    public string BuyText { get { return m_buyText; } set { m_buyText = value ?? string.Empty; Invalidate(); } }
    public string SellText { get { return m_sellText; } set { m_sellText = value ?? string.Empty; Invalidate(); } }
    public string BuyQty { get; set; }
    public string SellQty { get; set; }
    public bool BuySellTextVisible { get; set; } = true;
    public bool ShowVolume { get; set; }
    public QtyPos QtyPosition { get; set; }
    public bool BuyHighlightedPermanently { get; set; }
    public bool SellHighlightedPermanently { get; set; }
    public bool BuyInactive { get; set; }
    public bool SellInactive { get; set; }
    public bool BuyHighlighEnabled { get; set; }
    public bool SellHighlighEnabled { get; set; }
    public Color BarColour { get; set; }
    public Color HighLightColour { get; set; }
    public Color LabelColour { get; set; } = Color.White;
    public Color InactiveBackgroundColor { get; set; } = Color.FromArgb(50, 50, 50);
    public Color InactiveTextColor { get; set; } = Color.Gray;
    public bool FXMode { get; set; }
    public int FXDenominator { get; set; }
    public int TickDenominator { get; set; }
    public int IndexOfFirstLargeCharBuySide { get; set; }
    public int IndexOfFirstLargeCharSellSide { get; set; }
    public bool DrawOneClickBorder { get; set; }
    public bool ShowOneClickDealingTooltip { get; set; }

    protected override void OnPaint(PaintEventArgs e)
    {
      int half = Width / 2;
      PaintSide(e.Graphics, new Rectangle(0, 0, half, Height), "Sell", SellText, SellQty, SellHighlightedPermanently, SellInactive);
      PaintSide(e.Graphics, new Rectangle(half, 0, Width - half, Height), "Buy", BuyText, BuyQty, BuyHighlightedPermanently, BuyInactive);
      base.OnPaint(e);
    }

    private void PaintSide(Graphics g, Rectangle bounds, string caption, string price, string qty, bool highlighted, bool inactive)
    {
      Color back = inactive ? InactiveBackgroundColor : highlighted && !HighLightColour.IsEmpty ? HighLightColour : BarColour;
      if (!back.IsEmpty && back.A > 0)
        using (var brush = new SolidBrush(back))
          g.FillRectangle(brush, bounds);
      Color fore = inactive ? InactiveTextColor : LabelColour;
      string text = (BuySellTextVisible ? caption + " " : string.Empty) + price + (ShowVolume && !string.IsNullOrEmpty(qty) ? " (" + qty + ")" : string.Empty);
      TextRenderer.DrawText(g, text, Font, bounds, fore, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
    }
  }
}
