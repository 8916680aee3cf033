namespace RENDALOR.Spatial.Intersections;

/// <summary>
/// Marks an intersection event whose shared result has the same dimension as its host.
/// </summary>
public interface IOverlap : IIntersectionEvent
{
}
