// Stands in for the outside adapter recognition plug-in (IAdapterRecognition).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Finds the adapters' point patterns among the Points by their pairwise distances; finds none
    /// while IsAvailableAdapter refuses.
    /// </summary>
    public class AdapterRecognition : IAdapterRecognition
    {
        /// <summary>
        /// Licence answers of the stand-in: refused.
        /// </summary>
        public bool IsAvailableAdapter => false;
        public bool IsAvailableAdapterLoading => false;

        public List<INumberedPoint> Points { get; set; } = new List<INumberedPoint>();

        public List<IAdapter> Adapters { get; } = new List<IAdapter>();

        /// <summary>
        /// Largest difference (absolute, in point units) between a pattern distance and a found one.
        /// </summary>
        public double ToleranceFactor { get; set; } = 1;

        public void AddAdapter(IAdapter a)
        {
            Adapters.Add(a);
        }

        public void LoadAdaptersFromDirectory(string path)
        {
        }

        /// <summary>
        /// One entry per assignment of distinct Points to a face's pattern points whose pairwise
        /// distances all agree within ToleranceFactor; PointsUsed in pattern order, Error the RMS
        /// distance difference, Position the rigid transformation pattern → match (identity when
        /// the pattern has fewer than three points off a line). Empty while IsAvailableAdapter is
        /// false.
        /// </summary>
        public List<AdapterSerialize> Find()
        {
            var found = new List<AdapterSerialize>();
            if (!IsAvailableAdapter) return found;
            foreach (IAdapter adapter in Adapters)
                foreach (IAdapterFace face in adapter.Faces)
                {
                    face.AssignCoordinates(adapter.AllCoordinates);
                    if (face.CoordinateList.Count >= 2) Search(adapter.Type, face.CoordinateList, new List<int>(), found);
                }
            return found;
        }

        /// <summary>
        /// Backtracking: extends the assignment chosen (indices into Points) by every point whose
        /// distances to the assigned points match the pattern.
        /// </summary>
        private void Search(string type, List<Point3D> pattern, List<int> chosen, List<AdapterSerialize> found)
        {
            int k = chosen.Count;
            if (k == pattern.Count)
            {
                List<Point3D> match = chosen.Select(c => Points[c].Point).ToList();
                double sum = 0;
                for (int i = 0; i < k; i++)
                    for (int j = i + 1; j < k; j++)
                        sum += Math.Pow((match[i] - match[j]).Length - (pattern[i] - pattern[j]).Length, 2);
                Numerics.BestFit(pattern, match, false, out Matrix3D position);
                found.Add(new AdapterSerialize { Type = type, PointsUsed = chosen.Select(c => Points[c].Number).ToList(), Error = Math.Sqrt(sum / (k * (k - 1) / 2)), Position = position });
                return;
            }
            for (int c = 0; c < Points.Count; c++)
            {
                if (chosen.Contains(c) || chosen.Select((a, j) => Math.Abs((Points[c].Point - Points[a].Point).Length - (pattern[k] - pattern[j]).Length)).Any(d => !(d <= ToleranceFactor))) continue;
                chosen.Add(c);
                Search(type, pattern, chosen, found);
                chosen.RemoveAt(k);
            }
        }

        public List<AdapterSerialize> FindStairsPairs(List<AdapterSerialize> foundAdapters)
        {
            return null;
        }
    }
}
