using System.Windows.Media.Media3D;
using SharedDataStructures;
namespace SharedDataStructures
{
    /// <summary>
    /// 3D-Sphere as placeholder for combined geometries
    /// </summary>
    public class Sphere3D
    {
        /// <summary>
        /// The center of the sphere.
        /// </summary>
        public Point3D Center;
        /// <summary>
        /// The radius of the sphere.
        /// </summary>
        public double Radius;

        /// <summary>
        /// The radius is stored as given with no check, so a negative value is kept.
        /// </summary>
        public Sphere3D(Point3D _c, double _r)
        {
            Center = _c;
            Radius = _r;
        }
    }
}
