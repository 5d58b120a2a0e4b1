// Camera model shared by the stand-ins of the reprojection, point adjustment and bundle plug-ins
// (outside plug-in code).
using System.Windows.Media.Media3D;

namespace Plugins
{
    /// <summary>
    /// The photogrammetric camera: camera = {x, y, z, A1, A2, A3, B1, B2, C1, C2} with the principal
    /// point (x column, y row), the principal distance z, radial (A), decentring (B) and affinity and
    /// shear (C) distortion. The pose is the image's matrix: camera position = its offsets, a camera
    /// vector c is the world vector c * pose (as Image.calcEpipolarLine uses it).
    /// </summary>
    internal static class CameraModel
    {
        /// <summary>
        /// Distortion (du, dv) of the undistorted image coordinates (u, v) about the principal point.
        /// </summary>
        private static void Distortion(double[] k, double u, double v, out double du, out double dv)
        {
            double r2 = u * u + v * v, radial = k[3] * r2 + k[4] * r2 * r2 + k[5] * r2 * r2 * r2;
            du = u * radial + k[6] * (r2 + 2 * u * u) + 2 * k[7] * u * v + k[8] * u + k[9] * v;
            dv = v * radial + k[7] * (r2 + 2 * v * v) + 2 * k[6] * u * v;
        }

        /// <summary>
        /// Image row and column of p; false when p lies behind the camera or the input is degenerate.
        /// </summary>
        public static bool Project(Matrix3D pose, double[] camera, Point3D p, out double row, out double col)
        {
            row = col = 0;
            if (camera == null || camera.Length < 10 || camera[2] == 0 || !pose.HasInverse) return false;
            Matrix3D inverse = pose;
            inverse.Invert();
            Vector3D c = Vector3D.Multiply(p - new Point3D(pose.OffsetX, pose.OffsetY, pose.OffsetZ), inverse);
            if (c.Z * camera[2] <= 0) return false;
            double u = camera[2] * c.X / c.Z, v = camera[2] * c.Y / c.Z;
            Distortion(camera, u, v, out double du, out double dv);
            col = camera[0] + u + du;
            row = camera[1] + v + dv;
            return true;
        }

        /// <summary>
        /// World direction of the viewing ray of an image measurement (distortion removed by fixed
        /// point iteration); the ray starts at the pose offsets.
        /// </summary>
        public static Vector3D Ray(Matrix3D pose, double[] camera, double row, double col)
        {
            double u0 = col - camera[0], v0 = row - camera[1], u = u0, v = v0;
            for (int i = 0; i < 20; i++)
            {
                Distortion(camera, u, v, out double du, out double dv);
                u = u0 - du;
                v = v0 - dv;
            }
            return Vector3D.Multiply(new Vector3D(u, v, camera[2]), pose);
        }
    }
}
