namespace RENDALOR.TelteRa.Grasshopper1.Resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ParameterFormatting {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ParameterFormatting() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("RENDALOR.TelteRa.Grasshopper1.Resources.ParameterFormatting", typeof(ParameterFormatting).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string ExpandSymbol {
            get {
                return ResourceManager.GetString("ExpandSymbol", resourceCulture);
            }
        }

        public static string ListPrefix {
            get {
                return ResourceManager.GetString("ListPrefix", resourceCulture);
            }
        }

        public static string ListSuffix {
            get {
                return ResourceManager.GetString("ListSuffix", resourceCulture);
            }
        }

        public static string Mandatory {
            get {
                return ResourceManager.GetString("Mandatory", resourceCulture);
            }
        }

        public static string ObsoletePrefix {
            get {
                return ResourceManager.GetString("ObsoletePrefix", resourceCulture);
            }
        }

        public static string Optional {
            get {
                return ResourceManager.GetString("Optional", resourceCulture);
            }
        }

        public static string TreePrefix {
            get {
                return ResourceManager.GetString("TreePrefix", resourceCulture);
            }
        }

        public static string TreeSuffix {
            get {
                return ResourceManager.GetString("TreeSuffix", resourceCulture);
            }
        }
    }
}
