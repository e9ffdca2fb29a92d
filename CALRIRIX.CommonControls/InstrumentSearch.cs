/*
 * Turns a typed symbol into an instrument definition. On Enter, the trimmed text is looked up in a
 * thread-pool task, and the result is applied on the UI thread through BeginInvoke. While the
 * inner text box has focus it shows the raw typing. Losing focus rewrites it from the current
 * instrument, so an unresolved entry reverts and loses its red colour. The box is laid out to the
 * right of a painted magnifier glyph that shows according to IconVisible, AlwaysShowIcon and
 * focus, so each focus change lays out and repaints again.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.CommonControls
{
  /// <summary>
  /// A box to pick an instrument: the user types a symbol and presses Enter, the server's definition of
  /// it becomes the Instrument and OnInstrumentChanged is raised (an unknown symbol turns the text red).
  /// It shows the instrument as "symbol  name", or the name alone with HideSymbol, and a search icon at
  /// its left when IconVisible (while typing too with AlwaysShowIcon).
  /// </summary>
  public class InstrumentSearch : Control
  {
    /// <summary>
    /// The width kept free at the left for the glyph.
    /// </summary>
    private const int IconWidth = 16;
    /// <summary>
    /// Borderless, with its colours tied to the control's through the colour-changed overrides.
    /// </summary>
    private readonly TextBox m_textBox = new TextBox { BorderStyle = BorderStyle.None };
    private InstrumentDefinitionClass m_instrument;
    private bool m_iconVisible = true;

    public event SingleParamDelegate<InstrumentDefinitionClass> OnInstrumentChanged;

    public InstrumentSearch()
    {
      Controls.Add(m_textBox);
      m_textBox.KeyDown += TextBox_KeyDown;
      // Selecting everything on focus lets typing replace the shown "symbol  name" at once.
      m_textBox.GotFocus += (s, e) => { m_textBox.SelectAll(); Relayout(); };
      m_textBox.LostFocus += (s, e) => { ShowInstrument(); Relayout(); };
    }

    public bool AlwaysShowIcon { get; set; }
    public bool HideSymbol { get; set; }

    public bool IconVisible
    {
      get { return m_iconVisible; }
      set { m_iconVisible = value; Relayout(); }
    }

    public Font SearchFont
    {
      get { return m_textBox.Font; }
      set { m_textBox.Font = value; Relayout(); }
    }

    public InstrumentDefinitionClass Instrument
    {
      get { return m_instrument; }
      // Setting the instrument here does not raise OnInstrumentChanged; only an Enter lookup does.
      set { m_instrument = value; ShowInstrument(); }
    }

    private bool ShowIcon => m_iconVisible && (AlwaysShowIcon || !m_textBox.Focused);

    private void ShowInstrument()
    {
      m_textBox.ForeColor = ForeColor;
      // For example, "ABC  Abc Holdings", with two spaces, or just "Abc Holdings" when HideSymbol
      // is set.
      m_textBox.Text = m_instrument == null ? string.Empty : HideSymbol ? m_instrument.Name : m_instrument.Symbol + "  " + m_instrument.Name;
    }

    private void TextBox_KeyDown(object sender, KeyEventArgs e)
    {
      string symbol = m_textBox.Text.Trim();
      // Other keys, and Enter on blank text, pass through untouched.
      if (e.KeyCode != Keys.Enter || symbol.Length == 0)
        return;
      // Stops Enter from going on as a key press.
      e.SuppressKeyPress = true;
      // The symbol is captured before the task starts, and the continuation goes back through
      // BeginInvoke because the text box must be used on the UI thread.
      Task.Run(() => InstrumentDefinitionService.Instance.GetInstrument(symbol)).ContinueWith(t => BeginInvoke((MethodInvoker)(() =>
      {
        if (t.Result == null)
        {
          // The text stays red until focus leaves or an instrument is set, since ShowInstrument
          // restores ForeColor.
          m_textBox.ForeColor = Color.Red;
          return;
        }
        // The property is set first, so handlers see the new Instrument.
        Instrument = t.Result;
        OnInstrumentChanged?.Invoke(t.Result);
      })));
    }

    protected override void OnBackColorChanged(EventArgs e)
    {
      base.OnBackColorChanged(e);
      m_textBox.BackColor = BackColor;
    }

    protected override void OnForeColorChanged(EventArgs e)
    {
      base.OnForeColorChanged(e);
      m_textBox.ForeColor = ForeColor;
    }

    protected override void OnLayout(LayoutEventArgs e)
    {
      base.OnLayout(e);
      // For example, with Padding.Left 2 and the icon shown, the text box starts at x = 18; the
      // Max calls keep its size at 0 or more.
      int left = Padding.Left + (ShowIcon ? IconWidth : 0);
      m_textBox.SetBounds(left, Padding.Top, Math.Max(0, Width - left - Padding.Right), Math.Max(0, Height - Padding.Vertical));
    }

    private void Relayout()
    {
      PerformLayout();
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (!ShowIcon)
        return;
      // For example, at height 22 the glyph is 10 px: a 7 px circle with a handle from 6 to 10 px.
      int size = Math.Min(IconWidth, Height) - 6;
      using (var pen = new Pen(Color.Gray, 2))
      {
        e.Graphics.DrawEllipse(pen, Padding.Left, Padding.Top, size - 3, size - 3);
        e.Graphics.DrawLine(pen, Padding.Left + size - 4, Padding.Top + size - 4, Padding.Left + size, Padding.Top + size);
      }
    }
  }
}
