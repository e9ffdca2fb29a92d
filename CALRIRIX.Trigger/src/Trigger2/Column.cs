namespace CALRIRIX.Trigger.Trigger2
{
    using System.Drawing;
    using CALRIRIX.CommonControls;

    /// <summary>
    /// A column of the board. A WidthOverride above zero fixes the width; otherwise the width is the
    /// one its font mode gives (NameColumn, PriceColumn).
    /// </summary>
    internal class Column
    {
        protected FontDetails.EFontModes _fontMode;
        private int _width;

        public string Name { get; set; }
        public string HeaderText { get; set; }
        public bool Visible { get; set; }
        public int WidthOverride { get; set; }
        public StringAlignment AlignmentOfText { get; set; }
        public int Ordering { get; set; }
        public int Offset { get; set; }

        public int Width
        {
            get { return WidthOverride > 0 ? WidthOverride : _width; }
            set { _width = value; }
        }

        public string DisplayName() => HeaderText ?? Name;

        /// <summary>Sizes below 10 are Normal, below 12 Medium, below 14 Large, the rest Largest.</summary>
        public void SetFontSize(float fontSize)
        {
            FontMode = fontSize < 10 ? FontDetails.EFontModes.Normal : fontSize < 12 ? FontDetails.EFontModes.Medium
                : fontSize < 14 ? FontDetails.EFontModes.Large : FontDetails.EFontModes.Largest;
        }

        public virtual FontDetails.EFontModes FontMode
        {
            get { return _fontMode; }
            set { _fontMode = value; }
        }
    }

    /// <summary>The symbol column, whose width is measured from the symbols shown (TriggerControl.OnPaint).</summary>
    internal class SymbolColumn : Column
    {
    }
}
