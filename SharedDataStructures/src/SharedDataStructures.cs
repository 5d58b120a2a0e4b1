using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Globalization;
using System.IO;

namespace SharedDataStructures
{
    /// <summary>
    /// The available calibration methods
    /// </summary>
    [Serializable]
    public enum CalibrationType
    {
        Basic, 
        Standard,
        Advanced,
        Stabilized,
        Other,
        None
    };
    /// <summary>
    /// The bundle has changed.
    /// </summary>
    /// <param name="sender">The change beginning object.</param>
    /// <param name="e">The serialized bundle.</param>
    public delegate void ChangedBundleEventHandler(object sender, BasicBundleSerialize e);

    /// <summary>
    /// Load plugins.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public static class PluginLoader<T>
    {
        /// <summary>
        /// Returns compatible plugins at a given path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static ICollection<Type> LoadPlugins(string path)
        {
            // Returns null, not an empty collection, when the folder does not exist, so callers
            // must check for null before iterating.
            if (Directory.Exists(path))
            {
                // Only the top folder is searched; subfolders are not scanned.
                string[] dllFileNames = Directory.GetFiles(path, "*.dll");

                ICollection<Assembly> assemblies = new List<Assembly>(dllFileNames.Length);
                foreach (string dllFile in dllFileNames)
                {
                    // A file that is not a managed assembly, or that fails to load, is skipped
                    // silently so one bad DLL does not stop the others from loading.
                    try
                    {
                        AssemblyName an = AssemblyName.GetAssemblyName(dllFile);
                        // Loading by assembly name puts the plugin in the default load context, so
                        // its dependencies are resolved the same way as for the host.
                        Assembly assembly = Assembly.Load(an);
                        assemblies.Add(assembly);
                    }
                    catch
                    {
                    }
                }

                Type pluginType = typeof(T);
                ICollection<Type> pluginTypes = new List<Type>();
            
                foreach (Assembly assembly in assemblies)
                {
                    if (assembly != null)
                    {
                        Type[] types;
                        // If some types in an assembly cannot be loaded, the ones that did load
                        // are still checked.
                        try
                        {
                            types = assembly.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            // The Types array from this exception holds null where a type failed,
                            // which is why nulls are filtered out below.
                            types = e.Types;
                        }

                        foreach (var type in types.Where(t => t != null))
                        {
                            // Only concrete classes can be instantiated as plugins, so interfaces
                            // and abstract types are skipped.
                            if (type.IsInterface || type.IsAbstract)
                            {
                                continue;
                            }
                            // The match is by full interface name rather than by type identity, so
                            // a type still counts when the contract interface comes from a
                            // separately loaded copy of this assembly.
                            if (type.GetInterface(pluginType.FullName) != null)
                            {
                                pluginTypes.Add(type);
                            }
                        }
                    }
                }

                // The result can be empty when the folder exists but no type matches.
                return pluginTypes;
            }
            return null;
        }
    }

    /// <summary>
    /// Serialized bundle with all bundles.
    /// </summary>
    [Serializable]
    public class FileQuabeBex
    {
        /// <summary>
        /// The version of the serialized bundle.
        /// </summary>
        public String Version;
        /// <summary>
        /// The bundle data.
        /// </summary>
        public List<BundleSerialize> Bundles;

        /// <summary>
        /// The serialized point comparisons list
        /// </summary>
        public List<DeformationDataSerialize> Comparisons;
    }
    /// <summary>
    /// Serialized point comparisons list
    /// </summary>
    [Serializable]
    public class DeformationDataSerialize
    {
        /// <summary>
        /// Pairs a base bundle with a compare bundle; both values are read as BundleSerialize.ID
        /// values.
        /// </summary>
        public int BaseBundleID;
        public int CompareBundleID;
        /// <summary>
        /// Each pair maps a point number in the base bundle to the matching point number in the
        /// compare bundle.
        /// </summary>
        public List<NumberPair> PointsMatched = new List<NumberPair>();
        public List<int> AdditionalSelectedPoints = new List<int>();

        public DeformationMatchingTypes CloudMatching;
        /// <summary>
        /// The default search radius is 10, in the units of the bundle coordinates.
        /// </summary>
        public double SearchRadius = 10;
        public bool InvertArrowDirection;
        public bool ShowBasePairs;
        public string Filename;
    }
    /// <summary>
    /// Methods to match the point clouds of two bundles.
    /// </summary>
    [Serializable]
    public enum DeformationMatchingTypes
    {
        AllPointsUnscaled,
        BasePointsUnscaled,
        BasePointsScaled,
        None
    };
    /// <summary>
    /// The deformation point list of two numbers
    /// </summary>
    [Serializable]
    public class NumberPair
    {
        public int BaseNumber;
        public int CompareNumber;

    }
    /// <summary>
    /// Bundle meta data holding all informations about a bundle including pictures and oriented 3d data points.
    /// </summary>
    [Serializable]
    public class BundleSerialize
    {
        /// <summary>
        /// Serialized bundle path.
        /// </summary>
        public String CrossPath;
        /// <summary>
        /// Bundle name.
        /// </summary>
        public String Name = "";
        /// <summary>
        /// User coordinate alignment.
        /// </summary>
        public CoordinateSystemSerialize Coordinates = new CoordinateSystemSerialize();
        /// <summary>
        /// These lists start empty instead of null, so code that reads them does not need a null
        /// check on a freshly built bundle.
        /// </summary>
        public List<GeometrySerialize> GeometrySerializable = new List<GeometrySerialize>();
        public List<MeshSerialize> MeshSerializable = new List<MeshSerialize>();
        public List<AdapterSerialize> AdaptersSerialize = new List<AdapterSerialize>();
        public List<NumberedPoint3D> ManualPoints3D = new List<NumberedPoint3D>();

        /// <summary>
        /// BaseBundle and RefinedBasicBundle have no initializer and stay null until they are
        /// assigned.
        /// </summary>
        public BasicBundleSerialize BaseBundle;
        public BasicBundleSerialize RefinedBasicBundle;
        public int ID;
    }

    /// <summary>
    /// Stores already computed bundle data.
    /// </summary>
    [Serializable]
    public class BasicBundleSerialize
    {
        public bool Convergence;
        public double SquaredError;
        public double MeanError;

        /// <summary>
        /// Serialized images of one bundle.
        /// </summary>
        public List<ImageSerialize> ImageSerializable = new List<ImageSerialize>();
        /// <summary>
        /// Serialized 3D-points.
        /// </summary>
        public List<Points3DSerializable> Points3DSerializable = new List<Points3DSerializable>();

        /// <summary>
        /// All camera calibrations.
        /// </summary>
        public List<CameraSerialize> CameraSerializable = new List<CameraSerialize>();
        /// <summary>
        /// All used scales.
        /// </summary>
        public List<ScaleSerialize> ScaleSerializable = new List<ScaleSerialize>();
        public List<NumberedPoint3D> EODList = new List<NumberedPoint3D>();
        
        /// <summary>
        /// Copies the error statistics and every list element by element, so changing the copy's
        /// lists does not affect the source.
        /// </summary>
        public BasicBundleSerialize DeepCopy()
        {
            var newBundle = new BasicBundleSerialize();
            newBundle.SquaredError = this.SquaredError;
            newBundle.MeanError = this.MeanError;
            newBundle.Convergence = this.Convergence;

            // The loops keep the source order, and consumers may depend on list positions.
            foreach (var image in this.ImageSerializable)
            {
                newBundle.ImageSerializable.Add(image.DeepCopy());
            }
            foreach (var pt3D in this.Points3DSerializable)
            {
                newBundle.Points3DSerializable.Add(pt3D.DeepCopy());
            }
            foreach (var cam in this.CameraSerializable)
            {
                newBundle.CameraSerializable.Add(cam.DeepCopy());
            }
            foreach (var scale in this.ScaleSerializable)
            {
                newBundle.ScaleSerializable.Add(scale.DeepCopy());
            }
            // The EOD points are copied too, even though they are starting points and not adjusted
            // results.
            foreach (var eod in this.EODList)
            {
                newBundle.EODList.Add(eod.DeepCopy());
            }

            return newBundle;
        }
    }
    /// <summary>
    /// Serialized recognized adapter.
    /// </summary>
    [Serializable]
    public class AdapterSerialize
    {
        public Matrix3D Position;
        public string Type;
        public string Label;
        public double Error;
        public List<int> PointsUsed;
    }
    /// <summary>
    /// Serialized 2D-point data.
    /// </summary>    
    [Serializable]
    public class Points2DSerialize
    {
        /// <summary>
        /// Row of the target.
        /// </summary>
        public double Row;
        /// <summary>
        /// Column of the target.
        /// </summary>
        public double Column;
        /// <summary>
        /// Angle of the target.
        /// </summary>
        public double Angle;
        /// <summary>
        /// B-Axis of the target's ellipse.
        /// </summary>
        public double RadiusA;
        /// <summary>
        /// A-Axis of the target's ellipse.
        /// </summary>
        public double RadiusB;
        /// <summary>
        /// Residual error after adjustment.
        /// </summary>
        public double Residuum;
        /// <summary>
        /// Number reference.
        /// </summary>
        public int UsedNumber;
        /// <summary>
        /// Number.
        /// </summary>
        public int RecognizedNumber;
        /// <summary>
        /// Overexposure mark.
        /// </summary>
        public bool Overexposed;
        /// <summary>
        /// Spot mark.
        /// </summary>
        public bool WhiteOnBlack;

        public Points2DSerialize DeepCopy()
        {
            var p2D = new Points2DSerialize();
            p2D.Row = Row;
            p2D.Column = Column;
            p2D.Angle = Angle;
            p2D.RadiusA = RadiusA;
            p2D.RadiusB = RadiusB;
            p2D.Residuum = Residuum;
            p2D.UsedNumber = UsedNumber;
            p2D.RecognizedNumber = RecognizedNumber;
            p2D.Overexposed = Overexposed;
            p2D.WhiteOnBlack = WhiteOnBlack;

            return p2D;
        }
    }

    /// <summary>
    /// Image serialized for one bundle.
    /// </summary>
    [Serializable]
    public class ImageSerialize
    {
        /// <summary>
        /// Image path and filename.
        /// </summary>
        public String PictureName;
        /// <summary>
        /// Timestamp for asynchronous acquisition.
        /// </summary>
        public DateTime AcquisitionDateTime;
        public CameraSerialize CameraID;
        /// <summary>
        /// A value that indicates whether it is a oriented image
        /// </summary>
        public bool Oriented;
        /// <summary>
        /// The orientation parameters of this image
        /// </summary>
        public Matrix3D HomogenousMatrix;
        /// <summary>
        /// Detected 2D points in the image.
        /// </summary>
        public List<Points2DSerialize> Points2DList = new List<Points2DSerialize>();
        public List<ManualPointSerialize> ManualPointList = new List<ManualPointSerialize>();
        /// <summary>
        /// Image width in pixel.
        /// </summary>
        public int Width;
        /// <summary>
        /// Image height in pixel.
        /// </summary>
        public int Height;

        public ImageSerialize DeepCopy()
        {
            var Image = new ImageSerialize();

            Image.AcquisitionDateTime = this.AcquisitionDateTime;
            // This copies the reference, so the copy and the source share the same CameraSerialize
            // instance.
            Image.CameraID = this.CameraID;
            // Matrix3D is a struct, so this assignment copies the value.
            Image.HomogenousMatrix = this.HomogenousMatrix;
            Image.Oriented = this.Oriented;
            Image.Width = this.Width;
            Image.Height = this.Height;
            Image.PictureName = this.PictureName;
            // This replaces the list the field initializer already made, so Points2DList is empty
            // before the loop below.
            Image.Points2DList = new List<Points2DSerialize>();


            foreach (Points2DSerialize point2D in this.Points2DList)
            {
                Image.Points2DList.Add(point2D.DeepCopy());
            }
            foreach (ManualPointSerialize manualPoint in this.ManualPointList)
                Image.ManualPointList.Add(new ManualPointSerialize { Row = manualPoint.Row, Column = manualPoint.Column, Nr = manualPoint.Nr, HasBeenMoved = manualPoint.HasBeenMoved, backgroundColor = manualPoint.backgroundColor });

            return Image;
        }
    }
    /// <summary>
    /// Serialized coordinate alignment.
    /// </summary>
    [Serializable]
    public class CoordinateSystemSerialize
    {
        /// <summary>
        /// Apriori known points to align the coordinate system.
        /// </summary>
        public List<CoordinateMatchPoint> MatchingPoints { get; set; } = new List<CoordinateMatchPoint>();
        /// <summary>
        /// Method to be used for mappings.
        /// </summary>
        public CoordinateSystemDefinition Method { get; set; }
        /// <summary>
        /// Used points to align the coordinate origin. 
        /// They can be used multiple times in different roles.
        /// </summary>
        public int Origin { get; set; }
        /// <summary>
        /// Used points to align the coordinate axis. They can be used multiple times in different roles.
        /// </summary>
        public int Axis { get; set; }
        /// <summary>
        /// Used points to align the coordinate plane. They can be used multiple times in different roles.
        /// </summary>
        public int Plane { get; set; }
        /// <summary>
        /// If user flipped the axis.
        /// </summary>
        public bool FlipAxis { get; set; }
        /// <summary>
        /// If user flipped the plane.
        /// </summary>
        public bool FlipPlane { get; set; }
        /// <summary>
        /// Alignment according to the principle coordinate values.
        /// </summary>
        public CoordinateAxisAlignment AxisAlignment { get; set; }
        /// <summary>
        /// List of all translation and rotation done by user to align the coordinate system.
        /// </summary>
        public List<CoordinateTransformationPair> CoordinateTransformations { get; set; } = new List<CoordinateTransformationPair>();
        /// <summary>
        /// File path to the matching points.
        /// </summary>
        public string MatchingPointsPath { get; set; } = "";
    }
    /// <summary>
    /// Holds apriori known points to align the coordinate system.
    /// </summary>
    public class CoordinateMatchPoint
    {
        /// <summary>
        /// This class has no Serializable attribute, unlike the classes around it.
        /// </summary>
        private string label;
        public Point3D Point;
        public bool IsNumber;
        public Vector3D Normal;
        /// <summary>
        /// X-Coordinate of the point.
        /// </summary>
        public Double X { get { return Point.X; } }
        /// <summary>
        /// Y-Coordinate of the point.
        /// </summary>
        public Double Y { get { return Point.Y; } }
        /// <summary>
        /// Z-Coordinate of the point.
        /// </summary>
        public Double Z { get { return Point.Z; } }
        /// <summary>
        /// Apriori known points are named.
        /// </summary>
        public string Label { get { return label; } set { label = value; } }
        public double Parameter;
        public double Offset;
    }

    /// <summary>
    /// Principal axis and plane used to align the coordinate system.
    /// </summary>
    [Serializable]
    public enum CoordinateAxisAlignment
    {
        /// <summary>
        /// The first letter names the primary axis and the pair names the plane that axis lies in,
        /// for example x_xy puts the primary axis along x in the xy plane.
        /// </summary>
        x_xy,
        x_xz,
        y_yx,
        y_yz,
        z_zx,
        z_zy
    };

    /// <summary>
    /// Available coordinate verstions.
    /// </summary>
    [Serializable]
    public enum CoordinateSystemDefinition
    {
        /// <summary>
        /// The Origin, Axis and Plane point numbers in CoordinateSystemSerialize are used with this
        /// method.
        /// </summary>
        Coordinate321 /* with one origin-, one axis-, and one plane-point */,
        MatchPoints /* with more than 3 points */
    };

    /// <summary>
    /// Coordinate system alignment methods.
    /// </summary>
    public enum CoordinateTransformation
    {
        /// <summary>
        /// The value stored with each step in CoordinateTransformationPair holds its amount.
        /// </summary>
        TranslationX, TranslationY, TranslationZ, RotationX, RotationY, RotationZ
    };
    /// <summary>
    /// The list of these pairs is applied in order, and rotations do not commute, so the order of
    /// the entries matters.
    /// </summary>
    [Serializable]
    public class CoordinateTransformationPair
    {
        public CoordinateTransformation Transformation { get; set; }
        public double TransformationValue { get; set; }
    }

    /// <summary>
    /// Serialized merged 3D point data. Includes also deformation vectors.
    /// </summary>
    [Serializable]
    public class Points3DSerializable
    {
        /// <summary>
        /// Oriented 3D point.
        /// </summary>
        public Matrix3D HomogenousMatrix;
        /// <summary>
        /// Normal at this point.
        /// </summary>
        public Vector3D Normal { get; set; }
        /// <summary>
        /// Black on white or vice versa.
        /// </summary>
        public bool BlackOrWhite;
        /// <summary>
        /// Manual setting to keep this point unaffected.
        /// </summary>
        public bool IsFixed;
        /// <summary>
        /// (One point can be occurrence multiple times as deformation maps to the same object point).
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// Additional deformation vector (if available).
        /// </summary>
        public Vector3D? Deformation { get; set; }
        /// <summary>
        /// 3D point name.
        /// </summary>
        public string Label;
        public Points3DSerializable DeepCopy()
        {
            // Deformation is not copied, so the copy has no deformation vector (null).
            return new Points3DSerializable { HomogenousMatrix = HomogenousMatrix, IsFixed = IsFixed, BlackOrWhite = BlackOrWhite, Label = Label, Normal = Normal, Number = Number };
        }
    }
    /// <summary>
    /// Serialized alignment data of one camera.
    /// </summary>
    [Serializable]
    public class CameraSerialize
    {
        /// <summary>
        /// Camera calibration method.
        /// </summary>
        public CalibrationType Type;
        /// <summary>
        /// Serialized camera parameters.
        /// </summary>
        public bool[] Parameters = new bool[10];
        /// <summary>
        /// Serial number of the camera
        /// </summary>
        public String CameraID;
        /// <summary>
        /// Image height in pixel.
        /// </summary>
        public int Height;
        /// <summary>
        /// Image width in pixel.
        /// </summary>
        public int Width;
        /// <summary>
        /// The position of the camera center.
        /// X-Position.
        /// </summary>
        public double x;
        /// <summary>
        /// The position of the camera center.
        /// Y-Position.
        /// </summary>
        public double y;
        /// <summary>
        /// The position of the camera center. 
        /// Z-Position.
        /// </summary>
        public double z;
        /// <summary>
        /// Orientation vector element. Normally this is not a orthogonal vector. 
        /// It must be orthogonalized first.
        /// </summary>
        public double A1;
        /// <summary>
        /// Orientation vector element. Normally this is not a orthogonal vector.
        /// It must be orthogonalized first.
        /// </summary>
        public double A2;
        /// <summary>
        /// Orientation vector element. Normally this is not a orthogonal vector.
        /// It must be orthogonalized first.
        /// </summary>
        public double A3;
        /// <summary>
        /// Orientation vector element. Normally this is not a orthogonal vector.
        /// It must be orthogonalized first.
        /// </summary>
        public double B1;
        /// <summary>
        /// Orientation vector element. Normally this is not a orthogonal vector.
        /// It must be orthogonalized first.
        /// </summary>
        public double B2;
        /// <summary>
        /// Orientation vector element. Normally this is not a orthogonal vector.
        /// It must be orthogonalized first.
        /// </summary>
        public double C1;
        /// <summary>
        /// Orientation vector element. Normally this is not a orthogonal vector.
        /// It must be orthogonalized first.
        /// </summary>
        public double C2;

        /// <summary>
        /// Every numeric field is copied by value; CameraID and Parameters are cloned only when
        /// they are not null, so a null stays null.
        /// </summary>
        public CameraSerialize DeepCopy()
        {
            var camera = new CameraSerialize();
            camera.Width = this.Width;
            camera.Height = this.Height;
            camera.x = x;
            camera.y = y;
            camera.z = z;
            camera.A1 = A1;
            camera.A2 = A2;
            camera.A3 = A3;
            camera.B1 = B1;
            camera.B2 = B2;
            camera.C1 = C1;
            camera.C2 = C2;

            if (this.CameraID != null)
            {
                // Strings are immutable, so Clone returns the same instance; this is no different
                // from a plain assignment.
                camera.CameraID = (String)this.CameraID.Clone();
            }
            if (this.Parameters != null)
            {
                // Array Clone makes a shallow copy, which fully separates an array of bools.
                camera.Parameters = (bool[])this.Parameters.Clone();
            }

            camera.Type = this.Type;

            return camera;

        }
    }
    /// <summary>
    /// Geometries determined by user.
    /// </summary>
    [Serializable]
    public class GeometrySerialize
    {
        /// <summary>
        /// Geometry type.
        /// </summary>
        public GeometryTypes type;
        /// <summary>
        /// Visibility of the geometry.
        /// </summary>
        public bool isActive;
        /// <summary>
        /// 3D-Coordinate of the geometry center.
        /// </summary>
        public Point3D Point;
        /// <summary>
        /// Direction of the geometry.
        /// </summary>
        public Vector3D Normal;
        /// <summary>
        /// Radius
        /// </summary>
        public double Value1;
        /// <summary>
        /// length of the cylinder
        /// </summary>
        public double Value2;
        /// <summary>
        /// Positionbuchstabe of the marker
        /// </summary>
        public double MarkerOffset = 0.0;
        /// <summary>
        /// For the statistics: Maximal deviation
        /// </summary>
        public double MaxDeviation;
        /// <summary>
        /// For the statistics: Minimal deviation
        /// </summary>
        public double MinDeviation;
        /// <summary>
        /// For the statistics: Mean deviation
        /// </summary>
        public double MeanDeviation;
        /// <summary>
        /// Associated point numbers (corresponding to the used 3D-data set).
        /// </summary>
        public List<int> SelectedPoints;
        /// <summary>
        /// This geometry is computed from these geometry ids.
        /// </summary>
        public List<int> SelectedGeometries;
        /// <summary>
        /// Plugin label.
        /// </summary>
        public string Label = "";
        /// <summary>
        /// Geometry ID and plugin/DLL is equal.
        /// </summary>
        public int Id;
    }
    /// <summary>
    /// User chosen geometries.
    /// </summary>
    [Serializable]
    public enum GeometryTypes
    {
        /// <summary>
        /// Distance by one or two points.
        /// </summary>
        Distance,
        /// <summary>
        /// Plane.
        /// </summary>
        Plane,
        /// <summary>
        /// Cylinder.
        /// </summary>
        Cylinder,
        /// <summary>
        /// Circle.
        /// </summary>
        Circle,
        /// <summary>
        /// Sphere.
        /// </summary>
        Sphere,
        /// <summary>
        /// Cone.
        /// </summary>
        Cone,
        /// <summary>
        /// Torus.
        /// </summary>
        Torus,
        /// <summary>
        /// Parabole on a plane.
        /// </summary>
        Parabole,
        /// <summary>
        /// Line.
        /// </summary>
        Line,
        /// <summary>
        /// Intersection of two planes.
        /// </summary>
        Cut2Planes,
        /// <summary>
        /// Intersection of three planes.
        /// </summary>
        Cut3Planes,
        /// <summary>
        /// Angle by two points.
        /// </summary>
        Angle,
        /// <summary>
        /// Vector cut plane.
        /// </summary>
        VectorPlaneCut,
        /// <summary>
        /// Plane shift along the normal direction.
        /// </summary>
        ShiftNormal,
        /// <summary>
        /// Point shift along the normal direction to a plane.
        /// </summary>
        PointPlaneProjection
    };

    /// <summary>
    /// Key value class of bundle as preview.
    /// </summary>
    [Serializable]
    public class ScaleSerialize
    {
        /// <summary>
        /// Start point.
        /// </summary>
        public int Point1 { get; set; }
        /// <summary>
        /// End point.
        /// </summary>
        public int Point2 { get; set; }
        /// <summary>
        /// (Nominal) usage scale.
        /// </summary>
        public double Scale { get; set; }
        /// <summary>
        /// Enabled or disabled user scale.
        /// </summary>
        public bool IsCheck { get; set; }

        /// <summary>
        /// All the members are value types, so the copy shares nothing with the source.
        /// </summary>
        public ScaleSerialize DeepCopy()
        {
            return new ScaleSerialize() { IsCheck = IsCheck, Point1 = Point1, Point2 = Point2, Scale = Scale };
        }
    }
    /// <summary>
    /// 3-D point interface with a number propertiy.
    /// </summary>
    public interface INumberedPoint
    {
        /// <summary>
        /// 3D point label.
        /// </summary>
        int Number { get; set; }
        /// <summary>
        /// Coordinate.
        /// </summary>
        Point3D Point { get; set; }
        /// <summary>
        /// Adapter normal or surface normal
        /// </summary>
        Vector3D Normal { get; set; }
    }
    /// <summary>
    /// Simple 3D point class.
    /// </summary>
    [Serializable]
    public class NumberedPoint3D : INumberedPoint
    {
        /// <summary>
        /// This constructor leaves Number at 0 and Normal at a zero vector.
        /// </summary>
        public NumberedPoint3D(double x, double y, double z)
        {
            Point = new Point3D(x, y, z);
        }
        /// <summary>
        /// This explicitly sets the defaults that the other constructors leave to field defaults.
        /// </summary>
        public NumberedPoint3D()
        {
            Number = 0;
            Point = new Point3D();
            Normal = new Vector3D();
        }
        /// <summary>
        /// Normal is left as a zero vector here, so code that reads it must not assume unit length.
        /// </summary>
        public NumberedPoint3D(int num, Point3D pt)
        {
            Number = num;
            Point = pt;
        }
        public NumberedPoint3D DeepCopy()
        {
            // Point3D and Vector3D are structs, so this assignment copies them fully.
            return new NumberedPoint3D { Number = Number, Normal = Normal, Point = Point };
        }

        #region ImplementsInumberedPoint
        /// <summary>
        /// Point name.
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// 3-D point.
        /// </summary>
        public Point3D Point { get; set; }

        /// <summary>
        /// Adapter normal or surface normal
        /// </summary>
        public Vector3D Normal { get; set; }
        #endregion
    }
    /// <summary>
    /// Serialized bundle mesh icon.
    /// </summary>
    [Serializable]
    public class MeshSerialize
    {
        /// <summary>
        /// Filepath and filename.
        /// </summary>
        public String Filename;
        /// <summary>
        /// Type value.
        /// </summary>
        public int Type;
        /// <summary>
        /// Used color during rendering.
        /// </summary>
        public Color UserColor;
        /// <summary>
        /// Default color during rendering.
        /// </summary>
        public Color DefaultColor;
        /// <summary>
        /// If mesh shows up on both sides.
        /// </summary>
        public bool DoubleSided;
        /// <summary>
        /// If color was manually chosen by user during rendering.
        /// </summary>
        public bool UserSelectedColor;
        /// <summary>
        /// If marker is visible.
        /// </summary>
        public bool Visible;
        /// <summary>
        /// Transformation.
        /// </summary>
        public bool FlipX;
        /// <summary>
        /// Transformation.
        /// </summary>
        public bool FlipY;
        /// <summary>
        /// Transformation.
        /// </summary>
        public bool FlipZ;
    }
    /// <summary>
    /// Serialized manual point list class.
    /// </summary>
    [Serializable]
    public class ManualPointSerialize
    {
        /// <summary>
        /// Row of the manual point.
        /// </summary>
        public double Row;
        /// <summary>
        /// Column of the manual point.
        /// </summary>
        public double Column;
        /// <summary>
        /// Index in the manual point list. Copes with manually bigger indices when another point was not adjusted.
        /// </summary>
        public Int32 Nr;
        /// <summary>
        /// A value that indicates whether HasBeenMoved 
        /// </summary>
        public bool HasBeenMoved;
        /// <summary>
        /// The field name is lowercase, unlike the other public fields.
        /// </summary>
        public Color backgroundColor;
    }

    namespace Properties 
    {
      
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
      internal class progressBarResources {
           
           private static global::System.Resources.ResourceManager resourceMan;
           
           private static global::System.Globalization.CultureInfo resourceCulture;
           
           [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
           internal progressBarResources() {
           }
           
           [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
           internal static global::System.Resources.ResourceManager ResourceManager {
              get {
                 // The manager is created lazily on first use; two threads arriving at once can
                 // each create one, which does no harm because they are equivalent.
                 if (object.ReferenceEquals(resourceMan, null)) {
                      // The manifest resource name has to match the embedded .resources name
                      // exactly, or GetString throws a MissingManifestResourceException at run
                      // time.
                      global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CyneVel.Properties.progressBarResources", typeof(progressBarResources).Assembly);
                      resourceMan = temp;
                 }
                 return resourceMan;
              }
           }
           
           [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
           internal static global::System.Globalization.CultureInfo Culture {
              get {
                 return resourceCulture;
              }
              set {
                 resourceCulture = value;
              }
           }
           
           internal static string ExportFehlgeschlagen {
              get {
                 // When Culture is null, the current UI culture is used for the lookup.
                 return ResourceManager.GetString("ExportFehlgeschlagen", resourceCulture);
              }
           }
      }
    }
}
