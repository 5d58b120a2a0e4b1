/*
 * Base for geometry plugins, adding an availability flag to IPlugin.
 */
using System.Windows.Media.Media3D;

namespace SharedDataStructures
{
    public interface IGeometry : SharedDataStructures.IPlugin
    {
        bool IsAvailable { get; }
    }
}
