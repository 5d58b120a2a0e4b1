/*
 * Draws one deformation vector on a WPF Canvas as a coloured arrow (a shaft plus two head strokes)
 * with a numeric label, placed from image pixel coordinates. The constructors store the image size
 * and call resize to set the start point and vector, then create the shapes and add them to the
 * canvas. sizeChange maps the stored image position into canvas coordinates and passes it to Draw,
 * which computes every endpoint from rowDeformation, columnDeformation, lengthFactor and the
 * canvas's current ActualWidth. Collapsed and Show switch all four elements' visibility.
 */
using System;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows;
using CoreObjects;
using System.Windows.Media.Animation;
using System.Globalization;

namespace CoreObjects
{
    public class Arrow2D
    {
        /// <summary>
        /// Start of the arrow in image pixels as set by resize; sizeChange scales it to the canvas.
        /// </summary>
        public double row;

        public double column;

        public int pointNumber;

        public double deformationValue;

        /// <summary>
        /// Image size in pixels; sizeChange uses it for the aspect ratio and the scaling.
        /// </summary>
        private double imgWidth;

        private double imgHeight;

        /// <summary>
        /// Multiplier applied together with the canvas ActualWidth to turn the deformation
        /// components into an on-screen length in Draw.
        /// </summary>
        public double lengthFactor;

        public Canvas canv;

        public TextBlock numberText;

        /// <summary>
        /// Arrow vector in image units, possibly negated by resize when the direction flag is set.
        /// </summary>
        public double rowDeformation;

        public double columnDeformation;

        public Line arrowLeftHead;

        public Line arrowRightHead;

        public Line arrowShaft;

        public Points2D p2d;

        private bool arrowDirection;

        public Arrow2D(Canvas _canv, int _width, int _height, double row, double column, double _rowDeformation, double _columnDeformation, double _deformationValue, double _lengthFactor, double maxDeformation, bool _arrowDirection, Points2D _p2d)
        {
            imgHeight = _height;
            imgWidth = _width;
            p2d = _p2d;
            // Must be assigned before resize, because resize reads this flag to decide whether to
            // reverse the arrow.
            arrowDirection = _arrowDirection;
            resize(row, column, _rowDeformation, _columnDeformation);
            deformationValue = _deformationValue;
            lengthFactor = _lengthFactor;
            canv = _canv;
            arrowShaft = new Line();
            arrowLeftHead = new Line();
            arrowRightHead = new Line();
            SolidColorBrush brush = new SolidColorBrush();
            // Maps the value onto a palette index from 0 to 99, truncating, e.g. 0.5 of a maximum
            // of 2 gives 24.75, so index 24; any index outside 0..99 falls back to entry 0.
            int color = (int)((deformationValue / maxDeformation) * 99);
            if (color < 0 || color > 99) color = 0;
            // Palette components are treated as fractions and scaled by 255 into bytes.
            brush.Color = System.Windows.Media.Color.FromRgb((byte) (255 * Options.arrowPalette[color, 0]), (byte) (255 * Options.arrowPalette[color, 1]),(byte) (255 * Options.arrowPalette[color, 2]));
            arrowShaft.Stroke = brush;
            arrowLeftHead.Stroke = brush;
            arrowRightHead.Stroke = brush;
            arrowShaft.StrokeThickness = 2;
            arrowLeftHead.StrokeThickness = 2;
            arrowRightHead.StrokeThickness = 2;

            numberText = new TextBlock();
            // Rounded to three decimals and formatted with the invariant culture, so 0.12345 shows
            // as "0.123" with a dot whatever the user's locale.
            numberText.Text = Math.Round(deformationValue, 3).ToString(CultureInfo.InvariantCulture);
            numberText.Foreground = Brushes.MediumTurquoise;
            // Temporary position from the raw parameters; Draw replaces this transform with the
            // scaled tip position.
            numberText.RenderTransform = new TranslateTransform(column, row);
            numberText.Background = Brushes.Transparent;
            numberText.IsMouseDirectlyOverChanged += new DependencyPropertyChangedEventHandler(numberText_IsMouseDirectlyOverChanged);
            numberText.Focusable = false;

            canv.Children.Add(arrowShaft);
            canv.Children.Add(arrowLeftHead);
            canv.Children.Add(arrowRightHead);
            canv.Children.Add(numberText);
        }

        /// <summary>
        /// Variant with a caller-supplied brush and label text; the arrow always starts at the
        /// given point, and the label gets no hover highlight.
        /// </summary>
        public Arrow2D(Canvas _canv, int _width, int _height, double row, double column, double _rowDeformation, double _columnDeformation, double _deformationValue, double _lengthFactor, Brush paintingBrush, String displayedText)
        {
            imgHeight = _height;
            imgWidth = _width;
            arrowDirection = false;
            resize(row, column, _rowDeformation, _columnDeformation);
            deformationValue = _deformationValue;
            lengthFactor = _lengthFactor;
            canv = _canv;
            arrowShaft = new Line();
            arrowLeftHead = new Line();
            arrowRightHead = new Line();
            arrowShaft.Stroke = paintingBrush;
            arrowLeftHead.Stroke = paintingBrush;
            arrowRightHead.Stroke = paintingBrush;
            arrowShaft.StrokeThickness = 2;
            arrowLeftHead.StrokeThickness = 2;
            arrowRightHead.StrokeThickness = 2;

            numberText = new TextBlock();
            numberText.Text = displayedText;
            numberText.Foreground = Brushes.MediumTurquoise;
            numberText.RenderTransform = new TranslateTransform(column, row);
            numberText.Background = Brushes.Transparent;
            numberText.Focusable = false;

            canv.Children.Add(arrowShaft);
            canv.Children.Add(arrowLeftHead);
            canv.Children.Add(arrowRightHead);
            canv.Children.Add(numberText);
        }

        /// <summary>
        /// In the reversed case the start moves to the displaced point and the vector is negated,
        /// so the arrow ends at the given row and column, e.g. row 10 with deformation 3 starts at
        /// 13 with vector -3.
        /// </summary>
        public void resize(double row, double column, double _rowDeformation, double _columnDeformation)
        {
            if (!arrowDirection)
            {
                this.row = row;
                this.column = column;
                rowDeformation = _rowDeformation;
                columnDeformation = _columnDeformation;
            }
            else
            {
                this.row = row + _rowDeformation;
                this.column = column + _columnDeformation;
                rowDeformation = -_rowDeformation;
                columnDeformation = -_columnDeformation;
            }
        }

        private void numberText_IsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (numberText.IsMouseDirectlyOver)
            {
                Brush brush = new SolidColorBrush(Colors.Black);
                brush.Opacity = 0.5;
                numberText.Background = brush;
            }
            else
            {
                numberText.Background = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Parameters are canvas coordinates; the tip is the start plus the deformation scaled by
        /// lengthFactor times the canvas width, so arrows lengthen as the canvas widens.
        /// </summary>
        public void Draw(double _row, double _column)
        {
            arrowShaft.Y1 = _row;
            arrowShaft.X1 = _column;
            arrowShaft.Y2 = _row + rowDeformation * lengthFactor * canv.ActualWidth;
            arrowShaft.X2 = _column + columnDeformation * lengthFactor * canv.ActualWidth;
            Vector3D v1 = new Vector3D(rowDeformation * lengthFactor * canv.ActualWidth, columnDeformation * lengthFactor * canv.ActualWidth, 0);
            // A zero vector would normalise to NaN, so it is replaced by a unit vector;
            // length_arrow then becomes 1 and the head is tiny.
            if (v1.Length <= 0)
            {
                v1.X = 1; v1.Y = 0; v1.Z = 0;
            }
            double length_arrow = v1.Length;
            Vector3D v2 = new Vector3D(0, 0, 1);
            // Crossing with the z axis gives the in-plane perpendicular that spreads the two head
            // strokes apart.
            Vector3D v3 = Vector3D.CrossProduct(v1, v2);
            v3.Normalize();
            v1.Normalize();
            // Both helper vectors are scaled to a tenth of the arrow length, so the head size
            // follows the arrow size.
            v3 = Vector3D.Multiply(length_arrow * 0.1, v3);
            v1 = Vector3D.Multiply(length_arrow * 0.1, v1);

            arrowLeftHead.Y1 = _row + rowDeformation * lengthFactor * canv.ActualWidth;
            arrowLeftHead.X1 = _column + columnDeformation * lengthFactor * canv.ActualWidth;
            // Each head stroke runs from the tip back by v1 and sideways by half of v3; for a
            // vector of 100 rows and 0 columns, v1 becomes (10,0) and v3 (0,-10), so this end is
            // 10 rows back and 5 columns left of the tip and the other end is 5 columns right.
            arrowLeftHead.Y2 = _row + rowDeformation * lengthFactor * canv.ActualWidth + v3.X / 2.0 - v1.X;
            arrowLeftHead.X2 = _column + columnDeformation * lengthFactor * canv.ActualWidth + v3.Y / 2.0 - v1.Y;

            arrowRightHead.Y1 = _row + rowDeformation * lengthFactor * canv.ActualWidth;
            arrowRightHead.X1 = _column + columnDeformation * lengthFactor * canv.ActualWidth;
            arrowRightHead.Y2 = _row + rowDeformation * lengthFactor * canv.ActualWidth - v3.X / 2.0 - v1.X;
            arrowRightHead.X2 = _column + columnDeformation * lengthFactor * canv.ActualWidth - v3.Y / 2.0 - v1.Y;
            // The label sits at the tip, raised by 10 pixels.
            numberText.RenderTransform = new TranslateTransform(_column + columnDeformation * lengthFactor * canv.ActualWidth, _row - 10 + rowDeformation * lengthFactor * canv.ActualWidth);
        }

        /// <summary>
        /// Fits the image into the canvas with its aspect ratio kept and centred: a canvas
        /// relatively wider than the image is scaled by height with a horizontal margin, otherwise
        /// it is scaled by width with a vertical margin.
        /// </summary>
        public void sizeChange(double height, double width)
        {
            Double arv1 = width / height;
            Double arv2 = imgWidth;
            Double arv3 = imgHeight;
            Double arv4 = arv2 / arv3;
            // Both sizes grow by one only after the ratio test, so the ratio comparison uses the
            // original size while the scaling uses the enlarged one.
            height += 1; width += 1;
            Double arvX, arvY;

            if (arv1 > arv4)
            {
                arvX = ((width - arv4 * height) / 2.0) + (column / arv2) * arv4 * height;
                arvY = 0 + (row * height) / arv3;
            }
            else
            {
                // Example: a 1000x500 image on a 400x400 canvas takes this branch; row 250 and
                // column 500 map to about (200.5, 200.5) after the +1.
                arvX = (column * width) / arv2;
                arvY = ((height - (1.0 / arv4) * width) / 2.0) + (row / arv3) * (1.0 / arv4) * width;
            }
            Draw(arvY, arvX);
        }

        public void Collapsed()
        {
            arrowLeftHead.Visibility = Visibility.Collapsed;
            arrowRightHead.Visibility = Visibility.Collapsed;
            arrowShaft.Visibility = Visibility.Collapsed;
            numberText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The label is only shown when asked for; the arrow itself is always made visible.
        /// </summary>
        public void Show(bool showNumber)
        {
            arrowLeftHead.Visibility = Visibility.Visible;
            arrowRightHead.Visibility = Visibility.Visible;
            arrowShaft.Visibility = Visibility.Visible;
            if(showNumber) numberText.Visibility = Visibility.Visible; else numberText.Visibility = Visibility.Collapsed;
        }
    }
}
