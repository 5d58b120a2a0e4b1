// Stands in for the outside plane intersection plug-in (ICutPlanes3D).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Intersection of two planes (a line) or three planes (a point).
    /// </summary>
    public class PlaneCut : ICutPlanes3D
    {
        /// <summary>
        /// Licence answer of the stand-in: refused.
        /// </summary>
        public bool IsAvailable => false;

        /// <summary>
        /// Two planes: the point of their line nearest to the mean of the two centers, Normal the
        /// unit line direction. Three planes: their common point, Normal zero. Null when the planes
        /// are (nearly) parallel or the count is not two or three.
        /// </summary>
        public INumberedPoint Compute(List<Plane3D> list)
        {
            if (list == null || (list.Count != 2 && list.Count != 3)) return null;
            List<Vector3D> n = list.Select(p => { Vector3D v = p.Normal; v.Normalize(); return v; }).ToList();
            Vector3D dir = Vector3D.CrossProduct(n[0], n[1]);
            Vector3D third = list.Count == 3 ? n[2] : dir;
            if (!(Math.Abs(Vector3D.DotProduct(dir, third)) > 1e-8)) return null;
            Point3D onThird = list.Count == 3 ? list[2].Center : list[0].Center + 0.5 * (list[1].Center - list[0].Center);
            double[] x = Numerics.Solve(new[,] { { n[0].X, n[0].Y, n[0].Z }, { n[1].X, n[1].Y, n[1].Z }, { third.X, third.Y, third.Z } },
                new[] { Vector3D.DotProduct(n[0], (Vector3D)list[0].Center), Vector3D.DotProduct(n[1], (Vector3D)list[1].Center), Vector3D.DotProduct(third, (Vector3D)onThird) });
            if (x == null) return null;
            dir.Normalize();
            return new NumberedPoint3D(0, new Point3D(x[0], x[1], x[2])) { Normal = list.Count == 2 ? dir : new Vector3D() };
        }
    }
}
