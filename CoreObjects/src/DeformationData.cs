/*
 * Holds one comparison between the current 3D points and a compared bundle, as point-number pairs.
 * TablePairs lists the matched pairs shown in a table, and AllPairs holds those same pair objects
 * plus points compared against themselves. Pairs are built from serialized data or added by number
 * matching in AddCodedPointNumbers or by pattern matching in AutoMatch, and Save turns them back
 * into numbers. Compare and AutoMatch find their algorithms at run time as plug-in types through
 * Options. DeformationList keeps these items, gives each a link back to the list, and raises an
 * event before removals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.IO;
using SharedDataStructures;

namespace CoreObjects {
	public class DeformationData : DeformationDataSerialize {
		public DeformationList parentList;
		public string FileName { get; set; }
        public List<Point3DPair> AllPairs = new List<Point3DPair>();
        public SortBindingList<Point3DPair> TablePairs = new SortBindingList<Point3DPair>();
        public bool UpToDate = false;

		public BundleSerialize bundleToBeCompared;
		private Points3DList points3D;

		/// <summary>
		/// Pairs restored from PointsMatched start with default Point3D coordinates and are added
		/// to both lists. AddCodedPointNumbers later overwrites the base coordinates of every table
		/// pair. AdditionalSelectedPoints become pairs with the same number on both sides and go
		/// only into AllPairs.
		/// </summary>
		public DeformationData(BundleSerialize _compareBundle, DeformationDataSerialize defodat, Points3DList _points) {
            bundleToBeCompared = _compareBundle;
            this.points3D = _points;
            this.FileName = _compareBundle.Name;
			this.InvertArrowDirection = false;
			this.UpToDate = false;
            this.SearchRadius = defodat.SearchRadius;
            this.BaseBundleID = 0;
            this.CompareBundleID = bundleToBeCompared.ID;
            this.CloudMatching = defodat.CloudMatching;
            this.TablePairs = new SortBindingList<Point3DPair>();
            foreach (NumberPair pair in defodat.PointsMatched) {
                var p3dp = new Point3DPair(pair.BaseNumber,new System.Windows.Media.Media3D.Point3D(),pair.CompareNumber, new System.Windows.Media.Media3D.Point3D());
                this.TablePairs.Add(p3dp);
                this.AllPairs.Add(p3dp);
            }
            foreach(int number in defodat.AdditionalSelectedPoints) {
                AllPairs.Add(new Point3DPair(number, new System.Windows.Media.Media3D.Point3D(), number, new System.Windows.Media.Media3D.Point3D()));
            }
        }

		/// <summary>
		/// Reverses the constructor's split: table pairs become PointsMatched, and every pair in
		/// AllPairs whose base number appears in no table pair becomes an additional selected
		/// point. For example, with table pairs 5↔5 and 7↔9 and AllPairs also holding 12↔12,
		/// PointsMatched is [5,5],[7,9] and AdditionalSelectedPoints is [12].
		/// </summary>
		public DeformationDataSerialize Save() {
            DeformationDataSerialize dds = new DeformationDataSerialize();
            dds.BaseBundleID = this.BaseBundleID;
            dds.CompareBundleID = this.CompareBundleID;
            dds.PointsMatched = new List<NumberPair>();
            dds.CloudMatching = this.CloudMatching;
            dds.AdditionalSelectedPoints = new List<int>();
            if (this.TablePairs != null) {
                foreach (var pair in TablePairs) {                    
                    NumberPair np = new NumberPair();
                    np.BaseNumber = pair.BasePointNumber;
                    np.CompareNumber = pair.TransformedPointNumber;
                    dds.PointsMatched.Add(np);
                }
                dds.AdditionalSelectedPoints = (from x in AllPairs where (TablePairs.All(y => y.BasePointNumber != x.BasePointNumber)) select x.BasePointNumber).ToList();
            }
            return dds;
		}

		public void SelectComparedPoints() {
			// Selects by base point number, so both matched and additional points become selected.
			List<int> pointNumbers = (from x in AllPairs select x.BasePoint.Number).ToList();
			points3D.SelectRange(pointNumbers);
		}

		/// <summary>
		/// Adds a table pair for each point whose number also exists in the compared bundle's
		/// refined points, taking the first match found there. For example, with no selection and
		/// point 12 present in both, pair 12↔12 is added.
		/// </summary>
		public void AddCodedPointNumbers() {
            int selectionCount = points3D.SelectedPoints.Count;
            foreach (var p3d in points3D) {
                // Numbers of 1000 and above are never paired here. When any points are selected,
                // only selected points are considered.
                if (p3d.Number >= 1000) { continue; }
                if (selectionCount > 0 && !p3d.isSelected) continue;

                // A point already used as a base in the table is skipped, so calling this again
                // adds no duplicates.
                if (TablePairs.Count(x => x.BasePoint.Number == p3d.Number) > 0) continue;
                var foundPoints = bundleToBeCompared.RefinedBasicBundle.Points3DSerializable.FindAll(point => point.Number == p3d.Number);
                if (foundPoints.Count > 0) {
                    Point3DPair newPair = new Point3DPair(p3d.Number, p3d.Point, foundPoints[0].Number, Conversion.Point(foundPoints[0]));
                    TablePairs.Add(newPair);
                    AllPairs.Add(newPair);
                }
            }
            // Refreshes base coordinates for all table pairs, including those restored by the
            // constructor. Single throws if a table pair's base number is missing from points3D or
            // occurs there more than once.
            foreach (var pair in TablePairs) {
                pair.BasePoint.Point = points3D.Single(x => x.Number == pair.BasePoint.Number).Point;
            }
		}
		
		/// <summary>
		/// Returns silently when no IDeformationAnalysis plug-in is registered. Otherwise a new
		/// instance is created through its parameterless constructor and does all the work, writing
		/// its results into defoData.
		/// </summary>
		public static void Compare(Points3DList _points3D, int _fitModeSelectorSelectedIndex, double _searchRadius, bool searchNew, DeformationData defoData) {
            Type idaType = Options.getPlugInClasstype("IDeformationAnalysis");
            
            if (idaType == null)
                return;

            IDeformationAnalysis ida = (IDeformationAnalysis)Activator.CreateInstance(idaType);
            ida.ComputeDeformation(_points3D, _fitModeSelectorSelectedIndex, _searchRadius, searchNew, defoData);            
		}

		/// <summary>
		/// An empty name returns false and writes nothing. Otherwise the file is overwritten with a
		/// header line and one CSV line per entry in AllPairs, including additional points.
		/// </summary>
		public bool Export(string filename) {
            if (filename != "") {
                using (StreamWriter sw = new StreamWriter(filename)) {
                    sw.WriteLine(deformationDataResources.numberXYZXDeformationYDeformationZDeformat);
                    foreach (var p3dp in AllPairs)
                        sw.WriteLine(p3dp.exportCSVString());
                }
            }
            else return false;
            return true;
		}

        /// <summary>
        /// Returns false as soon as any of the three plug-in types is missing. The compared
        /// bundle's refined points are the search space, and the currently selected points form a
        /// single adapter face whose 1-based indices run 1..n in selection order, so three selected
        /// points give indices [1,2,3].
        /// </summary>
        public bool AutoMatch() {
            Type recognitionType = Options.getPlugInClasstype("IAdapterRecognition");
            if (recognitionType == null)
                return false;
            IAdapterRecognition recognition = (IAdapterRecognition)Activator.CreateInstance(recognitionType);
            
            Type adapterType = Options.getPlugInClasstype("IAdapter");
            if (adapterType == null)
                return false;
            IAdapter adapter = (IAdapter)Activator.CreateInstance(adapterType);

            recognition.Points = new List<INumberedPoint>();
            foreach (var point in bundleToBeCompared.RefinedBasicBundle.Points3DSerializable)
                recognition.Points.Add(new NumberedPoint3D(point.Number, Conversion.Point(point)));

            adapter.Type = "1";
            var tempSelectedPoints = (from p in points3D where p.IsSelected select p).ToList();
            List<int> indices = new List<int>();
            for(int i = 0; i < tempSelectedPoints.Count; i++) {
                adapter.AllCoordinates.Add(tempSelectedPoints[i].Point);
                indices.Add(i+1);
            }

            Type faceType = Options.getPlugInClasstype("IAdapterFace");
            if (faceType == null) return false;

            IAdapterFace face = (IAdapterFace)Activator.CreateInstance(faceType);
            face.AddIndices(indices);
            adapter.Faces.Add(face);
            recognition.AddAdapter(adapter);
            recognition.ToleranceFactor = 5.0;

            List<AdapterSerialize> found = recognition.Find();
            
            // Only a single unambiguous result is accepted. PointsUsed[i] is paired with the i-th
            // selected point, so the result's order and count must follow the face indices. First
            // throws if a used number is not among the refined points.
            if (found.Count == 1) {
                AdapterSerialize ads = found.First();
                for (int i = 0; i < ads.PointsUsed.Count; i++) {
                    var refinedPoint = bundleToBeCompared.RefinedBasicBundle.Points3DSerializable.First(p => p.Number == ads.PointsUsed[i]);
                    var newPair = new Point3DPair(tempSelectedPoints[i].Number, tempSelectedPoints[i].Point, refinedPoint.Number, Conversion.Point(refinedPoint));
                    TablePairs.Add(newPair);
                    AllPairs.Add(newPair);
                }
                return true;
            } else return false;
        }
	}

	/// <summary>
	/// Add, RemoveAt and Clear are hidden with new rather than overridden, so calls made through a
	/// BindingList or Collection reference skip setting parentList and raising
	/// InvalidateDeformation.
	/// </summary>
	public class DeformationList : BindingList<DeformationData> {
		public DeformationList() {}

        public event EventHandler ShowDeformationControls;
		public void OnShowDeformationControls() {
			if (ShowDeformationControls != null) ShowDeformationControls(this, new EventArgs());
		}

		public event EventHandler InvalidateDeformation;
		protected void OnInvalidateDeformation() {
			if (InvalidateDeformation != null) InvalidateDeformation(this, new EventArgs());
		}

		/// <summary>
		/// Sets the back-reference before inserting and turns any exception from the base Add into
		/// a false result.
		/// </summary>
		public new bool Add(DeformationData defo) {
			try {
				defo.parentList = this;
                base.Add(defo);
				return true;
			} catch {
				return false;
			}
		}
		public new void RemoveAt(int index) {
			// Listeners are notified before the item leaves the list, so they can still reach it.
			OnInvalidateDeformation();
			base.RemoveAt(index);
		}

		public new void Clear() {
			OnInvalidateDeformation();
			base.Clear();
		}
	}


}
