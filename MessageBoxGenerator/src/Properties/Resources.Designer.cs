namespace MessageBoxGenerator.Properties {
    using System.Reflection;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.ResXFileCodeGenerator", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   <para>
        ///  Returns the cached ResourceManager instance used by this class.
        ///</para>
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MessageBoxGenerator.Properties.Resources", typeof(Resources).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   <para>
        ///  Overrides the current thread's CurrentUICulture property for all
        ///  resource lookups using this strongly typed resource class.
        ///</para>
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   <para>
        ///  Look up a localized string similar to Abort.
        ///</para>
        /// </summary>
        internal static string BUTTON_TEXT_ABORT {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_ABORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   <para>
        ///  Look up a localized string similar to Cancel.
        ///</para>
        /// </summary>
        internal static string BUTTON_TEXT_CANCEL {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   <para>
        ///  Look up a localized string similar to Ignore.
        ///</para>
        /// </summary>
        internal static string BUTTON_TEXT_IGNORE {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_IGNORE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   <para>
        ///  Look up a localized string similar to No.
        ///</para>
        /// </summary>
        internal static string BUTTON_TEXT_NO {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_NO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   <para>
        ///  Look up a localized string similar to OK.
        ///</para>
        /// </summary>
        internal static string BUTTON_TEXT_OK {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   <para>
        ///  Look up a localized string similar to Retry.
        ///</para>
        /// </summary>
        internal static string BUTTON_TEXT_RETRY {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_RETRY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   <para>
        ///  Look up a localized string similar to Yes.
        ///</para>
        /// </summary>
        internal static string BUTTON_TEXT_YES {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_YES", resourceCulture);
            }
        }
    }
}
