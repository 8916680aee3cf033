/*
 * Converts between Grasshopper curve goos and section geometry by passing the wrapped Rhino curve
 * through the section-geometry/Rhino-curve converter in each direction, so the geometry rules live
 * in that converter.
 */
using Grasshopper.Kernel.Types;

using RENDALOR.Motion.Discretization;
using RENDALOR.Runtime.Converters;

using RhinoCurve = Rhino.Geometry.Curve;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion
{
    public class GH_SectionGeometryConverter : Converter<ISectionGeometry, GH_Curve>
    {
        public override ISectionGeometry ToRENDALOR(GH_Curve curve)
        {
            return Converter<ISectionGeometry, RhinoCurve>.To(curve.Value);
        }

        public override GH_Curve FromRENDALOR(ISectionGeometry curve)
        {
            return new GH_Curve(
                Converter<ISectionGeometry, RhinoCurve>.From(curve)
                );
        }
    }
}
