namespace MLCustomList {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class ScrollBarImages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ScrollBarImages() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MLCustomList.ScrollBarImages", typeof(ScrollBarImages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap scrollbar_hori_arrows_left_off {
            get {
                object obj = ResourceManager.GetObject("scrollbar_hori_arrows_left_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap scrollbar_hori_arrows_left_on {
            get {
                object obj = ResourceManager.GetObject("scrollbar_hori_arrows_left_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap scrollbar_hori_arrows_right_off {
            get {
                object obj = ResourceManager.GetObject("scrollbar_hori_arrows_right_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap scrollbar_hori_arrows_right_on {
            get {
                object obj = ResourceManager.GetObject("scrollbar_hori_arrows_right_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap scrollbar_hori_background {
            get {
                object obj = ResourceManager.GetObject("scrollbar_hori_background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap scrollbar_vert_arrows_down_off {
            get {
                object obj = ResourceManager.GetObject("scrollbar_vert_arrows_down_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap scrollbar_vert_arrows_down_on {
            get {
                object obj = ResourceManager.GetObject("scrollbar_vert_arrows_down_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap scrollbar_vert_arrows_up_off {
            get {
                object obj = ResourceManager.GetObject("scrollbar_vert_arrows_up_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap scrollbar_vert_arrows_up_on {
            get {
                object obj = ResourceManager.GetObject("scrollbar_vert_arrows_up_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap scrollbar_vert_background {
            get {
                object obj = ResourceManager.GetObject("scrollbar_vert_background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
