using RENDALOR.TelteRa.RhinoCommon5.Spatial;
using RENDALOR.Tests.Core.Objects;
using Rhino.Geometry;
using Xunit;
using Doc = Rhino.RhinoDoc;

namespace RENDALOR.Tests.Rhino
{
    /// <summary>A block part's meshes, fetched for its assembly's location.</summary>
    [Collection("Core session")]
    public class BlockPartTests
    {
        [Fact]
        public void MeshIdChangedAtTheSameLocationGivesTheNewMesh()
        {
            CoreSession.Start();
            var doc = Doc.ActiveDoc;
            var first = doc.Objects.AddMesh(Mesh.CreateFromBox(new BoundingBox(0, 0, 0, 1, 1, 1), 1, 1, 1));
            var second = doc.Objects.AddMesh(Mesh.CreateFromBox(new BoundingBox(0, 0, 0, 2, 2, 2), 1, 1, 1));
            var part = new BlockPart(doc.Objects.Find(first)) { HighQualityMeshId = first, BoundingBox = new Box(new BoundingBox(0, 0, 0, 1, 1, 1)) };
            var assembly = new BlockAssembly();
            try
            {
                Assert.Equal(1, part.GetHighQualityMesh(assembly).GetBoundingBox(true).Max.X, 9);

                part.HighQualityMeshId = second;

                Assert.Equal(2, part.GetHighQualityMesh(assembly).GetBoundingBox(true).Max.X, 9);
            }
            finally
            {
                doc.Objects.Delete(first, true); doc.Objects.Delete(second, true);
            }
        }
    }
}
