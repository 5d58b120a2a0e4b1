/*
 * Measures the straight-line distance between two selected points without any plug-in, so
 * InterfaceType is empty. CheckDistanceInputs requires exactly two existing numbers. Compute
 * stores the length in value1 together with a unit direction and a midpoint, and Paint draws the
 * segment as a thin cylinder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedDataStructures;
using System.Windows.Media.Media3D;
using CoreObjects.Properties;
using System.Globalization;

namespace CoreObjects
{
    class distance : Geometry
    {
        public distance(GeometrySerialize gs, ModelVisual3D td, Points3DList pts, GeometryList geo) : base(gs, td, pts, geo)
        { }

        public distance(List<int> selected, ModelVisual3D td, Points3DList pts, GeometryList geo) : base(selected, td, pts, geo)
        { }

        public override void Paint(List<INumberedPoint> _selected)
        {
            if (_selected.Count < 2)
                return;

            // The radius is fixed at 5, and the id is formatted with the invariant culture.
            if (ThreeD != null)
                graphicsHandle = Draw3D.DrawCylinder(_selected[0].Point, _selected[1].Point, 5, "geometry" + id.ToString(CultureInfo.InvariantCulture), ThreeD);
        }
        
        public override string CheckInput(List<INumberedPoint> _selected)
        {
            return CheckGeometryInputs.CheckDistanceInputs(_selected.Select(x => x.Number).ToList(), points3D, geometryList);
        }
        public override string CheckInput(List<int> _selected)
        {
            return CheckGeometryInputs.CheckDistanceInputs(_selected, points3D, geometryList);
        }

        public override bool Compute(List<INumberedPoint> _selected)
        {
            // Only the first two entries are read, relying on CheckInput having allowed exactly
            // two. Points (0,0,0) second and (0,6,8) first give value1 10, Normal (0,0.6,0.8)
            // pointing toward the first point, and BasePoint (0,3,4), the midpoint.
            value1 = (_selected[0].Point - _selected[1].Point).Length;

            this.Normal = new Vector3D(_selected[0].Point.X - _selected[1].Point.X, _selected[0].Point.Y - _selected[1].Point.Y, _selected[0].Point.Z - _selected[1].Point.Z);
            Vector3D tmp = this.Normal;
            tmp.Normalize();
            this.Normal = tmp;

            this.BasePoint = new Point3D(_selected[1].Point.X + value1 / 2 * this.Normal.X, _selected[1].Point.Y + value1 / 2 * this.Normal.Y, _selected[1].Point.Z + value1 / 2 * this.Normal.Z);

            valid = true;
            return true;
        }

        public override void CalcDeviationParameters(List<INumberedPoint> _selected)
        { }

        public override SharedDataStructures.GeometryTypes typeCode
        {
            get { return SharedDataStructures.GeometryTypes.Distance; }
        }

        /// <summary>
        /// Returns true unconditionally, for any state of this object.
        /// </summary>
        public override bool IsUnlocked()
        {
            return true;
        }

        public override void CalcDeformation()
        { }

        public override string Type
        {
            get
            {
                return geometryResources.Distance;
            }
        }

        public override string InterfaceType
        {
            get
            {
                return "";
            }
        }
    }
}
