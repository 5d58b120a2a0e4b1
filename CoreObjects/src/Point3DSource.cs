/*
 * Point3DSource is a light vertex that keeps its position in the offset part of a Matrix3D,
 * together with a number and an optional normal, and exposes the same coordinates as X/Y/Z, a
 * Point3D and a Position array for MIConvexHull. The empty ConvexFace subclasses only close the
 * generic face pattern for Point3DSource and Points3D vertices. FaceConvexHull is a hull face that
 * also carries three corner points, a normal, one colour per corner and its longest side. Its two
 * methods derive the normal and the longest side from the corners, so the corners must be assigned
 * before either is called.
 */
using System;
using System.Windows.Media.Media3D;
using SharedDataStructures;
using MIConvexHull;
using System.Windows.Media;

namespace CoreObjects
{
    public class Point3DSource : IVertex, INumberedPoint
    {
        public int Number { get; set; }
        /// <summary>
        /// Only the three offset components are read, as the coordinates; the rest of the matrix
        /// plays no part in this class.
        /// </summary>
        public Matrix3D PointMatrix3D;

        public Point3D Point
        {
            // A new Point3D is built on each read, and the setter discards its value, so assigning
            // Point never moves the vertex.
            get { return new Point3D(PointMatrix3D.OffsetX, PointMatrix3D.OffsetY, PointMatrix3D.OffsetZ); }
            set { }
        }
        public Vector3D Normal { get; set; }
        public double X
        {
            get { return PointMatrix3D.OffsetX; }
        }
        public double Y
        {
            get { return PointMatrix3D.OffsetY; }
        }
        public double Z
        {
            get { return PointMatrix3D.OffsetZ; }
        }

        public double[] Position
        {
            // Each read returns a fresh array, so changing its elements does not change the
            // vertex.
            get { return new double[] { PointMatrix3D.OffsetX, PointMatrix3D.OffsetY, PointMatrix3D.OffsetZ }; }
            private set { }
        }

        /// <summary>
        /// This overload leaves Normal at its default zero vector.
        /// </summary>
        public Point3DSource(int number, double x, double y, double z)
        {
            this.PointMatrix3D.OffsetX = x;
            this.PointMatrix3D.OffsetY = y;
            this.PointMatrix3D.OffsetZ = z;
            Number = number;
        }

        public Point3DSource(int number, double x, double y, double z, double nx, double ny, double nz)
        {
            this.PointMatrix3D.OffsetX = x;
            this.PointMatrix3D.OffsetY = y;
            this.PointMatrix3D.OffsetZ = z;
            this.Normal = new Vector3D(nx, ny, nz);
            Number = number;
        }
        /// <summary>
        /// Only the coordinates and number are copied; the Points3D normal is not taken over, so
        /// Normal stays zero.
        /// </summary>
        public Point3DSource(Points3D p3d)
        {
            this.PointMatrix3D.OffsetX = p3d.X;
            this.PointMatrix3D.OffsetY = p3d.Y;
            this.PointMatrix3D.OffsetZ = p3d.Z;
            Number = p3d.Number;
        }
         
    }

    public class dummyClass : ConvexFace<Point3DSource, dummyClass>
    {
    }

    public class points3DDummyClass : ConvexFace<Points3D , points3DDummyClass>
    {
    }

    /// <summary>
    /// Corner points, normal and colours live in public fields that the IFace properties below
    /// simply wrap.
    /// </summary>
    public class FaceConvexHull : ConvexFace<Point3DSource, FaceConvexHull>, IFace
    {
        public Point3D point1;
        public Point3D point2;
        public Point3D point3;
        public Vector3D normal;
        public Color color1;
        public Color color2;
        public Color color3;
        public double maxSideLength;

        #region implements IFace
        public Point3D Point1
        {
            get { return point1; }
            set { point1 = value; }
        }
        public Point3D Point2
        {
            get { return point2; }
            set { point2 = value; }
        }
        public Point3D Point3
        {
            get { return point3; }
            set { point3 = value; }
        }
        public Vector3D Normal
        {
            get { return normal; }
            set { normal = value; }
        }
        public Color Color1
        {
            get { return color1; }
            set { color1 = value; }
        }
        public Color Color2
        {
            get { return color2; }
            set { color2 = value; }
        }
        public Color Color3
        {
            get { return color3; }
            set { color3 = value; }
        }
        public double MaxSideLength
        {
            get { return maxSideLength; }
            set { maxSideLength = value; }
        }

        /// <summary>
        /// Takes the largest of the three corner distances; for corners (0,0,0), (3,0,0) and
        /// (0,4,0) the sides are 3, 4 and 5, so the result is 5.
        /// </summary>
        public void calcMaxSideLength()
        {
            maxSideLength = (point1 - point2).Length;
            double d = (point1 - point3).Length;
            if (maxSideLength < d) maxSideLength = d;
            d = (point2 - point3).Length;
            if (maxSideLength < d) maxSideLength = d;
        }

        /// <summary>
        /// The normal is (point2 - point1) × (point3 - point1), so it follows the right-hand rule
        /// for the corner order; corners (0,0,0), (1,0,0), (0,1,0) give (0,0,1), and collinear
        /// corners give a zero-length cross product with no direction.
        /// </summary>
        public void computeNormal()
        {
            // Subtracting a Point3D from a Vector3D yields a Point3D here, which is why the edge
            // vectors are typed as points and cast back for the cross product.
            Point3D vec1 = Vector3D.Subtract((Vector3D)point2, point1);
            Point3D vec2 = Vector3D.Subtract((Vector3D)point3, point1);
            normal = Vector3D.CrossProduct((Vector3D)vec1, (Vector3D)vec2);
            normal.Normalize();
        }
        #endregion
    }
}
