using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// A geometry element fitted to measured points or to other geometries. Its inputs are point
    /// numbers (selected) and the ids of the geometries it is built on (selectedGeometry); in
    /// the point list a geometry stands as the point geometryStartingPointNumber + its index.
    /// The public properties are the columns of the geometry table, in this order.
    /// </summary>
    public abstract class Geometry : INotifyPropertyChanged
    {
        private static int nextId = 1;

        protected Points3DList points3D;
        protected GeometryList geometryList;
        protected ModelVisual3D ThreeD;
        public ModelVisual3D graphicsHandle;
        public int id;
        public bool valid;
        public List<int> selected;
        public List<int> selectedGeometry;
        /// <summary>
        /// Radius, length or angle, depending on the geometry.
        /// </summary>
        protected double value1;
        protected double maxAbsolutDistance, minAbsolutDistance, meanAbsolutDistance;
        protected List<IFace> outerPoints;

        private string name = "";

        /// <summary>
        /// Restores a saved geometry and draws it when it was valid; nothing is computed again.
        /// </summary>
        protected Geometry(GeometrySerialize gs, ModelVisual3D td, Points3DList pts, GeometryList geo)
        {
            ThreeD = td;
            points3D = pts;
            geometryList = geo;
            id = gs.Id;
            if (nextId <= id) nextId = id + 1;
            selected = gs.SelectedPoints != null ? new List<int>(gs.SelectedPoints) : new List<int>();
            selectedGeometry = gs.SelectedGeometries != null ? new List<int>(gs.SelectedGeometries) : new List<int>();
            BasePoint = gs.Point;
            Normal = gs.Normal;
            value1 = gs.Value1;
            valid = gs.isActive;
            name = gs.Label;
            maxAbsolutDistance = gs.MaxDeviation;
            minAbsolutDistance = gs.MinDeviation;
            meanAbsolutDistance = gs.MeanDeviation;
            Repaint();
        }

        /// <summary>
        /// A new geometry on the given point numbers; numbers in the geometry range stand for the
        /// geometries they belong to. It is computed and drawn at once.
        /// </summary>
        protected Geometry(List<int> _selected, ModelVisual3D td, Points3DList pts, GeometryList geo)
        {
            ThreeD = td;
            points3D = pts;
            geometryList = geo;
            id = nextId++;
            name = Type + " " + (geo.Count + 1);
            Calc(pts.Where(x => _selected.Contains(x.Number)).Cast<INumberedPoint>().ToList());
            if (valid) RecalcDeviation();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        #region table columns

        public abstract string Type { get; }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool Valid { get { return valid; } }

        /// <summary>
        /// value1 as text.
        /// </summary>
        public virtual string Value { get { return Math.Round(value1, 3).ToString(); } }

        private bool isHidden;
        public bool IsHidden
        {
            get { return isHidden; }
            private set
            {
                isHidden = value;
                OnPropertyChanged("IsHidden");
            }
        }

        public double vMaxAbsolutDistance { get { return maxAbsolutDistance; } }
        public double vMeanAbsolutDistance { get { return meanAbsolutDistance; } }
        public double vMinAbsolutDistance { get { return minAbsolutDistance; } }

        public double Point1x { get { return BasePoint.X; } }
        public double Point1y { get { return BasePoint.Y; } }
        public double Point1z { get { return BasePoint.Z; } }
        public double Point2x { get { return Normal.X; } }
        public double Point2y { get { return Normal.Y; } }
        public double Point2z { get { return Normal.Z; } }

        public Point3D BasePoint { get; set; }
        public Vector3D Normal { get; set; }

        public string Selected { get { return string.Join(", ", selected); } }

        public int Id { get { return id; } }

        public string SelectedGeometry { get { return string.Join(", ", selectedGeometry); } }

        public abstract GeometryTypes typeCode { get; }

        /// <summary>
        /// Name of the plug-in interface that computes this geometry.
        /// </summary>
        public abstract string InterfaceType { get; }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        #endregion

        public abstract void Paint(List<INumberedPoint> _selected);
        public abstract string CheckInput(List<INumberedPoint> _selected);
        public abstract string CheckInput(List<int> _selected);
        public abstract bool Compute(List<INumberedPoint> _selected);
        public abstract void CalcDeviationParameters(List<INumberedPoint> _selected);
        public abstract void CalcDeformation();

        /// <summary>
        /// The licence gate: true when a plug-in for InterfaceType is loaded and available.
        /// </summary>
        public virtual bool IsUnlocked()
        {
            Type t = Options.getPlugInClasstype(InterfaceType);
            if (t == null) return false;
            IGeometry plugIn = Activator.CreateInstance(t) as IGeometry;
            return plugIn != null && plugIn.IsAvailable;
        }

        /// <summary>
        /// Foot of the point on the plane through planePoint with the given normal.
        /// </summary>
        public static Vector3D OrthogonalProjection(Vector3D point, Vector3D planePoint, Vector3D normal)
        {
            normal.Normalize();
            return point - Vector3D.DotProduct(point - planePoint, normal) * normal;
        }

        /// <summary>
        /// Computes the geometry on the given points and draws it when it is valid. The numbers
        /// given become the geometry's inputs.
        /// </summary>
        public void Calc(List<INumberedPoint> _selected)
        {
            selected = new List<int>();
            selectedGeometry = new List<int>();
            foreach (INumberedPoint p in _selected)
            {
                if (p.Number >= Options.geometryStartingPointNumber && p.Number < Options.geometryEndingPointNumber)
                    selectedGeometry.Add(geometryList[p.Number - Options.geometryStartingPointNumber].id);
                else
                    selected.Add(p.Number);
            }
            valid = Compute(_selected);
            if (valid) Paint(_selected);
        }

        /// <summary>
        /// The input points: the selected points and the points of the geometries used.
        /// </summary>
        private List<INumberedPoint> InputPoints()
        {
            List<int> numbers = new List<int>(selected);
            for (int i = 0; i < geometryList.Count; i++)
                if (selectedGeometry.Contains(geometryList[i].id))
                    numbers.Add(Options.geometryStartingPointNumber + i);
            return points3D.Where(x => numbers.Contains(x.Number)).Cast<INumberedPoint>().ToList();
        }

        /// <summary>
        /// Deviations of the stored inputs from the geometry.
        /// </summary>
        public void RecalcDeviation()
        {
            CalcDeviationParameters(InputPoints());
        }

        /// <summary>
        /// Draws the geometry again from its stored inputs, e.g. after a transformation; a hidden
        /// geometry stays hidden.
        /// </summary>
        public void Repaint()
        {
            if (valid) Paint(InputPoints());
            if (IsHidden && ThreeD != null && graphicsHandle != null) ThreeD.Children.Remove(graphicsHandle);
        }

        public int ReturnPointNumber()
        {
            return Options.geometryStartingPointNumber + geometryList.IndexOf(this);
        }

        /// <summary>
        /// Handler of the geometry point's selection.
        /// </summary>
        public void SelectionChanged(bool isSelected)
        {
            IsSelected = isSelected;
            ModelSelectable3D model = graphicsHandle as ModelSelectable3D;
            if (model != null)
            {
                if (isSelected) model.Select();
                else model.Deselect();
            }
            geometryList.OnSelectionChanged(this);
        }

        /// <summary>
        /// Handler of the geometry point's visibility.
        /// </summary>
        public void Hide(bool isVisible)
        {
            IsHidden = !isVisible;
            if (ThreeD != null && graphicsHandle != null)
            {
                bool shown = ThreeD.Children.IndexOf(graphicsHandle) != -1;
                if (IsHidden && shown) ThreeD.Children.Remove(graphicsHandle);
                else if (!IsHidden && !shown && valid) ThreeD.Children.Add(graphicsHandle);
            }
            geometryList.OnSelectionChanged(this);
        }

        /// <summary>
        /// Deformation of the selected points against this geometry, shown as arrows.
        /// </summary>
        public void CreateDeformation()
        {
            geometryList.OnInvalidateGeometryDeformation();
            CalcDeformation();
            points3D.UpdateAllArrows();
            geometryList.OnCreateGeometryDeformation();
        }

        public void updateGeoTableForDeviation()
        {
            OnPropertyChanged("vMaxAbsolutDistance");
            OnPropertyChanged("vMeanAbsolutDistance");
            OnPropertyChanged("vMinAbsolutDistance");
        }

        public GeometrySerialize getSerialize()
        {
            GeometrySerialize gs = new GeometrySerialize();
            gs.type = typeCode;
            gs.isActive = valid;
            gs.Point = BasePoint;
            gs.Normal = Normal;
            gs.Value1 = value1;
            gs.MaxDeviation = maxAbsolutDistance;
            gs.MinDeviation = minAbsolutDistance;
            gs.MeanDeviation = meanAbsolutDistance;
            gs.SelectedPoints = new List<int>(selected);
            gs.SelectedGeometries = new List<int>(selectedGeometry);
            gs.Label = Name;
            gs.Id = id;
            return gs;
        }
    }
}
