using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;

using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// One captured photo. It holds its 2D detections, its orientation as a homogeneous matrix
    /// (rotation in M11..M33, position in the offsets), its 3D camera model, and its manual points
    /// and epipolar lines. In this code only IsSelected raises PropertyChanged.
    /// </summary>
    public class Image : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="info"></param>
        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// This event is raised by the OnPropertyChanged method.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        public bool IsSelected
        {
            get { return selected; }
            set
            {
                selected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Points2D visible in this picture
        /// </summary>
        public List<Points2D> points2DList;

        /// <summary>
        /// 3D point data
        /// </summary>
        public List<Points3D> used3DPoints;

        /// <summary>
        /// Whether the image orientation is known
        /// </summary>
        public bool Oriented { get; set; }

        /// <summary>
        /// Image width
        /// </summary>
        public int Width { get { return width; } }

        /// <summary>
        /// Image height
        /// </summary>
        public int Height { get { return height; } }

        private int width;
        private int height;

        /// <summary>
        /// Path of the image file. When it is set, the image dimensions are read from the file.
        /// </summary>
        private string pictureName;
        /// <summary>
        /// Only the first frame is used for the size. If the file is missing, width and height keep
        /// their previous values.
        /// </summary>
        public string PictureName
        {
            get { return pictureName; }
            set
            {
                pictureName = value;
                Debug.WriteLine("ImageExists");
                if (File.Exists(pictureName))
                {
                    using (FileStream fileStream = File.OpenRead(pictureName))
                    {
                        Debug.WriteLine("LoadImage");
                        BitmapDecoder JpegDecoder = BitmapDecoder.Create(fileStream, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.Default);
                        width = JpegDecoder.Frames[0].PixelWidth;
                        height = JpegDecoder.Frames[0].PixelHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Time, when the image has been taken
        /// </summary>
        public DateTime AcquisitionDateTime;

        /// <summary>
        /// Identification of cameras, which took a picture
        /// </summary>
        public CameraSerialize cameraID;

        /// <summary>
        /// Homogenous matrix, defining projection of points and lines in this image set
        /// </summary>
        public Matrix3D homogenousMatrix;
        public Int32 NumberRecognizedCoded
        {
            get
            {
                // Only numbers from 1 to 1023 count as coded points.
                return (from x in points2DList where x.RecognizedNumber > 0 && x.RecognizedNumber < Options.reservedPointsStartingNumber select x).Count();
            }
        }
        public Int32 NumberUsedCoded
        {
            get
            {
                return (from x in points2DList where x.UsedNumber > 0 && x.UsedNumber < Options.reservedPointsStartingNumber select x).Count();
            }
        }
        /// <summary>
        /// If picture is in different focal depth than markers
        /// </summary>
        public double DepthRatio { get; set; }

        public int Index { get; }

        #region RotationMatrix
        public double X { get { return homogenousMatrix.OffsetX; } }
        public double Y { get { return homogenousMatrix.OffsetY; } }
        public double Z { get { return homogenousMatrix.OffsetZ; } }
        public double R11 { get { return homogenousMatrix.M11; } }
        public double R12 { get { return homogenousMatrix.M12; } }
        public double R13 { get { return homogenousMatrix.M13; } }
        public double R21 { get { return homogenousMatrix.M21; } }
        public double R22 { get { return homogenousMatrix.M22; } }
        public double R23 { get { return homogenousMatrix.M23; } }
        public double R31 { get { return homogenousMatrix.M31; } }
        public double R32 { get { return homogenousMatrix.M32; } }
        public double R33 { get { return homogenousMatrix.M33; } }
        #endregion

        /// <summary>
        /// Mean standard deviation in X and Y direction of points in this image. max(SDx, SDy)
        /// </summary>
        public double maxDeviation { get; set; }

        public double area { get; set; }

        private bool selected;
        public bool CameraVisible;

        // Camera 3D Model Stuff
        private Brush CameraDefaultBrush;
        private Brush CameraSelectedBrush;
        public Material CameraMaterial;
        private Material CamerasSelectedMaterial;

        public string FileName { get { return System.IO.Path.GetFileName(PictureName); } }
        #endregion
        #region Lists

        public List<ManualPoint> ManualPointList = new List<ManualPoint>();
        public List<EpipolareLine> EpipolarLineList = new List<EpipolareLine>();

        #endregion

        public Image(CameraSerialize _cameraID, DateTime _AcquisitionDateTime, Matrix3D _homogenousMatrix, bool _oriented, string _PictureName, List<Points2D> _p2DList, int _width, int _height, double _depthRatio, int _index, double _area)
        {
            Index = _index;

            UpdateImage(_cameraID, _AcquisitionDateTime, _homogenousMatrix, _oriented, _p2DList, _depthRatio, _area);

            width = _width; // if this is_put at the begining of this method, width may be 0, if image load fails
            height = _height;
            // Assigning through the property opens and decodes the file to get the real size.
            // Assigning the field skips any file access when the stored size is already known.
            if (width == 0 || height == 0)
                PictureName = _PictureName;
            else
                pictureName = _PictureName;
        }

        /// <summary>
        /// The camera model is created only when the image turns oriented and is dropped when
        /// orientation is lost. If it already exists it is kept, so its materials are not reset.
        /// </summary>
        public void UpdateImage(CameraSerialize _cameraID, DateTime _AcquisitionDateTime, Matrix3D _homogenousMatrix, bool _oriented, List<Points2D> _p2DList, double _depthRatio, double _area)
        {
            cameraID = _cameraID;
            AcquisitionDateTime = _AcquisitionDateTime;
            homogenousMatrix = _homogenousMatrix;
            Oriented = _oriented;
            points2DList = _p2DList;
            if (Oriented && Camera == null)
            {
                Camera = new ModelVisual3D();
                setDefaultValue();
            }
            else if (!Oriented && Camera != null)
                Camera = null;
            DepthRatio = _depthRatio;
            area = _area;
        }

        private void setDefaultValue()
        {
            CameraDefaultBrush = new SolidColorBrush(Colors.LightGray);
            CameraSelectedBrush = new SolidColorBrush(Colors.Blue);
            CameraDefaultBrush.Opacity = 0.5;
            CameraSelectedBrush.Opacity = 0.5;

            CameraMaterial = new DiffuseMaterial(CameraDefaultBrush);
            CamerasSelectedMaterial = new DiffuseMaterial(CameraSelectedBrush);
            ((DiffuseMaterial)CameraMaterial).Color = Colors.LightGray;
            ((DiffuseMaterial)CamerasSelectedMaterial).Color = Colors.Blue;
        }

        // turning camera on and off......
        public void CameraOnOff(List<int> selected)
        {
            // Images that are not oriented have no camera model. A null selection gives the
            // default material, and a hidden camera gets no material so it does not render.
            if (!Oriented)
                return;
            if (CameraVisible)
            {
                ((GeometryModel3D)Camera.Content).Material = (selected != null && points2DList.Any(x => selected.Contains(x.UsedNumber))) ? CamerasSelectedMaterial : CameraMaterial;
            }
            else
            {
                if (((GeometryModel3D)Camera?.Content)?.Material != null)
                    ((GeometryModel3D)Camera.Content).Material = null;
            }
        }

        // turn camera on
        public void SelectCameraFor(int selectedPoint)
        {
            if (!Oriented)
                return;
            // This only ever highlights a camera. Resetting the other cameras is left to
            // CameraOnOff.
            if (CameraVisible)
                if (points2DList.Any(x => selectedPoint == x.UsedNumber))
                    ((GeometryModel3D)Camera.Content).Material = CamerasSelectedMaterial;
        }

        public ModelVisual3D Camera { get; set; }

        public void CameraTransform()
        {
            if (Camera != null)
                if (Oriented)
                    Camera.Transform = new MatrixTransform3D(homogenousMatrix);
        }

        public ImageSerialize getSerialize()
        {
            ImageSerialize imageSerialize = new ImageSerialize();
            imageSerialize.AcquisitionDateTime = AcquisitionDateTime;
            imageSerialize.CameraID = cameraID;
            imageSerialize.HomogenousMatrix = homogenousMatrix;
            imageSerialize.Oriented = Oriented;
            imageSerialize.PictureName = PictureName;
            imageSerialize.Points2DList = new List<Points2DSerialize>();
            // The size is saved so that the constructor can skip decoding the file on the next
            // load.
            imageSerialize.Width = width;
            imageSerialize.Height = height;
            foreach (Points2D p2D in points2DList)
            {
                Points2DSerialize p2DSerialize = new Points2DSerialize();
                p2DSerialize.RecognizedNumber = p2D.RecognizedNumber;
                p2DSerialize.Column = p2D.Column;
                p2DSerialize.Row = p2D.Row;
                p2DSerialize.Angle = p2D.Angle;
                p2DSerialize.RadiusA = p2D.RadiusA;
                p2DSerialize.RadiusB = p2D.RadiusB;
                p2DSerialize.Residuum = p2D.Residuum;
                p2DSerialize.UsedNumber = p2D.UsedNumber;
                p2DSerialize.Overexposed = p2D.blinks;
                imageSerialize.Points2DList.Add(p2DSerialize);
            }
            imageSerialize.ManualPointList = new List<ManualPointSerialize>();
            foreach (ManualPoint p2D in ManualPointList)
                imageSerialize.ManualPointList.Add(p2D.getSerialize());
            return imageSerialize;
        }

        /// <summary>
        /// Builds one row: name; X; Y; Z; R11..R33; Oriented; three angles in degrees. Every field,
        /// including the last, ends with ';', and numbers are written with '.' as the decimal
        /// separator.
        /// </summary>
        public string csvString()
        {
            string retVal = PictureName + ";";

            retVal += X.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            retVal += Y.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            retVal += Z.ToString(new System.Globalization.CultureInfo("en-US")) + ";";

            retVal += R11.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            retVal += R12.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            retVal += R13.ToString(new System.Globalization.CultureInfo("en-US")) + ";";

            retVal += R21.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            retVal += R22.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            retVal += R23.ToString(new System.Globalization.CultureInfo("en-US")) + ";";

            retVal += R31.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            retVal += R32.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            retVal += R33.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            retVal += Oriented.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            double x, y, z; // heading, attitude, bank
            double m31 = R31, m32 = R32, m33 = R33, m21 = R21, m11 = R11, m23 = R23, m22 = R22;

            double angle_x, angle_y, angle_z;
            // When D is below 1e-8, the first two angles can no longer be separated. In that case
            // z is fixed at 0 and x is taken from m23 and m22. For example, m11=0.6, m21=0.8,
            // m31=0 gives D=1, y=0 and z=atan2(0.8,0.6)≈53.13°.
            double D = Math.Sqrt(m11 * m11 + m21 * m21);
            bool cy = (D < 0.00000001);

            if (!cy)
            {
                x = Math.Atan2(m32, m33);
                y = Math.Atan2(m31, D);
                z = Math.Atan2(m21, m11);
            }
            else
            { // Gimbal lock
                x = Math.Atan2(m23, m22);
                y = Math.Atan2(m31, D);
                z = 0;
            }

            // The x and z angles are written with their signs flipped and y is not, so the example
            // above exports z as -53.13.
            angle_x = -x * 180 / Math.PI;
            angle_y = y * 180 / Math.PI;
            angle_z = -z * 180 / Math.PI;

            retVal += angle_x.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            retVal += angle_y.ToString(new System.Globalization.CultureInfo("en-US")) + ";";
            retVal += angle_z.ToString(new System.Globalization.CultureInfo("en-US")) + ";";

            return retVal;
        }

        /// <summary>
        /// The epipolare line in the input image is determined by three points: the optical center of the input camera, the detection point and the optical center of the current camera.
        /// </summary>
        /// <param name="_mp"></param>
        /// <param name="_im"></param>
        /// <param name="epi"></param>
        public void calcEpipolarLine(ManualPoint _mp, Image _im, EpipolareLine epi)
        {
            // if this (this image) is selected in the Image panel, do nothing
            // epipolar line is not in this image
            if (_im == this)
                return;

            Vector3D Pinput = new Vector3D(_im.X, _im.Y, _im.Z);
            Vector3D Pthis = new Vector3D(X, Y, Z);
            // This is the direction of the clicked pixel in the input camera's frame. Column and
            // row are offset by the input camera's cameraID.x and cameraID.y, and its cameraID.z
            // is the third component.
            Vector3D gForClick = new Vector3D(_mp.Column - _im.cameraID.x, _mp.Row - _im.cameraID.y, _im.cameraID.z);

            Matrix3D testedOriMat = _im.homogenousMatrix; // this is the propper orientation matrix
            // Multiplying a Vector3D by a Matrix3D applies only the rotation part. So g is a point
            // on the viewing ray from the input camera's position.
            Vector3D g = Vector3D.Add(Pinput, Vector3D.Multiply(gForClick, testedOriMat));

            // inverse of "this" image orientation matrix
            Matrix3D M = this.homogenousMatrix;
            // Matrix3D is a struct, so this inverts a copy and homogenousMatrix itself is
            // unchanged. Invert throws if the matrix is singular.
            M.Invert();

            Point3D D = new Point3D(cameraID.x, cameraID.y, cameraID.z);

            // projection from the point "click" to "this" image
            Vector3D g2prime = Vector3D.Subtract(g, Pthis);
            // The point is projected by dividing by its third rotated component. A denominator of
            // 0 gives an infinite or NaN coordinate.
            double Xp = D.X + (D.Z * (M.M11 * g2prime.X + M.M21 * g2prime.Y + M.M31 * g2prime.Z)) / (M.M13 * g2prime.X + M.M23 * g2prime.Y + M.M33 * g2prime.Z);
            double Yp = D.Y + (D.Z * (M.M12 * g2prime.X + M.M22 * g2prime.Y + M.M32 * g2prime.Z)) / (M.M13 * g2prime.X + M.M23 * g2prime.Y + M.M33 * g2prime.Z);
            epi.ManualPointProjection2D = new Vector(Xp, Yp);

            // projection from the point "input image" optical center to "this" image
            g2prime = Vector3D.Subtract(Pinput, Pthis);
            Xp = D.X + (D.Z * (M.M11 * g2prime.X + M.M21 * g2prime.Y + M.M31 * g2prime.Z)) / (M.M13 * g2prime.X + M.M23 * g2prime.Y + M.M33 * g2prime.Z);
            Yp = D.Y + (D.Z * (M.M12 * g2prime.X + M.M22 * g2prime.Y + M.M32 * g2prime.Z)) / (M.M13 * g2prime.X + M.M23 * g2prime.Y + M.M33 * g2prime.Z);
            epi.CenterProjection2D = new Vector(Xp, Yp);

            Vector smallerX, greaterX;
            // The two points are ordered by X so that the slope and intercept are measured from
            // left to right.
            if (epi.ManualPointProjection2D.X < epi.CenterProjection2D.X)
            {
                smallerX = epi.ManualPointProjection2D;
                greaterX = epi.CenterProjection2D;
            }
            else
            {
                smallerX = epi.CenterProjection2D;
                greaterX = epi.ManualPointProjection2D;
            }

            // line parameters (in image space) - y = t * x + x0
            double t;
            // Equal X would divide by zero, so the slope is set to 0 in that case.
            if (greaterX.X != smallerX.X)
                t = (greaterX.Y - smallerX.Y) / (greaterX.X - smallerX.X);
            else
                t = 0;
            // For example, the points (100,50) and (300,150) give t=0.5 and x0=0.
            double x0 = smallerX.Y - t * smallerX.X;

            // prepare parametres for epipolar drawing
            double xs = 0, ys = 0, xe = 0, ye = 0;

            // for making place for the number a bit further
            Vector translation = default(Vector);
            // With t=0.5, x0=-500, Width=4000 and Height=3000, the start moves from (0,-500) to
            // (1000,0) and the end is (4000,1500). The label offset of 50 is in image pixels and
            // is scaled to the canvas together with the line.
            if (t > 0) // starts "nearer"(lower Y) than ends
            {// x=0
                xs = 0;
                ys = x0;
                // y = Width
                xe = Width;
                ye = t * xe + x0;

                translation = new Vector(xs, ys - 50);

                if (x0 < 0)
                {
                    xs = -x0 / t;
                    ys = 0;
                    translation = new Vector(xs - 50, ys);
                }
                if (ye > Height)
                {
                    xe = (Height - x0) / t;
                    ye = Height;
                }
            }
            else if (t < 0)
            {
                // Here the line crosses the left edge below the image, so the start is moved onto
                // the row y=Height.
                if (x0 > Height)
                {
                    // ys -> in upper half (by greater X)
                    xs = (Height - x0) / t;
                    ys = Height;
                    // ye, xe -> in upper left corner
                    xe = Width;
                    ye = t * xe + x0;

                    translation = new Vector(xs - 50, ys - 50);

                    if (ye < 0)
                    {
                        xe = -x0 / t;
                        ye = 0;
                    }
                }
                else // x0 < Height
                {
                    xs = 0;
                    ys = x0;
                    xe = Width;
                    ye = t * xe + x0;
                    translation = new Vector(xs + 50, ys);
                    if (ye < 0)
                    {
                        xe = -x0 / t;
                        ye = 0;
                    }
                }

                //t negative
                // xe, ye in lower right corner
                // especially for horizontal images, ys,xs can be largely out of the boundaries, (more than Height)
            }

            Vector screenStart;
            Vector screenEnd;
            Vector textShift;

            // Line ends are computed in image pixels and converted to canvas space using the
            // canvas size stored on the manual point.
            screenStart = computeCanvasSpaceCoordinates(_mp.CanvHeight, _mp.CanvWidth, xs, ys);
            screenEnd = computeCanvasSpaceCoordinates(_mp.CanvHeight, _mp.CanvWidth, xe, ye);
            textShift = computeCanvasSpaceCoordinates(_mp.CanvHeight, _mp.CanvWidth, translation.X, translation.Y);

            // save the line
            epi.printedLine = new Line
            {
                X1 = screenStart.X,
                X2 = screenEnd.X,
                Y1 = screenStart.Y,
                Y2 = screenEnd.Y,
                Stroke = _mp.Master.BackgroundBrush,
                StrokeThickness = 2
            };
            epi.isCalculated = true;

            // Manual points of the same numbered point that the user has not moved are placed at
            // the midpoint of the drawn segment.
            foreach (ManualPoint mp in this.ManualPointList)
            {
                // replace location if it has not been replaced by user before and if it's on the same point
                if (!mp.HasBeenMoved && mp.Master.Nr == _mp.Master.Nr)
                {
                    Vector newlocation = Vector.Add(screenStart, screenEnd);
                    mp.Move(newlocation.X / 2, newlocation.Y / 2, false);
                }
            }

            // shift the label, so it is on the line
            epi.NumberTextBlock.RenderTransform = new TranslateTransform() { X = textShift.X, Y = textShift.Y };
        }

        /// <summary>
        /// The image is fitted into the canvas keeping its aspect ratio and centred along the spare
        /// axis. For a canvas of width 800 and height 400 with a 4000x3000 image, the scale follows
        /// the height: the displayed width is 533.3 and the left margin is 133.3. So (2000,1500)
        /// maps to (400,200).
        /// </summary>
        private Vector computeCanvasSpaceCoordinates(double _height, double _width, double column, double row)
        {
            double _ratio = _width / _height;
            double _realWidth_px = width;
            double _realHeight_px = height;
            double _realRatio = _realWidth_px / _realHeight_px;

            double retX, retY;

            // scaled by Height
            if (_ratio > _realRatio)
            {
                // offset x by empty space + normalise column
                retX = (_width - (_realRatio * _height)) / 2 + (column / _realWidth_px) * _realRatio * _height;
                // normalise row
                retY = row * _height / _realHeight_px;
            }
            else // scaled by width
            {
                //normalise column
                retX = column * _width / _realWidth_px;
                // offset row by empty space + normalise row
                retY = (_height - (1 / _realRatio) * _width) / 2 + (row / _realHeight_px) * (1 / _realRatio) * _width;
            }

            return new Vector(retX, retY);
        }

    }
}
