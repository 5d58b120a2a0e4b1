/*
 * Places a two-coloured disk in a scene. DrawDisk builds a Disk3D, light blue on the front and
 * light green on the back, and sizes it to the radius. It then turns the disk's face to follow the
 * given normal, moves it to the centre and adds it to the supplied visual.
 */
using System.Windows.Media;
using System.Windows.Media.Media3D;


namespace CoreObjects
{
    public class Helper
    {
        /// <summary>
        /// The group flips the +Y-facing unit disk 180° about X, scales it to radius, turns +Y onto
        /// norm and moves it to center, so the mesh normal ends up along -norm. norm need not be
        /// unit length, since only its direction enters the cross product and angle. Returns the
        /// same disk that was added to modelVisual3D.
        /// </summary>
        public static ModelVisual3D DrawDisk(Vector3D center, Vector3D norm, double radius, string type,ModelVisual3D modelVisual3D)
        {            
            System.Windows.Media.SolidColorBrush sb = new System.Windows.Media.SolidColorBrush();
            sb.Color = System.Windows.Media.Colors.LightBlue;

            Disk3D m3d = new Disk3D();

            ScaleTransform3D scaleTansform = new ScaleTransform3D(radius, radius, radius);

            DiffuseMaterial m = new DiffuseMaterial();
            DiffuseMaterial m1 = new DiffuseMaterial();

            m.Brush = sb;

            m1.Brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGreen);

            m3d.Material = m;
            m3d.type = type;
            // The back material is drawn on the faces seen from the side opposite the front
            // winding, so the two sides show different colours.
            m3d._content.BackMaterial = m1;


            m3d.Transform = scaleTansform;


            AxisAngleRotation3D axisAngleRotationBody = new AxisAngleRotation3D();
            Vector3D n = new Vector3D(1, 0, 0);
            axisAngleRotationBody.Angle = 180;
            axisAngleRotationBody.Axis = n;
            RotateTransform3D rotateTransformBody = new RotateTransform3D(axisAngleRotationBody);

            Transform3DGroup transformGroupBody = new Transform3DGroup();
            transformGroupBody.Children.Add(rotateTransformBody);
            transformGroupBody.Children.Add(scaleTansform);

            AxisAngleRotation3D axisAngleRotationBody1 = new AxisAngleRotation3D();

            Vector3D n1 = new Vector3D(0, 1, 0);

            // When norm is parallel to Y the cross product is zero; an X axis lets the 180° flip
            // for -Y work, as in Arrow3D.
            Vector3D axis = Vector3D.CrossProduct(n1, norm);
            if (Vector3D.Equals(axis, new Vector3D(0, 0, 0))) axis = new Vector3D(1, 0, 0);

            double angle = Vector3D.AngleBetween(n1, norm);

            axisAngleRotationBody1.Angle = angle;
            axisAngleRotationBody1.Axis = axis;

            TranslateTransform3D translateTransformBody = new TranslateTransform3D(center);

            RotateTransform3D rotateTransformBody1 = new RotateTransform3D(axisAngleRotationBody1);
            transformGroupBody.Children.Add(rotateTransformBody1);
            transformGroupBody.Children.Add(translateTransformBody);

            // This group replaces the plain scale set above; the scale now sits between the flip
            // and the turn.
            m3d.Transform = transformGroupBody;

            modelVisual3D.Children.Add(m3d);

            return m3d;

        }     
    }
}
