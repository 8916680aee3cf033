/*
 * Converts straight segments between the toolkit and RhinoCommon by passing both end points
 * through Converter<Vector3D, Point3d>, the pair PointConverter implements, so end points get the
 * same coordinate treatment as single points.
 */
using System;
using System.Linq;

using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using RENDALOR.Units.Length;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using Rhino.Geometry;
    using RENDALOR.Runtime.Converters;

    public class LineConverter : Converter<RENDALOR.Spatial.Curves.Line, Rhino.Geometry.Line>
    {


    #region Methods
        public override RENDALOR.Spatial.Curves.Line ToRENDALOR(Rhino.Geometry.Line line)
        {
            return new RENDALOR.Spatial.Curves.Line(
                from: Converter<Vector3D, Point3d>.To(line.From),
                to: Converter<Vector3D, Point3d>.To(line.To));
        }

        public override Rhino.Geometry.Line FromRENDALOR(RENDALOR.Spatial.Curves.Line line)
        {
            // The toolkit line is read only through PositionAtStart and PositionAtEnd, so its
            // direction is preserved.
            return new Rhino.Geometry.Line(
                from: Converter<Vector3D, Point3d>.From(line.PositionAtStart),
                to: Converter<Vector3D, Point3d>.From(line.PositionAtEnd));
        }
    #endregion

    }
}
