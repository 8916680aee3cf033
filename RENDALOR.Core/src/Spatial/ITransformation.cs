namespace RENDALOR.Spatial;

/// <summary>
/// A rigid transformation (a frame): a position and a rotation.
/// </summary>
public interface ITransformation
{
}
