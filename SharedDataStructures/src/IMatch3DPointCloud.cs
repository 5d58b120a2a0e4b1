using System.Collections.Generic;

using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace SharedDataStructures
{
    /// <summary>
    /// This is an IPlugin but not an IGeometry, so it declares its own IsAvailable.
    /// </summary>
    public interface IMatch3DPointCloud : IPlugin
    {
        bool IsAvailable { get; }

        /// <summary>
        /// Compute the transformation matrix (scaled)
        /// </summary>
        Matrix3D TransformScaled(List<Point3DPair> PointNumberXY, out double SquardSumOfError);

        /// <summary>
        /// Compute the transformation matrix (unscaled)
        /// </summary>
        Matrix3D TransformUnscaled(List<Point3DPair> PointNumberXY, out double SquardSumOfError);

        /// <summary>
        /// Compute the transformation matrix (scaled) RANSAC
        /// </summary>
        Matrix3D TransformRANSACScaled(List<Point3DPair> PointNumberXY, double tolerance,
                                                    out double SquardSumOfError,
                                                    out List<Point3DPair> TransformedPoints);


        /// <summary>
        /// Compute the transformation matrix (unscaled) RANSAC
        /// </summary>
        Matrix3D TransformRANSACUnscaled(List<Point3DPair> PointNumberXY, double tolerance,
                                                    out double SquardSumOfError,
                                                    out List<Point3DPair> TransformedPoints);
    }

}
