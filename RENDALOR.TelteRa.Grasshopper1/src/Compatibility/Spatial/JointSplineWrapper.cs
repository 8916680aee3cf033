using Grasshopper.Kernel.Types;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion;
using RENDALOR.Motion.Geometry;
using RENDALOR.Runtime.Converters;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    /// <summary>
    /// Wraps and stores Joint Splines.
    /// </summary>
    public class JointSplineWrapper : Wrapper<IJointSpline>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JointSplineWrapper"/> class.
        /// </summary>
        public JointSplineWrapper() : base("Joint Spline", "Joint spline.")
        {

        }

        /// <summary>
        /// Casts the given object to the wrapped type.
        /// Returns false if the cast failed and leaves Value unchanged.
        /// </summary>
        public override bool CastFrom(object source)
        {
            switch (source)
            {
                // Order matters: the specific wrapper types come before the general IWrapper case,
                // which would otherwise also match them.
                case JointSplineWrapper wrapper:
                    return FromJointSpline(wrapper.Value);
                case IJointSpline spline:
                    return FromJointSpline(spline);
                // A section wrapper counts only when it holds a joint spline; other section
                // geometry falls through to the later cases.
                case SectionGeometryWrapper wrapper when wrapper.Value is IJointSpline wrappedSpline:
                    return FromJointSpline(wrappedSpline);
                case IWrapper wrapper when wrapper.Wrapped is IJointSpline wrappedSpline:
                    return FromJointSpline(wrappedSpline);
                default:
                    // Value is untouched for unsupported sources.
                    return false;
            }
        }

        /// <summary>
        /// Set the given value as the wrapped data.
        /// </summary>
        /// <param name="spline"></param>
        /// <returns></returns>
        private bool FromJointSpline(IJointSpline spline)
        {
            // The spline is stored by reference with no copy, so source and target share one
            // instance.
            Value = spline;
            return true;
        }

        /// <summary>
        /// Attempts to cast the wrapper to the given target argument. Returns true if successful.
        /// </summary>
        public override bool CastTo<TTarget>(ref TTarget result)
        {
            // The match is on the requested target type, so a null result is still handled.
            switch (typeof(TTarget))
            {
                case var t when t == typeof(GH_Curve):
                    // The curve is converted to NURBS here, whereas the Curve case returns the
                    // converter output directly.
                    result = (TTarget) (object) new GH_Curve(Converter<IJointSpline, Curve>.From(Value).ToNurbsCurve());
                    return true;
                case var t when t == typeof(Curve):
                    result = (TTarget) (object) Converter<IJointSpline, Curve>.From(Value);
                    return true;
                default:
                    // Other targets are handled by the generic wrapper cast.
                    return base.CastTo(ref result);
            }
        }
    }
}
