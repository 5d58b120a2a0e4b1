/*
 * Marks one image measurement on a WPF Canvas with a small cross, a hover-sensitive circle, a
 * number label and an optional blinking ring, linked to a 3D point from a Points3DList. The
 * constructor reads position, residual and numbers from a Points2D, looks up the 3D point by
 * UsedNumber and subscribes to its PropertyChanged so the circle follows the point's selection;
 * DestroyEvent removes that subscription again. sizeChange maps image pixels into canvas
 * coordinates and drawCross moves all elements with one shared TranslateTransform. Clicking the
 * circle toggles selection in the list, and double-clicking the label opens an in-place TextBox
 * that edits pointNumber2D and raises pointNumber2DChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CoreObjects;
using System.Windows.Input;
using CoreObjects.Properties;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace CoreObjects
{
    public class Cross
    {
        /// <summary>
        /// The sender is the Cross whose number was edited.
        /// </summary>
        public delegate void PointNumber2DChanged(Object sender);

        public double row;

        public double column;

        /// <summary>
        /// Last canvas position computed by sizeChange.
        /// </summary>
        public double newrow;

        public double newcolumn;

        /// <summary>
        /// Number of the linked 3D point; the label and the colouring treat only values above zero
        /// as linked.
        /// </summary>
        public int pointNumber3D;

        /// <summary>
        /// Recognised number, editable through the double-click box.
        /// </summary>
        public int pointNumber2D;

        /// <summary>
        /// Observation count of the linked point, or 0 when there is none.
        /// </summary>
        public int numObs;

        public Brush quality;

        public double residuum;

        public Line vertLine;

        public Line horizLine;

        /// <summary>
        /// Null unless the Points2D asks for blinking; drawCross and setBlinking both check for
        /// this.
        /// </summary>
        public Ellipse BlinkEllipse;

        public Ellipse ellipse;

        private int pictureWidth;

        private int pictureHeight;

        public TextBlock numberText;

        public Points3DList ptsList;

        public TextBox changeNumber;

        protected const int crossWidth = 5;

        protected Canvas canv;

        /// <summary>
        /// Linked 3D point, or null when UsedNumber is not found in the list.
        /// </summary>
        private Points3D point = null;

        /// <summary>
        /// Raised by closeChangeNumber after an edited number has been parsed and applied.
        /// </summary>
        public event PointNumber2DChanged pointNumber2DChanged;

        public Cross()
        {
        }

        public Cross(Canvas _canv, Points2D imageParams, Points3DList _points3D, int _width, int _height)
        {
            ptsList = _points3D;
            canv = _canv;
            pictureHeight = _height;
            pictureWidth = _width;
            row = imageParams.Row;
            column = imageParams.Column;
            residuum = imageParams.Residuum;
            pointNumber3D = imageParams.UsedNumber;
            pointNumber2D = imageParams.RecognizedNumber;

            // A negative index means the number is not in the list, which leaves the cross
            // unlinked.
            int tmpPointIndex = ptsList.GetPointIndex(pointNumber3D);
            point = tmpPointIndex < 0 ? null : ptsList[tmpPointIndex];

            // Keeps the selection circle in step with the point; DestroyEvent must undo it, or the
            // point's event keeps this cross alive.
            if(point != null) point.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(pointsSelectionChanged);
            numObs = point == null ? 0 : point.NumberOfObservations;

            vertLine = new Line();
            vertLine.Stroke = Brushes.Blue;
            // Colour rule: the linked point's brush; otherwise violet when the recognised number
            // is positive and exists in the list; otherwise blue.
            if(point != null) vertLine.Stroke = point.Point3DBrush;
            else if (ptsList.Any(x => x.Number == pointNumber2D) && pointNumber2D > 0) vertLine.Stroke = Brushes.Violet;
            vertLine.Stroke.Freeze();
            vertLine.StrokeThickness = 1.5;
            // The cross is drawn around the local origin, spanning -6 to 4 with its centre at
            // (-1,-1); drawCross places it on the canvas.
            vertLine.X1 = -1.0;
            vertLine.X2 = -1.0;
            vertLine.Y1 = -6;
            vertLine.Y2 = 4;

            horizLine = new Line();
            horizLine.Stroke = Brushes.Blue;
            if(point != null) horizLine.Stroke = point.Point3DBrush;
            else if (ptsList.Any(x => x.Number == pointNumber2D) && pointNumber2D > 0) horizLine.Stroke = Brushes.Violet;
            horizLine.Stroke.Freeze();
            horizLine.StrokeThickness = 1.5;
            horizLine.X1 = -6;
            horizLine.X2 = 4;
            horizLine.Y1 = -1.0;
            horizLine.Y2 = -1.0;

            ellipse = new Ellipse();
            ellipse.Width = 20;
            ellipse.Height = 20;
            // Centres the 20-pixel circle on the same (-1,-1) point as the cross lines.
            Canvas.SetTop(ellipse, -1.0 - ellipse.Width / 2.0);
            Canvas.SetLeft(ellipse, -1.0 - ellipse.Width / 2.0);
            ellipse.Fill = Brushes.Transparent;
            if (point != null && point.IsSelected) ellipse.Stroke = Options.selectedMaterial.Brush;
            else ellipse.Stroke = Brushes.Transparent;
            ellipse.StrokeThickness = 2;
            // The circle is the click and hover target; the cross lines and the label do not
            // toggle selection.
            ellipse.MouseLeftButtonDown += new MouseButtonEventHandler(catchEvent);
            ellipse.IsMouseDirectlyOverChanged += new DependencyPropertyChangedEventHandler(numberText_IsMouseDirectlyOverChanged);

            // The 30-pixel ring starts fully transparent and only appears when setBlinking
            // animates its opacity.
            if (imageParams.blinks)
            {
                BlinkEllipse = new Ellipse();
                BlinkEllipse.Width = 30;
                BlinkEllipse.Height = 30;
                Canvas.SetTop(BlinkEllipse, row);
                Canvas.SetLeft(BlinkEllipse, column);
                BlinkEllipse.Fill = Brushes.Transparent;
                BlinkEllipse.Stroke = imageParams.blinks ? Brushes.Yellow : Brushes.Transparent;
                BlinkEllipse.StrokeThickness = 2;
                BlurEffect blur = new BlurEffect();
                blur.Radius = 2;
                BlinkEllipse.Effect = blur;
                BlinkEllipse.Opacity = 0;
            }

            numberText = new TextBlock();
            numberText.IsMouseDirectlyOverChanged += new DependencyPropertyChangedEventHandler(numberText_IsMouseDirectlyOverChanged);
            numberText.MouseLeftButtonDown += new MouseButtonEventHandler(openChangeNumber);
            numberText.Text = returnLabel();
            // Turquoise marks a linked 3D number; light grey marks an unlinked one.
            if (pointNumber3D > 0) numberText.Foreground = Brushes.Turquoise; else numberText.Foreground = Brushes.LightGray;
            numberText.RenderTransform = new TranslateTransform(column, row);
            numberText.Padding = new Thickness(2, 1, 2, 1);
            numberText.Background = Brushes.Transparent;

            // Elements are added only for positive coordinates; otherwise the cross has objects
            // but nothing on the canvas.
            if (row > 0 && column > 0)
            {
                if (imageParams.blinks) _canv.Children.Add(BlinkEllipse);
                _canv.Children.Add(horizLine);
                _canv.Children.Add(vertLine);
                _canv.Children.Add(numberText);
                _canv.Children.Add(ellipse);
            }
        }

        /// <summary>
        /// Returns the 2D number only when the 3D number is exactly 0, e.g. (2D 7, 3D 0) gives "7"
        /// and (2D 7, 3D 12) gives "12"; with no positive number, or a negative 3D number, it
        /// returns an empty string.
        /// </summary>
        private String returnLabel()
        {
            if (pointNumber2D > 0 && pointNumber3D == 0) return pointNumber2D.ToString();
            else if (pointNumber3D > 0) return pointNumber3D.ToString();
            return "";
        }

        /// <summary>
        /// Wired to both the circle and the label but tests only the circle, so the expanded text
        /// shows just while the mouse is directly over the circle and collapses when it moves onto
        /// the label.
        /// </summary>
        protected virtual void numberText_IsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ellipse.IsMouseDirectlyOver)
            {
                Brush brush = new SolidColorBrush(Colors.Black);
                brush.Opacity = 0.5;
                brush.Freeze();
                numberText.Background = brush;
                if (point != null)
                {
                    // Linked points show the point's information with coordinates to three
                    // decimals and the absolute residual to five; the other branch shows the
                    // residual with its sign.
                    numberText.Text = returnLabel() + point.Point3DInformation + Environment.NewLine +
                                      TwoDControlResources.row + row.ToString("F3") + " px" + Environment.NewLine +
                                      TwoDControlResources.column + column.ToString("F3") + " px" + Environment.NewLine +
                                      TwoDControlResources.ellipseResiduum + Math.Abs(residuum).ToString("F5");
                }
                else numberText.Text = returnLabel() + TwoDControlResources.row + row.ToString("F3") + Environment.NewLine +
                                       TwoDControlResources.column + column.ToString("F3") + Environment.NewLine +
                                       TwoDControlResources.ellipseResiduum + residuum.ToString("F5");
            }
            else
            {
                numberText.Background = Brushes.Transparent;
                numberText.Text = returnLabel();
            }
        }

        /// <summary>
        /// InvertSelection returning true means the point is now selected; otherwise the highlight
        /// is cleared only for crosses with a positive 3D number.
        /// </summary>
        protected virtual void catchEvent(object sender, MouseButtonEventArgs e)
        {
            if (ptsList.InvertSelection(pointNumber3D)) ellipse.Stroke = Options.selectedMaterial.Brush;
            else
            {
                if (pointNumber3D > 0)
                {
                    ellipse.Stroke = Brushes.Transparent;
                }
            }
        }

        /// <summary>
        /// A double click on the label opens a box to edit the recognised 2D number.
        /// </summary>
        private void openChangeNumber(object sender, MouseButtonEventArgs e)
        {
            // Single clicks are ignored; marking the event handled keeps the double click from
            // also reaching the elements underneath.
            if (e.ClickCount != 2) return;
            e.Handled = true;
            // The box takes the label's transform so it appears in the same place, while the label
            // is hidden during editing.
            changeNumber = new TextBox { Text = pointNumber2D.ToString(), MinWidth = 40, RenderTransform = numberText.RenderTransform };
            changeNumber.KeyDown += new KeyEventHandler(changeNumber_KeyDown);
            changeNumber.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(changeNumber_LostFocus);
            numberText.Visibility = Visibility.Collapsed;
            canv.Children.Add(changeNumber);
            changeNumber.Focus();
            changeNumber.SelectAll();
        }

        private void changeNumber_KeyDown(object sender, KeyEventArgs e)
        {
            // Return applies the typed number, Escape closes the box without applying it.
            if (e.Key == Key.Return || e.Key == Key.Escape) closeChangeNumber(e.Key == Key.Return);
        }

        private void closeChangeNumber(bool change)
        {
            // Unsubscribed first because removing the focused box from the canvas would raise
            // LostKeyboardFocus and re-enter this method.
            changeNumber.LostKeyboardFocus -= changeNumber_LostFocus;
            double tmp;
            // The text is parsed as a double and truncated, so "12.7" becomes 12; text that fails
            // to parse leaves the number unchanged but still closes the box.
            if (change && double.TryParse(changeNumber.Text, out tmp))
            {
                pointNumber2D = (int)tmp;
                numberText.Text = returnLabel();
                pointNumber2DChanged(this);
            }
            canv.Children.Remove(changeNumber);
            changeNumber.Visibility = Visibility.Collapsed;
            numberText.Visibility = Visibility.Visible;
            // Called with placeholder arguments only to reset the label's text and background to
            // the current hover state.
            numberText_IsMouseDirectlyOverChanged(new Object(), new DependencyPropertyChangedEventArgs());
        }

        private void changeNumber_LostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Leaving the box commits the edit just as Return does.
            closeChangeNumber(true);
        }

        private void drawCross(double _row, double _column, bool rotate)
        {
            if (BlinkEllipse != null)
            {
                // Subtracting half the 30-pixel size centres the ring on the given point.
                Canvas.SetTop(BlinkEllipse, _row - 15.0);
                Canvas.SetLeft(BlinkEllipse, _column - 15.0);
            }

            // The +2 offset combined with the local -1 centre puts the cross centre one pixel
            // right of and below the mapped point.
            TranslateTransform tl = new TranslateTransform(_column + 2.0, _row + 2.0);
            if (rotate)
            {
                // Rotation is applied before the translation so the label turns about its own
                // origin and is then moved into place.
                RotateTransform rt = new RotateTransform(-90.0);
                TransformGroup tfGroup = new TransformGroup();
                tfGroup.Children.Add(rt);
                tfGroup.Children.Add(tl);
                numberText.RenderTransform = tfGroup;
            }
            else numberText.RenderTransform = tl;

            vertLine.RenderTransform = tl;
            horizLine.RenderTransform = tl;
            ellipse.RenderTransform = tl;
        }

        /// <summary>
        /// Same aspect-preserving fit as in Arrow2D, without enlarging the size; e.g. a 1000x500
        /// image on a 400x400 canvas maps row 250 and column 500 to (200, 200).
        /// </summary>
        public void sizeChange(double height, double width, bool rotate)
        {
            Double arv1 = width / height;
            Double arv2 = pictureWidth;
            Double arv3 = pictureHeight;
            Double arv4 = arv2 / arv3;

            if (arv1 > arv4)
            {
                newcolumn = ((width - arv4 * height) / 2.0) + (column / arv2) * arv4 * height;
                newrow = 0 + (row * height) / arv3;
            }
            else
            {
                newcolumn = (column * width) / arv2;
                newrow = ((height - (1.0 / arv4) * width) / 2.0) + (row / arv3) * (1.0 / arv4) * width;
            }
            drawCross(newrow, newcolumn, rotate);
        }

        public void deleteSelection()
        {
            ellipse.Stroke = Brushes.Transparent;
        }

        public void setBlinking(bool blink)
        {
            if (BlinkEllipse == null) return;
            // Only a cross with a visible ring stroke animates; turning blinking off removes the
            // animation and the opacity falls back to its base value of 0.
            if (BlinkEllipse.Stroke != Brushes.Transparent)
            {
                if (blink)
                {
                    // Opacity runs from 0 to 1 in one second and back, repeating forever.
                    DoubleAnimation ani = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(1));
                    ani.RepeatBehavior = RepeatBehavior.Forever;
                    ani.AutoReverse = true;
                    BlinkEllipse.BeginAnimation(Ellipse.OpacityProperty, ani);
                }
                else
                {
                    BlinkEllipse.BeginAnimation(Ellipse.OpacityProperty, null);
                }
            }
        }

        /// <summary>
        /// Re-evaluated on every property change of the point, not only on selection changes.
        /// </summary>
        private void pointsSelectionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (point != null && point.IsSelected) ellipse.Stroke = Options.selectedMaterial.Brush;
            else ellipse.Stroke = Brushes.Transparent;
        }

        public void DestroyEvent()
        {
            // A new delegate instance still removes the handler, since delegates compare equal by
            // target and method.
            if (point != null) point.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(pointsSelectionChanged);
        }
    }
}
