/*
 * Draws a white cross on a small control and runs the ResetFilterCallback it was given when
 * clicked. FilterName is only stored here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Positions.Filtering;

namespace CALRIRIX.Positions
{
    /// <summary>A small button that clears a filter (the callback it is given).</summary>
    public class ResetFilterControl : Control
    {
        public string FilterName { get; set; }
        public ResetFilterDelegate ResetFilterCallback { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var pen = new Pen(Color.White, 2))
            {
                // The two diagonals run from 3 pixels inside one corner to 3 pixels inside the
                // opposite one. The last pixel is at Width - 1, hence Width - 4.
                e.Graphics.DrawLine(pen, 3, 3, Width - 4, Height - 4);
                e.Graphics.DrawLine(pen, Width - 4, 3, 3, Height - 4);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // With no callback set, a click does nothing beyond the base handling.
            ResetFilterCallback?.Invoke();
        }
    }
}
