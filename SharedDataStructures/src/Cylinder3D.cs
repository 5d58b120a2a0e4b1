using System.Windows.Media.Media3D;
using SharedDataStructures;
namespace SharedDataStructures
{
    /// <summary>
    /// 3D-Cylinder as placeholder for combined geometries.
    /// </summary>
    public class Cylinder3D
    {
        /// <summary>
        /// The center of the cylinder.
        /// </summary>
        public Point3D Center;
        /// <summary>
        /// The normal vector of the cylinder.
        /// </summary>
        public Vector3D Normal;
        /// <summary>
        /// The radius of the cylinder.
        /// </summary>
        public double Radius;
        /// <summary>
        /// Internal or external error
        /// </summary>
        public bool isConvergence = true;
        /// <summary>
        /// Initialize new Cylinder
        /// </summary>
        /// <param name="_center">The center of the cylinder.</param>
        /// <param name="_normal">The normal vector of the cylinder.</param>
        /// <param name="_radius">The radius of the cylinder.</param>
        public Cylinder3D(Point3D _center, Vector3D _normal, double _radius) { Center = _center; Normal = _normal; Radius = _radius; }
        /// <summary>
        /// Initialize new Cylinder
        /// </summary>
        /// <param name="_center"></param>
        /// <param name="_normal"></param>
        /// <param name="_radius"></param>
        /// <param name="_isConvergence">Internal or external error</param>
        public Cylinder3D(Point3D _center, Vector3D _normal, double _radius, bool _isConvergence)
        {
            // isConvergence is false when the fit reported an error.
            Center = _center; Normal = _normal; Radius = _radius;  isConvergence = _isConvergence;
        }
    }
}
