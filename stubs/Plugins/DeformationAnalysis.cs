// Stands in for the outside deformation analysis plug-in (CoreObjects.IDeformationAnalysis).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using CoreObjects;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Fits the compared bundle onto the project's points and sets the deformation vectors.
    /// </summary>
    public class DeformationAnalysis : IDeformationAnalysis
    {
        /// <summary>
        /// fitMode is a DeformationMatchingTypes: rigid fit on all pairs, rigid or similarity fit on
        /// the table pairs, or none (also when fewer than three usable pairs). Each pair's base
        /// point gets DeformationVector3D = fitted partner - base point; no new pairs are searched
        /// (searchNew and searchRadius are not used).
        /// </summary>
        public void ComputeDeformation(Points3DList points, int fitMode, double searchRadius, bool searchNew, DeformationData deformationData)
        {
            var compared = new Dictionary<int, Point3D>();
            foreach (Points3DSerializable p in deformationData.bundleToBeCompared.RefinedBasicBundle.Points3DSerializable)
                if (!compared.ContainsKey(p.Number)) compared[p.Number] = new Point3D(p.HomogenousMatrix.OffsetX, p.HomogenousMatrix.OffsetY, p.HomogenousMatrix.OffsetZ);
            List<Point3DPair> pairs = deformationData.AllPairs.Union(deformationData.TablePairs).ToList();

            var mode = (DeformationMatchingTypes)fitMode;
            List<Point3DPair> fitPairs = (mode == DeformationMatchingTypes.AllPointsUnscaled ? pairs : deformationData.TablePairs.ToList())
                .Where(q => points.GetByPointNumber(q.BasePointNumber) != null && compared.ContainsKey(q.TransformedPointNumber)).ToList();
            Matrix3D fit = Matrix3D.Identity;
            if (mode != DeformationMatchingTypes.None)
                Numerics.BestFit(fitPairs.Select(q => compared[q.TransformedPointNumber]).ToList(),
                    fitPairs.Select(q => points.GetByPointNumber(q.BasePointNumber).Point).ToList(), mode == DeformationMatchingTypes.BasePointsScaled, out fit);
            Dictionary<int, Point3D> fitted = compared.ToDictionary(c => c.Key, c => fit.Transform(c.Value));

            foreach (Point3DPair q in pairs)
            {
                Points3D b = points.GetByPointNumber(q.BasePointNumber);
                if (b == null || !fitted.TryGetValue(q.TransformedPointNumber, out Point3D partner)) continue;
                q.BasePoint.Point = b.Point;
                q.TransformedPoint.Point = partner;
                b.DeformationVector3D = partner - b.Point;
            }
            deformationData.UpToDate = true;
        }
    }
}
