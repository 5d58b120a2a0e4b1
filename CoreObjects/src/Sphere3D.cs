/*
 * Tessellates a unit sphere centred at the origin. Its rows are spaced evenly in height y from -1
 * to 1, not in latitude angle, and each row is a circle of angle t. Tessellate fills a 33 by 33
 * grid through GetPosition, GetNormal and GetTextureCoordinate, joins each cell with two triangles
 * and freezes the mesh.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace CoreObjects
{
    public sealed class Sphere3D : BasicGeometry3D
    {
        internal Point3D GetPosition(double t, double y)
        {
            // Circle radius at height y on the unit sphere, e.g. y = 0.6 gives 0.8; at y = ±1 it
            // is 0, so the first and last rows collapse to the poles.
            double r = Math.Sqrt(1 - y * y);
            double x = r * Math.Cos(t);
            double z = r * Math.Sin(t);
            return new Point3D(x, y, z);
        }

        private Vector3D GetNormal(double t, double y)
        {
            // On a unit sphere centred at the origin, the position vector is already the unit
            // outward normal.
            return (Vector3D)GetPosition(t, y);
        }

        private Point GetTextureCoordinate(double t, double y)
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
            for (int j = 0; j < vstep; j++)
            {
                for (int i = 0; i < ustep; i++)
                {
                    int a = i + 0;
                    int b = i + 1;
                    int c = j * (ustep + 1);
                    int d = (j + 1) * (ustep + 1);

                    // Row j starts at j * 33; cells touching a pole row share a single point, so
                    // one of their two triangles has no area.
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
