/*
 * An Arrow3D subtype that adds nothing of its own; its constructor passes every argument straight
 * to Arrow3D.
 */
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows;

namespace CoreObjects
{
    public class CoordinateArrow : Arrow3D
    {
        public CoordinateArrow(Point3D _startPoint, Point3D _endPoint, Brush brush, bool invert, double _length, double _widthFactor)
            : base(_startPoint, _endPoint, brush, invert, _length, _widthFactor)
        {           
        }
    }
}
