namespace RENDALOR.Spatial
{
    /// <summary>
    /// Provides the host program's geometry to the session; the client registers the host's
    /// implementation in its container and resolves it on first use.
    /// </summary>
    public interface IGeometryProvider
    {
    }
}
