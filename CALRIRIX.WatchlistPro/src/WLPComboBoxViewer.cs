/*
 * Combo-box cell viewer for an Xceed grid that paints backgrounds before the base text and adds an
 * orange border on the current cell. A cell whose own back color differs from its row is filled
 * with that color, and a read-only column cell in an unselected row gets a grey fill instead.
 */
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.VisualStyle.PreDefinedColours;
using System.Drawing;
using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace CALRIRIX.WatchlistPro
{
    /// <summary>
    /// This class handles the following specials:
    /// 1. Paint readonly column readonly
    /// 2. Paint a column as readonly if readonly row
    /// 3. Paint the background of cell to the backcolor of the cell instead of row.
    /// </summary>
    internal class WLPComboBoxViewer : ComboBoxViewer
    {
        public WLPComboBoxViewer(object source, string dataMember, string valueMember, string format)
            : base(source, dataMember, valueMember, format)
        {
        }

        public WLPComboBoxViewer()
        {
        }
        
        protected override void PaintCellForeground(Cell cell, Xceed.Grid.GridPaintEventArgs e, ref bool handled)
        {
            // A column with no Tag counts as read-only.
            bool isReadOnlyColumn = cell.ParentColumn.Tag == null;
            var dataRow = cell.ParentRow as DataRow;

            if(cell.BackColor != cell.ParentRow.BackColor)
            {
                // Selected rows get white text except on the current cell, so the text stays
                // readable over the filled color.
                if( dataRow != null && (dataRow.IsSelected && !cell.IsCurrent)  )
                {
                    e.DisplayVisualStyle.ForeColor = Color.White;   
                }   
                e.Graphics.FillRectangle(new SolidBrush(cell.BackColor), e.DisplayRectangle);
            }
            else if (isReadOnlyColumn  && dataRow != null && !dataRow.IsSelected)
            {
                var backgroundColor = (cell.BackColor == L2ScreenColours.L2GridRowBackGround2) ? L2ScreenColours.L2LightGrey : L2ScreenColours.L2DarkGrey;
                e.Graphics.FillRectangle(new SolidBrush(backgroundColor), e.DisplayRectangle);                
            }

            base.PaintCellForeground(cell, e, ref handled);

            if(cell.IsCurrent)
            {
                var rect = e.DisplayRectangle;
                // GDI+ outlines cover width plus one pixels, so shrinking by one keeps the border
                // inside the cell.
                rect.Height -= 1;
                rect.Width -= 1;
                e.Graphics.DrawRectangle(GraphicsManager.Instance.CreatePen(L2ScreenColours.L2Orange,0),rect);
            }
        }       
    }
}
