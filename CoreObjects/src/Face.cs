namespace CoreObjects
{
    /// <summary>
    /// One triangle of a mesh as the loaders write it: the corner points, colours and normal of a
    /// hull face, with no hull vertices.
    /// </summary>
    public class Face : FaceConvexHull
    {
    }
}
