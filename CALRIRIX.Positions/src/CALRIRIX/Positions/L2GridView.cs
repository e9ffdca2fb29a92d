/*
 * Extends the standard grid view with click-and-drag range selection over data rows and automatic
 * deselection of group rows. It also adds a list of columns kept hidden whatever their settings,
 * and an option to block sorting by header click. A ShowGroupFooter event, raised by
 * L2GridViewInfo through RaiseViewInfoShowGroupFooter during layout, lets subscribers hide group
 * footers level by level. The mouse handlers share StartRowHandle and CurrentRowHandle: MouseDown
 * sets the start, MouseMove extends the range, and MouseUp resets both to -1.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace CALRIRIX.Positions
{
    public class L2GridView : GridView
    {
        /// <summary>
        /// Guards against re-entry, because UnselectRow inside the handler raises SelectionChanged
        /// again.
        /// </summary>
        private bool isRunning = false;
        int StartRowHandle = -1;
        int CurrentRowHandle = -1;

        public L2GridView(GridControl ownerGrid) : base(ownerGrid)
        { 
            this.InitMouse();
            this.ColumnsToNeverShow = new List<GridColumn>();
        }

        public L2GridView() 
        { 
            this.InitMouse();
            this.ColumnsToNeverShow = new List<GridColumn>();
        }

        private void InitMouse()
        {
            this.MouseDown += this.OnMouseDown;
            this.MouseMove += this.OnMouseMove;
            this.MouseUp += this.OnMouseUp;

            this.SelectionChanged += this.OnSelectionChanged;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.isRunning) return;
            this.isRunning = true;

            var view = sender as GridView;

            if (e.Action == System.ComponentModel.CollectionChangeAction.Add && view.IsGroupRow(e.ControllerRow))
            {
                view.UnselectRow(e.ControllerRow);
            }

            // A Refresh action names no single row, so every selected row is checked. The batch
            // gives one notification for all removals.
            if (e.Action == System.ComponentModel.CollectionChangeAction.Refresh && view.SelectedRowsCount > 0)
            {
                view.BeginSelection();

                foreach (int handle in view.GetSelectedRows())
                {
                    if (view.IsGroupRow(handle))
                        view.UnselectRow(handle);
                }

                view.EndSelection();
            }
            
            this.isRunning = false;
        }

        internal void RaiseViewInfoShowGroupFooter(object sender, ShowGroupFooterEventArgs e)
        {
            if (this.ShowGroupFooter != null)
                this.ShowGroupFooter(sender, e);
        }

        protected override string ViewName => "L2GridView";

        public event ShowGroupFooterEventHandler ShowGroupFooter;

        /// <summary>
        /// Does nothing while either end is negative. Otherwise it replaces the selection with the
        /// range, so dragging from row 3 to row 7 selects rows 3 to 7, and moving back to row 5
        /// shrinks the selection to rows 3 to 5.
        /// </summary>
        void SelectRows(GridView view, int startRow, int endRow)
        {
            if (startRow > -1 && endRow > -1)
            {
                view.BeginSelection();
                view.ClearSelection();
                view.SelectRange(startRow, endRow);
                view.EndSelection();
            }
        }

        int GetRowAt(GridView view, int x, int y)
        {
            GridHitInfo hitInfo;
            hitInfo = view.CalcHitInfo(new Point(x, y));
            return hitInfo.RowHandle;
        }

        void OnMouseDown(object sender, MouseEventArgs e)
        {
            this.StartRowHandle = this.GetRowAt(sender as GridView, e.X, e.Y);
        }

        void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                var currRowHandle = GetRowAt(sender as GridView, e.X, e.Y);
                // Negative handles, for group rows or points outside any row, are ignored, so the
                // range only ends on a data row.
                if (currRowHandle < 0)
                {
                    return;
                }

                // The selection is rebuilt only when the pointer reaches a different row, not on
                // every move within one row.
                if (CurrentRowHandle != currRowHandle)
                {
                    CurrentRowHandle = currRowHandle;
                    SelectRows(sender as GridView, StartRowHandle, CurrentRowHandle);
                }
            }
        }

        void OnMouseUp(object sender, MouseEventArgs e)
        {
            StartRowHandle = -1;
            CurrentRowHandle = -1;
        }

        /// <summary>
        /// Removes every column listed in ColumnsToNeverShow from the list of columns the view will
        /// display. Intersect runs over a copy, so removing items from tempList inside the loop is
        /// allowed.
        /// </summary>
        protected override void PreProcessVisibleColumnsList(System.Collections.ArrayList tempList)
        {
            base.PreProcessVisibleColumnsList(tempList);



            if (tempList.Count == 0 || !this.ColumnsToNeverShow.Any()) return; 

            List<GridColumn> list = tempList.Cast<GridColumn>().ToList();
            var collection = list.Intersect(this.ColumnsToNeverShow);
              
            foreach (var column in collection)
            {
                tempList.Remove(column);
            }
        }


        /// <summary>
        /// When DisableColumnHeaderSort is true, clicking a header does not sort; only this
        /// mouse-driven sort path is blocked.
        /// </summary>
        protected override void DoMouseSortColumn(GridColumn column, Keys key)
        {
            if (!this.DisableColumnHeaderSort)
            {
                base.DoMouseSortColumn(column, key);
            }
        }

        public bool DisableColumnHeaderSort { get; set; }
        public IList<GridColumn> ColumnsToNeverShow { get; set; }
    }
}
