/*
 * Fits a circle to measured points lying on one previously built plane. The selection mixes point
 * numbers with one geometry number; CheckInput applies CheckCircleInputs. Compute separates the
 * plane from the measured points, loads the ICircle3D plug-in and stores the fitted centre, normal
 * and radius in BasePoint, Normal and value1. Those three fields then drive Paint, which draws a
 * disk; CalcDeviationParameters, which asks the same plug-in for distance statistics; and
 * CalcDeformation, which sets a deformation vector on each selected point. Compute therefore has
 * to succeed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedDataStructures;
using System.Windows.Media.Media3D;
using CoreObjects.Properties;

namespace CoreObjects
{
    class Circle : Geometry
    {
        public Circle(GeometrySerialize gs, ModelVisual3D td, Points3DList pts, GeometryList geo) : base(gs, td, pts, geo)
        {
        }

        public Circle(List<int> selected, ModelVisual3D td, Points3DList pts, GeometryList geo) : base(selected, td, pts, geo)
        {
        }

        public override void Paint(List<INumberedPoint> _selected)
        {
            // Drawing happens only when a 3D container was supplied; the handle is kept in
            // graphicsHandle under the name geometry plus id.
            if (ThreeD != null)
                graphicsHandle = Draw3D.DrawDisk((Vector3D)BasePoint, Normal, value1, "geometry" + id, ThreeD);
        }

        public override string CheckInput(List<INumberedPoint> _selected)
        {
            return CheckGeometryInputs.CheckCircleInputs(_selected.Select(x => x.Number).ToList(), points3D, geometryList);
        }
        public override string CheckInput(List<int> _selected)
        {
            return CheckGeometryInputs.CheckCircleInputs(_selected, points3D, geometryList);
        }

        public override bool Compute(List<INumberedPoint> _selected)
        {
            // Measured points are the numbers outside the geometry range. Numbers inside it that
            // name a plane form the plane candidates, and any other geometry is dropped.
            List<int> selPoints = _selected.Where(x => (x.Number >= Options.geometryEndingPointNumber || x.Number < Options.geometryStartingPointNumber))
                                                .Select(x => x.Number).ToList();

            IEnumerable<INumberedPoint> plane = _selected.Where(x => x.Number < Options.geometryEndingPointNumber && !(x.Number < Options.geometryStartingPointNumber))
                                                .Where(y => geometryList[y.Number - Options.geometryStartingPointNumber].typeCode == GeometryTypes.Plane);

            if (plane.Count() != 1)
                return false;

            INumberedPoint curPlane = plane.First();

            // Coordinates come from the shared points3D list, matched by number, rather than from
            // the passed selection objects.
            List<INumberedPoint> ps = points3D.Where(x => selPoints.Contains(x.Number)).Cast<INumberedPoint>().ToList();

            // Both an IPlane3D and an ICircle3D plug-in type must be registered; only the circle
            // type is instantiated.
            Type algT = Options.getPlugInClasstype("IPlane3D");
            if (algT == null)
                return false;

            algT = Options.getPlugInClasstype(this.InterfaceType);
            if (algT == null)
                return false;

            ICircle3D algITmp = (ICircle3D)Activator.CreateInstance(algT, new object[] { });
            if(!algITmp.IsAvailable)
                return false;

            // The chosen plane is handed to the plug-in as its stored BasePoint and Normal.
            Circle3D c = algITmp.Compute(ps, new Plane3D(geometryList[curPlane.Number - Options.geometryStartingPointNumber].BasePoint,geometryList[curPlane.Number - Options.geometryStartingPointNumber].Normal));

            this.BasePoint = c.Center;
            this.Normal = c.Normal;
            this.value1 = c.Radius;
            this.valid = true;

            return true;
        }

        public override void CalcDeviationParameters(List<INumberedPoint> _selected)
        {
            Type algType = Options.getPlugInClasstype(this.InterfaceType);
            if (algType == null)
                return;

            ICircle3D algClass = (ICircle3D)Activator.CreateInstance(algType, new object[] { });
            if(!algClass.IsAvailable)
                return;
            // Deviations use only the measured points that Compute fits.
            algClass.CalcDeviationParameters(new Circle3D(this.BasePoint, this.Normal, this.value1), _selected.Where(p => p.Number < Options.geometryStartingPointNumber || p.Number >= Options.geometryEndingPointNumber).ToList(), 
                                                                                                     out maxAbsolutDistance, out minAbsolutDistance, out meanAbsolutDistance);
            updateGeoTableForDeviation();
        }

        public override SharedDataStructures.GeometryTypes typeCode
        {
            get { return SharedDataStructures.GeometryTypes.Circle; }
        }

        public override void CalcDeformation()
        {
            // ToList takes a snapshot of the points selected at call time before their deformation
            // vectors are written.
            foreach (Points3D pt in points3D.Where(p => p.IsSelected).ToList())
            {
                // get the points projection
                Vector3D projection = Geometry.OrthogonalProjection((Vector3D)pt.Point, (Vector3D)this.BasePoint, this.Normal);

                // delta is the orthogonal vector 
                Vector3D delta = Vector3D.Subtract((Vector3D)this.BasePoint, projection);
                double length = delta.Length;
                delta.Normalize();

                // delta runs from the first projection toward BasePoint. The point is moved along
                // its unit vector by length minus radius, so with length 12 and radius 10 it moves
                // 2 toward the centre, and with length 8 it moves 2 away.
                projection = Vector3D.Multiply(delta, (length - this.value1));
                // translate
                projection = Vector3D.Add(projection, (Vector3D)pt.Point);
                // project
                projection = Geometry.OrthogonalProjection(projection, (Vector3D)this.BasePoint, this.Normal);
                // subtract pt.Point from projection point
                Vector3D final = Vector3D.Subtract(projection, (Vector3D)pt.Point);

                // assing the point a new deformation vector
                pt.DeformationVector3D = final;
            }
        }

        public override string Type
        {
            get
            {
                return geometryResources.Circle;
            }
        }
        public override string InterfaceType
        {
            get
            {
                return "ICircle3D";
            }
        }
    }
}
