// Stands in for the outside bundle adjustment plug-in (IBundleProvider). Target recognition and
// bundle adjustment are not rebuilt: it lists at most IsAvailableMaxImages (0, so none) of a
// folder's images as unoriented images, reads start points and rescales a given bundle to its scale
// bars.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Plain bundle provider. It keeps one bundle: the one built by AddImages, given to
    /// Load(BasicBundleSerialize) or returned by Readjust.
    /// </summary>
    public class BundleProvider : IBundleProvider
    {
        private static readonly string[] imageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff" };
        private BasicBundleSerialize bundle;
        private volatile bool cancel;
        private volatile int progress;
        private volatile string progressString = "";

        #region licence answers of the stand-in: refused
        public int IsAvailableMaxImages => 0;
        public bool IsAvailableBasicCalibration => false;
        public bool IsAvailableStandardCalibration => false;
        public bool IsAvailableAdvancedCalibration => false;
        public bool IsAvailableEnhancedCalibration => false;
        public bool IsAvailableStereoCalibration => false;
        public bool IsAvailableMultiImageCalibration => false;
        public bool IsAvailableNormals => false;
        public bool IsAvailableReadjust => false;
        public bool IsAvailableMultiScales => false;
        public bool IsAvailableLiveMode => false;
        public bool IsAvailableWaitForImages => false;
        public bool IsAvailableSDK => false;
        #endregion

        #region settings
        public bool WaitForImages { get; set; }
        public double MaxCut { get; set; } = 0.5;
        public double EllipseQuality { get; set; } = 0.3;
        public bool MoonCodedRecognition { get; set; }
        public bool RingCodedRecognition { get; set; } = true;
        public double Sensitivity { get; set; } = 0.5;
        public int MinObservations { get; set; } = 3;
        public CalibrationType TargetCalibration { get; set; } = CalibrationType.Standard;
        public CalibrationType Calibration { get; set; } = CalibrationType.None;
        #endregion

        /// <summary>
        /// Percent of the running AddImages.
        /// </summary>
        public int Progress => progress;

        /// <summary>
        /// The step AddImages is at.
        /// </summary>
        public string ProgressString => progressString;

        /// <summary>
        /// Not raised and keeps no handler; Readjust returns its bundle.
        /// </summary>
        public event ChangedBundleEventHandler ChangedBundle
        {
            add { }
            remove { }
        }

        public BackgroundWorker backgroundWorker { get; set; }
        public string FilePath { get; set; }
        public string EODPath { get; set; }
        public List<NumberedPoint3D> EodList { get; set; } = new List<NumberedPoint3D>();

        /// <summary>
        /// Stops the running AddImages (it returns what it has) and cancels the worker.
        /// </summary>
        public void OnCancel(object sender, EventArgs e)
        {
            cancel = true;
            if (backgroundWorker != null && backgroundWorker.WorkerSupportsCancellation) backgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Reads the lines "number x y z" of the .eod file into EodList; true when any point was read.
        /// </summary>
        public bool LoadStartingPoints(string eodFile)
        {
            EODPath = eodFile;
            EodList = new List<NumberedPoint3D>();
            if (!File.Exists(eodFile)) return false;
            foreach (string line in File.ReadLines(eodFile))
                if (Numerics.TryParsePoint(line, out int number, out Point3D p)) EodList.Add(new NumberedPoint3D(number, p));
            return EodList.Count > 0;
        }

        /// <summary>
        /// Lists at most IsAvailableMaxImages of the folder's image files (sorted by name) as
        /// unoriented images with their size read from the file header, one camera per image size
        /// (principal point in the middle, principal distance unknown: 0). The result, without
        /// points and not converged, becomes the kept bundle.
        /// </summary>
        public BasicBundleSerialize AddImages(string _filePath)
        {
            cancel = false;
            bundle = new BasicBundleSerialize { EODList = new List<NumberedPoint3D>(EodList), Convergence = false };
            List<string> files = Directory.Exists(_filePath)
                ? Directory.GetFiles(_filePath).Where(f => imageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase).Take(IsAvailableMaxImages).ToList()
                : new List<string>();
            for (int i = 0; i < files.Count && !cancel && !(backgroundWorker?.CancellationPending ?? false); i++)
            {
                progress = i * 100 / files.Count;
                progressString = Path.GetFileName(files[i]);
                int width, height;
                try
                {
                    using (FileStream s = File.OpenRead(files[i]))
                    {
                        BitmapFrame frame = BitmapDecoder.Create(s, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None).Frames[0];
                        width = frame.PixelWidth;
                        height = frame.PixelHeight;
                    }
                }
                catch (Exception ex)
                {
                    progressString = Path.GetFileName(files[i]) + ": " + ex.Message;
                    continue;
                }
                CameraSerialize camera = bundle.CameraSerializable.Find(c => c.Width == width && c.Height == height);
                if (camera == null)
                {
                    camera = new CameraSerialize { CameraID = width + "x" + height, Type = TargetCalibration, Width = width, Height = height, x = width / 2.0, y = height / 2.0 };
                    bundle.CameraSerializable.Add(camera);
                }
                bundle.ImageSerializable.Add(new ImageSerialize
                {
                    PictureName = files[i], Width = width, Height = height, CameraID = camera,
                    AcquisitionDateTime = File.GetLastWriteTime(files[i]), HomogenousMatrix = Matrix3D.Identity
                });
            }
            progress = 100;
            return bundle;
        }

        /// <summary>
        /// Returns the kept bundle (nothing is adjusted); an error text when it holds no images.
        /// </summary>
        public BasicBundleSerialize AddAndCalculate(bool _processInParallel, out string errorMessage)
        {
            errorMessage = bundle == null || bundle.ImageSerializable.Count == 0 ? "No images to process." : "";
            return bundle;
        }

        /// <summary>
        /// Scales the kept bundle (points and image positions) by the mean ratio of the target
        /// scales (IsCheck false) to their measured lengths; the result, with these scales, becomes
        /// the kept bundle. Null and an error text without a bundle or a usable scale.
        /// </summary>
        public BasicBundleSerialize Readjust(List<ScaleSerialize> _scales, List<int> selectedPoints, out string error)
        {
            error = "";
            if (bundle == null)
            {
                error = "No bundle loaded.";
                return null;
            }
            Dictionary<int, Point3D> pts = bundle.Points3DSerializable.GroupBy(p => p.Number)
                .ToDictionary(g => g.Key, g => new Point3D(g.First().HomogenousMatrix.OffsetX, g.First().HomogenousMatrix.OffsetY, g.First().HomogenousMatrix.OffsetZ));
            List<double> factors = (_scales ?? new List<ScaleSerialize>())
                .Where(s => !s.IsCheck && s.Scale > 0 && pts.ContainsKey(s.Point1) && pts.ContainsKey(s.Point2) && (pts[s.Point1] - pts[s.Point2]).Length > 0)
                .Select(s => s.Scale / (pts[s.Point1] - pts[s.Point2]).Length).ToList();
            if (factors.Count == 0)
            {
                error = "No scale with two measured points.";
                return null;
            }
            double f = factors.Average();
            BasicBundleSerialize result = bundle.DeepCopy();
            foreach (Points3DSerializable p in result.Points3DSerializable) p.HomogenousMatrix = Scaled(p.HomogenousMatrix, f);
            foreach (ImageSerialize im in result.ImageSerializable) im.HomogenousMatrix = Scaled(im.HomogenousMatrix, f);
            result.ScaleSerializable = _scales.Select(s => s.DeepCopy()).ToList();
            bundle = result;
            return result;
        }

        public BasicBundleSerialize Readjust(out string error)
        {
            error = null;
            return null;
        }

        private static Matrix3D Scaled(Matrix3D m, double f)
        {
            m.OffsetX *= f;
            m.OffsetY *= f;
            m.OffsetZ *= f;
            return m;
        }

        public bool ReprojectPoint(Matrix3D _imageMatrix3D, double[] _camera, Point3D _pt, out double row, out double col)
        {
            row = col = 0;
            return false;
        }

        /// <summary>
        /// Keeps a copy of the given bundle.
        /// </summary>
        public void Load(BasicBundleSerialize fl)
        {
            bundle = fl?.DeepCopy();
        }

        public void Load(string path)
        {
        }

        public void Save(string path)
        {
        }

        public BasicBundleSerialize Save()
        {
            return null;
        }

        public BasicBundleSerialize AddImageSerialize(ImageSerialize im)
        {
            return null;
        }

        public void ChangeImagePath(string path)
        {
        }

        public void Merge()
        {
        }

        public void Clear()
        {
        }

        public void Clear3DData()
        {
        }

        public void SetInternalParameters(string parameters)
        {
        }

        public void GetInternalParameters(string parameters)
        {
        }
    }
}
