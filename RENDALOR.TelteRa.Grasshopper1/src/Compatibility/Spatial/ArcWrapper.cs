/*
 * Moves Arc values into and out of the wrapper that Grasshopper passes along wires. CastFrom
 * accepts this wrapper, Grasshopper and Rhino arcs, section geometry or any IWrapper holding an
 * Arc, and a bare Arc, converting Rhino arcs through the shared Arc–RhinoArc converter. CastTo
 * goes the other way, producing Grasshopper arcs, Rhino arcs or NURBS curves, and otherwise defers
 * to the base wrapper.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial {
    using Grasshopper.Kernel.Types;
    using RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion;
    using RENDALOR.Runtime.Converters;
    using RENDALOR.Spatial.Curves;
    using RhinoCurve = Rhino.Geometry.Curve;
    using RhinoArc = Rhino.Geometry.Arc;

    public class ArcWrapper : Wrapper<Arc> {
        public ArcWrapper() : base("Arc", "Arc.") {
        }

        public override bool CastFrom(object source) {
            if (source is ArcWrapper) {
                return this.FromArc(((ArcWrapper) source).Value);
            }

            if (source is GH_Arc) {
                return this.FromRhinoArc(((GH_Arc) source).Value);
            }

            if (source is RhinoArc) {
                return this.FromRhinoArc((RhinoArc) source);
            }

            // A section geometry wrapper that holds anything other than an Arc fails here instead
            // of falling through to the later checks.
            if (source is SectionGeometryWrapper) {
                var geometry = ((SectionGeometryWrapper) source).Value;
                if (geometry is Arc) {
                    return this.FromArc((Arc) (object) geometry);
                } else {
                    return false;
                }
            }

            if (source is IWrapper) {
                var obj = ((IWrapper) source).Wrapped;
                if (obj is Arc) {
                    return this.FromArc((Arc) obj);
                } else {
                    return false;
                }
            }

            if (source is Arc)
                return this.FromArc((Arc) source);

            return false;
        }

        private bool FromArc(Arc arc) {
            this.Value = arc;
            return true;
        }

        private bool FromRhinoArc(RhinoArc arc) {
            this.Value = Converter<Arc, RhinoArc>.To(arc);
            return true;
        }

        /// <summary>
        /// The checks test the requested target type, so the incoming value of result may be
        /// null.
        /// </summary>
        public override bool CastTo<TTarget>(ref TTarget result) {
            // IsAssignableFrom also matches base types of GH_Arc, so a request for object receives
            // a GH_Arc, and this branch wins before the curve branches are tried.
            if (typeof(TTarget).IsAssignableFrom(typeof(GH_Arc))) {
                result = (TTarget) (object) new GH_Arc(Converter<Arc, RhinoArc>.From(this.Value));
                return true;
            }

            // This tests the instance in result; RhinoArc is a struct, so a RhinoArc target always
            // arrives holding a value and matches.
            if (result is RhinoArc) {
                result = (TTarget) (object) Converter<Arc, RhinoArc>.From(this.Value);
                return true;
            }

            if (typeof(TTarget).IsAssignableFrom(typeof(GH_Curve))) {
                var arc = Converter<Arc, RhinoArc>.From(this.Value);
                // The arc is turned into a NURBS curve so it can be wrapped as a general
                // Grasshopper curve.
                result = (TTarget) (object) new GH_Curve((RhinoCurve) arc.ToNurbsCurve());
                return true;
            }

            if (typeof(TTarget).IsAssignableFrom(typeof(RhinoCurve))) {
                result = (TTarget) (object) Converter<Arc, RhinoArc>.From(this.Value).ToNurbsCurve();
                return true;
            }

            return base.CastTo(ref result);
        }
    } // Spatial.ArcWrapper
} // ArcWrapper!
