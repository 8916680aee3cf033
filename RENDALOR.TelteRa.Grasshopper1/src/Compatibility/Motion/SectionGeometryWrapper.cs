/*
 * Wraps section geometry for Grasshopper and lets it be cast out to Grasshopper or Rhino curves,
 * or to the plugin's joint-spline, curve, line and arc wrappers. CastTo picks one branch from the
 * requested target type. The curve branches convert the value to a Rhino curve and fail when that
 * curve is invalid. The wrapper branches succeed only when the value already has the matching
 * runtime type.
 */
using Grasshopper.Kernel.Types;

using RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Geometry;
using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial.Curves;

using RhinoCurve = Rhino.Geometry.Curve;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion
{
    public class SectionGeometryWrapper : Wrapper<ISectionGeometry>
    {
        public SectionGeometryWrapper()
            : base("Section Geometry", "Path section geometry.")
        {
            
        }

        /// <summary>
        /// The requested target type chooses the branch. Branches whose type
        /// check fails fall through to the base cast.
        /// </summary>
        public override bool CastTo<TTarget>(ref TTarget result)
        {
            ISectionGeometry geometry;

            // Curve targets return false themselves instead of trying the base cast. A valid
            // result is turned into a NURBS curve before it is wrapped.
            if (typeof(GH_Curve).IsAssignableFrom(typeof(TTarget)))
            {
                RhinoCurve curve = Converter<ISectionGeometry, RhinoCurve>.From(Value);

                if(curve.IsValid)
                {
                    result = (TTarget)(object)new GH_Curve(curve.ToNurbsCurve());
                    return true;
                }

                return false;
            }
            else if (typeof(RhinoCurve).IsAssignableFrom(typeof(TTarget)))
            {
                geometry = Value;

                // This branch hands back the converted Rhino curve as it is, without the NURBS
                // conversion that the GH_Curve branch applies.
                RhinoCurve curve = Converter<ISectionGeometry, RhinoCurve>.From(geometry);

                if(curve.IsValid)
                {
                    result = (TTarget)(object)curve;
                    return true;
                }

                return false;
            }
            else if (typeof(JointSplineWrapper).IsAssignableFrom(typeof(TTarget)))
            {
                // Only values that already derive from JointSplineBase are wrapped. No conversion
                // is attempted for any other section geometry.
                JointSplineBase jointSpline = Value as JointSplineBase;

                if (jointSpline is not null)
                {
                    result = (TTarget)(object)new JointSplineWrapper
                    {
                        Value = jointSpline
                    };

                    return true;
                }
            }
            else if (typeof(CurveWrapper).IsAssignableFrom(typeof(TTarget)))
            {
                // Branch order matters here. A target that is a CurveWrapper, or derives from one,
                // stops at this branch, so the line and arc branches only ever see targets outside
                // that hierarchy.
                ICurve curve = Value as ICurve;

                if (curve is not null)
                {
                    result = (TTarget)(object)new CurveWrapper
                    {
                        Value = curve,
                    };

                    return true;
                }
            }
            else if (typeof(LineWrapper).IsAssignableFrom(typeof(TTarget)))
            {
                Line line = Value as Line;

                if (line is not null)
                {
                    result = (TTarget)(object)new LineWrapper()
                    {
                        Value = line
                    };

                    return true;
                }
            }
            else if (typeof(ArcWrapper).IsAssignableFrom(typeof(TTarget)))
            {
                geometry = Value;

                // The pattern match tests the type and binds the arc in one step.
                if (geometry is RENDALOR.Spatial.Curves.Arc arc)
                {
                    result = (TTarget)(object)new ArcWrapper()
                    {
                        Value = arc
                    };

                    return true;
                }
            }

            return base.CastTo(ref result);
        }
    }
}
