namespace RENDALOR.Spatial;

/// <summary>
/// A rotation in one of its formalisms: rotation matrix, Euler angles, quaternion or axis-angle vector.
/// </summary>
public interface IRotation
{
}
