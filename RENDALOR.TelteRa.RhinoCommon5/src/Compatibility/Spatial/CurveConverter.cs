/*
 * Dispatches general curves to the specific converters by their runtime type. Inbound, a NURBS
 * curve is first tested as an exact arc, then as a single-segment polyline, before the ArcCurve
 * and LineCurve checks. Outbound, Arc, Line and Blend are handled. Any other type, in either
 * direction, throws NotImplementedException.
 */
using System;
using System.Linq;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using RENDALOR.Runtime.Converters;
    using JetBrains.Annotations;
    using RENDALOR.Spatial.Curves;
    using Line = RENDALOR.Spatial.Curves.Line;

    public class CurveConverter : Converter<ICurve, Curve>
    {
        public override ICurve ToRENDALOR(
            [NotNull] Curve curve
        )
        {
            if (curve is NurbsCurve nurbsCurve)
            {
                // A NURBS curve that Rhino recognises as an arc becomes a toolkit Arc instead of
                // failing below.
                if (nurbsCurve.TryGetArc(out global::Rhino.Geometry.Arc nurbsArc))
                {
                    return Converter<Arc, global::Rhino.Geometry.Arc>.To(nurbsArc);
                }
                // A polyline with more than one segment is not converted. A NurbsCurve is neither
                // an ArcCurve nor a LineCurve, so it ends in the exception below.
                if (nurbsCurve.TryGetPolyline(out Polyline polyline)
                    && polyline.SegmentCount == 1)
                {
                    return Converter<Line, global::Rhino.Geometry.Line>.To(polyline.GetSegments().First());
                }
            }
            if (!(curve is ArcCurve arc))
            {
                if (!(curve is LineCurve l))
                {
                    throw new NotImplementedException("This curve type is not yet supported.");
                }
                else
                {
                    return Converter<Line, global::Rhino.Geometry.Line>.To(l.Line);
                }
            }
            else
            {
                return Converter<Arc, global::Rhino.Geometry.Arc>.To(arc.Arc);
            }
        }
        public override Curve FromRENDALOR(
            [NotNull] ICurve curve
        )
        {
            Curve output;
            if (!(curve is Arc arc))
            {
                if (!(curve is Line line))
                {
                    if (!(curve is Blend blend))
                    {
                        throw new NotImplementedException("This curve type is not yet supported.");
                    }
                    else
                    {
                        // The Blend leaves as an interpolated approximation through the one-way
                        // blend converter, so a round trip does not give back a Blend.
                        output = Converter<Blend, Curve>.From(blend);
                    }
                }
                else
                {
                    output = new LineCurve(Converter<Line, global::Rhino.Geometry.Line>.From(line));
                }
            }
            else
            {
                output = new ArcCurve(Converter<Arc, global::Rhino.Geometry.Arc>.From(arc));
            }
            return output;
        }
    }
}
