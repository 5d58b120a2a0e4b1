// Stands in for the outside angle plug-in (IAngle3D).
using System;
using System.Windows.Media.Media3D;
using SharedDataStructures;

namespace Plugins
{
    /// <summary>
    /// Angle between two vectors.
    /// </summary>
    public class VectorAngle : IAngle3D
    {
        /// <summary>
        /// Licence answer of the stand-in: refused.
        /// </summary>
        public bool IsAvailable => false;

        /// <summary>
        /// Angle in radians (0 to pi), from sine and cosine together so that rounding cannot leave
        /// the valid range.
        /// </summary>
        public double Compute(Vector3D v1, Vector3D v2)
        {
            return Math.Atan2(Vector3D.CrossProduct(v1, v2).Length, Vector3D.DotProduct(v1, v2));
        }
    }
}
