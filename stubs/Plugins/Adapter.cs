// Stands in for the outside adapter of the adapter recognition plug-in (IAdapter).
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// An adapter: its points and its search pattern faces.
    /// </summary>
    public class Adapter : IAdapter
    {
        public string Type { get; set; } = "";

        public List<Point3D> AllCoordinates { get; set; } = new List<Point3D>();

        public List<IAdapterFace> Faces { get; set; } = new List<IAdapterFace>();

        public List<double> GetCharacteristicLengths(int i)
        {
            return null;
        }
    }
}
