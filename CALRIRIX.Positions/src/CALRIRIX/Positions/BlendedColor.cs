/*
 * ColourBlender caches blended colours in a dictionary keyed by the string from BlendedColour.Key,
 * creating one BlendedColour per distinct source, destination and alpha combination. Each
 * BlendedColour works out its colour on the first read of Colour by calling MixColours, then keeps
 * it. MixColours weights each RGB channel of the source by Alpha and the destination by its
 * complement.
 */
using System.Collections.Generic;

using System.Drawing;

namespace CALRIRIX.Positions
{
    /// <summary>
    /// Summary description for BlendedColour.
    /// </summary>
    public class BlendedColour
    {
        private Color _Src;
        private Color _Dst;
        private byte _Alpha;
        /// <summary>
        /// Color.Empty means the blend has not been worked out yet; the first read of Colour
        /// replaces it.
        /// </summary>
        private Color _Output = Color.Empty;

        public BlendedColour(Color Src, Color Dst, byte Alpha)
        {
            _Src = Src;
            _Dst = Dst;
            _Alpha = Alpha;
        }

        public Color Colour
        {
            get
            {
                if (_Output == Color.Empty)
                {
                    _Output = ColourBlender.MixColours(_Src, _Dst, _Alpha);
                }

                return _Output;
            }
        }

        /// <summary>
        /// Joins the decimal RGB values of both colours and Alpha in order, separated by commas.
        /// (255,0,0), (0,0,255) and 128 give "255,0,0,0,0,255,128".
        /// </summary>
        public static string Key(Color Src, Color Dst, byte Alpha)
        {
            string string_key = Src.R.ToString();
            string_key = string_key + "," + Src.G.ToString();
            string_key = string_key + "," + Src.B.ToString();
            string_key = string_key + "," + Dst.R.ToString();
            string_key = string_key + "," + Dst.G.ToString();
            string_key = string_key + "," + Dst.B.ToString();
            string_key = string_key + "," + Alpha.ToString();

            return string_key;
        }

    }

    /// <summary>
    /// Summary description for ColourBlender.
    /// </summary>
    public class ColourBlender
    {
        private readonly Dictionary<string, BlendedColour> _colors = new Dictionary<string, BlendedColour>();

        public ColourBlender()
        {
        }

        public Color GetColour(Color Src, Color Dst, byte Alpha)
        {
            lock (_colors)
            {
                string key = BlendedColour.Key(Src, Dst, Alpha);
                // The lock covers the lookup, the insert and the first Colour read, so callers
                // running at the same time share one cached entry.
                if (false == _colors.ContainsKey(key))
                {
                    _colors.Add(key, new BlendedColour(Src, Dst, Alpha));
                }

                return _colors[key].Colour;
            }
        }

        public static Color MixColours(Color Src, Color Dst, byte Alpha)
        {
            // The two extremes return the input colour unchanged, including its own alpha, while
            // any blended result is fully opaque.
            if (Alpha == 255)
            {
                return Src;
            }

            if (Alpha == 0)
            {
                return Dst;
            }

            // For a byte, XOR with 255 equals 255 minus Alpha, so an Alpha of 100 gives a recip of
            // 155.
            byte recip = (byte)(Alpha ^ 255);

            return Color.FromArgb(255,
                BlendChannel(Src.R, Dst.R, Alpha, recip),
                BlendChannel(Src.G, Dst.G, Alpha, recip),
                BlendChannel(Src.B, Dst.B, Alpha, recip));
        }


        private static byte BlendChannel(int a, int b, byte alpha, byte recip)
        {
            // Shifting right by 8 divides by 256, not 255, so source 255, destination 0 and alpha
            // 128 give (32640 + 0) >> 8 = 127; the sum is at most 255 * 255, so the cast keeps
            // every bit.
            return (byte)(((a * alpha) + (b * recip)) >> 8);
        }
    }
}
