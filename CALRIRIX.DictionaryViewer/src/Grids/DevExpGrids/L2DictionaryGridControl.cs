/*
 * DevExpress grid control that, when ForwardMouseWheel is set, sends mouse wheel messages to its
 * parent window instead of scrolling itself.
 */
using System;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using System.Windows.Forms;

namespace CALRIRIX.DictionaryViewer.Grids.DevExpGrids
{
    public class L2DictionaryGridControl : GridControl
    {
        public bool ForwardMouseWheel { get; set; }

        private const int WM_MOUSEWHEEL = 0x20A;
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// A forwarded message returns before base.WndProc, so the grid never sees it; with no
        /// parent the grid handles the wheel normally.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (ForwardMouseWheel)
            {
                if (m.Msg == WM_MOUSEWHEEL && Parent != null)
                {
                    SendMessage(Parent.Handle, m.Msg, m.WParam, m.LParam);
                    return;
                }
            }
            base.WndProc(ref m);
        }
    }
}
