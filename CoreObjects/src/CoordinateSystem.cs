/*
 * Wraps a serializable coordinate-system description so a bound view can edit it and be told of
 * each change. The scalar properties read and write straight through to internalData, while the
 * transformations, matching points and their path live on this object. LoadCoordinateData fills
 * both parts from a serialized instance and Save builds a new serialized instance back from them.
 * Change events come from PropertyChanged for the scalar values and from the ObservableCollection
 * instances for the lists.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using SharedDataStructures;

namespace CoreObjects {
	public class CoordinateSystem: CoordinateSystemSerialize, INotifyPropertyChanged {
        /// <summary>
        /// Backing store for Combination, Origin, Axis, Plane, FlipAxis and FlipPlane, and the
        /// source of Method in Save. LoadCoordinateData replaces it by reference, so later setters
        /// write into the object the caller passed in.
        /// </summary>
        public CoordinateSystemSerialize internalData = new CoordinateSystemSerialize();
        public System.Collections.Generic.List<CoordinateTransformationPair> transformations = new System.Collections.Generic.List<CoordinateTransformationPair>();

        private string matchingPointsPath = "";
        private ObservableCollection<CoordinateMatchPoint> matchingPoints = new ObservableCollection<CoordinateMatchPoint>();

        public CoordinateSystem() {
            this.CoordinateTransformations = new ObservableCollection<CoordinateTransformationPair>();
        }

        /// <summary>
        /// A null argument leaves the current state untouched. Transformation pairs are copied into
        /// new pair objects, but matching points are added as the same instances. The collections
        /// are cleared and refilled rather than replaced, so views bound to them keep their binding
        /// and see the changes through the collection's own events.
        /// </summary>
        public void LoadCoordinateData(CoordinateSystemSerialize _data) {
            if( _data == null )
                return;

            internalData = _data;
            
            CoordinateTransformations.Clear();
            foreach ( CoordinateTransformationPair coordTransformation in _data.CoordinateTransformations ) {
                CoordinateTransformationPair t = new CoordinateTransformationPair();
                t.TransformationValue = coordTransformation.TransformationValue;
                t.Transformation = coordTransformation.Transformation;
                CoordinateTransformations.Add( t );
            }

            MatchingPointsPath = _data.MatchingPointsPath;
            MatchingPoints.Clear();

            foreach (var matchPoint in _data.MatchingPoints)
                MatchingPoints.Add(matchPoint);

            // The scalar properties read through internalData, which was swapped above, so each
            // one is announced by name. MatchingPointsPath is announced a second time because its
            // setter already raised it.
            OnPropertyChanged("Combination");
            OnPropertyChanged("Axis");
            OnPropertyChanged("Plane");
            OnPropertyChanged("FlipAxis");
            OnPropertyChanged("FlipPlane");
            OnPropertyChanged("Origin");
            OnPropertyChanged("MatchingPointsPath");
        }

        /// <summary>
        /// Exposes the AxisAlignment enum as its underlying integer, for example setting 2 stores
        /// (CoordinateAxisAlignment)2.
        /// </summary>
        public int Combination {
            get {
                return (int)internalData.AxisAlignment;
            }
            set {
                internalData.AxisAlignment = (CoordinateAxisAlignment)value;
                OnPropertyChanged("Combination");
            }
        }

        public int Origin {
            get {
                return internalData.Origin;
            }
            set {
                internalData.Origin = value;
                OnPropertyChanged("Origin");
            }
        }
        public int Axis {
            get {
                return internalData.Axis;
            }
            set {
                internalData.Axis = value;
                OnPropertyChanged("Axis");
            }
        }
        public int Plane {
            get {
                return internalData.Plane;
            }
            set {
                internalData.Plane = value;
                OnPropertyChanged("Plane");
            }
        }
        public bool FlipAxis {
            get {
                return internalData.FlipAxis;
            }
            set {
                internalData.FlipAxis = value;
                OnPropertyChanged("FlipAxis");
            }
        }
        public bool FlipPlane {
            get {
                return internalData.FlipPlane;
            }
            set {
                internalData.FlipPlane = value;
                OnPropertyChanged("FlipPlane");
            }
        }

        public ObservableCollection<CoordinateTransformationPair> CoordinateTransformations { get; set; }

        public string MatchingPointsPath {
            get {
                return matchingPointsPath;
            }
            set {
                matchingPointsPath = value;
                OnPropertyChanged("MatchingPointsPath");
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises no PropertyChanged, so replacing the whole
        /// collection is not reported to bindings.
        /// </summary>
        public ObservableCollection<CoordinateMatchPoint> MatchingPoints {
            get {
                return matchingPoints;
            }
            set {
                matchingPoints = value;
            }
        }

        /// <summary>
        /// Scalars are taken through the properties, which read internalData, and Method is copied
        /// from internalData directly. ToList gives a new list that still holds the same
        /// transformation pair objects, and the matching points are likewise copied into a new list
        /// by reference.
        /// </summary>
        public CoordinateSystemSerialize Save() {
            CoordinateSystemSerialize css = new CoordinateSystemSerialize();
            css.Axis = this.Axis;
            css.CoordinateTransformations = this.CoordinateTransformations.ToList();
            css.FlipAxis = this.FlipAxis;
            css.FlipPlane = this.FlipPlane;
            css.Method = internalData.Method;
            css.Origin = this.Origin;
            css.AxisAlignment = (CoordinateAxisAlignment)this.Combination;
            css.Plane = this.Plane;
            css.MatchingPoints = new System.Collections.Generic.List<CoordinateMatchPoint>(matchingPoints.Count);
            foreach (var matchPoint in matchingPoints) {
                css.MatchingPoints.Add(matchPoint);
            }
            css.MatchingPointsPath = MatchingPointsPath;
            return css;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is tested for null first, so raising the event with no subscribers does
        /// nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(string _propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(_propertyName));
        }

        #endregion
    }
}
