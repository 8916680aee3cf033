/*
 * Converts between RENDALOR positions and Grasshopper's GH_Point, sending both directions through
 * the Vector3D-to-Point3d converter, so a GH_Point takes the same path as a plain Rhino Point3d.
 */
using Grasshopper.Kernel.Types;

using RENDALOR.Spatial;

using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
	public class GH_PointConverter : RENDALOR.Runtime.Converters.Converter<IPosition, GH_Point>
	{
		#region Inherited Methods

		public override IPosition ToRENDALOR(GH_Point point) => RENDALOR.Runtime.Converters.Converter<Vector3D, Point3d>.To(point.Value);

		public override GH_Point FromRENDALOR(IPosition point) => new GH_Point(RENDALOR.Runtime.Converters.Converter<Vector3D, Point3d>.From(point));

		#endregion
	}
}
