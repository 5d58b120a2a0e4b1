/*
 * Draws one measured point as a sphere in a WPF 3D scene, together with a 2D label that starts
 * collapsed. The point keeps one DiffuseMaterial in a field, and quality or SetBrush swap that
 * material's brush. Show decides whether the model wears the shared selection material, that field
 * material, or nothing. Tessellate builds the sphere mesh from GetPosition, GetNormal and
 * GetTextureCoordinate, and SigmaTransform or Offset place the sphere by replacing Transform.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace CoreObjects
{
    // A measured point ...
    public class MeasuredPoint3D : ModelVisual3D
    {
        public int Number = 1;
        public int observations = 10;//observation numbers (for quality diagram)
        public bool IsWhite = false;

        // internal backing fields
        const double radius = 10;
        Brush _quality;//the brush of the material (so far the material is derived from quality values)
        DiffuseMaterial material = new DiffuseMaterial(); //the material (which is derived from quality values - with brush inside - so far)
        public TextBlock LabelBlock; //the block that contains the labels numbers/names

        public MeasuredPoint3D()
        {
            // Create a new Content Model
            Content = new GeometryModel3D();

            //create the label
            LabelBlock = new TextBlock();
            LabelBlock.FontSize += 1;
            LabelBlock.Foreground = new SolidColorBrush(Colors.DarkBlue);
            LabelBlock.Visibility = Visibility.Collapsed;
        }

        public Brush quality
        {
            get { return _quality; }
            // The comparison is by reference, so assigning the same brush object again does
            // nothing; SetBrush changes the drawn brush without touching _quality, so this getter
            // can then differ from what is shown.
            set { if (_quality != value) { _quality = value; material.Brush = quality; } }
        }

        /// <summary>
        /// Clearing the material makes the ball draw nothing while it stays in the scene; the label
        /// becomes Hidden rather than Collapsed, so it keeps its layout slot.
        /// </summary>
        public void Hide()
        {
            (Content as GeometryModel3D).Material = null;
            if (LabelBlock != null)
                LabelBlock.Visibility = Visibility.Hidden;
        }

        public void SetBrush(Brush brush)
        {
            material.Brush = brush;
        }

        public void Show(bool selected, bool isVisible)
        {
            if (selected)
                (Content as GeometryModel3D).Material = Options.selectedMaterial;
            else
            {
                if (isVisible)
                {
                    (Content as GeometryModel3D).Material = material;
                }
                else
                    Hide();
            }
        }

        public void SigmaTransform(Matrix3D _matrix3d, bool _scaleDown)
        {
            // Only the 3x3 linear part is multiplied by 0.05, so orientation is kept and the
            // OffsetX/Y/Z translation is untouched; for example, a uniform scale of 200 becomes 10
            // at the same position.
            if (_scaleDown)
            {
                //scale to visualize point ball better
                Matrix3D m = _matrix3d;
                m.M11 = m.M11 * 0.05;
                m.M12 = m.M12 * 0.05;
                m.M13 = m.M13 * 0.05;

                m.M21 = m.M21 * 0.05;
                m.M22 = m.M22 * 0.05;
                m.M23 = m.M23 * 0.05;

                m.M31 = m.M31 * 0.05;
                m.M32 = m.M32 * 0.05;
                m.M33 = m.M33 * 0.05;

                Transform = new MatrixTransform3D(m);//scale
            }
            else
                Transform = new MatrixTransform3D(_matrix3d);//scale
        }
        //rest of original geometry builder
        internal Point3D GetPosition(double t, double y)
        {
            // Compute the radius at y
            double r = radius * Math.Sqrt(1 - y * y);

            // Compute x and z
            double x = r * Math.Cos(t);
            double z = r * Math.Sin(t);

            // y is the height on a unit sphere, so r shrinks to zero at the poles: y = 0 gives a
            // point 10 from the axis at height 0, and y = 1 gives the pole (0, 10, 0).
            return new Point3D(x, radius * y, z);
        }

        /// <summary>
        /// On a sphere centred at the origin, the position vector points straight outward, so it
        /// serves as the normal; its length is radius, not 1.
        /// </summary>
        Vector3D GetNormal(double t, double y)
        {
            // Simply convert the position vector to a normal vector
            return (Vector3D)GetPosition(t, y);
        }

        Point GetTextureCoordinate(double t, double y)
        {
            Matrix m = new Matrix();
            // t in [0, 2π] maps to u in [0, 1], and y in [-1, 1] maps to v from 0.5 down to -0.5;
            // for example, t = π and y = 1 give (0.5, -0.5).
            m.Scale(1 / (2 * Math.PI), -0.5);
            Point p = new Point(t, y);
            p *= m;
            return p;
        }

        public Point3D Offset
        {
            get { return new Point3D(Transform.Value.OffsetX, Transform.Value.OffsetY, Transform.Value.OffsetZ); }
            // This replaces the whole Transform and drops any scale set by SigmaTransform; the
            // getter reads the translation from whatever Transform is current.
            set { Transform = new TranslateTransform3D(value.X, value.Y, value.Z); }
        }





        public Geometry3D Tessellate(int numberTesselations)
        {
            // Create the sphere geometry
            int numberLongitudeSteps = numberTesselations;
            int numberLatitudeSteps = numberTesselations;
            double longitudeAngle = 2 * Math.PI;
            double latitudeMin = -1;
            double latitudeMax = +1;
            double longitudeStep = longitudeAngle / numberLongitudeSteps;
            double latitudeStep = (latitudeMax - latitudeMin) / numberLatitudeSteps;

            MeshGeometry3D result = new MeshGeometry3D();
            for (int lat = 0; lat <= numberLatitudeSteps; lat++)
            {
                double y = latitudeMin + lat * latitudeStep;
                // Each row holds numberLongitudeSteps + 1 vertices because the seam at t = 0 and t
                // = 2π is stored twice, once for each texture u; 4 tessellations give 5 rows of 5,
                // or 25 vertices.
                for (int lon = 0; lon <= numberLongitudeSteps; lon++)
                {
                    double t = lon * longitudeStep;
                    result.Positions.Add(GetPosition(t, y));
                    result.Normals.Add(GetNormal(t, y));
                    result.TextureCoordinates.Add(GetTextureCoordinate(t, y));
                }
            }

            for (int lat = 0; lat < numberLatitudeSteps; lat++)
            {
                for (int lon = 0; lon < numberLongitudeSteps; lon++)
                {
                    int xCurrent = lon;
                    int xNext = (lon + 1);

                    // Row starts are multiples of the row length n + 1, and each quad between two
                    // rows becomes two triangles, so n = 4 gives 16 quads and 96 indices.
                    int yCurrent = lat * (numberLongitudeSteps + 1);
                    int yNext = (lat + 1) * (numberLongitudeSteps + 1);

                    //1,2,3
                    result.TriangleIndices.Add(xCurrent + yCurrent);
                    result.TriangleIndices.Add(xCurrent + yNext);
                    result.TriangleIndices.Add(xNext + yCurrent);

                    //4,5,6
                    result.TriangleIndices.Add(xNext + yCurrent);
                    result.TriangleIndices.Add(xCurrent + yNext);
                    result.TriangleIndices.Add(xNext + yNext);
                }
            }

            // Once frozen, the mesh is read-only, so it can be shared but must be copied before it
            // is edited.
            result.Freeze();
            return result;
        }
    }
}
