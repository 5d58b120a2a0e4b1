/*
 * Geometry plugin contract that fits a Plane3D to numbered points and reports the maximum, minimum
 * and average deviation of those points.
 */
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace SharedDataStructures
{
    public interface IPlane3D : IGeometry
    {
        Plane3D Compute(List<INumberedPoint> points);
        void CalcDeviationParameters(Plane3D plane, List<INumberedPoint> points, out double maxDeviation, out double minDeviation, out double avgDeviation);
    }
}
