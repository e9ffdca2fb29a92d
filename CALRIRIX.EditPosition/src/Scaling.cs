namespace CALRIRIX.EditPosition
{
    /// <summary>
    /// Down-scaling multiplies by the factor and up-scaling divides by it, so each undoes the
    /// other. With a factor of 0.01, 1234 becomes 12.34 and then 1234 again.
    /// </summary>
    class Scaling
    {
        /// <summary>
        /// Scales price down
        /// </summary>
        /// <param name="price">price in unscaled currency</param>
        /// <returns>scaled price</returns>
        public static decimal DownScalePrice(decimal price, decimal scaleFactor)
        {
            // A scale factor of 1.0 means uncut.
            if (scaleFactor == 1.0M)
            {
                return price;
            }
            
            return price * scaleFactor;
        }

        /// <summary>
        /// Scales price down, not parsed as money string
        /// </summary>
        /// <param name="price">price in unscaled currency</param>
        /// <returns>scaled price</returns>
        public static string DownScaleStringPrice(string price, decimal scaleFactor)
        {
            decimal priceDec = 0;
            // Text that does not parse returns "0". Parsing and output both use the current
            // culture.
            if (decimal.TryParse(price, out priceDec))
            {
                    priceDec = DownScalePrice(priceDec, scaleFactor);
            }
            return priceDec.ToString();
            
        }


        /// <summary>
        /// Scales price up from an already scaled figure
        /// </summary>
        /// <param name="price">price in scaled currency</param>
        /// <returns>unscaled price</returns>
        public static decimal UpScalePrice(decimal price, decimal scaleFactor)
        {
            // A scale factor of 1.0 means uncut.
            if (scaleFactor == 1.0M)
            {
                return price;
            }
            
            // A factor of zero throws DivideByZeroException here.
            return price / scaleFactor;
        }

         /// <summary>
        /// Scales price up, not parsed as money string
        /// </summary>
        /// <param name="price">price in unscaled currency</param>
        /// <returns>unscaled price</returns>
        public static string UpScaleStringPrice(string price, decimal scaleFactor)
        {
            decimal priceDec = 0;
            // Text that does not parse returns "0" rather than the input.
            if (decimal.TryParse(price, out priceDec))
            {
                priceDec = UpScalePrice(priceDec, scaleFactor);
            }
            return priceDec.ToString();
            
        }
    }


}
