// Stand-in for Xceed Grid for WinForms (the insertion row), written from the project's calls.
using System.Linq;

namespace Xceed.Grid
{
  /// <summary>
  /// A row of cells to type a new row into: when the edit of one of its cells is committed, a data row
  /// is added (from the template) with the typed values, ended (EndingEdit), and the cells are cleared.
  /// </summary>
  public class InsertionRow : CellRow
  {
    internal void Commit()
    {
      if (GridControl == null || Cells.All(c => string.IsNullOrEmpty(System.Convert.ToString(c.Value))))
        return;
      var row = GridControl.DataRows.AddNew();
      foreach (var cell in Cells)
      {
        var target = row.Cells[cell.FieldName];
        if (target != null && cell.Value != null)
          target.Value = cell.Value;
        cell.Value = null;
      }
      row.EndEdit();
    }
  }

  /// <summary>A cell of the insertion row; a read-only one shows nothing.</summary>
  public class InsertionCell : Cell
  {
    protected internal override void PaintForeground(GridPaintEventArgs e)
    {
      if (!ReadOnly)
        GridControl.GetViewer(this).Paint(this, e);
    }
  }
}
