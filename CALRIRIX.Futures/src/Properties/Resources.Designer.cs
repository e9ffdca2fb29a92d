namespace CALRIRIX.Futures.Properties {
    using System;

    /// <summary>The part's images (blank placeholders).</summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("CALRIRIX.Futures.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static System.Drawing.Bitmap BuyArrow_Active {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("BuyArrow_Active", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap SellArrow_Active {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SellArrow_Active", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap ProceedButtonRedUp_down {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ProceedButtonRedUp_down", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap ProceedButtonRedUp_lit {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ProceedButtonRedUp_lit", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap ProceedButtonRedUp_Unlit {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ProceedButtonRedUp_Unlit", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap ProceedButton_Down {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ProceedButton_Down", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap ProceedButtonUp_Lit {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ProceedButtonUp_Lit", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap ProceedButtonUp_Unlit {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ProceedButtonUp_Unlit", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap CancelButton_Down {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CancelButton_Down", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap CancelButtonUp_Lit {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CancelButtonUp_Lit", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap CancelButtonUp_Unlit {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CancelButtonUp_Unlit", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap ProceedButtonGreen_Down {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ProceedButtonGreen_Down", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap ProceedButtonGreen_UpLit {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ProceedButtonGreen_UpLit", resourceCulture)));
            }
        }

        public static System.Drawing.Bitmap ProceedButtonGreenUp_Unlit {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ProceedButtonGreenUp_Unlit", resourceCulture)));
            }
        }
    }
}
