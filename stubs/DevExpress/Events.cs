// Stand-in for DevExpress XtraGrid: the event arguments of the grid view's style, draw, display
// text, editor, row and mouse events, written from the callers in part 011.
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Set Handled to paint the whole thing yourself; otherwise the grid paints it with Appearance afterwards.</summary>
    public class CustomDrawEventArgs : EventArgs
    {
        /// <summary>
        /// DevExpress also offers DefaultDraw here, which paints the default look before a handler
        /// draws on top; this stub has none, so a handler can only paint all of it (setting
        /// Handled) or let the grid paint afterwards.
        /// </summary>
        internal CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance)
        {
            Cache = cache; Bounds = bounds; Appearance = appearance;
        }

        public GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public bool Handled { get; set; }
    }

    public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        internal RowCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, object value, string text)
            : base(cache, bounds, appearance)
        {
            RowHandle = rowHandle; Column = column; CellValue = value; DisplayText = text;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public string DisplayText { get; set; }
    }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class RowObjectCustomDrawEventArgs : CustomDrawEventArgs
    {
        internal RowObjectCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle, object info, ObjectPainter painter)
            : base(cache, bounds, appearance)
        {
            RowHandle = rowHandle; Info = info; Painter = painter;
        }

        public int RowHandle { get; }
        public object Info { get; }
        public ObjectPainter Painter { get; }
    }

    public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);

    /// <summary>ListSourceRowIndex is the row's index in the data source (-1 for a group row).</summary>
    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        internal CustomColumnDisplayTextEventArgs(GridColumn column, object value, string text, int listSourceRowIndex, bool forGroupRow)
        {
            Column = column; Value = value; DisplayText = text; ListSourceRowIndex = listSourceRowIndex; IsForGroupRow = forGroupRow;
        }

        public GridColumn Column { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
        public int ListSourceRowIndex { get; }
        public bool IsForGroupRow { get; }
    }

    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }

    public delegate void RowEventHandler(object sender, RowEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    /// <summary>
    /// In DevExpress these arguments also carry the row's State (selected, focused and so on); this
    /// stub has no State, so a RowStyle handler cannot read the row's state from here.
    /// </summary>
    public class RowStyleEventArgs : EventArgs
    {
        internal RowStyleEventArgs(int rowHandle, AppearanceObject appearance) { RowHandle = rowHandle; Appearance = appearance; }
        public int RowHandle { get; }
        public AppearanceObject Appearance { get; }
        /// <summary>True keeps Appearance over the selection colours.</summary>
        public bool HighPriority { get; set; }
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class ColumnHeaderCustomDrawEventArgs : CustomDrawEventArgs
    {
        internal ColumnHeaderCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, GridColumn column)
            : base(cache, bounds, appearance) { Column = column; }
        public GridColumn Column { get; }
    }

    public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

    /// <summary>One summary cell of a group row: the summary item's value under its column.</summary>
    public class RowGroupRowCellEventArgs : CustomDrawEventArgs
    {
        internal RowGroupRowCellEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, object groupRow, GridGroupSummaryItem item, object value, string text)
            : base(cache, bounds, appearance)
        {
            RowHandle = rowHandle; Column = column; GroupRow = groupRow; SummaryItem = item; Value = value; DisplayText = text;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        /// <summary>The group row's GridRowInfo.</summary>
        public object GroupRow { get; }
        public GridGroupSummaryItem SummaryItem { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public delegate void RowGroupRowCellEventHandler(object sender, RowGroupRowCellEventArgs e);

    /// <summary>Asked for each painted data cell; set RepositoryItem to give the cell an editor.</summary>
    public class CustomRowCellEditEventArgs : EventArgs
    {
        internal CustomRowCellEditEventArgs(int rowHandle, GridColumn column, object value, RepositoryItem item)
        {
            RowHandle = rowHandle; Column = column; CellValue = value; RepositoryItem = item;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);
}
