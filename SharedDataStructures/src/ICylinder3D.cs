/*
 * Geometry plugin contract that fits a Cylinder3D to numbered points and reports the maximum,
 * minimum and average deviation of those points.
 */
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace SharedDataStructures
{
    public interface ICylinder3D : IGeometry
    {
        Cylinder3D Compute(List<INumberedPoint> points);
        void CalcDeviationParameters(Cylinder3D cyl, List<INumberedPoint> points, out double maxDeviation, out double minDeviation, out double avgDeviation);
    }
}
