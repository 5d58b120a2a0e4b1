using System.Windows.Media.Media3D;
using System.Collections.Generic;
using SharedDataStructures;
namespace SharedDataStructures
{
    /// <summary>
    /// Bundleadjustmenbt dll
    /// </summary>
    public interface IBundleProvider : IPlugin
    {
        /// <summary>
        /// If maximal amount of images allowed.
        /// </summary>
        int IsAvailableMaxImages { get; }
        /// <summary>
        /// Progress one to hundred percent.
        /// </summary>
        int Progress { get; }
        /// <summary>
        /// Intern debug information.
        /// </summary>
        string ProgressString { get; }
        /// <summary>
        /// Helper methods if data like images are not completly considered.
        /// </summary>
        bool WaitForImages { get; set; }
        /// <summary>
        /// Basis calibration available.
        /// </summary>
        bool IsAvailableBasicCalibration { get; }
        /// <summary>
        /// Standard calibration available.
        /// </summary>
        bool IsAvailableStandardCalibration { get; }
        /// <summary>
        /// Advanced calibration avaolable.
        /// </summary>
        bool IsAvailableAdvancedCalibration { get; }
        /// <summary>
        /// Enhanced calibration available.
        /// </summary>
        bool IsAvailableEnhancedCalibration { get; }
        /// <summary>
        /// Stereo calibration is available.
        /// </summary>
        bool IsAvailableStereoCalibration { get; }
        /// <summary>
        /// Multi image calibration is available.
        /// </summary>
        bool IsAvailableMultiImageCalibration { get; }
        /// <summary>
        /// Surface normals are available.
        /// </summary>
        bool IsAvailableNormals { get; }
        /// <summary>
        /// Readjustment is available.
        /// </summary>
        bool IsAvailableReadjust { get; }
        /// <summary>
        /// Multiple scales are available.
        /// </summary>
        bool IsAvailableMultiScales { get; }
        /// <summary>
        /// It is available to switch to a live mode. Mean to adjust without move of the projector.
        /// </summary>
        bool IsAvailableLiveMode { get; }
        /// <summary>
        /// Image delay to adjust images later than the related 3D points.
        /// </summary>
        bool IsAvailableWaitForImages { get; }
        /// <summary>
        /// The DLL uses an internal bundle algorithm.
        /// </summary>
        bool IsAvailableSDK { get; }
        /// <summary>
        /// A value that indicates whether it is a maximum cut of 2 and 4-cross 
        /// target should be used
        /// </summary>
        double MaxCut { get; set; }
        /// <summary>
        /// A value that indicates whether the interactive target farthest from the center Or 
        /// Direction No. 1 objective is
        /// </summary>
        double EllipseQuality { get; set; }
        /// <summary>
        /// A value that indicates whether you are using MOON coded targets
        /// </summary>
        bool MoonCodedRecognition { get; set; }
        /// <summary>
        /// A value that indicates whether you are using Ring Coded targets
        /// </summary>
        bool RingCodedRecognition { get; set; }
        /// <summary>
        /// A value that Automatic fades that are recognized or not recognized considered 
        /// This slider can be more new targets or to mark suspicious whose points
        /// </summary>
        double Sensitivity { get; set; }
        /// <summary>
        ///  at least need so many pic for one point to compute the 3DPoint out of ellipse parameters
        /// </summary>
        int MinObservations { get; set; }
        /// <summary>
        /// Stores desired calibration.
        /// </summary>
        CalibrationType TargetCalibration { get; set; }
        /// <summary>
        /// Stores actual calibration status.
        /// </summary>
        CalibrationType Calibration { get; set; }
        /// <summary>
        /// Bundle was computed again.
        /// </summary>
        event ChangedBundleEventHandler ChangedBundle;
        /// <summary>
        /// User canceled a computation.
        /// </summary>
        /// <param name="sender">Button or mother of this click.</param>
        /// <param name="e">Event arguments.</param>
        void OnCancel(object sender, System.EventArgs e);
        /// <summary>
        /// If a process is finshed.
        /// </summary>
        System.ComponentModel.BackgroundWorker backgroundWorker { get; set; }
        /// <summary>
        /// A Value that indicates whether a file path for initial data
        /// </summary>
        string FilePath { get; set; }
        /// <summary>
        /// For the file path for the .eod file
        /// </summary>
        string EODPath { get; set; }
        /// <summary>
        /// List of starting points
        /// </summary>
        List<NumberedPoint3D> EodList { get; set; }
        /// <summary>
        /// Loads *.eod files with object points which are 
        /// used to compute the pose of the images, but are
        /// discarded after the computation
        /// </summary>
        bool LoadStartingPoints(string eodFile);
        /// <summary>
        /// Adds a single serialized image to the bundle.
        /// </summary>
        /// <param name="im"></param>
        /// <returns></returns>
        BasicBundleSerialize AddImageSerialize(ImageSerialize im);
        /// <summary>
        /// Reads the images (that have been imported into list) and returns a serialized bundle (no convergence)
        /// </summary>
        /// <param name="_processInParallel"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        BasicBundleSerialize AddAndCalculate(bool _processInParallel, out string errorMessage);
        /// <summary>
        /// Reads the path of the bundle images, runs the bundle and compares the old coordinate system 
        /// with the new after the bundle - return value returns a serialized bundle with all the information
        /// It has no convergence. This bundle has to be compared with a comparison bundle 
        /// (Aligment of the bundles according to the precision)
        /// </summary>
        /// <param name="_filePath"></param>
        /// <returns></returns>
        BasicBundleSerialize AddImages(string _filePath);
        /// <summary>
        ///  It is also called when the edit dialog is shown and the user confirms the changes,  
        ///  the bundle has to be adjusted again in order to get the new points.
        /// </summary>
        /// <param name="_scales"></param>
        /// <param name="selectedPoints"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        BasicBundleSerialize Readjust(List<ScaleSerialize> _scales, List<int> selectedPoints, out string error);
        /// <summary>
        /// This one is in the GUI called when bundling a bundle - there is no user interaction. 
        /// The readjust() method is called each time the dialog is shown anew
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        BasicBundleSerialize Readjust(out string error);
        /// <summary>
        /// Projects a 3D point into an image with the given orientation and camera parameters.
        /// </summary>
        /// <param name="_imageMatrix3D">Orientation of the image.</param>
        /// <param name="_camera">Camera parameters.</param>
        /// <param name="_pt">Object point.</param>
        /// <param name="row">Image row of the projected point.</param>
        /// <param name="col">Image column of the projected point.</param>
        /// <returns></returns>
        bool ReprojectPoint(Matrix3D _imageMatrix3D, double[] _camera, Point3D _pt, out double row, out double col);
        /// <summary>
        /// This one is called when not the entire bundle has to be computed again, but for example new images have to get added
        /// </summary>
        /// <param name="fl"></param>
        void Load(BasicBundleSerialize fl);
        /// <summary>
        /// Opens the bundle - this is the *.lin file
        /// </summary>
        /// <param name="path"></param>
        void Load(string path);
        /// <summary>
        /// Saves the computation back to the serialized bundle list - this is not implemented now. 
        /// The XmlSerializer writes the bundles into the *.lin file
        /// </summary>
        /// <param name="path"></param>
        void Save(string path);
        /// <summary>
        /// This serialized bundle can be also written back to a *.lin file directly (without calling 
        /// the method above - the GUI then adds the images paths. 
        /// So if XmlSerializer is used, this is possible without additional adaptions.
        /// </summary>
        /// <returns></returns>
        BasicBundleSerialize Save();
        /// <summary>
        /// Method mostly useless, but can be implemented to change the image paths if problems appear
        /// If XMLSerializer is used.
        /// </summary>
        /// <param name="path"></param>
        void ChangeImagePath(string path);
        /// <summary>
        /// This method should be implemented if the addImages() runs out of memory because 
        /// of the image size. Maybe it is just a problem of the hardware and does not occur at customer site.
        /// </summary>
        void Merge();
        /// <summary>
        /// Clears all data.
        /// </summary>
        void Clear();
        /// <summary>
        /// Clears 3D data, but keep images.
        /// </summary>
        void Clear3DData();
        /// <summary>
        /// Optionally used method to set the internal parameters. Currently only called in the bundle fit.
        /// </summary>
        /// <param name="parameters"></param>
        void SetInternalParameters(string parameters);
        /// <summary>
        /// Optionally used method to get the internal parameters. Currently not used.
        /// </summary>
        /// <param name="parameters"></param>
        void GetInternalParameters(string parameters);
    }
    /// <summary>
    /// 3D geometry calculations.
    /// </summary>
    public interface ICircle3D : IGeometry, IPlugin
    {
        /// <summary>
        /// Circle based on point collection and a plane.
        /// </summary>
        /// <param name="points">Base points.</param>
        /// <param name="plane">Base plane.</param>
        /// <returns>Geometry itself.</returns>
        Circle3D Compute(List<INumberedPoint> points, Plane3D plane);

        /// <summary>
        /// All three deviations are returned through out parameters and are computed against the
        /// given circle.
        /// </summary>
        void CalcDeviationParameters(Circle3D circle, List<INumberedPoint> points, out double maxDeviation, out double minDeviation, out double avgDeviation);
    }
    /// <summary>
    /// 3D geometry calculations.
    /// </summary>
    public interface ICutPlanes3D : IGeometry, IPlugin
    {
        /// <summary>
        /// Cut dimension is reduced from y to x and from z to y.
        /// </summary>
        /// <param name="list">Set of planes.</param>
        /// <returns></returns>
        INumberedPoint Compute(List<Plane3D> list);
    }

    /// <summary>
    /// 3D geometry calculations.
    /// </summary>
    public interface IAngle3D : IGeometry, IPlugin
    {
        /// <summary>
        /// 3D-angle based on the direction of two 3D-vectors.
        /// </summary>
        /// <param name="v1">Vector one.</param>
        /// <param name="v2">Vector two.</param>
        /// <returns>Angle in radians.</returns>
        double Compute(Vector3D v1, Vector3D v2);
    }
}
