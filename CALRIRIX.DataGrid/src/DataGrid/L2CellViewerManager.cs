using System.Drawing;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.VisualStyle.PreDefinedColours;
using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace CALRIRIX.DataGrid
{
  /// <summary>
  /// Paints shading behind the text: a cell colour that differs from its row's is drawn as is,
  /// otherwise unselected data rows get a grey overlay for alternating rows.
  /// </summary>
  public class L2CellViewerManager: CellViewerManager
  {
    protected override void PaintCellForeground(Cell cell, GridPaintEventArgs e, ref bool handled)
    {
      // test if not a footer row or column
      var isColumnCell = cell.ParentColumn.Tag == null;

      // test if not a footer or header
      var dataRow = cell.ParentRow as DataRow;

      //handle selection colour of text
      if (cell.BackColor != cell.ParentRow.BackColor)
      {
        //cell is different to the row background colour so either we are dealing with selected row, or this is a cell that has been shaded differently
        if (dataRow != null && dataRow.IsSelected && !cell.IsCurrent)
        {
          // if this is a data row, and it is currently selected, and this is not the currentCell ... change the foreground colour to white
          e.DisplayVisualStyle.ForeColor = Color.White;
        }

        //draw the shading over the cell
        e.Graphics.FillRectangle(new SolidBrush(cell.BackColor), e.DisplayRectangle);
      }
      else
      {
        //cell is not selected, but are working with rows that are alternating  ...Xceed doesn't do this
        if (isColumnCell && dataRow != null && !dataRow.IsSelected)
        {
          // Rows using the white background get light grey, every other row dark grey.
          var cellBackColour = cell.BackColor == L2ScreenColours.L2GridRowBackGround2 ? L2ScreenColours.L2LightGrey : L2ScreenColours.L2DarkGrey;

          //add another drawing on top to create the shading on the cell
          e.Graphics.FillRectangle(new SolidBrush(cellBackColour), e.DisplayRectangle);
        }
      }

      // paint normal display
      base.PaintCellForeground(cell, e, ref handled);

      // if we are the current cell, draw a border around us
      if (cell.IsCurrent)
      {
        var cellBounds = e.DisplayRectangle;
        // Shrunk by one pixel so the right and bottom edges of the border stay inside the cell.
        --cellBounds.Height;
        --cellBounds.Width;
        e.Graphics.DrawRectangle(GraphicsManager.Instance.CreatePen(L2ScreenColours.L2Orange, 0), cellBounds);
      }
    }
  }

  /// <summary>
  /// Same painting rules as L2CellViewerManager, for text cells with an edit mask.
  /// </summary>
  public class L2TextViewManager: TextViewer
  {
    public L2TextViewManager(string mask)
      : base(mask)
    {
    }

    protected override void PaintCellForeground(Cell cell, GridPaintEventArgs e, ref bool handled)
    {
      // test if not a footer row or column
      var isColumnCell = cell.ParentColumn.Tag == null;

      // test if not a footer or header
      var dataRow = cell.ParentRow as DataRow;

      //handle selection colour of text
      if (cell.BackColor != cell.ParentRow.BackColor)
      {
        //cell is different to the row background colour so either we are dealing with selected row, or this is a cell that has been shaded differently
        if (dataRow != null && dataRow.IsSelected && !cell.IsCurrent)
        {
          // if this is a data row, and it is currently selected, and this is not the currentCell ... change the foreground colour to white
          e.DisplayVisualStyle.ForeColor = Color.White;
        }

        //draw the shading over the cell
        e.Graphics.FillRectangle(new SolidBrush(cell.BackColor), e.DisplayRectangle);
      }
      else
      {
        //cell is not selected, but are working with rows that are alternating  ...Xceed doesn't do this
        if (isColumnCell && dataRow != null && !dataRow.IsSelected)
        {
          var cellBackColour = cell.BackColor == L2ScreenColours.L2GridRowBackGround2 ? L2ScreenColours.L2LightGrey : L2ScreenColours.L2DarkGrey;

          //add another drawing on top to create the shading on the cell
          e.Graphics.FillRectangle(new SolidBrush(cellBackColour), e.DisplayRectangle);
        }
      }

      // paint normal display
      base.PaintCellForeground(cell, e, ref handled);

      // if we are the current cell, draw a border around us
      if (cell.IsCurrent)
      {
        var cellBounds = e.DisplayRectangle;
        --cellBounds.Height;
        --cellBounds.Width;
        e.Graphics.DrawRectangle(GraphicsManager.Instance.CreatePen(L2ScreenColours.L2Orange, 0), cellBounds);
      }
    }
  }
}
