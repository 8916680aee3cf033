namespace RENDALOR.Spatial;

/// <summary>
/// A point in space (a Vector3D or the vector part of a Quaternion).
/// </summary>
public interface IPosition
{
}
