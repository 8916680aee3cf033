using RENDALOR.Motion.Settings;
using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial;
using Rhino.Geometry;
using GH_Plane = Grasshopper.Kernel.Types.GH_Plane;
using GH_Point = Grasshopper.Kernel.Types.GH_Point;
using MatrixFrame = RENDALOR.Spatial.MatrixFrame;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper wrapper for a target.
    /// </summary>
    public class TargetWrapper : Wrapper<Target> {
        /// <summary>
        /// Provides whether this wrapper is valid or not.
        /// </summary>
        public override bool IsValid => Value != null;

        /// <summary>
        /// Initializes the target wrapper.
        /// </summary>
        public TargetWrapper() : base("Target", "Motion target.") { }

        /// <summary>
        /// Attempts to cast from the given source data. 
        /// </summary>
        /// <param name="source">Source to attempt to cast from.</param>
        /// <returns>Success of the operation.</returns>
        public override bool CastFrom(object source) {
            // target
            if (source is Target target) {
                Value = target;
                return true;
            }

            // target wrapper
            if (source is TargetWrapper w) {
                Value = w.Value;
                return true;
            }

            // point
            if (source is GH_Point point) {
                // Bare points and plain Rhino values are accepted alongside their Grasshopper goo
                // forms, so the casts for points and planes each appear twice.
                return FromPoint(point.Value);
            }

            if (source is Point3d point3d) {
                return FromPoint(point3d);
            }

            // plane
            if (source is GH_Plane plane) {
                return FromPlane(plane.Value);
            }

            if (source is Plane rPlane) {
                return FromPlane(rPlane);
            }

            // generic case
            return base.CastFrom(source);
        }

        /// <summary>
        /// Sets up this wrapper with a point source.
        /// </summary>
        /// <param name="point">Point source to set up from.</param>
        /// <returns>Success of the operation.</returns>
        private bool FromPoint(Point3d point) {
            // A point becomes a plane whose normal points down the negative Z axis, so a tool
            // reaching the target approaches it from above.
            return FromPlane(new Plane(point, -Vector3d.ZAxis));
        }

        /// <summary>
        /// Sets up this wrapper with a plane source.
        /// </summary>
        /// <param name="plane">Plane source to set up from.</param>
        /// <returns>Success of the operation.</returns>
        private bool FromPlane(Plane plane) {
            // The plane is converted to a matrix frame and wrapped as a referenced frame inside a
            // composite frame, and the target is built on that frame.
            var value = new Target(new CompositeFrame(new ReferencedFrame(Converter<MatrixFrame, Plane>.To(plane))));
            // This never fails once a plane is given, so point and plane casts always report
            // success.
            Value = value;
            return true;
        }
    }
}
