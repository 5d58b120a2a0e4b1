/*
 * Builds WPF 3D visuals for a loaded mesh layer, a sphere, a cylinder and a disk. Each one is
 * tagged with a type string, appended as a child of the given parent ModelVisual3D and returned so
 * callers can remove it later. Each method creates its own materials and transforms, so no state
 * is shared between calls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace CoreObjects
{
    public static class Draw3D
    {
        public static ModelVisual3D DrawSTL(STLMesh mesh, string type, ModelVisual3D modelVisual3D)
        {
            // Returns null before touching the parent when the mesh is missing or its faces failed
            // to load, so callers must allow a null result.
            if (mesh == null || !mesh.valid()) return null;
            // The mesh caches one wrapper, so drawing the same mesh twice gives back the same
            // visual; the type is set again below because the cached wrapper keeps the type of its
            // first creation.
            ModelSelectable3D _model = mesh.getModelVisual3DLabeled(type);
            // A layer saved hidden is drawn hidden: without material, as its Visible toggle does.
            _model.Visible = mesh.Visible;
            if (!mesh.Visible) _model.Deselect();
            _model.type = type;
            modelVisual3D.Children.Add(_model);
            return _model;
        }

        public static ModelVisual3D DrawSphere(double x, double y, double z, double r, string type, ModelVisual3D modelVisual3D)
        {
            var sph = new Sphere3D();
            sph.Material = new DiffuseMaterial { Brush = new SolidColorBrush(Colors.LightGray) };
            sph.type = type;

            // Scale comes before translate, so the radius does not stretch the offset: with r = 2
            // and centre (1,0,0), a model point (1,0,0) goes to (2,0,0) and then to (3,0,0).
            ScaleTransform3D st = new ScaleTransform3D(r, r, r);
            TranslateTransform3D tt = new TranslateTransform3D(x, y, z);
            Transform3DGroup dg = new Transform3DGroup();
            dg.Children.Add(st);
            dg.Children.Add(tt);
            sph.Transform = dg;

            modelVisual3D.Children.Add(sph);
            return sph;
        }

        public static ModelVisual3D DrawCylinder(Point3D startPoint, Point3D endPoint, double radius, string type, ModelVisual3D modelVisual3D)
        {
            // Twice the radius is what the cylinder constructor receives.
            var cyl = new Cylinder3D(startPoint, endPoint, radius * 2);
            cyl.Material = new DiffuseMaterial { Brush = new SolidColorBrush(Colors.LightGray) };
            cyl.type = type;

            ((GeometryModel3D)cyl.Content).BackMaterial = new DiffuseMaterial { Brush = new SolidColorBrush(Colors.LightBlue) };

            modelVisual3D.Children.Add(cyl);
            return cyl;
        }

        public static ModelVisual3D DrawDisk(Vector3D center, Vector3D norm, double radius, string type, ModelVisual3D modelVisual3D)
        {
            SolidColorBrush lb = new SolidColorBrush();
            lb.Color = Colors.LightBlue;
            Disk3D disk = new Disk3D();

            ScaleTransform3D st = new ScaleTransform3D(radius, radius, radius);
            DiffuseMaterial mat = new DiffuseMaterial();
            DiffuseMaterial mat2 = new DiffuseMaterial();
            mat.Brush = lb;
            mat2.Brush = new SolidColorBrush(Colors.LightGreen);

            disk.Material = mat;
            disk.type = type;
            disk._content.BackMaterial = mat2;
            disk.Transform = st;

            // The group applies its children in insertion order: a 180 degree turn about X, the
            // radius scale, the turn of +Y onto norm, then the move to center.
            AxisAngleRotation3D an1 = new AxisAngleRotation3D();
            Vector3D v1 = new Vector3D(1, 0, 0);
            an1.Angle = 180;
            an1.Axis = v1;
            RotateTransform3D rt1 = new RotateTransform3D(an1);
            Transform3DGroup dg1 = new Transform3DGroup();
            dg1.Children.Add(rt1);
            dg1.Children.Add(st);



            AxisAngleRotation3D an = new AxisAngleRotation3D();
            Vector3D v = new Vector3D(0, 1, 0);
            // Rotating about Y × norm by the angle between them carries +Y onto norm; for norm
            // (1,0,0) the axis is (0,0,-1) and the angle is 90 degrees.
            Vector3D rotationAxis = Vector3D.CrossProduct(v, norm);
            // For norm along -Y the axis is zero; the X axis carries the 180 degree turn.
            if (Vector3D.Equals(rotationAxis, new Vector3D(0, 0, 0))) rotationAxis = new Vector3D(1, 0, 0);
            double angle = Vector3D.AngleBetween(v, norm);
            an.Angle = angle;
            an.Axis = rotationAxis;
            TranslateTransform3D tran = new TranslateTransform3D(center);
            RotateTransform3D rt = new RotateTransform3D(an);

            dg1.Children.Add(rt);
            dg1.Children.Add(tran);

            disk.Transform = dg1;
            modelVisual3D.Children.Add(disk);
            return disk;
        }



    }
}
