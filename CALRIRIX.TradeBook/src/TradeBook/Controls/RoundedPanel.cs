/*
 * A panel whose visible and clickable area is clipped to a rounded rectangle. Whenever Radius or
 * the size changes, four corner arcs are joined into a path, the path becomes the control's
 * Region, and a repaint is requested.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CALRIRIX.TradeBook.Controls
{
    internal class RoundedPanel : Panel
    {
        private int radius = 20;
        [DefaultValue( 20 )]
        public int Radius
        {
            get { return radius; }
            set
            {
                // Rebuilds the clip at once, so the new corners show without waiting for a resize.
                radius = value;
                RecreateRegion();
            }
        }

        /// <summary>
        /// Each arc sits in a radius-by-radius square, so radius is the corner's diameter. For
        /// bounds 100x50 with radius 20, the top-left square is (0,0,20,20) and the top-right
        /// square starts at x 80. The path fills in the straight edges between arcs, and
        /// CloseAllFigures closes the last arc back to the first.
        /// </summary>
        private GraphicsPath GetRoundRectagle( Rectangle bounds, int radius )
        {
            GraphicsPath path = new GraphicsPath();
            path.AddArc( bounds.X, bounds.Y, radius, radius, 180, 90 );
            path.AddArc( bounds.X + bounds.Width - radius, bounds.Y, radius, radius, 270, 90 );
            path.AddArc( bounds.X + bounds.Width - radius, bounds.Y + bounds.Height - radius, radius, radius, 0, 90 );
            path.AddArc( bounds.X, bounds.Y + bounds.Height - radius, radius, radius, 90, 90 );
            path.CloseAllFigures();
            return path;
        }

        private void RecreateRegion()
        {
            Rectangle bounds = this.ClientRectangle;
            // Shrinking by one pixel keeps the right and bottom arcs inside the client area.
            bounds.Width -= 1;
            bounds.Height -= 1;
            using( GraphicsPath path = GetRoundRectagle( bounds, Radius ) )
                this.Region = new Region( path );
            this.Invalidate();
        }
        protected override void OnSizeChanged( System.EventArgs e )
        {
            base.OnSizeChanged( e );
            RecreateRegion();
        }
    }
}
