/*
 * Loads triangles from ASCII STL text, either from a file on disk or, for the name "camera", from
 * an embedded resource. load runs the reading on a separate thread and waits for it. The face
 * list, file name and error flag travel through one loadSTL_obj, and the thread fills the list in
 * place. Both readers look for a facet normal line followed by outer loop and three vertex lines.
 * Coordinates are parsed with getSTLPoint, and only facets whose normal has nonzero length are
 * kept. A failed read makes load return null, while a missing file yields an empty list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Windows.Media.Media3D;
using CoreObjects.Properties;
using System.Threading;
using Microsoft.WindowsAPICodePack.Taskbar;
using SharedDataStructures;

namespace CoreObjects
{
    class LoaderSTL
    {
        /// <summary>
        /// Carries the list to fill, the name to read and the error flag between load and the
        /// worker thread. load reads error only after Join, by which time the thread has finished
        /// writing it.
        /// </summary>
        private class loadSTL_obj
        {
            public List<IFace> faces;
            public string filename;
            public int percentsize;
            public bool error;

            public loadSTL_obj(List<IFace> f, string fn, int perc)
            {
                faces = f;
                filename = fn;
                percentsize = perc;
                error = false;
            }
        }
        

        public static List<IFace> load(string filename, bool showWaitDialog = false)
        {

            int fileSize = showWaitDialog && File.Exists(filename) ? (int)new FileInfo(filename).Length : 0;

            List<IFace> faces = new List<IFace>(100000);

            Thread t = new Thread(loadSTL_threading);
            loadSTL_obj obj = new loadSTL_obj(faces, filename, fileSize / 100);
            t.Start(obj);

            // Join blocks the caller until the worker ends, so load returns only a completely read
            // list.
            t.Join();

            if (obj.error)
                return null;

            // A missing file leaves error false and the list empty, so load returns an empty list
            // rather than null.
            return faces;
        }

        static void loadSTL_threading(object obj)
        {
            List<IFace> faces = ((loadSTL_obj)obj).faces;
            string filename = ((loadSTL_obj)obj).filename;
            CultureInfo culture = new CultureInfo("en-US");

            // The special name is matched before the file-exists check, so a real file named
            // "camera" is never read. A read that throws sets error.
            try
            {
                if (filename == "camera")
                    readSTLCamera(faces);
                else
                {
                    if (File.Exists(filename))
                        readSTLFile(faces, filename, culture);
                }
            }
            catch (Exception)
            {
                ((loadSTL_obj)obj).error = true;
            }
        }
        static void readSTLCamera(List<IFace> faces)
        {
            string line;
            IFace face;
            char[] chr = { ' ' };
            int index = 0;
            // The resource bytes are decoded as ASCII and split on newline. A trailing carriage
            // return stays on each line but counts as white space when numbers are parsed.
            string text = ASCIIEncoding.ASCII.GetString(Resources.camera);
            string[] textT = text.Split('\n');
            while (index < textT.Length)
            {
                face = new Face();
                //Get first line
                line = textT[index];
                if (line.Contains("facet normal"))
                {
                    line = line.Replace("facet normal", "");
                }
                else
                {
                    index++;
                    continue;
                }
                // The normal is read from the facet line as a point and converted to a vector.
                face.Normal = (Vector3D)getSTLPoint(line);

                //Get outer loop
                index++;
                // After a mismatch, index moves past the failing line, so that line is not checked
                // again as a facet start. A facet cut short at the end of the text indexes past
                // the array and throws, which marks the load as failed.
                if ((line = textT[index]) == null) { index++; continue; }
                if (!line.Contains("outer loop")) { index++; continue; }

                //Get point 1
                index++;
                if ((line = textT[index]) == null) { index++; continue; }
                if (!line.Contains("vertex")) { index++; continue; } line = line.Replace("vertex", "");
                face.Point1 = getSTLPoint(line);

                //Get point 2
                index++;
                if ((line = textT[index]) == null) { index++; continue; }
                if (!line.Contains("vertex")) { index++; continue; } line = line.Replace("vertex", "");
                face.Point2 = getSTLPoint(line);

                //Get point 3
                index++;
                if ((line = textT[index]) == null) { index++; continue; }
                if (!line.Contains("vertex")) { index++; continue; } line = line.Replace("vertex", "");
                face.Point3 = getSTLPoint(line);
                // Facets with a zero-length normal are dropped, and calcMaxSideLength runs before
                // a face is stored.
                if (face.Normal.Length > 0)
                {
                    face.calcMaxSideLength();
                    faces.Add(face);
                }

                index++;
            }
        }
        static void readSTLFile(List<IFace> faces, string filename, CultureInfo culture)
        {
            // The file is read once in full just to count its lines, which gives the total for the
            // taskbar progress bar.
            int linecount = File.ReadAllLines(filename).Count();
            int it = 0;
            string line;
            using (StreamReader sr = new StreamReader(filename))
            {
                TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Normal);
                while ((line = sr.ReadLine()) != null)
                {
                    // it counts every line read, including ones that fail a check, so progress
                    // follows the position in the file.
                    it++;
                    IFace face = new Face();
                    //Get first line
                    if (line.Contains("facet normal"))
                    {
                        line = line.Replace("facet normal", "");
                    }
                    else
                        continue;
                    face.Normal = (Vector3D)getSTLPoint(line);

                    //Get outer loop
                    if ((line = sr.ReadLine()) == null) continue;
                    it++;
                    // A failed check drops the facet and returns to searching. The failing line is
                    // already consumed and is not checked as a new facet start.
                    if (!line.Contains("outer loop")) continue;

                    //Get point 1
                    if ((line = sr.ReadLine()) == null) continue;
                    it++;
                    if (!line.Contains("vertex")) continue; line = line.Replace("vertex", "");
                    face.Point1 = getSTLPoint(line);

                    //Get point 2
                    if ((line = sr.ReadLine()) == null) continue;
                    it++;
                    if (!line.Contains("vertex")) continue; line = line.Replace("vertex", "");
                    face.Point2 = getSTLPoint(line);

                    //Get point 3
                    if ((line = sr.ReadLine()) == null) continue;
                    it++;
                    if (!line.Contains("vertex")) continue; line = line.Replace("vertex", "");
                    face.Point3 = getSTLPoint(line);
                    if (face.Normal.Length > 0)
                    {
                        face.calcMaxSideLength();
                        faces.Add(face);
                    }
                    // Progress is updated once per facet that reaches its third vertex, not once
                    // per line.
                    TaskbarManager.Instance.SetProgressValue(it, linecount);
                }
                TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.NoProgress);
            }
        }
        static Point3D getSTLPoint(string line)
        {
            int count = 0;
            double val;
            char[] chr = { ' ' };
            CultureInfo culture = new CultureInfo("en-US");
            // Splits on spaces only, dropping empty entries, and takes the first three tokens that
            // parse as numbers. Missing coordinates stay 0, so " 1 2" gives (1, 2, 0).
            string[] items = line.Split(chr, StringSplitOptions.RemoveEmptyEntries);
            Point3D temp = default(Point3D);
            for (int i = 0; i < items.GetLength(0); ++i)
            {
                if (Double.TryParse(items[i], NumberStyles.Float, culture, out val))
                {
                    if (count == 0)
                        temp.X = val;
                    if (count == 1)
                        temp.Y = val;
                    if (count == 2)
                        temp.Z = val;
                    count++;
                }
                if (count > 2)
                {
                    break;
                }
            }

            return temp;
        }
    }
}
