using RENDALOR.Spatial;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility.Units;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects;
using RENDALOR.Tests.Core.Objects;
using Rhino.Geometry;
using Xunit;
using Doc = Rhino.RhinoDoc;
using Mesh = Rhino.Geometry.Mesh;

namespace RENDALOR.Tests.Rhino
{
    /// <summary>Picks on document geometry follow their parent when the document replaces it.</summary>
    [Collection("Core session")]
    public class BasedObjectTests
    {
        [Fact]
        public void PointOnMeshAndFrameOnBrepFollowTheirMovedParent()
        {
            CoreSession.Start();
            new MeterConverter(); new PointConverter(); new VectorConverter();
            Doc.ActiveDoc.ModelUnitSystem = global::Rhino.UnitSystem.Meters;
            RhinoConverters.ResetUnitConversionCache();
            var doc = Doc.ActiveDoc;
            var box = new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 1, 1));
            var meshId = doc.Objects.AddMesh(Mesh.CreateFromBox(box, 1, 1, 1));
            var brepId = doc.Objects.Add(Brep.CreateFromBox(box));
            var point = new PointOnMesh((Mesh)doc.Objects.Find(meshId).Geometry, new Point3d(1, 0.5, 0.5), meshId);
            var frame = new FrameOnBrep((Brep)doc.Objects.Find(brepId).Geometry, new Point3d(0.5, 0.5, 1), brepId);
            try
            {
                Assert.Equal(new Point3d(1, 0.5, 0.5), point.Value.Location);
                Assert.True(frame.Value.Position.Equals(new Vector3D(0.5, 0.5, 1), 9));

                doc.Objects.Transform(meshId, Transform.Translation(0, 0, 2), true);
                doc.Objects.Transform(brepId, Transform.Translation(3, 0, 0), true);

                Assert.Equal(new Point3d(1, 0.5, 2.5), point.Value.Location);
                Assert.True(frame.Value.Position.Equals(new Vector3D(3.5, 0.5, 1), 9));
                Assert.True(frame.Value.Rotation.Z.Equals(new Vector3D(0, 0, 1), 9));
            }
            finally
            {
                point.Dispose(); frame.Dispose();
                doc.Objects.Delete(meshId, true); doc.Objects.Delete(brepId, true);
            }
        }

        [Fact]
        public void FrameOnBrepReadDuringItsParentChangeFollowsTheMovedParent()
        {
            CoreSession.Start();
            new MeterConverter(); new PointConverter(); new VectorConverter();
            var doc = Doc.ActiveDoc;
            var brepId = doc.Objects.Add(Brep.CreateFromBox(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 1, 1))));
            var frame = new FrameOnBrep((Brep)doc.Objects.Find(brepId).Geometry, new Point3d(0.5, 0.5, 1), brepId);
            try
            {
                var seen = default(Vector3D);
                frame.ParentChanged += (sender, e) => seen = frame.Value.Position;
                doc.Objects.Transform(brepId, Transform.Translation(3, 0, 0), true);

                var moved = new FrameOnBrep((Brep)doc.Objects.Find(brepId).Geometry, new Point3d(3.5, 0.5, 1));
                Assert.True(seen.Equals(moved.Value.Position, 9));
                Assert.True(frame.Value.Position.Equals(moved.Value.Position, 9));
            }
            finally
            {
                frame.Dispose();
                doc.Objects.Delete(brepId, true);
            }
        }

        [Fact]
        public void PointOnMeshKeepsAFacePointWithoutSnapsAndAVertexWithSnaps()
        {
            CoreSession.Start();
            new MeterConverter(); new PointConverter(); new VectorConverter();
            // Each side of the box has its own vertices, so 24 mesh vertices share 8 locations.
            var mesh = Mesh.CreateFromBox(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 1, 1)), 1, 1, 1);

            Assert.Equal(new Point3d(1, 0.5, 0.5), new PointOnMesh(mesh, new Point3d(1, 0.5, 0.5), null, false).Value.Location);
            Assert.Equal(new Point3d(1, 0, 0), new PointOnMesh(mesh, new Point3d(0.99999, 0, 0.00001), null, true).Value.Location);
        }
    }
}
