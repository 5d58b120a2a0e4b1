using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace SharedDataStructures
{
    /// <summary>
    /// Number identifies a point independently of its position in a list.
    /// </summary>
    public interface INumberedPoint
    {
        int Number { get; set; }
        Point3D Point { get; set; }
        Vector3D Normal { get; set; }
    }
}
