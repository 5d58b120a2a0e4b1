/*
 * Intersects two or three planes already built in the same geometry list by handing them to the
 * plug-in class that Options registers for ICutPlanes3D. It then takes the returned point and
 * normal as this geometry's own; deformation, deviation and painting do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures ;

namespace CoreObjects
{
    class CutPlane : Geometry
    {
        public CutPlane(GeometrySerialize gs, ModelVisual3D td, Points3DList pts, GeometryList geo)
            : base(gs, td, pts, geo)
        { }
        public CutPlane(List<int> _selected, ModelVisual3D td, Points3DList pts, GeometryList geo)
            : base(_selected, td, pts, geo)
        { }

         public override string InterfaceType { get { return "ICutPlanes3D"; } }

         public override string Type { get { return Properties.geometryResources.CutPlane; } }

         /// <summary>
         /// Two input planes give the cut of two planes; three give the cut of three planes.
         /// </summary>
         public override GeometryTypes typeCode
         {
             // Any count but two reports Cut3Planes; LoadGeometries builds CutPlane for both
             // codes, so this count is what tells them apart.
             get { if (selectedGeometry.Count == 2) return GeometryTypes.Cut2Planes; else return  GeometryTypes.Cut3Planes;}
         }
       
        public override void CalcDeformation()
        {
        }

        public override void CalcDeviationParameters(List<INumberedPoint> _selected)
        {
        }

        public override string CheckInput(List<INumberedPoint> _selected)
        {
            return CheckGeometryInputs.CheckInputsCutPlane(_selected.Select(x => x.Number).ToList(), points3D, geometryList);
        }

        public override string CheckInput(List<int> _selected)
        {
            return CheckGeometryInputs.CheckInputsCutPlane(_selected, points3D, geometryList);
        }


        public override bool Compute(List<INumberedPoint> _selected)
        {
            // Rejected input stops here, before any plug-in is loaded.
            if (CheckInput(_selected) != "") return false;

            Type t = Options.getPlugInClasstype(InterfaceType);
            if (t == null) return false;

            // IsAvailable false fails Compute before BasePoint or Normal change.
            ICutPlanes3D p = (ICutPlanes3D)Activator.CreateInstance(t);
            if (!p.IsAvailable) return false;

            List<Plane3D> planes = new List<Plane3D>();
            foreach (INumberedPoint point in _selected)
            {
                // Selected numbers are shapes' derived point numbers, so with a start number of
                // 1000, number 1003 reads geometryList[3].
                Plane3D plane3D = new Plane3D(geometryList[point.Number - Options.geometryStartingPointNumber].BasePoint, geometryList[point.Number - Options.geometryStartingPointNumber].Normal);
                planes.Add(plane3D);
            }

            INumberedPoint pt = p.Compute(planes);

            // A null result leaves valid as it was.
            if (pt == null) return false;
            BasePoint = pt.Point;
            Normal = pt.Normal;
            valid= true;
            return true;
        }

        public override void Paint(List<INumberedPoint> _selected)
        {
        }
    }
}
