namespace RENDALOR.Spatial;

/// <summary>
/// An object that can be translated, rotated, transformed and relocated; IHAL_Transformable gives the typed members.
/// </summary>
public interface ITransformable
{
}
