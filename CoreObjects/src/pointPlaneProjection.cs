/*
 * Projects one selected point onto one selected plane. CheckPointProjectionInputs requires exactly
 * two existing numbers with at least one plane among them. Compute works directly, without a
 * plug-in, from the plane's stored BasePoint and Normal: the foot of the projection becomes
 * BasePoint, the plane normal is copied into Normal, and the point's distance from that foot goes
 * into value1. Painting, deviation and deformation do nothing for this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedDataStructures;
using System.Windows.Media.Media3D;
using CoreObjects.Properties;

namespace CoreObjects
{
    class pointPlaneProjection : Geometry
    {
        public pointPlaneProjection(GeometrySerialize gs, ModelVisual3D td, Points3DList pts, GeometryList geo) : base(gs, td, pts, geo)
        { }

        public pointPlaneProjection(List<int> selected, ModelVisual3D td, Points3DList pts, GeometryList geo) : base(selected, td, pts, geo)
        { }

        public override void Paint(List<INumberedPoint> _selected)
        { }
        
        public override string CheckInput(List<INumberedPoint> _selected)
        {
            return CheckGeometryInputs.CheckPointProjectionInputs(_selected.Select(x => x.Number).ToList(), points3D, geometryList);
        }
        public override string CheckInput(List<int> _selected)
        {
            return CheckGeometryInputs.CheckPointProjectionInputs(_selected, points3D, geometryList);
        }

        public override bool IsUnlocked()
        {
            return true;
        }

        public override bool Compute(List<INumberedPoint> _selected)
        {
            // The first plane in selection order is taken, and the other entry is the point. First
            // throws when no plane is present, which CheckInput rules out.
            int geoPointNumber = _selected.Where(x => x.Number < Options.geometryEndingPointNumber && x.Number >= Options.geometryStartingPointNumber)
                                            .Where(y=>geometryList[y.Number - Options.geometryStartingPointNumber].typeCode == GeometryTypes.Plane).First().Number;
            
            int ptNumber = _selected.Where(x => x.Number != geoPointNumber).First().Number;
                
            // The point's coordinates come from points3D by number, not from the passed selection
            // object.
            Point3D point = points3D.GetByPointNumber(ptNumber).Point;

            Plane3D pln = new Plane3D(geometryList[geoPointNumber - Options.geometryStartingPointNumber].BasePoint, geometryList[geoPointNumber - Options.geometryStartingPointNumber].Normal);
            
            this.BasePoint = (Point3D)Geometry.OrthogonalProjection((Vector3D)point, (Vector3D)pln.Center, pln.Normal);
            this.Normal = pln.Normal;
            // For point (1,2,5) and BasePoint (1,2,0), value1 is 5. It is a length and carries no
            // sign for the side of the plane.
            this.value1 = (point - this.BasePoint).Length;

            this.valid = true;
            return true;
        }

        public override void CalcDeviationParameters(List<INumberedPoint> _selected)
        { }

        public override SharedDataStructures.GeometryTypes typeCode
        {
            get { return SharedDataStructures.GeometryTypes.PointPlaneProjection; }
        }

        public override void CalcDeformation()
        { }

        public override string Type
        {
            get
            {
                return geometryResources.ProjectionPoint;
            }
        }

        public override string InterfaceType
        {
            get
            {
                return "IProjectionPoint3D";
            }
        }
    }
}
