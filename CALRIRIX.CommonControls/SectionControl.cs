using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CALRIRIX.CommonControls
{
    public class SectionClickedEventArgs : EventArgs
    {
        public SectionClickedEventArgs(SectionControl.State newState)
        {
            NewState = newState;
        }

        public SectionControl.State NewState { get; private set; }

        public bool Expanded
        {
            get { return NewState == SectionControl.State.Expanded; }
        }
    }

    public delegate void SectionClickedDelegate(object sender, SectionClickedEventArgs e);

    /// <summary>
    /// A section title bar: a two-tone gradient with a title, an optional centre title and an
    /// arrow; clicking it expands or collapses the section when that is allowed. ExpansionChanged
    /// follows every change of ExpandState, by a click or by code.
    /// </summary>
    public class SectionControl : BaseControl
    {
        /// <summary>
        /// Contracted and Invalid are aliases of Collapsed. They compare equal to it, and a switch
        /// cannot tell them apart.
        /// </summary>
        public enum State
        {
            Expanded,
            Collapsed,
            Contracted = Collapsed,
            Invalid = Collapsed
        }

        public enum ETitleImagePlacement
        {
            None,
            NoImage,
            Left,
            LeftOfText,
            FarLeft
        }

        private string m_Title = string.Empty;
        private string m_TitleCenter = string.Empty;
        /// <summary>
        /// Starts expanded, with no event raised.
        /// </summary>
        private State m_ExpandState = State.Expanded;
        private bool m_Highlighted;

        public event SectionClickedDelegate ExpansionChanged;

        public SectionControl()
        {
            SetStyle(ControlStyles.UserPaint, true);
            Size = new Size(200, 20);
        }

        public Color ColourOfBottomHalf { get; set; } = Color.FromArgb(34, 34, 34);
        public Color ColourOfTopHalfTopGradient { get; set; } = Color.FromArgb(34, 34, 34);
        public Color ColourOfTopHalfBottomGradient { get; set; } = Color.FromArgb(78, 78, 78);
        public bool ExpansionAllowed { get; set; }
        public bool HighlightEnabled { get; set; }
        public bool ResetButtonVisible { get; set; }
        public bool ShowArrow { get; set; }
        public bool InstitutionalMode { get; set; }
        public Color TitleCenterColor { get; set; } = Color.White;
        public Color TitleColour { get; set; } = Color.White;
        public Font TitleFont { get; set; }
        public Image TitleImage { get; set; }
        public ETitleImagePlacement TitleImagePlacement { get; set; }

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value ?? string.Empty; Invalidate(); }
        }

        public string TitleCenter
        {
            get { return m_TitleCenter; }
            set { m_TitleCenter = value ?? string.Empty; Invalidate(); }
        }

        public State ExpandState
        {
            get { return m_ExpandState; }
            set
            {
                // Setting the same state does nothing and raises no event; this includes
                // Contracted or Invalid while Collapsed.
                if (m_ExpandState == value) return;
                m_ExpandState = value;
                Invalidate();
                ExpansionChanged?.Invoke(this, new SectionClickedEventArgs(value));
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Click is still raised when expansion is not allowed; it just does not toggle.
            if (!ExpansionAllowed) return;
            // Goes through ExpandState, so a click raises ExpansionChanged just as a change from
            // code does.
            ExpandState = m_ExpandState == State.Expanded ? State.Collapsed : State.Expanded;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Highlights on entry only when HighlightEnabled is set; leaving always clears it.
            m_Highlighted = HighlightEnabled;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            m_Highlighted = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            int w = ClientSize.Width, h = ClientSize.Height;
            // Nothing is painted at zero size, since a gradient brush needs a non-empty rectangle.
            if (w <= 0 || h <= 0) return;
            // The top band is h / 2 but at least 1: h 20 gives 10 and 10, h 1 gives 1 and 0. The
            // brush is one pixel taller than the band, so the band lies inside one gradient pass.
            int half = Math.Max(h / 2, 1);
            using (var top = new LinearGradientBrush(new Rectangle(0, 0, w, half + 1), ColourOfTopHalfTopGradient, ColourOfTopHalfBottomGradient, LinearGradientMode.Vertical))
                g.FillRectangle(top, 0, 0, w, half);
            using (var bottom = new SolidBrush(ColourOfBottomHalf))
                g.FillRectangle(bottom, 0, half, w, h - half);
            // The highlight is a white wash at alpha 40 over both halves.
            if (m_Highlighted)
                using (var light = new SolidBrush(Color.FromArgb(40, Color.White)))
                    g.FillRectangle(light, 0, 0, w, h);

            // Left to right: a FarLeft image, the arrow, a Left or LeftOfText image, then the
            // title, each moving x on. None and NoImage draw no image.
            int x = 4;
            if (TitleImage != null && TitleImagePlacement == ETitleImagePlacement.FarLeft)
            {
                g.DrawImage(TitleImage, x, (h - TitleImage.Height) / 2);
                x += TitleImage.Width + 2;
            }
            if (ShowArrow)
            {
                int cy = h / 2;
                // The arrow points down when expanded and right when collapsed.
                var arrow = m_ExpandState == State.Expanded
                    ? new[] { new Point(x, cy - 2), new Point(x + 8, cy - 2), new Point(x + 4, cy + 3) }
                    : new[] { new Point(x + 2, cy - 4), new Point(x + 2, cy + 4), new Point(x + 7, cy) };
                using (var brush = new SolidBrush(TitleColour)) g.FillPolygon(brush, arrow);
                x += 12;
            }
            if (TitleImage != null && (TitleImagePlacement == ETitleImagePlacement.LeftOfText || TitleImagePlacement == ETitleImagePlacement.Left))
            {
                g.DrawImage(TitleImage, x, (h - TitleImage.Height) / 2);
                x += TitleImage.Width + 2;
            }
            var font = Font ?? TitleFont;
            TextRenderer.DrawText(g, m_Title, font, new Rectangle(x, 0, w - x, h), TitleColour, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            // The centre title spans the full width, so it can overlap a long left title.
            if (!string.IsNullOrEmpty(m_TitleCenter))
                TextRenderer.DrawText(g, m_TitleCenter, font, new Rectangle(0, 0, w, h), TitleCenterColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            PaintBorders(g);
        }
    }
}
