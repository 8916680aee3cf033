/*
 * Wraps Blend curves for Grasshopper wires. CastFrom accepts another Blend wrapper, section
 * geometry or any IWrapper holding a Blend, and a bare Blend; unlike the arc and circle wrappers
 * it takes no Rhino or Grasshopper geometry as input. CastTo yields a Grasshopper curve or a Rhino
 * curve and otherwise defers to the base wrapper.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial {
    using Grasshopper.Kernel.Types;
    using RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion;
    using RENDALOR.Runtime.Converters;
    using RENDALOR.Spatial.Curves;
    using RhinoCurve = Rhino.Geometry.Curve;

    public class BlendWrapper : Wrapper<Blend> {
        public BlendWrapper() : base("Blend", "Blend.") {
        }

        public override bool CastFrom(object source) {
            if (source is BlendWrapper) {
                return this.FromBlend(((BlendWrapper) source).Value);
            } 
            
            if (source is SectionGeometryWrapper) {
                var geometry = ((SectionGeometryWrapper) source).Value;
                if (geometry is Blend) {
                    return this.FromBlend((Blend) (object) geometry);
                } else {
                    return false;
                }
            }

            if (source is IWrapper) {
                var obj = ((IWrapper) source).Wrapped;
                if (obj is Blend) {
                    return this.FromBlend((Blend) obj);
                } else {
                    return false;
                }
            }

            if (source is Blend)
                return this.FromBlend((Blend) source);

            return false;
        }

        private bool FromBlend(Blend blend) {
            this.Value = blend;
            return true;
        }

        public override bool CastTo<TTarget>(ref TTarget result) {
            // Targets are matched by exact type, so a request for a base type such as object skips
            // both branches and goes to the base cast.
            if (typeof(TTarget) == typeof(GH_Curve)) {
                var curve = Converter<Blend, RhinoCurve>.From(this.Value);
                result = (TTarget) (object) new GH_Curve(curve.ToNurbsCurve());
                return true;
            }

            if (typeof(TTarget) == typeof(RhinoCurve)) {
                // Unlike the GH_Curve branch, the converted curve is returned as is, without
                // turning it into a NURBS curve.
                result = (TTarget) (object) Converter<Blend, RhinoCurve>.From(this.Value);
                return true;
            }

            return base.CastTo(ref result);
        }
    } // Spatial.BlendWrapper
} // BlendWrapper!
