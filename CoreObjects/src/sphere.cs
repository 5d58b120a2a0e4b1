/*
 * Fits a sphere to numbered points through a plug-in looked up by its interface name, keeping the
 * center in BasePoint and the radius in value1. Paint, CalcDeviationParameters and CalcDeformation
 * all read that center and radius, so their output is only meaningful after a successful Compute.
 * Both CheckInput overloads pass the inputs to the shared sphere validator, together with the
 * point and shape lists given at construction.
 */
using MIConvexHull;
using SharedDataStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace CoreObjects
{
    public class sphere : Geometry
    {
        /// <summary>
        /// GeometryList.LoadGeometries builds spheres from their serialized form with this
        /// constructor, while addSphere uses the one taking point numbers.
        /// </summary>
        public sphere(GeometrySerialize gs, ModelVisual3D td, Points3DList pts, GeometryList geo)
            : base(gs, td, pts, geo)
        {  }

        public sphere(List<int> selected, ModelVisual3D td, Points3DList pts, GeometryList geo)
            : base(selected, td, pts, geo)
        {
        }

        public override void Paint(List<INumberedPoint> _selected)
        {
            // value1 holds the radius.
            if (ThreeD != null) graphicsHandle = Draw3D.DrawSphere(BasePoint.X, BasePoint.Y, BasePoint.Z, value1, "geometry" + id.ToString(), ThreeD);
        }

        /// <summary>
        /// This overload reduces the points to their numbers so both overloads apply the same
        /// rules.
        /// </summary>
        public override string CheckInput(List<INumberedPoint> _selected)
        {
            return CheckGeometryInputs.CheckSphereInputs(_selected.Select(x => x.Number).ToList(), points3D, geometryList);


        }

        public override string CheckInput(List<int> _selected)
        {
            return CheckGeometryInputs.CheckSphereInputs(_selected, points3D, geometryList);

        }

        /// <summary>
        /// The fitted radius is kept in value1.
        /// </summary>
        public override bool Compute(List<INumberedPoint> _selected)
        {
            // A missing or unavailable plug-in returns false without changing the center, radius
            // or valid flag.
            Type t = Options.getPlugInClasstype(InterfaceType);
            if (t == null) return false;

            ISphere3D p = (ISphere3D)Activator.CreateInstance(t);
            if (!p.IsAvailable) return false;

            SharedDataStructures.Sphere3D piece = p.Compute(_selected);
            BasePoint = piece.Center;
            value1 = piece.Radius;
            valid = true;
            return true;
        }

        public override void CalcDeviationParameters(List<INumberedPoint> _selected)
        {
            Type t = Options.getPlugInClasstype(InterfaceType);
            if (t == null) return;
            ISphere3D p = (ISphere3D)Activator.CreateInstance(t);
            if (!p.IsAvailable) return;

            // Deviations come only from the plug-in; without one, the previous values stay and the
            // table is not updated.
            p.CalcDeviationParameters(new SharedDataStructures.Sphere3D(BasePoint, value1), _selected, out maxAbsolutDistance, out minAbsolutDistance, out meanAbsolutDistance);

            updateGeoTableForDeviation();
        }

        public override GeometryTypes typeCode
        {
            get { return GeometryTypes.Sphere; }
        }

        public override void CalcDeformation()
        {
            // Only points currently selected in the point list get a vector, not just the points
            // the sphere was fitted to.
            foreach (Points3D p in points3D.Where(p => p.IsSelected))
            {
                // Vector from the point to the center scaled to the point's distance outside the
                // sphere, e.g. a point 12 from the center of a sphere of radius 10 gets length 2
                // toward the center.
                Vector3D deformation = Vector3D.Subtract((Vector3D)BasePoint, (Vector3D)p.Point);
                double dist = deformation.Length;
                deformation.Normalize();
                // A point inside the sphere makes dist - value1 negative, which flips the vector
                // to point outward, e.g. a point 8 from the center of a sphere of radius 10 gets
                // length 2 away from the center.
                deformation = Vector3D.Multiply(deformation, (dist - value1));
                p.DeformationVector3D = deformation;
            }
        }
        public override string Type
        {
            get { return Properties.geometryResources.Sphere; }
        }

        public override string InterfaceType
        {
            get { return "ISphere3D"; }
        }

    }
}
