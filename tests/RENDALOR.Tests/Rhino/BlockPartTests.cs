using RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility.Units;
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

        [Fact]
        public void BoundingBoxAtWorldXyAfterAMovedAssemblyIsTheUnmovedBox()
        {
            CoreSession.Start();
            new MeterConverter(); new PointConverter(); new VectorConverter(); new FrameConverter();
            var doc = Doc.ActiveDoc;
            var id = doc.Objects.AddMesh(Mesh.CreateFromBox(new BoundingBox(0, 0, 0, 1, 1, 1), 1, 1, 1));
            var name = System.Guid.NewGuid().ToString();
            var block = doc.Objects.AddInstanceObject(doc.InstanceDefinitions.Add(name, "", Point3d.Origin, new GeometryBase[] { new LineCurve(Point3d.Origin, new Point3d(1, 0, 0)) }), Transform.Identity);
            var part = new BlockPart(doc.Objects.Find(id)) { HighQualityMeshId = id, BoundingBox = new Box(new BoundingBox(0, 0, 0, 1, 1, 1)) };
            var moved = new BlockAssembly { Identity = new Identifier(name) };
            try
            {
                moved.UpdateLocation(Plane.WorldXY, new Plane(new Point3d(10, 0, 0), Vector3d.XAxis, Vector3d.YAxis), null, null);
                Assert.Equal(10.5, part.GetBoundingBox(moved).Value.Center.X, 9);

                Assert.Equal(0.5, part.GetBoundingBox(new BlockAssembly()).Value.Center.X, 9);
            }
            finally
            {
                doc.Objects.Delete(id, true); doc.Objects.Delete(block, true);
            }
        }
    }
}
