using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using RENDALOR.Runtime.Converters;
    using JetBrains.Annotations;
    using RENDALOR.Spatial;
    using RENDALOR.Spatial.Curves;
    using RENDALOR.Units.Length;

    /// <summary>
    /// Rebuilds arcs from three points instead of centre and angle, keeping the conversion
    /// independent of each side's parameter convention.
    /// </summary>
    public class ArcConverter : Converter<Arc, global::Rhino.Geometry.Arc>
    {
        public override Arc ToRENDALOR(
            [NotNull] global::Rhino.Geometry.Arc arc
        )
        {
            var circle = new Arc(
                start: Converter<Vector3D, Point3d>.To(arc.StartPoint),
                //Although a 2-point arc will define an infinite number of
                //spherical arcs, Rhino only checks that angle (not an actual
                //midpoint).
                through: Converter<Vector3D, Point3d>.To(arc.PointAt(arc.AngleDomain.ParameterAt(0.3))),
                end: Converter<Vector3D, Point3d>.To(arc.EndPoint)
            );
            return circle;
        }

        public override global::Rhino.Geometry.Arc FromRENDALOR(
            [NotNull] Arc arc
        )
        {
            //Although a 2-point arc will define an infinite number of
            //spherical arcs, Rhino only checks that angle (not an actual
            //midpoint).
            return new global::Rhino.Geometry.Arc(
                Converter<Vector3D, Point3d>.From(arc.PositionAtStart),
                Converter<Vector3D, Point3d>.From(arc.PositionAt(0.3)),
                Converter<Vector3D, Point3d>.From(arc.PositionAtEnd)
            );
        }
    }
}
