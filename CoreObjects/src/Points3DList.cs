using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;


namespace CoreObjects
{
    /// <summary>
    /// Keeps an index from point Number to list position in ind2pts and grows a bounding box from
    /// the points' X, Y and Z. Add, AddRange, Clear and Remove hide the Collection methods rather
    /// than override them, so calling them through a base-typed reference skips the index, the
    /// bounds and the canvas cleanup.
    /// </summary>
    public class Points3DList : System.Collections.ObjectModel.ObservableCollection<Points3D>, System.ComponentModel.INotifyPropertyChanged
    {
        public double estimatedMaxDistance = 0.0;
        /// <summary>
        /// Starts at the lowest double and MinVector at the highest, so the first point checked
        /// sets both corners.
        /// </summary>
        private System.Windows.Media.Media3D.Vector3D MaxVector = new System.Windows.Media.Media3D.Vector3D(double.MinValue, double.MinValue, double.MinValue);
        private System.Windows.Media.Media3D.Vector3D MinVector = new System.Windows.Media.Media3D.Vector3D(double.MaxValue, double.MaxValue, double.MaxValue);
        public bool Show3DCoordinates;
        private double _maxDeformation = 0;//max deformation value in all pts
        private double _arrowLengthFactor = 1;//factor of the defo arrow length
        private Points3D.ArrowShow _showDefoArrow = Points3D.ArrowShow.ShowArrowWithoutLabel; //if true show deformation arrows
        private int _arrowDirection = 0; //determined which component of the deformation vector is shown
        private bool _showNormalVector = false; //if true show normal vector
        public bool ShowAdvancedQualityParameters = false; //if true shows quality parameter
        private double ballSize = 1;
        public System.Windows.Media.Media3D.ModelVisual3D Canvas3D = null;
        public System.Windows.Controls.Canvas Canvas2D = null;
        internal System.Windows.Media.Media3D.Geometry3D MeshTemplate;

        /// <summary>
        /// Maps point Number to list position. resetHashTable uses Hashtable.Add, which throws on a
        /// repeated key, so point numbers must stay unique.
        /// </summary>
        private System.Collections.Hashtable ind2pts = new System.Collections.Hashtable();

        public Points3DList() //Constructor
        {
        }

        /// <summary>
        /// deformation value in all pts == deformation box size
        /// </summary>
        public double MaxDeformation
        {
            get { return _maxDeformation; }
            set
            {
                // Raises MaxDeformationChangedEvent on every assignment, even when the value is
                // unchanged.
                _maxDeformation = value;
                OnMaxDeformationChanged();
            }
        }

        /// <summary>
        /// factor of the defo arrow length
        /// </summary>
        public double ArrowLengthFactor
        {
            get { return _arrowLengthFactor; }
            set
            {
                _arrowLengthFactor = value;
                // Points that have no arrow are skipped. Assigning the current value again re-runs
                // the transform on every existing arrow.
                foreach (Points3D p in this.Where(x => x.defoArrow3D!= null))
                {
                    p.defoArrow3D.Arrow3DTransform(_arrowLengthFactor);
                }
            }
        }

        /// <summary>
        /// if true show deformation arrows
        /// </summary>
        public Points3D.ArrowShow ShowDefoArrow//if true show deformation arrows
        { 
            get { return _showDefoArrow; }
            set
            {
                _showDefoArrow = value;
                //recalculate deformation vector
                MaxDeformation = CalcMaxDeformation(this, ArrowDirection);
                foreach (Points3D p in this)
                {
                    // Points without a deformation vector are left alone. An existing arrow is
                    // only switched; a missing one is built only when arrows are to be shown.
                    if (!p.DeformationVector3D.HasValue)
                        continue;
                    if (p.defoArrow3D != null)
                        p.ShowArrow = _showDefoArrow;
                    else if (_showDefoArrow != Points3D.ArrowShow.NotShow)
                        p.UpdateArrow();
                }   
            }
        }

        /// <summary>
        /// if true show normal vector
        /// </summary>
        public bool ShowNormalVector//if true show normal vector
        {
            get { return _showNormalVector; }
            set
            {
                _showNormalVector = value;
                UpdateAllArrows();
            }
        }

        /// <summary>
        /// determined which component of the deformation vector is shown
        /// </summary>
        public int ArrowDirection
        {
            get { return _arrowDirection; }
            set
            {
                // The field is set first so that CalcMaxDeformation and UpdateArrow both use the
                // new component.
                _arrowDirection = value;
                //recalculate deformation vector
                MaxDeformation = CalcMaxDeformation(this, ArrowDirection);

                foreach (Points3D p in this)
                    p.UpdateArrow();
            }
        }

        public double BallSize
        {
            get { return ballSize; }
            set { ballSize = value; }
        }

        //For making properties (such as Max deformation) available for binding in XAML
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        //For reseting labels in main class by calling RefreshLabelPositions method (so that binding can remain unchanged)
        public event ResetLabelHandler ResetLabelEvent;

        public void OnResetLabel(Points3D p3D)
        {
            // If anybody's registered, notify them
            ResetLabelHandler temp = ResetLabelEvent;
            if (temp != null)
                temp(p3D);
        }

        //For updating all labels in main class 
        public event RepositionAllLabelsHandler RepositionAllLabelsEvent;

        public void OnRepositionAllLabels()
        {

            // If anybody's registered, notify them
            RepositionAllLabelsHandler temp = RepositionAllLabelsEvent;
            if (temp != null)
                temp();
        }

        public event MaxDeformationChangedHandler MaxDeformationChangedEvent;

        protected void OnMaxDeformationChanged()
        {
            // If anybody's registered, notify them
            MaxDeformationChangedHandler temp = MaxDeformationChangedEvent;
            if (temp != null)
                temp(MaxDeformation);
        }


        private bool _ShowNormals;
        /// <summary>
        /// These setters act only on a real change. ShowNumbers repositions the labels only when
        /// numbers are being turned on.
        /// </summary>
        public bool ShowNormals { get { return _ShowNormals; } set { if (_ShowNormals != value) { _ShowNormals = value; ShowColorsOrNormals(); } } }
        private bool _ShowBlackOnWhite;
        public bool ShowBlackOnWhite { get { return _ShowBlackOnWhite; } set { if (_ShowBlackOnWhite != value) { _ShowBlackOnWhite = value; WhiteBlackCodedChanged(); } } }
        private bool _ShowWhiteOnBlack;
        public bool ShowWhiteOnBlack { get { return _ShowWhiteOnBlack; } set { if (_ShowWhiteOnBlack != value) { _ShowWhiteOnBlack = value; WhiteBlackCodedChanged(); } } }
        private bool _ShowCoded;
        public bool ShowCoded { get { return _ShowCoded; } set { if (_ShowCoded != value) { _ShowCoded = value; WhiteBlackCodedChanged(); } } }
        private bool _ShowOnlyGrey;
        public bool ShowOnlyGrey { get { return _ShowOnlyGrey; } set { if (_ShowOnlyGrey != value) { _ShowOnlyGrey = value; ShowColorsOrNormals(); } } }
        private bool _ShowNumbers;
        public bool ShowNumbers { get { return _ShowNumbers; } set { if (_ShowNumbers != value) { _ShowNumbers = value; ShowOrHideNumbers(); if (_ShowNumbers) OnRepositionAllLabels(); } } }
        private bool _ShowEllipsoids;
        public bool ShowEllipsoids { get { return _ShowEllipsoids; } set { if (_ShowEllipsoids != value) { _ShowEllipsoids = value; WhiteBlackCodedChanged(); } } }//to recalculate 3D space and to provide updates on 2D plots after checkbox change

        //link to image list for camera update on selection or point refresh (look at function add)
        public ImagesList images;

        /// <summary>
        /// The index is Count - 1 after base.Add. images must be set before any point is added,
        /// because its RefreshCameras is bound here. Adding the same point twice also subscribes
        /// its handler twice.
        /// </summary>
        public void Add(Points3D p3d)
        {

            //add point
            base.Add(p3d);
            ind2pts[p3d.Number] = this.Count - 1;

            //check for new min or max Vector values
            checkNewMinMaxValue(p3d);

            //If the selection status changed, the number of selected cameras might have been changed (images in camera adapter could appear/disappear if multiple points are selected)
            //For this if the camera orientation should here be updated
            p3d.PointSelectionChangedEvent += new PointSelectionChangedEventHandler(images.RefreshCameras);

            //For making properties (such as Max deformation) available for binding in XAML
            OnPropertyChanged("add");

            if (Canvas3D != null && Canvas2D != null)
                OnResetLabel(p3d);//label coordinates changed therefore they have to be refreshed
        }

        /// <summary>
        /// Same steps as Add, but PropertyChanged is raised once after the loop instead of once per
        /// point.
        /// </summary>
        public void AddRange(List<Points3D> p3dList)
        {
            foreach (Points3D p3d in p3dList)
            {
                //add point
                base.Add(p3d);
                ind2pts[p3d.Number] = this.Count - 1;

                //check for new min or max Vector values
                checkNewMinMaxValue(p3d);

                //If the selection status changed, the number of selected cameras might have been changed (images in camera adapter could appear/disappear if multiple points are selected)
                //For this if the camera orientation should here be updated
                p3d.PointSelectionChangedEvent += new PointSelectionChangedEventHandler(images.RefreshCameras);
                

                if (Canvas3D != null && Canvas2D != null)
                    OnResetLabel(p3d);//label coordinates changed therefore they have to be refreshed
            }

            //For making properties (such as Max deformation) available for binding in XAML
            OnPropertyChanged("add");
        }

        /// <summary>
        /// The bounds only ever grow; neither Remove nor Clear shrinks them. estimatedMaxDistance
        /// is the box diagonal: points (0,0,0), (3,4,0) and (0,0,12) give sqrt(9+16+144) = 13.
        /// </summary>
        public void checkNewMinMaxValue(Points3D p)
        {
         
            //check for new min or max Vector values
            if (p.X > MaxVector.X)
                MaxVector.X = p.X;
            if (p.X < MinVector.X)
                MinVector.X = p.X;

            if (p.Y > MaxVector.Y)
                MaxVector.Y = p.Y;
            if (p.Y < MinVector.Y)
                MinVector.Y = p.Y;

            if (p.Z > MaxVector.Z)
                MaxVector.Z = p.Z;
            if (p.Z < MinVector.Z)
                MinVector.Z = p.Z;

            //recalculate estimatedMaxDistance
            estimatedMaxDistance = System.Windows.Media.Media3D.Vector3D.Subtract(MaxVector, MinVector).Length;
        }

        public void UpdateAllArrows()
        {
            MaxDeformation = CalcMaxDeformation(this, ArrowDirection);
            foreach (Points3D p in this)
                p.UpdateArrow();
            OnRepositionAllLabels();//label coordinates changed therefore they have to be refreshed
        }

        //Is static (!) because of usage in 2 classes
        public static double CalcMaxDeformation(Points3DList ptList, int _arrowDirection)
        {
            // Stays 0 for an empty list or when no point has a deformation vector.
            double Deformation = 0.0;//last value

            foreach (Points3D p in ptList.Where(x=>x.DeformationVector3D.HasValue))
            {
                System.Windows.Media.Media3D.Vector3D vec = p.GetDefoVector(_arrowDirection);
                if (Deformation < vec.Length)
                    Deformation = vec.Length;
            }

            return Deformation;
        }

        /// <summary>
        /// for a point with number = key this function returns its array position
        /// </summary>
        /// <param name="ptNumber">point number</param>
        /// <returns>point number in list</returns>
        public int GetPointIndex(int ptNumber)
        {
            // Number 0 is always reported as not found, even if a point numbered 0 is in the
            // index.
            if (ind2pts == null || ptNumber==0)
                return -1;
            if(!ind2pts.Contains(ptNumber))
                return -1;
    
            return (int)ind2pts[ptNumber];
        }

        public Points3D GetByPointNumber(int pt)
        {
            if (ind2pts == null || pt==0)
                return null;
            if(!ind2pts.Contains(pt))
                return null;
            
            return this[(int)ind2pts[pt]];
        }

        public int CountSelected { get { return this.Count(p => p.IsSelected == true); } }

        /// <summary>
        /// Returns true only when an unselected point becomes selected. Unlike GetByPointNumber,
        /// number 0 is not rejected here.
        /// </summary>
        public bool Select(int ptNumber)
        {
            if (ind2pts == null)
                return false;
            if (ind2pts.Contains(ptNumber))
            {
                if (this[(int)ind2pts[ptNumber]].IsSelected)
                    return false;

                this[(int)ind2pts[ptNumber]].IsSelected = true;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the new state, so false means either deselected or no such number.
        /// </summary>
        public bool InvertSelection(int ptNumber)
        {
            Points3D p3d = GetByPointNumber(ptNumber);
            if (p3d == null)
                return false;
            p3d.IsSelected = !p3d.IsSelected;
            return p3d.IsSelected;
        }

        /// <summary>
        /// Unknown numbers are skipped. The cameras are recoloured once at the end instead of once
        /// per point.
        /// </summary>
        public void SelectRange(List<int> ptList)
        {
            foreach (int i in ptList)
            {
                Points3D pt = GetByPointNumber(i);
                if (pt == null)
                    continue;

                pt.SetIsSelectedWithoutCameraRefresh(true);
            }

            images.UpdateCameraColor(this); //update cameras because of new selection state 
        }

        /// <summary>
        /// Counts from zero in list order. With selected numbers 7 then 3, i = 1 gives 3. Returns 0
        /// when fewer than i + 1 points are selected.
        /// </summary>
        public int ReturnFirstSelected(int i)
        {
            int count = 0;
            foreach (Points3D p in this.Where(pt => pt.IsSelected == true).Select(pt => pt))
            {
                if (i == count)
                    return p.Number;
                count++;
            }
            return 0;
        }

        /// <summary>
        /// Sorted ascending, unlike ReturnFirstSelected, which follows list order.
        /// </summary>
        public List<int> SelectedPointNumbers
        {
            get
            {
                return this.Where(pt => pt.IsSelected == true).Select(pt => pt.Number).OrderBy(x=>x).ToList<int>();
            }
        }

        public List<Points3D> SelectedPoints
        { get { return this.Where(pt => pt.IsSelected == true).ToList<Points3D>(); } }

        public void ClearSelection()
        {
            foreach (Points3D pt in this)
                pt.SetIsSelectedWithoutCameraRefresh(false);

            images.UpdateCameraColor(this); //update cameras because of new selection state 
        }

        public void InvertSelection()
        {
            foreach (Points3D pt in this)
                pt.SetIsSelectedWithoutCameraRefresh(!pt.IsSelected);

            images.UpdateCameraColor(this); //update cameras because of new selection state 
        }

        public void WhiteBlackCodedChanged()
        {
            foreach (Points3D pt in this)
                pt.WhiteBlackCodedChanged();
        }

        public void ShowOrHideNumbers()
        {
            if (Canvas2D == null)
                return;

            foreach (Points3D pt in this)
                pt.ShowOrHideNumber();
        }

        public void ShowColorsOrNormals()
        {
            if (Canvas3D == null)
                return;

            foreach (Points3D pt in this)
                pt.ShowBallColorOrNormal();
        }

        /// <summary>
        /// The list is refreshed only when a new point was added; an existing point is updated in
        /// place.
        /// </summary>
        public void CreatePointForGeometry(Geometry g)
        {
            if (CreatePointForGeometryWithoutRefresh(g))
                return;

            RefreshPointsList();
        }

        //will trigger a recreation of all listas binding(!)
        public void RefreshPointsList()
        {
            // A Reset makes bound views rebuild from the whole list.
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));

            //For making properties (such as Max deformation) available for binding in XAML
            OnPropertyChanged("add");
        }

        /// <summary>
        /// Returns true when the number already existed; that point is moved and unhidden. A new
        /// point skips the bounds, the camera handler and the label reset that Add does, so
        /// estimatedMaxDistance does not cover it.
        /// </summary>
        public bool CreatePointForGeometryWithoutRefresh(Geometry g)
        {
            if (ind2pts.Contains(g.ReturnPointNumber()))
            {
                Points3D thisP3D = this[(int)ind2pts[g.ReturnPointNumber()]];
                thisP3D.UpdateGeometryPoint3D(g.BasePoint, g.Normal);
                thisP3D.IsHidden = false;
                return true;
            }
            else
            {
                // Controls are built when either canvas exists, while removal from the canvases
                // requires both.
                bool _showControls = Canvas3D != null || Canvas2D != null;
                SharedDataStructures.Points3DSerializable initPointData = new SharedDataStructures.Points3DSerializable();
                initPointData.HomogenousMatrix.OffsetX = g.BasePoint.X;
                initPointData.HomogenousMatrix.OffsetY = g.BasePoint.Y;
                initPointData.HomogenousMatrix.OffsetZ = g.BasePoint.Z;
                initPointData.Normal = g.Normal;
                initPointData.Number = g.ReturnPointNumber();
                initPointData.Label = g.Name;

                Points3D _thisP3D = new Points3D(initPointData, ShowAdvancedQualityParameters, _showControls, this);
                _thisP3D.SelectionChangedEvent += new SelectionChangedEventHandler(g.SelectionChanged);
                _thisP3D.VisibleChanged += new VisibleChangedEventHandler(g.Hide);
                //for the whole point these commands are too slow!
                base.Add(_thisP3D);
                int pos = this.Count - 1;
                ind2pts.Add(_thisP3D.Number, pos);
                base[pos].IsVisible = true;
                return false;
            }
        }

        /// <summary>
        /// Canvas elements are removed only when both canvases are set. The bounds and
        /// estimatedMaxDistance are kept.
        /// </summary>
        public void Clear()
        {
            if (Canvas3D != null && Canvas2D != null)
            {
                foreach (Points3D p in this)
                {
                    //remove point label
                    Canvas2D.Children.Remove(p.ball.LabelBlock);
                    //remove point ball
                    Canvas3D.Children.Remove(p.ball);
                    //remove arrows and deformation block
                    RemoveArrowsFromCanvas(p);
                }
            }
            //clear point list
            ind2pts.Clear();
            base.Clear();
        }

        public void ClearDefoArrowsAndDeformationBox(object sender, EventArgs e)
        {
            ClearDefoArrowsAndDeformationBox();
        }

        /// <summary>
        /// Assigns MaxDeformation once per point, so its event fires once per point; on an empty
        /// list it is not assigned at all.
        /// </summary>
        public void ClearDefoArrowsAndDeformationBox()
        {
            foreach (Points3D p in this)
            {
                //remove arrows and deformation block
                if (Canvas3D != null && Canvas2D != null)
                {
                    if (p.defoArrow3D != null)
                    {
                        //arrow
                        Canvas3D.Children.Remove(p.defoArrow3D);
                        //label
                        Canvas2D.Children.Remove(p.defoArrow3D.arrowLabel);
                    }

                    //white deformation box
                    if (p.defoBox != null)
                        if (Canvas2D.Children.IndexOf(p.defoBox) != -1)
                            Canvas2D.Children.Remove(p.defoBox);
                }
                p.DeformationVector3D = null;
                MaxDeformation = 0.0;
            }
        }

        /// <summary>
        /// Returns false for an unknown number and for 0.
        /// </summary>
        public bool Remove(int pointNr)
        {
            int value = GetPointIndex(pointNr);

            if (value == -1)
                return false;

            return this.Remove(this[value]);
        }

        public bool Remove(Points3D p3d)
        {
            //remove arrows and deformation block
            RemoveArrowsFromCanvas(p3d);

            if (Canvas3D != null && Canvas2D != null)
            {
                //remove point ball
                Canvas3D.Children.Remove(p3d.ball);
                //remove label
                Canvas2D.Children.Remove(p3d.ball.LabelBlock);
            }

            // Removing shifts every later position, so the whole index is rebuilt; each removal
            // costs O(n).
            bool ok = base.Remove(p3d);
            resetHashTable();
            return ok;
        }

        public void RemoveArrowsFromCanvas(Points3D p3d)
        {
            if (Canvas3D != null && Canvas2D != null)
            {
                //remove arrows and deformation block
                if (p3d.geometryAdapterArrow != null)
                {
                    //arrow
                    Canvas3D.Children.Remove(p3d.geometryAdapterArrow);
                    //label
                    Canvas2D.Children.Remove(p3d.geometryAdapterArrow.arrowLabel);
                }
                if (p3d.defoArrow3D != null)
                {
                    //arrow
                    Canvas3D.Children.Remove(p3d.defoArrow3D);
                    //label
                    Canvas2D.Children.Remove(p3d.defoArrow3D.arrowLabel);
                }
                //white deformation box
                if (p3d.defoBox != null)
                    if (Canvas2D.Children.IndexOf(p3d.defoBox) != -1)
                        Canvas2D.Children.Remove(p3d.defoBox);
            }
        }

        /// <summary>
        /// Rebuilds Number to position from the current list order.
        /// </summary>
        public void resetHashTable()
        {
            ind2pts.Clear();
            for (int i = 0; i < this.Count; i++)
                ind2pts.Add(this[i].Number, i);
        }

        /// <summary>
        /// Recomputes the maximum first, then updates each point, reruns the arrow transform,
        /// repositions the labels and finally raises a Reset.
        /// </summary>
        public void Update(double factor)
        {
            MaxDeformation = CalcMaxDeformation(this, ArrowDirection);//recalculate MaxDeformation

            foreach (Points3D p in this)
            {
                p.Update(factor);
            }

            ArrowLengthFactor = ArrowLengthFactor;//recalculate 3d position (and geometry) of defo arrows and corresponding labels which are stored in the attributes of each point in the list
            OnRepositionAllLabels();//recalculate 2d position (and geometry) of ALL labels
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));//update statistic!
        }

        /// <summary>
        /// Unlike Update(factor), this does not recompute MaxDeformation.
        /// </summary>
        public void Update(System.Windows.Media.Media3D.Matrix3D HomogenousMatrix)
        {
            foreach (Points3D p in this)
            {
                p.Rotate(HomogenousMatrix);
            }

            ArrowLengthFactor = ArrowLengthFactor;//recalculate 3d position (and geometry) of defo arrows and corresponding labels which are stored in the attributes of each point in the list
            OnRepositionAllLabels();//recalculate 2d position (and geometry) of ALL labels
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));//update statistic!
        }

    }

}
