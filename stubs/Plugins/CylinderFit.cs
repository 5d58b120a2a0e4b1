// Stands in for the outside cylinder plug-in (ICylinder3D): least-squares cylinder of measured points.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Least-squares cylinder (Levenberg-Marquardt on the distances from the axis), started from each
    /// principal direction of the points; the best converged result is kept.
    /// </summary>
    public class CylinderFit : ICylinder3D
    {
        /// <summary>
        /// Licence answer of the stand-in: refused.
        /// </summary>
        public bool IsAvailable => false;

        /// <summary>
        /// Center is the axis point nearest to the points' centroid, Normal the unit axis;
        /// isConvergence is false when no start converged to a finite cylinder.
        /// </summary>
        public Cylinder3D Compute(List<INumberedPoint> points)
        {
            List<Point3D> pts = points.Select(p => p.Point).ToList();
            Vector3D[] starts = Numerics.PrincipalAxes(pts, out Point3D c0, out _);
            double extent = pts.Max(p => (p - c0).Length);
            Cylinder3D best = null;
            double bestCost = double.MaxValue;
            foreach (Vector3D a0 in starts)
            {
                Numerics.Basis(a0, out Vector3D u, out Vector3D v);
                // Axis direction a0 + x0 u + x1 v through the point c0 + x2 u + x3 v; radius x4.
                Func<double[], Vector3D> axis = x => { Vector3D a = a0 + x[0] * u + x[1] * v; a.Normalize(); return a; };
                Func<double[], double[]> residuals = x => pts.Select(p => Vector3D.CrossProduct(p - (c0 + x[2] * u + x[3] * v), axis(x)).Length - x[4]).ToArray();
                double[] circle = Numerics.FitCircle(pts.Select(p => new[] { Vector3D.DotProduct(p - c0, u), Vector3D.DotProduct(p - c0, v) }).ToList());
                double[] s = { 0, 0, circle[0], circle[1], circle[2] };
                bool ok = Numerics.Minimize(residuals, s);
                double cost = residuals(s).Sum(r => r * r);
                Vector3D dir = axis(s);
                Point3D o = c0 + s[2] * u + s[3] * v;
                o += Vector3D.DotProduct(c0 - o, dir) * dir;
                double radius = Math.Abs(s[4]);
                ok = ok && !double.IsNaN(cost) && !double.IsNaN(dir.X) && radius < 1e3 * extent;
                if (best == null || (ok && !best.isConvergence) || (ok == best.isConvergence && cost < bestCost))
                {
                    best = new Cylinder3D(o, dir, radius, ok);
                    bestCost = cost;
                }
            }
            return best;
        }

        /// <summary>
        /// Distance from the axis minus the radius.
        /// </summary>
        public void CalcDeviationParameters(Cylinder3D cyl, List<INumberedPoint> points, out double maxDeviation, out double minDeviation, out double avgDeviation)
        {
            Vector3D a = cyl.Normal;
            a.Normalize();
            Numerics.Stats(points.Select(p => Vector3D.CrossProduct(p.Point - cyl.Center, a).Length - cyl.Radius), out maxDeviation, out minDeviation, out avgDeviation);
        }
    }
}
