/*
 * Tessellates a flat unit disk in the XZ plane, centred at the origin, with every normal along +Y.
 * Tessellate uses the same grid of angle t and parameter y as the cone. Here y only sets the ring
 * radius, so the 33 rows become concentric rings shrinking from radius 1 to the centre. Arrow3D
 * reuses one template's geometry through the mesh-taking constructor.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace CoreObjects
{
    public sealed class Disk3D : BasicGeometry3D
    {
        public Disk3D(){}
        public Disk3D(Geometry3D mesh) : base(mesh)
        {
        }
        internal Point3D GetPosition(double t, double y)
        {
            // y runs -1..1, giving ring radii from 1 down to 0, e.g. y = 0 gives 0.5; the last row
            // collapses to the centre, so its triangles are degenerate.
            double r = (1 - y) / 2;
            double x = r * Math.Cos(t);
            double z = r * Math.Sin(t);
            return new Point3D(x, 0, z);
        }
        
        private Vector3D GetNormal()
        {
            // +Y normal, which Arrow3D and Helper.DrawDisk flip with a 180° turn about X.
            return new Vector3D(0, 1, 0);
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
                    mesh.Normals.Add(GetNormal());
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

                    // Each cell between two neighbouring rings gives two triangles, indexed as in
                    // the cone grid, rows of 33 vertices each.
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
