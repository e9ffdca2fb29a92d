using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
  /// <summary>A label inside a panel that scrolls when the text does not fit.</summary>
  public class ScrollableLabel : Panel
  {
    private readonly Label m_label = new Label { AutoSize = true };

    public ScrollableLabel()
    {
      Controls.Add(m_label);
    }

    public override string Text
    {
      get { return m_label.Text; }
      set { m_label.Text = value; }
    }
  }
}
