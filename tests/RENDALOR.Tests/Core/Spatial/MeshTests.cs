using RENDALOR.Helpers;
using RENDALOR.Spatial;
using Xunit;

namespace RENDALOR.Tests.Core.Spatial
{
    /// <summary>Meshes as a session saves and loads them.</summary>
    public class MeshTests
    {
        [Fact]
        public void Loaded_mesh_that_is_moved_is_saved_where_it_was_moved_to()
        {
            var box = Mesh.CreateCenterBox(MatrixFrame.Identity, 1, 1, 1);
            var loaded = SerializationHelpers.DeserializeCompressedJson<Mesh>(box.SerializeJsonAndCompress());

            loaded.TransformSelf(new MatrixFrame(new Vector3D(5, 0, 0), RotationMatrix.Identity));
            var saved = SerializationHelpers.DeserializeCompressedJson<Mesh>(loaded.SerializeJsonAndCompress());

            Assert.Equal(loaded.Vertices.Vertices, saved.Vertices.Vertices);
            Assert.True(new Vector3D(4.5, -0.5, -0.5).Equals(saved.Vertices[0]), $"{saved.Vertices[0]}");
        }
    }
}
