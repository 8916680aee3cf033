/*
 * Bridges ICurve and Grasshopper's GH_Curve by unwrapping to, or wrapping around, a Rhino curve
 * and delegating the real conversion in both directions to the ICurve–RhinoCurve converter, so
 * both directions follow that converter's rules.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial {
    using Grasshopper.Kernel.Types;
    using RENDALOR.Runtime.Converters;
    using RENDALOR.Spatial.Curves;
    using RhinoArc = Rhino.Geometry.Arc;
    using RhinoCircle = Rhino.Geometry.Circle;
    using RhinoCurve = Rhino.Geometry.Curve;
    using RhinoLine = Rhino.Geometry.Line;

    public class GH_CurveConverter : Converter<ICurve, GH_Curve> {
        public override ICurve ToRENDALOR(GH_Curve curve) {
            return Converter<ICurve, RhinoCurve>.To(curve.Value);
        }

        public override GH_Curve FromRENDALOR(ICurve curve) {
            return new GH_Curve(Converter<ICurve, RhinoCurve>.From(curve));
        }
    } // Spatial.GH_CurveConverter
} // GH_CurveConverter!
