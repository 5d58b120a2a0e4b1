using System.Windows.Media.Media3D;
using System.Collections.Generic;
using SharedDataStructures;

namespace SharedDataStructures
{
    /// <summary>
    /// Adapter finder.
    /// </summary>
    public interface IAdapterRecognition : IPlugin
    {
        /// <summary>
        /// Indicates if adapters can be recognized.
        /// </summary>
        bool IsAvailableAdapter { get; }
        /// <summary>
        /// Indicates if adapter loading is avaiable.
        /// </summary>
        bool IsAvailableAdapterLoading { get; }
        /// <summary>
        /// Point list with numbers.
        /// </summary>
        List<INumberedPoint> Points { get; set; }
        /// <summary>
        /// Adapter list.
        /// </summary>
        List<IAdapter> Adapters { get; }
        /// <summary>
        /// Tolerance for adapter recognition.
        /// </summary>
        double ToleranceFactor { set; get; }
        /// <summary>
        /// Load one or more adapters by giving the path.
        /// </summary>
        /// <param name="path">Path of one or multiple adapter files.</param>
        void LoadAdaptersFromDirectory(string path);
        /// <summary>
        /// Recognize adapters.
        /// </summary>
        /// <returns></returns>
        List<AdapterSerialize> Find();
        /// <summary>
        /// Recognize pairwise stair surface planes.
        /// </summary>
        /// <param name="foundAdapters"></param>
        /// <returns></returns>
        List<AdapterSerialize> FindStairsPairs(List<AdapterSerialize> foundAdapters);
        /// <summary>
        /// Currently unused.
        /// </summary>
        void AddAdapter(IAdapter a);
    }

    /// <summary>
    /// Adapter and search pattern.
    /// </summary>
    public interface IAdapter : IPlugin
    {
        /// <summary>
        /// The value is set and read freely, and is copied into AdapterSerialize.Type when a
        /// recognized adapter is saved.
        /// </summary>
        string Type { get; set; }
        List<Point3D> AllCoordinates { get; set; }
        List<IAdapterFace> Faces { get; set; }
        /// <summary>
        /// The index i selects which face the characteristic lengths come from.
        /// </summary>
        List<double> GetCharacteristicLengths(int i);
    }
    /// <summary>
    /// Single search pattern face of an adapter.
    /// </summary>
    public interface IAdapterFace : IPlugin
    {
        /// <summary>
        /// The indices point into AllCoordinates of the owning adapter, and AssignCoordinates turns
        /// them into points.
        /// </summary>
        void AddIndices(List<int> pts);
        List<double> CharacteristicLengths();
        double MaxLength { get; set; }
        /// <summary>
        /// These pairwise distances are the pattern that recognition compares against, within
        /// ToleranceFactor.
        /// </summary>
        List<double> Point2PointDistances { get; set; }
        void AssignCoordinates(List<Point3D> list);
        List<Point3D> CoordinateList { get; set; }
    }
}
