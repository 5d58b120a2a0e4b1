/*
 * Projects a point onto a plane given by a point and a normal, all passed as vectors.
 */
using System.Windows.Media.Media3D;

namespace SharedDataStructures
{
    public interface IProjectionPoint3D : SharedDataStructures.IGeometry
    {
        Vector3D Compute(Vector3D _point2project, Vector3D _pointPlane, Vector3D _normalPlane);
    }
}
