// Stand-in for the DevExpress grid view info: lays out the header, the shown rows (data rows with
// their cells, group rows with their summary cells) and the group footers, paints them raising the
// view's style and custom-draw events, and answers hit tests. Written from the callers in part 011.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>
    /// Builds and paints a grid layout. Calc clears and refills the column header rectangles and
    /// one row info per shown row, starting at the view's TopRowIndex and stopping once rows pass
    /// the bottom of the grid's data area. Each row grows by one group footer for every group it
    /// closes, and each footer gets one text cell per group summary item whose column is shown.
    /// Paint and CalcHitInfo both call Calc first, so they work on a fresh layout, and painting
    /// raises the view's row style and custom-draw events before drawing the default content. A hit
    /// is classed as header, footer, group row (its button lies within one level indent right of
    /// the indent area) or data cell. GridHitTest has only the nine kinds used here, whereas the
    /// DevExpress enum has more, such as RowIndicator and GroupPanel.
    /// </summary>
    public enum GridHitTest { None, Column, ColumnEdge, Row, RowCell, GroupRow, RowGroupButton, RowFooter, EmptyRow }

    public class GridHitInfo
    {
        public GridHitTest HitTest { get; internal set; }
        public Point HitPoint { get; internal set; }
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; internal set; }
        public GridRowInfo RowInfo { get; internal set; }
        public bool InColumn => HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnEdge;
        public bool InColumnPanel { get; internal set; }
        public bool InGroupRow => HitTest == GridHitTest.GroupRow || HitTest == GridHitTest.RowGroupButton;
        public bool InRowCell => HitTest == GridHitTest.RowCell;
        public bool InDataRow => HitTest == GridHitTest.Row || HitTest == GridHitTest.RowCell;
        public bool InRow => InDataRow || InGroupRow;
    }

    /// <summary>A shown row at layout time: its handle and position in the shown rows.</summary>
    public class GridRow
    {
        internal GridRow(int rowHandle, int visibleIndex) { RowHandle = rowHandle; VisibleIndex = visibleIndex; }
        public int RowHandle { get; }
        public int VisibleIndex { get; }
    }

    public class GridCellInfo
    {
        internal GridCellInfo(GridRowInfo row, GridColumn column, Rectangle bounds, BaseEditViewInfo viewInfo)
        {
            RowInfo = row; Column = column; Bounds = bounds; ViewInfo = viewInfo;
        }

        public GridRowInfo RowInfo { get; }
        public int RowHandle => RowInfo.RowHandle;
        public GridColumn Column { get; }
        public Rectangle Bounds { get; }
        /// <summary>The cell's editor view info: a ButtonEditViewInfo for a RepositoryItemButtonEdit cell.</summary>
        public BaseEditViewInfo ViewInfo { get; }
    }

    public class GridRowFooterInfo
    {
        public int RowHandle { get; set; }
        public int Level { get; set; }
        public Rectangle Bounds;
        public Rectangle IndicatorRect;
        internal readonly List<(Rectangle, string)> Cells = new List<(Rectangle, string)>();
    }

    public class GridRowFooterInfoCollection : List<GridRowFooterInfo>
    {
        public int RowFooterCount { get; set; }
        public int RowFootersHeight { get; set; }
        public Rectangle Bounds { get; set; }
    }

    public class GridRowInfo
    {
        internal readonly List<(Rectangle, AppearanceObject)> Lines = new List<(Rectangle, AppearanceObject)>();
        public int RowHandle { get; internal set; }
        public int VisibleIndex { get; internal set; }
        public int Level { get; internal set; }
        public bool IsGroupRow { get; internal set; }
        /// <summary>The group's GroupRowInfo for a group row, the row object for a data row.</summary>
        public object RowKey { get; internal set; }
        public Rectangle Bounds { get; internal set; }
        public Rectangle TotalBounds { get; internal set; }
        public Rectangle DataBounds { get; internal set; }
        public Rectangle IndentRect { get; internal set; }
        /// <summary>
        /// Calc never sets this, so it stays empty and no row indicator area is laid out. In
        /// DevExpress the indicator column is shown by default (OptionsView.ShowIndicator), and
        /// rows get its rectangle.
        /// </summary>
        public Rectangle IndicatorRect { get; internal set; }
        public Rectangle RowSeparatorBounds { get; internal set; }
        public AppearanceObject Appearance { get; internal set; } = new AppearanceObject();
        public GridRowFooterInfoCollection RowFooters { get; } = new GridRowFooterInfoCollection();
        public List<GridCellInfo> Cells { get; } = new List<GridCellInfo>();

        public void AddRowLineInfo(int x, int y, int width, int height, AppearanceObject appearance) =>
            Lines.Add((new Rectangle(x, y, width, height), appearance));
    }

    public class GridGroupRowInfo : GridRowInfo
    {
        public GridColumn Column { get; internal set; }
        public object EditValue { get; internal set; }
        public string GroupText { get; internal set; }
    }

    public class GridViewInfo : BaseViewInfo
    {
        private readonly List<(GridColumn Column, Rectangle Bounds)> _columns = new List<(GridColumn, Rectangle)>();

        public GridViewInfo(GridView gridView) : base(gridView) { }

        public new GridView View => (GridView)base.View;
        public GridViewAppearances PaintAppearance => View.Appearance;
        public List<GridRowInfo> RowsInfo { get; } = new List<GridRowInfo>();
        public Rectangle ColumnsBounds { get; private set; }
        public int LevelIndent => 16;
        public bool IsRightToLeft => View.GridControl?.RightToLeft == RightToLeft.Yes;
        public int RowHeight => View.RowHeight > 0 ? View.RowHeight : Font.Height + 6;
        public int GroupFooterHeight => RowHeight;
        private Font Font => PaintAppearance.Row.Font ?? View.GridControl?.Font ?? Control.DefaultFont;
        private GroupFooterShowMode FooterMode => View.OptionsView.GroupFooterShowMode;

        /// <summary>Lays out the header and the rows from the view's TopRowIndex down to the bottom of the grid.</summary>
        public void Calc()
        {
            RowsInfo.Clear();
            _columns.Clear();
            var grid = View.GridControl;
            if (grid == null) return;
            var area = grid.DataArea;
            int h = RowHeight, indent = View.GroupCount * LevelIndent, x = area.X + indent;
            ColumnsBounds = new Rectangle(area.X, area.Y, area.Width, h);
            foreach (var c in View.VisibleColumns) { _columns.Add((c, new Rectangle(x, area.Y, c.Width, h))); x += c.Width; }
            int y = ColumnsBounds.Bottom, count = View.RowCount;
            for (int vi = View.TopRowIndex; vi < count && y < area.Bottom; vi++)
            {
                int handle = View.GetVisibleRowHandle(vi);
                bool group = View.IsGroupRow(handle), expanded = View.GetRowExpanded(handle);
                int level = View.GetRowLevel(handle), left = group ? level * LevelIndent : indent;
                var ri = group ? new GridGroupRowInfo { Column = View.GroupedColumns[level], EditValue = View.GetGroupRowValue(handle) } : new GridRowInfo();
                ri.RowHandle = handle; ri.VisibleIndex = vi; ri.Level = level; ri.IsGroupRow = group;
                ri.RowKey = group ? new GroupRowInfo(handle, level, expanded) : View.GetRow(handle);
                ri.Bounds = new Rectangle(area.X, y, Math.Max(x, area.Right) - area.X, h);
                ri.IndentRect = new Rectangle(area.X, y, left, h);
                ri.DataBounds = new Rectangle(area.X + left, y, Math.Max(x - area.X - left, 0), h);
                int footers = GetRowFooterCount(handle, vi, expanded);
                ri.RowFooters.RowFooterCount = footers;
                ri.RowFooters.RowFootersHeight = footers * GroupFooterHeight;
                ri.TotalBounds = new Rectangle(area.X, y, ri.Bounds.Width, h + ri.RowFooters.RowFootersHeight);
                ri.RowSeparatorBounds = new Rectangle(area.X, ri.TotalBounds.Bottom, ri.Bounds.Width, 0);
                if (!group) foreach (var (c, b) in _columns) ri.Cells.Add(new GridCellInfo(ri, c, new Rectangle(b.X, y, b.Width, h), EditViewInfo(handle, c, new Rectangle(b.X, y, b.Width, h))));
                if (footers > 0) CalcRowFooterInfo(ri, new GridRow(handle, vi), new GridRow(View.GetVisibleRowHandle(vi + 1), vi + 1));
                RowsInfo.Add(ri);
                y = ri.TotalBounds.Bottom;
            }
            grid.UpdateScrollBar(count, Math.Max(1, (area.Height - h) / h));
        }

        private BaseEditViewInfo EditViewInfo(int rowHandle, GridColumn column, Rectangle bounds)
        {
            var e = new CustomRowCellEditEventArgs(rowHandle, column, View.GetRowCellValue(rowHandle, column), column.ColumnEdit);
            View.RaiseCustomRowCellEdit(e);
            return e.RepositoryItem is RepositoryItemButtonEdit button ? new ButtonEditViewInfo(button, bounds) : new BaseEditViewInfo(e.RepositoryItem, bounds);
        }

        /// <summary>How many group footers follow the row: one for each group the row is the last shown row of.</summary>
        public virtual int GetRowFooterCount(int rowHandle, int rowVisibleIndex, bool isExpanded)
        {
            if (FooterMode == GroupFooterShowMode.Hidden || View.GroupCount == 0 || (View.IsGroupRow(rowHandle) && isExpanded)) return 0;
            int next = View.GetVisibleRowHandle(rowVisibleIndex + 1), count = 0;
            int group = View.IsGroupRow(rowHandle) && FooterMode == GroupFooterShowMode.VisibleAlways ? rowHandle : View.GetParentRowHandle(rowHandle);
            for (; group != GridControl.InvalidRowHandle && (next == GridControl.InvalidRowHandle || !View.IsInGroup(next, group)); group = View.GetParentRowHandle(group))
                count++;
            return count;
        }

        protected bool IsShowCurrentRowFooter(GridRowInfo ri) =>
            ri.IsGroupRow && FooterMode == GroupFooterShowMode.VisibleAlways && !View.GetRowExpanded(ri.RowHandle);

        /// <summary>Stacks the row's footers below it, innermost group first, each indented by its level.</summary>
        protected virtual void CalcRowFooterInfo(GridRowInfo ri, GridRow row, GridRow nextRow)
        {
            int handle = IsShowCurrentRowFooter(ri) ? ri.RowHandle : View.GetParentRowHandle(ri.RowHandle);
            int top = ri.TotalBounds.Bottom - ri.RowFooters.RowFootersHeight;
            ri.RowFooters.Bounds = new Rectangle(ri.Bounds.X, top, ri.Bounds.Width, ri.RowFooters.RowFootersHeight);
            for (int i = 0; i < ri.RowFooters.RowFooterCount; i++, handle = View.GetParentRowHandle(handle), top += GroupFooterHeight)
            {
                int level = View.GetRowLevel(handle), x = ri.Bounds.X + level * LevelIndent;
                var footer = new GridRowFooterInfo { RowHandle = handle, Level = level, Bounds = new Rectangle(x, top, ri.DataBounds.Right - x, GroupFooterHeight) };
                ri.RowFooters.Add(footer);
                CalcRowCellsFooterInfo(footer, ri);
            }
        }

        /// <summary>The footer's cells: each group summary item's value under its column.</summary>
        protected void CalcRowCellsFooterInfo(GridRowFooterInfo footer, GridRowInfo ri)
        {
            footer.Cells.Clear();
            foreach (var item in View.GroupSummary)
            {
                var b = _columns.FirstOrDefault(c => c.Column == item.Column).Bounds;
                if (!b.IsEmpty) footer.Cells.Add((new Rectangle(b.X, footer.Bounds.Y, b.Width, footer.Bounds.Height), item.GetDisplayText(View.GetGroupSummaryValue(footer.RowHandle, item))));
            }
        }

        public GridHitInfo CalcHitInfo(Point pt)
        {
            Calc();
            var hit = new GridHitInfo { HitPoint = pt, HitTest = GridHitTest.EmptyRow };
            if (ColumnsBounds.Contains(pt))
            {
                hit.InColumnPanel = true;
                hit.HitTest = GridHitTest.None;
                foreach (var (c, b) in _columns.Where(c => c.Bounds.Left <= pt.X && pt.X < c.Bounds.Right + 3))
                {
                    hit.Column = c;
                    hit.HitTest = pt.X >= b.Right - 3 ? GridHitTest.ColumnEdge : GridHitTest.Column;
                    if (hit.HitTest == GridHitTest.Column) break;
                }
                return hit;
            }
            var ri = RowsInfo.FirstOrDefault(r => r.TotalBounds.Contains(pt));
            if (ri == null) return hit;
            hit.RowHandle = ri.RowHandle;
            hit.RowInfo = ri;
            if (!ri.Bounds.Contains(pt)) hit.HitTest = GridHitTest.RowFooter;
            else if (ri.IsGroupRow) hit.HitTest = pt.X < ri.IndentRect.Right + LevelIndent ? GridHitTest.RowGroupButton : GridHitTest.GroupRow;
            else
            {
                var cell = ri.Cells.FirstOrDefault(c => c.Bounds.Contains(pt));
                hit.Column = cell?.Column;
                hit.HitTest = cell != null ? GridHitTest.RowCell : GridHitTest.Row;
            }
            return hit;
        }

        /// <summary>The data cell under the hit, or null.</summary>
        public GridCellInfo GetGridCellInfo(GridHitInfo hit) => hit.InRowCell ? hit.RowInfo?.Cells.FirstOrDefault(c => c.Column == hit.Column) : null;

        internal void Paint(Graphics g)
        {
            Calc();
            var cache = new GraphicsCache(g);
            var area = View.GridControl.DataArea;
            PaintAppearance.Empty.FillRectangle(cache, area);
            foreach (var (c, b) in _columns) PaintHeader(cache, c, b);
            foreach (var ri in RowsInfo)
            {
                if (ri is GridGroupRowInfo gi) PaintGroupRow(cache, gi); else PaintDataRow(cache, ri);
                // Group footers are filled and drawn directly, with no custom-draw event.
                // DevExpress raises CustomDrawRowFooter and CustomDrawRowFooterCell for them.
                foreach (var f in ri.RowFooters)
                {
                    var a = PaintAppearance.GroupFooter.Over(Defaults());
                    a.FillRectangle(cache, f.Bounds);
                    foreach (var (b, text) in f.Cells) a.DrawString(cache, text, b);
                }
                foreach (var (b, a) in ri.Lines) a.FillRectangle(cache, b);
            }
        }

        private AppearanceObject Defaults() => new AppearanceObject { Font = Font, ForeColor = Color.Black };

        private void PaintHeader(GraphicsCache cache, GridColumn column, Rectangle b)
        {
            var a = column.AppearanceHeader.Over(PaintAppearance.HeaderPanel.Over(Defaults()));
            var e = new ColumnHeaderCustomDrawEventArgs(cache, b, a, column);
            View.RaiseCustomDrawColumnHeader(e);
            if (e.Handled) return;
            a.FillRectangle(cache, b);
            var text = b;
            if (column.SortOrder != ColumnSortOrder.None)
            {
                text.Width -= 12;
                int cx = b.Right - 9, cy = b.Top + b.Height / 2;
                var arrow = column.SortOrder == ColumnSortOrder.Ascending
                    ? new[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 3) }
                    : new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) };
                using (var brush = new SolidBrush(a.ForeColor)) cache.Graphics.FillPolygon(brush, arrow);
            }
            a.DrawString(cache, column.GetCaption(), text);
            cache.Graphics.DrawRectangle(SystemPens.ControlDark, b.X, b.Y, b.Width - 1, b.Height - 1);
        }

        private void PaintDataRow(GraphicsCache cache, GridRowInfo ri)
        {
            var a = PaintAppearance.Row.Over(Defaults());
            if (View.OptionsView.EnableAppearanceEvenRow && ri.VisibleIndex % 2 == 1) a = PaintAppearance.EvenRow.Over(a);
            var style = new RowStyleEventArgs(ri.RowHandle, a);
            View.RaiseRowStyle(style);
            bool selected = View.IsRowSelected(ri.RowHandle) && !style.HighPriority;
            if (selected) a = PaintAppearance.SelectedRow.Over(a);
            ri.Appearance = a;
            a.FillRectangle(cache, ri.IndentRect);
            foreach (var cell in ri.Cells)
            {
                var ca = selected || style.HighPriority ? new AppearanceObject { TextOptions = { HAlignment = cell.Column.AppearanceCell.TextOptions.HAlignment } }.Over(a) : cell.Column.AppearanceCell.Over(a);
                object value = View.GetRowCellValue(ri.RowHandle, cell.Column);
                var e = new RowCellCustomDrawEventArgs(cache, cell.Bounds, ca, ri.RowHandle, cell.Column, value, View.GetDisplayText(ri.RowHandle, cell.Column, value));
                View.RaiseCustomDrawCell(e);
                if (!e.Handled)
                {
                    ca.FillRectangle(cache, cell.Bounds);
                    var text = cell.Bounds;
                    if (cell.ViewInfo is ButtonEditViewInfo bi && bi.Item is RepositoryItemButtonEdit be && be.ContextImage != null)
                    {
                        var ib = bi.ContextImageBounds;
                        cache.Graphics.DrawImage(be.ContextImage, new Rectangle(cell.Bounds.X + ib.X, cell.Bounds.Y + ib.Y, ib.Width, ib.Height));
                        text = new Rectangle(text.X + ib.Right + 2, text.Y, Math.Max(0, text.Width - ib.Right - 2), text.Height);
                    }
                    ca.DrawString(cache, e.DisplayText, text);
                }
                if (View.OptionsView.ShowVerticalLines != DefaultBoolean.False)
                    PaintAppearance.VertLine.FillRectangle(cache, new Rectangle(cell.Bounds.Right - 1, cell.Bounds.Y, 1, cell.Bounds.Height));
            }
            if (View.OptionsView.ShowHorizontalLines != DefaultBoolean.False)
                PaintAppearance.HorzLine.FillRectangle(cache, new Rectangle(ri.DataBounds.X, ri.Bounds.Bottom - 1, ri.DataBounds.Width, 1));
        }

        private void PaintGroupRow(GraphicsCache cache, GridGroupRowInfo ri)
        {
            var a = PaintAppearance.GroupRow.Over(Defaults());
            if (View.IsRowSelected(ri.RowHandle)) a = PaintAppearance.SelectedRow.Over(a);
            ri.Appearance = a;
            var value = ri.EditValue;
            ri.GroupText = ri.Column.GetCaption() + ": " + View.GetDisplayText(ri.RowHandle, ri.Column, value);
            var painter = new ObjectPainter(o => PaintGroupContent(cache, (GridGroupRowInfo)o));
            var e = new RowObjectCustomDrawEventArgs(cache, ri.Bounds, a, ri.RowHandle, ri, painter);
            View.RaiseCustomDrawGroupRow(e);
            if (!e.Handled && !painter.Drawn) { a.FillRectangle(cache, ri.Bounds); PaintGroupContent(cache, ri); }
            // One summary cell per column (the item added last wins), leaving the first column to the group text.
            foreach (var item in View.GroupSummary.GroupBy(s => s.Column).Select(s => s.Last()))
            {
                var b = _columns.Skip(1).FirstOrDefault(c => c.Column == item.Column).Bounds;
                if (b.IsEmpty) continue;
                var bounds = new Rectangle(b.X, ri.Bounds.Y, b.Width, ri.Bounds.Height);
                var sv = View.GetGroupSummaryValue(ri.RowHandle, item);
                var ca = new AppearanceObject { TextOptions = { HAlignment = item.Column.AppearanceCell.TextOptions.HAlignment } }.Over(a);
                var ce = new RowGroupRowCellEventArgs(cache, bounds, ca, ri.RowHandle, item.Column, ri, item, sv, item.GetDisplayText(sv));
                View.RaiseCustomDrawGroupRowCell(ce);
                if (!ce.Handled) ca.DrawString(cache, ce.DisplayText, bounds);
            }
        }

        private void PaintGroupContent(GraphicsCache cache, GridGroupRowInfo ri)
        {
            var a = ri.Appearance;
            int x = ri.IndentRect.Right, cy = ri.Bounds.Y + ri.Bounds.Height / 2;
            var box = new Rectangle(x + 3, cy - 4, 8, 8);
            using (var pen = new Pen(a.ForeColor))
            {
                cache.Graphics.DrawRectangle(pen, box);
                cache.Graphics.DrawLine(pen, box.Left + 2, cy, box.Right - 2, cy);
                if (!View.GetRowExpanded(ri.RowHandle)) cache.Graphics.DrawLine(pen, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
            }
            int right = _columns.Count > 0 && View.GroupSummary.Count > 0 ? _columns[0].Bounds.Right : ri.Bounds.Right;
            a.DrawString(cache, ri.GroupText, new Rectangle(x + LevelIndent, ri.Bounds.Y, Math.Max(0, right - x - LevelIndent), ri.Bounds.Height));
        }
    }
}
