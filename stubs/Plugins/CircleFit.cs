// Stands in for the outside circle plug-in (ICircle3D): least-squares circle in a given plane.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Least-squares circle of the points projected into the plane.
    /// </summary>
    public class CircleFit : ICircle3D
    {
        /// <summary>
        /// Licence answer of the stand-in: refused.
        /// </summary>
        public bool IsAvailable => false;

        /// <summary>
        /// The circle lies in the plane; its normal is the plane's unit normal.
        /// </summary>
        public Circle3D Compute(List<INumberedPoint> points, Plane3D plane)
        {
            Vector3D n = plane.Normal;
            n.Normalize();
            Numerics.Basis(n, out Vector3D u, out Vector3D v);
            double[] c = Numerics.FitCircle(points.Select(p => new[] { Vector3D.DotProduct(p.Point - plane.Center, u), Vector3D.DotProduct(p.Point - plane.Center, v) }).ToList());
            return new Circle3D(plane.Center + c[0] * u + c[1] * v, n, c[2]);
        }

        /// <summary>
        /// Distance from the circle line, positive outside and negative inside the circle.
        /// </summary>
        public void CalcDeviationParameters(Circle3D circle, List<INumberedPoint> points, out double maxDeviation, out double minDeviation, out double avgDeviation)
        {
            Vector3D n = circle.Normal;
            n.Normalize();
            Numerics.Stats(points.Select(p =>
            {
                Vector3D d = p.Point - circle.Center;
                double h = Vector3D.DotProduct(d, n), radial = (d - h * n).Length - circle.Radius;
                double e = Math.Sqrt(radial * radial + h * h);
                return radial < 0 ? -e : e;
            }), out maxDeviation, out minDeviation, out avgDeviation);
        }
    }
}
