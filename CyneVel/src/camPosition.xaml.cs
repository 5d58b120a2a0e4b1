/*
 * Lets the user edit camera positions and a look-at target, then rebuilds the bundle's images so
 * that each oriented camera aims at that target. The constructor copies each image's translation
 * into an editable CameraPos list and adds one default target, and both lists are bound to grids.
 * On the button click, a rotation is built for each oriented camera from the edited values. The
 * bundle's points and images are then replaced, and the list is reloaded from the bundle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SharedDataStructures;
using System.Windows.Media.Media3D;
using CoreObjects;

namespace CyneVel
{
    /// <summary>
    /// Interaktionslogik für CamPos.xaml
    /// </summary>
    public partial class CamPos : Window
    {
        /// <summary>
        /// Holds one entry per bundle image, in the order the bundle lists them, taken from the
        /// translation part of each homogeneous matrix.
        /// </summary>
        private List<CameraPos> CameraPositions;
        private List<LookAtPoint> PointPositions;
        private BundleView bundle;

        public CamPos(BundleView _b)
        {
            CameraPositions = new List<CameraPos>();
            PointPositions = new List<LookAtPoint>();
            this.InitializeComponent();
            this.bundle = _b;
            this.imgs.ItemsSource = CameraPositions;
            foreach (CoreObjects.Image img in bundle.images)
            {
                CameraPositions.Add(new CameraPos()
                {
                    X = img.homogenousMatrix.OffsetX,
                    Y = img.homogenousMatrix.OffsetY,
                    Z = img.homogenousMatrix.OffsetZ,
                    oriented = img.Oriented,
                    LookingAt = 0
                });
            }
            // Only element 0 is read on click, so this list must keep at least one entry.
            PointPositions.Add(new LookAtPoint()
                {
                    X = 0,
                    Y = 500,
                    Z = 1000
            });
            this.pts.ItemsSource = PointPositions;
        }

        private void ButtonBase_OnClick(object _sender, RoutedEventArgs _e)
        {
            List<Points3DSerializable> p3d = new List<Points3DSerializable>();
            Points3DSerializable myPoint = new Points3DSerializable();
            myPoint.HomogenousMatrix.OffsetX = PointPositions[0].X;
            myPoint.HomogenousMatrix.OffsetY = PointPositions[0].Y;
            myPoint.HomogenousMatrix.OffsetZ = PointPositions[0].Z;
            p3d.Add(myPoint);
            List<ImageSerialize> ims = new List<ImageSerialize>();
            // Cameras that are not oriented are skipped, so they are left out of the image list
            // passed to getImages.
            for (int i = 0; i < CameraPositions.Count; i++)
            {
                if (CameraPositions[i].oriented)
                {
                    ImageSerialize image = new ImageSerialize();
                    image.Points2DList = new List<Points2DSerialize>(); //we need to create this so it does not crash

                    Point3D campos = new Point3D(CameraPositions[i].X, CameraPositions[i].Y, CameraPositions[i].Z);

                    // The view direction is the unit vector from the camera to the target; a
                    // camera placed on the target gives a zero vector and looks along Z instead.
                    Vector3D lookingat1 = Point3D.Subtract(new Point3D(PointPositions[0].X, PointPositions[0].Y, PointPositions[0].Z), campos);
                    if (lookingat1.Length == 0) lookingat1 = new Vector3D(0, 0, 1);
                    lookingat1.Normalize();
                    // The right axis is (0,-1,0) x view; when the view is parallel to the Y axis
                    // the cross product is zero and the X axis is taken instead. For example, a
                    // camera at (0,0,0) aiming at (0,500,1000) would get a view direction of about
                    // (0, 0.447, 0.894).
                    Vector3D dreh1 = Vector3D.CrossProduct(new Vector3D(0, -1, 0), lookingat1);
                    if (dreh1.Length == 0) dreh1 = new Vector3D(1, 0, 0);
                    dreh1.Normalize();
                    // Up is view × right, so the three axes are unit length and at right angles.
                    // For the view (0, 0.447, 0.894), right becomes (-1, 0, 0) and up becomes (0,
                    // -0.894, 0.447).
                    Vector3D ups1 = Vector3D.CrossProduct(lookingat1, dreh1);

                    // The rows are right, up and view, and the fourth row holds the camera
                    // position as the translation. OffsetX/Y/Z later return that same position.
                    image.HomogenousMatrix = new Matrix3D(dreh1.X, dreh1.Y, dreh1.Z, 0.0, 
                        ups1.X, ups1.Y, ups1.Z, 0.0, 
                        lookingat1.X, lookingat1.Y, lookingat1.Z, 0.0,
                        CameraPositions[i].X, CameraPositions[i].Y, CameraPositions[i].Z, 1.0);
                    
                    image.Oriented = CameraPositions[i].oriented;
                    ims.Add(image);
                }
            }
            // The existing 3D points are cleared, then the single target is handed over as the new
            // point list, together with a single default camera.
            this.bundle.points3D.Clear();
            this.bundle.getPoints(p3d);
            List<CameraSerialize> cams = new List<CameraSerialize>();
            cams.Add(new CameraSerialize());
            this.bundle.getImages(ims,cams);
            this.bundle.NeedToSave = true;
            // The list is rebuilt from bundle.images after getImages, so the grid shows what the
            // bundle holds now, not the edited values.
            CameraPositions.Clear();
            foreach (CoreObjects.Image img in bundle.images)
            {
                CameraPositions.Add(new CameraPos()
                {
                    X = img.homogenousMatrix.OffsetX,
                    Y = img.homogenousMatrix.OffsetY,
                    Z = img.homogenousMatrix.OffsetZ,
                    oriented = img.Oriented,
                    LookingAt = 0
                });
            }
            // A plain List sends no change notifications, so the ItemsSource is reset to make each
            // grid read it again.
            this.imgs.ItemsSource = null;
            this.imgs.ItemsSource = CameraPositions;

            this.pts.ItemsSource = null;
            this.pts.ItemsSource = PointPositions;
        }
    }
    public class CameraPos
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public bool oriented { get; set; }
        public int LookingAt { get; set; }
    }
    public class LookAtPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
