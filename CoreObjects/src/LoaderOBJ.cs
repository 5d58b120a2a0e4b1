/*
 * Reads a text point file line by line and returns a triangle mesh in which every accepted point
 * becomes a cube 0.4 wide centred on it. The reading loop fills a point list first. Only after the
 * whole file has been read does a second loop emit twelve faces per point, placing corners with
 * add2Point3D and calling Face.computeNormal on each. Numbers are read in en-US format, and a file
 * with the .pcd extension is scaled down tenfold. Any exception while reading or building returns
 * null instead of a partial list.
 */
using System;
using System.IO;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// Turns every vertex or bare line with three numbers into a point and draws each point as a small
    /// closed box of twelve triangles, so a bare point list can be shown as a mesh.
    /// </summary>
    class LoaderOBJ
    {
        /// <summary>
        /// Adds two points component by component. The loader uses it to move a corner offset of
        /// the cube template onto a data point, e.g. (-0.2,-0.2,0.2) plus (1,2,3) gives
        /// (0.8,1.8,3.2).
        /// </summary>
        private static Point3D add2Point3D(Point3D pt1, Point3D pt2)
        {
            return new Point3D()
            {
                X = pt1.X + pt2.X,
                Y = pt1.Y + pt2.Y,
                Z = pt1.Z + pt2.Z
            };
        }

        public static List<IFace> load(string filename)
        {
            // Fixed en-US parsing means a period is always read as the decimal point, whatever the
            // machine's regional settings.
            CultureInfo culture = new CultureInfo("en-US");
            List<Face> faceList = new List<Face>(0);
            // The large starting capacity only avoids regrowth on big point files; the list still
            // grows past it.
            List<Point3D> points = new List<Point3D>(1000000);
            List<int> shapeIndexes = new List<int>(1000000);

            try
            {
                string line;
                string[] items;
                double scale;
                
                using (StreamReader sr = new StreamReader(filename))
                {
                    double scale2 = 1;
                    // The extension test is an exact, case-sensitive match, so ".PCD" keeps scale
                    // 1; with ".pcd" a value of 5 becomes 0.5.
                    if (Path.GetExtension(filename).Equals(".pcd"))
                        scale2 = 0.1;

                    while ((line = sr.ReadLine()) != null)
                    {
                        Point3D p = default(Point3D);

                        // A line led by another keyword than "v" (normals, texture points, faces,
                        // headers) holds no point.
                        if (line.Length > 0 && char.IsLetter(line[0]) && !line.StartsWith("v ") && !line.StartsWith("v\t"))
                            continue;

                        //Get first line
                        line = line.Replace("v", "");
                        // Every 'v' character was removed, not only the leading keyword, and the
                        // rest splits on single spaces. Consecutive spaces give empty items, which
                        // fail to parse and are passed over.
                        items = line.Split(' ');

                        // count tracks how many numbers have parsed. Tokens that are not numbers
                        // are skipped without resetting it, so the first three numeric tokens on
                        // the line become X, Y and Z.
                        int count = 0;
                        for (int i = 0; i < items.GetLength(0); ++i)
                        {
                            double val;
                            if (Double.TryParse(items[i], NumberStyles.Float, culture, out val))
                            {
                                if (count == 0)
                                    p.X = val * scale2;
                                if (count == 1)
                                    p.Y = val * scale2;
                                if (count == 2)
                                    p.Z = val * scale2;
                                count++;
                            }
                            // Stopping after the third number ignores any further values on the
                            // line.
                            if (count > 2)
                            {
                                break;
                            }
                        }

                        // Lines with fewer than three numbers, including empty ones, add no point.
                        if (count == 3)
                            points.Add(p);
                    }
                }

                // Half the cube's edge: corners sit 0.2 from the point on each axis, giving a cube
                // 0.4 wide.
                scale = 0.2;
                // These are the eight corner offsets. M is the all-negative corner and X the
                // all-positive one, and each other letter has its own sign pattern as written.
                Point3D planeM = new Point3D(-1 * scale, -1 * scale, -1 * scale);
                Point3D planeN = new Point3D(-1 * scale, -1 * scale, 1 * scale);
                Point3D planeP = new Point3D(-1 * scale, 1 * scale, -1 * scale);
                Point3D planeQ = new Point3D(-1 * scale, 1 * scale, 1 * scale);
                Point3D planeR = new Point3D(1 * scale, -1 * scale, -1 * scale);
                Point3D planeS = new Point3D(1 * scale, -1 * scale, 1 * scale);
                Point3D planeT = new Point3D(1 * scale, 1 * scale, -1 * scale);
                Point3D planeX = new Point3D(1 * scale, 1 * scale, 1 * scale);

                // Each point yields twelve triangles, two per cube side, with each pair sharing a
                // diagonal. MNQ/MPQ lie at x=-0.2, RSX/RTX at x=+0.2, MNS/MRS at y=-0.2, PQX/PTX
                // at y=+0.2, MPT/MRT at z=-0.2 and NQX/NSX at z=+0.2. For a file with n points the
                // result holds 12n faces.
                foreach (Point3D pt in points)
                {
                    // A new Face is created for every triangle, so no two list entries share an
                    // object.
                    Face f = new Face();
                    f.point1 = add2Point3D(planeM, pt);
                    f.point2 = add2Point3D(planeN, pt);
                    f.point3 = add2Point3D(planeQ, pt);
                    f.computeNormal();
                    faceList.Add(f);

                    f = new Face();
                    f.point1 = add2Point3D(planeM, pt);
                    f.point2 = add2Point3D(planeP, pt);
                    f.point3 = add2Point3D(planeQ, pt);
                    f.computeNormal();
                    faceList.Add(f);

                    f = new Face();
                    f.point1 = add2Point3D(planeR, pt);
                    f.point2 = add2Point3D(planeS, pt);
                    f.point3 = add2Point3D(planeX, pt);
                    f.computeNormal();
                    faceList.Add(f);

                    f = new Face();
                    f.point1 = add2Point3D(planeR, pt);
                    f.point2 = add2Point3D(planeT, pt);
                    f.point3 = add2Point3D(planeX, pt);
                    f.computeNormal();
                    faceList.Add(f);

                    f = new Face();
                    f.point1 = add2Point3D(planeM, pt);
                    f.point2 = add2Point3D(planeN, pt);
                    f.point3 = add2Point3D(planeS, pt);
                    f.computeNormal();
                    faceList.Add(f);

                    f = new Face();
                    f.point1 = add2Point3D(planeM, pt);
                    f.point2 = add2Point3D(planeR, pt);
                    f.point3 = add2Point3D(planeS, pt);
                    f.computeNormal();
                    faceList.Add(f);

                    f = new Face();
                    f.point1 = add2Point3D(planeP, pt);
                    f.point2 = add2Point3D(planeQ, pt);
                    f.point3 = add2Point3D(planeX, pt);
                    f.computeNormal();
                    faceList.Add(f);

                    f = new Face();
                    f.point1 = add2Point3D(planeP, pt);
                    f.point2 = add2Point3D(planeT, pt);
                    f.point3 = add2Point3D(planeX, pt);
                    f.computeNormal();
                    faceList.Add(f);

                    f = new Face();
                    f.point1 = add2Point3D(planeM, pt);
                    f.point2 = add2Point3D(planeP, pt);
                    f.point3 = add2Point3D(planeT, pt);
                    f.computeNormal();
                    faceList.Add(f);

                    f = new Face();
                    f.point1 = add2Point3D(planeM, pt);
                    f.point2 = add2Point3D(planeR, pt);
                    f.point3 = add2Point3D(planeT, pt);
                    f.computeNormal();
                    faceList.Add(f);

                    f = new Face();
                    f.point1 = add2Point3D(planeN, pt);
                    f.point2 = add2Point3D(planeQ, pt);
                    f.point3 = add2Point3D(planeX, pt);
                    f.computeNormal();
                    faceList.Add(f);

                    f = new Face();
                    f.point1 = add2Point3D(planeN, pt);
                    f.point2 = add2Point3D(planeS, pt);
                    f.point3 = add2Point3D(planeX, pt);
                    f.computeNormal();
                    faceList.Add(f);
                }
            }
            catch
            {
                // Any failure, such as a missing file or a read error, discards all points read so
                // far and yields null rather than a partial mesh.
                return null;
            }

            // The concrete Face list is cast element by element to the IFace interface that
            // callers receive.
            return faceList.Cast<IFace>().ToList();
        }
    }
}
