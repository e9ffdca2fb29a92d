// Stand-in for Xceed Grid for WinForms (Xceed.Grid.Editors and Xceed.Editors), written from the project's calls.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xceed.Editors;

namespace Xceed.Grid.Editors
{
  public class GettingEditorControlValueEventArgs : EventArgs
  {
    public GettingEditorControlValueEventArgs(Cell cell, object cellValue)
    {
      Cell = cell;
      CellValue = cellValue;
    }

    public Cell Cell { get; private set; }

    /// <summary>The value read from the editor; it becomes the cell's value.</summary>
    public object CellValue { get; set; }
  }

  /// <summary>Edits a cell by placing its template control over it; GettingControlValue is raised when the value is read back.</summary>
  public class CellEditorManager
  {
    private Cell m_cell;

    public CellEditorManager(Control templateControl)
    {
      TemplateControl = templateControl;
    }

    public Control TemplateControl { get; private set; }

    public event EventHandler<GettingEditorControlValueEventArgs> GettingControlValue;

    protected virtual object GetControlValue()
    {
      return TemplateControl.Text;
    }

    protected virtual void SetControlValue(object value)
    {
      TemplateControl.Text = Convert.ToString(value);
    }

    internal void Activate(Cell cell, Rectangle bounds)
    {
      SetControlValue(cell.Value);
      m_cell = cell;
      TemplateControl.Bounds = bounds;
      cell.GridControl.Controls.Add(TemplateControl);
      TemplateControl.BringToFront();
      TemplateControl.Focus();
    }

    internal void Deactivate(Cell cell, bool commit)
    {
      m_cell = null;
      if (commit)
      {
        var e = new GettingEditorControlValueEventArgs(cell, GetControlValue());
        GettingControlValue?.Invoke(this, e);
        cell.Value = e.CellValue;
      }
      cell.GridControl?.Controls.Remove(TemplateControl);
    }

    /// <summary>Ends the edit in progress, keeping the editor's value.</summary>
    protected void Commit()
    {
      m_cell?.LeaveEdit(true);
    }
  }

  /// <summary>A list that tells its owner of each added item.</summary>
  public class EditorItemList<T> : Collection<T>
  {
    private readonly Action<T> m_added;

    internal EditorItemList(Action<T> added)
    {
      m_added = added;
    }

    protected override void InsertItem(int index, T item)
    {
      base.InsertItem(index, item);
      m_added(item);
    }
  }

  /// <summary>Edits with a WinComboBox whose drop-down grid has the editor's columns and one row per item; choosing a row commits.</summary>
  public class ComboBoxEditor : CellEditorManager
  {
    public ComboBoxEditor()
      : base(new WinComboBox())
    {
      var grid = TemplateControl.DropDownControl;
      Columns = new EditorItemList<ColumnInfo>(c => grid.Columns.Add(new Column(c.Name, c.DataType)));
      Items = new EditorItemList<object>(item =>
      {
        var row = grid.DataRows.AddNew();
        var values = item as object[] ?? new[] { item };
        for (var i = 0; i < values.Length && i < row.Cells.Count; i++)
          row.Cells[i].Value = values[i];
      });
      TemplateControl.ValueChanged += (s, e) => Commit();
    }

    public new WinComboBox TemplateControl
    {
      get { return (WinComboBox) base.TemplateControl; }
    }

    public EditorItemList<ColumnInfo> Columns { get; private set; }
    public EditorItemList<object> Items { get; private set; }

    protected override object GetControlValue()
    {
      return TemplateControl.Value;
    }

    protected override void SetControlValue(object value)
    {
      TemplateControl.Value = value;
    }
  }
}

namespace Xceed.Editors
{
  using Xceed.Grid;

  public class ColumnInfo
  {
    public ColumnInfo(string name, Type dataType)
    {
      Name = name;
      DataType = dataType;
    }

    public string Name { get; private set; }
    public Type DataType { get; private set; }
  }

  /// <summary>A combo box whose drop-down is a grid; clicking a row takes its first cell as the value.</summary>
  public class WinComboBox : Control
  {
    private readonly ToolStripDropDown m_dropDown = new ToolStripDropDown { Padding = Padding.Empty };
    private readonly ToolStripControlHost m_host;
    private object m_value;

    public WinComboBox()
    {
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      DropDownControl = new GridControl { ScrollBars = GridScrollBars.Automatic };
      DropDownControl.RowSelectorPane.Visible = false;
      DropDownControl.MouseUp += (s, e) =>
      {
        var row = DropDownControl.CurrentRow as DataRow;
        if (row == null)
          return;
        m_dropDown.Close();
        Value = row.Cells[0].Value;
      };
      m_host = new ToolStripControlHost(DropDownControl) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty };
      m_dropDown.Items.Add(m_host);
    }

    public GridControl DropDownControl { get; private set; }

    /// <summary>Empty: as wide as the combo box and as high as the rows.</summary>
    public Size DropDownSize { get; set; }

    public event EventHandler ValueChanged;

    public object Value
    {
      get { return m_value; }
      set
      {
        m_value = value;
        Text = Convert.ToString(value);
        Invalidate();
        ValueChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public void DropDown()
    {
      m_host.Size = DropDownSize.IsEmpty
        ? new Size(Width, DropDownControl.DataRows.Sum(r => r.Height) + 2)
        : DropDownSize;
      DropDownControl.CurrentCell = null;
      m_dropDown.Show(this, new Point(0, Height));
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      DropDown();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      e.Graphics.Clear(BackColor);
      var arrowLeft = Width - Height;
      TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(2, 0, Math.Max(0, arrowLeft - 2), Height), ForeColor,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
      var mid = new Point(arrowLeft + Height / 2, Height / 2);
      using (var brush = new SolidBrush(ForeColor))
        e.Graphics.FillPolygon(brush, new[] { new Point(mid.X - 3, mid.Y - 2), new Point(mid.X + 4, mid.Y - 2), new Point(mid.X, mid.Y + 2) });
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        m_dropDown.Dispose();
      base.Dispose(disposing);
    }
  }
}

namespace Xceed.Editors
{
  /// <summary>The text area of an Xceed editor: a plain text box.</summary>
  public class TextBoxArea : System.Windows.Forms.TextBox
  {
  }
}
