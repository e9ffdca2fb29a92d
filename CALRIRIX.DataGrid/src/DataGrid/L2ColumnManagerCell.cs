/*
 * Paints column header cells with a flat fill and a grey outline, adds a filled triangle at the
 * right edge while the column is sorted, then draws the header value as text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.VisualStyle.PreDefinedColours;
using Xceed.Grid;

namespace CALRIRIX.DataGrid
{
  public class L2ColumnManagerCell: ColumnManagerCell
  {
    protected override void PaintBackground(GridPaintEventArgs e)
    {
      e.Graphics.FillRectangle(new SolidBrush(BackColor), e.ClientRectangle);
      var rect = e.ClientRectangle;
      // Moving the rectangle up and left by one pixel keeps the outline's right and bottom edges
      // inside the client area, since DrawRectangle reaches one pixel past the given width and
      // height.
      rect.Offset(-1, -1);
      e.Graphics.DrawRectangle(GraphicsManager.Instance.CreatePen(L2ScreenColours.L2GridOutlineColor, 0), rect);
    }

    protected override void PaintForeground(GridPaintEventArgs e)
    {
      e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
      if (ParentColumn.SortDirection != SortDirection.None)
      {
        // The arrow fits a square as wide as the font's point size: at 8 points in a 100x20
        // rectangle its box starts at x = 100 - 12 = 88, y = (20 - 8) / 2 = 6.
        var fontSize = Font.SizeInPoints;

        //paint the sortDirection indicator
        var currentPoint = new PointF(e.DisplayRectangle.Width - (fontSize * 1.5F), (e.DisplayRectangle.Height - fontSize) / 2);
        var points = new PointF[3];
        //triangle pointing upwards for ascending
        if (ParentColumn.SortDirection == SortDirection.Ascending)
        {
          // Apex at the top centre and base along the bottom, so the triangle points up.
          points[0].X = currentPoint.X + (fontSize / 2);
          points[0].Y = currentPoint.Y;
          points[1].X = currentPoint.X;
          points[1].Y = currentPoint.Y + fontSize;
          points[2].X = currentPoint.X + fontSize;
          points[2].Y = currentPoint.Y + fontSize;
        }
        //triangle pointing downwards for descending
        else
        {
          // Apex at the bottom centre and base along the top, so the triangle points down.
          points[0].X = currentPoint.X + (fontSize / 2);
          points[0].Y = currentPoint.Y + fontSize;
          points[1].X = currentPoint.X;
          points[1].Y = currentPoint.Y;
          points[2].X = currentPoint.X + fontSize;
          points[2].Y = currentPoint.Y;
        }
        e.Graphics.FillPolygon(Brushes.WhiteSmoke, points);
      }

      //paint the text
      e.Graphics.DrawString(Value.ToString(), Font, new SolidBrush(ForeColor), new PointF(0, 1));
    }
  }
}
