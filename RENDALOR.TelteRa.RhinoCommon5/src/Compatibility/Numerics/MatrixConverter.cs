/*
 * Converts between RhinoCommon 4x4 transforms and the toolkit's MatrixFrame. Rotation terms are
 * copied as they are, while the three translation terms pass through Converter<m, double> in each
 * direction, and the host's bottom row is rebuilt as 0, 0, 0, 1.
 */
using System;
using System.Linq;

using RENDALOR.Spatial;
using RENDALOR.Units.Length;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Numerics
{
    using Rhino.Geometry;
    using RENDALOR.Runtime.Converters;

    public class MatrixConverter : Converter<MatrixFrame, Rhino.Geometry.Transform>
    {


    #region Methods
        public override MatrixFrame ToRENDALOR(Rhino.Geometry.Transform matrix)
        {
            // ToFloatArray(true) gives the sixteen terms row by row, so indices 3, 7 and 11 hold
            // the translation column M03, M13 and M23; the floats are then widened to double.
            double[] data = matrix.ToFloatArray(true).Select(d => System.Convert.ToDouble(d)).ToArray();

            data[3] = Converter<m, double>.To(data[3]).Value;
            data[7] = Converter<m, double>.To(data[7]).Value;
            data[11] = Converter<m, double>.To(data[11]).Value;

            return new MatrixFrame(
                values: data,
                fromColumnWise: false);
        }

        public override Rhino.Geometry.Transform FromRENDALOR(MatrixFrame matrix)
        {
            Rhino.Geometry.Transform result = new Rhino.Geometry.Transform();

            // Each rotation axis of the frame fills one column, X in column 0, Y in 1 and Z in 2,
            // and the position fills column 3.
            result.M00 = matrix.Rotation.X.X;
            result.M01 = matrix.Rotation.Y.X;
            result.M02 = matrix.Rotation.Z.X;
            result.M03 = Converter<m, double>.From((m)matrix.Position.X);

            result.M10 = matrix.Rotation.X.Y;
            result.M11 = matrix.Rotation.Y.Y;
            result.M12 = matrix.Rotation.Z.Y;
            result.M13 = Converter<m, double>.From((m)matrix.Position.Y);

            result.M20 = matrix.Rotation.X.Z;
            result.M21 = matrix.Rotation.Y.Z;
            result.M22 = matrix.Rotation.Z.Z;
            result.M23 = Converter<m, double>.From((m)matrix.Position.Z);

            result.M30 = 0;
            result.M31 = 0;
            result.M32 = 0;
            result.M33 = 1;

            return result;
        }
    #endregion

    }
}
