namespace Positions {
    using System;
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resource1 {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        internal Resource1() {
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Positions.Resource1", typeof(Resource1).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static System.Drawing.Bitmap _2007_12_21___Collapse_All {
            get {
                object obj = ResourceManager.GetObject("_2007_12_21___Collapse_All", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2007_12_21___Collapse_All___Down {
            get {
                object obj = ResourceManager.GetObject("_2007_12_21___Collapse_All___Down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2007_12_21___Collapse_All___Lit {
            get {
                object obj = ResourceManager.GetObject("_2007_12_21___Collapse_All___Lit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2007_12_21___Expand_All {
            get {
                object obj = ResourceManager.GetObject("_2007_12_21___Expand_All", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2007_12_21___Expand_All___Down {
            get {
                object obj = ResourceManager.GetObject("_2007_12_21___Expand_All___Down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2007_12_21___Expand_All___Lit {
            get {
                object obj = ResourceManager.GetObject("_2007_12_21___Expand_All___Lit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_01_29___Group_Down {
            get {
                object obj = ResourceManager.GetObject("_2008_01_29___Group_Down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_01_29___Group_Lit {
            get {
                object obj = ResourceManager.GetObject("_2008_01_29___Group_Lit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_01_29___Group_Unlit {
            get {
                object obj = ResourceManager.GetObject("_2008_01_29___Group_Unlit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_01_29___Ungroup_Down {
            get {
                object obj = ResourceManager.GetObject("_2008_01_29___Ungroup_Down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_01_29___Ungroup_Lit {
            get {
                object obj = ResourceManager.GetObject("_2008_01_29___Ungroup_Lit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_01_29___Ungroup_Unlit {
            get {
                object obj = ResourceManager.GetObject("_2008_01_29___Ungroup_Unlit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_03_13___50_50___Down {
            get {
                object obj = ResourceManager.GetObject("2008-03-13 - 50-50 - Down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_03_13___50_50___Up___Lit {
            get {
                object obj = ResourceManager.GetObject("2008-03-13 - 50-50 - Up - Lit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_03_13___50_50___Up___Unlit {
            get {
                object obj = ResourceManager.GetObject("2008-03-13 - 50-50 - Up - Unlit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_03_13___Open_Positions___Down {
            get {
                object obj = ResourceManager.GetObject("2008-03-13 - Open Positions - Down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_03_13___Open_Positions___Up___Lit {
            get {
                object obj = ResourceManager.GetObject("2008-03-13 - Open Positions - Up - Lit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_03_13___Open_Positions___Up___Unlit {
            get {
                object obj = ResourceManager.GetObject("2008-03-13 - Open Positions - Up - Unlit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_03_13___Orders_to_Open___Down {
            get {
                object obj = ResourceManager.GetObject("2008-03-13 - Orders to Open - Down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_03_13___Orders_to_Open___Up___Lit {
            get {
                object obj = ResourceManager.GetObject("2008-03-13 - Orders to Open - Up - Lit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap _2008_03_13___Orders_to_Open___Up___Unlit {
            get {
                object obj = ResourceManager.GetObject("2008-03-13 - Orders to Open - Up - Unlit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Currency_Converter_Lit {
            get {
                object obj = ResourceManager.GetObject("Currency Converter Lit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Currency_Converter_Unlit {
            get {
                object obj = ResourceManager.GetObject("Currency Converter Unlit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap refreshButton_Depressed {
            get {
                object obj = ResourceManager.GetObject("refreshButton_Depressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap refreshButton_Highlit {
            get {
                object obj = ResourceManager.GetObject("refreshButton_Highlit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap refreshButton_Normal {
            get {
                object obj = ResourceManager.GetObject("refreshButton_Normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
