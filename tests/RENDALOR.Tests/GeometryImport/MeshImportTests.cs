using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using RENDALOR.Geometry.Import.Wavefront;
using Xunit;
using CsbReader = RENDALOR.Geometry.Import.CSB.CSB;
using PlyReader = RENDALOR.Geometry.Import.PLY.PLY;
using StlReader = RENDALOR.Geometry.Import.STL.STL;

namespace RENDALOR.Tests.GeometryImport {
    public class MeshImportTests : IDisposable {
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rendalor-import-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        // A unit cube: corner i is (i & 1, i >> 1 & 1, i >> 2 & 1); twelve triangles, two per side.
        internal static readonly int[] Triangles = {
            0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4,
            2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };

        internal static int[] Corner(int i) => new[] { i & 1, i >> 1 & 1, i >> 2 & 1 };

        internal static string Corners(string prefix) =>
            string.Concat(Enumerable.Range(0, 8).Select(i => prefix + string.Join(" ", Corner(i)) + "\n"));

        private string Write(string extension, byte[] content) {
            var path = Path.Combine(_folder, Guid.NewGuid().ToString("N") + extension);
            File.WriteAllBytes(path, content);
            return path;
        }

        private string Write(string extension, string content) => Write(extension, Encoding.ASCII.GetBytes(content));

        private static byte[] BinaryStl() {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream)) {
                writer.Write(new byte[80]);
                writer.Write(12u);
                for (int t = 0; t < 12; t++) {
                    writer.Write(new byte[12]);
                    foreach (var i in Triangles.Skip(3 * t).Take(3))
                        foreach (var c in Corner(i)) writer.Write((float)c);
                    writer.Write((ushort)0);
                }
                return stream.ToArray();
            }
        }

        // Blocks: materials, vertex list, geometry state, vertex group, mesh, hierarchy (group > group > leaf), lookup table.
        private static byte[] Csb() {
            using (var stream = new MemoryStream())
            using (var w = new BinaryWriter(stream)) {
                void Ints(params int[] values) { foreach (var v in values) w.Write(v); }
                w.Write(CsbReader.CSBHeaderKey); Ints(0, 0, 0);
                Ints(8, 1, 0, 0, 0); for (int i = 0; i < 17; i++) w.Write(0.5f);
                Ints(9, 1, 0, 0, 0, 0, 0, 8); for (int i = 0; i < 24; i++) w.Write(1000f * Corner(i / 3)[i % 3]);
                Ints(11, 1, 0, 0); for (int j = 0; j < 55; j++) if (j >= 36 && j < 52) w.Write((j - 36) % 5 == 0 ? 1f : 0f); else w.Write(0);
                Ints(12, 1, 0, 0, 0, 0, 0, 36); Ints(Triangles);
                Ints(14, 1, 0); Ints(new int[18]); w.Write((short)0);
                Ints(15, 3, 0, 0, 0, 0, 0, 0, 1, 1, 0, 0, 0, 0, 0, 1, 2, 1, 0, 0, 0, 0, 0, 0, 0);
                Ints(16, 1, 0, 14, 0);
                w.Write(new byte[16]);
                return stream.ToArray();
            }
        }

        [Fact]
        public void StlFilesGiveOneMeshWithATriangleAFacet() {
            var text = "solid cube\n" + string.Concat(Enumerable.Range(0, 12).Select(t =>
                "facet normal 0 0 0\nouter loop\n" + string.Concat(Triangles.Skip(3 * t).Take(3).Select(i => "vertex " + string.Join(" ", Corner(i)) + "\n")) + "endloop\nendfacet\n")) + "endsolid cube\n";
            foreach (var path in new[] { Write(".stl", text), Write(".stl", BinaryStl()) }) {
                var mesh = Assert.Single(StlReader.GetMeshes(path));
                Assert.Equal(12, mesh.Faces.Faces.Length);
                Assert.Equal(36, mesh.Vertices.Vertices.Length);
            }
        }

        [Fact]
        public void BinaryStlWhoseHeaderStartsWithSolidIsReadAsBinary() {
            var content = BinaryStl();
            Encoding.ASCII.GetBytes("solid ").CopyTo(content, 0);
            var mesh = Assert.Single(StlReader.GetMeshes(Write(".stl", content)));
            Assert.Equal(12, mesh.Faces.Faces.Length);
        }

        [Fact]
        public void PlyFileGivesItsVertexElementsAsPoints() {
            var path = Write(".ply", "ply\nformat ascii 1.0\nelement vertex 8\nproperty float x\nproperty float y\nproperty float z\n" +
                "element face 12\nproperty list uchar int vertex_indices\nend_header\n" + Corners("") +
                string.Concat(Enumerable.Range(0, 12).Select(t => "3 " + string.Join(" ", Triangles.Skip(3 * t).Take(3)) + "\n")));
            PlyReader.Create(path, 2.0, false, out var cloud);
            Assert.Equal(8, cloud.Vertices.Vertices.Length);
            Assert.Equal(2.0, cloud.Vertices.Vertices[7].Z);
        }

        [Fact]
        public void PlyLinesEndingInASpaceStillGiveTheirPoints() {
            var path = Write(".ply", "ply\nformat ascii 1.0\nelement vertex 8\nproperty float x\nproperty float y\nproperty float z\nend_header\n" +
                Corners("").Replace("\n", " \n"));
            PlyReader.Create(path, 1.0, false, out var cloud);
            Assert.Equal(8, cloud.Vertices.Vertices.Length);
        }

        [Fact]
        public void WavefrontFileGivesTheCube() {
            var path = Write(".obj", "# cube\n" + Corners("v ") +
                string.Concat(Enumerable.Range(0, 12).Select(t => "f " + string.Join(" ", Triangles.Skip(3 * t).Take(3).Select(i => i + 1)) + "\n")));
            var mesh = Assert.Single(new WavefrontReader().GetMeshes(path));
            Assert.Equal(8, mesh.Vertices.Vertices.Length);
            Assert.Equal(12, mesh.Faces.Faces.Length);
        }

        [Fact]
        public void WavefrontQuadsAfterAMaterialLineUseTheVerticesAboveIt() {
            var path = Write(".obj", Corners("v ") + "usemtl cube\n" +
                "f 1 3 4 2\nf 5 6 8 7\nf 1 2 6 5\nf 3 7 8 4\nf 1 5 7 3\nf 2 4 8 6\n");
            var mesh = Assert.Single(new WavefrontReader().GetMeshes(path));
            Assert.Equal(8, mesh.Vertices.Vertices.Length);
            Assert.Equal(12, mesh.Faces.Faces.Length);
        }

        [Fact]
        public void CsbFileGivesTheCubeOfItsLeafNode() {
            var mesh = Assert.Single(Assert.Single(CsbReader.GetMeshes(Write(".csb", Csb()))));
            Assert.Equal(8, mesh.Vertices.Vertices.Length);
            Assert.Equal(12, mesh.Faces.Faces.Length);
            Assert.Equal(1.0, mesh.Vertices.Vertices.Max(v => v.X));
        }

        [Fact]
        public void TruncatedFilesAreReported() {
            Assert.Throws<InvalidDataException>(() => StlReader.GetMeshes(Write(".stl", BinaryStl().Take(600).ToArray())));
            // cut inside the vertex group's 36 indices
            Assert.Throws<InvalidDataException>(() => CsbReader.GetMeshes(Write(".csb", Csb().Take(600).ToArray())));
        }
    }
}
