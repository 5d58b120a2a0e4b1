/*
 * An Arrow3D subtype that passes every argument to Arrow3D; Arrow3D.Show checks for this type to
 * decide whether the length label may show.
 */
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows;

namespace CoreObjects
{
    /// <summary>
    /// An ArrowVisual3D.
    /// </summary>
    public class DeformationArrow3D : Arrow3D
    {
        public DeformationArrow3D(Point3D _startPoint, Point3D _endPoint, Brush brush, bool invert, double _length, double _widthFactor)
            : base(_startPoint, _endPoint, brush, invert, _length, _widthFactor)
        {          
        }
    }
}
