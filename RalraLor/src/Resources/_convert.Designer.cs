namespace RalraLor.Resources {
    /// <summary>
    ///   Provides access to localized strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class _convert {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal _convert() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RalraLor.Resources._convert", typeof(_convert).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string s_1_41_1 {
            get {
                return ResourceManager.GetString("s_1_41_1", resourceCulture);
            }
        }
        
        public static string s_1_7 {
            get {
                return ResourceManager.GetString("s_1_7", resourceCulture);
            }
        }
        
        public static string s_10_9_1 {
            get {
                return ResourceManager.GetString("s_10_9_1", resourceCulture);
            }
        }
        
        public static string s_10_9_2 {
            get {
                return ResourceManager.GetString("s_10_9_2", resourceCulture);
            }
        }
        
        public static string s_11_1 {
            get {
                return ResourceManager.GetString("s_11_1", resourceCulture);
            }
        }
        
        public static string s_11_10 {
            get {
                return ResourceManager.GetString("s_11_10", resourceCulture);
            }
        }
        
        public static string s_11_2 {
            get {
                return ResourceManager.GetString("s_11_2", resourceCulture);
            }
        }
        
        public static string s_11_3 {
            get {
                return ResourceManager.GetString("s_11_3", resourceCulture);
            }
        }
        
        public static string s_11_4 {
            get {
                return ResourceManager.GetString("s_11_4", resourceCulture);
            }
        }
        
        public static string s_11_5 {
            get {
                return ResourceManager.GetString("s_11_5", resourceCulture);
            }
        }
        
        public static string s_11_6 {
            get {
                return ResourceManager.GetString("s_11_6", resourceCulture);
            }
        }
        
        public static string s_11_7 {
            get {
                return ResourceManager.GetString("s_11_7", resourceCulture);
            }
        }
        
        public static string s_11_8 {
            get {
                return ResourceManager.GetString("s_11_8", resourceCulture);
            }
        }
        
        public static string s_11_9 {
            get {
                return ResourceManager.GetString("s_11_9", resourceCulture);
            }
        }
        
        public static string s_12_1 {
            get {
                return ResourceManager.GetString("s_12_1", resourceCulture);
            }
        }
        
        public static string s_12_10 {
            get {
                return ResourceManager.GetString("s_12_10", resourceCulture);
            }
        }
        
        public static string s_12_10_1 {
            get {
                return ResourceManager.GetString("s_12_10_1", resourceCulture);
            }
        }
        
        public static string s_12_10_2 {
            get {
                return ResourceManager.GetString("s_12_10_2", resourceCulture);
            }
        }
        
        public static string s_12_11 {
            get {
                return ResourceManager.GetString("s_12_11", resourceCulture);
            }
        }
        
        public static string s_12_2 {
            get {
                return ResourceManager.GetString("s_12_2", resourceCulture);
            }
        }
        
        public static string s_12_3 {
            get {
                return ResourceManager.GetString("s_12_3", resourceCulture);
            }
        }
        
        public static string s_12_4 {
            get {
                return ResourceManager.GetString("s_12_4", resourceCulture);
            }
        }
        
        public static string s_12_5 {
            get {
                return ResourceManager.GetString("s_12_5", resourceCulture);
            }
        }
        
        public static string s_12_6 {
            get {
                return ResourceManager.GetString("s_12_6", resourceCulture);
            }
        }
        
        public static string s_12_7 {
            get {
                return ResourceManager.GetString("s_12_7", resourceCulture);
            }
        }
        
        public static string s_12_8 {
            get {
                return ResourceManager.GetString("s_12_8", resourceCulture);
            }
        }
        
        public static string s_12_8_1 {
            get {
                return ResourceManager.GetString("s_12_8_1", resourceCulture);
            }
        }
        
        public static string s_12_8_2 {
            get {
                return ResourceManager.GetString("s_12_8_2", resourceCulture);
            }
        }
        
        public static string s_12_8_3 {
            get {
                return ResourceManager.GetString("s_12_8_3", resourceCulture);
            }
        }
        
        public static string s_12_8_4 {
            get {
                return ResourceManager.GetString("s_12_8_4", resourceCulture);
            }
        }
        
        public static string s_12_8_5 {
            get {
                return ResourceManager.GetString("s_12_8_5", resourceCulture);
            }
        }
        
        public static string s_12_9 {
            get {
                return ResourceManager.GetString("s_12_9", resourceCulture);
            }
        }
        
        public static string s_12_9_1 {
            get {
                return ResourceManager.GetString("s_12_9_1", resourceCulture);
            }
        }
        
        public static string s_13_1 {
            get {
                return ResourceManager.GetString("s_13_1", resourceCulture);
            }
        }
        
        public static string s_13_1_1 {
            get {
                return ResourceManager.GetString("s_13_1_1", resourceCulture);
            }
        }
        
        public static string s_13_1_2 {
            get {
                return ResourceManager.GetString("s_13_1_2", resourceCulture);
            }
        }
        
        public static string s_13_2 {
            get {
                return ResourceManager.GetString("s_13_2", resourceCulture);
            }
        }
        
        public static string s_13_3 {
            get {
                return ResourceManager.GetString("s_13_3", resourceCulture);
            }
        }
        
        public static string s_13_3_1 {
            get {
                return ResourceManager.GetString("s_13_3_1", resourceCulture);
            }
        }
        
        public static string s_14_1 {
            get {
                return ResourceManager.GetString("s_14_1", resourceCulture);
            }
        }
        
        public static string s_14_1_1 {
            get {
                return ResourceManager.GetString("s_14_1_1", resourceCulture);
            }
        }
        
        public static string s_14_10 {
            get {
                return ResourceManager.GetString("s_14_10", resourceCulture);
            }
        }
        
        public static string s_14_11 {
            get {
                return ResourceManager.GetString("s_14_11", resourceCulture);
            }
        }
        
        public static string s_14_12 {
            get {
                return ResourceManager.GetString("s_14_12", resourceCulture);
            }
        }
        
        public static string s_14_13 {
            get {
                return ResourceManager.GetString("s_14_13", resourceCulture);
            }
        }
        
        public static string s_14_14 {
            get {
                return ResourceManager.GetString("s_14_14", resourceCulture);
            }
        }
        
        public static string s_14_15 {
            get {
                return ResourceManager.GetString("s_14_15", resourceCulture);
            }
        }
        
        public static string s_14_16 {
            get {
                return ResourceManager.GetString("s_14_16", resourceCulture);
            }
        }
        
        public static string s_14_2 {
            get {
                return ResourceManager.GetString("s_14_2", resourceCulture);
            }
        }
        
        public static string s_14_3 {
            get {
                return ResourceManager.GetString("s_14_3", resourceCulture);
            }
        }
        
        public static string s_14_4 {
            get {
                return ResourceManager.GetString("s_14_4", resourceCulture);
            }
        }
        
        public static string s_14_5 {
            get {
                return ResourceManager.GetString("s_14_5", resourceCulture);
            }
        }
        
        public static string s_14_6 {
            get {
                return ResourceManager.GetString("s_14_6", resourceCulture);
            }
        }
        
        public static string s_14_7 {
            get {
                return ResourceManager.GetString("s_14_7", resourceCulture);
            }
        }
        
        public static string s_14_8 {
            get {
                return ResourceManager.GetString("s_14_8", resourceCulture);
            }
        }
        
        public static string s_14_9 {
            get {
                return ResourceManager.GetString("s_14_9", resourceCulture);
            }
        }
        
        public static string s_14_9_1 {
            get {
                return ResourceManager.GetString("s_14_9_1", resourceCulture);
            }
        }
        
        public static string s_15_1 {
            get {
                return ResourceManager.GetString("s_15_1", resourceCulture);
            }
        }
        
        public static string s_15_26_27 {
            get {
                return ResourceManager.GetString("s_15_26_27", resourceCulture);
            }
        }
        
        public static string s_15_41_13 {
            get {
                return ResourceManager.GetString("s_15_41_13", resourceCulture);
            }
        }
        
        public static string s_16_124 {
            get {
                return ResourceManager.GetString("s_16_124", resourceCulture);
            }
        }
        
        public static string s_3_13 {
            get {
                return ResourceManager.GetString("s_3_13", resourceCulture);
            }
        }
        
        public static string s_3_35 {
            get {
                return ResourceManager.GetString("s_3_35", resourceCulture);
            }
        }
        
        public static string s_5_16 {
            get {
                return ResourceManager.GetString("s_5_16", resourceCulture);
            }
        }
        
        public static string s_5_24 {
            get {
                return ResourceManager.GetString("s_5_24", resourceCulture);
            }
        }
        
        public static string s_5_27 {
            get {
                return ResourceManager.GetString("s_5_27", resourceCulture);
            }
        }
        
        public static string s_5_31 {
            get {
                return ResourceManager.GetString("s_5_31", resourceCulture);
            }
        }
        
        public static string s_6_31_4 {
            get {
                return ResourceManager.GetString("s_6_31_4", resourceCulture);
            }
        }
        
        public static string s_7_14_1 {
            get {
                return ResourceManager.GetString("s_7_14_1", resourceCulture);
            }
        }
    }
}
