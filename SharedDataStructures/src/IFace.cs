/*
 * Describes a triangular face: three vertices, a normal, one color per vertex, and the length of
 * its longest side.
 */
using System.Windows.Media.Media3D;
using System.Windows.Media;

namespace SharedDataStructures
{

    public interface IFace
    {
        Point3D Point1 { get; set; }

        Point3D Point2 { get; set; }

        Point3D Point3 { get; set; }

        Vector3D Normal { get; set; }

        System.Windows.Media.Color Color1 { get; set; }

        System.Windows.Media.Color Color2 { get; set; }

        System.Windows.Media.Color Color3 { get; set; }

        /// <summary>
        /// Can be set directly or through calcMaxSideLength, and the interface does not tie the two
        /// together.
        /// </summary>
        double MaxSideLength { get; set; }

        void computeNormal();

        void calcMaxSideLength();
    }
}
