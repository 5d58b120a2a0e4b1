// Stands in for the outside geometry export plug-in (CoreObjects.IExportClass).
using System;
using System.IO;
using System.Linq;
using CoreObjects;

namespace Plugins
{
    /// <summary>
    /// Writes the geometries as a CSV file beside the project file.
    /// </summary>
    public class GeometryExport : IExportClass
    {
        /// <summary>
        /// Writes "&lt;project name&gt;_geometries.csv" into the project file's folder: one line a
        /// shown geometry (";" separated, invariant culture, header line). Hidden geometries and
        /// the points are not written (exportHidden and exportPoints are not used). Nothing without
        /// a file.
        /// </summary>
        public void exportGeometry(string file, GeometryList geometries, Points3DList points, bool exportPoints, bool exportHidden)
        {
            if (string.IsNullOrEmpty(file)) return;
            string path = Path.Combine(Path.GetDirectoryName(file) ?? "", Path.GetFileNameWithoutExtension(file) + "_geometries.csv");
            using (var w = new StreamWriter(path))
            {
                w.WriteLine("Type;Name;Valid;X;Y;Z;NormalX;NormalY;NormalZ;Value;MaxDeviation;MeanDeviation;MinDeviation");
                foreach (Geometry g in geometries.Where(g => !g.IsHidden))
                    w.WriteLine(FormattableString.Invariant($"{g.Type};{g.Name};{g.Valid};{g.BasePoint.X};{g.BasePoint.Y};{g.BasePoint.Z};{g.Normal.X};{g.Normal.Y};{g.Normal.Z};{g.Value};{g.vMaxAbsolutDistance};{g.vMeanAbsolutDistance};{g.vMinAbsolutDistance}"));
            }
        }
    }
}
