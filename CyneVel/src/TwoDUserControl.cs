/*
 * Shows one entry of the images list on canvPicture and lays over it a cross for each of its 2D
 * points, deformation arrows or boxes for 3D points that carry a deformation vector, a small axis
 * cross, and manual-point markers with epipolar lines. A host sets parentForm, images, points3D
 * and pictureNumber and then calls UpdateContent, which clears both canvases and rebuilds
 * background, crosses, arrows and axis cross before canvasSizeRedraw moves everything to its
 * scaled place. Panning and zooming change only canvPicture.Margin. Paging rebuilds through
 * refreshContent, print_Click renders BMP files, and edits raise NeedToSaveEvent.
 */
using System.Windows.Controls;

namespace CyneVel
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;


    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using CoreObjects;
    using System;
    using System.Windows.Media.Media3D;
    using System.IO;
    using System.Globalization;
    using System.Threading;
    using Properties;

    /// <summary>
    /// Interaction logic for TwoDControl.xaml
    /// </summary>
    public partial class TwoDUserControl : UserControl, INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// Raised with true after crosses are renumbered and after a manual point is added,
        /// deleted, reset or dragged; OnNeedToSaveEvent skips the call when no handler is attached.
        /// </summary>
        public event NeedToSaveEventHandler NeedToSaveEvent;
        protected virtual void OnNeedToSaveEvent(bool _needToSave)
        {
            if(NeedToSaveEvent!=null) NeedToSaveEvent(_needToSave);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string info)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        #region Public fields

        /// <summary>
        /// Window whose Text becomes the title; DrawBackground writes it on every background draw,
        /// so it must be set before UpdateContent runs.
        /// </summary>
        public TwoDSituation parentForm;
        /// <summary>
        /// Every image of the project together with the shared ManualPointsList; pictureNumber
        /// selects the one shown, and several loops here deliberately walk all images, for example
        /// to resize markers or delete a manual point everywhere.
        /// </summary>
        public ImagesList images;
        /// <summary>
        /// 3D points looked up by number; a point only gets an arrow when it is measured in the
        /// current image and its DeformationVector3D has a value.
        /// </summary>
        public Points3DList points3D;

        /// <summary>
        /// One Cross per entry of the current image's points2DList, in the same order;
        /// writeBackPointNumber2D copies numbers back by that shared index, so the two must stay
        /// aligned.
        /// </summary>
        public Cross[] pointObject;
        /// <summary>
        /// Index into images. DrawBackground returns early when it is out of range, but the other
        /// drawing methods index images with it directly and assume it is valid.
        /// </summary>
        public int pictureNumber;

        #endregion

        #region Private fields

        /// <summary>
        /// Decoded picture, or a gray placeholder; it is frozen once drawn, so a contrast change
        /// rebuilds it from the file instead of editing it.
        /// </summary>
        private WriteableBitmap bgr;
        private ImageBrush backgroundBrush;

        /// <summary>
        /// Last pointer position in twoDGrid coordinates. A left drag pans by the distance since
        /// the previous move and then resets it; a right drag resets it only after a step longer
        /// than 50 units.
        /// </summary>
        private Point start = new Point(0, 0);

        /// <summary>
        /// Set from DateTime.Now.Ticks (100 ns units) in mouseDown and compared with
        /// doubleClickTime in mouseMove.
        /// </summary>
        private long mouseDownTime;
        private long doubleClickTime;

        /// <summary>
        /// Index 0 to 4 into useVector, max2DLength and max3DLength; arrowDirection_ValueChanged
        /// labels them xyz, x, y, z and Box, and 4 switches from arrows to deformation boxes.
        /// </summary>
        private int arrowDirection;

        /// <summary>
        /// drawArrows adds one arrow and one box per point in the same loop, so index k refers to
        /// the same point in both lists; canvasSizeRedraw and mouseMove use defoBoxes[k] together
        /// with arrows[k].
        /// </summary>
        private List<Arrow2D> arrows = new List<Arrow2D>();
        private List<deformationBox> defoBoxes = new List<deformationBox>();
        /// <summary>
        /// The longest projected arrow of a direction is scaled to this length; wheelAction also
        /// reuses the value as its zoom-out step.
        /// </summary>
        const double defaultArrowLength = 0.1;
        /// <summary>
        /// After computeMaxArrowLengths this holds a scale factor per direction, defaultArrowLength
        /// divided by the longest 2D projection (0 when there is none), not the length itself;
        /// max3DLength holds the longest masked 3D length and sets the color bar ticks and arrow
        /// colors.
        /// </summary>
        double[] max2DLength = new double[5];
        double[] max3DLength = new double[5];

        /// <summary>
        /// Margins of canvPicture accumulated by wheel, left drag and right drag; a double-click or
        /// resetHandler sets all four back to zero.
        /// </summary>
        private double top;
        private double left;
        private double right;
        private double bottom;

        /// <summary>
        /// Flipped by contrastHandler; DrawBackground stretches the histogram only while it is
        /// true.
        /// </summary>
        private bool adjustContrast;

        /// <summary>
        /// Backing field of IsCompareImage, which changes only the status toolbar; the drawing code
        /// checks the public comparePicture field instead.
        /// </summary>
        private bool _isCompareImage;

        public bool comparePicture;

        /// <summary>
        /// Passed to every cross by updateBlink after each rebuild.
        /// </summary>
        private bool showBlink = true;

        /// <summary>
        /// Axis arrows built by drawCoordinateCross; they stay null until the first successful
        /// reprojection, and redrawCoordinateCross draws only when all three exist.
        /// </summary>
        private Arrow2D xArrow;
        private Arrow2D yArrow;
        private Arrow2D zArrow;
        #endregion

        #region Constructor

        /// <summary>
        /// Only the double-click handler is attached in code here.
        /// </summary>
        public TwoDUserControl()
        {
            InitializeComponent();
            MouseDoubleClick += mouseDouble;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The order matters: drawPoints must build pointObject before updateBlink and
        /// canvasSizeRedraw use it, and clearing canvPicture first detaches this view's
        /// manual-point thumbs so drawManualPoints finds them free. With drawBackground false the
        /// current background brush is kept.
        /// </summary>
        public void UpdateContent(bool drawBackground = true)
        {
            canvPicture.Children.Clear();
            canvCompleteScreen.Children.Clear();

            if(drawBackground)
            {
                DrawBackground();
            }
            drawPoints();
            drawArrows();
            drawCoordinateCross();
            updateBlink();
            // The button is only ever hidden here; while manual points are on, its visibility is
            // left as it is.
            if(!images.ManualPointsList.ManualPointsOn)
            {
                this.ManualPointsButton.Visibility = Visibility.Hidden;
            }
            // The tree lists the manual points with the images below each, so that its
            // SelectedItem is the ManualPointMaster or Image itself; the children bind to the
            // tree's DataContext.
            manualPointsTreeView.DataContext = images;
            manualPointsTreeView.ItemsSource = images.ManualPointsList;

            // complete redraw nach run
            canvasSizeRedraw(new Size(canvPicture.ActualWidth, canvPicture.ActualHeight));
        }

        /// <summary>
        /// The world origin and the three unit points are reprojected only to confirm that the
        /// camera model maps them; each 2D difference is normalized, so the length passed on is 1,
        /// and the arrow's direction comes from the rotation rows R1 and R2 instead.
        /// </summary>
        private void drawCoordinateCross()
        {
            double homX;
            double homY;

            // Parameter order expected by ImagesList.ReprojectPoint: position x, y, z, then A1 to
            // A3, B1, B2, C1, C2 of the camera. drawManualPoints builds the same array.
            double[] parametersArray = new[] { images[pictureNumber].cameraID.x,images[pictureNumber].cameraID.y, images[pictureNumber].cameraID.z,
                                             images[pictureNumber].cameraID.A1,images[pictureNumber].cameraID.A2,images[pictureNumber].cameraID.A3,
                                             images[pictureNumber].cameraID.B1,images[pictureNumber].cameraID.B2,
                                             images[pictureNumber].cameraID.C1,images[pictureNumber].cameraID.C2};
            // The row comes back through the first out argument and the column through the second;
            // if the origin cannot be reprojected, no axis arrow is built and earlier arrows stay
            // as they are.
            if(ImagesList.ReprojectPoint(images[pictureNumber].homogenousMatrix, parametersArray, new Point3D(0.0, 0.0, 0.0), out homY, out homX))
            {
                // Bottom-right corner of canvPicture in canvCompleteScreen coordinates, used as
                // the first anchor; redrawCoordinateCross then moves the arrows to a fixed place.
                Point globalPoint = canvPicture.TranslatePoint(new Point(canvPicture.ActualWidth, canvPicture.ActualHeight), canvCompleteScreen);


                double homX2;
                double homY2;
                Vector3D r1 = new Vector3D(images[pictureNumber].R11, images[pictureNumber].R12, images[pictureNumber].R13);
                Vector3D r2 = new Vector3D(images[pictureNumber].R21, images[pictureNumber].R22, images[pictureNumber].R23);

                // xArrow
                {
                    double xArrowDot=0;
                    double yArrowDot=0;
                    // For the x axis the dot products pick single matrix entries: xArrowDot is R11
                    // and yArrowDot is R21. Each is scaled by 0.04 and passed with r2 before r1,
                    // the same order drawArrows uses for deformation arrows.
                    if(ImagesList.ReprojectPoint(images[pictureNumber].homogenousMatrix, parametersArray, new Point3D(1, 0, 0), out homY2, out homX2))
            {
                        var homXY = new Vector(homX2 - homX, homY2 - homY);
                        homXY.Normalize();
                        xArrowDot=Vector3D.DotProduct(r1, new Vector3D(1, 0, 0));
                        yArrowDot = Vector3D.DotProduct(r2, new Vector3D(1, 0, 0));
                        xArrow = new Arrow2D(canvCompleteScreen, images[pictureNumber].Width, images[pictureNumber].Height,
                            globalPoint.Y, globalPoint.X, yArrowDot * 0.04,
                            xArrowDot * 0.04, homXY.Length, 1,
                            Options.arrowXBrush, "x");
                        xArrow.sizeChange(canvCompleteScreen.ActualHeight, canvCompleteScreen.ActualWidth);
                        xArrow.Show(false);

                    }
                    
                    // yArrow
                    if(ImagesList.ReprojectPoint(images[pictureNumber].homogenousMatrix, parametersArray, new Point3D(0, 1, 0), out homY2, out homX2))
                    {
                        var homXY = new Vector(homX2 - homX, homY2 - homY);
                        homXY.Normalize();
                        xArrowDot = Vector3D.DotProduct(r1, new Vector3D(0, 1, 0));
                        yArrowDot = Vector3D.DotProduct(r2, new Vector3D(0, 1, 0));
                        yArrow = new Arrow2D(canvCompleteScreen, images[pictureNumber].Width, images[pictureNumber].Height,
                            globalPoint.Y, globalPoint.X, yArrowDot * 0.04,
                            xArrowDot * 0.04, homXY.Length, 1,
                            Options.arrowYBrush, "y");
                        yArrow.sizeChange(canvCompleteScreen.ActualHeight, canvCompleteScreen.ActualWidth);
                        yArrow.Show(false);
                    }
                    // zArrow
                    if(ImagesList.ReprojectPoint(images[pictureNumber].homogenousMatrix, parametersArray, new Point3D(0, 0, 1), out homY2, out homX2))
                    {
                        var homXY = new Vector(homX2 - homX, homY2 - homY);
                        homXY.Normalize();
                        xArrowDot = Vector3D.DotProduct(r1, new Vector3D(0, 0, 1));
                        yArrowDot = Vector3D.DotProduct(r2, new Vector3D(0, 0, 1));
                        zArrow = new Arrow2D(canvCompleteScreen, images[pictureNumber].Width, images[pictureNumber].Height,
                            globalPoint.Y, globalPoint.X, yArrowDot * 0.04,
                            xArrowDot * 0.04, homXY.Length, 1,
                            Options.arrowZBrush, "z");
                        zArrow.sizeChange(canvCompleteScreen.ActualHeight, canvCompleteScreen.ActualWidth);
                        zArrow.Show(false);
                    }
                }
                // Places the newly built arrows at once; later calls come from canvasSizeRedraw
                // and mouseMove.
                redrawCoordinateCross();
            }
        }

        /// <summary>
        /// Anchor is 370 units above the bottom and 90 left of the right edge of
        /// canvCompleteScreen; on a 1200 by 800 screen all three arrows are drawn at top 430, left
        /// 1110.
        /// </summary>
        private void redrawCoordinateCross()
        {
            if (xArrow != null && yArrow != null && zArrow != null)
            {
                xArrow.Draw(canvCompleteScreen.ActualHeight - 290 - 80, canvCompleteScreen.ActualWidth - 90);
                yArrow.Draw(canvCompleteScreen.ActualHeight - 290 - 80, canvCompleteScreen.ActualWidth - 90);
                zArrow.Draw(canvCompleteScreen.ActualHeight - 290 - 80, canvCompleteScreen.ActualWidth - 90);
            }
        }

        /// <summary>
        /// Each call resets the status bar, so messages collect afresh per draw. If the file is
        /// missing or cannot be decoded, a gray placeholder with roughly the image's aspect ratio
        /// is shown instead, so crosses still have a background to scale against.
        /// </summary>
        private void DrawBackground()
        {
            this.StatusToolbar.Visibility = Visibility.Hidden;
            this.StatusToolbar.Text = "";

            string orientString = "";

            // Returns before the title and background change; the toolbar stays hidden and the old
            // background stays on the canvas.
            if(pictureNumber < 0 || pictureNumber > images.Count - 1)
            {
                return;
            }

            // Comparison views skip the oriented check and its warning.
            if(!comparePicture)
            {
                if(images[pictureNumber].Oriented)
                {
                    orientString = TwoDControlResources.Oriented;
                }
                else
                {
                    orientString = TwoDControlResources.NotOriented;
                    AddErrorMessage(TwoDControlResources.imageNotOriented);
                }
            }

            parentForm.Text = TwoDControlResources.DSituationBild + (pictureNumber + 1) + " - " + Path.GetFileName(images[pictureNumber].PictureName) + orientString;
            if(comparePicture)
            {
                parentForm.Text = TwoDControlResources.comparisonProject + parentForm.Text;
            }

            // drawPoints reallocates this array anyway; this only sizes it on the first call.
            if(pointObject == null)
            {
                pointObject = new Cross[images[pictureNumber].points2DList.Count];
            }

            backgroundBrush = new ImageBrush();

            bool realPictureFound = false;
            // Any failure in creating the bitmap is turned into a status message and the
            // placeholder.
            if(File.Exists(images[pictureNumber].PictureName))
            {
                try
                {
                    bgr = new WriteableBitmap(new BitmapImage(new Uri(images[pictureNumber].PictureName)));
                    realPictureFound = true;
                }
                catch
                {
                    AddErrorMessage(TwoDControlResources.invalidImageFormat);
                }
            }
            else
            {
                AddErrorMessage(TwoDControlResources.invalidImagePath);
            }

            // Blink flags and contrast are worked out only for Bgr32 pictures; other formats are
            // shown as decoded, and their points keep their previous blinks value.
            if(realPictureFound)
            {
                //write to blink
                if (bgr.Format == PixelFormats.Bgr32)
                {
                    // bytesPerPixel is 4 for Bgr32, and bytesPerRow is the row stride. Example: 1000
                    // pixels wide gives (32000 + 7) / 8 = 4000 bytes.
                    int bytesPerPixel = bgr.Format.BitsPerPixel / 8;
                    int bytesPerRow = (bgr.PixelWidth * bgr.Format.BitsPerPixel + 7) / 8;    //https://msdn.microsoft.com/en-us/library/system.windows.media.pixelformat(v=vs.110).aspx
                    byte[] pixelData = new byte[bytesPerRow * bgr.PixelHeight];
                    bgr.CopyPixels(pixelData, bytesPerRow, 0);

                    // Each point averages a window of up to 5 by 5 pixels around its position,
                    // clipped at the image edges. At column 0 the window runs over columns 0 to 2,
                    // three instead of five.
                    int radius = 2; //radius of pixels used for determining avrg intensity

                    if(images[pictureNumber].points2DList != null)
                    {
                        foreach (var p2d in images[pictureNumber].points2DList)
                        {
                            int startCol = (int)p2d.Column;
                            int endCol = (startCol + radius >= bgr.PixelWidth ? bgr.PixelWidth - 1 : startCol + radius);

                            int startRow = (int)p2d.Row;
                            int endRow = (startRow + radius >= bgr.PixelHeight ? bgr.PixelHeight - 1 : startRow + radius);

                            startCol = (startCol - radius < 0 ? 0 : startCol - radius);
                            startRow = (startRow - radius < 0 ? 0 : startRow - radius);

                            // Blue, green and red bytes of every pixel are added; the fourth byte
                            // of each Bgr32 pixel is left out, so the divisor below counts three
                            // values per pixel.
                            int summedIntensity = 0;
                            for (int y = startRow; y <= endRow; y++)
                            {
                                for (int x = startCol; x <= endCol; x++)
                                {
                                    summedIntensity += pixelData[y * bytesPerRow + x * bytesPerPixel];
                                    summedIntensity += pixelData[y * bytesPerRow + x * bytesPerPixel + 1];
                                    summedIntensity += pixelData[y * bytesPerRow + x * bytesPerPixel + 2];
                                }
                            }
                            if ((endRow - startRow + 1) != 0 && (endCol - startCol + 1) != 0)
                            {
                                summedIntensity = (int)((float)summedIntensity / (float)((endRow- startRow + 1) * (endCol- startCol + 1) * 3));
                            }
                            else
                            {
                                summedIntensity = 0;
                            }
                            // Flags are computed from the unmodified pixels, before any contrast
                            // change below, so contrast does not change which points blink.
                            p2d.blinks = summedIntensity >= 240; //points with an average intensity of 240 or more blink
                        }
                    }

                // Stretches brightness so that the darkest and brightest 5 percent of pixels clip;
                // each pixel's channels are scaled by one common factor, keeping their ratios.
                if(adjustContrast)
                {
                        // Histogram of the per-pixel mean of the three color bytes; the inner loop
                        // steps four bytes at a time and stops where fewer than three bytes of the
                        // row remain.
                        int[] histogramm = new int[256];

                        for (int y = 0; y < bgr.PixelHeight; y++)
                        {
                            int row = y * bytesPerRow;

                            while (row + 2 < (y + 1) * bytesPerRow)
                            {
                                histogramm[(pixelData[row] + pixelData[row + 1] + pixelData[row + 2]) / 3]++;
                                row += bytesPerPixel;
                            }
                        }

                        // 5 percent quantile
                        int qhigh = (int) (bgr.PixelWidth * bgr.PixelHeight * 0.05);

                        // Walks up from level 0 until at least 5 percent of all pixels are
                        // counted; the decrement afterwards leaves low at the last level added.
                        int sumlow = 0;
                        int low = 0;
                        while (sumlow < qhigh)
                        {
                            sumlow += histogramm[low++];
                        }
                        low--;

                        // Same walk from level 255 downwards; the increment leaves high at the
                        // last level added.
                        int sumhigh = 0;
                        int high = 255;
                        while (sumhigh < qhigh)
                        {
                            sumhigh += histogramm[high--];
                        }
                        high++;

                        // Maps the range low to high onto 0 to 255. Example: low 20 and high 200
                        // give 255 / 180, about 1.42.
                        double factor = 255.0 / (high - low);

                        for (int y = 0; y < bgr.PixelHeight; y++)
                        {
                            int row = y * bytesPerRow;

                            while (row + 2 < (y + 1) * bytesPerRow)
                            {
                                int sum = (pixelData[row] + pixelData[row + 1] + pixelData[row + 2]) / 3;
                                // Pixels with mean 0 are skipped, which keeps the division by sum
                                // below away from zero.
                                if (sum != 0)
                                {
                                    double newIntensity = (sum - low) * factor;
                                    // With the example factor, a pixel of mean 110 gets
                                    // newIntensity (110 - 20) * 1.42, about 127.5, so each channel
                                    // is multiplied by about 1.16 and clamped to 0 to 255.
                                    pixelData[row + 2] = (byte) Math.Min(255, Math.Max(0, pixelData[row + 2] * newIntensity / sum));
                                    pixelData[row + 1] = (byte) Math.Min(255, Math.Max(0, pixelData[row + 1] * newIntensity / sum));
                                    pixelData[row] = (byte) Math.Min(255, Math.Max(0, pixelData[row] * newIntensity / sum));
                                }
                                row += bytesPerPixel;
                            }
                        }
                    }
                    // The whole buffer is written back, blink pass or not, before the bitmap is
                    // frozen.
                    bgr.WritePixels(new Int32Rect(0, 0, bgr.PixelWidth, bgr.PixelHeight), pixelData, bytesPerRow, 0);
                }
            }
            else
            {
                // Placeholder is one tenth of the image size plus 2 in each direction, so a 4000
                // by 3000 image gives 402 by 302 pixels. Its stride works out to the width in
                // bytes, width * 8 / 8, and the zeroed buffer is exactly stride times height, so
                // every pixel takes palette entry 0, DimGray.
                bgr = new WriteableBitmap(BitmapSource.Create((images[pictureNumber].Width / 10) + 2, //Allows a zero intensity background pixture of 10 pixel resolution to be rendered
                                                                    (images[pictureNumber].Height / 10) + 2,
                                                                    96, 96, //DPIx (x-Dimension), DPIy (y-Dimension)
                                                                    PixelFormats.Indexed1,
                                                                    new BitmapPalette ( new List<Color> { Colors.DimGray }),
                                                                    new byte[((images[pictureNumber].Width / 10) + 2) * ((images[pictureNumber].Height / 10) + 2)],
                                                                    ((images[pictureNumber].Width / 10) + 2) * (PixelFormats.Indexed1.BitsPerPixel + 7) / 8));
            }
            // A frozen bitmap can no longer be changed; contrastHandler therefore goes through
            // DrawBackground, which loads the file again.
            bgr.Freeze();

            backgroundBrush.ImageSource = bgr;

            // Nearest-neighbour scaling keeps single pixels sharp when zoomed in.
            RenderOptions.SetBitmapScalingMode(this.canvPicture, BitmapScalingMode.NearestNeighbor); //No interpolation

            // Uniform stretch keeps the aspect ratio inside the canvas.
            backgroundBrush.Stretch = Stretch.Uniform;

            this.canvPicture.Background = backgroundBrush;
        }

        /// <summary>
        /// Builds a fresh Cross for every 2D point of the shown image and subscribes
        /// writeBackPointNumber2D to each, then adds manual-point markers. Crosses of an earlier
        /// image are not detached here; refreshContent does that through DestroyAssociatedCanvas.
        /// </summary>
        private void drawPoints()
        {
            Image image = images[pictureNumber];

            // The array is sized from the list before the null test, so it relies on points2DList
            // being set.
            pointObject = new Cross[image.points2DList.Count];

            int pointIndex = 0;
            if(image.points2DList != null)
            {
                foreach (var p2d in image.points2DList)
                {
                    pointObject[pointIndex] = new Cross(canvPicture, p2d, points3D, image.Width, image.Height);
                    pointObject[pointIndex++].pointNumber2DChanged += writeBackPointNumber2D;
                }
            }
            drawManualPoints();
        }
        
        /// <summary>
        /// Called at the end of drawPoints. Markers are added only outside comparison views, and
        /// those not moved by hand are first placed at the reprojection of their 3D point.
        /// </summary>
        public void drawManualPoints()
        {
            // Nothing to show without any manual point or while the feature is off.
            if(this.images.ManualPointsList.Count == 0 || !images.ManualPointsList.ManualPointsOn)
                return;
            
            // A WPF element can have only one visual parent, so a thumb that still has a parent is
            // shown elsewhere; in that case all markers of this image are left out and a message
            // is added.
            if(images[pictureNumber].ManualPointList.All(x => VisualTreeHelper.GetParent(x.Thumb) == null))
                this.ManualPointsButton.IsChecked = true;
            else
            {
                //Eventuelle Passpunkte müssen in anderen Fenstern verschwinden, daher diese Meldung
                AddErrorMessage("Manual points cannot be shown for the same image in two windows simultaneaously.");
                return;
            }

            Image picture = images[pictureNumber];
            if (!comparePicture)
            {
                foreach(var manualPoint in picture.ManualPointList)
                {
                    // The index check keeps a thumb or label from being added twice, which would
                    // throw because an element can be a child only once.
                    if(canvPicture.Children.IndexOf(manualPoint.Thumb) == -1)
                        canvPicture.Children.Add(manualPoint.Thumb);
                    if(canvPicture.Children.IndexOf(manualPoint.NumberTextBlock) == -1)
                        canvPicture.Children.Add(manualPoint.NumberTextBlock);

                    Points3D p3D = points3D.GetByPointNumber(manualPoint.Master.Nr);
                    // Only markers with a computed 3D point that have not been moved by hand
                    // follow the reprojection; ResetManualPoint_OnClick clears HasBeenMoved to
                    // bring a marker back under this rule.
                    if(p3D != null && !manualPoint.HasBeenMoved)
                    {
                        double homX;
                        double homY;
                        double[] parametersArray = new[] { picture.cameraID.x,picture.cameraID.y, picture.cameraID.z,
                                             picture.cameraID.A1,picture.cameraID.A2,picture.cameraID.A3,
                                             picture.cameraID.B1,picture.cameraID.B2,
                                             picture.cameraID.C1,picture.cameraID.C2};
                        if(ImagesList.ReprojectPoint(picture.homogenousMatrix, parametersArray, p3D.Point, out homY, out homX))
                        {
                            // A reprojection outside the image, or exactly on row or column 0,
                            // leaves the marker where it is.
                            if(homX > 0 && homY > 0 && homX <= picture.Width && homY <= picture.Height)
                            {
                                manualPoint.Move(homX, homY, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the crosses from their 3D points and from this view, and empties the picture
        /// canvas: the manual-point markers and epipolar labels on it belong to the images and
        /// must be free for the next view that shows them.
        /// </summary>
        public void DestroyAssociatedCanvas()
        {
            // After the crosses have run DestroyEvent and been unsubscribed, none of them can
            // still call writeBackPointNumber2D on this view.
            if(pointObject != null)
            {
                foreach(var item in pointObject)
                {
                    item.DestroyEvent();
                    item.pointNumber2DChanged -= writeBackPointNumber2D;
                }
            }
            // Clearing also detaches manual-point thumbs and epipolar labels, so another view may
            // take them as children.
            canvPicture.Children.Clear();
        }

        /// <summary>
        /// Rebuilds the arrow and box lists for arrowDirection, with the color bar and sliders
        /// hidden unless some 3D point has a deformation vector. Arrows are first anchored at the
        /// raw pixel position; canvasSizeRedraw, which UpdateContent calls last, moves each onto
        /// its cross.
        /// </summary>
        private void drawArrows()
        {
            // init
            this.ColorBar.Visibility = Visibility.Hidden;
            this.arrow_size.Visibility = Visibility.Hidden;
            this.arrowDirectionXAML.Visibility = Visibility.Hidden;
            this.SliderStateTextBox.Visibility = Visibility.Hidden;

            // Old Arrow2D objects drawn on canvCompleteScreen are removed by the Clear in
            // UpdateContent; these lists are only reset here.
            this.arrows.Clear();
            this.defoBoxes.Clear();

            // Fresh arrays, because computeMaxArrowLengths only raises the stored values and would
            // otherwise keep maxima of the previous image.
            max2DLength = new double[5];
            max3DLength = new double[5];

            // Component masks per direction: index 1 keeps only X, 2 only Y, 3 only Z, while 0 and
            // 4 keep the whole vector.
            var useVector = new[] { new Vector3D(1, 1, 1), new Vector3D(1, 0, 0), new Vector3D(0, 1, 0), new Vector3D(0, 0, 1), new Vector3D(1, 1, 1) };
            // Without any deformation vector the method ends here, leaving the color bar and both
            // sliders hidden.
            if (!points3D.Any(x => x.DeformationVector3D.HasValue))
                return;
            else
            {
                this.ColorBar.Visibility = Visibility.Visible;
                this.arrow_size.Visibility = Visibility.Visible;
                this.arrowDirectionXAML.Visibility = Visibility.Visible;
                this.SliderStateTextBox.Visibility = Visibility.Visible;
            }

            // Fills max2DLength and max3DLength for all five directions; the returned array is
            // max2DLength itself, which the constructor call below reads directly.
            var arrowVectorLengths = computeMaxArrowLengths(useVector);

            // Only 3D points whose number is the UsedNumber of some 2D point of this image; First
            // below can therefore always find a match.
            foreach (var p3D in points3D.Where(x => images[pictureNumber].points2DList.Select(y => y.UsedNumber).Contains(x.Number)))
            {
                // Konstruktion der Pfeile
                if (p3D.DeformationVector3D.HasValue)
                {
                    var p2d = images[pictureNumber].points2DList.First(x => x.UsedNumber == p3D.Number);
                    if (p2d != null)
                    {
                        // Example in direction 1 with deformation (0.2, 0.1, 0.3): the masked
                        // vector is (0.2, 0, 0) and its length 0.2 becomes the arrow value.
                        var arrowVector = new Vector3D();
                        arrowVector.X = useVector[arrowDirection].X * p3D.DeformationVector3D.Value.X;
                        arrowVector.Y = useVector[arrowDirection].Y * p3D.DeformationVector3D.Value.Y;
                        arrowVector.Z = useVector[arrowDirection].Z * p3D.DeformationVector3D.Value.Z;

                        // compute dotproduct for direction 
                        var r1 = new Vector3D(images[pictureNumber].R11, images[pictureNumber].R12, images[pictureNumber].R13);
                        var r2 = new Vector3D(images[pictureNumber].R21, images[pictureNumber].R22, images[pictureNumber].R23);
                        // Projections onto the first two rows of the image's rotation give the
                        // on-screen components; they are passed with r2 first, then r1.
                        var arrowTop = Vector3D.DotProduct(r1, arrowVector);
                        var arrowLeft = Vector3D.DotProduct(r2, arrowVector);

                        // Pixel coordinates are used as canvPicture coordinates only for the first
                        // placement; canvasSizeRedraw later redraws at the cross's scaled
                        // position.
                        var planPoint = canvPicture.TranslatePoint(new Point(p2d.Column, p2d.Row), canvCompleteScreen);

                        var arrow2d = new Arrow2D(canvCompleteScreen,
                                                images[pictureNumber].Width, images[pictureNumber].Height,
                                                planPoint.Y, planPoint.X, arrowLeft, arrowTop, arrowVector.Length,
                                                max2DLength[arrowDirection], max3DLength[arrowDirection],
                                                false, p2d);
                        // Scales the arrow to the current canvas size before its first draw.
                        arrow2d.sizeChange(canvCompleteScreen.ActualHeight, canvCompleteScreen.ActualWidth);
                        arrow2d.Draw(planPoint.Y, planPoint.X);
                        arrows.Add(arrow2d);

                        // Boxes show the recognized number, or the used number when no recognized
                        // number (0) is set.
                        int recognizedPnr = arrow2d.p2d.RecognizedNumber;
                        if(recognizedPnr == 0)
                        {
                            recognizedPnr = arrow2d.p2d.UsedNumber;
                        }

                        // The box starts at the arrow shaft's start point, so it sits on the point
                        // even before arrangeDefoBox moves it.
                        planPoint = canvPicture.TranslatePoint(new Point(arrow2d.arrowShaft.X1, arrow2d.arrowShaft.Y1), canvCompleteScreen);
                        var defoBox = new deformationBox(recognizedPnr, planPoint.X, planPoint.Y, p3D.defoBox.defox_, p3D.defoBox.defoy_, p3D.defoBox.defoz_, arrow2d.arrowShaft.Stroke, false);
                        defoBoxes.Add(defoBox);

                        // In box mode every box is shown and its arrow collapsed; otherwise boxes
                        // are created hidden so that switching to box mode only needs them shown.
                        if (arrowDirection == 4)
                        {
                            defoBox.Visibility = Visibility.Visible;
                            arrow2d.Collapsed();
                        }
                        else
                        {
                            defoBox.Visibility = Visibility.Hidden;
                            // Slider value 2 passes true to Show, 1 passes false;
                            // arrow_size_ValueChanged uses the same rule.
                            arrow2d.Show(arrow_size.Value == 2);
                        }

                        canvCompleteScreen.Children.Add(defoBox);

                    }
                }
            }

            // Moves the boxes to the screen edges only when box mode is already selected.
            if(arrowDirection == 4)
            {
                arrangeDefoBox();
            }

            // Color bar ticks at one sixth steps of the longest 3D length; a maximum of 0.6 gives
            // 0.1, 0.2, 0.3, 0.4, 0.5 and 0.6.
            defo2.Text = Math.Round(1 * max3DLength[arrowDirection] / 6.0, 3).ToString();
            defo3.Text = Math.Round(2 * max3DLength[arrowDirection] / 6.0, 3).ToString();
            defo4.Text = Math.Round(3 * max3DLength[arrowDirection] / 6.0, 3).ToString();
            defo5.Text = Math.Round(4 * max3DLength[arrowDirection] / 6.0, 3).ToString();
            defo6.Text = Math.Round(5 * max3DLength[arrowDirection] / 6.0, 3).ToString();
            defo7.Text = Math.Round(max3DLength[arrowDirection], 3).ToString();
        }

        /// <summary>
        /// For each of the five masks, scans the 2D points of the image that carry a used number,
        /// masks the deformation of their 3D point and keeps the longest 2D projection and the
        /// longest 3D length. The 2D maximum is then turned into a scale factor. Callers must reset
        /// both arrays first.
        /// </summary>
        private double[] computeMaxArrowLengths(Vector3D[] arrowVector)
        {
            //get normales
            Vector3D r1 = new Vector3D(images[pictureNumber].R11, images[pictureNumber].R12, images[pictureNumber].R13);
            Vector3D r2 = new Vector3D(images[pictureNumber].R21, images[pictureNumber].R22, images[pictureNumber].R23);

            for (int counter = 0; counter < arrowVector.Length; counter++)
            {
                // 2D points without a used number, 0 or less, are left out, as are 3D points
                // without a deformation vector.
                foreach(var p2d in images[pictureNumber].points2DList.Where(x => x.UsedNumber > 0))
                {
                    var currPoint3D = points3D.GetByPointNumber(p2d.UsedNumber);
                    if(currPoint3D != null)
                    {
                        if (currPoint3D.DeformationVector3D.HasValue)
                        {
                            //projecting deformation onto viewing plane defined by control points
                            Vector3D arrowVectorProjected = new Vector3D();
                            arrowVectorProjected.X = arrowVector[counter].X * currPoint3D.DeformationVector3D.Value.X;
                            arrowVectorProjected.Y = arrowVector[counter].Y * currPoint3D.DeformationVector3D.Value.Y;
                            arrowVectorProjected.Z = arrowVector[counter].Z * currPoint3D.DeformationVector3D.Value.Z;
                            var arrowHX = Vector3D.DotProduct(arrowVectorProjected, r1);
                            var arrowHY = Vector3D.DotProduct(arrowVectorProjected, r2);

                            // Length of the projection on the image plane, from the two dot
                            // products with r1 and r2.
                            var length2D = Math.Sqrt(Math.Pow(arrowHX, 2) + Math.Pow(arrowHY, 2));
                            if(max2DLength[counter] < length2D)
                            {
                                max2DLength[counter] = length2D;
                            }
                            // get max arrow lengths
                            var length3D = arrowVectorProjected.Length;
                            if(max3DLength[counter] < length3D)
                            {
                                max3DLength[counter] = length3D;
                            }
                        }
                    }
                }
                // Example: a longest projection of 0.5 is replaced by 0.1 / 0.5 = 0.2; with no
                // deformation in a direction the factor stays 0 instead of dividing by zero.
                if(max2DLength[counter] > 0)
                {
                    max2DLength[counter] = defaultArrowLength / max2DLength[counter];
                }
                else
                {
                    max2DLength[counter] = 0;
                }
            }

            // box deformation = xyz directions
            max3DLength[4] = max3DLength[0];
            // Box mode uses the unmasked vector, so its values are copied from direction 0.
            max2DLength[4] = max2DLength[0];

            return max2DLength;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Changes only the status toolbar color and adds a message; it does not set
        /// comparePicture, which the drawing code reads.
        /// </summary>
        public bool IsCompareImage
        {
            get { return _isCompareImage; }
            set
            {
                _isCompareImage = value;
                if(_isCompareImage)
                {
                    StatusToolbar.Background = Brushes.Yellow;
                    AddErrorMessage(TwoDControlResources.comparisonProject);
                }
                else
                {
                    StatusToolbar.Background = Brushes.Orange;
                }

            }
        }

        #endregion

        #region Methods

        private void AddErrorMessage(string addstr)
        {
            // Messages are joined with a dash: "A" then "B" gives "A – B". An empty message adds
            // nothing but still makes the toolbar visible.
            if(StatusToolbar.Text != "" && addstr != "")
            {
                StatusToolbar.Text += " – " + addstr;
            }
            else
            {
                StatusToolbar.Text += addstr;
            }

            StatusToolbar.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Size-change handler of the picture canvas; it passes the new size straight on.
        /// </summary>
        private void canvasSizeChanged(object sender, SizeChangedEventArgs e)
        {
            canvasSizeRedraw(e.NewSize);
        }

        /// <summary>
        /// redraw photo
        /// </summary>
        /// <param name="newSize"></param>
        private void canvasSizeRedraw(Size newSize)
        {
            // redraw teh crosses
            if(pointObject != null)
            {
                // Each cross is rescaled to the new size, then the first arrow with the same 3D
                // point number is drawn at the cross's scaled position translated into
                // canvCompleteScreen; in box mode the box with the same index follows it.
                for(int counter = 0; counter < pointObject.GetLength(0); counter++)
                {
                    pointObject[counter].sizeChange(newSize.Height, newSize.Width, false);

                    // redraw the arrows
                    if(arrows != null)
                    {
                        for(int k = 0; k < arrows.Count; k++)
                        {
                            if(arrows[k].p2d.UsedNumber == pointObject[counter].pointNumber3D)
                            {
                                var planPoint = canvPicture.TranslatePoint(new Point(pointObject[counter].newcolumn, pointObject[counter].newrow), canvCompleteScreen);
                                arrows[k].Draw(planPoint.Y, planPoint.X);

                                if(arrowDirection == 4) //3D Modus
                                {
                                    deformationBox defo3d = defoBoxes[k];
                                    defo3d.movePoint(planPoint.X, planPoint.Y);
                                    defo3d.Visibility = Visibility.Visible;
                                }
                                break;
                            }
                        }
                    }
                }
            }

            // The axis cross is anchored to the screen corner, so it is moved on every resize.
            redrawCoordinateCross();

            //resizes the manual point markers
            if (images.ManualPointsList.ManualPointsOn && !comparePicture)
            {
                // Markers of every image are resized, not only those of the shown image, since
                // ManualPointList items belong to the images.
                foreach(var image in images)
                {
                    foreach(var manualPoint in image.ManualPointList)
                    {
                        manualPoint.SizeChange(newSize.Height, newSize.Width);
                    }
                }

                // Only lines whose master marker has been moved at least once are touched: the
                // drawn line is removed first, and it is put back only while the master has no 3D
                // point yet and a moved marker of it is found in another image.
                foreach(var epiLine in images[pictureNumber].EpipolarLineList)
                {
                    //Es hat sich was geändert
                    if(epiLine.MasterPoint.CntHasBeenMoved > 0)
                    {
                        if (canvPicture.Children.IndexOf(epiLine.printedLine) != -1)
                        {
                            canvPicture.Children.Remove(epiLine.printedLine);
                            canvPicture.Children.Remove(epiLine.NumberTextBlock);
                        }

                        if(points3D.GetByPointNumber(epiLine.MasterPoint.Nr) == null)
                        {
                            epiLine.isCalculated = false;

                            //Suchen, ob Master für EpiLinie im anderen Bild verschoben wurde
                            ManualPoint masterMoved = null;
                            // The first other image holding a moved marker of the same master is
                            // used to recompute the line; the search stops there.
                            foreach (Image potentPicture in images)
                            {
                                if (potentPicture != images[pictureNumber])
                                {
                                    foreach (ManualPoint mp in potentPicture.ManualPointList)
                                    {
                                        if (mp.HasBeenMoved && mp.Master.Nr == epiLine.MasterPoint.Nr)
                                        {
                                            masterMoved = mp;
                                            break;
                                        }
                                    }

                                    if (masterMoved != null)
                                    {
                                        images[pictureNumber].calcEpipolarLine(masterMoved, potentPicture, epiLine);

                                        break;
                                    }
                                }
                            }

                            // A line that could not be calculated stays off the canvas.
                            if (canvPicture.Children.IndexOf(epiLine.printedLine) == -1 && epiLine.isCalculated)
                            {
                                canvPicture.Children.Add(epiLine.printedLine);
                                canvPicture.Children.Add(epiLine.NumberTextBlock);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wheel up (positive Delta) shrinks all margins and so enlarges the picture; wheel down
        /// grows them by 0.1 of the size. The change is split by the pointer's relative position so
        /// the point under the pointer stays roughly in place.
        /// </summary>
        private void wheelAction(object sender, MouseWheelEventArgs e)
        {
            var varyFactor = e.Delta > 0 ? -0.1 : defaultArrowLength;
            var pos = e.GetPosition(canvPicture);
            // Total margin change per axis is twice the factor times the canvas size: on a 1000
            // wide canvas, wheel up gives -200.
            var varyMarginX = 2 * varyFactor * canvPicture.ActualWidth;
            var varyMarginY = 2 * varyFactor * canvPicture.ActualHeight;
            double centerX, centerY;
            // A zero product means a pointer coordinate or a canvas size is 0; zooming then
            // centers at 0.5 and avoids dividing by a zero size.
            if(pos.X * canvPicture.ActualWidth * pos.Y * canvPicture.ActualHeight == 0)
            {
                centerX = 0.5;
                centerY = 0.5;
            }
            else
            {
                centerX = pos.X / canvPicture.ActualWidth;
                centerY = pos.Y / canvPicture.ActualHeight;
            }

            // Continuing the example with the pointer at x 250: centerX is 0.25, so left changes
            // by -50 and right by -150.
            left += varyMarginX * (centerX);
            top += varyMarginY * (centerY);
            right += varyMarginX * (1 - centerX);
            bottom += varyMarginY * (1 - centerY);
            canvPicture.Margin = new Thickness(left, top, right, bottom);
        }

        private void mouseDown(object sender, MouseButtonEventArgs e)
        {
            start = e.GetPosition(twoDGrid);
            mouseDownTime = DateTime.Now.Ticks;
            // Clearing focus takes keyboard focus from any text field in the toolbar.
            Keyboard.ClearFocus();
        }

        /// <summary>
        /// Handler for crosses' pointNumber2DChanged. Copies every cross's pointNumber2D into the
        /// RecognizedNumber at the same index of points2DList, relying on drawPoints having built
        /// pointObject from that list in order, then asks the host to save.
        /// </summary>
        public void writeBackPointNumber2D(object sender)
        {
            if(pointObject == null || images[pictureNumber].points2DList == null)
                return;

            var newRecognized = new double[pointObject.Length];
            for(int counter = 0; counter < newRecognized.Length; counter++)
            {
                images[pictureNumber].points2DList[counter].RecognizedNumber = pointObject[counter].pointNumber2D;
                newRecognized[counter] = pointObject[counter].pointNumber2D;
            }
            OnNeedToSaveEvent(true);
        }

        private void mouseDouble(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click on the picture itself counts, not one on a marker, arrow or
            // toolbar element placed over it.
            if (!canvPicture.IsMouseDirectlyOver)
                return;

            //Wenn Manuelle Punkte aktiv sind extra Fenster
            if(images.ManualPointsList.ManualPointsOn && !comparePicture)
            {
                // Ctrl with manual points on, outside comparison views, on an oriented image whose
                // file exists, adds a manual point at the click instead of resetting the view.
                if((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && images[pictureNumber].Oriented && File.Exists(images[pictureNumber].PictureName))
                {
                    double x = e.GetPosition(canvPicture).X;
                    double y = e.GetPosition(canvPicture).Y;

                    // Arguments go row first, then column, then canvas width and height; the loop
                    // after it adds the new thumb and label of this image to the canvas.
                    images.AddManualPoint(y, x, canvPicture.ActualWidth, canvPicture.ActualHeight);
                    foreach(var manualPoint in images[pictureNumber].ManualPointList)
                    {
                        if(canvPicture.Children.IndexOf(manualPoint.Thumb) == -1)
                            canvPicture.Children.Add(manualPoint.Thumb);
                        if(canvPicture.Children.IndexOf(manualPoint.NumberTextBlock) == -1)
                            canvPicture.Children.Add(manualPoint.NumberTextBlock);
                    }
                    canvPicture.InvalidateVisual();
                    return;
                }
            }

            // Otherwise the double-click undoes all panning and zooming.
            canvPicture.Margin = new Thickness();
            top = 0;
            left = 0;
            right = 0;
            bottom = 0;
        }


        /// <summary>
        /// Left drag pans and right drag zooms by changing canvPicture.Margin; afterwards arrows
        /// are moved onto their crosses and the axis cross is redrawn.
        /// </summary>
        private void mouseMove(object sender, MouseEventArgs e)
        {
            
            // Moves over the toolbar never pan or zoom.
            if(TwoDToolbarBorder.IsMouseOver)
            {
                return;
            }

            // 1000 * 3000 ticks is 0.3 s; the move is ignored while mouseDownTime is no more than
            // that after doubleClickTime.
            if((mouseDownTime - doubleClickTime) <= 1000 * 3000)
            {
                return;
            }

            if(e.LeftButton == MouseButtonState.Pressed)
            {
                // A left press on a manual-point thumb belongs to dragging that marker, so the
                // picture is not panned.
                foreach(var marker in images[pictureNumber].ManualPointList)
                {
                    if(marker.Thumb.IsMouseOver)
                    {
                        return;
                    }
                }
                // Left and right margins change by opposite amounts, as do top and bottom, so the
                // picture moves without changing size.
                var diff = (start - e.GetPosition(twoDGrid));

                left -= diff.X;
                right += diff.X;
                top -= diff.Y;
                bottom += diff.Y;

                start = e.GetPosition(twoDGrid);
                canvPicture.Margin = new Thickness(left, top, right, bottom);
            }

            if(e.RightButton == MouseButtonState.Pressed)
            {
                var diff = e.GetPosition(twoDGrid) - start;
                // Zoom steps happen only after the pointer has moved more than 50 units since the
                // last step.
                if(diff.Length > 50)
                {
                    start = e.GetPosition(twoDGrid);

                    // Below a canvas width of 500 a downward drag, which would shrink the picture
                    // further, is ignored.
                    if(canvPicture.ActualWidth < 500 & diff.Y > 0)
                    {
                        diff.Y = 0;
                    }

                    // All four margins change by the same amount: a 60 unit downward drag on a
                    // 1000 wide canvas adds 60 to each, shrinking the picture.
                    left += 0.001 * diff.Y * canvPicture.ActualWidth;
                    top += 0.001 * diff.Y * canvPicture.ActualWidth;
                    right += 0.001 * diff.Y * canvPicture.ActualWidth;
                    bottom += 0.001 * diff.Y * canvPicture.ActualWidth;
                    canvPicture.Margin = new Thickness(left, top, right, bottom);
                }
            }

            if(e.RightButton == MouseButtonState.Pressed || e.LeftButton == MouseButtonState.Pressed)
            {
                // redraw the arrows
                if(arrows != null && arrows.Count > 0)
                {
                    // Same matching as in canvasSizeRedraw: crosses whose 3D point has no
                    // deformation vector are skipped, and only the first matching arrow is moved.
                    foreach(var cross in pointObject)
                    {
                        var p3D = cross.ptsList.GetByPointNumber(cross.pointNumber3D);
                        if(p3D != null)
                        {
                            if(!p3D.DeformationVector3D.HasValue)
                            {
                                continue;
                            }
                            for(int i = 0; i < arrows.Count; i++)
                            {
                                var arrow = arrows[i];
                                if(cross.pointNumber3D == arrow.p2d.UsedNumber)
            {
                                    var planPoint = canvPicture.TranslatePoint(new Point(cross.newcolumn, cross.newrow), canvCompleteScreen);
                                    arrow.Draw(planPoint.Y, planPoint.X);

                                    if(arrowDirection == 4) //3D Modus
                                    {
                                        deformationBox defo3d = defoBoxes[i];
                                        defo3d.movePoint(planPoint.X, planPoint.Y);
                                        defo3d.Visibility = Visibility.Visible;
                                    }
                                break;
                            }
                        }
                    }
                }
            }
                // Runs only while a button is held.
                redrawCoordinateCross();
            }
        }

        /// <summary>
        /// Back and forward buttons move pictureNumber with the key rules of the paging methods and
        /// then rebuild the view.
        /// </summary>
        public void backHandler(object sender, RoutedEventArgs e)
        {
            previousPictureNumber();
            refreshContent();
        }

        public void forwardHandler(object sender, RoutedEventArgs e)
        {
            nextPictureNumber();
            refreshContent();
        }

        /// <summary>
        /// Rebuilds the view for the current pictureNumber; after UpdateContent the two slider
        /// handlers are replayed with their current values so new arrows and crosses take the
        /// chosen visibility.
        /// </summary>
        private void refreshContent()
        {
            // DestroyAssociatedCanvas repeats DestroyEvent on these crosses and also unsubscribes
            // them.
            foreach (var cross in pointObject)
            {
                cross.DestroyEvent();
            }

            DestroyAssociatedCanvas();
            UpdateContent();

            // The sender is not read by the handler, so any object serves; old and new value are
            // equal.
            arrow_size_ValueChanged(new object(), new RoutedPropertyChangedEventArgs<double>(arrow_size.Value, arrow_size.Value));
            show_number_cross_ValueChanged(new object(), new RoutedPropertyChangedEventArgs<double>(show_number_cross.Value, show_number_cross.Value));
        }

        /// <summary>
        /// Shift jumps to the next image that measures one of the 3D points selected in the tree,
        /// Ctrl to the next oriented image, and otherwise to the next image; all wrap from the last
        /// to the first.
        /// </summary>
        private void nextPictureNumber()
        {
            if(Keyboard.IsKeyDown(Key.RightShift) ||
               Keyboard.IsKeyDown(Key.LeftShift))

            {
                // Stepping n times through n images cycles back to the start, so when no image
                // qualifies the early return leaves pictureNumber unchanged. Example with 4 images
                // at 1: 2, 3, 0 and finally 1 are checked.
                var selectedPointsInTreeView = points3D.SelectedPointNumbers;
                for(int counter = 0; counter < images.Count; counter++)
            {
                pictureNumber++;
                if(pictureNumber == images.Count)
                {
                    pictureNumber = 0;
                }
                    if(images[pictureNumber].points2DList != null && images[pictureNumber].points2DList.Any(x => selectedPointsInTreeView.Contains(x.UsedNumber)))
                {
                    break;
                }
                    else if(counter == images.Count - 1)
                {
                    // By now pictureNumber is back at its start value, so returning keeps the
                    // current image.
                    return;
                }
            }
            }
            else if(Keyboard.IsKeyDown(Key.LeftCtrl) || 
                    Keyboard.IsKeyDown(Key.RightCtrl))
            {
                for(int counter = 0; counter < images.Count; counter++)
                {
                    pictureNumber++;
                    if(pictureNumber == images.Count)
                    {
                        pictureNumber = 0;
                    }
                    // The start image is checked last, so with no other oriented image the view
                    // stays put when the start image is oriented itself.
                    if(images[pictureNumber].Oriented)
            {
                break;
            }
                    else if(counter == images.Count - 1)
            {
                return;
            }
            }
            }

            else
            {
                // Plain step with wrap: at the last index it goes back to 0.
                if(pictureNumber < images.Count - 1)
                {
                    pictureNumber ++;
                }
                else
                {
                    pictureNumber = 0;
                }
            }
        }

        /// <summary>
        /// Same three rules as nextPictureNumber, stepping backwards with a wrap from 0 to the last
        /// index.
        /// </summary>
        private void previousPictureNumber()
        {
            if(Keyboard.IsKeyDown(Key.RightShift) ||
               Keyboard.IsKeyDown(Key.LeftShift))

            {
                var selectedPointsInTreeView = points3D.SelectedPointNumbers;
                for(int counter = 0; counter < images.Count; counter++)
            {
                pictureNumber--;
                if(pictureNumber == -1)
                {
                    pictureNumber = images.Count - 1;
                }
                if(images[pictureNumber].points2DList != null && images[pictureNumber].points2DList.Any(x => selectedPointsInTreeView.Contains(x.UsedNumber)))
                {
                    break;
                }
                    else if(counter == images.Count - 1)
                    {
                        return;
                    }
                }
            }
            else if(Keyboard.IsKeyDown(Key.LeftCtrl) ||
                    Keyboard.IsKeyDown(Key.RightCtrl))
            {
                for(int counter = 0; counter < images.Count; counter++)
            {
                pictureNumber--;
                if(pictureNumber == -1)
                {
                    pictureNumber = images.Count - 1;
            }
                    if(images[pictureNumber].Oriented)
            {
                break;
            }
                    else if(counter == images.Count - 1)
            {
                return;
            }
            }
            }

            else
            {
                pictureNumber --;
                if(pictureNumber == -1)
                {
                    pictureNumber = images.Count - 1;
                }
            }
        }

        /// <summary>
        /// Same reset of zoom and pan as a double-click without Ctrl.
        /// </summary>
        private void resetHandler(object sender, RoutedEventArgs e)
        {
            canvPicture.Margin = new Thickness();
            top = 0;
            right = 0;
            bottom = 0;
            left = 0;
        }

        /// <summary>
        /// Renders the grid into BMP files. With deformation data, one file per direction is
        /// written with the suffixes _xyz, _x, _y, _z and _Box; otherwise one file with just an
        /// underscore, so scan.bmp becomes scan_.bmp. The toolbar, blinking and manual-points panel
        /// are hidden for the capture and shown again afterwards.
        /// </summary>
        private void print_Click(object sender, RoutedEventArgs e)
        {
            TwoDControlPrintDialog dialog = new TwoDControlPrintDialog();
            // An empty name is replaced by a default on the desktop built from the image resource
            // text and the image's 1-based number.
            if(dialog.filename == "")
            {
                dialog.filename = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + TwoDControlResources.image + (pictureNumber + 1) + ".bmp";

            }
            dialog.ShowDialog();

            // Nothing is changed unless the dialog returns OK with a file name.
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK && dialog.filename != "")
            {
                //kein Toolbar mehr in Export enthalten
                TwoDToolbarBorder.Visibility = Visibility.Hidden;
                textExport.Visibility = Visibility.Visible;

                //Anzeige der Verformung ist sonst schlecht lesbar
                foreach(var point in pointObject)
                {
                    // Blinking is stopped so every cross is captured in a steady state.
                    point.setBlinking(false);
                }

                // Remembers whether the panel was visible so it is shown again only in that case.
                bool manualPointsButtonToggled = false;
                //Manuelle Punkte ausschalten
                if (this.ManualPointsXAML.Visibility == Visibility.Visible)
                {
                    this.ManualPointsXAML.Visibility = Visibility.Collapsed;
                    manualPointsButtonToggled = true;
                }

                //Ggf. Text im Export anzeigen
                string exportArgs = "";
                // The date uses the short date pattern of the thread's culture; date, project name
                // and free text are joined with dashes.
                if(dialog.date)
                {
                    exportArgs += DateTime.Today.ToString("d", Thread.CurrentThread.CurrentCulture);
                }

                if(dialog.project)
                {
                    // The project part is the chosen file name without extension.
                    exportArgs += (exportArgs == "" ? "" : " – ") + Path.GetFileNameWithoutExtension(dialog.filename);
                }

                if(dialog.text != "")
                {
                    exportArgs += (exportArgs == "" ? "" : " – ") + dialog.text;
                }

                if(exportArgs != "")
                {
                    exportText.Text = exportArgs;
                    // UpdateLayout measures the text strip before rendering, so the capture
                    // includes its final size.
                    twoDGrid.UpdateLayout();
                }
                else
                {
                    textExport.Visibility = Visibility.Hidden;
                    twoDGrid.UpdateLayout();
                }

                //Speichern je nachdem, ob Vektoren vorhanden ist
                if(points3D.Any(x => x.DeformationVector3D.HasValue))
                {
                    // Directions 0 to 3 reuse the existing arrows recolored and resized by
                    // arrowDirectionRefresh; its parameter shadows the field, so arrowDirection
                    // itself keeps the slider value throughout.
                    for(int i = 0; i < 5; i++)
                    {
                        if(i != 4)
                        {
                            arrowDirectionRefresh(i);
                        }

                        string desc = "";
                        switch(i)
                        {
                            case 0: desc = "xyz";
                                break;
                            case 1: desc = "x";
                                break;
                            case 2: desc = "y";
                                break;
                            case 3: desc = "z";
                                break;
                            case 4:
                                desc = "Box";
                            // With box mode already selected the existing boxes are shown;
                            // otherwise boxes are rebuilt for direction 4 and arranged, and in
                            // both cases every arrow is collapsed for the Box image.
                            if(arrowDirectionXAML.Value == 4)
                            {
                                foreach(var defoBox in defoBoxes)
                                {
                                    defoBox.Visibility = Visibility.Visible;
                                }
                            }
                            else
                            {
                                // Old boxes must be removed and the list emptied first, because
                                // arrowDirectionRefresh appends a new box for each arrow.
                                foreach(var defoBox in defoBoxes)
                                {
                                    canvCompleteScreen.Children.Remove(defoBox);
                                }
                                defoBoxes.Clear();
                                arrowDirectionRefresh(i);
                                arrangeDefoBox();
                                    canvPicture.InvalidateVisual();
                                    canvCompleteScreen.InvalidateVisual();
                                }
                                foreach(var arrow in arrows)
                                {
                                    arrow.Collapsed();
                                }
                                break;
                        }
                        //work around to update canvas
                        this.UpdateLayout();
                        // Suffix goes between name and extension: scan.bmp gives scan_x.bmp.
                        string fileName = Path.GetDirectoryName(dialog.filename) + "\\" + Path.GetFileNameWithoutExtension(dialog.filename) + "_" + desc + Path.GetExtension(dialog.filename);
                        saveTwoDGrid(fileName);
                    }

                    // Unless the slider sits on Box, the boxes made for the capture are removed
                    // and the arrows restored to the selected direction.
                    if(arrowDirectionXAML.Value != 4)
                    {
                        foreach(var defoBox in defoBoxes)
                        {
                            canvCompleteScreen.Children.Remove(defoBox);
                        }
                        defoBoxes.Clear();
                        arrowDirectionRefresh((int)arrowDirectionXAML.Value);
                    }
                }
                else
                { 
                    string fileName = Path.GetDirectoryName(dialog.filename) + "\\" + Path.GetFileNameWithoutExtension(dialog.filename) + "_" + (Path.GetExtension(dialog.filename));
                    saveTwoDGrid(fileName);
                }

                //Toolbar wieder anschalten
                TwoDToolbarBorder.Visibility = Visibility.Visible;
                textExport.Visibility = Visibility.Hidden;

                //alles wieder blinkt
                foreach(var point in pointObject)
                {
                    // Blinking is switched back on for every cross, whatever showBlink holds.
                    point.setBlinking(true);
                }

                if (manualPointsButtonToggled)
                {
                    this.ManualPointsXAML.Visibility = Visibility.Visible;
                }
            }
        }



        /// <summary>
        /// Renders twoDGrid at its current size and 96 DPI into a 32-bit bitmap and writes it as
        /// BMP; a failure while creating or writing the file is shown in a message box instead of
        /// being thrown.
        /// </summary>
        private void saveTwoDGrid(string fileName)
        {
            // The size is truncated to whole pixels; at 96 DPI one unit is one pixel.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)(twoDGrid.ActualWidth), (int)(twoDGrid.ActualHeight), 96, 96, PixelFormats.Pbgra32);

            rtb.Render(twoDGrid);

            var encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(rtb));
            try
            {
                using(Stream stm = File.Create(fileName))
                {
                    encoder.Save(stm);
                }
            }
            catch(Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// changes arrow size if slider of size is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void arrow_size_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is truncated: 0 hides arrows and their numbers, 1 shows them with
            // Show(false), 2 with Show(true).
            double newSize = e.NewValue;

            // In box mode the arrows stay collapsed and every box is made visible instead.
            if(arrows != null && (arrowDirection != 4))
            {
                foreach(var a in arrows)
                {
                    int nr = (int)newSize;
                    if(nr == 0)
                    {
                        a.numberText.Visibility = System.Windows.Visibility.Hidden;
                        a.Collapsed();
                    }
                    else
                    {
                        a.numberText.Visibility = System.Windows.Visibility.Visible;
                        a.Show(newSize == 2);
                    }
                }
            }
            else
            {
                // Boxes are not hidden again when leaving box mode here; arrowDirectionRefresh
                // does that.
                foreach(var box in defoBoxes)
                {
                    box.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Recolors, rescales and redraws the existing arrows for the given direction without
        /// creating new ones; in box mode it appends a box for each arrow whose 3D point has box
        /// data, so callers clear defoBoxes first. The parameter hides the field of the same name.
        /// </summary>
        private void arrowDirectionRefresh(int arrowDirection)
        {
            // Every box is hidden first; in box mode the new ones are made visible below.
            foreach(var box in defoBoxes)
            {
                box.Visibility = System.Windows.Visibility.Hidden;
            }

            //get normales
            Vector3D r1 = new Vector3D(images[pictureNumber].R11, images[pictureNumber].R12, images[pictureNumber].R13);
            Vector3D r2 = new Vector3D(images[pictureNumber].R21, images[pictureNumber].R22, images[pictureNumber].R23);

            //Vektoren zum Projizieren
            var useVector = new[] { new Vector3D(1, 1, 1), new Vector3D(1, 0, 0), new Vector3D(0, 1, 0), new Vector3D(0, 0, 1), new Vector3D(1, 1, 1) };

            foreach(var arrow in arrows)
            {
                // Arrows whose point number is no longer in points3D are left unchanged.
                var arrowPointIndex = points3D.GetPointIndex(arrow.p2d.UsedNumber);
                if(arrowPointIndex != -1)
                {
                    var currPoint3D = points3D[arrowPointIndex];
                    if(currPoint3D.DeformationVector3D.HasValue)
                    {
                        //projecting deformation onto viewing plane defined by control points
                        Vector3D useVectorRelative = new Vector3D(useVector[arrowDirection].X * currPoint3D.DeformationVector3D.Value.X,
                            useVector[arrowDirection].Y * currPoint3D.DeformationVector3D.Value.Y,
                            useVector[arrowDirection].Z * currPoint3D.DeformationVector3D.Value.Z);

                        // Here r2 gives the top component and r1 the left one, and the arrow is
                        // resized at the raw row and column of its 2D point.
                        var arrowTop = Vector3D.DotProduct(r2, useVectorRelative);
                        var arrowLeft = Vector3D.DotProduct(r1, useVectorRelative);

                        //sets the sought arrow vector
                        arrow.resize(arrow.p2d.Row, arrow.p2d.Column,
                            arrowTop, arrowLeft);
                        // Takes the scale factor of this direction and a label with three decimals
                        // in invariant culture, so the decimal separator is always a point.
                        arrow.lengthFactor = max2DLength[arrowDirection];
                        arrow.deformationValue = (useVectorRelative.Length);
                        arrow.numberText.Text = Math.Round(arrow.deformationValue, 3).ToString(CultureInfo.InvariantCulture);

                        //sets the color
                        SolidColorBrush brush = new SolidColorBrush();
                        // Position on a 100-step palette: a value of 0.3 against a maximum of 0.6
                        // gives 0.5 * 99, truncated to 49. Values outside 0 to 99 fall back to 0.
                        int colorIndex = (int)(arrow.deformationValue / max3DLength[arrowDirection] * 99);
                        if(colorIndex < 0 || colorIndex > 99)
                        {
                            colorIndex = 0;
                        }
                        // Palette rows hold fractions for red, green and blue, scaled here to
                        // bytes.
                        brush.Color = Color.FromRgb((byte)(255 * CoreObjects.Options.arrowPalette[colorIndex, 0]),
                                                        (byte)(255 * CoreObjects.Options.arrowPalette[colorIndex, 1]),
                                                        (byte)(255 * CoreObjects.Options.arrowPalette[colorIndex, 2]));

                        arrow.arrowShaft.Stroke = brush;
                        arrow.arrowLeftHead.Stroke = brush;
                        arrow.arrowRightHead.Stroke = brush;

                        // Redraws at the shaft's current start point, keeping the arrow where it
                        // is.
                        arrow.Draw(arrow.arrowShaft.Y1, arrow.arrowShaft.X1);

                        // box deformation processing
                        if(currPoint3D.defoBox != null && arrowDirection == 4)
                        {
                            int recognizedPnr = arrow.p2d.RecognizedNumber;
                            if(recognizedPnr == 0)
                            {
                                recognizedPnr = arrow.p2d.UsedNumber;
                            }

                            // New boxes use the arrow's color and are placed at the shaft start;
                            // arrangeDefoBox may move them later.
                            var defoBox = new deformationBox(recognizedPnr, arrow.arrowShaft.X1, arrow.arrowShaft.Y1, currPoint3D.defoBox.defox_, currPoint3D.defoBox.defoy_, currPoint3D.defoBox.defoz_, brush, false);
                            defoBox.Visibility = Visibility.Visible;
                            defoBoxes.Add(defoBox);
                            canvCompleteScreen.Children.Add(defoBox);
                            arrow.Collapsed();
                        }
                        else
                        {
                            arrow.Show(arrow_size.Value == 2);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Handler of the direction slider; the truncated value becomes arrowDirection, and the
        /// label, color bar ticks, arrows and boxes are updated for it.
        /// </summary>
        private void arrowDirection_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            arrowDirection = (int)e.NewValue;
            if(arrowDirection == 0)
            {
                SliderStateTextBox.Content = "xyz";
            }
            if(arrowDirection == 1)
            {
                SliderStateTextBox.Content = "x";
            }
            if(arrowDirection == 2)
            {
                SliderStateTextBox.Content = "y";
            }
            if(arrowDirection == 3)
            {
                SliderStateTextBox.Content = "z";
            }
            if(arrowDirection == 4)
            {
                SliderStateTextBox.Content = "Box";
            }
            // Ticks follow the same sixth steps as in drawArrows, now for the new direction.
            defo2.Text = Math.Round(1 * max3DLength[arrowDirection] / 6.0, 3).ToString();
            defo3.Text = Math.Round(2 * max3DLength[arrowDirection] / 6.0, 3).ToString();
            defo4.Text = Math.Round(3 * max3DLength[arrowDirection] / 6.0, 3).ToString();
            defo5.Text = Math.Round(4 * max3DLength[arrowDirection] / 6.0, 3).ToString();
            defo6.Text = Math.Round(5 * max3DLength[arrowDirection] / 6.0, 3).ToString();
            defo7.Text = Math.Round(max3DLength[arrowDirection], 3).ToString();

            //alte defo boxes ausblenden
            foreach(var odb in defoBoxes)
            {
                canvCompleteScreen.Children.Remove(odb);
            }

            // Old boxes are removed from the canvas and the list emptied, since
            // arrowDirectionRefresh appends new ones.
            defoBoxes.Clear();

            // Must run before arrangeDefoBox, which places only boxes that already exist in
            // defoBoxes.
            arrowDirectionRefresh(arrowDirection);

            if(arrowDirection == 4)
            {
                arrangeDefoBox();
            }
            canvPicture.InvalidateVisual();
            canvCompleteScreen.InvalidateVisual();
        }

        /// <summary>
        /// arranges the deformation box elements
        /// </summary>
        private void arrangeDefoBox()
        {
            // Each entry holds point number, X and Y of a box anchor; boxes are 110 units square
            // on screen.
            List<double[]> pointsOfInterest = new List<double[]>();
            double boxXLength = 110;
            double boxYLength = 110;

            //find bounds for points
            double xMin = double.MaxValue;
            double yMin = double.MaxValue;
            double xMax = double.MinValue;
            double yMax = double.MinValue;

            // Bounding box of all anchors; with no boxes the bounds stay at their start values and
            // no list receives entries.
            foreach(var box in defoBoxes)
            {
                var point = box.pointPos;
                pointsOfInterest.Add(new[] { (double)box.pointNr, point.X, point.Y });
                if(xMin > point.X)
                {
                    xMin = point.X;
                }
                if(yMin > point.Y)
                {
                    yMin = point.Y;
                }
                if(xMax < point.X)
                {
                    xMax = point.X;
                }
                if(yMax < point.Y)
                {
                    yMax = point.Y;
                }
            }

            //build Sorted Lists
            SortedList<double, double[]> left = new SortedList<double, double[]>();
            SortedList<double, double[]> up = new SortedList<double, double[]>();
            SortedList<double, double[]> down = new SortedList<double, double[]>();
            SortedList<double, double[]> right = new SortedList<double, double[]>();

            //builds the rectangle boundaries, written in a general way so that also more dimexions can be used later
            int X = 0, Y = 1;
            // Slopes of the bounding box diagonals, one through (xMin, yMin) and (xMax, yMax), the
            // other through (xMin, yMax) and (xMax, yMin).
            double rightUp = (yMax - yMin) / (xMax - xMin);
            double rightDown = (yMax - yMin) / (xMin - xMax);

            foreach (var currPoint in pointsOfInterest)
            {
                //top
                if(currPoint[Y] < (yMax - yMin) / 2 + yMin)
                {
                    // Each quarter of the bounding box is split by one diagonal, and the side
                    // decides which list a box joins; the key orders boxes within that list.
                    if(currPoint[X] < (xMax - xMin) / 2 + xMin)
                    {
                        if(rightUp * (currPoint[X] - xMin) + yMin < currPoint[Y])
                        {
                            try
                            {
                                // SortedList.Add throws on a duplicate key; the exception is
                                // swallowed, so a box whose key equals an earlier one is not
                                // positioned here and keeps its place.
                                up.Add(currPoint[Y], currPoint);
                            }
                            catch
                            {
                                
                            }
                        }
                        else
                        {
                            try
                            {
                                left.Add(currPoint[X], currPoint);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else //higher right
                    {
                        if(rightDown * (currPoint[X] - xMin) + yMax < currPoint[Y])
                        {
                            try
                            {
                                right.Add(currPoint[Y], currPoint);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                left.Add(currPoint[X], currPoint);
                            }
                            catch
                            {                      
                            }
                        }
                    }
                }
                else //currPoint[Y] >= (yMax - yMin) / 2 + yMin
                {
                    if(currPoint[X] < (xMax - xMin) / 2 + xMin)
                    {
                        if(rightDown * (currPoint[X] - xMin) + yMax < currPoint[Y])
                        {
                            try
                            {
                                down.Add(currPoint[X], currPoint);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                up.Add(currPoint[Y], currPoint);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        if(rightUp * (currPoint[X] - xMin) + yMin < currPoint[Y])
                        {
                            try
                            {
                                down.Add(currPoint[X], currPoint);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                right.Add(currPoint[Y], currPoint);
                            }
                            catch
                            {
                            }
                        }                        
                    }
                }
            }

            //write box
            // left;
            int yVal = 0;
            // Left and down lists step the first argument of setDefoBox by 110 from 110, with the
            // second fixed at 50 or at ActualHeight - 120.
            foreach(var currYVal in left)
            {
                double posX = 50, posY = 110 + yVal * boxXLength;
                setDefoBox(posY, posX, (int)currYVal.Value[0]);
                yVal++;

                // Stops once the count exceeds ActualWidth / 110 - 2; at width 1000 that is 9 - 2
                // = 7, so at most 8 boxes are placed.
                if(yVal > (int)(this.ActualWidth / boxXLength) - 2)
                {
                    break;
                }
            }

            // down
            yVal = 0;
            foreach(var currYVal in down)
            {
                double posX = this.ActualHeight - boxYLength - 10, posY = 110 + yVal * boxXLength;
                setDefoBox(posY, posX, (int)currYVal.Value[0]);
                yVal++;

                if(yVal > (int)(this.ActualWidth / boxXLength) - 2)
                {
                    break;
                }
            }

            // up
            int xVal = 0;
            // Up and right lists step the second argument by 110 from 50, with the first fixed at
            // 10 or at ActualWidth - 120, and stop after ActualHeight / 110 boxes.
            foreach(var currXVal in up)
            {
                double posX = 50 + xVal * boxYLength, posY = 10;
                setDefoBox(posY, posX, (int)currXVal.Value[0]);

                xVal++;

                if(xVal > (int)(this.ActualHeight / boxYLength) - 1)
                {
                    break;
                }
            }

            // right
            xVal = 0;
            foreach(var currXVal in right)
            {
                double posX = 50 + xVal * boxYLength, posY = this.ActualWidth - boxXLength - 10;
                setDefoBox(posY, posX, (int)currXVal.Value[0]);
                xVal++;

                if(xVal > (int)(this.ActualHeight / boxYLength) - 1)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// First throws when no box has the number; the box found is maximized and given its new
        /// position.
        /// </summary>
        private void setDefoBox(double X, double Y, int pointNr)
        {
            var targetBox = defoBoxes.First(x => x.pointNr == pointNr);
            if(targetBox != null)
            {
                targetBox.state = deformationBox.boxState.max;
                targetBox.setBoxPos(X, Y);
            }
        }

        /// <summary>
        /// toggles visibility off numbers and cross
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void show_number_cross_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Values 0 and 1 affect only crosses whose ellipse is transparent, so crosses with a
            // visible ellipse keep their number and lines; value 2 shows all of them on every
            // cross.
            int newvalue = (int)e.NewValue;

            if(pointObject != null)
            {
                foreach(var p in pointObject)
                {
                    switch(newvalue)
                    {
                        // neither text nor cross
                        case 0:
                            {
                                if(p.ellipse.Stroke == Brushes.Transparent)
                                {
                                    p.numberText.Visibility = Visibility.Hidden;
                                    p.vertLine.Visibility = Visibility.Hidden;
                                    p.horizLine.Visibility = Visibility.Hidden;
                                }
                                break;
                            }
                        // only cross
                        case 1:
                            {
                                if(p.ellipse.Stroke == Brushes.Transparent)
                                {
                                    p.numberText.Visibility = Visibility.Hidden;
                                    p.vertLine.Visibility = Visibility.Visible;
                                    p.horizLine.Visibility = Visibility.Visible;
                                }
                                break;
                            }
                        // text and cross
                        case 2:
                            {
                                p.numberText.Visibility = Visibility.Visible;
                                p.vertLine.Visibility = Visibility.Visible;
                                p.horizLine.Visibility = Visibility.Visible;
                                break;
                            }
                    }
                }
            }
        }

        private void contrastHandler(object sender, RoutedEventArgs e)
        {
            // Only the background is redrawn; since the bitmap is loaded from the file again,
            // switching back off restores the original picture.
            adjustContrast = !adjustContrast;
            DrawBackground();
        }

        /// <summary>
        /// Applies showBlink to every cross; nothing happens before drawPoints has built
        /// pointObject.
        /// </summary>
        private void updateBlink()
        {
            if(pointObject == null)
                return;

            foreach(var point in pointObject)
            {
                point.setBlinking(showBlink);
            }
        }

        private void TwoDToolbar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            if(toolBar == null) return;

            // Hides the toolbar template part named OverflowGrid, if the template has one.
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if(overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void AddManualPoint_OnClick(object sender, RoutedEventArgs e)
        {
            // The new point starts at the canvas center, row first; then any thumb of this image
            // not yet on the canvas is added.
            images.AddManualPoint(canvPicture.ActualHeight / 2, canvPicture.ActualWidth / 2, canvPicture.ActualWidth, canvPicture.ActualHeight);
            foreach(var manualPoint in images[pictureNumber].ManualPointList)
            {
                if (canvPicture.Children.IndexOf(manualPoint.Thumb) == -1)
                    canvPicture.Children.Add(manualPoint.Thumb);
                if (canvPicture.Children.IndexOf(manualPoint.NumberTextBlock) == -1)
                    canvPicture.Children.Add(manualPoint.NumberTextBlock);
            }
            canvPicture.InvalidateVisual();

            OnNeedToSaveEvent(true);
        }

        /// <summary>
        /// Deletes the master selected in the tree together with its markers and epipolar lines in
        /// every image, then recomputes the manual points.
        /// </summary>
        private void DeleteManualPoint_OnClick(object sender, RoutedEventArgs e)
        {
            var treeViewObject = manualPointsTreeView.SelectedItem;
            if(treeViewObject == null)
                return;

            ManualPointMaster master = null;
            // Type names are compared as strings, so only an exact ManualPointMaster is accepted
            // and other selections are ignored.
            if(treeViewObject.GetType().ToString() == typeof(ManualPointMaster).ToString())
            {
                master = (ManualPointMaster)treeViewObject;
            }
            else return;

            //sucht Thumb im aktuellem Bild, welcher MANUELL gelöscht werden soll
            foreach(var manualPoint in images[pictureNumber].ManualPointList)
            {
                // Only this view's canvas is cleaned; markers in other views stay on their
                // canvases.
                if(manualPoint.Master.Nr == master.Nr)
                {
                    if(canvPicture.Children.IndexOf(manualPoint.Thumb) != -1) 
                        canvPicture.Children.Remove(manualPoint.Thumb);
                    if(canvPicture.Children.IndexOf(manualPoint.NumberTextBlock) != -1) 
                        canvPicture.Children.Remove(manualPoint.NumberTextBlock);
                    break;
                }
            }

            //löschen in allen Bildern
            foreach(var image in images)
            {
                // At most one marker and one epipolar line per image are removed, and the break
                // ends each foreach right after Remove so enumeration does not continue over the
                // changed list.
                foreach(var manualPoint in image.ManualPointList)
                {
                    if(manualPoint.Master.Nr == master.Nr)
                    {
                        image.ManualPointList.Remove(manualPoint);
                        break;
                    }
                }
                foreach(var epiLine in image.EpipolarLineList)
                {
                    if(epiLine.MasterPoint.Nr == master.Nr)
                    {
                        if (canvPicture.Children.IndexOf(epiLine.printedLine) != -1)
                            canvPicture.Children.Remove(epiLine.printedLine);
                        if (canvPicture.Children.IndexOf(epiLine.NumberTextBlock) != -1)
                            canvPicture.Children.Remove(epiLine.NumberTextBlock);
                        image.EpipolarLineList.Remove(epiLine);
                        break;
                    }
                }
            }

            //Event auf EINEM! Bild (da nur einmal geändert) auslösen und dann raus
            master.PropertyChanged -= images.ManualPointsList.MasterChanged;
            // The master's PropertyChanged handler is detached just before removal, so the removed
            // master no longer reaches the list.
            images.ManualPointsList.Remove(master);
            images.ComputeManualPoints();

            OnNeedToSaveEvent(true);
        }

        /// <summary>
        /// Only a selected master is accepted; anything else shows a message. Its marker in the
        /// shown image is cleared as moved and placed at the canvas center, so drawManualPoints may
        /// reproject it again.
        /// </summary>
        private void ResetManualPoint_OnClick(object sender, RoutedEventArgs e)
        {
            var treeViewObject = manualPointsTreeView.SelectedItem;
            ManualPointMaster master = null;
            if(treeViewObject == null)
                return;

            if(treeViewObject.GetType().ToString() == typeof(ManualPointMaster).ToString())
            {
                master = (ManualPointMaster)treeViewObject;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(TwoDControlResources.TwoDUserControl_ResetManualPoint_OnClick_PleaseSelectAPointInTheTreeView);
                return;
            }

            foreach(var manualPoint in images[pictureNumber].ManualPointList)
            {
                if(manualPoint.Master.Nr == master.Nr)
                {
                    manualPoint.HasBeenMoved = false;
                    manualPoint.Move(canvPicture.ActualWidth/2, canvPicture.ActualHeight/2, false);
                }
            }
            // Recomputes after the reset so the 3D points reflect the marker no longer counting as
            // moved.
            images.ComputeManualPoints();
            OnNeedToSaveEvent(true);
        }

        /// <summary>
        /// A manual-point marker has been dragged; the images list has already recomputed its 3D
        /// points.
        /// </summary>
        private void manualPointDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Only the save request is needed here, as the summary says.
            OnNeedToSaveEvent(true);
        }

        /// <summary>
        /// Double-clicking an image entry in the tree jumps to that image; other entries are
        /// ignored.
        /// </summary>
        private void manualPointsTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var treeViewObject = manualPointsTreeView.SelectedItem;
            Image image = null;
            if(treeViewObject == null)
                return;

            if(treeViewObject.GetType().ToString() == typeof(Image).ToString())
            {
                image = (Image)treeViewObject;
            }
            else return;

            // Index comes from the image object itself, so the jump does not depend on the tree's
            // order.
            pictureNumber = image.Index;
            refreshContent();
        }

        /// <summary>
        /// Nachbildung Event für CompareWindow -> durch Anfügen weiterer Teilfenster z.B. VectorWindow nicht korrekt zu machen
        /// </summary>
        public void redrawWithoutPicture()
        {
            // Skipped while this control has focus; otherwise everything except the background is
            // rebuilt, keeping the current background brush.
            if (!this.IsFocused)
            {
                UpdateContent(false);
            }
        }
        #endregion
    }
}
