/*
 * Exposes a section's Length, typed m, and its Rotation, typed rad.
 */
namespace RENDALOR.Motion.Discretization
{
    using RENDALOR.Units.Angle;
    using RENDALOR.Units.Length;

    public interface ISectionGeometry {
        m Length { get; }
        rad Rotation { get; }
    }
}
