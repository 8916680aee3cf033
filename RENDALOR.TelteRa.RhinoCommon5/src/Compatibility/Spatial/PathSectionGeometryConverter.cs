/*
 * Converts path section geometry by dispatching on its concrete type. Host arcs and lines come in
 * as toolkit arcs and lines, while toolkit arcs, lines, blends and joint splines go out as host
 * curves through the converter for each type. Null gives null, and any other type throws
 * NotImplementedException.
 */
using System;

using RENDALOR.Motion.Discretization;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using RENDALOR.Units.Length;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using Rhino.Geometry;
    using RENDALOR.Runtime.Converters;
    using Motion.Discretization;

    public class PathSectionGeometryConverter : Converter<ISectionGeometry, Rhino.Geometry.Curve>
    {


    #region Methods
        public override ISectionGeometry ToRENDALOR(Curve curve)
        {
            if(curve is null) { return null; }

            if(curve is ArcCurve arc)
            {
                // Only ArcCurve and LineCurve are recognised, so other curve types, such as a
                // NurbsCurve that happens to be straight or circular, reach the throw below.
                return (ISectionGeometry)Converter<RENDALOR.Spatial.Curves.Arc, Rhino.Geometry.Arc>.To(arc.Arc);
            }
            if(curve is LineCurve line)
            {
                return Converter<RENDALOR.Spatial.Curves.Line, Rhino.Geometry.Line>.To(line.Line);
            }

            throw new NotImplementedException("This curve type is not yet supported.");
        }

        public override Curve FromRENDALOR(ISectionGeometry curve)
        {
            if(curve is null) { return null; }

            if(curve is RENDALOR.Spatial.Curves.Arc arc)
            {
                return new ArcCurve(Converter<RENDALOR.Spatial.Curves.Arc, Rhino.Geometry.Arc>.From(arc));
            }
            
            if(curve is RENDALOR.Spatial.Curves.Line line)
            {
                return new LineCurve(Converter<RENDALOR.Spatial.Curves.Line, Rhino.Geometry.Line>.From(line));
            }

            if(curve is Blend blend)
            {
                // Blends and joint splines are not built here but handed to the converters for
                // their types, so the result, including a null, comes from those converters.
                return Converter<Blend, Curve>.From(blend);
            }

            if(curve is Motion.Geometry.IJointSpline spline)
            {
                return Converter<Motion.Geometry.IJointSpline, Curve>.From(spline);
            }

            throw new NotImplementedException("This curve type is not yet supported.");
        }
    #endregion

    }
}
