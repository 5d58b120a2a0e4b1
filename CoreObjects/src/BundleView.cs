using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;
using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// The open project: its points, images, scales, geometries, meshes, coordinate system and
    /// comparisons. One instance lives as long as the program; its lists stay the same objects
    /// and are refilled when a project is opened.
    /// </summary>
    public class BundleView : INotifyPropertyChanged
    {
        public Points3DList points3D = new Points3DList();
        public ImagesList images = new ImagesList();
        public ScaleList Scales = new ScaleList();
        public GeometryList geometryList = new GeometryList();
        public DeformationList deformationList = new DeformationList();
        public CoordinateSystem CoordinateSystemData = new CoordinateSystem();
        public MeshLayersList MeshLayers = new MeshLayersList();

        /// <summary>
        /// The project file and its folder.
        /// </summary>
        public string Filename = "";
        public string InitialPath = "";
        public bool NeedToSave;

        /// <summary>
        /// The bundle plug-in, one instance for the program's life; null without the plug-in.
        /// </summary>
        public IBundleProvider BundleProvider;

        /// <summary>
        /// The project's bundle as it was opened; the lists above replace its data when saving.
        /// </summary>
        private BundleSerialize bundle = NewBundle();
        private bool convergence;
        private double meanError;

        public BundleView()
        {
            points3D.images = images;
            images.points3D = points3D;
            geometryList.points3D = points3D;
            deformationList.InvalidateDeformation += OnInvalidateDeformation;
            geometryList.InvalidateDeformation += OnInvalidateDeformation;
            Type t = Options.getPlugInClasstype("IBundleProvider");
            if (t != null)
                BundleProvider = (IBundleProvider)Activator.CreateInstance(t);
            // Manual points follow the licence of the point adjustment plug-in.
            Type adjust = Options.getPlugInClasstype("IAdjustPoint");
            images.ManualPointsList.ManualPointsOn = adjust != null && ((IAdjustPoint)Activator.CreateInstance(adjust)).IsAvailable;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Draws the lists into the 3D view's model and its 2D overlay.
        /// </summary>
        public void SetCanvases(ModelVisual3D canvas3D, Canvas canvas2D)
        {
            points3D.Canvas3D = canvas3D;
            points3D.Canvas2D = canvas2D;
            Scales.Canvas3D = canvas3D;
            Scales.Canvas2D = canvas2D;
            geometryList.Canvas3D = canvas3D;
            MeshLayers.Canvas3D = canvas3D;
        }

        /// <summary>
        /// Several target scales need the bundle plug-in's multi-scale licence.
        /// </summary>
        public bool moreThanOneScale
        {
            get { return BundleProvider != null && BundleProvider.IsAvailableMultiScales; }
        }

        public string OverallStatus
        {
            get { return Properties.Resources.OverallStatus + ": " + (convergence ? "OK" : Properties.Resources.Failed); }
        }

        public string MeanError
        {
            get { return Properties.Resources.Error + ": " + meanError.ToString("F4") + " px"; }
        }

        #region loading and saving

        private static BundleSerialize NewBundle()
        {
            return new BundleSerialize { RefinedBasicBundle = new BasicBundleSerialize(), BaseBundle = new BasicBundleSerialize() };
        }

        /// <summary>
        /// Opens a project file (.quabebex2 or .csv): its first bundle becomes the project, the
        /// other bundles are the ones its comparisons name. Returns "" or a message for the user.
        /// </summary>
        public string Open(string filename)
        {
            FileQuabeBex file = HelperMethods.LoadFileQuabeBex(filename);
            if (file == null || file.Bundles == null || file.Bundles.Count == 0)
                return Properties.Resources.Failed + ": " + filename;
            Load(file.Bundles[0]);
            if (file.Comparisons != null)
            {
                foreach (DeformationDataSerialize dds in file.Comparisons)
                {
                    BundleSerialize compared = file.Bundles.FirstOrDefault(b => b.ID == dds.CompareBundleID && b != file.Bundles[0]);
                    if (compared != null)
                        AddComparison(new DeformationData(compared, dds, points3D));
                }
            }
            string message = bundle.CrossPath != null && Path.GetExtension(filename).ToLower() != ".csv" && !string.Equals(bundle.CrossPath, filename, StringComparison.OrdinalIgnoreCase)
                ? Properties.Resources.ProjectMoved : "";
            Filename = filename;
            InitialPath = Path.GetDirectoryName(filename);
            NeedToSave = false;
            return message;
        }

        /// <summary>
        /// Makes the given bundle the open project.
        /// </summary>
        public void Load(BundleSerialize b)
        {
            deformationList.Clear();
            geometryList.Clear();
            Scales.Clear();
            MeshLayers.Clear();
            points3D.Clear();
            bundle = b;
            BasicBundleSerialize refined = b.RefinedBasicBundle ?? new BasicBundleSerialize();
            getImages(refined.ImageSerializable, refined.CameraSerializable);
            getPoints(refined.Points3DSerializable);
            foreach (ScaleSerialize s in refined.ScaleSerializable)
                Scales.Add(new Scale(s.Point1, s.Point2, s.Scale, s.IsCheck, points3D));
            geometryList.LoadGeometries(b.GeometrySerializable);
            foreach (MeshSerialize m in b.MeshSerializable)
                MeshLayers.Add(new STLMesh(m));
            CoordinateSystemData.LoadCoordinateData(b.Coordinates);
            SetStatus(refined);
        }

        private void SetStatus(BasicBundleSerialize b)
        {
            convergence = b.Convergence;
            meanError = b.MeanError;
            OnPropertyChanged("OverallStatus");
            OnPropertyChanged("MeanError");
        }

        /// <summary>
        /// Adds the serialized points to the point list; the number of observations of a point
        /// is the number of images that used it.
        /// </summary>
        public void getPoints(List<Points3DSerializable> pts)
        {
            bool isGUI = points3D.Canvas3D != null && points3D.Canvas2D != null;
            List<Points3D> list = pts.Where(p => p.Number < Options.geometryStartingPointNumber || p.Number >= Options.geometryEndingPointNumber)
                .Select(p => new Points3D(p, points3D.ShowAdvancedQualityParameters, isGUI, points3D)).ToList();
            foreach (Points3D p in list)
            {
                p.UsedInImages = images.Where(im => im.points2DList.Any(x => x.UsedNumber == p.Number)).Select(im => im.Index).ToList();
                p.NumberOfObservations = p.UsedInImages.Count;
                if (p.ball != null)
                {
                    p.ball.quality = p.Point3DBrush;
                    p.ShowBallColorOrNormal();
                }
            }
            points3D.AddRange(list);
        }

        /// <summary>
        /// Replaces the images by the serialized ones.
        /// </summary>
        public void getImages(List<ImageSerialize> ims, List<CameraSerialize> cams)
        {
            foreach (Image im in images)
                if (im.Camera != null && points3D.Canvas3D != null)
                    points3D.Canvas3D.Children.Remove(im.Camera);
            images.ManualPointsList.Clear();
            images.Clear();
            for (int i = 0; i < ims.Count; i++)
                images.Add(NewImage(ims[i], cams, i));
            images.LoadManualPoints(ims);
        }

        /// <summary>
        /// The image of a serialized one; without its own camera it gets the first given camera.
        /// </summary>
        public static Image NewImage(ImageSerialize s, List<CameraSerialize> cams, int index)
        {
            CameraSerialize cam = s.CameraID ?? cams.FirstOrDefault() ?? new CameraSerialize();
            return new Image(cam, s.AcquisitionDateTime, s.HomogenousMatrix, s.Oriented, s.PictureName,
                s.Points2DList.Select(p => new Points2D(p)).ToList(), s.Width, s.Height, 1.0, index, 0);
        }

        /// <summary>
        /// The project as a serialized bundle, from the classes' own serializations.
        /// </summary>
        public BundleSerialize getSerialize()
        {
            BasicBundleSerialize refined = new BasicBundleSerialize();
            BasicBundleSerialize old = bundle.RefinedBasicBundle ?? new BasicBundleSerialize();
            refined.Convergence = convergence;
            refined.MeanError = meanError;
            refined.SquaredError = old.SquaredError;
            refined.EODList = old.EODList;
            refined.ImageSerializable = images.Select(im => im.getSerialize()).ToList();
            refined.CameraSerializable = images.Select(im => im.cameraID).Where(c => c != null).Distinct().ToList();
            refined.Points3DSerializable = points3D.Where(p => p.Number < Options.geometryStartingPointNumber || p.Number >= Options.geometryEndingPointNumber)
                .Select(p => p.getSerialize()).ToList();
            refined.ScaleSerializable = Scales.Select(s => s.getSerialize()).ToList();
            return new BundleSerialize
            {
                Name = bundle.Name,
                ID = 0,
                BaseBundle = bundle.BaseBundle,
                RefinedBasicBundle = refined,
                AdaptersSerialize = bundle.AdaptersSerialize,
                ManualPoints3D = bundle.ManualPoints3D,
                Coordinates = CoordinateSystemData.Save(),
                GeometrySerializable = geometryList.Select(g => g.getSerialize()).ToList(),
                MeshSerializable = MeshLayers.Where(m => m.valid()).Select(m => m.getSerialize()).ToList()
            };
        }

        /// <summary>
        /// Writes the project with its compared bundles as gzip-compressed XML.
        /// </summary>
        public void Save(string filename)
        {
            FileQuabeBex file = new FileQuabeBex { Version = "2", Bundles = new List<BundleSerialize>(), Comparisons = new List<DeformationDataSerialize>() };
            BundleSerialize own = getSerialize();
            own.CrossPath = filename;
            file.Bundles.Add(own);
            foreach (DeformationData d in deformationList)
            {
                if (!file.Bundles.Contains(d.bundleToBeCompared))
                    file.Bundles.Add(d.bundleToBeCompared);
                file.Comparisons.Add(d.Save());
            }
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(FileQuabeBex));
            using (FileStream fs = File.Create(filename))
            using (GZipStream gzip = new GZipStream(fs, CompressionMode.Compress))
            using (StreamWriter writer = new StreamWriter(gzip))
                xmlSerializer.Serialize(writer, file);
            bundle = own;
            Filename = filename;
            InitialPath = Path.GetDirectoryName(filename);
            NeedToSave = false;
        }

        #endregion

        #region comparisons

        /// <summary>
        /// A new comparison of the project with a second bundle, which gets an id of its own;
        /// its pairs are still to be chosen.
        /// </summary>
        public DeformationData NewComparison(BundleSerialize compared, DeformationMatchingTypes matching)
        {
            compared.ID = deformationList.Select(d => d.CompareBundleID).DefaultIfEmpty(0).Max() + 1;
            return new DeformationData(compared, new DeformationDataSerialize { CloudMatching = matching }, points3D);
        }

        /// <summary>
        /// Computes the deformation of a comparison and adds it to the project; the deformation
        /// shown before is dropped first.
        /// </summary>
        public void AddComparison(DeformationData defo)
        {
            OnInvalidateDeformation(this, EventArgs.Empty);
            DeformationData.Compare(points3D, (int)defo.CloudMatching, defo.SearchRadius, false, defo);
            points3D.UpdateAllArrows();
            deformationList.Add(defo);
            if (defo.UpToDate)
                deformationList.OnShowDeformationControls();
            NeedToSave = true;
        }

        /// <summary>
        /// Drops the shown deformation before the points move.
        /// </summary>
        public void OnInvalidateDeformation(object sender, EventArgs e)
        {
            points3D.ClearDefoArrowsAndDeformationBox();
        }

        #endregion

        #region changes of the points

        /// <summary>
        /// Readjusts the bundle with the given scales through the bundle plug-in. Returns "" or
        /// an error text.
        /// </summary>
        public string Update(ScaleList scales)
        {
            if (BundleProvider == null || !BundleProvider.IsAvailableReadjust)
                return Properties.Resources.ReadjustingLocked;
            if (scales.CountNormative > 1 && !moreThanOneScale)
                return Properties.Resources.AdjustmentMultipleScalesLocked;

            BundleProvider.Load(getSerialize().RefinedBasicBundle);
            string error;
            BasicBundleSerialize b = BundleProvider.Readjust(scales.ReturnListSerialize(), points3D.SelectedPointNumbers, out error);
            if (b == null)
                return string.IsNullOrEmpty(error) ? Properties.Resources.AdjustmentFailed : error;

            OnInvalidateDeformation(this, EventArgs.Empty);
            Scales.Clear();
            points3D.Clear();
            // The images keep their drawn cameras and manual points; their poses move in place.
            for (int i = 0; i < images.Count && i < b.ImageSerializable.Count; i++)
            {
                images[i].homogenousMatrix = b.ImageSerializable[i].HomogenousMatrix;
                images[i].CameraTransform();
            }
            getPoints(b.Points3DSerializable);
            foreach (Scale s in scales)
                Scales.Add(new Scale(s.Point1, s.Point2, s.ScaleValue, s.IsCheck, points3D));
            points3D.OnRepositionAllLabels();
            string message = geometryList.UpdateAllGeometries();
            SetStatus(b);
            NeedToSave = true;
            return message.Trim();
        }

        /// <summary>
        /// Transforms points, geometries, camera poses and scale bars, and repositions the labels.
        /// </summary>
        public void Update(Matrix3D m)
        {
            points3D.Update(m);
            geometryList.Update(m);
            foreach (Image im in images)
            {
                im.homogenousMatrix = Matrix3D.Multiply(im.homogenousMatrix, m);
                im.CameraTransform();
            }
            Scales.UpdatePosition();
            points3D.OnRepositionAllLabels();
            NeedToSave = true;
        }

        /// <summary>
        /// The 3-2-1 coordinate system of CoordinateSystemData through the ITransform321 plug-in,
        /// then its list of translations and rotations.
        /// </summary>
        public void SetCoordinates()
        {
            Type t = Options.getPlugInClasstype("ITransform321");
            Points3D origin = points3D.GetByPointNumber(CoordinateSystemData.Origin);
            Points3D axis = points3D.GetByPointNumber(CoordinateSystemData.Axis);
            Points3D plane = points3D.GetByPointNumber(CoordinateSystemData.Plane);
            if (t == null || origin == null || axis == null || plane == null)
                return;
            ITransform321 transform = (ITransform321)Activator.CreateInstance(t);
            CoordinateAxisAlignment alignment = (CoordinateAxisAlignment)CoordinateSystemData.Combination;
            Matrix3D m = transform.ComputeMatrix3D(origin.Point, axis.Point, plane.Point, alignment);

            // The axis names of the alignment: x_xy has the primary axis x and the secondary y.
            string name = alignment.ToString();
            int primary = name[0] - 'x';
            int secondary = name[3] - 'x';
            int third = 3 - primary - secondary;
            // A flip is a half turn: about the third axis for the axis, about the primary axis
            // for the plane.
            if (CoordinateSystemData.FlipAxis)
                m.Append(HalfTurn(third));
            if (CoordinateSystemData.FlipPlane)
                m.Append(HalfTurn(primary));

            foreach (CoordinateTransformationPair pair in CoordinateSystemData.CoordinateTransformations)
            {
                double v = pair.TransformationValue;
                switch (pair.Transformation)
                {
                    case CoordinateTransformation.TranslationX: m.Translate(new Vector3D(v, 0, 0)); break;
                    case CoordinateTransformation.TranslationY: m.Translate(new Vector3D(0, v, 0)); break;
                    case CoordinateTransformation.TranslationZ: m.Translate(new Vector3D(0, 0, v)); break;
                    case CoordinateTransformation.RotationX: m.Rotate(new Quaternion(new Vector3D(1, 0, 0), v)); break;
                    case CoordinateTransformation.RotationY: m.Rotate(new Quaternion(new Vector3D(0, 1, 0), v)); break;
                    case CoordinateTransformation.RotationZ: m.Rotate(new Quaternion(new Vector3D(0, 0, 1), v)); break;
                }
            }
            OnInvalidateDeformation(this, EventArgs.Empty);
            Update(m);
        }

        private static Matrix3D HalfTurn(int axis)
        {
            Matrix3D m = Matrix3D.Identity;
            m.Scale(new Vector3D(axis == 0 ? 1 : -1, axis == 1 ? 1 : -1, axis == 2 ? 1 : -1));
            return m;
        }

        /// <summary>
        /// An angle between the two selected geometries. Returns "" or the message.
        /// </summary>
        public string AddGeometryAngle()
        {
            List<int> selected = points3D.SelectedPointNumbers;
            string message = CheckGeometryInputs.CheckAngleInputs(selected, points3D, geometryList);
            if (message != "")
                return message;
            geometryList.addAngle(selected);
            NeedToSave = true;
            return "";
        }

        #endregion
    }
}
