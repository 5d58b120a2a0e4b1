/*
 * Points3D is the WPF visual and data record for one measured point: its position sits in the
 * offsets of HomogenousMatrix, next to its number, type string, quality figures, normal and
 * optional deformation vector. In GUI mode it owns a ball, a geometry/adapter arrow, a deformation
 * arrow and a deformation box, and it reads every display switch from the owning Points3DList and
 * the number ranges in Options. Setters for selection, visibility, hiding, deformation and arrow
 * mode start a chain that raises events and then, through VisibleOrSelectedChanged, refreshes the
 * number label, the colour and the shown visuals. The serializable record feeds the constructor,
 * and getSerialize writes those fields back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using MIConvexHull;


namespace CoreObjects
{
    /// <summary>
    /// The point is itself a ModelVisual3D and a convex-hull vertex, so the same object serves
    /// geometry code and the 3D scene.
    /// </summary>
    public class Points3D : ModelVisual3D, INotifyPropertyChanged, IVertex, INumberedPoint
    {
        #region delegates/events

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised only when someone subscribed; in this class it reports "IsVisible" and
        /// "IsSelected".
        /// </summary>
        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event SelectionChangedEventHandler SelectionChangedEvent;
        /// <summary>
        /// Subscribers receive the new selection state, not the point.
        /// </summary>
        protected void OnSelectionChangedEvent()
        {
            if (SelectionChangedEvent != null)
                SelectionChangedEvent(this.IsSelected);
        }
        public event VisibleChangedEventHandler VisibleChanged;
        protected void OnVisibleChanged()
        {
            if (VisibleChanged != null)
                VisibleChanged(IsVisible);
        }

        public event PointSelectionChangedEventHandler PointSelectionChangedEvent;
        /// <summary>
        /// Passes the owning list together with this point, so handlers can act on the whole set.
        /// </summary>
        protected void OnPointSelectionChangedEvent()
        {
            if (PointSelectionChangedEvent != null)
                PointSelectionChangedEvent(this.P3dList, this);
        }

        #endregion
        #region P3D-properties

        /// <summary>
        /// The offsets are the point's coordinates; Rotate multiplies the whole matrix, so its
        /// rotation part builds up over successive rotations.
        /// </summary>
        public Matrix3D HomogenousMatrix;
        public bool isWhite;

        /// <summary>
        /// Starts as a new Matrix3D with the offsets of HomogenousMatrix. Update, Rotate and
        /// UpdateGeometryPoint3D keep only its offsets in step with HomogenousMatrix, so the
        /// ball's sigma transform gets the position without the rotation.
        /// </summary>
        public Matrix3D HomogenousIdentyMatrix;
        /// <summary>
        /// The constructor and getSerialize use the private type field for the record's label; this
        /// property is not touched by them.
        /// </summary>
        public string Label { get; set; }
        public double X
        {
            get { return HomogenousMatrix.OffsetX; }
        }
        public double Y
        {
            get { return HomogenousMatrix.OffsetY; }
        }
        public double Z
        {
            get { return HomogenousMatrix.OffsetZ; }
        }
        public int Number { get; set; }
        /// <summary>
        /// These visuals stay null outside GUI mode, and the ball also stays null when createBall
        /// finds a canvas missing.
        /// </summary>
        public MeasuredPoint3D ball;
        public deformationBox defoBox;
        public GeometryAdapterArrow3D geometryAdapterArrow;
        public DeformationArrow3D defoArrow3D;

        public Point3D Point
        {
            get { return new Point3D(HomogenousMatrix.OffsetX, HomogenousMatrix.OffsetY, HomogenousMatrix.OffsetZ); }
            // The setter discards its value; the position changes only through the matrix offsets.
            set { }
        }
        public double Sx { get; set; }
        public double Sy { get; set; }
        public double Sz { get; set; }
        /// <summary>
        /// Drives the quality colours in Point3DBrush through the thresholds 5, 10, 15 and 20.
        /// </summary>
        public int NumberOfObservations { get; set; }

        public Vector3D Normal { get; set; }
        public double n1
        {
            get { return Normal.X; }
        }
        public double n2
        {
            get { return Normal.Y; }
        }
        public double n3
        {
            get { return Normal.Z; }
        }
        /// <summary>
        /// A fresh array on each read; writing to it does not move the point.
        /// </summary>
        public double[] Position
        {
            get { return new double[] { HomogenousMatrix.OffsetX, HomogenousMatrix.OffsetY, HomogenousMatrix.OffsetZ }; }
        }
        /// <summary>
        /// Compared against 0.2, 0.3, 0.5 and 0.7 for the colours when advanced quality parameters
        /// are shown.
        /// </summary>
        public double sphereVolume { get; set; }

        public bool OuterPoint { get; set; }

        #endregion

        #region label


        /// <summary>
        /// With type "Kreis" and Number 7 this gives "Kreis: 7"; with an empty type it gives just
        /// "7". The invariant culture keeps digits free of locale formatting.
        /// </summary>
        public string Label3D
        {
            get
            {
                if (!string.IsNullOrEmpty(type)) return TypeLabel + ": " + Number.ToString(System.Globalization.CultureInfo.InvariantCulture);
                else return Number.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Each enabled section starts with a line break, and the result is empty when both list
        /// switches are off; "F3" uses the current culture, so X = 1.23456 shows as 1.235 or 1,235.
        /// </summary>
        public string Point3DInformation
        {
            get
            {
                string s = "";
                if (P3dList.Show3DCoordinates) s += Environment.NewLine +
                    " X: " + X.ToString("F3") + " Y: " + Y.ToString("F3") + " Z: " + Z.ToString("F3") + Environment.NewLine +
                    "Sx: " + Sx.ToString("F3") + " Sy: " + Sy.ToString("F3") + " Sz: " + Sz.ToString("F3")
                    ;
                if (P3dList.ShowAdvancedQualityParameters) s += Environment.NewLine +
                    Properties.TwoDControlResources.Observation + NumberOfObservations + Environment.NewLine +
                    Properties.TwoDControlResources.OuterPoint + (OuterPoint ? Properties.TwoDControlResources.Yes : Properties.TwoDControlResources.No) + Environment.NewLine +
                    Properties.TwoDControlResources.Cut + sphereVolume.ToString("F3");

                return s;
            }
        }

        /// <summary>
        /// Returns a localized word from the resources rather than the boolean.
        /// </summary>
        public string IsWhite
        {
            get { return isWhite ? Properties.Resources.White : Properties.Resources.Black; }

        }

        public string TypeLabel
        {
            get
            {
                return type ?? "";
            }

        }

        #endregion

        #region P3Dbrush

        /// <summary>
        /// The ranges are tested in this order and the first match wins. They assume reserved start
        /// &lt;= adapter start &lt;= geometry start &lt;= geometry end; otherwise some ranges are
        /// empty. Numbers from geometry end upward and below reserved start fall through to the
        /// quality colours.
        /// </summary>
        public Brush Point3DBrush
        {
            get
            {

                // Example with advanced parameters off and a number outside all reserved ranges:
                // 12 observations fail the tests for 5 and 10 and pass the test for 15, so the
                // brush is Yellow.
                if (Number >= Options.geometryStartingPointNumber & Number < Options.geometryEndingPointNumber) return Brushes.LightBlue;
                else if (Number >= Options.adapterStartingPointNumber & Number < Options.geometryStartingPointNumber && TypeLabel.Contains(Options.ObstacleTypeString))
                    return Brushes.MistyRose;
                else if (Number >= Options.adapterStartingPointNumber & Number < Options.geometryStartingPointNumber) return Brushes.SlateGray;
                else if (Number >= Options.reservedPointsStartingNumber & Number < Options.adapterStartingPointNumber) return Brushes.Blue;
                else if (P3dList.ShowAdvancedQualityParameters)
                {
                    // Example: not an outer point, 12 observations, sphereVolume 0.4: the first
                    // test fails (12 ≥ 5, 0.4 ≥ 0.2), the second fails (12 ≥ 10, 0.4 ≥ 0.3), the
                    // third passes (0.4 < 0.5), giving Yellow.
                    if ((OuterPoint || NumberOfObservations < 5) || sphereVolume < 0.2) return Brushes.Tomato;
                    else if (NumberOfObservations < 10 || sphereVolume < 0.3) return Brushes.DarkOrange;
                    else if (NumberOfObservations < 15 || sphereVolume < 0.5) return Brushes.Yellow;
                    else if (NumberOfObservations < 20 || sphereVolume < 0.7) return Brushes.LightGreen;
                    else
                        return new SolidColorBrush { Color = Color.FromArgb(255, 80, 180, 80) };
                }
                else
                {
                    if (NumberOfObservations < 5) return Brushes.Tomato;
                    else if (NumberOfObservations < 10) return Brushes.DarkOrange;
                    else if (NumberOfObservations < 15) return Brushes.Yellow;
                    else if (NumberOfObservations < 20) return Brushes.LightGreen;
                    else return new SolidColorBrush { Color = Color.FromArgb(255, 80, 180, 80) };
                }
            }
        }

        #endregion

        /// <summary>
        /// gets the deformation vector depending of the given arrow direction
        /// </summary>
        /// <returns> returns the deformation vector or a zero vector if the point has no deformation vector</returns>
       
        public Vector3D GetDefoVector(int arrowDirection)
        {
            // No vector gives zero. Directions 0 and 4 return the full vector, 1 to 3 keep one
            // component, and any other value falls through the switch and returns a zero vector;
            // for (1,2,3) direction 2 gives (0,2,0).
            if (deformationVector3D == null) return new Vector3D(0, 0, 0);
            Vector3D newDeformationVector3D = new Vector3D();
            switch (arrowDirection)
            {
                case 0: //ges
                    newDeformationVector3D.X = deformationVector3D.Value.X;
                    newDeformationVector3D.Y = deformationVector3D.Value.Y;
                    newDeformationVector3D.Z = deformationVector3D.Value.Z;
                    break;

                case 1://x
                    newDeformationVector3D.X = deformationVector3D.Value.X;
                    newDeformationVector3D.Y = 0;
                    newDeformationVector3D.Z = 0;
                    break;

                case 2://y
                    newDeformationVector3D.X = 0;
                    newDeformationVector3D.Y = deformationVector3D.Value.Y;
                    newDeformationVector3D.Z = 0;
                    break;

                case 3://z
                    newDeformationVector3D.X = 0;
                    newDeformationVector3D.Y = 0;
                    newDeformationVector3D.Z = deformationVector3D.Value.Z;
                    break;

                case 4://box
                    newDeformationVector3D.X = deformationVector3D.Value.X;
                    newDeformationVector3D.Y = deformationVector3D.Value.Y;
                    newDeformationVector3D.Z = deformationVector3D.Value.Z;
                    break;

            }
            return newDeformationVector3D;
        }
        /// <summary>
        /// Set only by the constructor and dereferenced without checks by many members, so every
        /// point needs its owning list.
        /// </summary>
        private Points3DList P3dList=null;

        #region properties

        /// <summary>
        /// Backing field for Type and TypeLabel; the constructor writes it directly, so loading a
        /// record does not run Type's setter and does not derive IsHidden from the type.
        /// </summary>
        private string type = "";
        public List<int> UsedInImages = new List<int>();

        public enum PointTypes
        {
            Punkt = 0,
            Fixpunkt = 1,
            Ebene = 11,
            Zylinder = 12,
            Kreis = 13,
            Kugel = 14,
            Adapter = 50,
            Geometry = 51
        }

        /// <summary>
        /// Assigning the adapter type string hides the point; any other value unhides it, which
        /// through IsHidden also makes it visible again.
        /// </summary>
        public string Type
        {
            get
            {
                return type ?? "";
            }
            set
            {
                type = value;
                if (this.type == Options.AdapterPointTypeString) this.IsHidden = true;
                else this.IsHidden = false;
            }
        }



        /// <summary>
        /// SetIsSelectedWithoutCameraRefresh writes this field directly, bypassing the change check
        /// below.
        /// </summary>
        internal bool isSelected = false;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Only a real change acts: SelectionChanged updates visuals and raises the
                // selection and property events, then the list-level event follows.
                if (isSelected != value)
                {
                    isSelected = value;
                    SelectionChanged();
                    OnPointSelectionChangedEvent();
                }
            }
        }

        private bool _visible = true;
        public bool IsVisible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    // A hidden point stays invisible: hidden, currently invisible and set to true
                    // still stores false, yet the events below fire because the requested value
                    // differed.
                    if (IsHidden) _visible = false;
                    else
                        _visible = value;
                    OnVisibleChanged();
                    VisibleOrSelectedChanged();
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        private bool _hidden = false;
        public bool IsHidden
        {
            get { return _hidden; }
            set
            {
                if (_hidden != value)
                {
                    _hidden = value;
                    // Unhiding sets IsVisible to true, so a point that was filtered out before
                    // hiding comes back visible.
                    this.IsVisible = !_hidden;
                }
            }
        }
        public bool ShowNormal { get; set; }


        private Brush arrowBrush;
        public Brush ArrowBrush
        {
            get { return arrowBrush; }
            set
            {
                arrowBrush = value;
                // Both defoArrow3D and defoBox are called without null checks, so they must exist
                // before this setter is used.
                defoArrow3D.SetBrush(arrowBrush);
                defoBox.Update(arrowBrush);
            }
        }

        /// <summary>
        /// Null means the point has no deformation; the getter and GetDefoVector treat it that way.
        /// </summary>
        private Vector3D? deformationVector3D = null;
        public Vector3D? DeformationVector3D
        {
            get { return deformationVector3D; }
            // Outside GUI mode only the value is stored. In GUI mode null clears the arrow
            // material; a value raises the list's MaxDeformation when needed and creates or
            // updates both the arrow and the box.
            set
            {
                deformationVector3D = value;
                if (IsGUI==true)
                {
                    if (!deformationVector3D.HasValue)
                    {
                        defoArrow3D?.SetMaterialNull();
                    }
                    else
                    {
                        //update MaxDeformation
                        if (P3dList.MaxDeformation < GetDefoVector(P3dList.ArrowDirection).Length) P3dList.MaxDeformation = GetDefoVector(P3dList.ArrowDirection).Length;

                        if (defoArrow3D == null)
                            defoArrow3D = new DeformationArrow3D(this.Point, deformationVector3D.Value + Point, null, false, 10, 10);
                        else
                            defoArrow3D.Update(this.Point, deformationVector3D.Value + Point, ArrowBrush, false, 10, 10);

                        //update deformation box
                        if (defoBox == null)
                            defoBox = new deformationBox(Number, X, Y,
                                deformationVector3D.Value.X, deformationVector3D.Value.Y, deformationVector3D.Value.Z, ArrowBrush, false);
                        else
                            defoBox.Update(X, Y,
                                deformationVector3D.Value.X, deformationVector3D.Value.Y, deformationVector3D.Value.Z, ArrowBrush);

                    }
                }
            }
        }

        public enum ArrowShow
        {
            NotShow =0,
            ShowArrowWithoutLabel=1,
            ShowArrowWithLabel=2,
        }
        /// <summary>
        /// New points start in the mode that shows arrows with labels.
        /// </summary>
        private ArrowShow isShowArrow = ArrowShow.ShowArrowWithLabel;

        #endregion




        #region events and objects concerning this class

        /// <summary>
        /// Refreshes visuals and raises the selection and property events even when the value is
        /// unchanged, but skips PointSelectionChangedEvent.
        /// </summary>
        internal void SetIsSelectedWithoutCameraRefresh(bool _isSelected)
        {
            this.isSelected = _isSelected;
            SelectionChanged();
        }

        /// <summary>
        /// Stores the vector without touching the arrow, the box or the list's MaxDeformation.
        /// </summary>
        public void SetDeformationVectorWithoutArrowRefresh(Vector3D _deformationVector3D)
        {
            this.deformationVector3D = _deformationVector3D;
        }
        /// <summary>
        /// Selection subscribers run first, then the visuals update, then bindings hear of the
        /// change.
        /// </summary>
        private void SelectionChanged()
        {
            OnSelectionChangedEvent();
            VisibleOrSelectedChanged();
            OnPropertyChanged("IsSelected");
        }



        public Points3D(SharedDataStructures.Points3DSerializable pt, bool _showAdvancedQualityParameters, bool _isGUI, Points3DList _list)
        {
            // The list and IsGUI are set before createBall, which reads the list's canvases and
            // settings.
            P3dList = _list;
            Number = pt.Number;
            Normal = pt.Normal;
            type = pt.Label;
            isWhite = pt.BlackOrWhite;
            deformationVector3D = pt.Deformation;
            // Starts from the default matrix plus a translation to the stored offsets; offsets
            // (1,2,3) give a matrix whose offsets are (1,2,3) with no rotation.
            HomogenousIdentyMatrix = new Matrix3D();
            HomogenousMatrix = pt.HomogenousMatrix;
            HomogenousIdentyMatrix.Translate(new Vector3D(HomogenousMatrix.OffsetX, HomogenousMatrix.OffsetY, HomogenousMatrix.OffsetZ));
            UsedInImages = new List<int>();
            this.IsGUI = _isGUI;
            if (IsGUI) createBall();

        }

        public bool IsGUI;
        public void Show()
        {

            // The ball is used without a check, so Show needs a point built in GUI mode with both
            // canvases present.
            ball.Show(IsSelected, IsVisible);
            if (geometryAdapterArrow != null) geometryAdapterArrow.Show(IsSelected, IsVisible, isShowArrow);
            // The deformation arrow is shown only when a vector exists and the arrow mode is not
            // NotShow.
            if (defoArrow3D != null && deformationVector3D!= null &&  isShowArrow != ArrowShow.NotShow) defoArrow3D.Show(IsSelected, IsVisible, isShowArrow);
        }


        /// <summary>
        /// Scales both matrices' offsets and so the position: factor 0.001 turns (1200, 0, 500)
        /// into (1.2, 0, 0.5); the rotation part and the arrows are not changed here.
        /// </summary>
        public void Update(double factor)
        {
            HomogenousIdentyMatrix.OffsetX *= factor;
            HomogenousIdentyMatrix.OffsetY *= factor;
            HomogenousIdentyMatrix.OffsetZ *= factor;
            HomogenousMatrix.OffsetX *= factor;
            HomogenousMatrix.OffsetY *= factor;
            HomogenousMatrix.OffsetZ *= factor;
            if (ball != null) ball.Offset = Point;
        }

        /// <summary>
        /// Writes the type field as the record label; Sx–Sz, the observation count, sphereVolume
        /// and UsedInImages are not written.
        /// </summary>
        public Points3DSerializable getSerialize()
        {
            Points3DSerializable pt = new Points3DSerializable();
            pt.BlackOrWhite = this.isWhite;
            pt.HomogenousMatrix = this.HomogenousMatrix;
            pt.Normal = this.Normal;
            pt.Number = this.Number;
            pt.Label = this.type;
            pt.Deformation = this.DeformationVector3D;
            return pt;
        }

        /// <summary>
        /// Sets the position of both matrices and the normal; when a ball exists the geometry arrow
        /// is used without a check and is redrawn from the point to point + normal.
        /// </summary>
        public void UpdateGeometryPoint3D(Point3D p3D, Vector3D v3D)
        {

            this.HomogenousMatrix.OffsetX = p3D.X;
            this.HomogenousMatrix.OffsetY = p3D.Y;
            this.HomogenousMatrix.OffsetZ = p3D.Z;
            HomogenousIdentyMatrix.OffsetX = p3D.X;
            HomogenousIdentyMatrix.OffsetY = p3D.Y;
            HomogenousIdentyMatrix.OffsetZ = p3D.Z;
            this.Normal = v3D;
            if (ball != null)
            {
                ball.Offset = p3D;
                Point3D sp = new Point3D(p3D.X, p3D.Y, p3D.Z);
                Point3D ep = Point3D.Add(sp, v3D);
                geometryAdapterArrow.startPoint = sp;
                geometryAdapterArrow.endPoint = ep;
                geometryAdapterArrow.Arrow3DTransform();
            }
        }

        public void Rotate(Matrix3D m)
        {
            // Right-multiplies the matrix, so with WPF's row-vector convention m is applied after
            // the existing transform.
            HomogenousMatrix = Matrix3D.Multiply(HomogenousMatrix, m);
            HomogenousIdentyMatrix.OffsetX = HomogenousMatrix.OffsetX;
            HomogenousIdentyMatrix.OffsetY = HomogenousMatrix.OffsetY;
            HomogenousIdentyMatrix.OffsetZ = HomogenousMatrix.OffsetZ;
            if (ball != null)
            {
                ball.SigmaTransform(HomogenousIdentyMatrix, false);
            }
            // Multiplying a Vector3D by a matrix uses only its linear part, so the normal turns
            // but is not translated.
            Normal = Vector3D.Multiply(Normal, m);
            if (geometryAdapterArrow != null)
            {
                geometryAdapterArrow.Transform = new MatrixTransform3D(Matrix3D.Multiply(geometryAdapterArrow.Transform.Value, m));
            }
            if (defoArrow3D != null)
            {
                defoArrow3D.Transform = new MatrixTransform3D(Matrix3D.Multiply(defoArrow3D.Transform.Value, m));
            }
            // Assigning through the property also runs its GUI updates (arrow, box,
            // MaxDeformation); the box fields are then written without a null check, so a box must
            // exist.
            if (DeformationVector3D!= null&&!DeformationVector3D.Value.Length.Equals(0))
            {
                DeformationVector3D = Vector3D.Multiply(DeformationVector3D.Value, m);
                defoBox.defox_ = DeformationVector3D.Value.X;
                defoBox.defoy_ = DeformationVector3D.Value.Y;
                defoBox.defoz_ = DeformationVector3D.Value.Z;
            }

        }
        public bool IsGhost { get; set; }
        /// <summary>
        /// Adapter and geometry numbers, or a list showing normals, get a normal arrow; others lose
        /// theirs. The deformation arrow is refreshed only for a non-zero vector and a mode other
        /// than NotShow, and box mode returns false early. The result is true when either arrow
        /// object exists.
        /// </summary>
        public bool UpdateArrow(Brush arrowColor)
        {
            //update geometry arrows
            if ((this.Number >= Options.adapterStartingPointNumber && this.Number < Options.geometryEndingPointNumber) || P3dList.ShowNormalVector)
                UpdateGeometryAdapterArrow();
            else
            {
                // An arrow already drawn leaves the canvases with its reference.
                if (geometryAdapterArrow != null && P3dList.Canvas3D != null && P3dList.Canvas2D != null)
                {
                    // The arrow leaves both canvases before its reference is dropped.
                    P3dList.Canvas3D.Children.Remove(geometryAdapterArrow);
                    P3dList.Canvas2D.Children.Remove(geometryAdapterArrow.arrowLabel);
                }
                geometryAdapterArrow = null;
            }

            //update deformation arrow
            if (DeformationVector3D.HasValue && !(DeformationVector3D.Value.X == 0 && DeformationVector3D.Value.Y == 0 && DeformationVector3D.Value.Z == 0))
                if (P3dList.ShowDefoArrow != ArrowShow.NotShow)
                    if (!UpdateDefoArrow(arrowColor)) return false;


            // Showing normals takes priority and draws arrows without labels; otherwise the list's
            // deformation mode applies.
            if (P3dList.ShowNormalVector) ShowArrow = ArrowShow.ShowArrowWithoutLabel;
            else ShowArrow = P3dList.ShowDefoArrow;
             

            //return visibility
            if (geometryAdapterArrow != null || defoArrow3D != null) return true;
            else return false;

        }
        /// <summary>
        /// Draws the arrow from the point to point + normal; its length is 40 × BallSize capped at
        /// 30% of estimatedMaxDistance, so BallSize 0.5 and estimatedMaxDistance 50 give 20, capped
        /// to 15.
        /// </summary>
        private void UpdateGeometryAdapterArrow()
        {
            Point3D sp = this.Point;
            Point3D ep; //set relative deformation direction
            double normalLength = 1;
             {
                ep = Point3D.Add(this.Point, this.Normal);
                 normalLength = 40;
                // The box stays visible only in box mode (direction 4).
                if(P3dList.ArrowDirection != 4 && defoBox != null) defoBox.Visibility = Visibility.Hidden;
            }


            double len = normalLength * P3dList.BallSize;
            if (len > P3dList.estimatedMaxDistance *0.3) len = P3dList.estimatedMaxDistance * 0.3;

            if (geometryAdapterArrow == null)
                geometryAdapterArrow = new GeometryAdapterArrow3D(sp, ep, Point3DBrush, false, len, 2 * P3dList.BallSize);
            else
                geometryAdapterArrow.Update(sp, ep, Point3DBrush, false, len, 2 * P3dList.BallSize);
            // When reached through UpdateArrow, the ShowArrow assignment that follows hides this
            // label again unless the mode is NotShow.
            geometryAdapterArrow.SetLabelVisibility(P3dList.ShowDefoArrow == ArrowShow.ShowArrowWithLabel);

        }

        /// <summary>
        /// The box is always created or updated from the direction-filtered vector; in box mode it
        /// is shown and false is returned without touching the arrow. Otherwise the arrow length is
        /// ArrowLengthFactor capped at 30% of estimatedMaxDistance, so 10 with 20 becomes 6.
        /// </summary>
        private bool UpdateDefoArrow(Brush _arrowBrush)
        {
            // Writes the field directly, so the ArrowBrush setter and its calls on the arrow and
            // box are skipped.
            arrowBrush = _arrowBrush;

            Point3D sp = this.Point;
            Point3D ep; //set relative deformation direction
            double normalLength = 1;

            ep = Point3D.Add(this.Point, GetDefoVector(P3dList.ArrowDirection));

            if (defoBox == null)
                defoBox = new deformationBox(Number, sp.X, sp.Y, ep.X-sp.X, ep.Y-sp.Y, ep.Z-sp.Z, _arrowBrush, false);
            else
                defoBox.Update(sp.X, sp.Y, ep.X - sp.X, ep.Y - sp.Y, ep.Z - sp.Z, _arrowBrush);
            
            if(P3dList.ArrowDirection==4)
            {
                defoBox.Visibility = Visibility.Visible;
                return false;
            }

            // Direction 4 has already returned, so the box is hidden here whenever it exists.
            if (P3dList.ArrowDirection != 4 && defoBox != null) defoBox.Visibility = Visibility.Hidden;
            //set length scalar
            double len = normalLength * P3dList.ArrowLengthFactor;
            if (len > P3dList.estimatedMaxDistance * 0.3) len = P3dList.estimatedMaxDistance * 0.3;

            if (defoArrow3D == null)
                defoArrow3D = new DeformationArrow3D(sp, ep, _arrowBrush, false, len, 2 * P3dList.BallSize);
            else
                defoArrow3D.Update(sp, ep, _arrowBrush, false, len, 2 * P3dList.BallSize);

            defoArrow3D.SetLabelVisibility(P3dList.ShowDefoArrow == ArrowShow.ShowArrowWithLabel);
            return true;
        }


        /// <summary>
        /// Visible modes restore the geometry arrow's brush and hide its label, and NotShow clears
        /// its material; the deformation arrow is shown only when a vector exists, with its label
        /// only in ShowArrowWithLabel.
        /// </summary>
        public ArrowShow ShowArrow
        {
            get
            {
                return isShowArrow;
            }
            set
            {
                isShowArrow = value;

                if (geometryAdapterArrow != null)
                {

                    if (isShowArrow != ArrowShow.NotShow)
                    {
                        geometryAdapterArrow.ResetBrush();
                        geometryAdapterArrow.SetLabelVisibility(false);
                    }
                    else geometryAdapterArrow.SetMaterialNull();
                }
                if(defoArrow3D != null)
                {

                    if (isShowArrow != ArrowShow.NotShow && deformationVector3D!=null)
                    {
                        defoArrow3D.ResetBrush();
                        defoArrow3D.SetLabelVisibility(isShowArrow==ArrowShow.ShowArrowWithLabel);
                    }
                    else defoArrow3D.SetMaterialNull();
                }
             
            }
        }

        public void ShowOrHideNumber()
        {
            // Without a ball or label there is nothing to show or hide.
            if (ball?.LabelBlock == null) return;
            // When numbers are on but the point is neither visible nor selected, the label's
            // visibility is left as it is.
            if (!P3dList.ShowNumbers) ball.LabelBlock.Visibility = Visibility.Hidden;
            else if (IsVisible || IsSelected) ball.LabelBlock.Visibility = Visibility.Visible;
        }

        public void ShowBallColorOrNormal()
        {
            if (ball == null) return;
            // Grey mode applies only to visible, unselected points; selected or hidden points go
            // through the full Show.
            if (P3dList.ShowOnlyGrey && !IsSelected && IsVisible)
            {
                (ball.Content as GeometryModel3D).Material = Options.uncoloredMaterial;
                // For adapter and geometry numbers the arrow is used without a check, so it must
                // have been created first.
                if ((P3dList.ShowNormals && geometryAdapterArrow != null) || (Number >= Options.adapterStartingPointNumber && Number < Options.geometryEndingPointNumber))
                    geometryAdapterArrow.SetBrush(Options.uncoloredMaterial.Brush);
            }
            else Show();
        }

        /// <summary>
        /// Hidden points are left alone. The first matching rule hides the point, and numbers from
        /// reserved start up to geometry end are never hidden here.
        /// </summary>
        public void WhiteBlackCodedChanged()
        {
            if (!IsHidden)
            {
                // Example: a white point with Number equal to the geometry end, while
                // ShowWhiteOnBlack and ShowBlackOnWhite are both off, reaches the last branch and
                // becomes visible.
                if (!isWhite && Number >= Options.geometryEndingPointNumber && P3dList.ShowWhiteOnBlack) this.IsVisible = false;
                else if ((Number < Options.reservedPointsStartingNumber) && P3dList.ShowCoded) this.IsVisible = false;
                else if (isWhite && Number >= Options.geometryEndingPointNumber && P3dList.ShowBlackOnWhite) this.IsVisible = false;
                else this.IsVisible = true;
            }
        }


        /// <summary>
        /// Visible or selected points refresh their number label, colour and list label; otherwise
        /// all their visuals are hidden.
        /// </summary>
        private void VisibleOrSelectedChanged()
        {
            if (IsVisible || IsSelected)
            {
                this.ShowOrHideNumber();
                this.ShowBallColorOrNormal();
                P3dList.OnResetLabel(this);
            }
            else
            {
                ball?.Hide();
                // Showing with both flags false and NotShow hides the geometry arrow.
                geometryAdapterArrow?.Show(false, false, ArrowShow.NotShow);
                // A vector that was never shown has no arrow yet.
                if (DeformationVector3D!= null) defoArrow3D?.Show(false, false, isShowArrow);
            }
        }

        private void createBall()
        {
            // Without both canvases no ball is made, so ball stays null and the members that check
            // it skip their work.
            if (P3dList.Canvas3D == null || P3dList.Canvas2D == null) return;
            Transform3D t3d;
            DiffuseMaterial m;

            // The sphere mesh is tessellated once with 20 slices and shared through the list;
            // every ball reuses it and is sized only by its own scale transform.
            if (P3dList.MeshTemplate == null)
            {
                MeasuredPoint3D temp_ball = new MeasuredPoint3D();
                int Slices = 20;
                P3dList.MeshTemplate = temp_ball.Tessellate(Slices);
            }

            t3d = new ScaleTransform3D(P3dList.BallSize, P3dList.BallSize, P3dList.BallSize);
            ball = new MeasuredPoint3D();
            ball.Offset = Point;
            ball.Number = Number;

            ball.LabelBlock.Text = this.Label3D;
            (ball.Content as GeometryModel3D).Geometry = P3dList.MeshTemplate;
            ball.Content.Transform = t3d;
            m = new DiffuseMaterial();
            // Point3DBrush is read twice; in its last quality case each read builds a separate
            // brush, so quality and the material get different objects.
            ball.quality = Point3DBrush;
            m.Brush = Point3DBrush;
            (ball.Content as GeometryModel3D).Material = m;
            P3dList.Canvas3D.Children.Add(ball);
            P3dList.Canvas2D.Children.Add(ball.LabelBlock);

            // Runs after the ball is on the canvas, so arrows and the box are created and added
            // for the new point.
            UpdateArrow();
            this.ShowOrHideNumber();
        }

        /// <summary>
        /// Needs both canvases. The arrow colour comes from the deformation size; arrows are added
        /// only when not already children, so repeated calls add no duplicates, and in box mode the
        /// box goes onto the 2D canvas once.
        /// </summary>
        public void UpdateArrow()
        {
            if (P3dList.Canvas2D == null || P3dList.Canvas3D == null) return;
            Color newColor = ComputeDeformationColor();
            bool showArrow = UpdateArrow(new SolidColorBrush(newColor));

            if (showArrow)
            {
                if (geometryAdapterArrow != null && P3dList.Canvas3D.Children.IndexOf(geometryAdapterArrow) == -1)
                {
                    P3dList.Canvas3D.Children.Add(geometryAdapterArrow);
                    P3dList.Canvas2D.Children.Add(geometryAdapterArrow.arrowLabel);
                }
                if (defoArrow3D != null && P3dList.Canvas3D.Children.IndexOf(defoArrow3D) == -1)
                {
                    P3dList.Canvas3D.Children.Add(defoArrow3D);
                    P3dList.Canvas2D.Children.Add(defoArrow3D.arrowLabel);
                }
            }
            else
            {
                if(P3dList.ArrowDirection== 4 && defoBox != null )
                {
                    if (defoArrow3D != null) defoArrow3D.SetMaterialNull();
                    if (P3dList.Canvas2D.Children.IndexOf(defoBox) == -1)
                        P3dList.Canvas2D.Children.Add(defoBox);
                }
               
            }
        }
        /// <summary>
        /// Gray is used when no maximum or no vector exists. Otherwise index = length /
        /// MaxDeformation × 99, truncated: 1.5 of 3 gives 49.5, so 49. Values outside 0–99 fall
        /// back to 0, and the row's three entries times 255, cast to byte, give red, green and
        /// blue.
        /// </summary>
        private Color ComputeDeformationColor()
        {
            Color newColor = Colors.Gray;
            if (P3dList.MaxDeformation != 0 && DeformationVector3D.HasValue)
            {
                int newIndex = (int)((GetDefoVector(P3dList.ArrowDirection).Length / P3dList.MaxDeformation) * 99);
                if (newIndex < 0 || newIndex > 99) newIndex = 0;
                newColor = Color.FromRgb((byte)(255 * Options.arrowPalette[newIndex, 0]), (byte)(255 * Options.arrowPalette[newIndex, 1]), (byte)(255 * Options.arrowPalette[newIndex, 2]));
            }
            return newColor;
        }

        #endregion
    }
}
