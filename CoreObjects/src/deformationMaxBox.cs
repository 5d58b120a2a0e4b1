/*
 * Builds a white, bordered label that shows a point number, its dX, dY and dZ, and optionally
 * their Euclidean length, with the border, title and minimise glyph in one brush. The box never
 * moves itself: a left-button drag captures the mouse and reports each step as a delta through
 * OnBoxMove, and the minus glyph raises OnMinimiseClick, so the subscriber sets position and
 * visibility. Update can be called again to refresh the values or only the colour. BringToFront
 * needs the box to sit inside a Panel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CoreObjects
{
    /// <summary>
    /// Large deformation label: point number, dX, dY, dZ and (unless hidden) the length, framed in
    /// the point's brush. It can be minimised and dragged with the left mouse button.
    /// </summary>
    public class deformationMaxBox : Border
    {
        public delegate void minimiseClickEvent();
        public event minimiseClickEvent OnMinimiseClick;
        public delegate void boxMoveEvent(double dx, double dy);
        public event boxMoveEvent OnBoxMove;

        private readonly bool hideLength;
        private readonly TextBlock title = new TextBlock { FontWeight = FontWeights.Bold };
        private readonly TextBlock minimise = new TextBlock { Text = "\u2212", FontWeight = FontWeights.Bold, Margin = new Thickness(8, 0, 0, 0), Cursor = Cursors.Hand };
        private readonly TextBlock values = new TextBlock();
        /// <summary>
        /// Last mouse position in the parent's coordinates, so each move reports only the step
        /// since the previous one.
        /// </summary>
        private Point lastPos;

        public deformationMaxBox(int pointNr, double dx, double dy, double dz, Brush brush, bool hideLength)
        {
            this.hideLength = hideLength;
            Background = Brushes.White;
            BorderThickness = new Thickness(2);
            CornerRadius = new CornerRadius(3);
            Padding = new Thickness(4, 2, 4, 2);
            Cursor = Cursors.SizeAll;

            DockPanel header = new DockPanel();
            DockPanel.SetDock(minimise, Dock.Right);
            header.Children.Add(minimise);
            header.Children.Add(title);
            StackPanel panel = new StackPanel();
            panel.Children.Add(header);
            panel.Children.Add(values);
            Child = panel;

            minimise.MouseLeftButtonDown += (sender, e) =>
            {
                // Marking the press as handled stops it bubbling to the box's own handler below,
                // so a click on the glyph does not start a drag.
                e.Handled = true;
                OnMinimiseClick?.Invoke();
            };
            // Positions are taken in the parent panel, which does not move with the box.
            MouseLeftButtonDown += (sender, e) =>
            {
                lastPos = e.GetPosition((IInputElement)Parent);
                CaptureMouse();
                e.Handled = true;
            };
            MouseMove += (sender, e) =>
            {
                // Moves without a captured press, such as plain hovering, are ignored.
                if (!IsMouseCaptured)
                    return;
                Point p = e.GetPosition((IInputElement)Parent);
                // Example: parent positions (100,50) then (103,48) raise OnBoxMove(3,-2).
                OnBoxMove?.Invoke(p.X - lastPos.X, p.Y - lastPos.Y);
                lastPos = p;
            };
            MouseLeftButtonUp += (sender, e) => ReleaseMouseCapture();

            Update(pointNr, dx, dy, dz, brush);
        }

        /// <summary>
        /// Shows new values and colour.
        /// </summary>
        public void Update(int pointNr, double dx, double dy, double dz, Brush brush)
        {
            title.Text = pointNr.ToString();
            values.Text = string.Format("dX: {0:0.000}\ndY: {1:0.000}\ndZ: {2:0.000}", dx, dy, dz);
            if (!hideLength)
                values.Text += string.Format("\nL: {0:0.000}", Math.Sqrt(dx * dx + dy * dy + dz * dz));
            Update(brush);
        }

        /// <summary>
        /// Shows a new colour.
        /// </summary>
        public void Update(Brush brush)
        {
            BorderBrush = brush;
            title.Foreground = brush;
            minimise.Foreground = brush;
        }

        /// <summary>
        /// Puts the box above all its siblings.
        /// </summary>
        public void BringToFront()
        {
            Panel parent = (Panel)Parent;
            // Z-index becomes one above the highest sibling's, for example siblings at 0 and 4
            // give 5; with no siblings DefaultIfEmpty yields 0, so the box gets 1.
            Panel.SetZIndex(this, parent.Children.Cast<UIElement>().Where(c => c != this).Select(Panel.GetZIndex).DefaultIfEmpty(0).Max() + 1);
        }
    }
}
