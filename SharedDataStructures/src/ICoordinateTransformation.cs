using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace SharedDataStructures
{
    /// <summary>
    /// Fits the measured points onto control points of known coordinates.
    /// </summary>
    public interface ICoordinateTransformation : IPlugin
    {
        bool IsAvailable { get; }

        /// <summary>
        /// Pairs the control points with the measured points of the same number (the label) and
        /// computes the transformation of the control point coordinates onto the measured ones.
        /// Pairs deviating more than maxDeviation are left out; adapt allows a scale. Returns
        /// false when no transformation could be computed.
        /// </summary>
        bool MatchCoordinatePoints(List<CoordinateMatchPoint> pointPairs, IEnumerable<INumberedPoint> points, bool adapt, double maxDeviation, out List<Point3DPair> pairList, out double predictionError, out Matrix3D transformMatrix);
    }
}
