using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// Export plug-in for the geometries of a project.
    /// </summary>
    public interface IExportClass : IPlugin
    {
        /// <summary>
        /// Writes the geometries into the given file.
        /// </summary>
        void exportGeometry(string file, GeometryList geometries, Points3DList points, bool exportPoints, bool exportHidden);
    }
}
