// Stand-in for Xceed Grid for WinForms (rows and their collections), written from the project's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Xceed.Grid
{
  /// <summary>Anything the grid holds and paints: rows and cells.</summary>
  public class GridElement
  {
    private Color m_backColor = Color.Empty;
    private Color m_foreColor = Color.Empty;

    public virtual GridControl GridControl { get; internal set; }
    public object Tag { get; set; }
    public virtual bool Visible { get; set; } = true;

    public virtual Color BackColor
    {
      get { return m_backColor; }
      set { m_backColor = value; GridControl?.Invalidate(); }
    }

    public virtual Color ForeColor
    {
      get { return m_foreColor; }
      set { m_foreColor = value; GridControl?.Invalidate(); }
    }

    public void ResetBackColor()
    {
      BackColor = Color.Empty;
    }

    public void ResetForeColor()
    {
      ForeColor = Color.Empty;
    }
  }

  /// <summary>The grid an element belongs to.</summary>
  public class Grid
  {
    internal Grid(GridControl gridControl)
    {
      GridControl = gridControl;
    }

    public GridControl GridControl { get; private set; }
  }

  /// <summary>A grid element that is painted: a row or a cell.</summary>
  public class VisualGridElement : GridElement
  {
    public Grid ParentGrid
    {
      get { return GridControl == null ? null : new Grid(GridControl); }
    }
  }

  public class Row : VisualGridElement
  {
    private Color m_backColor = Color.Empty;
    private Color m_foreColor = Color.Empty;
    private Font m_font;
    private int m_height = -1;

    public bool ReadOnly { get; set; }

    /// <summary>A copy of this row for the grid to add (DataRowTemplate); rows of a template override it.</summary>
    protected internal virtual Row CreateInstance()
    {
      return (Row)MemberwiseClone();
    }

    public void Invalidate()
    {
      GridControl?.Invalidate();
    }

    public int Height
    {
      get { return m_height >= 0 ? m_height : Font.Height + 4; }
      set { m_height = value; GridControl?.Invalidate(); }
    }

    public bool IsSelected
    {
      get { return GridControl != null && GridControl.SelectedRows.Contains(this); }
      set
      {
        if (GridControl == null || value == IsSelected)
          return;
        if (value)
          GridControl.SelectedRows.Add(this);
        else
          GridControl.SelectedRows.Remove(this);
      }
    }

    /// <summary>The row style of the grid's style sheet that applies to this row, or null.</summary>
    internal virtual VisualGridElementStyle Style
    {
      get { return null; }
    }

    public override Color BackColor
    {
      get
      {
        if (!m_backColor.IsEmpty) return m_backColor;
        var style = Style;
        if (style != null && !style.BackColor.IsEmpty) return style.BackColor;
        return GridControl != null ? GridControl.BackColor : SystemColors.Window;
      }
      set { m_backColor = value; GridControl?.Invalidate(); }
    }

    public override Color ForeColor
    {
      get
      {
        if (!m_foreColor.IsEmpty) return m_foreColor;
        var style = Style;
        if (style != null && !style.ForeColor.IsEmpty) return style.ForeColor;
        return GridControl != null ? GridControl.ForeColor : SystemColors.WindowText;
      }
      set { m_foreColor = value; GridControl?.Invalidate(); }
    }

    public Font Font
    {
      get { return m_font ?? Style?.Font ?? GridControl?.Font ?? Control.DefaultFont; }
      set { m_font = value; GridControl?.Invalidate(); }
    }
  }

  /// <summary>A row made of cells, one per column.</summary>
  public class CellRow : Row, ISupportInitialize
  {
    public CellRow()
    {
      Cells = new CellList(this);
    }

    public CellList Cells { get; private set; }

    /// <summary>A cell of the row is in edit.</summary>
    public bool IsBeingEdited
    {
      get { return GridControl?.EditedCell != null && GridControl.EditedCell.ParentRow == this; }
    }

    /// <summary>Leaves the edit of its cell without keeping the typed value.</summary>
    public virtual void CancelEdit()
    {
      if (IsBeingEdited)
        GridControl.EditedCell.LeaveEdit(false);
    }

    // Changes take effect at once, so there is nothing to batch.
    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }

    public override GridControl GridControl
    {
      get { return base.GridControl; }
      internal set
      {
        base.GridControl = value;
        foreach (var cell in Cells)
          cell.GridControl = value;
      }
    }
  }

  /// <summary>The row's part of the row selector pane.</summary>
  public class RowSelector
  {
    public Color BackColor { get; set; }
    public int EditImageIndex { get; set; } = -1;
  }

  public class RowValidationErrorEventArgs : EventArgs
  {
    public bool CancelEdit { get; set; }
  }

  public class DataRow : CellRow
  {
    internal int m_index = -1;

    public DataRow()
    {
    }

    public DataRow(RowSelector rowSelector)
    {
      RowSelector = rowSelector;
    }

    /// <summary>A row made from a template row: copies of its cells, with the template's row events.</summary>
    protected DataRow(DataRow template)
    {
      foreach (var cell in template.Cells)
        Cells.Add(cell.CopyForRow());
      EndingEdit = template.EndingEdit;
      ValidationError = template.ValidationError;
      Height = template.Height;
    }

    protected internal override Row CreateInstance()
    {
      return new DataRow(this);
    }

    public RowSelector RowSelector { get; } = new RowSelector();

    /// <summary>Raised (sender: the row) by EndEdit before the row is committed.</summary>
    public event CancelEventHandler EndingEdit;

    public event EventHandler<RowValidationErrorEventArgs> ValidationError;

    /// <summary>The row's position in the grid; -1 when it is not in one.</summary>
    public int Index
    {
      get { return GridControl != null ? m_index : -1; }
    }
    /// <summary>Added by AddNew and not yet ended: CancelEdit takes it out again.</summary>
    internal bool m_isNew;
    private string m_errorDescription = string.Empty;

    /// <summary>Non-empty marks the row in error: the row selector shows the error image.</summary>
    public string ErrorDescription
    {
      get { return m_errorDescription; }
      set { m_errorDescription = value ?? string.Empty; GridControl?.Invalidate(); }
    }

    public void ResetErrorDescription()
    {
      ErrorDescription = string.Empty;
    }

    public void EndEdit()
    {
      var e = new CancelEventArgs();
      EndingEdit?.Invoke(this, e);
      if (e.Cancel)
        return;
      m_isNew = false;
      GridControl?.DataRows.Sort();
    }

    public override void CancelEdit()
    {
      base.CancelEdit();
      if (m_isNew)
        Remove();
    }

    public void Remove()
    {
      GridControl?.DataRows.Remove(this);
    }

    internal override VisualGridElementStyle Style
    {
      get
      {
        var styles = GridControl?.m_dataRowStyles;
        if (styles == null || styles.Count == 0 || !GridControl.DataRows.Contains(this))
          return null;
        return styles[m_index % styles.Count];
      }
    }
  }

  public class GroupByRow : Row
  {
  }

  /// <summary>The header row whose cells show the column titles.</summary>
  public class ColumnManagerRow : CellRow
  {
    public bool VisibleWhenCollapsed { get; set; } = true;

    internal override VisualGridElementStyle Style
    {
      get { return GridControl?.m_columnManagerRowStyle; }
    }
  }

  public class RowList : Collection<Row>
  {
    private readonly GridControl m_grid;

    internal RowList(GridControl grid)
    {
      m_grid = grid;
    }

    protected override void InsertItem(int index, Row item)
    {
      item.GridControl = m_grid;
      base.InsertItem(index, item);
      m_grid.UpdateScrollBar();
      m_grid.Invalidate();
    }
  }

  public class DataRowList : Collection<DataRow>
  {
    private readonly GridControl m_grid;

    internal DataRowList(GridControl grid)
    {
      m_grid = grid;
    }

    /// <summary>Adds a row made by the template row (CreateInstance), with one cell per column.</summary>
    public DataRow AddNew()
    {
      var row = m_grid.DataRowTemplate != null ? (DataRow)m_grid.DataRowTemplate.CreateInstance() : new DataRow();
      row.m_isNew = true;
      foreach (var column in m_grid.Columns.Where(c => row.Cells[c.FieldName] == null))
        row.Cells.Add(new DataCell { FieldName = column.FieldName });
      Add(row);
      return row;
    }

    /// <summary>Orders the rows by the grid's sorted columns (stable).</summary>
    internal void Sort()
    {
      IOrderedEnumerable<DataRow> ordered = null;
      foreach (var column in m_grid.SortedColumns)
      {
        Func<DataRow, object> key = r => r.Cells[column.FieldName]?.Value;
        var descending = column.SortDirection == SortDirection.Descending;
        if (ordered == null)
          ordered = descending ? Items.OrderByDescending(key, ValueComparer.Instance) : Items.OrderBy(key, ValueComparer.Instance);
        else
          ordered = descending ? ordered.ThenByDescending(key, ValueComparer.Instance) : ordered.ThenBy(key, ValueComparer.Instance);
      }
      if (ordered == null)
        return;
      var rows = ordered.ToList();
      Items.Clear();
      rows.ForEach(Items.Add);
      Reindex();
    }

    private class ValueComparer : IComparer<object>
    {
      public static readonly ValueComparer Instance = new ValueComparer();

      public int Compare(object x, object y)
      {
        try
        {
          return Comparer.Default.Compare(x, y);
        }
        catch (ArgumentException)
        {
          return string.CompareOrdinal(Convert.ToString(x), Convert.ToString(y));
        }
      }
    }

    internal void Reindex()
    {
      for (var i = 0; i < Count; i++)
        this[i].m_index = i;
      m_grid.UpdateScrollBar();
      m_grid.Invalidate();
    }

    protected override void InsertItem(int index, DataRow item)
    {
      item.GridControl = m_grid;
      base.InsertItem(index, item);
      Reindex();
    }

    protected override void RemoveItem(int index)
    {
      var row = this[index];
      row.IsSelected = false;
      if (m_grid.CurrentRow == row)
        m_grid.CurrentCell = null;
      base.RemoveItem(index);
      row.GridControl = null;
      Reindex();
    }

    protected override void ClearItems()
    {
      while (Count > 0)
        RemoveItem(Count - 1);
    }
  }

  public class SelectedRowList : Collection<Row>
  {
    private readonly GridControl m_grid;

    internal SelectedRowList(GridControl grid)
    {
      m_grid = grid;
    }

    protected override void InsertItem(int index, Row item)
    {
      base.InsertItem(index, item);
      m_grid.Invalidate();
    }

    protected override void RemoveItem(int index)
    {
      base.RemoveItem(index);
      m_grid.Invalidate();
    }

    protected override void ClearItems()
    {
      base.ClearItems();
      m_grid.Invalidate();
    }
  }

  /// <summary>The columns the data rows are sorted on, first to last; adding one sorts the rows.</summary>
  public class SortedColumnList : Collection<Column>
  {
    private readonly GridControl m_grid;

    internal SortedColumnList(GridControl grid)
    {
      m_grid = grid;
    }

    public void Add(string fieldName, bool ascending)
    {
      var column = m_grid.Columns[fieldName];
      column.SortDirection = ascending ? SortDirection.Ascending : SortDirection.Descending;
      Add(column);
    }

    protected override void InsertItem(int index, Column item)
    {
      if (item.SortDirection == SortDirection.None)
        item.SortDirection = SortDirection.Ascending;
      base.InsertItem(index, item);
      m_grid.DataRows.Sort();
    }

    protected override void RemoveItem(int index)
    {
      this[index].SortDirection = SortDirection.None;
      base.RemoveItem(index);
    }

    protected override void ClearItems()
    {
      foreach (var column in this)
        column.SortDirection = SortDirection.None;
      base.ClearItems();
    }
  }

  public class CellList : Collection<Cell>
  {
    private readonly CellRow m_row;

    internal CellList(CellRow row)
    {
      m_row = row;
    }

    /// <summary>The cell of the column with this field name, or null.</summary>
    public Cell this[string fieldName]
    {
      get { return this.FirstOrDefault(c => c.FieldName == fieldName); }
    }

    protected override void InsertItem(int index, Cell item)
    {
      item.ParentRow = m_row;
      item.GridControl = m_row.GridControl;
      base.InsertItem(index, item);
    }
  }

  public class ColumnList : Collection<Column>
  {
    private readonly GridControl m_grid;

    internal ColumnList(GridControl grid)
    {
      m_grid = grid;
    }

    public Column GetColumnAtVisibleIndex(int visibleIndex)
    {
      return m_grid.VisibleColumns.ElementAtOrDefault(visibleIndex);
    }

    /// <summary>The column with this field name, or null.</summary>
    public Column this[string fieldName]
    {
      get { return this.FirstOrDefault(c => c.FieldName == fieldName); }
    }

    protected override void InsertItem(int index, Column item)
    {
      item.GridControl = m_grid;
      if (item.VisibleIndex < 0)
        item.VisibleIndex = Count;
      base.InsertItem(index, item);
      m_grid.Invalidate();
    }
  }
}
