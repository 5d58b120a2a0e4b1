/*
 * Represents an angle measured between two selected geometries. CheckInput passes the selected
 * numbers to CheckGeometryInputs.CheckAngleInputs, which demands exactly two numbers from the
 * geometry range. Compute then loads the IAngle3D plug-in, asks it for the angle between the
 * normals stored for those numbers in points3D, and stores the result in degrees in value1. Normal
 * and BasePoint are set from the two selected points, so the result has a direction and a
 * midpoint. Value formats value1 for display, and Paint, CalcDeviationParameters and
 * CalcDeformation do nothing for an angle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedDataStructures;
using System.Windows.Media.Media3D;
using CoreObjects.Properties;

namespace CoreObjects
{
    class Angle : Geometry
    {
        public Angle(GeometrySerialize gs, ModelVisual3D td, Points3DList pts, GeometryList geo) : base(gs, td, pts, geo)
        {
            
        }

        public Angle(List<int> selected, ModelVisual3D td, Points3DList pts, GeometryList geo) : base(selected, td, pts, geo)
        {

        }

        public override void Paint(List<INumberedPoint> _selected)
        {
            
        }

        public override string CheckInput(List<INumberedPoint> _selected)
        {
            return CheckGeometryInputs.CheckAngleInputs(_selected.Select(x=>x.Number).ToList(), points3D, geometryList);
        }

        public override string CheckInput(List<int> _selected)
        {
            return CheckGeometryInputs.CheckAngleInputs(_selected, points3D, geometryList);
        }

        public override bool Compute(List<INumberedPoint> _selected)
        {
            // A missing plug-in type, or one reporting IsAvailable false, makes Compute return
            // false and leaves valid and value1 untouched.
            Type algType = Options.getPlugInClasstype("IAngle3D");
            if (algType == null)
                return false;

            IAngle3D algClass = (IAngle3D)Activator.CreateInstance(algType, new object[] { });
            if(!algClass.IsAvailable)
                return false;

            // Single() throws unless each selected number appears exactly once in points3D, so the
            // two geometries must be represented there with their normals. The plug-in answers in
            // radians; value1 holds degrees.
            value1 = algClass.Compute(points3D.Where(x => x.Number == _selected[0].Number).Single().Normal, points3D.Where(x => x.Number == _selected[1].Number).Single().Normal) * 180 / Math.PI;


            double dist = (_selected[0].Point - _selected[1].Point).Length;

            // Normal becomes the unit vector pointing from the second selected point to the first,
            // and BasePoint is dist/2 along it from the second point, which is their midpoint:
            // points (4,0,0) and (0,0,0) give Normal (1,0,0) and BasePoint (2,0,0).
            this.Normal = new Vector3D(_selected[0].Point.X - _selected[1].Point.X, _selected[0].Point.Y - _selected[1].Point.Y, _selected[0].Point.Z - _selected[1].Point.Z);
            Vector3D tmp = this.Normal;
            tmp.Normalize();
            this.Normal = tmp;

            this.BasePoint = new Point3D(_selected[1].Point.X + dist / 2 * this.Normal.X, _selected[1].Point.Y + dist / 2 * this.Normal.Y, _selected[1].Point.Z + dist / 2 * this.Normal.Z);

            valid = true;
            
            return true;
        }

        public override void CalcDeviationParameters(List<INumberedPoint> _selected)
        { }

        public override string Value
        {
            get
            {
                // Rounds to three decimals and formats with the current culture, so 45.12345 shows
                // as 45.123deg and 89.99967 as 90deg.
                return Math.Round(value1,3).ToString() + "deg";
            }
        }

        public override SharedDataStructures.GeometryTypes typeCode
        {
            get { return SharedDataStructures.GeometryTypes.Angle; }
        }

        public override void CalcDeformation()
        { }

        public override string Type
        {
            get
            {
                return geometryResources.Angle;
            }
        }

        public override string InterfaceType
        {
            get
            {
                return "IAngle3D";
            }
        }
    }
}
