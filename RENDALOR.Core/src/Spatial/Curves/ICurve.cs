/*
 * Describes a curve as a one-dimensional spatial object with position and rotation at both ends, a
 * total length and rotation, a closed flag, and lookups by parameter or by distance.
 */
using RENDALOR;
using RENDALOR.Numerics;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;

namespace RENDALOR.Spatial.Curves
{
    public interface ICurve : ISpatialObject1D
    {
        Vector3D PositionAtStart { get; }
        Vector3D PositionAtEnd { get; }
        Quaternion RotationAtStart { get; }
        Quaternion RotationAtEnd { get; }
        m Length { get; }
        rad Rotation { get; }
        bool IsClosed { get; }
        Vector3D PositionAt(double parameter);
        /// <summary>
        /// The overloads differ by argument type: a double is a curve parameter, while m and rad
        /// take a distance, and ParameterAt converts such a distance back into a parameter.
        /// </summary>
        Vector3D PositionAt(m distance);
        Quaternion RotationAt(double parameter);
        Quaternion RotationAt(rad distance);
        Vector3D TangentAt(double parameter);
        double ParameterAt(m distance);
        double ParameterAt(rad distance);
        double Reparametrize(Vector3D point);
        Vector3D Pull(Vector3D point);
        /// <summary>
        /// The samplingNumber argument defaults to 6 when it is omitted, both here and in
        /// RotationFrom.
        /// </summary>
        m LengthFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 6);
        rad RotationFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 6);
        ICurve Relocate(MatrixFrame reference, MatrixFrame target);
        ICurve Flip(bool transformRotation);
    }
}
