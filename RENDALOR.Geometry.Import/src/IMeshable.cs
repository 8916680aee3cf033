using System.Collections.Generic;
using RENDALOR.Spatial;

namespace RENDALOR.Geometry.Import
{
    /// <summary>
    /// A loaded geometry file that hands out its contents as meshes.
    /// </summary>
    public interface IMeshable
    {
        IEnumerable<Mesh> GetMeshes();
    }
}
