namespace CyneVel.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TwoDControlResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TwoDControlResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CyneVel.Properties.TwoDControlResources", typeof(TwoDControlResources).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2D situation image.
        /// </summary>
        internal static string DSituationBild {
            get {
                return ResourceManager.GetString("DSituationBild", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (not oriented).
        /// </summary>
        internal static string NotOriented {
            get {
                return ResourceManager.GetString("NotOriented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (oriented).
        /// </summary>
        internal static string Oriented {
            get {
                return ResourceManager.GetString("Oriented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a point in the tree view..
        /// </summary>
        internal static string TwoDUserControl_ResetManualPoint_OnClick_PleaseSelectAPointInTheTreeView {
            get {
                return ResourceManager.GetString("TwoDUserControl_ResetManualPoint_OnClick_PleaseSelectAPointInTheTreeView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comparison project:.
        /// </summary>
        internal static string comparisonProject {
            get {
                return ResourceManager.GetString("comparisonProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to image.
        /// </summary>
        internal static string image {
            get {
                return ResourceManager.GetString("image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The image is not oriented..
        /// </summary>
        internal static string imageNotOriented {
            get {
                return ResourceManager.GetString("imageNotOriented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The image file cannot be read..
        /// </summary>
        internal static string invalidImageFormat {
            get {
                return ResourceManager.GetString("invalidImageFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The image file was not found..
        /// </summary>
        internal static string invalidImagePath {
            get {
                return ResourceManager.GetString("invalidImagePath", resourceCulture);
            }
        }
    }
}
