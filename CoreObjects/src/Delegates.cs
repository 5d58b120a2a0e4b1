using System.Windows.Media.Media3D;

namespace CoreObjects
{
    /// <summary>
    /// The selection of a geometry changed.
    /// </summary>
    public delegate void SelectionChangedGeometryHandler(Geometry g);

    /// <summary>
    /// The selection of a point changed; the argument is its new state.
    /// </summary>
    public delegate void SelectionChangedEventHandler(bool isSelected);

    /// <summary>
    /// The visibility of a point changed; the argument is its new state.
    /// </summary>
    public delegate void VisibleChangedEventHandler(bool isVisible);

    /// <summary>
    /// A point of the list changed its selection.
    /// </summary>
    public delegate void PointSelectionChangedEventHandler(Points3DList list, Points3D point);

    /// <summary>
    /// The label of a point has to be placed anew.
    /// </summary>
    public delegate void ResetLabelHandler(Points3D point);

    /// <summary>
    /// All labels have to be placed anew.
    /// </summary>
    public delegate void RepositionAllLabelsHandler();

    /// <summary>
    /// The largest deformation of the points changed.
    /// </summary>
    public delegate void MaxDeformationChangedHandler(double maxDeformation);

    /// <summary>
    /// The project has (true) or has no (false) changes to be saved.
    /// </summary>
    public delegate void NeedToSaveHandler(bool needToSave);

    /// <summary>
    /// The manual points have to be drawn anew.
    /// </summary>
    public delegate void RedrawEventHandler();
}
