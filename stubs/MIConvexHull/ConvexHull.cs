// Stand-in for the MIConvexHull library: only its 3-D convex hull (ConvexHull.Create), written here
// as a small quickhull that gives outward-oriented triangles whose corners are extreme points.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace MIConvexHull
{
    /// <summary>
    /// A point given to the hull; Position holds x, y, z.
    /// </summary>
    public interface IVertex
    {
        double[] Position { get; }
    }

    /// <summary>
    /// A triangle of the hull. Vertices holds its three corners, counter-clockwise seen from outside.
    /// </summary>
    public abstract class ConvexFace<TVertex, TFace>
        where TVertex : IVertex
        where TFace : ConvexFace<TVertex, TFace>
    {
        public TVertex[] Vertices { get; set; }
    }

    /// <summary>
    /// The hull as its triangles; none when the points span no volume.
    /// </summary>
    public class ConvexHull<TVertex, TFace>
        where TVertex : IVertex
        where TFace : ConvexFace<TVertex, TFace>, new()
    {
        public IEnumerable<TFace> Faces { get; internal set; }
    }

    /// <summary>
    /// Builds convex hulls.
    /// </summary>
    public static class ConvexHull
    {
        /// <summary>
        /// Builds the convex hull of data. Points inside the hull, on a flat part of it or repeated do not
        /// become corners (the tolerance is 1e-10 of the largest coordinate), so a flat side is covered by
        /// triangles between its extreme points only. Fewer than four points or points in one plane give
        /// no faces.
        /// </summary>
        public static ConvexHull<TVertex, TFace> Create<TVertex, TFace>(IList<TVertex> data)
            where TVertex : IVertex
            where TFace : ConvexFace<TVertex, TFace>, new()
        {
            List<int[]> triangles = new QuickHull(data.Select(v => v.Position).ToArray()).Build();
            return new ConvexHull<TVertex, TFace>
            {
                Faces = triangles.Select(t => new TFace { Vertices = t.Select(i => data[i]).ToArray() }).ToList()
            };
        }
    }

    /// <summary>
    /// Quickhull on point indices. A point becomes a corner only when it lies more than eps above a face
    /// and is the highest such point of all, so corners are extreme points. Which faces a new corner sees
    /// is decided exactly, in integers, so the faces stay a closed convex surface however flat or thin.
    /// </summary>
    internal class QuickHull
    {
        private class Face
        {
            public int[] V;
            public BigInteger[] Normal;
            public double[] N;
            public bool Dead;
        }

        private readonly double[][] p;
        private readonly BigInteger[][] exact;
        private readonly bool[] used;
        private readonly double eps;
        private readonly List<Face> faces = new List<Face>();
        private readonly Dictionary<long, Face> edges = new Dictionary<long, Face>();

        public QuickHull(double[][] points)
        {
            p = points;
            used = new bool[p.Length];
            // Rounding grows with the size of the coordinates, so the tolerance follows the largest.
            eps = 1e-10 * p.SelectMany(q => q.Take(3)).Select(Math.Abs).DefaultIfEmpty(0).Max();
            // A double is mantissa * 2^(exponent - 1075); one common shift turns all coordinates into integers.
            long[][] bits = p.Select(q => q.Take(3).Select(BitConverter.DoubleToInt64Bits).ToArray()).ToArray();
            int shift = bits.SelectMany(b => b).Where(b => (b & long.MaxValue) != 0)
                .Select(b => 1075 - Math.Max(1, (int)(b >> 52) & 0x7FF)).DefaultIfEmpty(0).Max();
            exact = bits.Select(b => b.Select(x => ToInteger(x, shift)).ToArray()).ToArray();
        }

        /// <summary>
        /// Triangles as index triples, counter-clockwise seen from outside; none without volume.
        /// </summary>
        public List<int[]> Build()
        {
            if (p.Length < 4) return new List<int[]>();
            // The first corners are the points farthest from the centre, from a line and from a plane. The
            // line runs from the first corner through the centre: distances from a far corner would be nearly
            // equal over a flat patch (the base of a cone), so the unevenness of its points would decide.
            double[] centre = Centre(Enumerable.Range(0, p.Length).ToArray());
            int i0 = Pick(i => Math.Sqrt(Len2(Sub(p[i], centre))));
            int i1 = i0 < 0 ? -1 : Pick(i => FromLine(i, p[i0], centre));
            int i2 = i1 < 0 ? -1 : Pick(i => FromLine(i, p[i0], p[i1]));
            if (i2 < 0) return new List<int[]>();
            BigInteger[] plane = Cross(Sub(exact[i1], exact[i0]), Sub(exact[i2], exact[i0]));
            double[] n = Unit(plane);
            int i3 = Pick(i => Math.Abs(Dot(n, Sub(p[i], p[i0]))));
            if (i3 < 0) return new List<int[]>();

            // Put i3 below the face i0, i1, i2; then these four faces are all counter-clockwise from outside.
            if (Dot(plane, Sub(exact[i3], exact[i0])).Sign > 0)
            {
                int t = i1; i1 = i2; i2 = t;
            }
            AddFace(i0, i1, i2);
            AddFace(i0, i3, i1);
            AddFace(i1, i3, i2);
            AddFace(i0, i2, i3);

            // Faces appended during the loop are visited later; a face with no point above it is final.
            for (int fi = 0; fi < faces.Count; fi++)
            {
                Face f = faces[fi];
                if (f.Dead) continue;
                int q = Pick(i => Distance(f, i) > eps && Above(f, i) ? Distance(f, i) : 0);
                if (q < 0) continue;

                List<Face> visible = new List<Face> { f };
                f.Dead = true;
                for (int k = 0; k < visible.Count; k++)
                {
                    for (int e = 0; e < 3; e++)
                    {
                        Face g = Twin(visible[k], e);
                        if (!g.Dead && Above(g, q))
                        {
                            g.Dead = true;
                            visible.Add(g);
                        }
                    }
                }

                // Each edge between a face that goes and one that stays gets a new face up to q.
                List<int[]> horizon = new List<int[]>();
                foreach (Face g in visible)
                    for (int e = 0; e < 3; e++)
                        if (!Twin(g, e).Dead) horizon.Add(new[] { g.V[e], g.V[(e + 1) % 3] });
                foreach (Face g in visible)
                    for (int e = 0; e < 3; e++)
                        edges.Remove(Key(g.V[e], g.V[(e + 1) % 3]));
                foreach (int[] h in horizon)
                    AddFace(h[0], h[1], q);
            }
            return faces.Where(f => !f.Dead).Select(f => f.V).ToList();
        }

        /// <summary>
        /// The next corner: of the points not yet corners, the highest (over a face, or off a line), or -1
        /// when none is higher than eps. Heights within eps of the highest count as ties; of those the one
        /// farthest from their centre wins, so a point amid a row or patch of equal height is not taken.
        /// </summary>
        private int Pick(Func<int, double> height)
        {
            int[] free = Enumerable.Range(0, p.Length).Where(i => !used[i]).ToArray();
            double[] h = free.Select(height).ToArray();
            double max = h.DefaultIfEmpty(0).Max();
            if (max <= eps) return -1;
            int[] ties = free.Where((i, k) => h[k] >= Math.Max(max - eps, eps)).ToArray();
            double[] c = Centre(ties);
            int best = ties.OrderByDescending(i => Len2(Sub(p[i], c))).First();
            used[best] = true;
            return best;
        }

        private void AddFace(int a, int b, int c)
        {
            Face f = new Face { V = new[] { a, b, c } };
            f.Normal = Cross(Sub(exact[b], exact[a]), Sub(exact[c], exact[a]));
            f.N = Unit(f.Normal);
            faces.Add(f);
            for (int e = 0; e < 3; e++)
                edges[Key(f.V[e], f.V[(e + 1) % 3])] = f;
        }

        /// <summary>
        /// The face across edge e (from corner e to the next) of f.
        /// </summary>
        private Face Twin(Face f, int e) => edges[Key(f.V[(e + 1) % 3], f.V[e])];

        private static long Key(int from, int to) => ((long)from << 32) | (uint)to;

        /// <summary>
        /// Height of point i over the face's plane, in doubles.
        /// </summary>
        private double Distance(Face f, int i) => Dot(f.N, Sub(p[i], p[f.V[0]]));

        /// <summary>
        /// Whether point i lies above the face's plane, decided exactly.
        /// </summary>
        private bool Above(Face f, int i) => Dot(f.Normal, Sub(exact[i], exact[f.V[0]])).Sign > 0;

        private double FromLine(int i, double[] a, double[] b) =>
            Math.Sqrt(Len2(Cross(Sub(p[i], a), Sub(b, a))) / Len2(Sub(b, a)));

        private double[] Centre(int[] points) =>
            Enumerable.Range(0, 3).Select(k => points.Average(i => p[i][k])).ToArray();

        /// <summary>
        /// An exact normal rounded to a unit vector: unlike a cross product in doubles it stays accurate for
        /// long, thin faces. Dropping low bits first keeps the components and their squares in range.
        /// </summary>
        private static double[] Unit(BigInteger[] normal)
        {
            int drop = Math.Max(0, normal.Max(x => x.ToByteArray().Length) * 8 - 500);
            double[] n = normal.Select(x => (double)(x >> drop)).ToArray();
            double length = Math.Sqrt(Len2(n));
            return n.Select(x => x / length).ToArray();
        }

        private static BigInteger ToInteger(long bits, int shift)
        {
            int e = (int)(bits >> 52) & 0x7FF;
            BigInteger m = new BigInteger((bits & 0xFFFFFFFFFFFFFL) | (e > 0 ? 1L << 52 : 0));
            m <<= Math.Max(e, 1) - 1075 + shift;
            return bits < 0 ? -m : m;
        }

        private static double[] Sub(double[] a, double[] b) => new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };

        private static BigInteger[] Sub(BigInteger[] a, BigInteger[] b) =>
            new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };

        private static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];

        private static BigInteger Dot(BigInteger[] a, BigInteger[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];

        private static double Len2(double[] a) => Dot(a, a);

        private static double[] Cross(double[] a, double[] b) =>
            new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };

        private static BigInteger[] Cross(BigInteger[] a, BigInteger[] b) =>
            new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
    }
}
