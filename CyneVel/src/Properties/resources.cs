/*
 * Exposes the application's images, an icon and one text through static properties that fetch each
 * entry by a fixed key from the resource set CyneVel.Properties.Resources. Image and icon getters
 * call GetObject and cast the result to Bitmap or Icon, so an entry stored as another type raises
 * InvalidCastException on read, and a missing key yields null. The culture set through Culture and
 * the lazily built ResourceManager are shared static state that every getter uses.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
namespace CyneVel.Properties
{
    [CompilerGenerated, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal class Resources
    {

        /// <summary>
        /// Null by default, which makes lookups use the current UI culture; changed only through
        /// Culture.
        /// </summary>
        private static System.Globalization.CultureInfo resourceCulture;
        private static ResourceManager resourceMan;
        internal static Bitmap about_img
        {
           get
            {
                // The cast is a plain reference cast: null passes through when the key is absent,
                // and only an entry that really is a Bitmap passes.
                return (Bitmap)Resources.ResourceManager.GetObject("about_img", Resources.resourceCulture);
            }
        }
        internal static Bitmap angle
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("angle", Resources.resourceCulture);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return Resources.resourceCulture;
            }
            set
            {
                Resources.resourceCulture = value;
            }
        }
        internal static Bitmap Copy
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("Copy", Resources.resourceCulture);
            }
        }
        internal static Bitmap deformation2
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("deformation2", Resources.resourceCulture);
            }
        }
        internal static Bitmap delete
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("delete", Resources.resourceCulture);
            }
        }
        internal static Bitmap getPoints
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("getPoints", Resources.resourceCulture);
            }
        }
        internal static Icon QuabeBex
        {
            get
            {
                // Cast to Icon rather than Bitmap, so the entry under this key must be stored as
                // an icon for the read to succeed.
                return (Icon)Resources.ResourceManager.GetObject("QuabeBex", Resources.resourceCulture);
            }
        }
        internal static string Lizenzbedingungen_Viewer
        {
            get
            {
                // The only text entry in this class, read with GetString, so it yields a string
                // and needs no cast.
                return Resources.ResourceManager.GetString("Lizenzbedingungen_Viewer", Resources.resourceCulture);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // Built on first access and stored in resourceMan, so all getters share one
                // manager.
                if (object.ReferenceEquals(Resources.resourceMan, null))
                {
                    ResourceManager resourceManager = new ResourceManager("CyneVel.Properties.Resources", typeof(Resources).Assembly);
                    Resources.resourceMan = resourceManager;
                }
                return Resources.resourceMan;
            }
        }
        internal static Bitmap planeDirectionCut
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("planeDirectionCut", Resources.resourceCulture);
            }
        }
        internal static Bitmap planePointProjection
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("planePointProjection", Resources.resourceCulture);
            }
        }
        internal static Bitmap RepeatHS
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("RepeatHS", Resources.resourceCulture);
            }
        }
        internal static Bitmap setPoints
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("setPoints", Resources.resourceCulture);
            }
        }
        internal Resources()
        {
        }
    }
}
