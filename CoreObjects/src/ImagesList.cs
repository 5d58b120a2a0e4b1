using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// The images of the open project (Image.Index is the list position), their manual points and
    /// the colouring of the cameras that see the selected points.
    /// </summary>
    public class ImagesList : ObservableCollection<Image>
    {
        private static readonly Color[] palette = { Colors.Red, Colors.LimeGreen, Colors.DodgerBlue, Colors.Orange, Colors.Magenta, Colors.Cyan, Colors.Gold, Colors.BlueViolet };

        public ManualPointMasterCollection ManualPointsList = new ManualPointMasterCollection();

        /// <summary>
        /// The project's 3D points, set by the project model. Computed manual points go here, and
        /// their numbers are not given to new manual points.
        /// </summary>
        public Points3DList points3D;

        /// <summary>
        /// Numbers of the manual points created or loaded, so that ComputeManualPoints can drop
        /// the 3D points of deleted ones.
        /// </summary>
        private readonly HashSet<int> manualNumbers = new HashSet<int>();

        /// <summary>
        /// Adds a manual point with the next free number and an unused palette colour, and in
        /// every image a marker at the canvas position (row, column) and an epipolar line.
        /// </summary>
        public void AddManualPoint(double row, double column, double canvasWidth, double canvasHeight)
        {
            int nr = Options.manualPointsStartingNumber;
            while (ManualPointsList.Any(m => m.Nr == nr) || points3D.GetByPointNumber(nr) != null)
                nr++;
            Color colour = palette.Except(ManualPointsList.Select(m => ((SolidColorBrush)m.BackgroundBrush).Color))
                .DefaultIfEmpty(palette[ManualPointsList.Count % palette.Length]).First();

            ManualPointMaster master = new ManualPointMaster(nr, new SolidColorBrush(colour));
            master.PropertyChanged += ManualPointsList.MasterChanged;
            foreach (Image image in this)
            {
                image.ManualPointList.Add(watch(new ManualPoint(master, image, row, column, canvasWidth, canvasHeight)));
                image.EpipolarLineList.Add(new EpipolareLine(master));
            }
            manualNumbers.Add(nr);
            ManualPointsList.Add(master);
        }

        /// <summary>
        /// Computes the 3D points of the manual points moved in at least two oriented images
        /// through the IAdjustPoint plug-in and puts them into points3D under the master's number.
        /// Manual points with fewer moved markers, whose rays did not meet, and deleted ones, lose
        /// their 3D point. Nothing happens
        /// without an available plug-in.
        /// </summary>
        public void ComputeManualPoints()
        {
            Type t = Options.getPlugInClasstype("IAdjustPoint");
            if (t == null)
                return;
            IAdjustPoint adjust = (IAdjustPoint)Activator.CreateInstance(t);
            if (!adjust.IsAvailable)
                return;

            foreach (int nr in manualNumbers.Where(n => !ManualPointsList.Any(m => m.Nr == n)).ToList())
            {
                points3D.Remove(nr);
                manualNumbers.Remove(nr);
            }

            Pt3DList points = new Pt3DList();
            foreach (ManualPointMaster master in ManualPointsList)
            {
                PointThreeD pt = new PointThreeD(0, 0, 0, Count) { Number = master.Nr };
                int moved = 0;
                for (int i = 0; i < Count; i++)
                {
                    ManualPoint mp = this[i].ManualPointList.FirstOrDefault(x => x.Master == master && x.HasBeenMoved);
                    if (mp == null || !this[i].Oriented)
                        continue;
                    pt.observationIndexImage[i] = new Point2D { Row = mp.Row, Column = mp.Column };
                    moved++;
                }
                if (moved > 1)
                    points.Add(pt);
                else
                    points3D.Remove(master.Nr);
            }
            if (points.Count == 0)
                return;

            adjust.Adjust(points, this.Select(im => (ICameraParametersAndPosition)new CameraParametersAndPosition(im)).ToList(), false);

            foreach (PointThreeD pt in points)
            {
                points3D.Remove(pt.Number);
                if (!pt.Used)
                    continue;
                Points3DSerializable serializable = new Points3DSerializable { HomogenousMatrix = Matrix3D.Identity, Number = pt.Number };
                serializable.HomogenousMatrix.OffsetX = pt.Pt.X;
                serializable.HomogenousMatrix.OffsetY = pt.Pt.Y;
                serializable.HomogenousMatrix.OffsetZ = pt.Pt.Z;
                points3D.Add(new Points3D(serializable, points3D.ShowAdvancedQualityParameters, points3D.Canvas3D != null && points3D.Canvas2D != null, points3D));
            }
        }

        /// <summary>
        /// Recomputes the 3D points each time the user has dragged the marker.
        /// </summary>
        private ManualPoint watch(ManualPoint marker)
        {
            marker.DragCompleted += (sender, e) => ComputeManualPoints();
            return marker;
        }

        /// <summary>
        /// Projects p into the image with pose m and camera parameters camera through the
        /// IReproject plug-in. Without the plug-in row and col are 0 and the result is false.
        /// </summary>
        public static bool ReprojectPoint(Matrix3D m, double[] camera, Point3D p, out double row, out double col)
        {
            Type t = Options.getPlugInClasstype("IReproject");
            if (t == null)
            {
                row = col = 0;
                return false;
            }
            return ((IReproject)Activator.CreateInstance(t)).ReprojectPoint(m, camera, p, out row, out col);
        }

        /// <summary>
        /// Handler of a point's selection change: recolours the cameras for the list's selection.
        /// </summary>
        public void RefreshCameras(Points3DList list, Points3D point)
        {
            UpdateCameraColor(list);
        }

        /// <summary>
        /// Marks the cameras that see any selected point of list.
        /// </summary>
        public void UpdateCameraColor(Points3DList list)
        {
            List<int> selected = list.SelectedPointNumbers;
            foreach (Image image in this)
                image.CameraOnOff(selected);
        }

        /// <summary>
        /// Rebuilds the manual points after the list has been filled from saved images;
        /// serialized[i] belongs to this[i]. Images without a saved marker of a manual point get
        /// an unmoved one in their centre.
        /// </summary>
        public void LoadManualPoints(IList<ImageSerialize> serialized)
        {
            foreach (ManualPointMaster master in ManualPointsList)
                master.PropertyChanged -= ManualPointsList.MasterChanged;
            ManualPointsList.Clear();
            manualNumbers.Clear();

            for (int i = 0; i < Count; i++)
            {
                foreach (ManualPointSerialize saved in serialized[i].ManualPointList)
                {
                    ManualPointMaster master = ManualPointsList.FirstOrDefault(m => m.Nr == saved.Nr);
                    if (master == null)
                    {
                        master = new ManualPointMaster(saved.Nr, new SolidColorBrush(saved.backgroundColor));
                        master.PropertyChanged += ManualPointsList.MasterChanged;
                        manualNumbers.Add(saved.Nr);
                        ManualPointsList.Add(master);
                    }
                    this[i].ManualPointList.Add(watch(new ManualPoint(master, this[i], saved)));
                }
            }

            foreach (ManualPointMaster master in ManualPointsList)
            {
                foreach (Image image in this)
                {
                    if (!image.ManualPointList.Any(x => x.Master == master))
                        image.ManualPointList.Add(watch(new ManualPoint(master, image, new ManualPointSerialize { Row = image.Height / 2.0, Column = image.Width / 2.0 })));
                    image.EpipolarLineList.Add(new EpipolareLine(master));
                }
            }
        }
    }
}
