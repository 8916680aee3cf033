/*
 * Converts circles both ways between the toolkit and Rhino. The plane goes through the frame
 * converter, and the radius goes through the metre converter, so the radius is scaled by the
 * document's length factor.
 */
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using RENDALOR.Runtime;
    using RENDALOR.Runtime.Converters;
    using JetBrains.Annotations;
    using RENDALOR.Spatial;
    using RENDALOR.Spatial.Curves;
    using RENDALOR.Units.Length;

    public class CircleConverter : Converter<Circle, global::Rhino.Geometry.Circle>
    {
        public override Circle ToRENDALOR(
            [NotNull] global::Rhino.Geometry.Circle circle
        )
        {
            // An invalid Rhino plane comes back from the frame converter as null, and that null is
            // passed on to the Circle constructor.
            return new Circle(
                Converter<MatrixFrame, Plane>.To(circle.Plane),
                Converter<m, double>.To(circle.Radius)
            );
        }

        public override global::Rhino.Geometry.Circle FromRENDALOR(
            [NotNull] Circle circle
        )
        {
            return new global::Rhino.Geometry.Circle(
                Converter<MatrixFrame, Plane>.From(circle.Frame),
                Converter<m, double>.From(circle.Radius)
            );

        }
    }
}
