/*
 * Fits a cylinder to five or more selected points through the ICylinder3D plug-in and keeps the
 * axis point in BasePoint, the axis direction in Normal and the radius in value1. Compute copies
 * the plug-in result and reports its convergence flag as both the return value and valid. Paint
 * needs those fields, since findFirstLastPoint projects the selected points onto the axis to find
 * the two ends it draws. CalcDeviationParameters and CalcDeformation likewise read the fitted
 * values, so they follow a successful Compute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedDataStructures;
using System.Windows.Media.Media3D;
using CoreObjects.Properties;

namespace CoreObjects
{
    public class Cylinder : Geometry
    {
        public Cylinder(GeometrySerialize gs, ModelVisual3D td, Points3DList pts, GeometryList geo) : base(gs, td, pts, geo)
        {
        }

        public Cylinder(List<int> selected, ModelVisual3D td, Points3DList pts, GeometryList geo) : base(selected, td, pts, geo)
        {
        }

        public override void Paint(List<INumberedPoint> _selected)
        {
            // The cylinder is drawn between the lowest and highest axis projections of the
            // selected points, with radius value1.
            Tuple<Point3D, Point3D> points = findFirstLastPoint(_selected);
            if (ThreeD != null)
                graphicsHandle = Draw3D.DrawCylinder(points.Item1, points.Item2, value1, "geometry" + id, ThreeD);

        }
        public override string CheckInput(List<INumberedPoint> _selected)
        {
            return CheckGeometryInputs.CheckCylinderInputs(_selected.Select(x => x.Number).ToList(), points3D, geometryList);
        }
        public override string CheckInput(List<int> _selected)
        {
            return CheckGeometryInputs.CheckCylinderInputs(_selected, points3D, geometryList);
        }

        public override bool Compute(List<INumberedPoint> _selected)
        {
            Type algType = Options.getPlugInClasstype(this.InterfaceType);
            if (algType == null)
                return false;

            ICylinder3D algClass = (ICylinder3D)Activator.CreateInstance(algType, new object[] { });
            if(!algClass.IsAvailable)
                return false;

            // The whole selection goes to the plug-in, with no filtering by number range.
            SharedDataStructures.Cylinder3D ret = algClass.Compute(_selected);

            this.BasePoint = ret.Center;
            this.Normal = ret.Normal;
            this.value1 = ret.Radius;
            // Fields are overwritten even when the fit did not converge; only valid and the return
            // value reflect the failure.
            this.valid = ret.isConvergence;
            return ret.isConvergence;
        }

        public override void CalcDeviationParameters(List<INumberedPoint> _selected)
        {
            Type algType = Options.getPlugInClasstype(this.InterfaceType);
            if (algType == null)
                return;

            ICylinder3D algClass = (ICylinder3D)Activator.CreateInstance(algType, new object[] { });
            algClass.CalcDeviationParameters(new SharedDataStructures.Cylinder3D(this.BasePoint, this.Normal, this.value1), _selected, out maxAbsolutDistance, out minAbsolutDistance, out meanAbsolutDistance);
            updateGeoTableForDeviation();
        }

        public override SharedDataStructures.GeometryTypes typeCode
        {
            get { return SharedDataStructures.GeometryTypes.Cylinder; }
        }

        public override void CalcDeformation()
        {
            foreach (Points3D pt in points3D.Where(p => p.IsSelected))
            {
                // get the points projection
                Vector3D projection = Geometry.OrthogonalProjection((Vector3D)this.BasePoint, (Vector3D)pt.Point, this.Normal);

                // delta is the orthogonal vector 
                Vector3D delta = Vector3D.Subtract((Vector3D)pt.Point, projection);
                double length = delta.Length;
                delta.Normalize();

                // The deformation points from the point toward the first projection, with length
                // equal to distance minus radius. Distance 12 and radius 10 give a vector of
                // length 2 toward the projection, and distance 8 gives length 2 away from it.
                projection = -Vector3D.Multiply(delta, (length - this.value1));

                // assing the point a new deformation vector
                pt.DeformationVector3D = projection;
            }
        }

        //paint cylinder correctly
        public Tuple<Point3D, Point3D> findFirstLastPoint(List<INumberedPoint> points)
        {
            Point3D min = new Point3D(Double.MaxValue, Double.MaxValue, Double.MaxValue);
            Point3D max = new Point3D(Double.MinValue, Double.MinValue, Double.MinValue);
            Point3D p;

            
            for (int i = 0; i < points.Count; ++i)
            {
                // When Normal has unit length, p is the foot of the point on the axis line through
                // BasePoint, since BasePoint minus ((BasePoint − P)·n)n equals BasePoint plus ((P
                // − BasePoint)·n)n.
                p =  this.BasePoint - Vector3D.DotProduct(this.BasePoint - points[i].Point, Normal) * Normal;
                bool newExtreme = false;

                // Extremes are ordered by X, then by Y on ties, then by Z, so for an axis along Y
                // with equal X values the Y coordinate decides. The starting values make the first
                // point both min and max.
                if (p.X < min.X)
                    newExtreme = true;
                else if (p.X == min.X)
                {
                    if (p.Y < min.Y)
                        newExtreme = true;
                    else if (p.Y == min.Y)
                        if (p.Z < min.Z)
                            newExtreme = true;
                }
                    
                if (newExtreme)
                {
                    newExtreme = false;
                    min = p;
                }


                // newExtreme is reset only when min was updated, so here it is false unless a max
                // comparison sets it.
                if (p.X > max.X)
                    newExtreme = true;
                else if (p.X == max.X)
                {
                    if (p.Y > max.Y)
                        newExtreme = true;
                    else if (p.Y == max.Y)
                        if (p.Z > max.Z)
                            newExtreme = true;
                }
                if(newExtreme)
                    max = p;
            }

            // An empty list returns the unchanged starting corners of MaxValue and MinValue
            // coordinates.
            return new Tuple<Point3D, Point3D>(min, max);
        }

        public override string Type
        {
            get
            {
                return geometryResources.Cylinder;
            }
        }

        public override string InterfaceType
        {
            get
            {
                return "ICylinder3D";
            }
        }
    }
}
