/*
 * Holds two independent classes that supply window texts, ErrorWindow and SettingsWindow, each
 * reading string entries by fixed keys from its own resource set, CyneVel.Properties.ErrorWindow
 * and CyneVel.Properties.SettingsWindow. Each class keeps its own static ResourceManager, created
 * on the first property read, and its own culture field. Setting ErrorWindow.Culture therefore
 * leaves SettingsWindow lookups unchanged, and both must be set to switch both. Both classes have
 * a Title property with the same key; it resolves to different texts because each lookup goes to a
 * different resource set. A key absent from a set's fallback chain returns null.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
namespace CyneVel.Properties
{
    [CompilerGenerated, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal class ErrorWindow
    {
        /// <summary>
        /// Culture for ErrorWindow lookups only; null means the current UI culture is used.
        /// </summary>
        private static System.Globalization.CultureInfo resourceCulture;
        /// <summary>
        /// Cache for the ErrorWindow manager, filled by the ResourceManager getter.
        /// </summary>
        private static ResourceManager resourceMan;
        internal static string but_Cancel
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("but_Cancel", ErrorWindow.resourceCulture);
            }
        }
        /// <summary>
        /// Assigning here affects every ErrorWindow property read afterwards, since each getter
        /// passes this field on every call.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return ErrorWindow.resourceCulture;
            }
            set
            {
                ErrorWindow.resourceCulture = value;
            }
        }
        internal static string but_SaveAs
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("but_SaveAs", ErrorWindow.resourceCulture);
            }
        }
        internal static string but_SendDirect
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("but_SendDirect", ErrorWindow.resourceCulture);
            }
        }
        internal static string but_SendMail
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("but_SendMail", ErrorWindow.resourceCulture);
            }
        }
        internal static string ConnectionFailed
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("ConnectionFailed", ErrorWindow.resourceCulture);
            }
        }
        internal static string lab_BottomString
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("lab_BottomString", ErrorWindow.resourceCulture);
            }
        }
        internal static string lab_Company
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("lab_Company", ErrorWindow.resourceCulture);
            }
        }
        internal static string lab_EMail
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("lab_EMail", ErrorWindow.resourceCulture);
            }
        }
        internal static string lab_Name
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("lab_Name", ErrorWindow.resourceCulture);
            }
        }
        internal static string lab_Phone
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("lab_Phone", ErrorWindow.resourceCulture);
            }
        }
        internal static string lab_TopString
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("lab_TopString", ErrorWindow.resourceCulture);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // First access creates the manager for the ErrorWindow set; later accesses return
                // the stored instance, so the base name below is resolved only once.
                if (object.ReferenceEquals(ErrorWindow.resourceMan, null))
                {
                    ResourceManager resourceManager = new ResourceManager("CyneVel.Properties.ErrorWindow", typeof(ErrorWindow).Assembly);
                    ErrorWindow.resourceMan = resourceManager;
                }
                return ErrorWindow.resourceMan;
            }
        }
        internal static string SendAutomatically
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("SendAutomatically", ErrorWindow.resourceCulture);
            }
        }
        internal static string SendingError
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("SendingError", ErrorWindow.resourceCulture);
            }
        }
        internal static string SendingSuccess
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("SendingSuccess", ErrorWindow.resourceCulture);
            }
        }
        internal static string SendToWebsite
        {
            get
            {
                return ErrorWindow.ResourceManager.GetString("SendToWebsite", ErrorWindow.resourceCulture);
            }
        }
        internal static string Title
        {
            get
            {
                // Same key as SettingsWindow.Title, but read from the ErrorWindow set, so the two
                // titles stay separate.
                return ErrorWindow.ResourceManager.GetString("Title", ErrorWindow.resourceCulture);
            }
        }
        internal ErrorWindow()
        {
        }
    }
    /// <summary>
    /// Supplies the settings dialog texts with the same structure as ErrorWindow but with its own
    /// static state, so its culture and manager are unaffected by ErrorWindow.
    /// </summary>
    [CompilerGenerated, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal class SettingsWindow
    {
        /// <summary>
        /// Independent of ErrorWindow.resourceCulture despite the same name, because static fields
        /// belong to their declaring class.
        /// </summary>
        private static System.Globalization.CultureInfo resourceCulture;
        private static ResourceManager resourceMan;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // Unqualified names here refer to this class's own static fields, so the check and
                // the assignment touch only SettingsWindow's cache.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager resourceManager = new ResourceManager("CyneVel.Properties.SettingsWindow", typeof(SettingsWindow).Assembly);
                    resourceMan = resourceManager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string but_OK
        {
            get
            {
                // Inside this class the simple name ResourceManager names both the property and
                // the System.Resources type; since GetString is an instance method, the call binds
                // to the property, so every getter goes through the lazily built manager.
                return ResourceManager.GetString("but_OK", resourceCulture);
            }
        }

        internal static string check_BlackOnWhiteCodedTarget
        {
            get
            {
                return ResourceManager.GetString("check_BlackOnWhiteCodedTarget", resourceCulture);
            }
        }

        internal static string check_ComputeStandardDeviations
        {
            get
            {
                return ResourceManager.GetString("check_ComputeStandardDeviations", resourceCulture);
            }
        }

        internal static string check_DetectRingCodedTarget
        {
            get
            {
                return ResourceManager.GetString("check_DetectRingCodedTarget", resourceCulture);
            }
        }

        internal static string check_DetectStandardCodedTarget
        {
            get
            {
                return ResourceManager.GetString("check_DetectStandardCodedTarget", resourceCulture);
            }
        }

        internal static string check_UseMomentBasedEllipseDetection
        {
            get
            {
                return ResourceManager.GetString("check_UseMomentBasedEllipseDetection", resourceCulture);
            }
        }

        internal static string combo_Basic
        {
            get
            {
                return ResourceManager.GetString("combo_Basic", resourceCulture);
            }
        }

        internal static string combo_ImprovedPrecision
        {
            get
            {
                return ResourceManager.GetString("combo_ImprovedPrecision", resourceCulture);
            }
        }

        internal static string combo_MaxPrecision
        {
            get
            {
                return ResourceManager.GetString("combo_MaxPrecision", resourceCulture);
            }
        }

        internal static string combo_Robust
        {
            get
            {
                return ResourceManager.GetString("combo_Robust", resourceCulture);
            }
        }

        internal static string lab_EllipseResiduum
        {
            get
            {
                return ResourceManager.GetString("lab_EllipseResiduum", resourceCulture);
            }
        }

        internal static string lab_Faster
        {
            get
            {
                return ResourceManager.GetString("lab_Faster", resourceCulture);
            }
        }

        internal static string lab_MaxCutDistance
        {
            get
            {
                return ResourceManager.GetString("lab_MaxCutDistance", resourceCulture);
            }
        }

        /// <summary>
        /// Lookups compare keys case-sensitively by default, so the key string here must keep
        /// exactly the spelling and casing of the resource entry.
        /// </summary>
        internal static string lab_MinOberservations
        {
            get
            {
                return ResourceManager.GetString("lab_MinOberservations", resourceCulture);
            }
        }

        internal static string lab_MoreSensitive
        {
            get
            {
                return ResourceManager.GetString("lab_MoreSensitive", resourceCulture);
            }
        }

        internal static string lab_PreferredCalibration
        {
            get
            {
                return ResourceManager.GetString("lab_PreferredCalibration", resourceCulture);
            }
        }

        internal static string Title
        {
            get
            {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        /// <summary>
        /// Internal constructor; every member is static, so the texts are read without creating an
        /// instance.
        /// </summary>
        internal SettingsWindow()
        {
        }
    }
}
