// Stand-in for Xceed Grid for WinForms (rows and their collections), written from the project's calls.
using System.Collections.ObjectModel;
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
      get { return GridControl != null && GridControl.m_selectedRows.Contains(this); }
      set
      {
        if (GridControl == null || value == IsSelected)
          return;
        if (value)
          GridControl.m_selectedRows.Add(this);
        else
          GridControl.m_selectedRows.Remove(this);
        GridControl.Invalidate();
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
  public class CellRow : Row
  {
    public CellRow()
    {
      Cells = new CellList(this);
    }

    public CellList Cells { get; private set; }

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

    /// <summary>Adds a row with one empty cell per column.</summary>
    public DataRow AddNew()
    {
      var row = new DataRow();
      foreach (var column in m_grid.Columns)
        row.Cells.Add(new DataCell { FieldName = column.FieldName });
      Add(row);
      return row;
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
