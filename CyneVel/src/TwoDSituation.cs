using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using CoreObjects;

namespace CyneVel
{
    /// <summary>
    /// MDI child window with the 2D view of one image; the view sets the window's title.
    /// </summary>
    public class TwoDSituation : Form
    {
        /// <summary>
        /// The hosted 2D view.
        /// </summary>
        public TwoDUserControl TwoDControl { get; }

        /// <summary>
        /// The 2D view of images[pictureNumber]; compare: the images belong to a compared second
        /// project.
        /// </summary>
        public TwoDSituation(MDIParent parent, ImagesList images, Points3DList points3D, int pictureNumber, bool compare)
        {
            MdiParent = parent;
            Icon = parent.Icon;
            Width = 900;
            Height = 650;
            TwoDControl = new TwoDUserControl { parentForm = this, images = images, points3D = points3D, pictureNumber = pictureNumber, comparePicture = compare };
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = TwoDControl });
            // The view draws for its canvas size, which it has once it is loaded (after the first
            // layout); later loads (a recreated window handle) must not draw it again.
            RoutedEventHandler loaded = null;
            loaded = (s, e) =>
            {
                TwoDControl.Loaded -= loaded;
                TwoDControl.UpdateContent();
                // Set after the first drawing, which empties the status bar, so that its notice
                // stays visible.
                if (compare)
                    TwoDControl.IsCompareImage = true;
            };
            TwoDControl.Loaded += loaded;
            FormClosed += (s, e) => TwoDControl.DestroyAssociatedCanvas();
        }
    }
}
