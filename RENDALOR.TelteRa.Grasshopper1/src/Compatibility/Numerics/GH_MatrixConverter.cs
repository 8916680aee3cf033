/*
 * Converts between Grasshopper transform goos and matrices by going through the
 * matrix-frame/Rhino-transform converter. When reading from Grasshopper, the frame that converter
 * returns is cast to a Matrix.
 */
using Grasshopper.Kernel.Types;

using RENDALOR.Numerics;
using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial;

using RhinoTransform = Rhino.Geometry.Transform;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Numerics
{
    public class GH_MatrixConverter : Converter<Matrix, GH_Transform>
    {
        public override Matrix ToRENDALOR(GH_Transform matrix)
        {
            return (Matrix)Converter<MatrixFrame, RhinoTransform>.To(matrix.Value);
        }

        public override GH_Transform FromRENDALOR(Matrix matrix)
        {
            return new GH_Transform(
                Converter<MatrixFrame, RhinoTransform>.From(matrix)
                );
        }
    }
}
