// Stand-in for Xceed Grid for WinForms (Xceed.Grid.GridControl), written from the project's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xceed.Grid.Viewers;
using Xceed.UI;

namespace Xceed.Grid
{
  public enum SortDirection { None, Ascending, Descending }

  public enum GridScrollBars { None, Automatic, Vertical, ForcedVertical }

  public enum HorizontalAlignment { Left, Right, Center }

  public enum VerticalAlignment { Top, Center }

  public enum ImageStyle { Stretched }

  /// <summary>When a cell shows its editor; ForcedReadOnly never.</summary>
  [Flags]
  public enum CellEditorDisplayConditions { None = 0, KeyDown = 1, ControlAsyncKeyStateDown = 2, ForcedReadOnly = 4 }

  [Flags]
  public enum ErrorBehaviors { None = 0, ValidateFieldAfterEdit = 1, ValidateRowAfterEdit = 2, Default = ValidateFieldAfterEdit | ValidateRowAfterEdit }

  /// <summary>The margin left of the rows.</summary>
  public class SideMargin
  {
    public bool AllowDrop { get; set; }
  }

  /// <summary>The licence key is only kept.</summary>
  public static class Licenser
  {
    public static string LicenseKey { get; set; }
  }

  /// <summary>The bar between the fixed columns (none here) and the others.</summary>
  public class FixedColumnSplitter : GridElement
  {
    public int Width { get; set; } = 4;
    public bool AllowRepositioning { get; set; } = true;
    public bool ReadOnly { get; set; }
  }

  /// <summary>
  /// A grid control: fixed header rows, data rows and footer rows of cells under its columns, painted
  /// through the cell viewer managers, with a row selector pane, selection, a current cell and editing.
  /// </summary>
  public class GridControl : Control, ISupportInitialize
  {
    private static readonly CellViewerManager s_defaultViewer = new CellViewerManager();
    private readonly VScrollBar m_scrollBar = new VScrollBar { Dock = DockStyle.Right, Visible = false };
    private int m_initCount;
    private int m_firstRow;
    private Cell m_currentCell;
    private Column m_currentColumn;
    private Cell m_editedCell;
    private GridScrollBars m_scrollBars = GridScrollBars.Automatic;
    internal List<VisualGridElementStyle> m_dataRowStyles = new List<VisualGridElementStyle>();
    internal VisualGridElementStyle m_columnManagerRowStyle = new VisualGridElementStyle();

    public GridControl()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint |
               ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
      BackColor = SystemColors.Window;
      ForeColor = SystemColors.WindowText;
      Columns = new ColumnList(this);
      DataRows = new DataRowList(this);
      FixedHeaderRows = new RowList(this);
      FooterRows = new RowList(this);
      RowSelectorPane = new RowSelectorPane(this);
      SelectedRows = new SelectedRowList(this);
      SortedColumns = new SortedColumnList(this);
      m_scrollBar.ValueChanged += (s, e) => { m_firstRow = m_scrollBar.Value; Invalidate(); };
      Controls.Add(m_scrollBar);
    }

    #region properties
    public ColumnList Columns { get; private set; }
    public DataRowList DataRows { get; private set; }
    public RowList FixedHeaderRows { get; private set; }
    public RowList FooterRows { get; private set; }
    public RowSelectorPane RowSelectorPane { get; private set; }
    public GradientMap GradientMap { get; } = new GradientMap();
    public FixedColumnSplitter FixedColumnSplitter { get; } = new FixedColumnSplitter();
    public SelectedRowList SelectedRows { get; private set; }
    public SortedColumnList SortedColumns { get; private set; }
    public SideMargin SideMargin { get; } = new SideMargin();
    public ErrorBehaviors ErrorBehaviors { get; set; } = ErrorBehaviors.Default;
    public bool AllowCellNavigation { get; set; } = true;
    /// <summary>
    /// BackgroundImageStyle is only stored, and OnPaint just clears to BackColor and never draws a
    /// background image, unlike the Xceed grid, which draws its background image in this style.
    /// </summary>
    public ImageStyle BackgroundImageStyle { get; set; }
    public Xceed.UI.UIStyle UIStyle { get; set; }
    /// <summary>
    /// ShowFocusRectangle is only stored: nothing in this stub's painting reads it, whereas the
    /// Xceed grid uses it to decide whether the current cell gets a focus rectangle.
    /// </summary>
    public bool ShowFocusRectangle { get; set; } = true;
    /// <summary>
    /// SelectionMode is ignored in this stub, because OnMouseDown clears the selection or toggles a
    /// row with Ctrl whatever the mode, unlike the Xceed grid, which limits selection by this
    /// value.
    /// </summary>
    public SelectionMode SelectionMode { get; set; } = SelectionMode.MultiExtended;

    public event EventHandler CurrentCellChanged;

    /// <summary>The column of the current cell; it stays current while no cell is (the first column at first).</summary>
    public Column CurrentColumn
    {
      get { return m_currentCell?.ParentColumn ?? m_currentColumn ?? VisibleColumns.FirstOrDefault(); }
    }

    /// <summary>The data rows in their shown (sorted) order, or in reverse.</summary>
    public IEnumerable<DataRow> GetSortedDataRows(bool ascending)
    {
      return ascending ? DataRows.ToList() : DataRows.Reverse().ToList();
    }

    /// <summary>Rows made by DataRows.AddNew copy the cells of this row (with their event handlers).</summary>
    public DataRow DataRowTemplate { get; set; }

    /// <summary>Viewer used for the cells whose value is of the given type.</summary>
    public Dictionary<Type, CellViewerManager> CellViewerManagerMapping { get; } = new Dictionary<Type, CellViewerManager>();

    public bool SingleClickEdit { get; set; }
    /// <summary>
    /// BorderStyle is only stored, and OnPaint draws no border, unlike the Xceed grid, which draws
    /// its border in the chosen style.
    /// </summary>
    public BorderStyle BorderStyle { get; set; } = BorderStyle.Fixed3D;
    public Color SelectionBackColor { get; set; } = SystemColors.Highlight;
    public Color SelectionForeColor { get; set; } = SystemColors.HighlightText;
    public Color InactiveSelectionBackColor { get; set; } = SystemColors.Control;
    public Color InactiveSelectionForeColor { get; set; } = SystemColors.ControlText;
    public Color GridLineColor { get; set; } = SystemColors.ControlDark;

    public GridScrollBars ScrollBars
    {
      get { return m_scrollBars; }
      set { m_scrollBars = value; UpdateScrollBar(); }
    }

    public Cell CurrentCell
    {
      get { return m_currentCell; }
      set
      {
        if (m_currentCell == value)
          return;
        m_editedCell?.LeaveEdit(true);
        m_currentCell = value;
        m_currentColumn = value?.ParentColumn ?? m_currentColumn;
        Invalidate();
        CurrentCellChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public Row CurrentRow { get { return m_currentCell?.ParentRow; } }

    internal Cell EditedCell
    {
      get { return m_editedCell; }
      set { m_editedCell = value; Invalidate(); }
    }
    #endregion properties

    #region init and style
    public void BeginInit()
    {
      m_initCount++;
    }

    public void EndInit()
    {
      if (m_initCount > 0 && --m_initCount == 0)
      {
        UpdateScrollBar();
        Invalidate();
      }
    }

    /// <summary>Copies the colours and fonts set in the sheet onto the grid and its rows; unset values are left alone.</summary>
    public void ApplyStyleSheet(StyleSheet styleSheet)
    {
      var grid = styleSheet.Grid;
      if (grid.BorderStyle.HasValue) BorderStyle = grid.BorderStyle.Value;
      if (!grid.BackColor.IsEmpty) BackColor = grid.BackColor;
      if (!grid.ForeColor.IsEmpty) ForeColor = grid.ForeColor;
      if (grid.Font != null) Font = grid.Font;
      if (!grid.SelectionBackColor.IsEmpty) SelectionBackColor = grid.SelectionBackColor;
      if (!grid.SelectionForeColor.IsEmpty) SelectionForeColor = grid.SelectionForeColor;
      if (!grid.InactiveSelectionBackColor.IsEmpty) InactiveSelectionBackColor = grid.InactiveSelectionBackColor;
      if (!grid.InactiveSelectionForeColor.IsEmpty) InactiveSelectionForeColor = grid.InactiveSelectionForeColor;
      if (!grid.GridLineColor.IsEmpty) GridLineColor = grid.GridLineColor;
      m_columnManagerRowStyle = styleSheet.ColumnManagerRow;
      if (!styleSheet.RowSelectorPane.BackColor.IsEmpty) RowSelectorPane.BackColor = styleSheet.RowSelectorPane.BackColor;
      if (!styleSheet.RowSelectorPane.ForeColor.IsEmpty) RowSelectorPane.ForeColor = styleSheet.RowSelectorPane.ForeColor;
      m_dataRowStyles = new List<VisualGridElementStyle>(styleSheet.DataRows);
      Invalidate();
    }

    internal CellViewerManager GetViewer(Cell cell)
    {
      var column = cell.ParentColumn;
      if (cell.CellViewerManager != null)
        return cell.CellViewerManager;
      if (column?.CellViewerManager != null)
        return column.CellViewerManager;
      CellViewerManager viewer;
      if (cell.Value != null && CellViewerManagerMapping.TryGetValue(cell.Value.GetType(), out viewer))
        return viewer;
      if (column?.DataType != null && CellViewerManagerMapping.TryGetValue(column.DataType, out viewer))
        return viewer;
      return s_defaultViewer;
    }
    #endregion init and style

    #region layout
    internal IEnumerable<Column> VisibleColumns
    {
      get { return Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex); }
    }

    private int RowsLeft
    {
      get { return (RowSelectorPane.Visible ? RowSelectorPane.Width : 0) + (FixedColumnSplitter.Visible ? FixedColumnSplitter.Width : 0); }
    }

    /// <summary>The rows on screen with their bounds: fixed header rows, data rows from the scroll position, footer rows.</summary>
    internal IEnumerable<KeyValuePair<Row, Rectangle>> RowLayout()
    {
      var width = ClientSize.Width - (m_scrollBar.Visible ? m_scrollBar.Width : 0);
      var y = 0;
      foreach (var row in FixedHeaderRows.Where(r => r.Visible))
      {
        yield return new KeyValuePair<Row, Rectangle>(row, new Rectangle(0, y, width, row.Height));
        y += row.Height;
      }
      var footerHeight = FooterRows.Where(r => r.Visible).Sum(r => r.Height);
      for (var i = m_firstRow; i < DataRows.Count && y < ClientSize.Height - footerHeight; i++)
      {
        yield return new KeyValuePair<Row, Rectangle>(DataRows[i], new Rectangle(0, y, width, DataRows[i].Height));
        y += DataRows[i].Height;
      }
      foreach (var row in FooterRows.Where(r => r.Visible))
      {
        yield return new KeyValuePair<Row, Rectangle>(row, new Rectangle(0, y, width, row.Height));
        y += row.Height;
      }
    }

    internal IEnumerable<KeyValuePair<Cell, Rectangle>> CellLayout(CellRow row, Rectangle rowBounds)
    {
      var x = RowsLeft;
      foreach (var column in VisibleColumns)
      {
        var cell = row.Cells[column.FieldName];
        if (cell != null)
          yield return new KeyValuePair<Cell, Rectangle>(cell, new Rectangle(x, rowBounds.Y, column.Width, rowBounds.Height));
        x += column.Width;
      }
    }

    internal Rectangle GetCellBounds(Cell cell)
    {
      foreach (var row in RowLayout().Where(r => r.Key == cell.ParentRow))
        foreach (var c in CellLayout((CellRow) row.Key, row.Value).Where(c => c.Key == cell))
          return c.Value;
      return Rectangle.Empty;
    }

    /// <summary>The cell (or the row, where it has no cell) at this client point, or null.</summary>
    public VisualGridElement GetVisualGridElementAtPoint(Point point)
    {
      foreach (var row in RowLayout().Where(r => r.Value.Contains(point)))
      {
        var cellRow = row.Key as CellRow;
        if (cellRow != null)
          foreach (var cell in CellLayout(cellRow, row.Value).Where(c => c.Value.Contains(point)))
            return cell.Key;
        return row.Key;
      }
      return null;
    }

    /// <summary>The area of the data rows: right of the row selector pane, between the fixed header
    /// rows and the footer rows, left of the scroll bar.</summary>
    public override Rectangle DisplayRectangle
    {
      get
      {
        var top = FixedHeaderRows.Where(r => r.Visible).Sum(r => r.Height);
        var bottom = FooterRows.Where(r => r.Visible).Sum(r => r.Height);
        var right = m_scrollBar.Visible ? m_scrollBar.Width : 0;
        return new Rectangle(RowsLeft, top, Math.Max(0, ClientSize.Width - RowsLeft - right), Math.Max(0, ClientSize.Height - top - bottom));
      }
    }

    internal void UpdateScrollBar()
    {
      var rowHeight = DataRows.Count > 0 ? DataRows[0].Height : 1;
      var room = ClientSize.Height - FixedHeaderRows.Where(r => r.Visible).Sum(r => r.Height) - FooterRows.Where(r => r.Visible).Sum(r => r.Height);
      var shown = Math.Max(1, room / Math.Max(1, rowHeight));
      var needed = DataRows.Count > shown;
      m_scrollBar.Visible = m_scrollBars == GridScrollBars.ForcedVertical || (needed && m_scrollBars != GridScrollBars.None);
      m_scrollBar.Maximum = Math.Max(0, DataRows.Count - 1);
      m_scrollBar.LargeChange = shown;
      m_scrollBar.Enabled = needed;
      if (!needed)
        m_scrollBar.Value = 0;
      m_firstRow = needed ? Math.Min(m_scrollBar.Value, DataRows.Count - 1) : 0;
    }
    #endregion layout

    #region painting and input
    protected override void OnPaint(PaintEventArgs e)
    {
      var g = e.Graphics;
      g.Clear(BackColor);
      if (m_initCount > 0)
        return;
      var gridPen = new Pen(GridLineColor);
      foreach (var row in RowLayout())
      {
        if (RowSelectorPane.Visible)
          RowSelectorPane.Paint(g, row.Key, new Rectangle(0, row.Value.Y, RowsLeft, row.Value.Height));
        var cellRow = row.Key as CellRow;
        if (cellRow == null)
        {
          using (var brush = new SolidBrush(row.Key.BackColor))
            g.FillRectangle(brush, row.Value.X + RowsLeft, row.Value.Y, row.Value.Width - RowsLeft, row.Value.Height);
          continue;
        }
        foreach (var cell in CellLayout(cellRow, row.Value))
        {
          cell.Key.Paint(g, cell.Value);
          g.DrawLine(gridPen, cell.Value.Right - 1, cell.Value.Top, cell.Value.Right - 1, cell.Value.Bottom - 1);
          g.DrawLine(gridPen, cell.Value.Left, cell.Value.Bottom - 1, cell.Value.Right - 1, cell.Value.Bottom - 1);
        }
      }
      gridPen.Dispose();
      if (FixedColumnSplitter.Visible)
        using (var brush = new SolidBrush(GridLineColor))
          g.FillRectangle(brush, RowsLeft - FixedColumnSplitter.Width, 0, FixedColumnSplitter.Width, ClientSize.Height);
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      UpdateScrollBar();
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
      if (m_scrollBar.Visible && m_scrollBar.Enabled)
        m_scrollBar.Value = Math.Max(0, Math.Min(m_scrollBar.Maximum - m_scrollBar.LargeChange + 1, m_scrollBar.Value - Math.Sign(e.Delta) * 3));
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      Focus();
      var element = GetVisualGridElementAtPoint(e.Location);
      var header = element as ColumnManagerCell;
      if (header != null && header.ParentColumn != null && e.Button == MouseButtons.Left)
      {
        SortBy(header.ParentColumn);
        return;
      }
      var cell = element as DataCell;
      if (cell == null)
        return;
      var row = cell.ParentRow;
      if (e.Button == MouseButtons.Left || !row.IsSelected)
      {
        if ((ModifierKeys & Keys.Control) == 0)
          SelectedRows.Clear();
        row.IsSelected = (ModifierKeys & Keys.Control) == 0 || !row.IsSelected;
      }
      CurrentCell = cell;
      if (e.Button == MouseButtons.Left && SingleClickEdit)
        cell.EnterEdit();
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      var cell = GetVisualGridElementAtPoint(e.Location) as DataCell;
      if (cell == null)
        return;
      cell.OnDoubleClick();
      if (!SingleClickEdit)
        cell.EnterEdit();
    }

    /// <summary>A header click: sorts on that column alone, or flips its direction if it is the sort column.</summary>
    private void SortBy(Column column)
    {
      if (SortedColumns.Count == 1 && SortedColumns[0] == column)
      {
        column.SortDirection = column.SortDirection == SortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending;
        DataRows.Sort();
        return;
      }
      SortedColumns.Clear();
      SortedColumns.Add(column);
    }
    #endregion painting and input
  }

  /// <summary>The pane left of the rows that shows each row's state as an image of its ImageList.</summary>
  public class RowSelectorPane : GridElement
  {
    private readonly GridControl m_grid;

    internal RowSelectorPane(GridControl grid)
    {
      m_grid = grid;
      BackColor = SystemColors.Control;
      ForeColor = SystemColors.ControlText;
    }

    public ImageList ImageList { get; set; }
    public int Width { get; set; } = 16;
    public bool AllowRowResize { get; set; } = true;
    public bool OverrideUIStyle { get; set; }
    public int CurrentImageIndex { get; set; } = -1;
    public int DefaultImageIndex { get; set; } = -1;
    public int EditImageIndex { get; set; } = -1;
    public int SelectedImageIndex { get; set; } = -1;
    public int InsertImageIndex { get; set; } = -1;
    public int ErrorImageIndex { get; set; } = -1;

    internal int GetImageIndex(Row row)
    {
      var dataRow = row as DataRow;
      if (dataRow != null && dataRow.ErrorDescription.Length > 0)
        return ErrorImageIndex;
      if (m_grid.EditedCell != null && m_grid.EditedCell.ParentRow == row)
        return EditImageIndex;
      if (m_grid.CurrentRow == row)
        return CurrentImageIndex;
      return row.IsSelected ? SelectedImageIndex : DefaultImageIndex;
    }

    internal void Paint(Graphics g, Row row, Rectangle bounds)
    {
      using (var brush = new SolidBrush(BackColor))
        g.FillRectangle(brush, bounds);
      if (!(row is DataRow) || ImageList == null)
        return;
      var index = GetImageIndex(row);
      if (index < 0 || index >= ImageList.Images.Count)
        return;
      var image = ImageList.Images[index];
      g.DrawImage(image, bounds.X + (bounds.Width - image.Width) / 2, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
    }
  }
}
