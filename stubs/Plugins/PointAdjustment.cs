// Stands in for the outside point adjustment plug-in (IAdjustPoint).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// 3D points from their image observations: least-squares intersection of the viewing rays.
    /// </summary>
    public class PointAdjustment : IAdjustPoint
    {
        /// <summary>
        /// Licence answer of the stand-in: refused.
        /// </summary>
        public bool IsAvailable => false;

        /// <summary>
        /// observationIndexImage[i] belongs to the i-th camera. A point seen in at least two images
        /// gets the point nearest to its rays (Pose offsets), Error = RMS ray distance and Used true;
        /// any other point keeps its position with Used false.
        /// </summary>
        public void Adjust(Pt3DList points, IEnumerable<ICameraParametersAndPosition> cameraPoses, bool _computeInverse)
        {
            List<ICameraParametersAndPosition> cameras = cameraPoses.ToList();
            foreach (PointThreeD p in points)
            {
                var origins = new List<Point3D>();
                var directions = new List<Vector3D>();
                for (int i = 0; p.observationIndexImage != null && i < Math.Min(cameras.Count, p.observationIndexImage.Length); i++)
                {
                    Point2D o = p.observationIndexImage[i];
                    Matrix3D rt = cameras[i].RT;
                    double[] cal = cameras[i].Calibration;
                    if (o == null || cal == null || cal.Length < 10 || (_computeInverse && !rt.HasInverse)) continue;
                    if (_computeInverse) rt.Invert();
                    Vector3D d = CameraModel.Ray(rt, cal, o.Row, o.Column);
                    d.Normalize();
                    origins.Add(new Point3D(rt.OffsetX, rt.OffsetY, rt.OffsetZ));
                    directions.Add(d);
                }
                double[] x = origins.Count >= 2 ? Intersect(origins, directions) : null;
                p.Used = x != null;
                if (x == null) continue;
                var pt = new Point3D(x[0], x[1], x[2]);
                p.Pose.OffsetX = pt.X;
                p.Pose.OffsetY = pt.Y;
                p.Pose.OffsetZ = pt.Z;
                p.Error = Math.Sqrt(origins.Select((c, i) => Vector3D.CrossProduct(pt - c, directions[i]).LengthSquared).Average());
            }
        }

        /// <summary>
        /// The point with the least sum of squared distances from the rays (unit directions): the sum
        /// of (I - d dT)(x - o) = 0; null when the rays are parallel.
        /// </summary>
        private static double[] Intersect(List<Point3D> origins, List<Vector3D> directions)
        {
            var a = new double[3, 3];
            var b = new double[3];
            for (int i = 0; i < origins.Count; i++)
            {
                double[] d = { directions[i].X, directions[i].Y, directions[i].Z }, o = { origins[i].X, origins[i].Y, origins[i].Z };
                for (int j = 0; j < 3; j++)
                    for (int k = 0; k < 3; k++)
                    {
                        double m = (j == k ? 1 : 0) - d[j] * d[k];
                        a[j, k] += m;
                        b[j] += m * o[k];
                    }
            }
            return Numerics.Solve(a, b);
        }
    }
}
