using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;

namespace CyneVel
{
    /// <summary>
    /// Orbit (left button), pan (right or middle button) and zoom (wheel) of the 3D view's camera
    /// around the centre of gravity. The camera's transform is the live group Transform: zoom,
    /// rotation about the origin, the shift to the centre (_translatePre) and the pan (_translate).
    /// </summary>
    public class Mouse3DNavigation
    {
        public PerspectiveCamera camera;
        public ThreeDControl _parent;
        public Point3D cog;
        public ScaleTransform3D _scale = new ScaleTransform3D();
        public AxisAngleRotation3D _rotation = new AxisAngleRotation3D();
        public TranslateTransform3D _translatePre = new TranslateTransform3D();
        public TranslateTransform3D _translate = new TranslateTransform3D();

        private readonly Transform3DGroup transform = new Transform3DGroup();
        private FrameworkElement events;
        private Point lastPosition;
        private bool drag;

        public Mouse3DNavigation()
        {
            transform.Children.Add(_scale);
            transform.Children.Add(new RotateTransform3D(_rotation));
            transform.Children.Add(_translatePre);
            transform.Children.Add(_translate);
        }

        public Transform3D Transform
        {
            get { return transform; }
        }

        /// <summary>
        /// The element whose mouse events drive the navigation. The 3D view marks right button
        /// events as handled, so handled events are taken too; a drag that a control of the view
        /// handled itself (a slider, a deformation box) does not move the camera.
        /// </summary>
        public FrameworkElement Events
        {
            get { return events; }
            set
            {
                events = value;
                events.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(OnMouseDown), true);
                events.AddHandler(UIElement.MouseMoveEvent, new MouseEventHandler(OnMouseMove), true);
                events.AddHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(OnMouseWheel), true);
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            lastPosition = e.GetPosition(events);
            drag = !e.Handled || e.ChangedButton == MouseButton.Right;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            Point position = e.GetPosition(events);
            Vector delta = position - lastPosition;
            lastPosition = position;
            if (!drag)
                return;
            bool selecting = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) && Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
            if (e.LeftButton == MouseButtonState.Pressed && !selecting)
                Orbit(delta);
            else if (e.RightButton == MouseButtonState.Pressed || e.MiddleButton == MouseButtonState.Pressed)
                Pan(delta);
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            double factor = e.Delta > 0 ? 0.9 : 1.1;
            _scale.ScaleX *= factor;
            _scale.ScaleY *= factor;
            _scale.ScaleZ *= factor;
        }

        /// <summary>
        /// Turns the camera about its own up and right axes, 0.4 degrees a pixel.
        /// </summary>
        private void Orbit(Vector delta)
        {
            if (delta.Length == 0)
                return;
            Vector3D axis = new Vector3D(delta.Y, -delta.X, 0);
            Quaternion q = new Quaternion(_rotation.Axis, _rotation.Angle) * new Quaternion(axis, delta.Length * 0.4);
            _rotation.Axis = q.IsIdentity ? new Vector3D(0, 0, 1) : q.Axis;
            _rotation.Angle = q.Angle;
        }

        /// <summary>
        /// Moves the camera in its image plane, so that the scene follows the mouse. The field of
        /// view is horizontal, so it spans the width.
        /// </summary>
        private void Pan(Vector delta)
        {
            double width = Math.Max(events.ActualWidth, 1);
            double distance = ((Vector3D)camera.Position).Length * _scale.ScaleX;
            double perPixel = 2 * distance * Math.Tan(camera.FieldOfView * Math.PI / 360) / width;
            Vector3D local = new Vector3D(delta.X * perPixel, delta.Y * perPixel, 0);
            Vector3D world = new RotateTransform3D(_rotation).Transform(local);
            _translate.OffsetX += world.X;
            _translate.OffsetY += world.Y;
            _translate.OffsetZ += world.Z;
        }
    }
}
