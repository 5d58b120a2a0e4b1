/*
 * Builds a FileQuabeBex project from a file on disk and picks the reader by the file's extension.
 * A .quabebex2 file is gunzipped and passed whole to an XmlSerializer. A .csv file becomes a
 * project with one bundle, named after the given path. That bundle's refined bundle holds one
 * point per usable line, kept as an identity-rotation matrix whose offset is the point's X, Y and
 * Z. No state is kept between calls.
 */
using SharedDataStructures;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;

namespace CoreObjects
{
    /// <summary>
    /// Methods, which are used in the Core, which does not have to be included in the main body.
    /// </summary>
    public class HelperMethods
    {
        /// <summary>
        /// Reads a project either from gzip-compressed XML (.quabebex2) or from a plain coordinate
        /// list (.csv). Returns null for any other extension, for a list that yields no points, and
        /// whenever an exception escapes.
        /// </summary>
        public static FileQuabeBex LoadFileQuabeBex(string filename)
        {
            try
            {
                FileQuabeBex file = new FileQuabeBex();

                string returnExtension;
#pragma warning disable 0219

                // Lowercasing lets .CSV or .QuabeBex2 match too. For a null filename, GetExtension
                // returns null and ToLower throws, which the outer catch turns into null.
                switch (Path.GetExtension(filename).ToLower())
                {
                    case ".quabebex2":
                        returnExtension = filename + ".xml";
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(FileQuabeBex));
                        using (FileStream fs = File.OpenRead(filename))
                        {
                            // The streams are nested so the serializer reads decompressed text. If
                            // that text is not a serialized FileQuabeBex, Deserialize throws and
                            // the method returns null.
                            using (GZipStream gzip = new GZipStream(fs, CompressionMode.Decompress))
                            {
                                using (StreamReader decompressionReader = new StreamReader(gzip))
                                {
                                    file = (FileQuabeBex)xmlSerializer.Deserialize(decompressionReader);
                                    gzip.Close();
                                    fs.Close();
                                }
                            }
                        }
                        break;
                    // Of the project built here, only the refined bundle gets points; comparisons
                    // stay empty and the base bundle has none.
                    case ".csv":
                        file.Bundles = new List<BundleSerialize>();
                        BundleSerialize bundle = new BundleSerialize();

                        bundle.Name = filename;
                        file.Bundles.Add(bundle);

                        file.Comparisons = new List<DeformationDataSerialize>();

                        bundle.RefinedBasicBundle = new BasicBundleSerialize();
                        bundle.BaseBundle = new BasicBundleSerialize();

                        List<Points3DSerializable> p3DList = new List<Points3DSerializable>();
                        // Read errors are swallowed here, so a failure partway through keeps the
                        // points already parsed. Only when none were parsed does the method return
                        // null.
                        try
                        {
                            using (StreamReader sr = new StreamReader(filename))
                            {
                                string line;
                                bool start = false;
                                // Holds the same numbers as p3DList, with the same offset, and is
                                // used to drop repeats. The first line with a given number wins.
                                List<int> numbers = new List<int>();
                                while ((line = sr.ReadLine()) != null)
                                {
                                    // Semicolons, spaces and tabs all separate fields, and runs of
                                    // them count as one. Lines with fewer than four fields, such
                                    // as headers or blank lines, are skipped. Only the first four
                                    // fields are read, as number, X, Y and Z; a line where one
                                    // of them is no number is skipped too.
                                    string[] values = line.Split(new char[] { ';', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                                    if (values.Count() < 4)
                                        continue;

                                    double[] value = new double[4];
                                    bool parsed = true;
                                    for (int i = 0; i < 4; i++)
                                        parsed &= double.TryParse(values[i], System.Globalization.NumberStyles.Float, new System.Globalization.CultureInfo("en-US"), out value[i]);
                                    if (!parsed)
                                        continue;

                                    // The cast truncates toward zero: a first field of 2.7 gives
                                    // point 2, and 0.5 gives 0, which the next check skips along
                                    // with negatives.
                                    NumberedPoint3D point3D = new NumberedPoint3D((int)value[0], new System.Windows.Media.Media3D.Point3D(value[1], value[2], value[3]));
                                    if (point3D.Number <= 0)
                                        continue;

                                    // The Matrix3D offset row holds the position, so each point is
                                    // a pure translation with no rotation.
                                    Points3DSerializable p3DS = new Points3DSerializable()
                                    {
                                        Number = point3D.Number,
                                        HomogenousMatrix = new System.Windows.Media.Media3D.Matrix3D(
                                                  1, 0, 0, 0,
                                                  0, 1, 0, 0,
                                                  0, 0, 1, 0,
                                                  point3D.Point.X, point3D.Point.Y, point3D.Point.Z, 1)
                                    };
                                    // Once the offset is active, each new number is shifted before
                                    // the duplicate check, so it is compared against the shifted
                                    // numbers.
                                    if (start)
                                        p3DS.Number += 10000;

                                    if (numbers.Contains(p3DS.Number))
                                        continue;

                                    numbers.Add(p3DS.Number);

                                    p3DList.Add(p3DS);

                                    // Example: lines numbered 5, R and 7, with R in the reserved
                                    // range. First 5 and R are stored; then both are shifted to
                                    // 10005 and R+10000, and 7 is stored as 10007. The range test
                                    // uses the unshifted number and runs only until its first hit.
                                    if (!start)
                                        if ((p3DS.Number >= Options.reservedPointsStartingNumber) &&
                                            (p3DS.Number < Options.geometryEndingPointNumber))
                                        {
                                            start = true;
                                            foreach (Points3DSerializable _p3DS in p3DList)
                                                _p3DS.Number += 10000;
                                            for (int i = 0; i < numbers.Count; i++)
                                                numbers[i] += 10000;
                                        }
                                }
                            }
                        } catch (Exception)
                        {
                        }
                        if (p3DList.Count == 0)
                            return null;
                        bundle.RefinedBasicBundle.Points3DSerializable = p3DList;
                        bundle.Coordinates = new CoordinateSystemSerialize();
                        break;
                    default:
                        return null;
                }
                return file;
            }
            catch
            {
                // Any exception from opening, decompressing or deserializing ends here as null. A
                // missing file and a malformed one therefore give the same result.
                return null;
            }
        }
    }
}
