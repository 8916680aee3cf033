using System.Collections.Generic;
using RENDALOR.Display;
using RENDALOR.Spatial;

namespace RENDALOR.Geometry.Import.Collada
{
    /// <summary>
    /// A geometry element of a Collada file (mesh, convex_mesh) that builds its meshes, styled by the
    /// effect its primitives' material symbols lead to.
    /// </summary>
    public interface IColladaMeshable
    {
        IEnumerable<Mesh> GetMeshes(Dictionary<string, string> materialTargetbyMaterialSource, Dictionary<string, string> effectIDByMaterialID, Dictionary<string, MeshDisplayStyle> effectByEffectId);
    }
}
