using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SharedDataStructures;

namespace CoreObjects
{
    /// <summary>
    /// Draggable marker of one manual point in one image. Row and Column are image pixels; the
    /// thumb and its number are placed for the canvas size CanvWidth x CanvHeight, with the image
    /// fitted into the canvas as the image itself is drawn (aspect ratio kept, centred).
    /// </summary>
    public class ManualPoint
    {
        private const double size = 14;
        private readonly Image image;
        private bool hasBeenMoved;

        public ManualPointMaster Master;

        /// <summary>
        /// The user has finished dragging the marker; raised after the move.
        /// </summary>
        public event System.EventHandler DragCompleted;

        /// <summary>
        /// True once the user has dragged the marker. A real change counts the master's
        /// CntHasBeenMoved up or down.
        /// </summary>
        public bool HasBeenMoved
        {
            get { return hasBeenMoved; }
            set
            {
                if (hasBeenMoved == value)
                    return;
                hasBeenMoved = value;
                Master.CntHasBeenMoved += value ? 1 : -1;
            }
        }

        public double Row;
        public double Column;
        public double CanvHeight;
        public double CanvWidth;
        public Thumb Thumb;
        public TextBlock NumberTextBlock;

        /// <summary>
        /// New marker at a canvas position (row, column) of a canvas of the given size.
        /// </summary>
        public ManualPoint(ManualPointMaster master, Image image, double row, double column, double canvasWidth, double canvasHeight)
            : this(master, image)
        {
            CanvWidth = canvasWidth;
            CanvHeight = canvasHeight;
            Move(column, row, false);
        }

        /// <summary>
        /// Marker restored from its saved form; the canvas size is set by the next SizeChange.
        /// </summary>
        public ManualPoint(ManualPointMaster master, Image image, ManualPointSerialize saved)
            : this(master, image)
        {
            HasBeenMoved = saved.HasBeenMoved;
            Move(saved.Column, saved.Row, true);
        }

        private ManualPoint(ManualPointMaster master, Image image)
        {
            Master = master;
            this.image = image;
            // A ring in the master's colour; the transparent fill keeps its inside draggable.
            FrameworkElementFactory ring = new FrameworkElementFactory(typeof(Ellipse));
            ring.SetValue(Shape.StrokeProperty, master.BackgroundBrush);
            ring.SetValue(Shape.StrokeThicknessProperty, 2.0);
            ring.SetValue(Shape.FillProperty, Brushes.Transparent);
            Thumb = new Thumb { Width = size, Height = size, Cursor = Cursors.SizeAll, Template = new ControlTemplate(typeof(Thumb)) { VisualTree = ring } };
            Thumb.DragDelta += (sender, e) =>
            {
                Vector p = toCanvas();
                Move(p.X + e.HorizontalChange, p.Y + e.VerticalChange, false);
                HasBeenMoved = true;
            };
            Thumb.DragCompleted += (sender, e) =>
            {
                if (DragCompleted != null)
                    DragCompleted(this, System.EventArgs.Empty);
            };
            NumberTextBlock = new TextBlock
            {
                Text = master.Nr.ToString(CultureInfo.InvariantCulture),
                Foreground = master.BackgroundBrush,
                FontWeight = FontWeights.Bold,
                IsHitTestVisible = false
            };
        }

        /// <summary>
        /// Moves the marker without touching HasBeenMoved. imagePixels true: x is the column and y
        /// the row in image pixels; false: x and y are canvas coordinates.
        /// </summary>
        public void Move(double x, double y, bool imagePixels)
        {
            if (imagePixels)
            {
                Column = x;
                Row = y;
            }
            else
            {
                double s, offX, offY;
                fit(out s, out offX, out offY);
                Column = (x - offX) / s;
                Row = (y - offY) / s;
            }
            place();
        }

        /// <summary>
        /// Keeps the image position and places the marker for the new canvas size.
        /// </summary>
        public void SizeChange(double canvasHeight, double canvasWidth)
        {
            CanvHeight = canvasHeight;
            CanvWidth = canvasWidth;
            place();
        }

        public ManualPointSerialize getSerialize()
        {
            return new ManualPointSerialize
            {
                Row = Row,
                Column = Column,
                Nr = Master.Nr,
                HasBeenMoved = HasBeenMoved,
                backgroundColor = ((SolidColorBrush)Master.BackgroundBrush).Color
            };
        }

        /// <summary>
        /// Scale and margins of the image in the canvas: scaled by the height when the canvas is
        /// relatively wider than the image, otherwise by the width, and centred on the spare axis.
        /// </summary>
        private void fit(out double s, out double offX, out double offY)
        {
            s = CanvWidth / CanvHeight > (double)image.Width / image.Height ? CanvHeight / image.Height : CanvWidth / image.Width;
            offX = (CanvWidth - image.Width * s) / 2;
            offY = (CanvHeight - image.Height * s) / 2;
        }

        private Vector toCanvas()
        {
            double s, offX, offY;
            fit(out s, out offX, out offY);
            return new Vector(offX + Column * s, offY + Row * s);
        }

        private void place()
        {
            Vector p = toCanvas();
            Canvas.SetLeft(Thumb, p.X - size / 2);
            Canvas.SetTop(Thumb, p.Y - size / 2);
            Canvas.SetLeft(NumberTextBlock, p.X + size / 2);
            Canvas.SetTop(NumberTextBlock, p.Y - size);
        }
    }
}
