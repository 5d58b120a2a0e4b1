using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// Deformation analysis plug-in: compares a project's points with a second bundle.
    /// </summary>
    public interface IDeformationAnalysis : IPlugin
    {
        /// <summary>
        /// Fits the compared bundle onto the points by the chosen matching and sets each matched
        /// point's deformation vector.
        /// </summary>
        void ComputeDeformation(Points3DList points, int fitMode, double searchRadius, bool searchNew, DeformationData deformationData);
    }
}
