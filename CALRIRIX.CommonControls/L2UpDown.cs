using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Xceed.Editors;

namespace CALRIRIX.CommonControls
{
  /// <summary>
  /// A numeric editor with spin buttons that remembers its value at the last ResetChanged (Changed tells
  /// whether it moved since) and shows an error (red, with the message as tool tip). Spinning from an empty
  /// (zero) value starts at DefaultValue. ValueChanged is raised with the text area as sender.
  /// </summary>
  public class L2UpDown : UserControl
  {
    private readonly TextBoxArea m_text = new TextBoxArea { BorderStyle = BorderStyle.None, TextAlign = HorizontalAlignment.Right, ForeColor = SystemColors.WindowText };
    private readonly VScrollBar m_spin = new VScrollBar { Dock = DockStyle.Right, Width = 14, Minimum = 0, Maximum = 2, LargeChange = 1, Value = 1 };
    private readonly ToolTip m_toolTip = new ToolTip();
    private bool m_inError;

    public L2UpDown()
    {
      m_text.Dock = DockStyle.Fill;
      Controls.Add(m_text);
      Controls.Add(m_spin);
      Height = 21;
      m_text.TextChanged += (s, e) => ValueChanged?.Invoke(m_text, e);
      m_text.KeyDown += (s, e) =>
      {
        if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
          Spin(e.KeyCode == Keys.Up ? 1 : -1);
      };
      m_spin.Scroll += (s, e) =>
      {
        if (e.NewValue != 1)
          Spin(e.NewValue < 1 ? 1 : -1);
        m_spin.Value = 1;
      };
    }

    public event EventHandler ValueChanged;

    /// <summary>Sized by its designer: the text area fills what it is given.</summary>
    public override Size GetPreferredSize(Size proposedSize)
    {
      return Size;
    }

    public decimal DefaultValue { get; set; }
    public decimal MinValue { get; set; }
    public decimal MaxValue { get; set; } = decimal.MaxValue;
    public decimal SpinIncrement { get; set; } = 1;
    /// <summary>The value at the last ResetChanged.</summary>
    public decimal InitialValue { get; private set; }
    public bool Changed => Value != InitialValue;
    public decimal NewValue => Value;

    /// <summary>The value typed; zero while the text is not a number.</summary>
    public decimal Value
    {
      get
      {
        decimal value;
        return decimal.TryParse(m_text.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out value) ? value : 0;
      }
      set { m_text.Text = value.ToString(CultureInfo.CurrentCulture); }
    }

    public bool InError
    {
      get { return m_inError; }
      set
      {
        m_inError = value;
        m_text.BackColor = value ? Color.MistyRose : SystemColors.Window;
        if (!value)
          m_toolTip.SetToolTip(m_text, null);
      }
    }

    public string ErrorMessage
    {
      set
      {
        InError = true;
        m_toolTip.SetToolTip(m_text, value);
      }
    }

    public void ResetChanged()
    {
      InitialValue = Value;
    }

    public void HighlightText()
    {
      m_text.SelectAll();
    }

    private void Spin(int direction)
    {
      decimal value = Value == 0 ? DefaultValue : Value + direction * SpinIncrement;
      Value = Math.Max(MinValue, Math.Min(MaxValue, value));
    }
  }
}
