using System.Windows.Forms;
using CoreObjects;

namespace CyneVel
{
    /// <summary>
    /// Base of the tool windows: an MDI child of the main window that works on its project.
    /// </summary>
    public class windowTemplateTool : Form
    {
        public MDIParent MDIParentForm;
        public BundleView BundleViewData;

        /// <summary>
        /// Only for the Windows Forms designer.
        /// </summary>
        public windowTemplateTool()
        {
        }

        public windowTemplateTool(MDIParent p)
        {
            MDIParentForm = p;
            BundleViewData = p.BundleViewData;
            MdiParent = p;
        }
    }
}
