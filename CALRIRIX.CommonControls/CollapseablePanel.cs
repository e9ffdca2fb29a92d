using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>A bordered panel under a section title bar: a click on the bar collapses it to the bar or
  /// expands it to its former height; the bar can show a Reset button.</summary>
  public class CollapseablePanel : PanelWithBorder
  {
    private readonly SectionControl m_Header = new SectionControl { Dock = DockStyle.Top, Height = 18, ExpansionAllowed = true, ShowArrow = true };
    private readonly Label m_Reset = new Label { Dock = DockStyle.Right, Width = 40, Text = "Reset", TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.Transparent, Visible = false };
    private int m_ExpandedHeight;

    public event MethodInvoker OnExpansionChanged;
    public event MethodInvoker ResetClicked;

    public CollapseablePanel()
    {
      m_Header.Controls.Add(m_Reset);
      Controls.Add(m_Header);
      m_Header.ExpansionChanged += (s, e) => ExpandState = e.NewState;
      m_Reset.Click += (s, e) => ResetClicked?.Invoke();
    }

    public string Title
    {
      get { return m_Header.Title; }
      set { m_Header.Title = value; }
    }

    public string TitleCentreDelux
    {
      get { return m_Header.TitleCenter; }
      set { m_Header.TitleCenter = value; }
    }

    public BaseControl.EBorders SectionBorders
    {
      get { return m_Header.BordersToPaint; }
      set { m_Header.BordersToPaint = value; }
    }

    public bool ResetButtonVisible
    {
      get { return m_Reset.Visible; }
      set { m_Reset.Visible = value; }
    }

    public SectionControl.State ExpandState
    {
      get { return m_Header.ExpandState; }
      set
      {
        if (value == m_Header.ExpandState && (value == SectionControl.State.Expanded) == (Height > m_Header.Height))
          return;
        if (value == SectionControl.State.Expanded)
          Height = m_ExpandedHeight > m_Header.Height ? m_ExpandedHeight : Height;
        else
        {
          if (Height > m_Header.Height)
            m_ExpandedHeight = Height;
          Height = m_Header.Height;
        }
        m_Header.ExpandState = value;
        OnExpansionChanged?.Invoke();
      }
    }
  }
}
