/*
 * Stacks two grouping grids, each under a dark title label, in a one-column, four-row table. The
 * title rows are fixed at 22 px and the grids share the remaining height equally. The help button
 * sits inside the top label and re-raises its click as HelpButtonClick, with this control as the
 * sender. Both grids' QueryCellStyleInfo events go to one settable handler together with the grid
 * that raised them, so one callback can style either grid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.CommonControls
{
  /// <summary>Two grids one above the other, each under a title bar; the top bar has a help button.
  /// The cell styles of both grids are asked of QueryCellStyleInfoHandler.</summary>
  public class L2DualGridGroupingControl : UserControl
  {
    private readonly Label m_topLabel = NewLabel();
    private readonly Label m_bottomLabel = NewLabel();

    public event EventHandler HelpButtonClick;

    public L2DualGridGroupingControl()
    {
      // Docked right inside the top label, so it stays at the label's right end.
      var help = new Button { Text = "?", Dock = DockStyle.Right, Width = 22, FlatStyle = FlatStyle.Flat, ForeColor = Color.White, Name = "helpButton" };
      help.Click += (sender, e) => HelpButtonClick?.Invoke(this, e);
      m_topLabel.Controls.Add(help);
      var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 4 };
      layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 22));
      layout.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
      layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 22));
      layout.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
      // With one column, controls fill the rows in the order added: label, grid, label, grid.
      foreach (Control control in new Control[] { m_topLabel, TopGrid, m_bottomLabel, BottomGrid })
      {
        control.Dock = DockStyle.Fill;
        control.Margin = new Padding(0);
        layout.Controls.Add(control);
      }
      // The grid is passed explicitly so the handler can tell the grids apart; with no handler
      // set, the grids keep their default styles.
      TopGrid.QueryCellStyleInfo += (sender, e) => QueryCellStyleInfoHandler?.Invoke(TopGrid, e);
      BottomGrid.QueryCellStyleInfo += (sender, e) => QueryCellStyleInfoHandler?.Invoke(BottomGrid, e);
      Controls.Add(layout);
    }

    /// <summary>
    /// Property initializers run before the constructor body, so the grids already exist when the
    /// constructor lays them out.
    /// </summary>
    public L2GridGroupingControlEx TopGrid { get; } = new L2GridGroupingControlEx { Name = "TopGrid", ForeColor = Color.Black };
    public L2GridGroupingControlEx BottomGrid { get; } = new L2GridGroupingControlEx { Name = "BottomGrid", ForeColor = Color.Black };
    public Action<L2GridGroupingControlEx, GridTableCellStyleInfoEventArgs> QueryCellStyleInfoHandler { get; set; }

    public string TopGridLabel
    {
      get { return m_topLabel.Text; }
      set { m_topLabel.Text = value; }
    }

    public string BottomGridLabel
    {
      get { return m_bottomLabel.Text; }
      set { m_bottomLabel.Text = value; }
    }

    private static Label NewLabel()
    {
      // Each label gets its own new Font instance.
      return new Label { BackColor = Color.FromArgb(45, 45, 48), ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft, Font = new Font("Arial", 8.25f, FontStyle.Bold) };
    }
  }
}
