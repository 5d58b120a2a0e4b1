/*
 * Geometry plugin contract that fits a Sphere3D to numbered points and reports the maximum,
 * minimum and average deviation of those points.
 */
using System.Collections.Generic;

using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace SharedDataStructures
{
    public interface ISphere3D : IGeometry
    {
        Sphere3D Compute(List<INumberedPoint> points);
        void CalcDeviationParameters(Sphere3D sphere, List<INumberedPoint> points, out double maxDeviation, out double minDeviation, out double avgDeviation);
    }
}
