/*
 * Maps a 3D point to a row and column using a matrix and a camera array, and also returns a bool.
 */
using System.Windows.Media.Media3D;

using SharedDataStructures;

namespace SharedDataStructures
{
    public interface IReproject : IPlugin
    {
        bool ReprojectPoint(Matrix3D R1, double[] camera, Point3D Pt, out double row, out double col);
    }
}
