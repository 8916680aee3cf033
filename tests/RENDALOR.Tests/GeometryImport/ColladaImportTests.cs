using System.IO;
using System.Linq;
using RENDALOR.Geometry.Import.Collada;
using Xunit;

namespace RENDALOR.Tests.GeometryImport {
    public class ColladaImportTests {
        [Fact]
        public void ColladaFileGivesTheCubeInMeters() {
            var path = Path.GetTempFileName();
            File.WriteAllText(path,
                "<COLLADA xmlns=\"http://www.collada.org/2005/11/COLLADASchema\" version=\"1.4.1\"><asset><unit meter=\"0.001\"/><up_axis>Z_UP</up_axis></asset>" +
                "<library_geometries><geometry id=\"cube\"><mesh><source id=\"p\"><float_array id=\"pa\" count=\"24\">" + MeshImportTests.Corners("") + "</float_array></source>" +
                "<vertices id=\"v\"><input semantic=\"POSITION\" source=\"#p\"/></vertices><triangles material=\"m\" count=\"12\"><input semantic=\"VERTEX\" source=\"#v\" offset=\"0\"/>" +
                "<p>" + string.Join(" ", MeshImportTests.Triangles) + "</p></triangles></mesh></geometry></library_geometries></COLLADA>");
            COLLADA.MeshFromCollada(path, out var meshes);
            File.Delete(path);
            var mesh = Assert.Single(meshes);
            Assert.Equal(8, mesh.Vertices.Vertices.Length);
            Assert.Equal(12, mesh.Faces.Faces.Length);
            Assert.Equal(0.001, mesh.Vertices.Vertices[7].X, 9);
        }

        [Fact]
        public void NodeTranslationIsScaledToMetersWithTheVertices() {
            var collada = COLLADA.FromText(Cube("<unit meter=\"0.001\"/>", " material=\"m\"",
                "<library_visual_scenes><visual_scene id=\"s\"><node id=\"n\"><matrix>1 0 0 1000 0 1 0 0 0 0 1 0 0 0 0 1</matrix><instance_geometry url=\"#cube\"/></node></visual_scene></library_visual_scenes>"));
            var mesh = Assert.Single(collada.GetMeshes());
            Assert.Equal(1.001, mesh.Vertices.Vertices[7].X, 9);
        }

        static string Cube(string unit, string material, string scenes) =>
            "<COLLADA xmlns=\"http://www.collada.org/2005/11/COLLADASchema\" version=\"1.4.1\"><asset>" + unit + "<up_axis>Z_UP</up_axis></asset>" +
            "<library_geometries><geometry id=\"cube\"><mesh><source id=\"p\"><float_array id=\"pa\" count=\"24\">" + MeshImportTests.Corners("") + "</float_array></source>" +
            "<vertices id=\"v\"><input semantic=\"POSITION\" source=\"#p\"/></vertices><triangles" + material + " count=\"12\"><input semantic=\"VERTEX\" source=\"#v\" offset=\"0\"/>" +
            "<p>" + string.Join(" ", MeshImportTests.Triangles) + "</p></triangles></mesh></geometry></library_geometries>" + scenes + "</COLLADA>";

        [Fact]
        public void TrianglesWithoutAMaterialStillGiveTheirMesh() {
            var collada = COLLADA.FromText(Cube("", "", ""));
            Assert.Equal(12, Assert.Single(collada.GetMeshes()).Faces.Faces.Length);
        }

        static string Polylist(string material) =>
            "<COLLADA xmlns=\"http://www.collada.org/2005/11/COLLADASchema\" version=\"1.4.1\"><asset><up_axis>Z_UP</up_axis></asset>" +
            "<library_geometries><geometry id=\"cube\"><mesh><source id=\"p\"><float_array id=\"pa\" count=\"24\">" + MeshImportTests.Corners("") + "</float_array></source>" +
            "<vertices id=\"v\"><input semantic=\"POSITION\" source=\"#p\"/></vertices><polylist" + material + " count=\"2\"><input semantic=\"VERTEX\" source=\"#v\" offset=\"0\"/>" +
            "<input semantic=\"NORMAL\" source=\"#n\" offset=\"1\"/><vcount>4 3</vcount><p>0 0 2 0 3 0 1 0 4 1 5 1 6 1</p></polylist></mesh></geometry></library_geometries></COLLADA>";

        [Fact]
        public void PolylistQuadsAreSplitIntoTriangles() {
            var mesh = Assert.Single(COLLADA.FromText(Polylist(" material=\"m\"")).GetMeshes());
            Assert.Equal(new[] { "0 2 3", "0 3 1", "4 5 6" }, mesh.Faces.Faces.Select(f => string.Join(" ", f.Indices)));
        }

        [Fact]
        public void PolylistWithoutAMaterialStillGivesItsMesh() {
            Assert.Equal(3, Assert.Single(COLLADA.FromText(Polylist("")).GetMeshes()).Faces.Faces.Length);
        }
    }
}
