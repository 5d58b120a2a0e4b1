namespace CyneVel.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class scaleWindowResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal scaleWindowResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CyneVel.Properties.scaleWindowResources", typeof(scaleWindowResources).Assembly);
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
        ///   Looks up a localized string similar to Deviation.
        /// </summary>
        internal static string Abweichung {
            get {
                return ResourceManager.GetString("Abweichung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter numbers..
        /// </summary>
        internal static string BitteGebenSieZahlenEin {
            get {
                return ResourceManager.GetString("BitteGebenSieZahlenEin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Row {0}: enter two different points..
        /// </summary>
        internal static string EnterDifferentPoints {
            get {
                return ResourceManager.GetString("EnterDifferentPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Row {0}: enter existing point numbers..
        /// </summary>
        internal static string EnterExistingNumber {
            get {
                return ResourceManager.GetString("EnterExistingNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Row {0}: enter a length greater than zero..
        /// </summary>
        internal static string EnterLengthGreaterZero {
            get {
                return ResourceManager.GetString("EnterLengthGreaterZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter the points in pairs..
        /// </summary>
        internal static string EnterPointsPairwise {
            get {
                return ResourceManager.GetString("EnterPointsPairwise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There must be at least one scale..
        /// </summary>
        internal static string EsMussMindestensEinMaßstabVorhandenSein {
            get {
                return ResourceManager.GetString("EsMussMindestensEinMaßstabVorhandenSein", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exactly two points have to be selected..
        /// </summary>
        internal static string ExactlyTwoPointsHaveToBeSelected {
            get {
                return ResourceManager.GetString("ExactlyTwoPointsHaveToBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string Fehler {
            get {
                return ResourceManager.GetString("Fehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scale.
        /// </summary>
        internal static string Maßstab {
            get {
                return ResourceManager.GetString("Maßstab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least one scale must not be a check scale..
        /// </summary>
        internal static string MindestensEinMaßstabMussNichtAlsKontrollma {
            get {
                return ResourceManager.GetString("MindestensEinMaßstabMussNichtAlsKontrollma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adapter and geometry points cannot be scale points..
        /// </summary>
        internal static string noAdaptersOrGeometriesAsScalePoints {
            get {
                return ResourceManager.GetString("noAdaptersOrGeometriesAsScalePoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check only.
        /// </summary>
        internal static string NurKontrolle {
            get {
                return ResourceManager.GetString("NurKontrolle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only one target scale is allowed..
        /// </summary>
        internal static string OnlyOnceTargetScale {
            get {
                return ResourceManager.GetString("OnlyOnceTargetScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target scale.
        /// </summary>
        internal static string OnlyOnceTargetScaleTitle {
            get {
                return ResourceManager.GetString("OnlyOnceTargetScaleTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point 1.
        /// </summary>
        internal static string Punkt1 {
            get {
                return ResourceManager.GetString("Punkt1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point 2.
        /// </summary>
        internal static string Punkt2 {
            get {
                return ResourceManager.GetString("Punkt2", resourceCulture);
            }
        }
    }
}
