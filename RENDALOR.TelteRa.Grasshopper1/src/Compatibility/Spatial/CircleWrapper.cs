/*
 * Moves Circle values into and out of the wrapper that Grasshopper passes along wires. CastFrom
 * takes a Circle wrapper, a Grasshopper or Rhino circle, section geometry or any IWrapper holding
 * a Circle, or a bare Circle, converting Rhino circles through the Circle–RhinoCircle converter.
 * CastTo produces a Grasshopper circle, a Rhino circle, or the circle as a NURBS curve in
 * Grasshopper or Rhino form, falling back on the base wrapper.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial {
    using Grasshopper.Kernel;
    using Grasshopper.Kernel.Types;
    using RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion;
    using RENDALOR.Runtime.Converters;
    using RENDALOR.Spatial.Curves;
    using RENDALOR.UI.Display;
    using RhinoCircle = Rhino.Geometry.Circle;
    using RhinoCurve = Rhino.Geometry.Curve;

    public class CircleWrapper : Wrapper<Circle> {
        public CircleWrapper() : base("Circle", "Circle.") {
        }

        public override bool CastFrom(object source) {
            if (source is CircleWrapper) {
                return this.FromCircle(((CircleWrapper) source).Value);
            }

            if (source is GH_Circle) {
                return this.FromRhinoCircle(((GH_Circle) source).Value);
            }

            if (source is RhinoCircle) {
                return this.FromRhinoCircle((RhinoCircle) source);
            }

            // A section geometry wrapper not holding a Circle returns false here and never reaches
            // the IWrapper or bare Circle checks.
            if (source is SectionGeometryWrapper) {
                var geometry = ((SectionGeometryWrapper) source).Value;
                if (geometry is Circle) {
                    return this.FromCircle((Circle) (object) geometry);
                } else {
                    return false;
                }
            }

            if (source is IWrapper) {
                var obj = ((IWrapper) source).Wrapped;
                if (obj is Circle) {
                    return this.FromCircle((Circle) obj);
                } else {
                    return false;
                }
            }

            if (source is Circle)
                return this.FromCircle((Circle) source);

            return false;
        }

        private bool FromCircle(Circle circle) {
            this.Value = circle;
            return true;
        }

        private bool FromRhinoCircle(RhinoCircle circle) {
            this.Value = Converter<Circle, RhinoCircle>.To(circle);
            return true;
        }

        /// <summary>
        /// Matching is on the requested target type, or on an instance already held in result.
        /// </summary>
        public override bool CastTo<TTarget>(ref TTarget result) {
            // Each test accepts either the exact target type or an instance of that type already
            // in result, so a request for object with a null result skips all four branches and
            // reaches the base cast.
            if (result is GH_Circle || typeof(TTarget) == typeof(GH_Circle)) {
                result = (TTarget) (object) new GH_Circle(Converter<Circle, RhinoCircle>.From(this.Value));
                return true;
            }

            // RhinoCircle is a struct, so a RhinoCircle target always holds a value in result and
            // matches here.
            if (result is RhinoCircle) {
                result = (TTarget) (object) Converter<Circle, RhinoCircle>.From(this.Value);
                return true;
            }

            if (result is GH_Curve || typeof(TTarget) == typeof(GH_Curve)) {
                var circle = Converter<Circle, RhinoCircle>.From(this.Value);
                result = (TTarget) (object) new GH_Curve(circle.ToNurbsCurve());
                return true;
            }

            if (result is RhinoCurve || typeof(TTarget) == typeof(RhinoCurve)) {
                // The circle is handed out as a NURBS curve, the same form wrapped in the GH_Curve
                // branch above.
                result = (TTarget) (object) Converter<Circle, RhinoCircle>.From(this.Value).ToNurbsCurve();
                return true;
            }

            return base.CastTo(ref result);
        }
    } // Spatial.CircleWrapper
} // CircleWrapper!
