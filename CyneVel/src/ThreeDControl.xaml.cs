/*
 * Shows a bundle's measured points, cameras, scale bars and coordinate axes in a WPF 3D viewport,
 * with a 2D canvas (viewPort2D) laid over it for text labels, deformation boxes and the selection
 * rectangle. Mouse drags, wheel steps and view resets all end in Reposition. Reposition turns the
 * light with the camera and re-projects each label's 3D anchor through Calc2Dpositions into canvas
 * coordinates. Clicks are hit-tested to toggle point or geometry selection or to raise
 * Display2DEvent for a clicked camera model. Alt-hover expands a point's label with its details,
 * and a 500 ms timer clears that label once the pointer leaves. Toolbar sliders and toggles write
 * display settings to the shared BundleViewData point list, and two handlers render the grid to a
 * BMP file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.IO;

using CoreObjects;
using CyneVel.Properties;

namespace CyneVel
{
    /// <summary>
    /// Signature of Display2DEvent; the argument is the image index that HitTestResultHandler
    /// parses from the name of a clicked camera model.
    /// </summary>
    public delegate void MDIParentDisplay2DEventHandler(int imageIndex);

    /// <summary>
    /// Interaction logic for ThreeDControl.xaml
    /// </summary>
    public partial class ThreeDControl : UserControl
    {
        #region variables

        /// <summary>
        /// Bundle data taken from the parent form; ptsList and images read its points3D and images
        /// on each access rather than caching them.
        /// </summary>
        public BundleView BundleViewData;
        private MDIParent parent;
        /// <summary>
        /// Raised from HitTestResultHandler when a camera model is clicked without Ctrl held.
        /// </summary>
        public event MDIParentDisplay2DEventHandler Display2DEvent;
        public STLMesh stlData;
        /// <summary>
        /// Raises Display2DEvent only when a handler is attached, so a camera click with no
        /// subscriber does nothing.
        /// </summary>
        protected virtual void OnDisplay2DEvent(int imageIndex)
        {
            if (Display2DEvent != null)
                Display2DEvent(imageIndex);
        }

        /// <summary>
        /// Axis arrows are rebuilt by DrawCoordinateSystem. MoveLabels reads their labels without a
        /// null check, so DrawCoordinateSystem must run before MoveLabels, as the constructor
        /// ensures.
        /// </summary>
        private CoordinateArrow xAxis, yAxis, zAxis;

        #endregion 

        /// <summary>
        /// Number of the point whose hover label is currently expanded, or -1 for none. It stops
        /// MouseMoveHitTestResultHandler from rebuilding the same label on every move, and
        /// testHandler compares against it.
        /// </summary>
        private int lastShownLabel = -1;

        #region construction/properties

        public bool ShowArrows
        {
            get { return isShowArrows; } 
            set { isShowArrows = value; }
        }
        
        public MDIParent Parent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// Always Collapsed, so anything bound to it stays hidden.
        /// </summary>
        public static Visibility IsDebug
        {
            get
            {
                return Visibility.Collapsed;
            }
        }
        
        /// <summary>
        /// Holds the camera's transform parts (rotation, scale, pre-translation, translation,
        /// centre of gravity); ResetView writes these parts directly and then reassigns the
        /// camera's Transform from it.
        /// </summary>
        Mouse3DNavigation mouseMovement;

        // rectangle for multi-selection:
        private System.Windows.Point selectPointsInRect;
        /// <summary>
        /// selectPointsInRect holds the drag's start corner, with (-1, -1) meaning no drag is
        /// active; this rectangle is added to viewPort2D at mouse-down and removed at mouse-up.
        /// </summary>
        private Rectangle selectedRect;

        public int minObservations;
        private bool isShowArrows;
        /// <summary>
        /// Each timer tick sets this flag, and testHandler clears it again when the pointer is
        /// still over the labelled point; a tick that finds it still set clears the hover label.
        /// </summary>
        private bool movedAway;
        /// <summary>
        /// Drives the hover-label timeout in _timer_Elapsed; it is created in the constructor but
        /// only started by ResetThreeD.
        /// </summary>
        private System.Windows.Forms.Timer t1;

        /// <summary>
        /// Wires the toolbar and overlay to the point list, attaches mouse navigation to the
        /// camera, prepares the hidden selection rectangle and timer, then draws the axes and hides
        /// the comparison widgets.
        /// </summary>
        public ThreeDControl(MDIParent MdiParentForm)
        {
            BundleViewData = MdiParentForm.BundleViewData;
			parent = MdiParentForm;

			// Must come first, because every named element used below (ThreeDToolbar, viewPort,
			// myElement, viewPort2D) is created by it.
			InitializeComponent();

            this.ThreeDToolbar.DataContext = this.ptsList;
            // These point-list events keep the overlay in step: relabel everything, refresh the
            // colour-bar captions, or move a single point's label.
            this.ptsList.RepositionAllLabelsEvent += MoveLabels;
            this.ptsList.MaxDeformationChangedEvent +=SetDefoText;
            this.ptsList.ResetLabelEvent+=MovePointLabel;

            // The navigation gets the element that raises mouse events and the camera; the
            // camera's Transform is taken from it here and again at the end of ResetView.
            mouseMovement = new Mouse3DNavigation
            {
                Events = myElement,
                camera = (PerspectiveCamera)viewPort.Camera,
                _parent = this
            };
            viewPort.Camera.Transform = mouseMovement.Transform;
            // (-1, -1) marks that no rectangle selection is in progress; the mouse handlers test
            // for it.
            selectPointsInRect = new Point(-1, -1);
            // Transparent fill with a grey 2-pixel outline, kept hidden until Shift+Ctrl+left
            // click starts a selection.
            selectedRect = new Rectangle
            {
                Fill = Brushes.Transparent,
                Stroke = Brushes.Gray,
                Visibility = Visibility.Hidden,
                StrokeThickness = 2
            };

#pragma warning disable 612,618
            // A WinForms timer raises Tick on the UI thread, so _timer_Elapsed can read the mouse,
            // hit-test and change WPF labels directly.
            t1 = new System.Windows.Forms.Timer();
#pragma warning restore 612,618
            // 500 ms per tick. A hover label is cleared on the second tick after the pointer
            // leaves its point, so it lingers about 0.5 to 1 s.
            t1.Interval = 500;

            t1.Tick += new EventHandler(_timer_Elapsed);
            
            // The axes must exist before the first MoveLabels call, which reads their labels.
            DrawCoordinateSystem();

            // The colour bar, arrow sliders and direction caption start hidden until
            // TurnOnCompareControls shows them.
            TurnOffCompareControls(this, new EventArgs());
        }

        #endregion construction/properties

        #region helper-functions

        /// <summary>
        /// Resets the toolbar and the 3D-view
        /// </summary>
        public void ResetThreeD(object sender, EventArgs e)
        {
            // The timer is stopped while the toggles and sliders return to their defaults and
            // restarted at the end; this is the only place in the control that starts it.
            t1.Stop();
            show_numbers.IsChecked = false;
            coded_off.IsChecked = false;
            uncoded_off.IsChecked = false;
            blackonwhite.IsChecked = false;
            sigmas.IsChecked = false;
            cameraonoff.IsChecked = true;
            // Slider defaults: ball scale 1, arrow length factor 1, arrow display mode 2, and
            // arrow direction 0, which arrowDirectionXAML_ValueChanged captions as "xyz".
            Ball_size.Value = 1;
            arrow_size.Value = 1;
            arrow_show.Value = 2;
            arrowDirectionXAML.Value = 0;

            // ResetView recentres on the points' mean and reapplies the selected standard view,
            // and it already ends in Reposition.
            ResetView();

            // Reapplies camera-model visibility now that cameraonoff is checked again; the handler
            // ignores its sender and arguments.
            cameraonoff_Click(new Object(), new RoutedEventArgs());

            Reposition();

            t1.Start();
        }

        /// <summary>
        /// Has an event-handler signature so it can be subscribed to events; the constructor also
        /// calls it directly.
        /// </summary>
        public void TurnOffCompareControls(object sender, EventArgs e)
        {
            ColorBar.Visibility = Visibility.Collapsed;
            arrow_size.Visibility = Visibility.Collapsed;
            arrow_show.Visibility = Visibility.Collapsed;
            arrowDirectionXAML.Visibility = Visibility.Collapsed;
            SliderStateTextBox2.Visibility = Visibility.Collapsed;
        }
        public void TurnOnCompareControls(object sender, EventArgs e)
        {
            // Slider maximum = 0.3 × estimatedMaxDistance ÷ the largest deformation along the
            // current arrow direction; for example, 2000 and 50 give 12.
            double current = 0.3 * BundleViewData.points3D.estimatedMaxDistance / Points3DList.CalcMaxDeformation(BundleViewData.points3D, (int)arrowDirectionXAML.Value);
            // A zero largest deformation makes the ratio infinite, or NaN for 0/0, and that falls
            // back to 5; anything below 2 is raised to 2, so the maximum is never under 2.
            if ((double.IsNaN(current)) || (double.IsInfinity(current)))
                current = 5;
            if (current < 2)
                current = 2;
            arrow_size.Maximum = current;
            // Re-projects labels so any arrow labels sit correctly before the widgets appear.
            MoveLabels();
            if (arrow_size.Maximum < 2)
                arrow_size.Maximum = 2;
            ColorBar.Visibility = Visibility.Visible;
            arrow_size.Visibility = Visibility.Visible;
            arrow_show.Visibility = Visibility.Visible;
            arrowDirectionXAML.Visibility = Visibility.Visible;
            SliderStateTextBox2.Visibility = Visibility.Visible;
        }
        #endregion helper-functions

        #region delegates

        /// <summary>
        /// Draws the coordinate axis.
        /// All previously existing axis are deleted first.
        /// </summary>
        public void DrawCoordinateSystem()
        {
            // Iterates backwards so that removing a child does not shift the indices still to be
            // visited.
            for (int i = visualModel.Children.Count - 1; i >= 0; i--)
                if (visualModel.Children[i] is CoordinateArrow)
                    visualModel.Children.Remove(visualModel.Children[i] as CoordinateArrow);

            // Old axis labels are recognised only by their text "x", "y" or "z", so any other
            // overlay TextBlock with exactly that text is removed as well.
            for (int i = viewPort2D.Children.Count - 1; i >= 0; i--)
                if (viewPort2D.Children[i] is System.Windows.Controls.TextBlock)
                {
                    System.Windows.Controls.TextBlock tb = viewPort2D.Children[i] as System.Windows.Controls.TextBlock;
                    if (tb.Text.Equals("x") || tb.Text.Equals("y") || tb.Text.Equals("z"))
                        viewPort2D.Children.Remove(tb);
                }



            // Each axis runs 150 units from the origin along one coordinate, in the brush Options
            // supplies for it. Its label goes on the 2D overlay, since a TextBlock cannot sit
            // inside the 3D model.
            Point3D start = new Point3D(0, 0, 0);
            Point3D end = new Point3D(150, 0, 0);
            xAxis = new CoordinateArrow(start, end, Options.arrowXBrush, false, 1, 2);
            xAxis.arrowLabel.Text = "x";
            viewPort2D.Children.Add(xAxis.arrowLabel);
            xAxis.arrowLabel.Visibility = Visibility.Visible;
            xAxis.arrowLabel.Foreground = new SolidColorBrush(Colors.Black);

            end = new Point3D(0, 150, 0);
            yAxis = new CoordinateArrow(start, end, Options.arrowYBrush, false, 1, 2);
            yAxis.arrowLabel.Text = "y";
            viewPort2D.Children.Add(yAxis.arrowLabel);
            yAxis.arrowLabel.Visibility = Visibility.Visible;
            yAxis.arrowLabel.Foreground = new SolidColorBrush(Colors.Black);

            end = new Point3D(0, 0, 150);
            zAxis = new CoordinateArrow(start, end, Options.arrowZBrush, false, 1, 2);
            zAxis.arrowLabel.Text = "z";
            viewPort2D.Children.Add(zAxis.arrowLabel);
            zAxis.arrowLabel.Visibility = Visibility.Visible;
            zAxis.arrowLabel.Foreground = new SolidColorBrush(Colors.Black);


            visualModel.Children.Add(xAxis);
            visualModel.Children.Add(yAxis);
            visualModel.Children.Add(zAxis);
        }


        /// <summary>
        /// Draws one camera model per oriented image from the "camera" STL mesh, replacing any
        /// model the image already had in visualModel.
        /// </summary>
        public void DrawCameras()
        {
            if (images == null)
                return;
            STLMesh data = new STLMesh("camera", STLMesh.Filetype.stl, Brushes.LightBlue, false);
            if (!data.valid()) return; // test for valid stlData, else no cameras will be drawn
            
            for (int i = 0; i < images.Count; i++)
            {
                if ((images[i].Oriented)  )
                {
                    if (images[i].Camera != null)
                    {
                        visualModel.Children.Remove(images[i].Camera);
                    }
                    // Index 0 uses the loaded mesh and every other index uses a clone, so no two
                    // images share one mesh instance. The name "camera" + index has the format
                    // HitTestResultHandler parses back into an image index.
                    if (i==0)
                        images[i].Camera = Draw3D.DrawSTL(data, "camera" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), visualModel);
                    else
                        images[i].Camera = Draw3D.DrawSTL(data.clone(), "camera" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), visualModel);
                    // Visibility follows the camera toggle; CameraOnOff gets null here, while
                    // cameraonoff_Click passes the selected point numbers. The model is then
                    // placed by the image's CameraTransform.
                    images[i].CameraVisible = this.cameraonoff.IsChecked.Value;
                    images[i].CameraOnOff(null);
                    images[i].CameraTransform();
                }
            }
        }

        #endregion delegates

        #region mouse-movement/rotation


        /// <summary>
        /// Starts a rectangle selection on Shift+Ctrl+left click, and hit-tests the click point
        /// whenever the sender is a Viewport3D, so a click on a point also toggles that point.
        /// </summary>
        private void Viewport3D_MouseDown(object sender, MouseButtonEventArgs e)
        { 
            Viewport3D _viewPort = sender as Viewport3D;
            Point pos = e.GetPosition(_viewPort);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // SHIFT+CTRL+LeftButton starts the rectangle selection of points:
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        // Children.Add throws when the rectangle is still attached from an earlier
                        // drag that got no mouse-up; the catch swallows that, and the drag
                        // continues with the rectangle already on the canvas.
                        try
                        {
                            selectPointsInRect = pos;
                            selectedRect.Visibility = Visibility.Visible;
                            selectedRect.Width = 0;
                            selectedRect.Height = 0;
                            viewPort2D.Children.Add(selectedRect);
                        }
                        catch { }
                    }
                }
            }
            if (_viewPort != null)
            {
                // Results go to HitTestResultHandler, which stops at the first point, geometry or
                // camera model it can interpret.
                VisualTreeHelper.HitTest(_viewPort,
                    null,
                    new HitTestResultCallback(HitTestResultHandler),
                    new PointHitTestParameters(pos));
            }
        }

        private void Viewport3D_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Acts only while a drag is active; either coordinate differing from -1 counts as
                // active.
                if (selectPointsInRect.X != -1 || selectPointsInRect.Y != -1)
                {
                    Point pos = e.GetPosition(viewPort);
                    // A Rect built from two corners normalises them, so dragging up-left selects
                    // the same as dragging down-right.
                    Rect rect = new Rect(selectPointsInRect, pos);

                    // Liste für die in der Markierung liegenden Punkte erstellen:
                    List<int> ptsNumbers = new List<int>();

                    // Only visible points are tested, each projected with Calc2Dpositions. Points
                    // behind the camera project to (-100, -100), so they fall outside any
                    // rectangle drawn on the canvas.
                    foreach (var myPoint in ptsList.Where(x => x.IsVisible))
                    {
                        Point pt = Calc2Dpositions(myPoint.Point);
                        if (rect.Contains(pt))
                        {
                            ptsNumbers.Add(myPoint.Number);
                        }
                    }

                    // Selektion ausführen:
                    ptsList.SelectRange(ptsNumbers);

                    // Resetting the marker ends the drag, so later mouse moves stop resizing the
                    // rectangle.
                    selectPointsInRect = new Point(-1, -1);
                    selectedRect.Visibility = Visibility.Hidden;
                    // Verbleibende Referenz im viewPort2D löschen:
                    viewPort2D.Children.Remove(selectedRect);
                }
            }
            catch { }
        }


        public void Viewport3D_MouseMove(object sender, MouseEventArgs e)
        {
            // While dragging, the rectangle spans from the start corner to the pointer. For
            // example, start (100, 80) and pointer (40, 120) give left 40, top 80, width 60 and
            // height 40.
            if (selectPointsInRect.X != -1 || selectPointsInRect.Y != -1)
            {
                try
                {
                    Point currentPosition = e.GetPosition(viewPort);
                    selectedRect.Width = Math.Abs(currentPosition.X - selectPointsInRect.X);
                    selectedRect.Height = Math.Abs(currentPosition.Y - selectPointsInRect.Y);

                    Canvas.SetTop(selectedRect, Math.Min(currentPosition.Y, selectPointsInRect.Y));
                    Canvas.SetLeft(selectedRect, Math.Min(currentPosition.X, selectPointsInRect.X));
                }
                catch { }
            }

            // A held button means navigation may be moving the camera, so labels are re-projected
            // on every such move.
            if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed || e.MiddleButton == MouseButtonState.Pressed)
            {
                Reposition();
            }
            // Holding Alt turns hovering into point inspection through
            // MouseMoveHitTestResultHandler.
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                if (sender is Viewport3D)
                {
                    Viewport3D _viewPort1 = sender as Viewport3D;
                    VisualTreeHelper.HitTest(_viewPort1, 
                        null,
                        new HitTestResultCallback(MouseMoveHitTestResultHandler),
                        new PointHitTestParameters(e.GetPosition(_viewPort1)));
                }
            }
        }

        /// <summary>
        /// Repostions labels and arrows upon zoom action
        /// </summary>
        private void ViewPort3D_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Reposition();


        }

        #endregion mouse-movement/rotation

        /// <summary>
        /// Turns onn or off the labels with the filenames of the cameras depending on the value of the camera button
        /// </summary>
        public void cameraonoff_Click(object sender , RoutedEventArgs e)
        {
            // Unlike DrawCameras, this runs over every image, oriented or not, and passes the
            // currently selected point numbers to CameraOnOff.
            for (int i = 0; i < images.Count; i++)
            {
                images[i].CameraVisible = cameraonoff.IsChecked.Value;
                images[i].CameraOnOff(ptsList.SelectedPointNumbers);
            }
        }

        /// <summary>
        /// Pressed shows the points in colour, released greys the unselected ones.
        /// </summary>
        private void colored_Click(object sender, RoutedEventArgs e)
        {
            ptsList.ShowOnlyGrey = !colored.IsChecked.Value;
        }

        /// <summary>
        /// Re-syncs everything that depends on the camera: the directional light, all overlay
        /// labels and, in box mode, the deformation boxes' anchor points.
        /// </summary>
        public void Reposition()
        {
            // The light direction is the third row of the camera transform, so the light turns
            // with the view.
            light.Direction = new Vector3D(viewPort.Camera.Transform.Value.M31, viewPort.Camera.Transform.Value.M32,
                                               viewPort.Camera.Transform.Value.M33);
            MoveLabels();
            // ArrowDirection 4 is the "Box" mode set by arrowDirectionXAML_ValueChanged; only in
            // that mode are the boxes handed their points' projected positions.
            if( BundleViewData.points3D.ArrowDirection == 4) //code 2010-04-02
            {
                foreach (Points3D pt in BundleViewData.points3D)
                {
                    if (pt.defoBox != null)
                    {
                        Point pos = Calc2Dpositions(pt.Point);
                        pt.defoBox.movePoint(pos.X, pos.Y);    
                    }
                }
            }
        }

        /// <summary>
        /// Moves the labels of the points to their actual position
        /// The labels themselfes are kept in the model3DVisual model as Children 1
        /// </summary>
        private void MoveLabels()
        {
            // Point labels are moved only while numbers or labelled arrows are shown. Scale labels
            // follow whenever Scales is non-null; the axis labels come after that check, so a null
            // Scales list also leaves the axis labels unmoved.
            if (ptsList != null)
            {
                if ((ptsList.ShowNumbers) || (ptsList.ShowDefoArrow == Points3D.ArrowShow.ShowArrowWithLabel))
                {
                    foreach (Points3D pt in ptsList)
                    {
                        MovePointLabel(pt);
                    }
                }
            }
            if (BundleViewData.Scales == null)
                return;
            foreach (Scale scale in BundleViewData.Scales)
            {
                // Each scale's length label sits at the projected midpoint of its length, without
                // the 2-pixel shift MoveLabel adds.
                Point lengthPos = Calc2Dpositions(scale.getLength().middlePoint);
                try
                {
                    Canvas.SetTop(scale.getLengthLabel(), lengthPos.Y);
                    Canvas.SetLeft(scale.getLengthLabel(), lengthPos.X);
                }
                catch { }
            }
            MoveLabel(xAxis.arrowLabel, xAxis.scaledEndPoint);
            MoveLabel(yAxis.arrowLabel, yAxis.scaledEndPoint);
            MoveLabel(zAxis.arrowLabel, zAxis.scaledEndPoint);

        }

        /// <summary>
        /// Moves the label of the 3dPoint "pt" to the new position
        /// </summary>
        /// <param name="pt">Points3D-type-castable object, which lable is to bee moved</param>
        private void MovePointLabel(Points3D pt)
        {
            // Points without a ball model are skipped. The ball label moves only while it is
            // visible; arrow labels move only in ShowArrowWithLabel mode and while visible.
            if (pt.ball == null)
                return;
            if (pt.ball.LabelBlock.Visibility == Visibility.Visible)
                MoveLabel(pt.ball.LabelBlock, pt.Point);
            if (ptsList.ShowDefoArrow == Points3D.ArrowShow.ShowArrowWithLabel)
            {
                if ((pt.defoArrow3D != null) && (pt.defoArrow3D.arrowLabel != null))//code <2011-11-20>:
                    if (pt.defoArrow3D.arrowLabel.Visibility == Visibility.Visible)
                        MoveLabel(pt.defoArrow3D.arrowLabel, pt.defoArrow3D.scaledEndPoint);
                if ((pt.geometryAdapterArrow != null) && (pt.geometryAdapterArrow.arrowLabel != null))
                    if (pt.geometryAdapterArrow.arrowLabel.Visibility == Visibility.Visible)
                        MoveLabel(pt.geometryAdapterArrow.arrowLabel, pt.geometryAdapterArrow.scaledEndPoint);
                //</code>
            }            
        }

        /// <summary>
        /// Tries the hit in turn: a MeasuredPoint3D toggles its selection, a ModelSelectable3D
        /// named "geomet…" toggles the matching geometry point, and one named "camera…" raises
        /// Display2DEvent. A failed cast throws and moves on to the next try; Continue is returned
        /// only when none applies, so the hit test goes on to the next visual.
        /// </summary>
        private HitTestResultBehavior HitTestResultHandler(HitTestResult theResult)
        {
            try
            {
                int pointNumber = (theResult.VisualHit as MeasuredPoint3D).Number;
                int index = ptsList.GetPointIndex(pointNumber);
                ptsList[index].IsSelected = !ptsList[index].IsSelected;

                return HitTestResultBehavior.Stop;
            }
            catch
            {
                try
                {
                    string type = ((ModelSelectable3D)theResult.VisualHit).type;
                    if (type.Substring(0, 6).Equals("geomet"))
                    {
                        // The id is read from character 8 on, so "geometry12" gives 12; it is
                        // parsed as a double and then truncated.
                        int id = (int)double.Parse(type.Substring(8));
                        for (int i = 0; i < BundleViewData.geometryList.Count; i++)
                        {
                            if (BundleViewData.geometryList[i].id == id)
                            {
                                // The geometry point's number is its position in geometryList plus
                                // geometryStartingPointNumber, not its id; -1 means that point is
                                // not in the list, and the click is consumed.
                                int geometryIndex = ptsList.GetPointIndex(i + CoreObjects.Options.geometryStartingPointNumber);
                                if (geometryIndex == -1)
                                    return HitTestResultBehavior.Stop;
                                ptsList[geometryIndex].IsSelected = !ptsList[geometryIndex].IsSelected;
                                break;
                            }

                        }
                    }
                    if (type.Substring(0, 6).Equals("camera"))
                    {
                        // The index follows the six-letter prefix, so "camera3" gives image 3,
                        // matching the names DrawCameras assigns.
                        int imageIndex = (int)double.Parse(type.Substring(6));
                        // Ctrl+click on a camera is consumed without opening its 2D view.
                        if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                            return HitTestResultBehavior.Stop;
                        //show 2D
                        OnDisplay2DEvent(imageIndex);
                    }
                    // Any other selectable model also stops the hit test without any action.
                    return HitTestResultBehavior.Stop;
                }
                catch
                {
                    return HitTestResultBehavior.Continue;
                }
            }
           
        }

        /// <summary>
        /// On Alt-hover, expands the hovered point's label with its details. Every outcome returns
        /// Stop, so only the topmost visual under the pointer is inspected.
        /// </summary>
        private HitTestResultBehavior MouseMoveHitTestResultHandler(HitTestResult theResult)
        {
            try
            {

                MeasuredPoint3D point = (MeasuredPoint3D)theResult.VisualHit;
                Points3D mePoint = ptsList.GetByPointNumber(point.Number);
                if (mePoint == null)
                    return HitTestResultBehavior.Stop;

                // Skipped while the same point stays hovered, so the label is not rebuilt and
                // movedAway is not cleared on every move.
                if (lastShownLabel != mePoint.Number)
                {
                    // All other labels revert first, so at most one expanded label shows at a
                    // time.
                    ResetLabels();
                    mePoint.ball.LabelBlock.Visibility = Visibility.Visible;
                    mePoint.ball.LabelBlock.Text = mePoint.Label3D + mePoint.Point3DInformation;
                    // Geometry points occupy the numbers from geometryStartingPointNumber up to,
                    // but not including, geometryEndingPointNumber. Their geometryList entry, at
                    // the same offset HitTestResultHandler uses, adds a line when its Value is
                    // non-empty.
                    if (mePoint.Number < CoreObjects.Options.geometryEndingPointNumber && mePoint.Number >= CoreObjects.Options.geometryStartingPointNumber)
                    {
                        string pointInformation = BundleViewData.geometryList[mePoint.Number - CoreObjects.Options.geometryStartingPointNumber].Value;
                        if (pointInformation != null && pointInformation != "")
                            mePoint.ball.LabelBlock.Text += System.Environment.NewLine + pointInformation;
                    }
                    // A half-transparent white background marks the expanded label; ResetLabels
                    // clears it by setting the background to null.
                    mePoint.ball.LabelBlock.Background = new SolidColorBrush(Colors.White);
                    mePoint.ball.LabelBlock.Background.Opacity = 0.5;
                    MovePointLabel(mePoint);
                    // Recording the number and clearing movedAway hands the label to the timer,
                    // which clears it on the second tick after the pointer leaves.
                    lastShownLabel = mePoint.Number;
                    movedAway = false;
                }
                return HitTestResultBehavior.Stop;
            }
            catch
            {
                return HitTestResultBehavior.Stop;
            }

        }

        /// <summary>
        /// Clears movedAway only if the point under the pointer is still the one with the expanded
        /// label, so the next tick keeps the label; any other hit, or none, leaves movedAway set.
        /// </summary>
        private HitTestResultBehavior testHandler(HitTestResult theResult)
        {
            try
            {
                int pointNumber = (theResult.VisualHit as MeasuredPoint3D).Number;
                if (pointNumber == lastShownLabel)
                    movedAway = false;
                return HitTestResultBehavior.Stop;
            }
            catch
            {
                return HitTestResultBehavior.Stop;
            }
        }

        /// <summary>
        /// Restores every point label to its plain Label3D text with no background, and hides it
        /// unless show_numbers is checked.
        /// </summary>
        void ResetLabels()
        {
            foreach (Points3D pt in ptsList)
            {
                if (show_numbers.IsChecked == false)
                    pt.ball.LabelBlock.Visibility = Visibility.Hidden;
                pt.ball.LabelBlock.Background = null;
                pt.ball.LabelBlock.Text = pt.Label3D;
            }
        }

        /// <summary>
        /// Two-tick timeout. A tick with movedAway false sets it and hit-tests the pointer so
        /// testHandler can clear it again. A tick that finds it still set reverts all labels and
        /// forgets lastShownLabel.
        /// </summary>
        void _timer_Elapsed(object sender, EventArgs e)
        {
            if (!movedAway)
            {
                Point pos = Mouse.GetPosition(viewPort);
                PointHitTestParameters pointparams = new PointHitTestParameters(pos);
                
                Console.WriteLine(pos.ToString());

                movedAway = true;
                VisualTreeHelper.HitTest(viewPort, null,
                    new HitTestResultCallback(testHandler),
                    pointparams);
                return;
            }
            if (ptsList != null)
            {
                ResetLabels();
                lastShownLabel = -1;
            }
        }


        /// <summary>
        /// Moves the label of a 3d-Object to its position in 2d-space
        /// </summary>
        /// <param name="_labelText">textblock keeping the labeltext</param>
        /// <param name="p3d">the Point3D-Position of the bezal, which label has to be changed</param>
        private void MoveLabel(TextBlock _labelText, Point3D p3d)
		{
			// If setting the canvas position throws, the label stays where it was.
			Point position = Calc2Dpositions(p3d);
            try
            {
                Canvas.SetTop(_labelText, position.Y + 2); //leicht verschoben, damit sichtbar
                Canvas.SetLeft(_labelText, position.X + 2);
            }
            catch
            {
            }
		}

        /// <summary>
        /// Projects a 3D point onto the 2D overlay canvas,
        /// used to position labels of arrows and balls (showing point numbers)
        /// </summary>
        public Point Calc2Dpositions(Point3D p)
        {
            // Builds an orthonormal camera frame: right = up × look and corrected up = look ×
            // right, from normalised vectors, so the frame stays square even when UpDirection is
            // not perpendicular to LookDirection.
            PerspectiveCamera cam = (PerspectiveCamera)viewPort.Camera;
            Matrix3D m = cam.Transform.Value;
            //compute standard camera matrix
            Vector3D lookDirection = cam.LookDirection;
            lookDirection.Normalize();
            Vector3D rightDirection = Vector3D.CrossProduct(cam.UpDirection, lookDirection);
            rightDirection.Normalize();
            Vector3D adjustedUpDirection = Vector3D.CrossProduct(lookDirection, rightDirection);

            // The rows of this matrix are right, up and look, so multiplying an offset by them
            // gives camera-frame components; it is then combined with the navigation transform m.
            Matrix3D standardCameraMatrix = new Matrix3D(rightDirection.X, rightDirection.Y, rightDirection.Z, 0,
                                                         adjustedUpDirection.X, adjustedUpDirection.Y, adjustedUpDirection.Z, 0,
                                                         lookDirection.X, lookDirection.Y, lookDirection.Z, 0,
                                                         0, 0, 0, 1);


            standardCameraMatrix = Matrix3D.Multiply(standardCameraMatrix, m);

            // Now, this matrix will be built differently, I will build it like a transformation on the camera coordinates. 
            Vector3D original = Vector3D.Multiply((Vector3D)cam.Position, m); //code <2011-11-26>

            // Camera world position: Position multiplied as a vector (which ignores translation)
            // plus m's offsets, which together equal transforming the point by m.
            double cxA = original.X + cam.Transform.Value.OffsetX; //</code>
            double cyA = original.Y + cam.Transform.Value.OffsetY;
            double czA = original.Z + cam.Transform.Value.OffsetZ;
            Point3D cameraCoordinates = new Point3D( cxA,cyA,czA);

            // Only the 3×3 part is used: row 1 is right, row 2 is up, row 3 is depth.
            double m11 = standardCameraMatrix.M11;
            double m12 = standardCameraMatrix.M12;
            double m13 = standardCameraMatrix.M13;
            double m21 = standardCameraMatrix.M21;
            double m22 = standardCameraMatrix.M22;
            double m23 = standardCameraMatrix.M23;

            double m31 = standardCameraMatrix.M31;
            double m32 = standardCameraMatrix.M32;
            double m33 = standardCameraMatrix.M33;


            // Next, implement the transformation

            double centerX = viewPort2D.ActualWidth / 2;
            double centerY = viewPort2D.ActualHeight / 2;
            // Focal length in pixels from the horizontal field of view, half width ÷ tan(FOV/2);
            // an 800-pixel-wide canvas at 60° gives 400 / tan 30° ≈ 693.
            double focus = centerX / Math.Tan(Math.PI * cam.FieldOfView / 360);
            // Pinhole projection: the right and up components of the offset from the camera are
            // divided by its depth component and scaled by focus around the canvas centre.
            Vector3D p1 = Point3D.Subtract(p, cameraCoordinates);
            double newX = centerX + focus * (m11 * p1.X + m12 * p1.Y + m13 * p1.Z) /
                          (m31 * p1.X + m32 * p1.Y + m33 * p1.Z);
            double newY = centerY + focus * (m21 * p1.X + m22 * p1.Y + m23 * p1.Z) /
                          (m31 * p1.X + m32 * p1.Y + m33 * p1.Z);

            // Since the formula inverts points behind the camera, I need to add another few lines of code to make sure that 
            // the point is visible, but not in the correct place


            Vector3D viewer = new Vector3D(cxA,cyA,czA);
            // The depth row doubles as the viewing direction; a negative dot product with the
            // direction to the point means the point lies behind the camera.
            Vector3D camdirection = new Vector3D(m31,m32,m33);
            Vector3D pt = Vector3D.Subtract((Vector3D)p, viewer); //code <2011-11-26>
            pt.Normalize();
            // Points behind the camera are parked at (-100, -100), outside the visible canvas,
            // rather than drawn mirrored.
            if (Vector3D.DotProduct(camdirection, pt) < 0)
            {
                newX = -100;
                newY = -100;
            }
            else
            {
                // Both coordinates are mirrored against the canvas size; on 800×600, (500, 200)
                // becomes (300, 400).
                newX = viewPort2D.ActualWidth - newX;
                newY = viewPort2D.ActualHeight - newY;
            }
            //</code>

            return new Point(newX, newY);


        }

        #region resetStandardview

        /// <summary>
        /// Recentres navigation on the points' mean, clears zoom and panning, applies the standard
        /// view picked in standardViews and re-projects; does nothing for a missing or empty point
        /// list.
        /// </summary>
        public void ResetView()
        {
            double x = 0;
            double y = 0;
            double z = 0;
            double min = 0.0;
            double max = 0.0;
            if (ptsList == null)
                return;
            if (ptsList.Count == 0)
                return;
            // min and max run over all three coordinates together and start at 0, so the range
            // always includes the origin. For example, points spanning x 10..50 and y -5..20 give
            // min -5 and max 50.
            for (int i = 0; i < ptsList.Count; i++)
            {
                if (ptsList[i].X < min) min = ptsList[i].X;
                if (ptsList[i].Y < min) min = ptsList[i].Y;
                if (ptsList[i].Z < min) min = ptsList[i].Z;
                if (ptsList[i].X > max) max = ptsList[i].X;
                if (ptsList[i].Y > max) max = ptsList[i].Y;
                if (ptsList[i].Z > max) max = ptsList[i].Z;
                x += ptsList[i].X;
                y += ptsList[i].Y;
                z += ptsList[i].Z;
            }
            x = x / ptsList.Count;
            y = y / ptsList.Count;
            z = z / ptsList.Count;

            ((PerspectiveCamera)(viewPort.Camera)).Position = new Point3D(0, 0, -max + min);
            // The mean becomes the navigation's centre of gravity and its pre-translation offset.
            mouseMovement.cog = new Point3D(x, y, z);
            mouseMovement._translatePre.OffsetX = x;
            mouseMovement._translatePre.OffsetY = y;
            mouseMovement._translatePre.OffsetZ = z;

            Vector3D lookDirection = new Vector3D( - x , - y , - z + max - min);
            lookDirection.Normalize();
            // The camera looks along +z, from its negative-z position toward the origin.
            lookDirection = new Vector3D(0, 0, 1);
            ((PerspectiveCamera)(viewPort.Camera)).LookDirection = lookDirection;
            // Scale returns to 1 about the origin, which undoes any zoom.
            mouseMovement._scale.ScaleX = 1;
            mouseMovement._scale.ScaleY = 1;
            mouseMovement._scale.ScaleZ = 1;
            mouseMovement._scale.CenterX = 0;
            mouseMovement._scale.CenterY = 0;
            mouseMovement._scale.CenterZ = 0;

            // Indices 0 to 5 each set one rotation. Indices 2 and 4 use a fixed axis and angle,
            // the others compose two quarter or half turns as quaternions; any other index keeps
            // the previous rotation.
            if (standardViews.SelectedIndex == 0)
            {
                //z-aufwärts
                Quaternion q = new Quaternion(new Vector3D(1, 0, 0), 90) * new Quaternion(new Vector3D(0, 1, 0), 90);
                mouseMovement._rotation.Angle = q.Angle;
                mouseMovement._rotation.Axis = q.Axis;
            }
            if (standardViews.SelectedIndex == 1)
            {
                //z-abwärts
                Quaternion q = new Quaternion(new Vector3D(1, 0, 0), 90) * new Quaternion(new Vector3D(0, 1, 0), -90);
                mouseMovement._rotation.Angle = q.Angle;
                mouseMovement._rotation.Axis = q.Axis;
            }
            if (standardViews.SelectedIndex == 2)
            {
                //y-aufwärts
                mouseMovement._rotation.Axis = new Vector3D(1, 0, 0);
                mouseMovement._rotation.Angle = 90;
            }
            if (standardViews.SelectedIndex == 3)
            {
                //y-abwärts
                Quaternion q = new Quaternion(new Vector3D(0, 1, 0), 180) * new Quaternion(new Vector3D(1, 0, 0), -90);
                mouseMovement._rotation.Angle = q.Angle;
                mouseMovement._rotation.Axis = q.Axis;
            }
            if (standardViews.SelectedIndex == 4)
            {
                //x- aufwärts
                mouseMovement._rotation.Axis = new Vector3D(1, 0, 0);
                mouseMovement._rotation.Angle = 0;
            }
            if (standardViews.SelectedIndex == 5)
            {
                //x- abwärts
                Quaternion q = new Quaternion(new Vector3D(0, 0, 1), 180) * new Quaternion(new Vector3D(1, 0, 0), 180);
                mouseMovement._rotation.Angle = q.Angle;
                mouseMovement._rotation.Axis = q.Axis;
            }

            // Panning offsets are cleared, then the camera gets the rebuilt transform before
            // Reposition re-projects the labels.
            mouseMovement._translate.OffsetX = 0;
            mouseMovement._translate.OffsetY = 0;
            mouseMovement._translate.OffsetZ = 0;
            camera.Transform = mouseMovement.Transform;
            Reposition();
        } 
        #endregion resetStandardview
        #region slider

        /// <summary>
        /// One shared ScaleTransform3D resizes every ball. Deformation and geometry arrows get 40×
        /// and 2× the factor as their two transform arguments, while the axis arrows get the factor
        /// itself for both.
        /// </summary>
        public void Ball_size_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            double proc = e.NewValue;
            Transform3D mat = new ScaleTransform3D(proc, proc, proc);
            if (ptsList != null)
            {
                foreach (Points3D pt in ptsList)
                {
                    pt.ball.Content.Transform = mat;
                    if (pt.geometryAdapterArrow != null)
                        pt.geometryAdapterArrow.Arrow3DTransform(40 * proc, 2 * proc);
                    if (pt.defoArrow3D != null)
                        pt.defoArrow3D.Arrow3DTransform(40 * proc, 2 * proc);
                }
            }
            if (xAxis != null)
                xAxis.Arrow3DTransform(proc, proc);
            if (yAxis != null)
                yAxis.Arrow3DTransform(proc, proc);
            if (zAxis != null)
                zAxis.Arrow3DTransform(proc, proc);
        }

        private void Ball_size_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking the slider snaps the ball scale to 0.2.
            Ball_size.Value = .2;
        }

        private void arrow_size_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            // The slider value is written straight to the point list's ArrowLengthFactor.
            BundleViewData.points3D.ArrowLengthFactor = e.NewValue;
        }

        private void arrow_show_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            // The slider's double is truncated to an int and used as the ArrowShow value, so 2.7
            // becomes 2.
            BundleViewData.points3D.ShowDefoArrow = (Points3D.ArrowShow)(int)e.NewValue;
        }

        private void standardViews_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null check covers a selection change raised before viewPort is assigned, such as
            // during InitializeComponent.
            if (viewPort == null)
                return;
            ResetView();
        }

        #endregion slider

        private void standardViews_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ResetView();
        }

        private void arrowDirectionXAML_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Values 0 to 3 select all axes, x, y or z and set the caption; 4 switches to box mode
            // and lays out the boxes once for the current view; other values only set
            // ArrowDirection.
            int pointDirection = (int)e.NewValue;
            BundleViewData.points3D.ArrowDirection = pointDirection;
            if (pointDirection == 0)
            {
                SliderStateTextBox2.Content = "xyz";
            }
            if (pointDirection == 1)
            {
                SliderStateTextBox2.Content = "x";
            }
            if (pointDirection == 2)
            {
                SliderStateTextBox2.Content = "y";
            }
            if (pointDirection == 3)
            {
                SliderStateTextBox2.Content = "z";
            }
            if (pointDirection == 4)
            {
                SliderStateTextBox2.Content = "Box";
                // A wait cursor covers the layout pass, which projects every point that has a box.
                this.Cursor = Cursors.Wait;
                arrangeDefoBox();
                this.Cursor = Cursors.Arrow;
            }
            // Re-projects the labels and, in box mode, the boxes' anchor points.
            Reposition(); //jm 2010-04-12: refreshes view
        }

        /// <summary>
        /// Lays deformation boxes around the window edge. Each point with a box is projected and
        /// assigned to the top, bottom, left or right side by where it lies in the projected cloud.
        /// Boxes then fill that side's slots in sorted order.
        /// </summary>
        private void arrangeDefoBox()
        {
            List<double[]> coorList = new List<double[]>();//pointnr,x,y
            foreach (Points3D pt in BundleViewData.points3D)
            {
                if (pt.defoBox != null)
                {
                    Point point2D = Calc2Dpositions(pt.Point);
                    coorList.Add(new double[] { pt.Number, point2D.X, point2D.Y });
                }
            }
            double boxWidth = 110;//needed for setting to top,bottom,left,right
            double boxHeigth = 110;//needed for setting to top,bottom,left,right
            // This is the bounding rectangle of the projected points. With no points the extremes
            // stay at MaxValue and MinValue, but no box is placed.
            double minx=double.MaxValue;double miny=double.MaxValue;//defines rectangle that
            double maxx=double.MinValue;double maxy=double.MinValue;//describes the point cloud
            foreach(double[] d in coorList)
            {
                if(minx>d[1])minx=d[1];
                if(miny>d[2])miny=d[2];
                if(maxx<d[1])maxx=d[1];
                if(maxy<d[2])maxy=d[2];
            }
            // Slot limits: a 1000×700 control gives width (int)(1000/110) - 2 = 7 and heigth
            // (int)(700/110) - 1 = 5. The loops break once i exceeds these, placing up to 8 top or
            // bottom boxes and 6 side boxes.
            int width=(int)(this.ActualWidth/boxWidth)-2;//number of boxes in a row excluding first and last column/row (left or right borders)
            int heigth=(int)(this.ActualHeight/boxHeigth)-1;
            SortedList<double, double[]> top = new SortedList<double, double[]>();
            SortedList<double, double[]> right = new SortedList<double, double[]>();
            SortedList<double, double[]> bottom = new SortedList<double, double[]>();
            SortedList<double, double[]> left = new SortedList<double, double[]>();
            // grad1 is the slope of the diagonal from (minx, miny) to (maxx, maxy); grad2, its
            // negative, is the slope of the diagonal from (minx, maxy) to (maxx, miny).
            double grad1 = (maxy - miny) / (maxx - minx);            
            double grad2 = (maxy - miny) / (minx - maxx);                    
            // The two diagonals cut the rectangle into four triangles, and each point goes to the
            // edge of its triangle; canvas y grows downward, so smaller y is the upper half. Top
            // and bottom are keyed by x and left and right by y, so each SortedList orders its
            // slots along its edge.
            foreach (double[] d in coorList)
            {
                if (d[2] < (maxy - miny) / 2 + miny)//upper half of point cloud
                {
                    if (d[1] < (maxx - minx) / 2 + minx)//left half of point cloud
                    {
                        if (grad1 * (d[1] - minx) + miny < d[2])//check whether above or beneath line through (minx,miny)
                        {
                            // Only one coordinate is the key, so two points with the same
                            // projected y on the left side clash even at different x, and the
                            // later one gets no slot.
                            try { left.Add(d[2], d); }
                            catch { } //equal positions are skipped
                        }
                        else
                        {
                            try { top.Add(d[1], d); }
                            catch { } //equal positions are skipped
                        }
                    }
                    else
                    {
                        if (grad2 * (d[1] - minx) + maxy < d[2]) //check whether above or beneath line through (maxx,miny)
                        {
                            try { right.Add(d[2], d); }
                            catch { } //equal positions are skipped
                        }
                        else
                        {
                            try { top.Add(d[1], d); }
                            catch { } //equal positions are skipped
                        }
                    }
                }
                else// lower half of point cloud
                {
                    if (d[1] < (maxx - minx) / 2 + minx)//left half of point cloud
                    {
                        if (grad2 * (d[1] - minx) + maxy < d[2])//check whether above or beneath line through (minx,maxy)
                        {
                            try { bottom.Add(d[1], d); }
                            catch { } //equal positions are skipped
                        }
                        else
                        {
                            try { left.Add(d[2], d); }
                            catch { } //equal positions are skipped
                        }
                    }
                    else
                    {
                        if (grad1 * (d[1] - minx) + miny < d[2]) //check whether above or beneath line through (maxx,maxy)
                        {
                            try { bottom.Add(d[1], d); }
                            catch { } //equal positions are skipped
                        }
                        else
                        {
                            try { right.Add(d[2], d); }
                            catch { } //equal positions are skipped
                        }
                    }
                }
            }
            // Top slots start 110 pixels from the left at y = 50 and step by one box width; bottom
            // slots use the same x steps, one box height plus 10 above the lower edge.
            int i = 0;
            //top
            foreach (KeyValuePair<double, double[]> item in top)
            {
                double Y = 50;
                double X = 110 + i * boxWidth;
                setDefoBox(X,Y,(int)item.Value[0]);
                i++;
                if (i > width)
                    break;
            }
            i = 0;
            //bottom
            foreach (KeyValuePair<double, double[]> item in bottom)
            {
                double Y = ActualHeight - boxHeigth - 10;
                double X = 110 + i * boxWidth;
                setDefoBox(X, Y, (int)item.Value[0]);
                i++;
                if (i > width)
                    break;
            }
            // Side slots start at y = 50 and step down by one box height, at x = 10 on the left
            // and one box width plus 10 in from the right edge.
            i = 0;
            //left
            foreach (KeyValuePair<double, double[]> item in left)
            {
                double Y = 50 + i * boxHeigth;
                double X = 10;
                setDefoBox(X, Y, (int)item.Value[0]);
                i++;
                if (i > heigth)
                    break;
            }
            i = 0;
            //right
            foreach (KeyValuePair<double, double[]> item in right)
            {
                double Y = 50 + i * boxHeigth;
                double X = ActualWidth - boxWidth - 10;
                setDefoBox(X, Y, (int)item.Value[0]);
                i++;
                if (i > heigth)
                    break;
            }
        }

        private void setDefoBox(double X, double Y, int pointNr)
        {
            // Only called with numbers collected from points that have a defoBox, so pt.defoBox is
            // non-null here; numbers not found (-1) are ignored.
            int index = BundleViewData.points3D.GetPointIndex(pointNr);
            if (index != -1)
            {
                Points3D pt = BundleViewData.points3D[index];
                // The box is shown in its large state before it is moved, so a minimised box is
                // shown again at its new slot.
                pt.defoBox.state = deformationBox.boxState.max;
                pt.defoBox.setBoxPos(X, Y);
            }
        }

        private void saveImage_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog SFD = new System.Windows.Forms.SaveFileDialog();
            // The default name is the bundle file's name with "_3D" appended.
            SFD.FileName = System.IO.Path.GetFileNameWithoutExtension(BundleViewData.Filename) + "_3D";
            SFD.Title = CyneVel.Properties.ThreeDControlResources.BildschirmfotoSpeichern;
            
            SFD.Filter = "BMP Image|*.bmp";
            if (SFD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (SFD.FileName != null && SFD.FileName !="")
                {                                  
                    // The toolbar is hidden for the capture and shown again after the file is
                    // written.
                    ThreeDToolbar.Visibility = System.Windows.Visibility.Hidden;
                    // Renders ThreeDGrid at its current pixel size and 96 dpi.
                    RenderTargetBitmap rnd = new RenderTargetBitmap((int)ThreeDGrid.ActualWidth, (int)ThreeDGrid.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                    rnd.Render(ThreeDGrid);
                    BitmapEncoder encoder = new BmpBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(rnd));

                    using (System.IO.Stream fileStream = System.IO.File.Create(SFD.FileName))
                    {
                        encoder.Save(fileStream);
                    }
                    ThreeDToolbar.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        public void sigmasOnOff_Click(object sender, RoutedEventArgs e)
        {

            // Each ball is transformed by its point's HomogenousMatrix while sigmas is checked,
            // and by HomogenousIdentyMatrix otherwise.
            foreach (Points3D pt in ptsList)
            {
                if (sigmas.IsChecked.Value)
                    pt.ball.SigmaTransform(pt.HomogenousMatrix, false);
                else
                {
                    pt.ball.SigmaTransform(pt.HomogenousIdentyMatrix, false);

                }

            }
        }

        private void helpPanel_Click(object sender, RoutedEventArgs e)
        {
            // Swaps the full help panel for its collapsed form; collapseHelp_Click does the
            // reverse.
            this.helpCanvas.Visibility = Visibility.Collapsed;
            this.collapsedHelpCanvas.Visibility = Visibility.Visible;
        }

        private void collapseHelp_Click(object sender, RoutedEventArgs e)
        {
            this.collapsedHelpCanvas.Visibility = Visibility.Collapsed;
            this.helpCanvas.Visibility = Visibility.Visible;
        }

        // remove overflow from toolbar:
        private void ThreeDToolbar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar _toolBar = sender as ToolBar;
            if (_toolBar == null) return;
            // OverflowGrid is the name the standard ToolBar template gives its overflow area; with
            // a template lacking that name, nothing changes.
            FrameworkElement _overflowGrid = _toolBar.Template.FindName("OverflowGrid", _toolBar) as FrameworkElement;
            if (_overflowGrid != null)
            {
                _overflowGrid.Visibility = Visibility.Collapsed;
            }
        }

        private Points3DList ptsList
        {
            get
            {
                return this.BundleViewData.points3D;
            }
        }

        private ImagesList images
        {
            get
            {
                return this.BundleViewData.images;
            }
        }

        /// <summary>
        /// Exports a BMP of the grid with the toolbars, help, borders and 3D-hide button hidden and
        /// textExport shown, then restores them all to visible.
        /// </summary>
        private void print_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog SFD = new System.Windows.Forms.SaveFileDialog();
            // The dialog starts in BundleViewData.InitialPath when the saved LastProjectPath still
            // exists, and otherwise on the desktop.
            SFD.InitialDirectory = (Directory.Exists(Settings.Default.LastProjectPath) == true ? BundleViewData.InitialPath : Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            if (SFD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (SFD.FileName != "")
                {
                    ThreeDToolbar.Visibility = Visibility.Hidden;
                    Hide3DButton.Visibility = Visibility.Hidden;
                    helpCanvas.Visibility = Visibility.Hidden;
                    HitTestBorder.Visibility = Visibility.Hidden;
                    border1.Visibility = Visibility.Hidden;
                    ButtonBar.Visibility = Visibility.Hidden;
                    textExport.Visibility = Visibility.Visible;
                    // UpdateLayout applies the visibility changes before rendering, so the capture
                    // reflects them.
                    this.ThreeDGrid.UpdateLayout();

                    // Whatever extension the user typed is replaced, so view.png becomes view.bmp
                    // in the same folder.
                    string name = System.IO.Path.GetDirectoryName(SFD.FileName) + "\\" + System.IO.Path.GetFileNameWithoutExtension(SFD.FileName) + ".bmp";
                    saveThreeDGrid(name);
                    ThreeDToolbar.Visibility = Visibility.Visible;
                    textExport.Visibility = Visibility.Hidden;
                    Hide3DButton.Visibility = Visibility.Visible;
                    helpCanvas.Visibility = Visibility.Visible;
                    HitTestBorder.Visibility = Visibility.Visible;
                    border1.Visibility = Visibility.Visible;
                    ButtonBar.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Renders ThreeDGrid at its actual size and 96 dpi into a Pbgra32 bitmap and writes it
        /// BMP-encoded; File.Create overwrites an existing file.
        /// </summary>
        private void saveThreeDGrid(string fileName)
        {
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)ThreeDGrid.ActualWidth,
                (int)ThreeDGrid.ActualHeight,
                96,
                96,
                PixelFormats.Pbgra32);
            bitmap.Render(ThreeDGrid);

            BitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            using (Stream stm = File.Create(fileName))
            {
                encoder.Save(stm);
            }
        }

        private void ThreeDControl_OnSizeChanged(object _sender, SizeChangedEventArgs _e)
        {
        }

        private void SetDefoText(double maxDeformation)
        {
            // Colour-bar captions at sixths of the maximum deformation, rounded to 3 decimals; 1.2
            // gives 0.2, 0.4, 0.6, 0.8, 1 and 1.2.
            this.defo2.Text = Math.Round(1 * maxDeformation / 6, 3).ToString();
            this.defo3.Text = Math.Round(2 * maxDeformation / 6, 3).ToString();
            this.defo4.Text = Math.Round(3 * maxDeformation / 6, 3).ToString();
            this.defo5.Text = Math.Round(4 * maxDeformation / 6, 3).ToString();
            this.defo6.Text = Math.Round(5 * maxDeformation / 6, 3).ToString();
            this.defo7.Text = Math.Round(maxDeformation, 3).ToString();
        }

        private void Hide3DButton_OnClick(object _sender, RoutedEventArgs _e)
        {
            // Hidden rather than Collapsed, so the layout keeps the viewport's space while it is
            // off.
            if (viewPort.Visibility == Visibility.Visible)
            {
                viewPort.Visibility = Visibility.Hidden;
            }
            else
            {
                viewPort.Visibility = Visibility.Visible;
            }
        }

        private void ThreeDGrid_OnPreviewMouseRightButtonDown(object _sender, MouseButtonEventArgs _e)
        {
            // Handling the tunnelling preview event keeps right-button presses from reaching the
            // ordinary handlers of ThreeDGrid's child elements.
            _e.Handled = true;
        }

        private void ThreeDGrid_OnPreviewMouseRightButtonUp(object _sender, MouseButtonEventArgs _e)
        {
            _e.Handled = true;
        }
    }
}
