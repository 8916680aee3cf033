using System.Collections.Generic;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility.Units;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers;
using RENDALOR.Units.Angle;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;
using Doc = Rhino.RhinoDoc;

namespace RENDALOR.Tests.Rhino
{
    /// <summary>Geometry helpers that the block and selection components rest on.</summary>
    [Collection("Core session")]
    public class HelperTests
    {
        [Fact]
        public void ExplodingABlockWithoutBakingAddsNothingToTheDocument()
        {
            var doc = Doc.ActiveDoc;
            var definition = doc.InstanceDefinitions.Add(System.Guid.NewGuid().ToString(), "", Point3d.Origin,
                new GeometryBase[] { new LineCurve(new Point3d(0, 0, 0), new Point3d(1, 0, 0)), new LineCurve(new Point3d(1, 0, 0), new Point3d(1, 1, 0)) });
            var id = doc.Objects.AddInstanceObject(definition, Transform.Identity);
            var count = doc.Objects.Count;
            var exploded = new List<BlockHelpers.ExplodedBlock>();
            try
            {
                ((InstanceObject)doc.Objects.Find(id)).ExplodeBlockRecursively(null, ref exploded, doc, null, new List<string>(), new List<int>());

                Assert.Equal(count, doc.Objects.Count);
                Assert.Equal(2, exploded.Count);
                Assert.All(exploded, e => Assert.Null(e.RhinoObjectId));
            }
            finally
            {
                doc.Objects.Delete(id, true);
            }
        }

        [Fact]
        public void ExplodedPiecesSitWhereTheInstanceIsPlaced()
        {
            var doc = Doc.ActiveDoc;
            var definition = doc.InstanceDefinitions.Add(System.Guid.NewGuid().ToString(), "", Point3d.Origin,
                new GeometryBase[] { new LineCurve(new Point3d(0, 0, 0), new Point3d(1, 0, 0)) });
            var id = doc.Objects.AddInstanceObject(definition, Transform.Translation(5, 0, 0));
            var exploded = new List<BlockHelpers.ExplodedBlock>();
            try
            {
                ((InstanceObject)doc.Objects.Find(id)).ExplodeBlockRecursively(null, ref exploded, doc, null, new List<string>(), new List<int>());

                var box = Assert.Single(exploded).Geometry.GetBoundingBox(true);
                Assert.Equal(5, box.Min.X, 9);
                Assert.Equal(6, box.Max.X, 9);
            }
            finally
            {
                doc.Objects.Delete(id, true);
            }
        }

        [Fact]
        public void LinesMeetingInLineAreTangentContinuous()
        {
            new RadianConverter(); new AngleConverter();
            var a = new LineCurve(new Point3d(0, 0, 0), new Point3d(1, 0, 0));
            var b = new LineCurve(new Point3d(1, 0, 0), new Point3d(2, 0, 0));

            Assert.True(a.IsContinuous(b, out _, out _, out _, null, new Angle((rad)0.0174533)));
        }
    }
}
