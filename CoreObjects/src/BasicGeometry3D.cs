using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace CoreObjects
{
    /// <summary>
    /// Base of the tessellated bodies (cone, cylinder, disk, sphere). It is selectable like the
    /// meshes, so a click on a drawn geometry finds it by its type name.
    /// </summary>
    public abstract class BasicGeometry3D : ModelSelectable3D
    {
        internal GeometryModel3D _content;

        /// <summary>
        /// A body with its own tessellated mesh.
        /// </summary>
        protected BasicGeometry3D()
        {
            _content = new GeometryModel3D();
            _content.Geometry = Tessellate();
            Content = _content;
        }

        /// <summary>
        /// A body sharing an already tessellated mesh.
        /// </summary>
        protected BasicGeometry3D(Geometry3D mesh)
        {
            _content = new GeometryModel3D();
            _content.Geometry = mesh;
            Content = _content;
        }

        public abstract Geometry3D Tessellate();

        public static double DegToRad(double degrees)
        {
            return degrees / 180.0 * Math.PI;
        }

        /// <summary>
        /// The body's front material; null hides it.
        /// </summary>
        public Material Material
        {
            get { return _content.Material; }
            set { _content.Material = value; }
        }
    }
}
