/*
 * Draws a button from up to four state images, choosing one at each paint from the hover, pressed
 * and enabled state that the mouse overrides keep. It then layers an optional icon at the left, a
 * drop-down arrow at the right and a centred label between them. IButtonControl lets a form use it
 * as its accept or cancel button. A click sets the form's DialogResult when one is given, then
 * raises Click and GBClick. Each appearance property invalidates the control, so the next paint
 * shows it. Keyboard use is off until AllowKeyboard is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>
  /// A button drawn with images: Normal, Highlit while the mouse is over it, Depressed while it is
  /// pressed and Disabled when it is disabled, with an optional icon, a label and a drop-down arrow.
  /// </summary>
  public class GraphicsButton : Control, IButtonControl
  {
    /// <summary>
    /// Missing images fall back along the chain in CurrentImage, so Normal alone is enough.
    /// </summary>
    private Image m_normal;
    private Image m_highlit;
    private Image m_depressed;
    private Image m_disabled;
    private Icon m_icon;
    /// <summary>
    /// Never null, because the setter maps null to "", so OnPaint can read Length.
    /// </summary>
    private string m_labelText = "";
    private Color m_labelColor = Color.Black;
    /// <summary>
    /// Null means the control's own Font is used.
    /// </summary>
    private Font m_labelFont;
    private bool m_allowKeyboard;
    private bool m_drawDropDownArrow;
    private bool m_drawFocusRectangle;
    /// <summary>
    /// Hover and pressed flags, kept by the mouse overrides and read by CurrentImage and the label
    /// offset.
    /// </summary>
    private bool m_mouseOver;
    private bool m_mouseDown;
    private bool m_isDefault;

    /// <summary>Raised with Click, for callers that listen to the button's own event.</summary>
    public event EventHandler GBClick;

    public GraphicsButton()
    {
      // All painting happens in OnPaint, into a double buffer. SupportsTransparentBackColor must
      // be on before BackColor is set to Transparent, or WinForms rejects it.
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint |
               ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
      // By default a click does not take the focus and Tab skips the button.
      SetStyle(ControlStyles.Selectable, false);
      BackColor = Color.Transparent;
      TabStop = false;
    }

    public Image Normal
    {
      get { return m_normal; }
      set { m_normal = value; Invalidate(); }
    }

    public Image Highlit
    {
      get { return m_highlit; }
      set { m_highlit = value; Invalidate(); }
    }

    public Image Depressed
    {
      get { return m_depressed; }
      set { m_depressed = value; Invalidate(); }
    }

    public Image Disabled
    {
      get { return m_disabled; }
      set { m_disabled = value; Invalidate(); }
    }

    public Icon Icon
    {
      get { return m_icon; }
      set { m_icon = value; Invalidate(); }
    }

    public string LabelText
    {
      get { return m_labelText; }
      set { m_labelText = value ?? ""; Invalidate(); }
    }

    public Color LabelColor
    {
      get { return m_labelColor; }
      set { m_labelColor = value; Invalidate(); }
    }

    public Font LabelFont
    {
      get { return m_labelFont ?? Font; }
      set { m_labelFont = value; Invalidate(); }
    }

    /// <summary>Whether the button takes the focus and is pressed with Space or Enter.</summary>
    public bool AllowKeyboard
    {
      get { return m_allowKeyboard; }
      set
      {
        m_allowKeyboard = value;
        // Selectable and TabStop switch together, so a keyboard button can be both tabbed to and
        // focused.
        SetStyle(ControlStyles.Selectable, value);
        TabStop = value;
      }
    }

    public bool DrawDropDownArrow
    {
      get { return m_drawDropDownArrow; }
      set { m_drawDropDownArrow = value; Invalidate(); }
    }

    public bool DrawFocusRectangle
    {
      get { return m_drawFocusRectangle; }
      set { m_drawFocusRectangle = value; Invalidate(); }
    }

    /// <summary>
    /// DefaultValue keeps None out of designer code; None means a click leaves the form's
    /// DialogResult alone.
    /// </summary>
    [DefaultValue(DialogResult.None)]
    public DialogResult DialogResult { get; set; }

    /// <summary>
    /// Called by the form when the button becomes or stops being its default button.
    /// </summary>
    public void NotifyDefault(bool value)
    {
      m_isDefault = value;
      Invalidate();
    }

    public void PerformClick()
    {
      // This clicks only when the button is enabled, because CanSelect is itself false for a
      // disabled control.
      if (CanSelect || Enabled)
        OnClick(EventArgs.Empty);
    }

    protected override void OnClick(EventArgs e)
    {
      // Setting DialogResult on a modal form closes it, and this happens before any Click handler
      // runs.
      if (DialogResult != DialogResult.None)
      {
        Form form = FindForm();
        if (form != null)
          form.DialogResult = DialogResult;
      }
      base.OnClick(e);
      GBClick?.Invoke(this, e);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      m_mouseOver = true;
      Invalidate();
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      m_mouseOver = false;
      // Leaving clears the pressed state, so coming back with the button still held shows Highlit,
      // not Depressed.
      m_mouseDown = false;
      Invalidate();
      base.OnMouseLeave(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Only the left button presses the button.
      if (e.Button == MouseButtons.Left)
      {
        m_mouseDown = true;
        if (m_allowKeyboard)
          Focus();
        Invalidate();
      }
      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      // Any button's release clears the pressed state.
      m_mouseDown = false;
      Invalidate();
      base.OnMouseUp(e);
    }

    protected override bool IsInputKey(Keys keyData)
    {
      // Space and Enter are claimed as input keys so they reach OnKeyUp instead of being taken by
      // the form, where Enter would press the accept button.
      return m_allowKeyboard && (keyData == Keys.Space || keyData == Keys.Enter) || base.IsInputKey(keyData);
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp(e);
      // The click fires on release, like a standard button.
      if (m_allowKeyboard && (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter))
        PerformClick();
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      // Repaints so the Disabled image and the grey label show or go.
      Invalidate();
      base.OnEnabledChanged(e);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      Invalidate();
      base.OnGotFocus(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      Invalidate();
      base.OnLostFocus(e);
    }

    private Image CurrentImage
    {
      get
      {
        // For example, when the button is pressed but no Depressed image is set, Highlit is drawn,
        // or Normal if that is missing too.
        if (!Enabled)
          return m_disabled ?? m_normal;
        if (m_mouseDown && m_mouseOver)
          return m_depressed ?? m_highlit ?? m_normal;
        if (m_mouseOver)
          return m_highlit ?? m_normal;
        return m_normal;
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      Rectangle bounds = ClientRectangle;

      Image image = CurrentImage;
      // With no image, only the background is painted under the icon and label.
      if (image != null)
        g.DrawImage(image, bounds);

      int left = 2;
      if (m_icon != null)
      {
        // The icon is capped at the height minus 4 and centred vertically. For example, a 32 px
        // icon on a 24 px button draws at 20 px with y = 2, and the label then starts at 24.
        int size = Math.Min(m_icon.Height, bounds.Height - 4);
        g.DrawIcon(m_icon, new Rectangle(left, (bounds.Height - size) / 2, size, size));
        left += size + 2;
      }

      int right = bounds.Width - 2;
      if (m_drawDropDownArrow)
      {
        // The arrow centre sits 7 px in from the right edge. For example, at width 100 it spans x
        // 89 to 97, and the label's right edge moves to 86.
        int cx = right - 5, cy = bounds.Height / 2;
        using (Brush brush = new SolidBrush(Enabled ? m_labelColor : SystemColors.GrayText))
          g.FillPolygon(brush, new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) });
        right -= 12;
      }

      if (m_labelText.Length > 0)
      {
        // The label fills the space between the icon and the arrow; Max keeps the width at 0 or
        // more on a narrow button.
        Rectangle textBounds = new Rectangle(left, 0, Math.Max(0, right - left), bounds.Height);
        // A one-pixel shift gives the pressed look.
        if (m_mouseDown && m_mouseOver)
          textBounds.Offset(1, 1);
        TextRenderer.DrawText(g, m_labelText, LabelFont, textBounds, Enabled ? m_labelColor : SystemColors.GrayText,
                              TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
                              TextFormatFlags.EndEllipsis);
      }

      // The focus rectangle needs the option on, the focus, and Windows showing focus cues.
      if (m_drawFocusRectangle && Focused && ShowFocusCues)
      {
        Rectangle focus = bounds;
        focus.Inflate(-3, -3);
        ControlPaint.DrawFocusRectangle(g, focus);
      }

      base.OnPaint(e);
    }
  }
}
