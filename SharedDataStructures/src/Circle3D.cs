using System.Windows.Media.Media3D;
using SharedDataStructures;
namespace SharedDataStructures
{
    /// <summary>
    /// 3D-Circle as placeholder for combined geometries.
    /// </summary>
    public class Circle3D
    {
        /// <summary>
        /// The center of the circle.
        /// </summary>
        public Point3D Center;
        /// <summary>
        /// The normal vector of the plane circle is lying in.
        /// </summary>
        public Vector3D Normal;
        /// <summary>
        /// The radius
        /// </summary>
        public double Radius;

        /// <summary>
        /// The normal is stored as given and is not normalized.
        /// </summary>
        public Circle3D(Point3D _c, Vector3D _n, double _r)
        {
            Center = _c;
            Normal = _n;
            Radius = _r;
        }
    }
}
