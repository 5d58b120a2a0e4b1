/*
 * Builds a Matrix3D from origin, axis and plane points, using the chosen CoordinateAxisAlignment.
 */
using System.Windows.Media.Media3D;


namespace SharedDataStructures
{
    public interface ITransform321 : IPlugin
    {

        Matrix3D ComputeMatrix3D(Point3D OriginPoint, Point3D AxisPoint, Point3D PlanePoint, CoordinateAxisAlignment Combination);

    }
}
