// Stands in for the outside 3-2-1 coordinate system plug-in (ITransform321).
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Coordinate frame from an origin, an axis point and a plane point.
    /// </summary>
    public class Transform321 : ITransform321
    {
        /// <summary>
        /// The matrix p' = p * M into the new right-handed frame: the origin goes to zero, the axis
        /// point onto the positive primary axis (first letter of Combination), the plane point into
        /// the named plane on the positive side of its other axis. Identity when the points do not
        /// span a plane.
        /// </summary>
        public Matrix3D ComputeMatrix3D(Point3D OriginPoint, Point3D AxisPoint, Point3D PlanePoint, CoordinateAxisAlignment Combination)
        {
            string name = Combination.ToString();
            int primary = name[0] - 'x', secondary = name[3] - 'x', third = 3 - primary - secondary;
            var e = new Vector3D[3];
            e[primary] = AxisPoint - OriginPoint;
            e[primary].Normalize();
            Vector3D w = PlanePoint - OriginPoint;
            e[secondary] = w - Vector3D.DotProduct(w, e[primary]) * e[primary];
            e[secondary].Normalize();
            e[third] = Vector3D.CrossProduct(e[(third + 1) % 3], e[(third + 2) % 3]);
            if (!(e[third].Length > 0.5)) return Matrix3D.Identity;
            Vector3D o = (Vector3D)OriginPoint;
            return new Matrix3D(e[0].X, e[1].X, e[2].X, 0,
                                e[0].Y, e[1].Y, e[2].Y, 0,
                                e[0].Z, e[1].Z, e[2].Z, 0,
                                -Vector3D.DotProduct(o, e[0]), -Vector3D.DotProduct(o, e[1]), -Vector3D.DotProduct(o, e[2]), 1);
        }
    }
}
