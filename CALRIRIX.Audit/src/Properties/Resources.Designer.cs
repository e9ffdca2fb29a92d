namespace CALRIRIX.Audit.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("CALRIRIX.Audit.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Drawing.Bitmap reload_hover {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("reload_hover"); }
        }
        
        internal static global::System.Drawing.Bitmap reload_normal {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("reload_normal"); }
        }
        
        internal static global::System.Drawing.Bitmap reload_pressed {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("reload_pressed"); }
        }
    }
}
