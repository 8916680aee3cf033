/*
 * Small vector checks: nearness of two vectors within a tolerance, and turning a vector to the
 * guide's side.
 */
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers {
    // ReSharper disable once InconsistentNaming
    public static class VectorHelpers {
        public static bool IsSimilarTo(this Vector3d first, Vector3d second, double tolerance) {
            return (first - second).Length < tolerance;
        }

        /// <summary>
        /// A negative dot product means the vectors point apart, so the vector is reversed; a
        /// perpendicular vector is kept.
        /// </summary>
        public static Vector3d Flip(this Vector3d vector, Vector3d guide) {
            if (Vector3d.Multiply(vector, guide) < 0)
                return -vector;
            return vector;
        }
    }
}
