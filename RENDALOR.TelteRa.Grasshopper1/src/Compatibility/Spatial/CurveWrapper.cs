/*
 * Converts curve data in both directions between the RENDALOR ICurve model and Grasshopper or
 * RhinoCommon curve types. CastFrom accepts many source shapes: wrappers, Rhino curves, lines,
 * arcs and circles, their goo, and any wrapper holding an ICurve. Each source is sent to a small
 * helper that sets Value. CastTo picks the output type and converts the held value back.
 * Specialised line, arc and circle outputs are produced only when Value has that kind, and every
 * other request goes to the base Wrapper.
 */
using Grasshopper.Kernel.Types;
using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial.Curves;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    public class CurveWrapper : Wrapper<ICurve>
    {
        public CurveWrapper() : base("Curve", "Curve.") { }

        /// <summary>
        /// The first matching case wins, so the concrete wrapper and Rhino cases are tried before
        /// the general SectionGeometryWrapper and IWrapper tests at the end. An unmatched source
        /// returns false without touching Value.
        /// </summary>
        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case CurveWrapper wrapper:
                    return FromCurve(wrapper.Value);

                case Rhino.Geometry.Curve curve:
                    return FromRhinoCurve(curve);

                case Rhino.Geometry.Line line:
                    return FromRhinoLine(line);

                case Rhino.Geometry.Arc arc:
                    return FromRhinoArc(arc);

                case Rhino.Geometry.Circle circle:
                    return FromRhinoCircle(circle);

                case LineWrapper lineWrapper:
                    return FromCurve(lineWrapper.Value);

                case ArcWrapper arcWrapper:
                    // ArcWrapper and CircleWrapper hold a value that must be cast to ICurve, while
                    // LineWrapper's value is passed to FromCurve directly.
                    return FromCurve((ICurve)arcWrapper.Value);

                case CircleWrapper circleWrapper:
                    return FromCurve((ICurve)circleWrapper.Value);

                case ICurve curve:
                    return FromCurve(curve);
                    
                case GH_Curve gCurve:
                    return FromRhinoCurve(gCurve.Value);
                    
                case GH_Line line:
                    return FromRhinoLine(line.Value);
                    
                case GH_Arc arc:
                    return FromRhinoArc(arc.Value);
                    
                case GH_Circle circle:
                    return FromRhinoCircle(circle.Value);

                // This case matches only when the section geometry actually holds a curve. Other
                // section geometry falls through to the remaining cases.
                case SectionGeometryWrapper sectionGeometryWrapper when sectionGeometryWrapper.Value is ICurve curveWrapper:
                    return FromCurve(curveWrapper);

                case IWrapper wrapper when wrapper.Wrapped is ICurve curveWrapper:
                    return FromCurve(curveWrapper);
                    
                default:
                    return false;
            }
        }

        /// <summary>
        /// The curve is stored as given and success is reported even when curve is null. A wrapper
        /// copied from another wrapper therefore succeeds even if that wrapper is empty.
        /// </summary>
        private bool FromCurve(ICurve curve)
        {
            Value = curve;
            return true;
        }
            
        /// <summary>
        /// Success depends only on the converter giving back a non-null ICurve. A failed conversion
        /// still overwrites the previous Value with null.
        /// </summary>
        private bool FromRhinoCurve(Rhino.Geometry.Curve curve)
        {
            Value = Converter<ICurve, Rhino.Geometry.Curve>.To(curve);
            return Value != null;
        }
            
        private bool FromRhinoLine(Rhino.Geometry.Line line)
        {
            // The shared Converter returns the RENDALOR Line type, which is cast to ICurve. Arc
            // and circle below follow the same pattern with their own types.
            Value = (ICurve) Converter<Line, Rhino.Geometry.Line>.To(line);
            return Value != null;
        }

        private bool FromRhinoArc(Rhino.Geometry.Arc arc)
        {
            Value = (ICurve) Converter<Arc, Rhino.Geometry.Arc>.To(arc);
            return Value != null;
        }

        private bool FromRhinoCircle(Rhino.Geometry.Circle circle)
        {
            Value = (ICurve) Converter<Circle, Rhino.Geometry.Circle>.To(circle);
            return Value != null;
        }

        /// <summary>
        /// Dispatch is on TTarget or on the runtime type of the instance already held in result,
        /// so a null result still selects the requested target. Line, arc and circle goo are only
        /// given for a curve of that kind; any other curve falls to the base cast.
        /// </summary>
        public override bool CastTo<TTarget>(ref TTarget result)
        {
            switch (result)
            {
                // Each curve goo must be tested before the plain Rhino curve case. Both rely on
                // the type check on TTarget because result is often null when a cast is requested.
                case var _ when result is GH_Curve || typeof(TTarget) == typeof(GH_Curve):
                    result = (TTarget)(object) new GH_Curve(Converter<ICurve, Rhino.Geometry.Curve>.From(Value));
                    break;
                case var _ when result is Rhino.Geometry.Curve || typeof(TTarget) == typeof(Rhino.Geometry.Curve):
                    result = (TTarget)(object) Converter<ICurve, Rhino.Geometry.Curve>.From(Value);
                    break;

                case var _ when (result is GH_Line || typeof(TTarget) == typeof(GH_Line)) && Value is Line:
                    result = (TTarget)(object) new GH_Line(Converter<Line, Rhino.Geometry.Line>.From(Value));
                    break;
                // Rhino Line is a struct, so when TTarget is Line the boxed default value is never
                // null and this type pattern always matches. No TTarget check is needed, unlike
                // the goo cases above.
                case Rhino.Geometry.Line _:
                    result = (TTarget)(object) Converter<Line, Rhino.Geometry.Line>.From(Value);
                    break;

                case var _ when (result is GH_Arc || typeof(TTarget) == typeof(GH_Arc)) && Value is Arc:
                    result = (TTarget)(object) new GH_Arc(Converter<Arc, Rhino.Geometry.Arc>.From(Value));
                    break;
                case Rhino.Geometry.Arc _:
                    result = (TTarget)(object) Converter<Arc, Rhino.Geometry.Arc>.From(Value);
                    break;

                case var _ when (result is GH_Circle || typeof(TTarget) == typeof(GH_Circle)) && Value is Circle:
                    result = (TTarget)(object) new GH_Circle(Converter<Circle, Rhino.Geometry.Circle>.From(Value));
                    break;
                case Rhino.Geometry.Circle _:
                    result = (TTarget)(object) Converter<Circle, Rhino.Geometry.Circle>.From(Value);
                    break;

                // Base cast handles every other target, including line, arc or circle goo
                // requested for a curve of a different kind.
                default:
                    return base.CastTo(ref result);
            }

            return true;
        }
    }
}
