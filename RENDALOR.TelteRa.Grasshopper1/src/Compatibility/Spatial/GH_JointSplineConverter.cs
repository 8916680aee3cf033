/*
 * Converts both ways between joint splines and Grasshopper curve goo by passing the work to the
 * joint spline/Rhino curve converter, so this class only unwraps or wraps the GH_Curve around that
 * result.
 */
using Grasshopper.Kernel.Types;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion;
using RENDALOR.Motion.Geometry;
using RENDALOR.Runtime.Converters;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    /// <summary>
    /// Converter for Joint Splines to Grasshopper.
    /// </summary>
    public class GH_JointSplineConverter : Converter<IJointSpline, GH_Curve>
    {
        /// <inheritdoc />
        public override IJointSpline ToRENDALOR(GH_Curve curve)
        {
            return Converter<IJointSpline, Curve>.To(curve.Value);
        }

        /// <inheritdoc />
        public override GH_Curve FromRENDALOR(IJointSpline curve)
        {
            return new GH_Curve(Converter<IJointSpline, Curve>.From(curve));
        }
    }
}
