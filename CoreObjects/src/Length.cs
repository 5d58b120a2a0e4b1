using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace CoreObjects
{
    /// <summary>
    /// The drawn scale bar: a bar between two points with a label at its middle.
    /// </summary>
    public class Length
    {
        public Cylinder3D lengthBody;
        public TextBlock lengthLabel;
        public Point3D middlePoint;
        private double width;
        private bool hideLength;

        /// <summary>
        /// hideLength leaves the label without the measured length.
        /// </summary>
        public Length(Point3D p1, Point3D p2, double _width, Brush brush, bool _hideLength)
        {
            width = _width;
            hideLength = _hideLength;
            lengthBody = new Cylinder3D();
            lengthBody.Material = new DiffuseMaterial(brush);
            lengthLabel = new TextBlock();
            lengthLabel.Foreground = brush;
            lengthLabel.Padding = new Thickness(2, 1, 2, 1);
            Reorient(p1, p2);
        }

        /// <summary>
        /// Moves the bar and its label to the new end points.
        /// </summary>
        public void Reorient(Point3D p1, Point3D p2)
        {
            lengthBody.Reorient(p1, p2, width);
            middlePoint = new Point3D((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);
            lengthLabel.Text = hideLength ? "" : (p1 - p2).Length.ToString("F3", CultureInfo.CurrentCulture);
        }
    }
}
