// Stands in for the outside adapter face of the adapter recognition plug-in (IAdapterFace).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// One search pattern: indices into the adapter's coordinates and their pairwise distances.
    /// </summary>
    public class AdapterFace : IAdapterFace
    {
        private readonly List<int> indices = new List<int>();

        public double MaxLength { get; set; }

        /// <summary>
        /// Distances of the pattern points i &lt; j, in the order (0,1), (0,2), ..., (1,2), ...
        /// </summary>
        public List<double> Point2PointDistances { get; set; } = new List<double>();

        public List<Point3D> CoordinateList { get; set; } = new List<Point3D>();

        /// <summary>
        /// Adds 1-based indices into the adapter's AllCoordinates.
        /// </summary>
        public void AddIndices(List<int> pts)
        {
            indices.AddRange(pts);
        }

        /// <summary>
        /// Takes the indexed points of list as the pattern and computes its distances.
        /// </summary>
        public void AssignCoordinates(List<Point3D> list)
        {
            CoordinateList = indices.Select(i => list[i - 1]).ToList();
            Point2PointDistances = new List<double>();
            for (int i = 0; i < CoordinateList.Count; i++)
                for (int j = i + 1; j < CoordinateList.Count; j++)
                    Point2PointDistances.Add((CoordinateList[i] - CoordinateList[j]).Length);
            MaxLength = Point2PointDistances.Count > 0 ? Point2PointDistances.Max() : 0;
        }

        public List<double> CharacteristicLengths()
        {
            return Point2PointDistances;
        }
    }
}
