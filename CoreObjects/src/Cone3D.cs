/*
 * Tessellates a unit cone on the Y axis, with a base of radius 1 at y = -1 and the tip at y = 1.
 * Tessellate samples a 33 by 33 grid of angle t and height y through GetPosition, GetNormal and
 * GetTextureCoordinate. It then joins neighbouring grid points into two triangles per cell and
 * freezes the mesh. Arrow3D builds its cones through the mesh-taking constructor with a template's
 * geometry.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace CoreObjects
{
    public sealed class Cone3D : BasicGeometry3D
    {

        public Cone3D(){}

        public Cone3D(Geometry3D mesh)
            : base(mesh)
        {
        }
        
        internal Point3D GetPosition(double t, double y)
        {
            // Radius falls linearly from 1 at y = -1 to 0 at y = 1; e.g. y = 0 gives 0.5.
            double r = (1 - y) / 2;
            double x = r * Math.Cos(t);
            double z = r * Math.Sin(t);
            return new Point3D(x, y, z);
        }
        
        private Vector3D GetNormal(double t)
        {
        // The side narrows by 1/2 per unit of height, so the outward normal lies along (cos t,
        // 1/2, sin t), here scaled by 2 and left unnormalized.
        double x = 2*Math.Cos(t);
        double z = 2 * Math.Sin(t);
            return new Vector3D(x, 1, z);
        }

        private Point GetTextureCoordinate(double t, double y)
        {
            Matrix texCoordTransform = new Matrix();
            // Maps t from 0..2π to u 0..1, and y from -1..1 to v 0.5..-0.5.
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
            for (int j = 0; j <= vstep; j++)
            {
                double y = vmin + j * v;
                for (int i = 0; i <= ustep; i++)
                {
                    double t = i * u;
                    mesh.Positions.Add(GetPosition(t, y));
                    mesh.Normals.Add(GetNormal(t));
                    mesh.TextureCoordinates.Add(GetTextureCoordinate(t, y));
                }
            }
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
    }
}
