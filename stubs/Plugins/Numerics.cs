// Shared numerics of the plug-in stand-ins (they stand in for the outside computing plug-ins):
// symmetric eigen decomposition, small linear solves, Levenberg-Marquardt, the best-fit
// similarity transformation and the reading of numbered point lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Plugins
{
    /// <summary>
    /// Small dense linear algebra and fitting helpers used by the stand-ins.
    /// </summary>
    internal static class Numerics
    {
        /// <summary>
        /// Eigenvalues of a symmetric matrix by cyclic Jacobi rotations; the eigenvectors are the
        /// columns of vectors.
        /// </summary>
        public static double[] Eigen(double[,] a, out double[,] vectors)
        {
            int n = a.GetLength(0);
            a = (double[,])a.Clone();
            vectors = new double[n, n];
            for (int i = 0; i < n; i++) vectors[i, i] = 1;
            for (int sweep = 0; sweep < 100; sweep++)
            {
                double off = 0, diag = 0;
                for (int p = 0; p < n; p++)
                {
                    diag += a[p, p] * a[p, p];
                    for (int q = p + 1; q < n; q++) off += a[p, q] * a[p, q];
                }
                if (off <= 1e-30 * diag) break;
                for (int p = 0; p < n; p++)
                    for (int q = p + 1; q < n; q++)
                    {
                        if (a[p, q] == 0) continue;
                        double theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
                        double t = (theta >= 0 ? 1 : -1) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
                        for (int k = 0; k < n; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = c * akp - s * akq;
                            a[k, q] = s * akp + c * akq;
                            double vkp = vectors[k, p], vkq = vectors[k, q];
                            vectors[k, p] = c * vkp - s * vkq;
                            vectors[k, q] = s * vkp + c * vkq;
                        }
                        for (int k = 0; k < n; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = c * apk - s * aqk;
                            a[q, k] = s * apk + c * aqk;
                        }
                    }
            }
            return Enumerable.Range(0, n).Select(i => a[i, i]).ToArray();
        }

        /// <summary>
        /// Solves a x = b by Gaussian elimination with partial pivoting; null when a is (nearly)
        /// singular.
        /// </summary>
        public static double[] Solve(double[,] a, double[] b)
        {
            int n = b.Length;
            a = (double[,])a.Clone();
            double[] x = (double[])b.Clone();
            double scale = 0;
            foreach (double v in a) scale = Math.Max(scale, Math.Abs(v));
            for (int c = 0; c < n; c++)
            {
                int piv = c;
                for (int r = c + 1; r < n; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[piv, c])) piv = r;
                if (!(Math.Abs(a[piv, c]) > 1e-14 * scale)) return null;
                for (int k = 0; k < n; k++) { double t = a[c, k]; a[c, k] = a[piv, k]; a[piv, k] = t; }
                double tb = x[c]; x[c] = x[piv]; x[piv] = tb;
                for (int r = c + 1; r < n; r++)
                {
                    double f = a[r, c] / a[c, c];
                    for (int k = c; k < n; k++) a[r, k] -= f * a[c, k];
                    x[r] -= f * x[c];
                }
            }
            for (int r = n - 1; r >= 0; r--)
            {
                for (int k = r + 1; k < n; k++) x[r] -= a[r, k] * x[k];
                x[r] /= a[r, r];
            }
            return x;
        }

        /// <summary>
        /// Least-squares solution of rows · x = rhs through the normal equations; null when singular.
        /// </summary>
        public static double[] LeastSquares(IList<double[]> rows, IList<double> rhs)
        {
            int n = rows[0].Length;
            var ata = new double[n, n];
            var atb = new double[n];
            for (int i = 0; i < rows.Count; i++)
                for (int j = 0; j < n; j++)
                {
                    atb[j] += rows[i][j] * rhs[i];
                    for (int k = 0; k < n; k++) ata[j, k] += rows[i][j] * rows[i][k];
                }
            return Solve(ata, atb);
        }

        /// <summary>
        /// Minimizes the sum of squared residuals f(x) by Levenberg-Marquardt with a forward
        /// difference Jacobian; x is updated in place. True when the iteration converged.
        /// </summary>
        public static bool Minimize(Func<double[], double[]> f, double[] x)
        {
            int n = x.Length;
            double[] r = f(x);
            double cost = r.Sum(v => v * v), lambda = 1e-3;
            for (int iteration = 0; iteration < 200; iteration++)
            {
                if (double.IsNaN(cost) || double.IsInfinity(cost)) return false;
                var jtj = new double[n, n];
                var g = new double[n];
                var jac = new double[n][];
                for (int j = 0; j < n; j++)
                {
                    double xj = x[j], h = 1e-7 * Math.Max(1, Math.Abs(xj));
                    x[j] = xj + h;
                    double[] rj = f(x);
                    x[j] = xj;
                    jac[j] = rj.Select((v, i) => (v - r[i]) / h).ToArray();
                }
                double maxDiag = 0;
                for (int j = 0; j < n; j++)
                {
                    for (int k = 0; k < n; k++) jtj[j, k] = jac[j].Select((v, i) => v * jac[k][i]).Sum();
                    g[j] = -jac[j].Select((v, i) => v * r[i]).Sum();
                    maxDiag = Math.Max(maxDiag, jtj[j, j]);
                }
                while (true)
                {
                    var a = (double[,])jtj.Clone();
                    for (int j = 0; j < n; j++) a[j, j] += lambda * (jtj[j, j] + 1e-9 * maxDiag);
                    double[] d = Solve(a, g);
                    if (d != null)
                    {
                        double[] xn = x.Select((v, j) => v + d[j]).ToArray();
                        double[] rn = f(xn);
                        double cn = rn.Sum(v => v * v);
                        if (cn <= cost)
                        {
                            bool done = cost - cn <= 1e-14 * cost || d.Select((v, j) => Math.Abs(v) <= 1e-12 * Math.Max(1, Math.Abs(x[j]))).All(b => b);
                            Array.Copy(xn, x, n);
                            r = rn;
                            cost = cn;
                            lambda = Math.Max(lambda / 10, 1e-12);
                            if (done) return true;
                            break;
                        }
                    }
                    lambda *= 10;
                    // No damped step lowers the cost any more: x is at a minimum.
                    if (lambda > 1e12) return true;
                }
            }
            return false;
        }

        public static Point3D Centroid(IList<Point3D> pts)
        {
            return new Point3D(pts.Average(p => p.X), pts.Average(p => p.Y), pts.Average(p => p.Z));
        }

        /// <summary>
        /// Centroid and principal directions (unit) of the points, sorted by ascending spread; the
        /// first is the direction of least spread. values holds the spreads in the same order.
        /// </summary>
        public static Vector3D[] PrincipalAxes(IList<Point3D> pts, out Point3D center, out double[] values)
        {
            Point3D c = Centroid(pts);
            var cov = new double[3, 3];
            foreach (Point3D p in pts)
            {
                double[] d = { p.X - c.X, p.Y - c.Y, p.Z - c.Z };
                for (int j = 0; j < 3; j++)
                    for (int k = 0; k < 3; k++) cov[j, k] += d[j] * d[k];
            }
            double[] ev = Eigen(cov, out double[,] v);
            int[] order = Enumerable.Range(0, 3).OrderBy(i => ev[i]).ToArray();
            center = c;
            values = order.Select(i => ev[i]).ToArray();
            return order.Select(i => new Vector3D(v[0, i], v[1, i], v[2, i])).ToArray();
        }

        /// <summary>
        /// Two unit vectors u, v that complete the unit vector n to a right-handed orthonormal basis.
        /// </summary>
        public static void Basis(Vector3D n, out Vector3D u, out Vector3D v)
        {
            u = Vector3D.CrossProduct(n, Math.Abs(n.X) < 0.6 ? new Vector3D(1, 0, 0) : new Vector3D(0, 1, 0));
            u.Normalize();
            v = Vector3D.CrossProduct(n, u);
        }

        /// <summary>
        /// Least-squares circle {center u, center v, radius} of 2D points: algebraic fit, then
        /// geometric refinement.
        /// </summary>
        public static double[] FitCircle(IList<double[]> q)
        {
            double mu = q.Average(p => p[0]), mv = q.Average(p => p[1]);
            double[] k = LeastSquares(q.Select(p => new[] { 2 * (p[0] - mu), 2 * (p[1] - mv), 1.0 }).ToList(),
                q.Select(p => (p[0] - mu) * (p[0] - mu) + (p[1] - mv) * (p[1] - mv)).ToList());
            double[] x = k == null
                ? new[] { 0, 0, q.Average(p => Math.Sqrt((p[0] - mu) * (p[0] - mu) + (p[1] - mv) * (p[1] - mv))) }
                : new[] { k[0], k[1], Math.Sqrt(Math.Max(0, k[2] + k[0] * k[0] + k[1] * k[1])) };
            Minimize(c => q.Select(p => Math.Sqrt((p[0] - mu - c[0]) * (p[0] - mu - c[0]) + (p[1] - mv - c[1]) * (p[1] - mv - c[1])) - c[2]).ToArray(), x);
            return new[] { mu + x[0], mv + x[1], Math.Abs(x[2]) };
        }

        /// <summary>
        /// Least-squares similarity (rotation and translation, plus a uniform scale when scale is
        /// true) that maps src onto dst (Horn's quaternion method), as a WPF row-vector matrix:
        /// dst ≈ src * m. False (m identity) for fewer than three pairs or src points on a line.
        /// </summary>
        public static bool BestFit(IList<Point3D> src, IList<Point3D> dst, bool scale, out Matrix3D m)
        {
            m = Matrix3D.Identity;
            if (src.Count < 3 || dst.Count != src.Count) return false;
            PrincipalAxes(src, out Point3D cs, out double[] spread);
            if (!(spread[1] > 1e-12 * spread[2])) return false;
            Point3D cd = Centroid(dst);
            var s = new double[3, 3];
            double ss = 0;
            for (int i = 0; i < src.Count; i++)
            {
                Vector3D a = src[i] - cs, b = dst[i] - cd;
                double[] av = { a.X, a.Y, a.Z }, bv = { b.X, b.Y, b.Z };
                for (int j = 0; j < 3; j++)
                    for (int k = 0; k < 3; k++) s[j, k] += av[j] * bv[k];
                ss += a.LengthSquared;
            }
            double[,] nm =
            {
                { s[0, 0] + s[1, 1] + s[2, 2], s[1, 2] - s[2, 1], s[2, 0] - s[0, 2], s[0, 1] - s[1, 0] },
                { s[1, 2] - s[2, 1], s[0, 0] - s[1, 1] - s[2, 2], s[0, 1] + s[1, 0], s[2, 0] + s[0, 2] },
                { s[2, 0] - s[0, 2], s[0, 1] + s[1, 0], -s[0, 0] + s[1, 1] - s[2, 2], s[1, 2] + s[2, 1] },
                { s[0, 1] - s[1, 0], s[2, 0] + s[0, 2], s[1, 2] + s[2, 1], -s[0, 0] - s[1, 1] + s[2, 2] }
            };
            double[] ev = Eigen(nm, out double[,] v);
            int best = Array.IndexOf(ev, ev.Max());
            double w = v[0, best], x = v[1, best], y = v[2, best], z = v[3, best];
            // Rotation of column vectors: dst' = r src'.
            double[,] r =
            {
                { w * w + x * x - y * y - z * z, 2 * (x * y - w * z), 2 * (x * z + w * y) },
                { 2 * (x * y + w * z), w * w - x * x + y * y - z * z, 2 * (y * z - w * x) },
                { 2 * (x * z - w * y), 2 * (y * z + w * x), w * w - x * x - y * y + z * z }
            };
            double f = 1;
            if (scale)
            {
                double sum = 0;
                for (int j = 0; j < 3; j++)
                    for (int k = 0; k < 3; k++) sum += r[j, k] * s[k, j];
                f = sum / ss;
            }
            double tx = cd.X - f * (r[0, 0] * cs.X + r[0, 1] * cs.Y + r[0, 2] * cs.Z);
            double ty = cd.Y - f * (r[1, 0] * cs.X + r[1, 1] * cs.Y + r[1, 2] * cs.Z);
            double tz = cd.Z - f * (r[2, 0] * cs.X + r[2, 1] * cs.Y + r[2, 2] * cs.Z);
            m = new Matrix3D(f * r[0, 0], f * r[1, 0], f * r[2, 0], 0,
                             f * r[0, 1], f * r[1, 1], f * r[2, 1], 0,
                             f * r[0, 2], f * r[1, 2], f * r[2, 2], 0,
                             tx, ty, tz, 1);
            return true;
        }

        /// <summary>
        /// Largest, smallest and mean value; all zero for no values.
        /// </summary>
        public static void Stats(IEnumerable<double> values, out double max, out double min, out double mean)
        {
            List<double> l = values.ToList();
            max = l.Count > 0 ? l.Max() : 0;
            min = l.Count > 0 ? l.Min() : 0;
            mean = l.Count > 0 ? l.Average() : 0;
        }

        /// <summary>
        /// Reads a line "number x y z" (fields separated by spaces, tabs or semicolons, invariant
        /// culture); false when it is not such a line.
        /// </summary>
        public static bool TryParsePoint(string line, out int number, out Point3D point)
        {
            string[] f = line.Split(new[] { ' ', '\t', ';' }, StringSplitOptions.RemoveEmptyEntries);
            CultureInfo ci = CultureInfo.InvariantCulture;
            point = new Point3D();
            number = 0;
            if (f.Length < 4 || !int.TryParse(f[0], NumberStyles.Integer, ci, out number)
                || !double.TryParse(f[1], NumberStyles.Float, ci, out double x)
                || !double.TryParse(f[2], NumberStyles.Float, ci, out double y)
                || !double.TryParse(f[3], NumberStyles.Float, ci, out double z)) return false;
            point = new Point3D(x, y, z);
            return true;
        }
    }
}
