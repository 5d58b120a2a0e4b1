/*
 * Provides the coordinate-system strings as static properties, each looking up one fixed key in a
 * single resource set named CyneVel.Properties.coordinateSystemResources in this assembly. Every
 * getter goes through the ResourceManager property, which builds the manager on first use and
 * keeps it in a static field. Each getter also passes the shared resourceCulture, so one Culture
 * setting governs every lookup. Nothing is cached beyond the manager, so each read does a fresh
 * lookup and reflects a Culture change at once. A key missing from every culture in the fallback
 * chain yields null rather than an exception.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
namespace CyneVel.Properties
{
    [CompilerGenerated, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal class coordinateSystemResources
    {
        /// <summary>
        /// Culture used by every lookup in this class; while it is null, ResourceManager falls back
        /// to the current thread's UI culture, so the strings follow the application language
        /// unless Culture is set explicitly.
        /// </summary>
        private static System.Globalization.CultureInfo resourceCulture;
        /// <summary>
        /// Holds the single manager once the ResourceManager getter has created it; null until the
        /// first property read.
        /// </summary>
        private static ResourceManager resourceMan;
        /// <summary>
        /// The key starts with a digit, which a C# identifier cannot, so the property name carries
        /// a leading underscore while the lookup still uses "321_alignment"; renaming the property
        /// must not change that string.
        /// </summary>
        internal static string _321_alignment
        {
            get
            {
                // Reads through the ResourceManager property rather than the field, so the manager
                // is created if this is the first string requested from the class.
                return coordinateSystemResources.ResourceManager.GetString("321_alignment", resourceCulture);
            }
        }
        internal static string adjust_scale
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("adjust_scale", resourceCulture);
            }
        }
        internal static string apply
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("apply", resourceCulture);
            }
        }
        internal static string axis
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("axis", resourceCulture);
            }
        }
        internal static string axis_plane
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("axis_plane", resourceCulture);
            }
        }
        internal static string axis1
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("axis1", resourceCulture);
            }
        }
        internal static string axis2
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("axis2", resourceCulture);
            }
        }
        internal static string axis3
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("axis3", resourceCulture);
            }
        }
        internal static string axis4
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("axis4", resourceCulture);
            }
        }
        internal static string axis5
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("axis5", resourceCulture);
            }
        }
        internal static string axis6
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("axis6", resourceCulture);
            }
        }
        internal static string cancel
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("cancel", resourceCulture);
            }
        }
        internal static string coord_from_file
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("coord_from_file", resourceCulture);
            }
        }
        internal static string DeviationsCoord
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("DeviationsCoord", resourceCulture);
            }
        }
        internal static string EnterExistingPoint
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("EnterExistingPoint", resourceCulture);
            }
        }
        internal static string EnterNumber
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("EnterNumber", resourceCulture);
            }
        }
        /// <summary>
        /// Setting a specific culture makes later reads of every string here use that culture's
        /// resources, falling back through parent cultures to the neutral set; setting it back to
        /// null restores the UI-culture behaviour.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return coordinateSystemResources.resourceCulture;
            }
            set
            {
                coordinateSystemResources.resourceCulture = value;
            }
        }
        internal static string load_from_file
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("load_from_file", resourceCulture);
            }
        }
        internal static string MaximumError
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("MaximumError", resourceCulture);
            }
        }
        internal static string origin
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("origin", resourceCulture);
            }
        }
        internal static string plane
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("plane", resourceCulture);
            }
        }
        internal static string point_already_present
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("point_already_present", resourceCulture);
            }
        }
        internal static string point_not_exist
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("point_not_exist", resourceCulture);
            }
        }
        internal static string ref_trans_rot
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("ref_trans_rot", resourceCulture);
            }
        }
        internal static string Result
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("Result", resourceCulture);
            }
        }
        internal static string SelectOnce
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("SelectOnce", resourceCulture);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is created lazily on the first access from any property and then
                // reused; its base name must equal the embedded resource's full name, otherwise
                // MissingManifestResourceException is raised by the first GetString call, not by
                // this constructor.
                if (object.ReferenceEquals(coordinateSystemResources.resourceMan, null))
                {
                    ResourceManager resourceManager = new ResourceManager("CyneVel.Properties.coordinateSystemResources", typeof(coordinateSystemResources).Assembly);
                    coordinateSystemResources.resourceMan = resourceManager;
                }
                return coordinateSystemResources.resourceMan;
            }
        }
        internal static string TotalError
        {
            get
            {
                return coordinateSystemResources.ResourceManager.GetString("TotalError", resourceCulture);
            }
        }
        /// <summary>
        /// Internal constructor; every member is static, so no instance is needed to read the
        /// strings.
        /// </summary>
        internal coordinateSystemResources()
        {
        }
    }
}
