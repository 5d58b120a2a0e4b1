using System.Collections.Generic;
using System.Windows.Media.Media3D;
using SharedDataStructures;
namespace SharedDataStructures
{
    /// <summary>
    /// Point adjustment plugin; check IsAvailable before calling Adjust.
    /// </summary>
    public interface IAdjustPoint : IPlugin
    {
        bool IsAvailable { get; }
        /// <summary>
        /// The flag selects whether the camera poses are used inverted during the adjustment.
        /// </summary>
        void Adjust(Pt3DList points, IEnumerable<ICameraParametersAndPosition> cameras, bool _computeInverse);
    }
    /// <summary>
    /// Camera calibration together with the camera pose.
    /// </summary>
    public interface ICameraParametersAndPosition
    {
        /// <summary>
        /// Camera calibration parameters.
        /// </summary>
        double[] Calibration { get; set; }
        /// <summary>
        /// Rotation and translation of the camera.
        /// </summary>
        Matrix3D RT { get; set; }
    }
}
