using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// Conversions between the serialized and the viewer data.
    /// </summary>
    public static class Conversion
    {
        /// <summary>
        /// The position of a serialized point: the offsets of its homogenous matrix.
        /// </summary>
        public static Point3D Point(Points3DSerializable p)
        {
            return new Point3D(p.HomogenousMatrix.OffsetX, p.HomogenousMatrix.OffsetY, p.HomogenousMatrix.OffsetZ);
        }
    }
}
