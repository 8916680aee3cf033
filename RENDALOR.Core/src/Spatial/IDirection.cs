namespace RENDALOR.Spatial;

/// <summary>
/// A direction in space, as a vector.
/// </summary>
public interface IDirection
{
}
