/*
 * Converts between Grasshopper plane goo and MatrixFrame by unwrapping or wrapping the RhinoCommon
 * Plane and passing it to the registered MatrixFrame–Plane converter.
 */
using Grasshopper.Kernel.Types;
using RENDALOR.Runtime.Converters;
using Rhino.Geometry;
using RENDALOR.Spatial;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    public class GH_FrameConverter : Converter<MatrixFrame, GH_Plane>
    {
        public override MatrixFrame ToRENDALOR(GH_Plane plane) => Converter<MatrixFrame, Plane>.To(plane.Value);

        public override GH_Plane FromRENDALOR(MatrixFrame plane) => new GH_Plane(Converter<MatrixFrame, Plane>.From(plane));
    }
}
