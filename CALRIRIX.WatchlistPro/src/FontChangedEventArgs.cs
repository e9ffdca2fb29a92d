/*
 * Event data carrying a single font size, fixed at construction and exposed read-only through
 * FontSize.
 */
using System;

namespace CALRIRIX.WatchlistPro
{
    public class FontChangedEventArgs : EventArgs
    {
        private readonly float _fontSize;

        public FontChangedEventArgs(float size)
        {
            _fontSize = size;
        }

        public float FontSize
        {
            get { return _fontSize; }
        }
    }
}
