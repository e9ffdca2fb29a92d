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
    public virtual GridControl GridControl { get; internal set; }
    public object Tag { get; set; }
  }

  public class Row : GridElement
  {
    private Color m_backColor = Color.Empty;
    private Color m_foreColor = Color.Empty;
    private Font m_font;
    private int m_height = -1;

    public bool Visible { get; set; } = true;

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

    public Color BackColor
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

    public Color ForeColor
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

    public void ResetBackColor()
    {
      BackColor = Color.Empty;
    }

    public void ResetForeColor()
    {
      ForeColor = Color.Empty;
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

  public class DataRow : CellRow
  {
    internal int m_index;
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
      m_isNew = false;
      GridControl?.DataRows.Sort();
    }

    public void CancelEdit()
    {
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

    /// <summary>Adds a row with one cell per column, copied from the template row's cell where it has one.</summary>
    public DataRow AddNew()
    {
      var row = new DataRow { m_isNew = true };
      var template = m_grid.DataRowTemplate;
      foreach (var column in m_grid.Columns)
      {
        var templateCell = template?.Cells[column.FieldName];
        row.Cells.Add(templateCell != null ? templateCell.CopyForRow() : new DataCell { FieldName = column.FieldName });
      }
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
