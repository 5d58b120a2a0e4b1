// Stands in for the outside control point transformation plug-in (ICoordinateTransformation).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Best-fit transformation of control points onto the measured points of the same number.
    /// </summary>
    public class ControlPointMatch : ICoordinateTransformation
    {
        /// <summary>
        /// Licence answer of the stand-in: refused.
        /// </summary>
        public bool IsAvailable => false;

        /// <summary>
        /// Pairs the control points (Label = point number) with the measured points, fits
        /// measured ≈ control * transformMatrix (rigid, with a uniform scale when adapt is true) and
        /// drops the worst pair while its residual exceeds maxDeviation and more than three pairs
        /// remain. pairList holds (measured number, measured point, control number, control point);
        /// predictionError is the RMS residual of the kept pairs.
        /// </summary>
        public bool MatchCoordinatePoints(List<CoordinateMatchPoint> pointPairs, IEnumerable<INumberedPoint> points, bool adapt, double maxDeviation, out List<Point3DPair> pairList, out double predictionError, out Matrix3D transformMatrix)
        {
            pairList = new List<Point3DPair>();
            predictionError = 0;
            transformMatrix = Matrix3D.Identity;
            Dictionary<int, Point3D> measured = points.GroupBy(p => p.Number).ToDictionary(g => g.Key, g => g.First().Point);
            var pairs = new List<(int number, Point3D control, Point3D measured)>();
            foreach (CoordinateMatchPoint c in pointPairs)
                if (int.TryParse(c.Label?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)
                    && measured.TryGetValue(n, out Point3D m) && pairs.All(q => q.number != n))
                    pairs.Add((n, c.Point, m));
            while (true)
            {
                if (!Numerics.BestFit(pairs.Select(q => q.control).ToList(), pairs.Select(q => q.measured).ToList(), adapt, out Matrix3D fit)) return false;
                double[] residuals = pairs.Select(q => (fit.Transform(q.control) - q.measured).Length).ToArray();
                int worst = Array.IndexOf(residuals, residuals.Max());
                if (residuals[worst] > maxDeviation && pairs.Count > 3)
                {
                    pairs.RemoveAt(worst);
                    continue;
                }
                transformMatrix = fit;
                predictionError = Math.Sqrt(residuals.Average(r => r * r));
                pairList = pairs.Select(q => new Point3DPair(q.number, q.measured, q.number, q.control)).ToList();
                return true;
            }
        }
    }
}
