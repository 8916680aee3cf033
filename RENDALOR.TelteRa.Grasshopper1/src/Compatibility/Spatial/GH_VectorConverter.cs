using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    /// <summary>
    /// Converts between Grasshopper vectors and RENDALOR directions by way of Rhino's Vector3d.
    /// </summary>
    public class GH_VectorConverter : Converter<IDirection, GH_Vector>
    {
        public override IDirection ToRENDALOR(GH_Vector vector)
        {
            return Converter<Vector3D, Vector3d>.To(vector.Value);
        }

        public override GH_Vector FromRENDALOR(IDirection vector)
        {
            return new GH_Vector(Converter<Vector3D, Vector3d>.From(vector));
        }
    }
}
