#region

using RENDALOR.Spatial;

#endregion

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial
{
    /// <summary>
    ///   The <see cref="RhinoGeometryProvider"/>.
    /// </summary>
    public class RhinoGeometryProvider : IGeometryProvider
    {
    }
}
