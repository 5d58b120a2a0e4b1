using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// Calibration and pose of one image, as handed to the point adjustment plug-in.
    /// </summary>
    public class CameraParametersAndPosition : ICameraParametersAndPosition
    {
        /// <summary>
        /// x, y, z, A1, A2, A3, B1, B2, C1, C2 of the image's camera, the order the 2D view passes
        /// to the reprojection.
        /// </summary>
        public double[] Calibration { get; set; }

        /// <summary>
        /// The image's homogeneous orientation matrix.
        /// </summary>
        public Matrix3D RT { get; set; }

        public CameraParametersAndPosition(Image image)
        {
            CameraSerialize c = image.cameraID;
            Calibration = new[] { c.x, c.y, c.z, c.A1, c.A2, c.A3, c.B1, c.B2, c.C1, c.C2 };
            RT = image.homogenousMatrix;
        }
    }
}
