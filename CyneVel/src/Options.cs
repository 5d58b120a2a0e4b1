/*
 * Holds static, writable display settings: two integer shift amounts and the brushes for the X, Y
 * and Z arrows.
 */
using System.Windows.Media;


namespace CyneVel
{
    public static class Options
    {
        public static int horizontalShift = 50;
        public static int verticalShift = 80;

        public static Brush arrowXBrush = Brushes.Red;
        public static Brush arrowYBrush = Brushes.Green;
        public static Brush arrowZBrush = Brushes.Blue;

    }
}
