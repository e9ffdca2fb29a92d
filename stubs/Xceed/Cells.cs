// Stand-in for Xceed Grid for WinForms (columns and cells), written from the project's calls.
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;

namespace Xceed.Grid
{
  public class Column : GridElement
  {
    private int m_width = 100;

    public Column()
    {
    }

    public Column(string fieldName, Type dataType)
    {
      Initialize(fieldName, dataType);
    }

    public void Initialize(string fieldName, Type dataType)
    {
      FieldName = fieldName;
      DataType = dataType;
    }

    private CellEditorManager m_cellEditorManager;
    private int m_visibleIndex = -1;

    public event EventHandler VisibleIndexChanged;

    public int Index
    {
      get { return GridControl != null ? GridControl.Columns.IndexOf(this) : -1; }
    }
    public bool Fixed { get; set; }
    public bool CanBeGrouped { get; set; } = true;
    public bool CanBeSorted { get; set; } = true;
    public VerticalAlignment VerticalAlignment { get; set; }
    public CellEditorDisplayConditions CellEditorDisplayConditions { get; set; }
    public string FieldName { get; private set; }
    public Type DataType { get; private set; }
    public int VisibleIndex
    {
      get { return m_visibleIndex; }
      set
      {
        if (m_visibleIndex == value)
          return;
        var raise = m_visibleIndex >= 0;
        m_visibleIndex = value;
        GridControl?.Invalidate();
        if (raise)
          VisibleIndexChanged?.Invoke(this, EventArgs.Empty);
      }
    }
    public SortDirection SortDirection { get; set; }
    public CellViewerManager CellViewerManager { get; set; }
    /// <summary>The column's editor: a text box editor unless another is set.</summary>
    public CellEditorManager CellEditorManager
    {
      get { return m_cellEditorManager ?? (m_cellEditorManager = new CellEditorManager(new Xceed.Editors.WinTextBox(), "Text", true, true)); }
      set { m_cellEditorManager = value; }
    }

    /// <summary>The width the column's title and values need.</summary>
    public int GetFittedWidth()
    {
      var font = GridControl?.Font ?? Control.DefaultFont;
      var widths = new[] { TextRenderer.MeasureText(Title ?? string.Empty, font).Width }
        .Concat(GridControl == null ? Enumerable.Empty<int>() : GridControl.DataRows.Select(r => TextRenderer.MeasureText(Convert.ToString(r.Cells[FieldName]?.Value), font).Width));
      return widths.Max() + 8;
    }
    public bool ReadOnly { get; set; }
    public HorizontalAlignment HorizontalAlignment { get; set; }

    private string m_title;

    public string Title
    {
      get { return m_title ?? FieldName; }
      set { m_title = value; GridControl?.Invalidate(); }
    }

    /// <summary>-1: no minimum.</summary>
    public int MinWidth { get; set; } = -1;

    /// <summary>-1: no maximum.</summary>
    public int MaxWidth { get; set; } = -1;

    /// <summary>Kept within MinWidth and MaxWidth.</summary>
    public int Width
    {
      get { return m_width; }
      set
      {
        if (MaxWidth != -1 && value > MaxWidth) value = MaxWidth;
        if (MinWidth != -1 && value < MinWidth) value = MinWidth;
        m_width = value;
        GridControl?.Invalidate();
      }
    }
  }

  public class LeavingEditEventArgs : EventArgs
  {
    public bool Cancel { get; set; }
  }

  public class Cell : VisualGridElement
  {
    private CellEditorManager m_cellEditorManager;

    public bool ReadOnly { get; set; }
    public bool CanBeCurrent { get; set; } = true;
    public bool AllowDrop { get; set; }
    public string AccessibleName { get; set; }
    public CellEditorDisplayConditions CellEditorDisplayConditions { get; set; }
    public HorizontalAlignment HorizontalAlignment { get; set; }

    /// <summary>The cell's own viewer, else the column's.</summary>
    public CellViewerManager CellViewerManager { get; set; }

    /// <summary>The cell's own editor, else the column's.</summary>
    public CellEditorManager CellEditorManager
    {
      get { return m_cellEditorManager ?? ParentColumn?.CellEditorManager; }
      set { m_cellEditorManager = value; }
    }

    /// <summary>The control that edits the cell.</summary>
    public Control CellEditorControl
    {
      get { return CellEditorManager?.TemplateControl; }
    }

    /// <summary>Raised before the edit of the cell is committed; Cancel keeps the cell in edit.</summary>
    public event EventHandler<LeavingEditEventArgs> LeavingEdit;

    private Color m_backColor = Color.Empty;
    private Color m_foreColor = Color.Empty;
    private Font m_font;
    private object m_value;

    /// <summary>Binds the cell to the column with this field name.</summary>
    public void Initialize(string fieldName)
    {
      FieldName = fieldName;
    }

    public string FieldName { get; internal set; }
    public CellRow ParentRow { get; internal set; }

    public Column ParentColumn
    {
      get { return GridControl?.Columns[FieldName]; }
    }

    /// <summary>Set values are converted to the column's data type where they can be; a sorted column re-sorts its rows.</summary>
    public virtual object Value
    {
      get { return m_value; }
      set
      {
        var type = ParentColumn?.DataType;
        if (value is IConvertible && type != null && !type.IsInstanceOfType(value))
        {
          try
          {
            value = Convert.ChangeType(value, type, System.Globalization.CultureInfo.CurrentCulture);
          }
          catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
          {
          }
        }
        m_value = value;
        var row = ParentRow as DataRow;
        if (row != null && !row.m_isNew && GridControl != null && GridControl.SortedColumns.Contains(ParentColumn))
          GridControl.DataRows.Sort();
        Invalidate();
      }
    }

    /// <summary>Format string for the displayed value.</summary>
    public string FormatSpecifier { get; set; }

    public bool IsCurrent
    {
      get { return GridControl != null && GridControl.CurrentCell == this; }
    }

    private bool RowShowsSelection
    {
      get { return ParentRow is DataRow && ParentRow.IsSelected; }
    }

    /// <summary>The cell's own colour; else the selection colour on a selected data row; else the row's.</summary>
    public override Color BackColor
    {
      get
      {
        if (!m_backColor.IsEmpty) return m_backColor;
        if (RowShowsSelection) return GridControl.Focused ? GridControl.SelectionBackColor : GridControl.InactiveSelectionBackColor;
        return ParentRow != null ? ParentRow.BackColor : SystemColors.Window;
      }
      set { m_backColor = value; Invalidate(); }
    }

    public override Color ForeColor
    {
      get
      {
        if (!m_foreColor.IsEmpty) return m_foreColor;
        if (RowShowsSelection) return GridControl.Focused ? GridControl.SelectionForeColor : GridControl.InactiveSelectionForeColor;
        return ParentRow != null ? ParentRow.ForeColor : SystemColors.WindowText;
      }
      set { m_foreColor = value; Invalidate(); }
    }

    public Font Font
    {
      get { return m_font ?? ParentRow?.Font ?? Control.DefaultFont; }
      set { m_font = value; Invalidate(); }
    }

    public void Invalidate()
    {
      GridControl?.Invalidate();
    }

    /// <summary>Paints the cell with the graphics moved to its top left corner and clipped to it.</summary>
    internal void Paint(Graphics g, Rectangle bounds)
    {
      var state = g.Save();
      g.TranslateTransform(bounds.X, bounds.Y);
      var local = new Rectangle(0, 0, bounds.Width, bounds.Height);
      g.SetClip(local);
      var style = new VisualGridElementStyle { BackColor = BackColor, ForeColor = ForeColor, Font = Font };
      var e = new GridPaintEventArgs(g, local, style);
      PaintBackground(e);
      PaintForeground(e);
      g.Restore(state);
    }

    protected internal virtual void PaintBackground(GridPaintEventArgs e)
    {
      using (var brush = new SolidBrush(e.DisplayVisualStyle.BackColor))
        e.Graphics.FillRectangle(brush, e.ClientRectangle);
    }

    protected internal virtual void PaintForeground(GridPaintEventArgs e)
    {
    }

    /// <summary>A copy for a new row, keeping the event handlers.</summary>
    internal Cell CopyForRow()
    {
      var copy = (Cell) MemberwiseClone();
      copy.ParentRow = null;
      copy.GridControl = null;
      return copy;
    }

    /// <summary>Shows the column's editor over the cell.</summary>
    public void EnterEdit()
    {
      var editor = CellEditorManager;
      if (GridControl == null || editor == null || ParentColumn.ReadOnly || ReadOnly || (ParentRow?.ReadOnly ?? false)
          || (CellEditorDisplayConditions & CellEditorDisplayConditions.ForcedReadOnly) != 0 || GridControl.EditedCell == this)
        return;
      GridControl.EditedCell?.LeaveEdit(true);
      GridControl.EditedCell = this;
      editor.Activate(this, GridControl.GetCellBounds(this));
    }

    /// <summary>Takes the editor away; with commit the editor's value becomes the cell's value.</summary>
    public void LeaveEdit(bool commit)
    {
      if (GridControl == null || GridControl.EditedCell != this)
        return;
      if (commit)
      {
        var e = new LeavingEditEventArgs();
        LeavingEdit?.Invoke(this, e);
        commit = !e.Cancel;
      }
      var grid = GridControl;
      grid.EditedCell = null;
      CellEditorManager?.Deactivate(this, commit);
      if (commit)
        (ParentRow as InsertionRow)?.Commit();
    }
  }

  public class DataCell : Cell
  {
    public event EventHandler DoubleClick;

    internal void OnDoubleClick()
    {
      DoubleClick?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Draws the value through the viewer of the cell's column or value type.</summary>
    protected internal override void PaintForeground(GridPaintEventArgs e)
    {
      GridControl.GetViewer(this).Paint(this, e);
    }
  }

  /// <summary>Header cell: shows its column's title.</summary>
  public class ColumnManagerCell : Cell
  {
    public override object Value
    {
      get { return base.Value ?? ParentColumn?.Title; }
      set { base.Value = value; }
    }

    protected internal override void PaintForeground(GridPaintEventArgs e)
    {
      using (var brush = new SolidBrush(e.DisplayVisualStyle.ForeColor))
        e.Graphics.DrawString(Convert.ToString(Value), Font, brush, e.DisplayRectangle);
    }
  }
}
