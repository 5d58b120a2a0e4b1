// Stands in for the outside plane plug-in (IPlane3D): least-squares plane of measured points.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Least-squares plane: the centroid and the unit direction of least spread.
    /// </summary>
    public class PlaneFit : IPlane3D
    {
        /// <summary>
        /// Licence answer of the stand-in: refused.
        /// </summary>
        public bool IsAvailable => false;

        /// <summary>
        /// The normal is turned towards the points' own normals when they carry any.
        /// </summary>
        public Plane3D Compute(List<INumberedPoint> points)
        {
            Vector3D n = Numerics.PrincipalAxes(points.Select(p => p.Point).ToList(), out Point3D center, out _)[0];
            Vector3D pointNormals = new Vector3D();
            foreach (INumberedPoint p in points) pointNormals += p.Normal;
            return new Plane3D(center, Vector3D.DotProduct(pointNormals, n) < 0 ? -n : n);
        }

        /// <summary>
        /// Signed distances of the points from the plane, positive on the normal's side.
        /// </summary>
        public void CalcDeviationParameters(Plane3D plane, List<INumberedPoint> points, out double maxDeviation, out double minDeviation, out double avgDeviation)
        {
            Vector3D n = plane.Normal;
            n.Normalize();
            Numerics.Stats(points.Select(p => Vector3D.DotProduct(p.Point - plane.Center, n)), out maxDeviation, out minDeviation, out avgDeviation);
        }
    }
}
