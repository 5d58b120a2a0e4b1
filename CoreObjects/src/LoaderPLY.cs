/*
 * Reads ASCII PLY files into a triangle list and writes triangle lists back out as ASCII PLY. load
 * first parses the header into plyElement entries. Each entry records an element's line count and
 * its recognised properties in declared order. That order then decides which token on each data
 * line goes where. Vertex lines become plyPoint values and face lines become plyFace index lists.
 * Faces are then fanned into triangles with per-vertex colours, or, when there is no face element,
 * createMesh joins the points by their i and j grid indices. Format errors make load return null,
 * and save writes three unshared vertices per triangle under a header that load accepts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows;
using System.Windows.Media;
using System.Globalization;
using SharedDataStructures;

namespace CoreObjects
{
    class LoaderPLY
    {
        /// <summary>
        /// Describes one header element. It holds how many data lines the element has, and whether
        /// it is the vertex element, the face element or an ignored one. It also holds the
        /// properties in the order their values appear on each data line.
        /// </summary>
        class plyElement
        {
            public enum Type
            {
                vertex, face, other
            }

            /// <summary>
            /// These are the property kinds the reader distinguishes. An unrecognised scalar maps
            /// to other and an unrecognised list to other_list, so their tokens can still be
            /// stepped over.
            /// </summary>
            public enum Propertys
            {
                x, y, z, red, green, blue, i, j, 
                vertex_index,
                other, other_list
            }

            public int      count = 0;
            public Type     type = Type.other;
            public List<Propertys> propertyList = new List<Propertys>();
        }

        /// <summary>
        /// Holds one vertex's values. A property the file does not declare keeps its default of 0,
        /// so an uncoloured vertex reads as black and a vertex without i and j sits at grid cell
        /// (0, 0).
        /// </summary>
        class plyPoint
        {
            public double x = 0;
            public double y = 0;
            public double z = 0;
            public int red = 0;
            public int green = 0;
            public int blue = 0;
            public int i = 0;
            public int j = 0;

            /// <summary>
            /// Builds a new Point3D from x, y and z each time it is read.
            /// </summary>
            public Point3D pt3d {
                get
                {
                    return new Point3D(x, y, z);
                }
            }
        }

        /// <summary>
        /// Holds the vertex indices of one face line in file order; the triangle fan in load later
        /// consumes them.
        /// </summary>
        class plyFace
        {
            public List<int> indexList = new List<int>();
        }

        /// <summary>
        /// Maps a scalar property name to its kind. Matching is exact and case-sensitive, so "X"
        /// counts as other.
        /// </summary>
        static plyElement.Propertys plyNameToProperty(string property)
        {
            switch (property)
            {
                case "x":       return plyElement.Propertys.x;
                case "y":       return plyElement.Propertys.y;
                case "z":       return plyElement.Propertys.z;
                case "red":     return plyElement.Propertys.red;
                case "green":   return plyElement.Propertys.green;
                case "blue":    return plyElement.Propertys.blue;
                case "i":       return plyElement.Propertys.i;
                case "j":       return plyElement.Propertys.j;
                default: return plyElement.Propertys.other;
            }
        }

        /// <summary>
        /// Only a list named vertex_index is recognised; any other list name becomes other_list so
        /// that its items are skipped.
        /// </summary>
        static plyElement.Propertys plyNameToPropertyList(string property)
        {
            switch (property)
            {
                case "vertex_index":
                    return plyElement.Propertys.vertex_index;
                default:
                    return plyElement.Propertys.other_list;
            }
        }

        public static List<IFace> load(string filename, out bool colored)
        {
            // colored is set false first so that it has a defined value on every return path,
            // including the early null returns.
            colored = false;
            // en-US parsing keeps the period as the decimal separator regardless of the machine's
            // locale.
            CultureInfo culture = new CultureInfo("en-US");
            try
            {
                using (StreamReader sr = new StreamReader(filename))
                {
                    //PLY Header
                    if (sr.ReadLine() != "ply" || sr.ReadLine() != "format ascii 1.0") return null;
                    string line;
                    // These hold the index of the vertex and face entries in ElementList, or -1
                    // until their element lines are seen. They also serve to reject a second
                    // vertex or face element.
                    int vertexElementIndex = -1;
                    int faceElementIndex = -1;
                    List<plyFace> faceList = null;
                    List<plyPoint> pointList = null;
                    // This is the kind of the most recent element line. Following property lines
                    // attach to that element; while it is other, including before any element
                    // line, they are checked but not stored.
                    plyElement.Type curType = plyElement.Type.other;
                    List<plyElement> ElementList = new List<plyElement>();
                    // Only these type names are accepted, so a header using sized names such as
                    // float32 or uint8 makes load return null.
                    string[] plyDataTypes = { "char", "uchar", "short", "ushort", "int", "uint", "float", "double" };
                    string[] plyVertexDataTypes = { "x", "y", "z", "red", "green", "blue", "i", "j" };
                    string[] plyFaceDataTypes = { "vertex_index" };

                    // The header loop ends at end_header and returns null if the file ends first.
                    // Lines other than comment, element and property, such as obj_info, are passed
                    // over silently.
                    while (true)
                    {
                        line = sr.ReadLine();
                        if (line == null) return null;
                        if (line == "end_header")
                        {
                            break;
                        }
                        else if (line.StartsWith("comment")) { }
                        else if (line.StartsWith("element "))
                        {
                            // Drops the 8-character "element " prefix, leaving name and count;
                            // e.g. "vertex 8" gives items ["vertex", "8"].
                            line = line.Substring(8);
                            string[] items = split(line);
                            if (items.Length != 2) return null;
                            plyElement el = new plyElement();
                            curType = plyElement.Type.other;
                            if (items[0] == "vertex")
                            {
                                if (vertexElementIndex >= 0) return null;
                                curType = plyElement.Type.vertex;
                                // The index is taken before the Add below, so it equals the index
                                // the new element will have.
                                vertexElementIndex = ElementList.Count;
                            }
                            else if(items[0] == "face")
                            {
                                if (faceElementIndex >= 0) return null;
                                curType = plyElement.Type.face;
                                faceElementIndex = ElementList.Count;
                            }
                            el.type = curType;
                            // A count that is not an integer throws and ends in the catch below; a
                            // negative count is rejected here.
                            el.count = Int32.Parse(items[1], NumberStyles.Integer, culture);
                            if (el.count < 0) return null;
                            ElementList.Add(el);
                        }
                        else if (line.StartsWith("property "))
                        {
                            // Drops "property " and splits the rest. Two tokens are a scalar
                            // (type, name) and four a list (list, count type, item type, name);
                            // any other shape rejects the file.
                            line = line.Substring(9);
                            string[] items = split(line);
                            if (items.Length == 2)
                            {
                                if (!plyDataTypes.Contains(items[0])) return null;
                                if (curType != plyElement.Type.other)
                                    ElementList[ElementList.Count-1].propertyList.Add(plyNameToProperty(items[1]));
                            }
                            else if (items.Length == 4)
                            {
                                // Both the count type and the item type must be known names; for
                                // example "list uchar int vertex_index" passes.
                                if ((items[0] != "list") || !plyDataTypes.Contains(items[1]) || !plyDataTypes.Contains(items[2])) return null;
                                if (curType != plyElement.Type.other)
                                    ElementList[ElementList.Count - 1].propertyList.Add(plyNameToPropertyList(items[3]));
                            }
                            else return null;
                        }
                    }

                    // A file with no vertex element is rejected; a face element is optional.
                    if (vertexElementIndex < 0) return null;
                    // faceList stays null without a face element, which later selects createMesh
                    // instead of the triangle fan.
                    faceList = faceElementIndex < 0 ? null : new List<plyFace>(ElementList[faceElementIndex].count);
                    pointList = new List<plyPoint>(ElementList[vertexElementIndex].count);


                    //Data
                    for (int i = 0; i < ElementList.Count; ++i)
                    {
                        // Data sections are read in the header's element order, so an element
                        // declared first must have its lines first.
                        plyElement el = ElementList[i];

                        if (el.type == plyElement.Type.other)
                        {
                            //Read data but ignore
                            for (int j = 0; j < el.count; ++j)
                            {
                                if ((line = sr.ReadLine()) == null) return null;
                                // A comment line inside the data steps j back so that it does not
                                // count toward the element's lines.
                                if (line.StartsWith("comment")) j--;
                            }
                        }
                        else if (el.type == plyElement.Type.vertex)
                        {
                            for (int j = 0; j < el.count; ++j)
                            {
                                if ((line = sr.ReadLine()) == null) return null;
                                if (line.StartsWith("comment"))
                                {
                                    j--;
                                    continue;
                                }
                                string[] items = split(line);
                                int itemsPointer = 0;
                                plyPoint p = new plyPoint();
                                // Tokens are consumed in declared property order, with
                                // itemsPointer marking the next unread token. Any tokens left over
                                // on the line are ignored.
                                for (int l = 0; l < el.propertyList.Count; ++l)
                                {
                                    // A line with fewer tokens than properties rejects the file. A
                                    // token that is not a number throws in Double.Parse and ends
                                    // in the catch.
                                    if (itemsPointer >= items.Length) return null;
                                    double number = Double.Parse(items[itemsPointer++], NumberStyles.Float, culture);
                                    // Scalar properties mapped to other consume their token but
                                    // have no case here, so their value is dropped.
                                    switch (el.propertyList[l])
                                    {
                                        case plyElement.Propertys.x:
                                            p.x = number;
                                            break;
                                        case plyElement.Propertys.y:
                                            p.y = number;
                                            break;
                                        case plyElement.Propertys.z:
                                            p.z = number;
                                            break;
                                        case plyElement.Propertys.red:
                                            // Colour and grid values are parsed as doubles and
                                            // truncated to int, so 12.7 becomes 12.
                                            p.red = (int)number;
                                            break;
                                        case plyElement.Propertys.green:
                                            p.green = (int)number;
                                            break;
                                        case plyElement.Propertys.blue:
                                            p.blue = (int)number;
                                            break;
                                        case plyElement.Propertys.i:
                                            p.i = (int)number;
                                            break;
                                        case plyElement.Propertys.j:
                                            p.j = (int)number;
                                            break;
                                        case plyElement.Propertys.other_list:
                                            // For an unknown list the parsed value is its item
                                            // count, and the pointer skips that many tokens; e.g.
                                            // "2 5 6" moves past 5 and 6. A negative count, or one
                                            // that runs past the line, rejects the file.
                                            itemsPointer += (int)number;
                                            if (number < 0 || itemsPointer > items.Length)
                                                return null;
                                            break;
                                    }
                                }
                                pointList.Add(p);
                            }
                        }
                        else if (el.type == plyElement.Type.face)
                        {
                            for (int j = 0; j < el.count; ++j)
                            {
                                if ((line = sr.ReadLine()) == null) return null;
                                if (line.StartsWith("comment"))
                                {
                                    j--;
                                    continue;
                                }
                                string[] items = split(line);
                                int itemsPointer = 0;
                                plyFace f = new plyFace();
                                for (int l = 0; l < el.propertyList.Count; ++l)
                                {
                                    if (itemsPointer >= items.Length) return null;
                                    double number = Double.Parse(items[itemsPointer++], NumberStyles.Float, culture);
                                    switch (el.propertyList[l])
                                    {
                                        case plyElement.Propertys.vertex_index:
                                            // A vertex_index list must name at least one vertex.
                                            // The count is truncated to int, and each following
                                            // token is read as one index.
                                            if ((int)number <= 0) return null;
                                            for (int n = 0; n < (int)number; ++n)
                                            {
                                                if (itemsPointer >= items.Length) return null;
                                                // Indices are stored unchecked here. Range checks
                                                // against the vertex count happen only when
                                                // triangles are built, because the vertex element
                                                // may come after the face element in the file.
                                                int number2 = Int32.Parse(items[itemsPointer++], NumberStyles.Number, culture);
                                                f.indexList.Add(number2);
                                            }
                                            break;
                                        case plyElement.Propertys.other_list:
                                            itemsPointer += (int)number;
                                            if (number < 0 || itemsPointer > items.Length)
                                                return null;
                                            break;

                                    }
                                }
                                // faceList is non-null here because this branch runs only for the
                                // face element, whose presence created the list.
                                faceList.Add(f);
                            }
                        }
                    }


                    // After the declared elements, only comment lines and empty lines may remain;
                    // anything else returns null.
                    while ((line = sr.ReadLine()) != null)
                        if (!line.StartsWith("comment") && line != "") return null;

                    List<IFace> localFaceList;

                    if (faceList != null)
                    {
                        localFaceList = new List<IFace>(faceList.Count);

                        for (int i = 0; i < faceList.Count; ++i)
                        {
                            // A face with fewer than three indices rejects the whole file.
                            if (faceList[i].indexList.Count < 3) return null;
                            // This is a fan triangulation: each pass takes indices 0, 1 and 2 and
                            // then removes index 1. A quad [4, 5, 6, 7] gives triangles (4, 5, 6)
                            // and (4, 6, 7), stopping when two indices remain, so the face's index
                            // list is consumed as it goes.
                            while (faceList[i].indexList.Count >= 3)
                            {
                                // Every index must address an existing vertex; one out of range
                                // rejects the file rather than skipping the triangle.
                                if (faceList[i].indexList[0] < 0 || faceList[i].indexList[0] >= pointList.Count ||
                                    faceList[i].indexList[1] < 0 || faceList[i].indexList[1] >= pointList.Count ||
                                    faceList[i].indexList[2] < 0 || faceList[i].indexList[2] >= pointList.Count)
                                    return null;
                                Face face = new Face();
                                plyPoint p = pointList[faceList[i].indexList[0]];
                                face.point1 = new Point3D();
                                face.point1 = p.pt3d;
                                // Colour channels are cast from int to byte, and files without
                                // colour properties give black at every corner.
                                face.color1 = Color.FromRgb((byte)p.red, (byte)p.green, (byte)p.blue);
                                p = pointList[faceList[i].indexList[1]];
                                face.point2 = new Point3D();
                                face.point2 = p.pt3d;
                                face.color2 = Color.FromRgb((byte)p.red, (byte)p.green, (byte)p.blue);
                                p = pointList[faceList[i].indexList[2]];
                                face.point3 = new Point3D();
                                face.point3 = p.pt3d;
                                face.color3 = Color.FromRgb((byte)p.red, (byte)p.green, (byte)p.blue);
                                face.computeNormal();
                                localFaceList.Add(face);
                                faceList[i].indexList.RemoveAt(1);
                            }
                        }
                    }
                    else
                    {
                        // Without a face element, the points are joined by their i and j grid
                        // indices. createMesh may return null, and that null is then what load
                        // returns.
                        localFaceList = createMesh(pointList);
                    }

                    // colored is true when the vertex element declares any of red, green or blue,
                    // whether or not faces were built from them.
                    for (int i = 0; i < ElementList[vertexElementIndex].propertyList.Count; ++i)
                    {
                        if (ElementList[vertexElementIndex].propertyList[i] == plyElement.Propertys.red || ElementList[vertexElementIndex].propertyList[i] == plyElement.Propertys.green || ElementList[vertexElementIndex].propertyList[i] == plyElement.Propertys.blue)
                        {
                            colored = true;
                            break;
                        }
                    }

                    return localFaceList;
                }
            }
            catch (Exception e)
            {
                // Any exception, including parse and file errors, is shown in a message box, and
                // load then returns null.
                System.Windows.Forms.MessageBox.Show(e.Message);
            }

            return null;
        }

        /// <summary>
        /// Builds a triangle surface from points that carry integer grid coordinates i and j. The
        /// bounds of i and j size a 2D map, and each grid cell whose four corners all have points
        /// becomes two triangles. A triangle with any edge of length 20 or more is left out.
        /// </summary>
        static List<IFace> createMesh(List<plyPoint> points)
        {
            int iMin = Int32.MaxValue;
            int iMax = Int32.MinValue;
            int jMin = Int32.MaxValue;
            int jMax = Int32.MinValue;
            foreach (plyPoint p in points)
            {
                iMin = Math.Min(iMin, p.i);
                iMax = Math.Max(iMax, p.i);
                jMin = Math.Min(jMin, p.j);
                jMax = Math.Max(jMax, p.j);
            }
            // Rejects negative indices and grids only one row or column wide. An empty list also
            // ends here because iMax stays below iMin. So does a file without i and j, where every
            // point sits at (0, 0).
            if (iMin < 0 || jMin < 0 || iMax <= iMin || jMax <= jMin)
                return null;

            // The map is indexed from the minimum, so i from 3 to 7 gives 5 columns. Two points
            // with the same i and j leave only the later one in the map.
            plyPoint[,] pointMap = new plyPoint[iMax - iMin + 1, jMax - jMin + 1];
            foreach (plyPoint p in points)
                pointMap[p.i - iMin, p.j - jMin] = p;

            // A capacity of two triangles per grid node bounds the triangle count from above.
            List<IFace> localFaceList = new List<IFace>((iMax - iMin + 1) * (jMax - jMin + 1) * 2);
            // The loops stop one short of the maxima because each cell reaches one step right and
            // one step up.
            for (int j = jMin; j < jMax; ++j)
            {
                for (int i = iMin; i < iMax; ++i)
                {
                    // Corner order is p[0] at (i, j), p[1] at (i+1, j), p[2] at (i, j+1) and p[3]
                    // at (i+1, j+1).
                    plyPoint[] p = { pointMap[i - iMin, j - jMin],
                                    pointMap[i - iMin + 1, j - jMin],
                                    pointMap[i - iMin, j - jMin + 1],
                                    pointMap[i - iMin + 1, j - jMin + 1] };
                    // A cell with any corner missing produces no triangles, leaving a hole where
                    // the grid has a gap.
                    if (p[1] == null || p[3] == null) continue;
                    if (p[2] == null || p[0] == null) continue;
                    // The first triangle is p[0], p[2], p[3] and the second, below, is p[3], p[1],
                    // p[0], so the pair share the p[0]-p[3] diagonal.
                    Face fc = new Face();
                    fc.point1 = p[0].pt3d;
                    fc.color1 = Color.FromRgb((byte)p[0].red, (byte)p[0].green, (byte)p[0].blue);
                    fc.point2 = new Point3D();
                    fc.point2 = p[2].pt3d;
                    fc.color2 = Color.FromRgb((byte)p[2].red, (byte)p[2].green, (byte)p[2].blue);
                    fc.point3 = new Point3D();
                    fc.point3 = p[3].pt3d;
                    fc.color3 = Color.FromRgb((byte)p[3].red, (byte)p[3].green, (byte)p[3].blue);
                    fc.computeNormal();
                    // Each triangle is kept only if all three edges are shorter than 20 units. A
                    // triangle with corners 25 apart is dropped, while its partner may still be
                    // kept.
                    if ((fc.point1 - fc.point2).Length < 20 && (fc.point1 - fc.point3).Length < 20 && (fc.point2 - fc.point3).Length < 20)
                        localFaceList.Add(fc);
                    fc = new Face();
                    fc.point1 = new Point3D();
                    fc.point1 = p[3].pt3d;
                    fc.color1 = Color.FromRgb((byte)p[3].red, (byte)p[3].green, (byte)p[3].blue);
                    fc.point2 = new Point3D();
                    fc.point2 = p[1].pt3d;
                    fc.color2 = Color.FromRgb((byte)p[1].red, (byte)p[1].green, (byte)p[1].blue);
                    fc.point3 = p[0].pt3d;
                    fc.color3 = Color.FromRgb((byte)p[0].red, (byte)p[0].green, (byte)p[0].blue);
                    fc.computeNormal();
                    if ((fc.point1 - fc.point2).Length < 20 && (fc.point1 - fc.point3).Length < 20 && (fc.point2 - fc.point3).Length < 20)
                        localFaceList.Add(fc);
                }
            }
            return localFaceList;
        }

        /// <summary>
        /// Splits on both spaces and tabs and drops empty pieces, so "1\t 2  3" gives ["1", "2",
        /// "3"].
        /// </summary>
        static string[] split(string line)
        {
            string[] items = line.Split(' ');
            List<string> itemsList = new List<string>();
            for (int i = 0; i < items.Length; ++i)
            {
                string[] items2 = items[i].Split('\t');
                for (int j = 0; j < items2.Length; ++j)
                    if (items2[j] != "")
                        itemsList.Add(items2[j]);
            }
            return itemsList.ToArray();
        }

        

        /// <summary>
        /// Writes faces as an ASCII PLY whose header matches what load requires. Every face writes
        /// its own three vertices, none shared, so n faces give 3n vertex lines followed by n face
        /// lines. Colour columns appear only when colored is true. Returns false for a null list or
        /// on any exception.
        /// </summary>
        public static bool save(List<Face> faces, string filename, bool colored)
        {
            if (faces == null) return false;
            try
            {
                // Numbers are written with en-US formatting so that load's en-US parsing reads
                // them back.
                CultureInfo culture = new CultureInfo("en-US");
                using (StreamWriter sw = new StreamWriter(filename))
                {
                    int count = faces.Count;

                    //PLY Header
                    sw.WriteLine("ply");
                    sw.WriteLine("format ascii 1.0");
                    sw.WriteLine("element vertex " + (count * 3));
                    sw.WriteLine("property float x");
                    sw.WriteLine("property float y");
                    sw.WriteLine("property float z");
                    if (colored)
                    {
                        sw.WriteLine("property uchar red");
                        sw.WriteLine("property uchar green");
                        sw.WriteLine("property uchar blue");
                    }
                    sw.WriteLine("element face " + count);
                    sw.WriteLine("property list uchar int vertex_index");
                    sw.WriteLine("end_header");

                    //Data
                    for (int i = 0; i < count; i++)
                    {
                        Face f = faces[i];
                        sw.WriteLine(f.point1.X.ToString(culture) + " " + f.point1.Y.ToString(culture) + " " + f.point1.Z.ToString(culture) + (colored ? " " + f.color1.R + " " + f.color1.G + " " + f.color1.B : ""));
                        sw.WriteLine(f.point2.X.ToString(culture) + " " + f.point2.Y.ToString(culture) + " " + f.point2.Z.ToString(culture) + (colored ? " " + f.color2.R + " " + f.color2.G + " " + f.color2.B : ""));
                        sw.WriteLine(f.point3.X.ToString(culture) + " " + f.point3.Y.ToString(culture) + " " + f.point3.Z.ToString(culture) + (colored ? " " + f.color3.R + " " + f.color3.G + " " + f.color3.B : ""));
                    }
                    // Face i refers to the vertex lines written for it, 3i to 3i+2; for example,
                    // face 2 writes "3 6 7 8".
                    for (int i = 0; i < count; i++)
                        sw.WriteLine("3 " + (i * 3) + " " + (i * 3 + 1) + " " + (i * 3 + 2));
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

    }
}
