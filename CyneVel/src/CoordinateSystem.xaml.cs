/*
 * Lets the user set a bundle's coordinate system in one of two ways: by naming three existing
 * point numbers (origin, axis, plane), or by matching the bundle's points against control points
 * loaded from a semicolon-separated file. The constructor binds the inputs to
 * bundle.CoordinateSystemData. Each text change re-validates the three point boxes, and Run
 * becomes enabled only when all three are valid. Loading a file fills MatchingPoints. Apply then
 * passes those points and bundle.points3D to the plug-in transformation, updates the bundle with
 * the inverted matrix, sets a deformation vector on each matched point, and reports per-point
 * deviations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using CoreObjects;
using SharedDataStructures;
using System.Windows.Shapes;
using CyneVel.Properties;
using Form = System.Windows.Forms.Form;

namespace CyneVel
{
    /// <summary>
    /// Interaction logic for CoordinateSystem.xaml
    /// </summary>
    public partial class CoordSystem : UserControl
    {
        /// <summary>
        /// The bundle whose points, coordinate data and deformation list every handler here reads
        /// and changes.
        /// </summary>
        public BundleView bundle;
        /// <summary>
        /// Assigned only in the constructor, and only when a plug-in class is found;
        /// ApplyFileTransformation uses it directly.
        /// </summary>
        private ICoordinateTransformation computeCoordinateTransformation = null;

        /// <summary>
        /// Builds the tool for the given bundle. If no plug-in class is registered for
        /// ICoordinateTransformation, construction stops early: no transformation object is
        /// created and the file option keeps its XAML visibility; the 3-2-1 inputs work anyway.
        /// </summary>
        public CoordSystem(BundleView _bundle)
        {
            bundle = _bundle;
            InitializeComponent();
            // Starts on the 3-2-1 method, which Selection_SelectionChanged treats as index 0.
            Selection.SelectedIndex = 0;

            // The 3-2-1 inputs, the path text and the control-point list bind to this object, so
            // Run and loading a file work on it without further code.
            this.DataContext = bundle.CoordinateSystemData;
            // Each entry of CoordinateTransformations becomes one row of dg.
            dg.ItemsSource = this.bundle.CoordinateSystemData.CoordinateTransformations;

            // A null result means no class implements the interface, so the file-based option
            // stays as the XAML defines it.
            Type switchableType = CoreObjects.Options.getPlugInClasstype("ICoordinateTransformation");
            if (switchableType == null)
                return;

            // Activator.CreateInstance needs a public parameterless constructor on the plug-in
            // type.
            this.computeCoordinateTransformation = (ICoordinateTransformation)Activator.CreateInstance(switchableType);
            // IsAvailable alone decides whether the file-based option is offered.
            if (this.computeCoordinateTransformation.IsAvailable)
                ExtendedCoordinate.Visibility = Visibility.Visible;
            else
                ExtendedCoordinate.Visibility = Visibility.Collapsed;

            // The control-point data panel belongs to the file method, and the 3-2-1 method is
            // selected at this point.
            this.CoordsData.Visibility = Visibility.Collapsed;
        }

        private void UpdateFileInfo()
        {
        }

        /// <summary>
        /// Shows two grids depending on selected method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Selection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is the 3-2-1 method; any other index shows the file panels. BottomButtons,
            // which holds Run, appears only for 3-2-1.
            if(Selection.SelectedIndex == 0)
            {
                Coordinates321.Visibility = Visibility.Visible;
                FromFile.Visibility = Visibility.Collapsed;
                BottomButtons.Visibility = Visibility.Visible;
                CoordsData.Visibility = Visibility.Collapsed;
                pointsList.Visibility = Visibility.Collapsed;
            } else
            {
                Coordinates321.Visibility = Visibility.Collapsed;
                FromFile.Visibility = Visibility.Visible;
                BottomButtons.Visibility = Visibility.Collapsed;
                CoordsData.Visibility = Visibility.Visible;
                pointsList.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Checks which textbox has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CoordsTextChanged(object sender, TextChangedEventArgs e)
        {
            // All three boxes are checked again on every change, so earlier messages and colours
            // are reset first.
            Coordinate_ERROR0.Text = "";
            Coordinate_ERROR1.Text = "";
            Coordinate_ERROR2.Text = "";

            originTextBox.Foreground = System.Windows.Media.Brushes.Black;
            axisTextBox.Foreground = System.Windows.Media.Brushes.Black;
            planeTextBox.Foreground = System.Windows.Media.Brushes.Black;

            Int32 input_int;
            // A box is valid only if it parses as Int32 and GetPointIndex finds that point number.
            // For example, "12a" gives EnterNumber, and "12" with no point 12 gives
            // EnterExistingPoint. An empty box fails the parse, too.
            if (!Int32.TryParse(originTextBox.Text, out input_int))
            {
                Coordinate_ERROR0.Text = CyneVel.Properties.coordinateSystemResources.EnterNumber;
                originTextBox.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                if (bundle.points3D.GetPointIndex(input_int) == -1)
                {
                    Coordinate_ERROR0.Text = CyneVel.Properties.coordinateSystemResources.EnterExistingPoint;
                    originTextBox.Foreground = System.Windows.Media.Brushes.Red;
                }
            }

            if (!Int32.TryParse(axisTextBox.Text, out input_int))
            {
                Coordinate_ERROR1.Text = CyneVel.Properties.coordinateSystemResources.EnterNumber;
                axisTextBox.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                if (bundle.points3D.GetPointIndex(input_int) == -1)
                {
                    Coordinate_ERROR1.Text = CyneVel.Properties.coordinateSystemResources.EnterExistingPoint;
                    axisTextBox.Foreground = System.Windows.Media.Brushes.Red;
                }
            }

            if (!Int32.TryParse(planeTextBox.Text, out input_int))
            {
                Coordinate_ERROR2.Text = CyneVel.Properties.coordinateSystemResources.EnterNumber;
                planeTextBox.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                if (bundle.points3D.GetPointIndex(input_int) == -1)
                {
                    Coordinate_ERROR2.Text = CyneVel.Properties.coordinateSystemResources.EnterExistingPoint;
                    planeTextBox.Foreground = System.Windows.Media.Brushes.Red;
                }
            }

            // The duplicate check runs last, so its message replaces a parse or existence message
            // on the axis or plane box.
            compareBoxes(sender as TextBox);
        }

        /// <summary>
        /// Compares if points are chosen twice
        /// </summary>
        /// <param name="tBox"></param>
        private void compareBoxes(TextBox tBox)
        {
            string origin = originTextBox.Text;
            string axis = axisTextBox.Text;
            string plane = planeTextBox.Text;

            // Run is disabled first and re-enabled only if the final check below passes.
            Run.IsEnabled = false;

            if (tBox.Text != "")
            {
                tBox.Background = System.Windows.Media.Brushes.White;
            }

            // The comparison is on raw text, so "5" and "05" do not count as the same point.
            if (origin == axis)
            {
                Coordinate_ERROR1.Text = CyneVel.Properties.coordinateSystemResources.point_already_present;
                axisTextBox.Foreground = System.Windows.Media.Brushes.Red;
            }

            // The plane box gets the message when it repeats either of the other two points.
            if (origin == plane || axis == plane)
            {
                Coordinate_ERROR2.Text = CyneVel.Properties.coordinateSystemResources.point_already_present;
                planeTextBox.Foreground = System.Windows.Media.Brushes.Red;
            }

            // Only the box that raised the change gets a background colour; the other boxes keep
            // theirs.
            if (tBox.Text == "")
            {
                tBox.Background = System.Windows.Media.Brushes.Red;
            }

            // All three error texts must be empty, so one invalid box keeps Run disabled even
            // while another box is being edited.
            if (tBox.Text != "" && Coordinate_ERROR0.Text == "" && Coordinate_ERROR1.Text == "" && Coordinate_ERROR2.Text == "")
                Run.IsEnabled = true;
        }

        private void Run_Click(object sender, RoutedEventArgs e)
        {
            // Run is enabled only after compareBoxes has passed.
            bundle.SetCoordinates();
        }

        /// <summary>
        /// Exactly one point must be selected in the bundle. Its number is written into the origin
        /// box, which raises CoordsTextChanged and so validates it. The point is deselected so that
        /// the next pick starts from an empty selection.
        /// </summary>
        private void Ellipse_MouseDown1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // check how many points in list are selected
            if (bundle.points3D.CountSelected != 1)
            {
                MessageBox.Show(CyneVel.Properties.coordinateSystemResources.SelectOnce, "", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // get selected point in points list
            Points3D point = bundle.points3D.SelectedPoints[0];

            // deselect point
            point.IsSelected = false;

            // set textbox ids
            originTextBox.Text = point.Number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same as Ellipse_MouseDown1, but fills the axis box.
        /// </summary>
        private void Ellipse_MouseDown2(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // check how many points in list are selected
            if (bundle.points3D.CountSelected != 1)
            {
                MessageBox.Show(CyneVel.Properties.coordinateSystemResources.SelectOnce, "", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // get selected point in points list
            Points3D point = bundle.points3D.SelectedPoints[0];

            // deselect point
            point.IsSelected = false;

            // set textbox ids
            axisTextBox.Text = point.Number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same as Ellipse_MouseDown1, but fills the plane box.
        /// </summary>
        private void Ellipse_MouseDown3(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // check how many points in list are selected
            if (bundle.points3D.CountSelected != 1)
            {
                MessageBox.Show(CyneVel.Properties.coordinateSystemResources.SelectOnce, "", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // get selected point in points list
            Points3D point = bundle.points3D.SelectedPoints[0];

            // deselect point
            point.IsSelected = false;

            // set textbox ids
            planeTextBox.Text = point.Number.ToString(CultureInfo.InvariantCulture);
        }

        private void dg_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // resize datagrid column width depending on datagrid width
            if (dg.Columns.Count > 2)
            {
                // Width left after column 0 and 8 pixels is split 70/30. For example, dg width 408
                // and column 0 width 100 leave 300, giving 210 and 90.
                dg.Columns[1].Width = (dg.ActualWidth - 8 - dg.Columns[0].ActualWidth) * 0.7;
                dg.Columns[2].Width = (dg.ActualWidth - 8 - dg.Columns[0].ActualWidth) * 0.3;
            }
        }

        /// <summary>
        /// Loads control points from a file
        /// </summary>

        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // The old matching points are cleared as soon as a file is chosen, so a file with
                // no valid line leaves the list empty.
                this.bundle.CoordinateSystemData.MatchingPoints.Clear();

                string ErrorMSG = "";
                // en-US fixes '.' as the decimal separator; NumberStyles.Float allows signs and
                // exponents but not thousands separators.
                CultureInfo provider = new CultureInfo("en-US");
                using (StreamReader reader = new StreamReader(dialog.FileName))
                {
                    String line;
                    String[] split;
                    // Empty fields are dropped before indexing, so "A;;1;2;3" still gives four
                    // fields.
                    char[] delim = { ';' };
                    int linecounter = 0;

                    while ((line = reader.ReadLine()) != null)
                    {
                        linecounter++;
                        Point3D tmpPoint = new Point3D();
                        split = line.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                        // A line needs a label and three coordinates, such as "P1;1.5;2;3". Any
                        // field after the fourth is ignored.
                        if (split.Length < 4)
                        {
                            // The number in these messages is the line's position in the file.
                            ErrorMSG += "Line " + linecounter + " invalid. Ignored." + Environment.NewLine;
                            continue;
                        }

                        int Coordcounter = 0;
                        // Coordcounter counts successful parses, so one bad coordinate rejects the
                        // whole line.
                        for (int i = 1; i < 4; i++)
                        {
                            Double xyz;
                            if (Double.TryParse(split[i],
                                                      System.Globalization.NumberStyles.Float,
                                                      provider, out xyz))
                            {
                                if (i == 1)
                                    tmpPoint.X = xyz;
                                if (i == 2)
                                    tmpPoint.Y = xyz;
                                if (i == 3)
                                    tmpPoint.Z = xyz;

                                Coordcounter++;
                            }
                        }
                        if (Coordcounter != 3)
                        {
                            ErrorMSG += "Line " + linecounter + ": Coordinates invalid. Ignored." + Environment.NewLine;
                            continue;
                        }

                        var pcm = new CoordinateMatchPoint();
                        pcm.Point = tmpPoint;
                        // The label is the raw first field, with no trimming.
                        pcm.Label = split[0];
                        this.bundle.CoordinateSystemData.MatchingPoints.Add(pcm);
                    } // while
                }
                // Messages for all rejected lines are collected and shown once, after the whole
                // file has been read.
                if (ErrorMSG != "")
                    MessageBox.Show(ErrorMSG, "", MessageBoxButton.OK, MessageBoxImage.Warning);

                // The path is stored even when some lines were rejected.
                this.bundle.CoordinateSystemData.MatchingPointsPath = dialog.FileName;
            }
        }

        /// <summary>
        /// Function for points matching
        /// </summary>
        private void ApplyFileTransformation()
        {

            ICoordinateTransformation transformation = this.computeCoordinateTransformation;

            // ToList hands the matcher a snapshot of the current matching points.
            var pointPairs = this.bundle.CoordinateSystemData.MatchingPoints.ToList();
            var points = this.bundle.points3D;

            List<Point3DPair> pairList;
            Matrix3D transformMatrix;
            double predictionError;

            // On success, pairList holds the matched pairs, predictionError the total error, and
            // transformMatrix the fitted matrix.
            bool success = transformation.MatchCoordinatePoints(pointPairs, points, CoordsAdapt.IsChecked.Value, MaximumDeviation.Value, out pairList, out predictionError, out transformMatrix);

            // On failure nothing in the bundle changes, and no message is shown.
            if (!success)
                return;

            // Rückrechnung
            if (!transformMatrix.HasInverse)
                return;
            // Existing deformation is invalidated before the bundle is moved.
            bundle.OnInvalidateDeformation(this, new EventArgs());
            // Invert works in place on this local copy, so Update receives the inverse of the
            // matrix from the matcher.
            transformMatrix.Invert();
            bundle.Update(transformMatrix);

            //set control point
            foreach (Point3DPair pair in pairList)
            {
                // Each matched point gets, as its deformation vector, its position after Update
                // minus the transformed control point.
                Points3D point = bundle.points3D.GetByPointNumber(pair.BasePointNumber);
                point.DeformationVector3D = point.Point - pair.TransformedPoint.Point;
                // Redraws the point's arrow from the new vector.
                point.UpdateArrow();
            }

            bundle.deformationList.OnShowDeformationControls();

            // The deviation report is shown once the transformation is applied.
            var sMatchingError = CyneVel.Properties.coordinateSystemResources.DeviationsCoord
                + Environment.NewLine;
            // The same difference is computed again; its length is the point's deviation. For
            // example, (0.3, 0.4, 0) is shown as "0.500".
            foreach (Point3DPair pair in pairList)
            {
                Points3D point = bundle.points3D.GetByPointNumber(pair.BasePointNumber);
                var dist = (point.Point - pair.TransformedPoint.Point).Length;
                sMatchingError += point.Label + "  " + dist.ToString("F3") + Environment.NewLine;
            }
            // The total error is appended with default number formatting.
            sMatchingError += CyneVel.Properties.coordinateSystemResources.TotalError + predictionError;
            MessageBox.Show(sMatchingError, "", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void Apply(object sender, RoutedEventArgs e)
        {
            // Runs the matching with the control points already loaded by LoadFromFile.
            this.ApplyFileTransformation();
        }
    }
}
