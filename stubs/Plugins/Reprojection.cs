// Stands in for the outside reprojection plug-in (IReproject).
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Projects object points into an image with the photogrammetric camera model.
    /// </summary>
    public class Reprojection : IReproject
    {
        /// <summary>
        /// Row and column of Pt in the image of pose R1 and the camera's ten parameters; false
        /// behind the camera or for degenerate input.
        /// </summary>
        public bool ReprojectPoint(Matrix3D R1, double[] camera, Point3D Pt, out double row, out double col)
        {
            return CameraModel.Project(R1, camera, Pt, out row, out col);
        }
    }
}
