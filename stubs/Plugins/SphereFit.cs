// Stands in for the outside sphere plug-in (ISphere3D): least-squares sphere of measured points.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Least-squares sphere: algebraic fit, then refined on the geometric distances.
    /// </summary>
    public class SphereFit : ISphere3D
    {
        /// <summary>
        /// Licence answer of the stand-in: refused.
        /// </summary>
        public bool IsAvailable => false;

        public Sphere3D Compute(List<INumberedPoint> points)
        {
            Point3D c0 = Numerics.Centroid(points.Select(p => p.Point).ToList());
            List<Vector3D> d = points.Select(p => p.Point - c0).ToList();
            double[] a = Numerics.LeastSquares(d.Select(v => new[] { 2 * v.X, 2 * v.Y, 2 * v.Z, 1 }).ToList(), d.Select(v => v.LengthSquared).ToList());
            double[] x = a == null
                ? new[] { 0, 0, 0, d.Average(v => v.Length) }
                : new[] { a[0], a[1], a[2], Math.Sqrt(Math.Max(0, a[3] + a[0] * a[0] + a[1] * a[1] + a[2] * a[2])) };
            Numerics.Minimize(s => d.Select(v => (v - new Vector3D(s[0], s[1], s[2])).Length - s[3]).ToArray(), x);
            return new Sphere3D(c0 + new Vector3D(x[0], x[1], x[2]), Math.Abs(x[3]));
        }

        /// <summary>
        /// Distance from the center minus the radius.
        /// </summary>
        public void CalcDeviationParameters(Sphere3D sphere, List<INumberedPoint> points, out double maxDeviation, out double minDeviation, out double avgDeviation)
        {
            Numerics.Stats(points.Select(p => (p.Point - sphere.Center).Length - sphere.Radius), out maxDeviation, out minDeviation, out avgDeviation);
        }
    }
}
