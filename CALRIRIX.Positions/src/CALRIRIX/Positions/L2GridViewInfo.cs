/*
 * Layout logic for L2GridView that lets group footers be hidden per group level. For each footer
 * level it raises the view's ShowGroupFooter event with a ShowGroupFooterEventArgs whose Visible
 * starts true. GetRowFooterCount subtracts the levels a subscriber hid. CalcRowFooterInfo places
 * footers only for the visible levels, walking from the row's group out through its parents.
 */
using System.Drawing;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace CALRIRIX.Positions
{
    public class L2GridViewInfo : GridViewInfo
    {
        public L2GridViewInfo(L2GridView gridView) : base(gridView) { }

        protected override void CalcRowFooterInfo(GridRowInfo ri, GridRow row, GridRow nextRow)
        {
            int totalFootersHeight = ri.RowFooters.RowFootersHeight;
            // A footer height of zero means there are no footers under this row.
            if (totalFootersHeight == 0) return;

            bool showCurrentRowFooter = IsShowCurrentRowFooter(ri);
            int currentRowLevel = ri.Level;
            int currentRowHandle = ri.RowHandle;

            // Footers start at the row's own group only for a group row that shows its own footer;
            // otherwise they start at its parent group, one level up.
            if (!ri.IsGroupRow || !showCurrentRowFooter)
                currentRowHandle = View.GetParentRowHandle(currentRowHandle);

            if (!showCurrentRowFooter)
                currentRowLevel--;

            // The footers sit at the bottom of the row's bounds, above the row separator; for
            // example, bottom 200, footers 40 and separator 1 give a top of 159.
            int currentTop = ri.TotalBounds.Bottom - totalFootersHeight - ri.RowSeparatorBounds.Height;
            // currentRight is the left x of the next footer, and each outer level starts
            // LevelIndent further left. In right-to-left layout the start is the row's left edge.
            int currentRight = ri.IndentRect.Right - (showCurrentRowFooter ? 0 : LevelIndent);
            if (IsRightToLeft)
            {
                currentRight = ri.TotalBounds.Left;
            }

            ri.RowFooters.Bounds = new Rectangle(currentRight, currentTop, ri.DataBounds.Right - currentRight, totalFootersHeight);

            // When a level is hidden, the loop count grows by one, so the pass skips that level
            // but still places as many footers as the reduced count. With RowFooterCount 2 over
            // levels 2, 1 and 0 and level 1 hidden, footers go to levels 2 and 0.
            for (int i = 0; i < ri.RowFooters.RowFooterCount; i++)
            {
                var args = new ShowGroupFooterEventArgs(currentRowLevel);
                RaiseShowGroupFooter(args);
                if (!args.Visible)
                {
                    currentRowLevel--;
                    currentRight -= LevelIndent;
                    ri.RowFooters.RowFooterCount++;
                    currentRowHandle = View.GetParentRowHandle(currentRowHandle);
                    continue;
                }

                var footer = new GridRowFooterInfo();
                ri.RowFooters.Add(footer);
                footer.RowHandle = currentRowHandle;
                footer.Bounds = ri.Bounds;
                footer.Level = currentRowLevel;
                footer.Bounds.Y = currentTop;
                footer.Bounds.X = currentRight;
                footer.Bounds.Width = ri.DataBounds.Right - footer.Bounds.Left;
                // Each footer is GroupFooterHeight tall, and the next one goes directly below it.
                footer.Bounds.Height = GroupFooterHeight;
                currentTop += footer.Bounds.Height;
                if (!ri.IndicatorRect.IsEmpty)
                {
                    footer.IndicatorRect = ri.IndicatorRect;
                    footer.IndicatorRect.Y = footer.Bounds.Y;
                    footer.IndicatorRect.Height = footer.Bounds.Height;
                }
                // When horizontal lines are drawn, the line takes the footer's last pixel row, so
                // the footer loses one pixel of height.
                if (View.OptionsView.ShowHorizontalLines != DevExpress.Utils.DefaultBoolean.False)
                {
                    ri.AddRowLineInfo(footer.Bounds.Left, footer.Bounds.Bottom - 1,
                        footer.Bounds.Width, 1, PaintAppearance.HorzLine);
                    footer.Bounds.Height -= 1;
                }

                CalcRowCellsFooterInfo(footer, ri);

                // Moves one level out for the next footer.
                currentRowHandle = View.GetParentRowHandle(currentRowHandle);
                currentRowLevel--;
                currentRight -= LevelIndent;
            }
        }

        public override int GetRowFooterCount(int rowHandle, int rowVisibleIndex, bool isExpanded)
        {
            int res = base.GetRowFooterCount(rowHandle, rowVisibleIndex, isExpanded);
            int currentRes = res;
            // Starts from the row's own group only when it is a group row and footers are always
            // shown; otherwise it starts from the parent.
            int currentHandle = View.IsGroupRow(rowHandle) && View.OptionsView.GroupFooterShowMode == GroupFooterShowMode.VisibleAlways ? rowHandle : View.GetParentRowHandle(rowHandle);
            for (int i = 0; i < res; i++)
            {
                var args = new ShowGroupFooterEventArgs(View.GetRowLevel(currentHandle));
                RaiseShowGroupFooter(args);
                // Each level a handler hides lowers the base count by one; for example, a base of
                // 3 with one hidden level returns 2.
                if (!args.Visible) currentRes--;
                currentHandle = View.GetParentRowHandle(currentHandle);
            }
            return currentRes;
        }

        private void RaiseShowGroupFooter(ShowGroupFooterEventArgs args)
        {
            // Only an L2GridView carries the event. For any other view nothing is raised, and
            // every footer stays visible.
            var gridView = View as L2GridView;
            if (gridView != null)
                gridView.RaiseViewInfoShowGroupFooter(gridView, args);
        }
    }

    public class ShowGroupFooterEventArgs : System.EventArgs
    {
        private int footerLevel;
        private bool footerVisible;

        public ShowGroupFooterEventArgs(int aFooterLevel)
        {
            // Footers are visible unless a handler sets Visible to false.
            this.footerVisible = true;
            this.footerLevel = aFooterLevel;
        }

        public int FooterLevel
        {
            get { return footerLevel; }
        }

        public bool Visible
        {
            get { return footerVisible; }
            set { footerVisible = value; }
        }
    }
}
