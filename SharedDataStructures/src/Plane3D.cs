using System.Windows.Media.Media3D;
using SharedDataStructures;
namespace SharedDataStructures
{
    /// <summary>
    /// 3D-Plane as placeholder for combined geometries.
    /// </summary>
    public class Plane3D
    {
        /// <summary>
        /// A point on the plane.
        /// </summary>
        public Point3D Center;
        /// <summary>
        /// The normal vector of the plane.
        /// </summary>
        public Vector3D Normal;

        /// <summary>
        /// The normal is stored as given and is not normalized.
        /// </summary>
        public Plane3D(Point3D _c, Vector3D _n)
        {
            Center = _c;
            Normal = _n;
        }
    }
}
