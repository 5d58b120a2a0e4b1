/*
 * Tessellates an open unit cylinder of radius 1 around Y, from y = -1 to 1, with no end caps, and
 * can place it between two points. Tessellate fills a 33 by 33 grid of angle and height from
 * GetPosition, GetNormal and GetTextureCoordinate. It joins each grid cell with two triangles and
 * freezes the mesh. Reorient sets a transform that scales, raises, turns and moves that unit shape
 * so it runs from startPoint to endPoint.
 */
using System;
using System.Windows.Media.Media3D;
using System.Windows;
using System.Windows.Media;

namespace CoreObjects
{
    public class Cylinder3D : BasicGeometry3D
    {
        public Cylinder3D(){}
        public Cylinder3D(Point3D startPoint, Point3D endPoint, double radius)
        {
            Reorient(startPoint, endPoint, radius);
        }
        public Cylinder3D(Geometry3D mesh) : base(mesh)
        {
        }

        internal Point3D GetPosition(double t, double y)
        {
            double x = Math.Cos(t);
            double z = Math.Sin(t);

            return new Point3D(x, y, z);
        }

        internal Vector3D GetNormal(double t, double y)
        {
            double x = Math.Cos(t);
            double z = Math.Sin(t);

            // Side normals are horizontal and unit length, pointing straight out from the axis; y
            // has no effect on them.
            return new Vector3D(x, 0, z);
        }

        internal Point GetTextureCoordinate(double t, double y)
        {
            Matrix texCoordTransform = new Matrix();
            texCoordTransform.Scale(1.0 / (2 * Math.PI), -1.0 / 2);
            Point texCoord = new Point(t, y);
            texCoord *= texCoordTransform;
            return texCoord;
        }

        public override Geometry3D Tessellate()
        {
            int ustep = 32, vstep = 32;
            double umin = 0, umax = DegToRad(360);
            double vmin = -1, vmax = 1;

            double u = (umax - umin) / ustep;
            double v = (vmax - vmin) / vstep;

            MeshGeometry3D mesh = new MeshGeometry3D();
            // Both t = 0 and t = 2π are sampled, so the seam has two vertex columns, with texture
            // u of 0 and 1.
            for (int j = 0; j <= vstep; j++)
            {
                double y = vmin + j * v;
                for (int i = 0; i <= ustep; i++)
                {
                    double t = i * u;
                    mesh.Positions.Add(GetPosition(t, y));
                    mesh.Normals.Add(GetNormal(t, y));
                    mesh.TextureCoordinates.Add(GetTextureCoordinate(t, y));
                }
            }
            // Row j of the grid starts at index j * (ustep + 1), and each cell gives two
            // triangles. E.g. j = 0, i = 0 gives (0, 33, 1) and (1, 33, 34), for 2048 triangles in
            // all.
            for (int j = 0; j < vstep; j++)
            {
                for (int i = 0; i < ustep; i++)
                {
                    int a = i + 0;
                    int b = i + 1;
                    int c = j * (ustep + 1);
                    int d = (j + 1) * (ustep + 1);

                    mesh.TriangleIndices.Add(a + c);
                    mesh.TriangleIndices.Add(a + d);
                    mesh.TriangleIndices.Add(b + c);

                    mesh.TriangleIndices.Add(b + c);
                    mesh.TriangleIndices.Add(a + d);
                    mesh.TriangleIndices.Add(b + d);
                }
            }
            mesh.Freeze();

            return mesh;
        }
        public void Reorient(Point3D startPoint, Point3D endPoint, double radius)
        {
            // Length is rounded to two places. Scaling the height by length / 2 and lifting by
            // length / 2 takes y -1..1 to 0..length, and the resulting radius is radius / 2. E.g.
            // length 4 and radius 2 give height 0..4 and radius 1.
            double length = Math.Round((startPoint - endPoint).Length, 2);

            ScaleTransform3D scaleTransform = new ScaleTransform3D(radius / 2, length / 2, radius / 2);
            TranslateTransform3D tanslateTransformBody = new TranslateTransform3D(0.0, length / 2, 0.0);
            Transform3DGroup transformGroupBody = new Transform3DGroup();
            transformGroupBody.Children.Add(scaleTransform);
            transformGroupBody.Children.Add(tanslateTransformBody);
            // The group is assigned before the turn and move are appended; it is the same object,
            // so it still carries them.
            this.Transform = transformGroupBody;

            AxisAngleRotation3D axisAngleRotationBody = new AxisAngleRotation3D();
            Vector3D n1 = new Vector3D(0, 1, 0);
            Vector3D n2 = Vector3D.Subtract((Vector3D)endPoint, (Vector3D)startPoint);
            n2.Normalize();
            // When n2 is parallel to Y the cross product is zero; an X axis lets the 180° flip
            // for -Y work.
            Vector3D axis = Vector3D.CrossProduct(n1, n2);
            if (Vector3D.Equals(axis, new Vector3D(0, 0, 0))) axis = new Vector3D(1, 0, 0);
            double angle = Vector3D.AngleBetween(n1, n2);
            axisAngleRotationBody.Angle = angle;
            axisAngleRotationBody.Axis = axis;
            TranslateTransform3D translateTransformBody = new TranslateTransform3D((Vector3D)startPoint);
            RotateTransform3D rotateTransformBody = new RotateTransform3D(axisAngleRotationBody);
            // Final order: scale, raise, turn about the origin, then move the base to startPoint.
            transformGroupBody.Children.Add(rotateTransformBody);
            transformGroupBody.Children.Add(translateTransformBody);
        }
    }
}
