/*
 * Fits a plane to measured points. With more than two points it uses the plug-in class that
 * Options registers for IPlane3D; with exactly two, it builds the plane through both points whose
 * normal is closest to their averaged surface normals. The static helpers return the same result
 * as a Point3DSource numbered 0 without making a plane. After Compute sets BasePoint and Normal,
 * Paint draws the projected outline, CalcDeviationParameters measures signed distances and
 * CalcDeformation stores offsets onto the plane.
 */
using MIConvexHull;
using SharedDataStructures;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace CoreObjects
{
    public class plane : Geometry
    {
        public plane(GeometrySerialize gs, ModelVisual3D td, Points3DList pts, GeometryList geo)
            : base(gs, td, pts, geo)
        { }
        public plane(List<int> _selected, ModelVisual3D td, Points3DList pts, GeometryList geo)
            : base(_selected, td, pts, geo)
        { }

        /// <summary>
        /// The plug-in is checked here too, so an unavailable plug-in gives null before any lookup;
        /// points are picked from pts by number, in pts order.
        /// </summary>
        public static INumberedPoint createServerPlanesForStairs(List<int> _selected, Points3DList pts)
        {
            Type t = Options.getPlugInClasstype(InterfaceTypeStatic);
            if (t == null) return null;

            IPlane3D p = (IPlane3D)Activator.CreateInstance(t);
            if (!p.IsAvailable) return null;

            List<INumberedPoint> _selectedServerPoints = pts.Where(x => _selected.Contains(x.Number)).Cast<INumberedPoint>().ToList();
            return createServerPlanesForStairs(_selectedServerPoints);
        }

        public static INumberedPoint createServerPlanesForStairs(List<INumberedPoint> _selected)
        {
            Type t = Options.getPlugInClasstype(InterfaceTypeStatic);
            if (t == null) return null;

            IPlane3D p = (IPlane3D)Activator.CreateInstance(t);
            if (!p.IsAvailable) return null;

            // More than two points go to the plug-in fit, and the fitted center becomes the base
            // point.
            if (_selected.Count > 2)
            {
                Plane3D piece = p.Compute(_selected);
                return new Point3DSource(0, piece.Center.X, piece.Center.Y, piece.Center.Z,
                    piece.Normal.X, piece.Normal.Y, piece.Normal.Z);
            }
            else
            {
                // dir × (ave × dir) is ave minus its part along dir, a normal at right angles to
                // the line through both points, left unnormalized. E.g. normals (0,0,1) twice,
                // points (2,0,0) and (0,0,0): ave (0,0,1), dir (1,0,0), v (0,1,0), normal (0,0,1).
                Vector3D ave = _selected[0].Normal + _selected[1].Normal;
                ave.Normalize();
                Vector3D dir = _selected[0].Point - _selected[1].Point;
                dir.Normalize();
                Vector3D v = Vector3D.CrossProduct(ave, dir);
                Vector3D nrm = Vector3D.CrossProduct(dir, v);

                // Adding the two points and halving gives their midpoint, e.g. (1,0,0) in the
                // example above.
                Point3D basePoint = Point3D.Add(_selected[0].Point, (Vector3D)_selected[1].Point);
                basePoint = (Point3D)Vector3D.Multiply((Vector3D)basePoint, 0.5);
                return new Point3DSource(0, basePoint.X, basePoint.Y, basePoint.Z, nrm.X, nrm.Y, nrm.Z);
            }

        }

       // draw the planes without min max
        public override void Paint(List<INumberedPoint> _selected)
        {
            // More than two points are drawn as a light blue mesh over the faces from
            // calcPlaneOuterPoints, which also fills outerPoints. Otherwise a cylinder is drawn
            // between the first two points; nothing is drawn when ThreeD is null.
            if (_selected.Count > 2)
            {
                outerPoints = calcPlaneOuterPoints(_selected);

                STLMesh stlMesh = new STLMesh(outerPoints, false, new SolidColorBrush(Colors.LightBlue), true);
                if (ThreeD != null)
                {
                    graphicsHandle = Draw3D.DrawSTL(stlMesh, "geometry" + id.ToString(), ThreeD);
                }
            }
            else  // no valid plane compute because only 2 points
            {
                if ((ThreeD != null) && (_selected.Count > 0))
                {
                    graphicsHandle = Draw3D.DrawCylinder(_selected[0].Point, _selected[1].Point, 5, "geometry" + id.ToString(CultureInfo.InvariantCulture), ThreeD);
                }
            }
        }

        public override string CheckInput(List<INumberedPoint> _selected)
        {
            return CheckGeometryInputs.CheckPlaneInputs(_selected.Select(x => x.Number).ToList(), points3D, geometryList);

        }

        public override string CheckInput(List<int> _selected)
        {
            return CheckGeometryInputs.CheckPlaneInputs(_selected, points3D, geometryList);
        }

        /// <summary>
        /// Planes always report unlocked, so the license checks in GeometryList never stop a plane.
        /// </summary>
        public override bool IsUnlocked()
        {
            return true;
        }

        public override bool Compute(List<INumberedPoint> _selected)
        {
            // Only the fit of more than two points needs the plug-in; the two-point case runs
            // locally and returns true.
            if (_selected.Count > 2)
            {
                Type t = Options.getPlugInClasstype(InterfaceType);
                if (t == null) return false;

                IPlane3D p = (IPlane3D)Activator.CreateInstance(t);
                if (!p.IsAvailable) return false;

                Plane3D piece = p.Compute(_selected);
                BasePoint = piece.Center;
                Normal = piece.Normal;
                valid = true;
                return true;
            }
            else
            {
                // The two-point case reads positions and normals from points3D by number, not from
                // the passed objects, then builds the same normal and midpoint as the static
                // helper.
                Vector3D ave = points3D.GetByPointNumber(_selected[0].Number).Normal + points3D.GetByPointNumber(_selected[1].Number).Normal;
                ave.Normalize();
                Vector3D dir = points3D.GetByPointNumber(_selected[0].Number).Point - points3D.GetByPointNumber(_selected[1].Number).Point;
                dir.Normalize();
                Vector3D v = Vector3D.CrossProduct(ave, dir);
                Normal = Vector3D.CrossProduct(dir, v);

                BasePoint = Point3D.Add(points3D.GetByPointNumber(_selected[0].Number).Point, (Vector3D)points3D.GetByPointNumber(_selected[1].Number).Point);
                BasePoint = (Point3D)Vector3D.Multiply((Vector3D)BasePoint, 0.5);
                valid = true;
                return true;
            }
        }
        public List<IFace> calcPlaneOuterPoints(List<INumberedPoint> pointList)
        {
            return calcPlaneOuterPoints(pointList, BasePoint, Normal);
       }

        /// <summary>
        /// Projects every point onto the plane and adds an apex numbered -1, a million units along
        /// the normal. This makes the convex hull a solid pyramid instead of a flat, degenerate
        /// set; dropping each face that touches the apex leaves the triangles covering the
        /// projected outline.
        /// </summary>
        public static List<IFace> calcPlaneOuterPoints(List<INumberedPoint> pointList, Point3D BasePoint, Vector3D Normal)
        {

            List<FaceConvexHull> faces = new List<FaceConvexHull>();

            List<Point3DSource> pL = new List<CoreObjects.Point3DSource>();
            for (int i = 0; i < pointList.Count; i++)
            {
                INumberedPoint p = pointList[i];
                Vector3D projectedPt = Geometry.OrthogonalProjection((Vector3D)p.Point, (Vector3D)BasePoint, Normal);
                pL.Add(new Point3DSource(p.Number, projectedPt.X, projectedPt.Y, projectedPt.Z));
            }
            Point3DSource ps = new Point3DSource(-1, BasePoint.X + Normal.X * 1000000, BasePoint.Y + Normal.Y * 1000000, BasePoint.Z + Normal.Z * 1000000);
            pL.Add(ps);

            var convexHull = ConvexHull.Create<Point3DSource, FaceConvexHull>(pL);
            List<FaceConvexHull> fcs = new List<FaceConvexHull>(convexHull.Faces);

            foreach (FaceConvexHull fc in fcs)
            {
                 if ((fc.Vertices[0].Number == -1) || (fc.Vertices[1].Number == -1) || (fc.Vertices[2].Number == -1)) continue;

                fc.point1 = fc.Vertices[0].Point;
                fc.point2 = fc.Vertices[1].Point;
                fc.point3 = fc.Vertices[2].Point;
                faces.Add(fc);

                // compute normal
                fc.computeNormal();
            }
            return faces.Cast<IFace>().ToList();
        }

        public override void CalcDeviationParameters(List<INumberedPoint> _selected)
        {
            // Max starts at double.MinValue and min at double.MaxValue, so with no points they
            // keep these values and the mean stays 0.
            maxAbsolutDistance = double.MinValue;
            minAbsolutDistance = double.MaxValue;
            meanAbsolutDistance = 0;

            foreach (INumberedPoint ptn in _selected)
            {
                Vector3D ptOnLine = Geometry.OrthogonalProjection((Vector3D)ptn.Point, (Vector3D)this.BasePoint, this.Normal);
                // The sign comes from a point 100000 along the normal: a point farther from it
                // than its projection is below the plane and gets a negative distance. E.g. normal
                // (0,0,1), base at the origin, point (0,0,-2): d 2, d2 100000, d3 100002, so d
                // becomes -2.
                Point3D ptOnLineFar = Point3D.Add(this.BasePoint, Vector3D.Multiply(1e5, this.Normal));
                double d = Point3D.Subtract(ptn.Point, (Point3D)ptOnLine).Length;
                double d2 = Point3D.Subtract((Point3D)ptOnLine, ptOnLineFar).Length;
                double d3 = Point3D.Subtract(ptn.Point, ptOnLineFar).Length;

                if (d3 > d2) d *= -1;

                if (maxAbsolutDistance < d) maxAbsolutDistance = d;
                if (minAbsolutDistance > d) minAbsolutDistance = d;
                meanAbsolutDistance += d;
            }

            // This is a mean of signed distances, so points on both sides can cancel.
            if (meanAbsolutDistance != 0) meanAbsolutDistance /= _selected.Count;
            updateGeoTableForDeviation();

            Type t = Options.getPlugInClasstype(InterfaceType);
            if (t == null) return;

            IPlane3D p = (IPlane3D)Activator.CreateInstance(t);
            if (!p.IsAvailable) return;

            // When the plug-in is available, its values overwrite the locally computed ones, and
            // the table is updated again with them.
            p.CalcDeviationParameters(new Plane3D(BasePoint, Normal), _selected, out maxAbsolutDistance, out minAbsolutDistance, out meanAbsolutDistance);
            updateGeoTableForDeviation();
        }

        public override void CalcDeformation()
        {
            // Only points marked selected are changed; each gets its projection minus itself, the
            // vector that moves it onto the plane.
            foreach (Points3D p in points3D.Where(p => p.IsSelected))
            {
                Vector3D ptOnLine = Geometry.OrthogonalProjection((Vector3D)p.Point, (Vector3D)this.BasePoint, this.Normal);
                Vector3D deformation = Vector3D.Subtract(ptOnLine, (Vector3D)p.Point);
                p.DeformationVector3D = deformation;
            }
        }

        public override GeometryTypes typeCode
        {
            get { return GeometryTypes.Plane; }
        }

        public override string Value
        {
            get { return ""; }
        }
        public override string Type
        {
            get { return Properties.geometryResources.Plane; }
        }

        /// <summary>
        /// Static copy of InterfaceType, so the static helpers can find the plug-in without an
        /// instance.
        /// </summary>
        public static string InterfaceTypeStatic { get { return "IPlane3D"; } }
        public override string InterfaceType
        {
            get { return "IPlane3D"; }
        }

    }       
}
