// Stands in for the outside adapter face of the adapter recognition plug-in (IAdapterFace).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// One search pattern: indices into the adapter's coordinates and the points they pick.
    /// </summary>
    public class AdapterFace : IAdapterFace
    {
        private readonly List<int> indices = new List<int>();

        public double MaxLength { get; set; }

        public List<double> Point2PointDistances { get; set; }

        public List<Point3D> CoordinateList { get; set; } = new List<Point3D>();

        /// <summary>
        /// Adds 1-based indices into the adapter's AllCoordinates.
        /// </summary>
        public void AddIndices(List<int> pts)
        {
            indices.AddRange(pts);
        }

        /// <summary>
        /// Takes the indexed points of list as the pattern.
        /// </summary>
        public void AssignCoordinates(List<Point3D> list)
        {
            CoordinateList = indices.Select(i => list[i - 1]).ToList();
        }

        public List<double> CharacteristicLengths()
        {
            return null;
        }
    }
}
