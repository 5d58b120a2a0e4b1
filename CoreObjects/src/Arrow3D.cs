/*
 * Builds a 3D arrow from three parts made from shared templates: a cylinder shaft, a cone tip and
 * a disk that caps the cone's base. The parts are laid out along a local +Y axis, then turned and
 * moved onto the span from startPoint to endPoint. The constructor calls Update, which stores the
 * points (swapped when inverted), sets the material and a length label, and runs the full
 * Arrow3DTransform. The other Arrow3DTransform overloads feed that full version with stored points
 * or factors. Its first run creates every part transform, and later runs edit those same objects
 * in place. SelectArrow, ResetBrush, SetMaterialNull and Show switch the parts between the shared
 * arrowMaterial, the selection material and no material.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows;

namespace CoreObjects
{
    /// <summary>
    /// An ArrowVisual3D.
    /// </summary>
    public abstract class Arrow3D : ModelVisual3D
    {
        /// <summary>
        /// Tail and tip of the arrow after any inversion; the full Arrow3DTransform overwrites both
        /// on each call.
        /// </summary>
        public Point3D startPoint;
        public Point3D endPoint;
        /// <summary>
        /// startPoint plus lengthFactor times the start-to-end vector; e.g. start (0,0,0), end
        /// (10,0,0) and factor 0.5 give (5,0,0).
        /// </summary>
        public Point3D scaledEndPoint;
 
        public Cone3D arrowHead;
        public Cylinder3D arrowBody;
        public Disk3D arrowDisk;
        public System.Windows.Controls.TextBlock arrowLabel;
        /// <summary>
        /// One material shared by all three parts; ResetBrush reapplies it, so a brush set here
        /// survives selection changes.
        /// </summary>
        public System.Windows.Media.Media3D.DiffuseMaterial arrowMaterial = new System.Windows.Media.Media3D.DiffuseMaterial();
        /// <summary>
        /// Thickness unit: the shaft radius is width * widthFactor / 2, the cone and disk radius is
        /// width * widthFactor, and the cone is twice that long.
        /// </summary>
        private const int width = 5;

        /// <summary>
        /// Made on the first construction and kept for all later arrows; each new part is built
        /// from the geometry in their Content.
        /// </summary>
        private static Cone3D coneMeshTemplate;
        private static Cylinder3D cylinderMeshTemplate;
        private static Disk3D diskMeshTemplate;

        /// <summary>
        /// Last factors given to the full Arrow3DTransform, reused by the overloads that omit them.
        /// </summary>
        private double lengthFactor = 1;
        private double widthFactor = 1;
        private Color labelColor = Colors.DarkGreen;
        public bool invert=false;

        //The transform group that needs to be changed only if the vector changes, either in position or in direction. 

        //arrowBody

        private ScaleTransform3D arrowBodyScaleTransform = null;
        private TranslateTransform3D arrowBodyTranslateTransform = null;
        private Transform3DGroup arrowBodyTransform = null;


        //arrowHead

        private ScaleTransform3D arrowHeadScaleTransform = null;
        private TranslateTransform3D arrowHeadTranslateTransform = null;
        private Transform3DGroup arrowHeadTransform = null;


        //arrowDisk 

        private ScaleTransform3D arrowDiskScaleTransform = null;
        private TranslateTransform3D arrowDiskTranslateTransform = null;
        /// <summary>
        /// Turns the disk 180° about X so its +Y-facing mesh faces back down the shaft.
        /// </summary>
        private AxisAngleRotation3D diskRotateTransform = null;
        private RotateTransform3D diskRotate = null;
        private Transform3DGroup arrowDiskTransform = null;

        //arrow 

        private AxisAngleRotation3D arrowRotateTransform = null;
        private Transform3DGroup arrowTransformGroup = null;
        private TranslateTransform3D arrowTranslateTransform = null;


        /// <summary>
        /// _length is a factor on the start-to-end distance, not an absolute length.
        /// </summary>
        public Arrow3D(Point3D _startPoint, Point3D _endPoint, Brush brush,bool _invert, double _length, double _widthFactor)
        {
            if (coneMeshTemplate == null)
                coneMeshTemplate = new Cone3D();
            if (cylinderMeshTemplate == null)
                cylinderMeshTemplate = new Cylinder3D();
            if (diskMeshTemplate == null)
                diskMeshTemplate = new Disk3D();
            arrowHead = new Cone3D((coneMeshTemplate.Content as GeometryModel3D).Geometry);
            arrowBody = new Cylinder3D((cylinderMeshTemplate.Content as GeometryModel3D).Geometry);
            arrowDisk = new Disk3D((diskMeshTemplate.Content as GeometryModel3D).Geometry);
            arrowLabel = new System.Windows.Controls.TextBlock();

            // Update must run after the parts and label exist, because it sets their materials,
            // the label text and the part transforms.
            Update(_startPoint, _endPoint, brush, _invert, _length, _widthFactor);

            Children.Add(arrowBody);
            Children.Add(arrowHead);
            Children.Add(arrowDisk);           
        }
        /// <summary>
        /// Inverting swaps the ends so the tip sits at _startPoint. The label shows the unscaled
        /// distance rounded to three places, e.g. (0,0,0) to (1,1,0) reads 1.414 either way round.
        /// Because ResetBrush runs here, any selection highlight is replaced by the brush.
        /// </summary>
        public void Update(Point3D _startPoint, Point3D _endPoint, Brush brush,bool _invertArrowDirection, double _length, double _widthFactor)
        {
            invert = _invertArrowDirection;
            if (invert == false)
            {
                startPoint = _startPoint;
                endPoint = _endPoint;
            }
            else
            {
                endPoint = _startPoint;
                startPoint = _endPoint;
            }
            arrowMaterial.Brush = brush;
            ResetBrush();

            arrowLabel.Foreground = new SolidColorBrush(labelColor);
            double length = Math.Round(Vector3D.Subtract((Vector3D)startPoint, (Vector3D)endPoint).Length, 3);
            arrowLabel.Text = length.ToString();

            Arrow3DTransform(_length, _widthFactor ,startPoint, endPoint);
        }

        /// <summary>
        /// A null brush is ignored and the current materials stay; otherwise the shared material
        /// takes the brush and is reassigned to each part.
        /// </summary>
        public void SetBrush(Brush tempBrush)
        {
            if (tempBrush != null)
            {
                arrowMaterial.Brush = tempBrush;
                arrowBody.Material = arrowMaterial;
                arrowHead.Material = arrowMaterial;
                arrowDisk.Material = arrowMaterial;
            }
        }
        /// <summary>
        /// Options.selectedMaterial replaces arrowMaterial on the parts without changing it, so
        /// ResetBrush brings back the earlier look.
        /// </summary>
        public void SelectArrow()
        {
            arrowBody.Material = Options.selectedMaterial;
            arrowHead.Material = Options.selectedMaterial;
            arrowDisk.Material = Options.selectedMaterial;
        }
        public void ResetBrush()
        {
            arrowBody.Material = arrowMaterial;
            arrowHead.Material = arrowMaterial;
            arrowDisk.Material = arrowMaterial;
        }

        /// <summary>
        /// Parts with no material are not drawn; the label is collapsed too.
        /// </summary>
        public void SetMaterialNull()
        {
            arrowBody.Material = null;
            arrowHead.Material = null;
            arrowDisk.Material = null;
            SetLabelVisibility(false);
        }

        public void SetLabelVisibility(bool show)
        {
                arrowLabel.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// These overloads fill the missing arguments from the last stored factors and points, then
        /// run the full version.
        /// </summary>
        public void Arrow3DTransform()
        {
            Arrow3DTransform(lengthFactor, widthFactor,startPoint,endPoint);
        }
        public void Arrow3DTransform(double _length, double _widthFactor)
        {
            Arrow3DTransform(_length, _widthFactor, startPoint, endPoint);
        }
        public void Arrow3DTransform(Point3D _startPoint, Point3D _endPoint)
        {
            Arrow3DTransform(lengthFactor, widthFactor, _startPoint, _endPoint);
        }
        public void Arrow3DTransform(double _length)
        {
            Arrow3DTransform(_length, widthFactor, startPoint, endPoint);
        }

        /// <summary>
        /// Replaces the whole visual's transform with the matrix; the part transforms are kept, and
        /// the next full Arrow3DTransform call puts the direction group back.
        /// </summary>
        public void Arrow3DTransform(Matrix3D m)
        {
            this.Transform = new MatrixTransform3D(m);            
        }
        
        /// <summary>
        /// With L = distance * lengthFactor and w = width * widthFactor, the shaft runs 0..L - 2w,
        /// the cone runs from L - 2w to its tip at L, and the disk sits at L - 2w. E.g. distance
        /// 100 with both factors 1 gives w = 5 and len = 45: a shaft 0..90 of radius 2.5 and a cone
        /// 90..100 with base radius 5.
        /// </summary>
        public void Arrow3DTransform(double _lengthFactor, double _widthFactor, Point3D _startPoint, Point3D _endPoint)
        {            
            lengthFactor = _lengthFactor;
            widthFactor = _widthFactor;
            startPoint = _startPoint;
            endPoint = _endPoint;
           
            Vector3D vector = Point3D.Subtract(endPoint, startPoint);

            scaledEndPoint = Point3D.Add(startPoint, Vector3D.Multiply(lengthFactor, vector));
            // Half the shaft length, because the unit cylinder spans y -1..1; scaling by len and
            // lifting by len covers 0..2len. Short arrows clamp at zero: distance 8 with factors 1
            // gives 4 - 5 = -1, so len = 0 and no shaft shows, while the cone then spans -2..8,
            // reaching past the tail.
            double len = vector.Length * lengthFactor / 2 - width * widthFactor;
            if (len < 0) len = 0;


           
        //ArrowBody transform   
            if (arrowBodyScaleTransform != null && arrowBodyTranslateTransform != null && arrowBodyTransform != null)
            {
                arrowBodyScaleTransform.ScaleX = width * widthFactor / 2;
                arrowBodyScaleTransform.ScaleY = len;
                arrowBodyScaleTransform.ScaleZ = width * widthFactor / 2;
                arrowBodyTranslateTransform.OffsetX = 0;
                arrowBodyTranslateTransform.OffsetY = len;
                arrowBodyTranslateTransform.OffsetZ = 0;
            }
            else
            {
                arrowBodyScaleTransform = new ScaleTransform3D(width * widthFactor / 2, len, width * widthFactor / 2);
                arrowBodyTranslateTransform = new TranslateTransform3D(0.0, len, 0.0);
                arrowBodyTransform = new Transform3DGroup();
                arrowBodyTransform.Children.Add(arrowBodyScaleTransform);
                arrowBodyTransform.Children.Add(arrowBodyTranslateTransform);
            }
            arrowBody.Transform = arrowBodyTransform;
        //ArrowHead transform   

            if (arrowHeadScaleTransform != null && arrowHeadTranslateTransform != null && arrowHeadTransform != null)
            {
                // The unit cone spans y -1..1 with base radius 1 at the bottom; scaling by w and
                // lifting by L - w puts its base at L - 2w and its tip at L.
                arrowHeadScaleTransform.ScaleX = width * widthFactor;
                arrowHeadScaleTransform.ScaleY = width * widthFactor;
                arrowHeadScaleTransform.ScaleZ = width * widthFactor;
                arrowHeadTranslateTransform.OffsetX = 0;
                arrowHeadTranslateTransform.OffsetY = vector.Length * lengthFactor - width * widthFactor;
                arrowHeadTranslateTransform.OffsetZ = 0;
            }
            else
            {
                arrowHeadScaleTransform = new ScaleTransform3D(width * widthFactor, width * widthFactor, width * widthFactor);
                arrowHeadTranslateTransform = new TranslateTransform3D(0.0, vector.Length * lengthFactor - width * widthFactor, 0.0);
                arrowHeadTransform = new Transform3DGroup();
                arrowHeadTransform.Children.Add(arrowHeadScaleTransform);
                arrowHeadTransform.Children.Add(arrowHeadTranslateTransform);
            }
            arrowHead.Transform = arrowHeadTransform;

        //ArrowDisk transform   

            Vector3D axis1 = new Vector3D(1, 0, 0);
            if (arrowDiskScaleTransform != null && arrowDiskTranslateTransform != null && diskRotateTransform != null && diskRotate != null && arrowDiskTransform != null)
            {
                // The unit disk lies in the XZ plane with radius 1, so scaling by w matches the
                // cone base it sits under.
                arrowDiskScaleTransform.ScaleX = width * widthFactor;
                arrowDiskScaleTransform.ScaleY = width * widthFactor;
                arrowDiskScaleTransform.ScaleZ = width * widthFactor;
                arrowDiskTranslateTransform.OffsetX = 0;
                arrowDiskTranslateTransform.OffsetY = vector.Length * lengthFactor - 2 * width * widthFactor;
                arrowDiskTranslateTransform.OffsetZ = 0;
                diskRotateTransform.Angle = 180;
                diskRotateTransform.Axis = axis1;
                diskRotate.Rotation = diskRotateTransform;
            }
            else
            {
                arrowDiskScaleTransform = new ScaleTransform3D(width * widthFactor, width * widthFactor, width * widthFactor);
                arrowDiskTranslateTransform = new TranslateTransform3D(0.0, vector.Length * lengthFactor - 2 * width * widthFactor, 0.0);
                diskRotateTransform = new AxisAngleRotation3D();
                diskRotateTransform.Angle = 180;
                diskRotateTransform.Axis = axis1;
                diskRotate = new RotateTransform3D(diskRotateTransform);
                arrowDiskTransform = new Transform3DGroup();
                arrowDiskTransform.Children.Add(arrowDiskScaleTransform);
                arrowDiskTransform.Children.Add(diskRotate);
                arrowDiskTransform.Children.Add(arrowDiskTranslateTransform);
            }
            arrowDisk.Transform = arrowDiskTransform;

        //ArrowTransform directionTransform
            Vector3D n1 = new Vector3D(0, 1, 0);
            // A zero-length vector would normalize to NaN, so it is left as it is and not turned.
            if (vector.Length > 0) vector.Normalize();
            // Local +Y is turned onto the direction about their cross product. Along ±Y that
            // product is zero: the X axis then lets 180° turn +Y into -Y, and 0° does nothing.
            axis1 = Vector3D.CrossProduct(n1, vector);
            if(Vector3D.Equals(axis1,new Vector3D(0,0,0)))axis1=new Vector3D(1,0,0);
            double angle = vector.Length > 0 ? Vector3D.AngleBetween(n1, vector) : 0;
            
            if (arrowRotateTransform != null && arrowTransformGroup != null && arrowTranslateTransform != null)
            {
                arrowRotateTransform.Angle = angle;
                arrowRotateTransform.Axis = axis1;
                arrowTranslateTransform.OffsetX = startPoint.X;
                arrowTranslateTransform.OffsetY = startPoint.Y;
                arrowTranslateTransform.OffsetZ = startPoint.Z;
            }
            else
            {
                arrowRotateTransform = new AxisAngleRotation3D();
                arrowRotateTransform.Angle = angle;
                arrowRotateTransform.Axis = axis1;
                arrowTransformGroup = new Transform3DGroup();
                arrowTranslateTransform = new TranslateTransform3D((Vector3D)startPoint);
                arrowTransformGroup.Children.Add(new RotateTransform3D(arrowRotateTransform));
                arrowTransformGroup.Children.Add(arrowTranslateTransform);                
            }
            // The group rotates before it translates, so the arrow turns about its tail and the
            // tail then moves to startPoint.
            this.Transform = arrowTransformGroup;            
        }
        /// <summary>
        /// NotShow clears the materials and label first, but the branches below assign materials
        /// again. A selected arrow gets the selection material and keeps its label state. A visible
        /// one gets arrowMaterial back, with its label shown only for a deformation arrow in
        /// ShowArrowWithLabel mode. A hidden one is cleared.
        /// </summary>
        public void Show(bool selected, bool isVisible, Points3D.ArrowShow isShowArrow)
        {            
            if (isShowArrow == Points3D.ArrowShow.NotShow)
                SetMaterialNull();

            if (selected)
            {
                SelectArrow();
            }
            else
            {
                if(isVisible)
                {
                    ResetBrush();
                    // A label hidden with the arrow comes back where deformation labels are shown.
                    SetLabelVisibility(this is DeformationArrow3D && isShowArrow == Points3D.ArrowShow.ShowArrowWithLabel);
                }
                else
                    SetMaterialNull();
            }
        }
       
    }
}
