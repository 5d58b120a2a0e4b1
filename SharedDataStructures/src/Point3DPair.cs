using System.Globalization;
using System.Windows.Media.Media3D;

namespace SharedDataStructures
{
    /// <summary>
    /// A point of the base bundle and its partner in the transformed (compared) bundle.
    /// </summary>
    public class Point3DPair
    {
        public Point3DPair(int baseNumber, Point3D basePoint, int transformedNumber, Point3D transformedPoint)
        {
            BasePoint = new NumberedPoint3D(baseNumber, basePoint);
            TransformedPoint = new NumberedPoint3D(transformedNumber, transformedPoint);
        }

        public NumberedPoint3D BasePoint { get; set; }

        public NumberedPoint3D TransformedPoint { get; set; }

        public int BasePointNumber { get { return BasePoint.Number; } }

        public int TransformedPointNumber { get { return TransformedPoint.Number; } }

        /// <summary>
        /// One row under the header "Number;X;Y;Z;deltaX;deltaY;deltaZ": the base point and the
        /// difference of its partner.
        /// </summary>
        public string exportCSVString()
        {
            Vector3D d = TransformedPoint.Point - BasePoint.Point;
            return string.Join(";", BasePointNumber.ToString(CultureInfo.InvariantCulture),
                BasePoint.Point.X.ToString(CultureInfo.InvariantCulture), BasePoint.Point.Y.ToString(CultureInfo.InvariantCulture), BasePoint.Point.Z.ToString(CultureInfo.InvariantCulture),
                d.X.ToString(CultureInfo.InvariantCulture), d.Y.ToString(CultureInfo.InvariantCulture), d.Z.ToString(CultureInfo.InvariantCulture));
        }
    }
}
