using System.Collections.Generic;
using RENDALOR.Diagnosis.Collisions;
using RENDALOR.Objects.Parts;
using RENDALOR.Spatial;
using RENDALOR.Units.Length;
using Xunit;

namespace RENDALOR.Tests.Core.Objects
{
    [Collection("Core session")]
    public class CollisionTests
    {
        public CollisionTests() => CoreSession.Start();

        [Fact]
        public void CollisionIsFoundBetweenOverlappingPartsOnlyAndReportsThePair()
        {
            var a = CoreSession.Box("a", CoreSession.At(10, 0, 0));
            var overlapping = CoreSession.Box("overlapping", CoreSession.At(10.1, 0.05, 0));
            var apart = CoreSession.Box("apart", CoreSession.At(12, 0, 0));

            CollisionDiagnosis.Create("touching", new List<Part> { a }, new List<Part> { overlapping }, null, true, out var touching);
            CollisionDiagnosis.Create("separate", new List<Part> { a }, new List<Part> { apart }, null, true, out var separate);

            var found = Assert.IsType<CollisionDiagnostic>(touching.DiagnoseState(null, null));
            Assert.Equal(new[] { overlapping }, found.Colliding[a]);
            Assert.Null(separate.DiagnoseState(null, null));
        }

        [Fact]
        public void RepresentativeStateReportsOnlyTheTestedPair()
        {
            var a = CoreSession.Box("a-first", CoreSession.At(20, 0, 0));
            var other = CoreSession.Box("a-second", CoreSession.At(25, 0, 0));
            var hit = CoreSession.Box("hit", CoreSession.At(20.1, 0.05, 0));
            var untouched = CoreSession.Box("untouched", CoreSession.At(22, 0, 0));

            CollisionDiagnosis.Create("representative", new List<Part> { a, other }, new List<Part> { hit, untouched }, null, true, out var diagnosis);

            var found = Assert.IsType<CollisionDiagnostic>(diagnosis.DiagnoseState(null, null));
            Assert.Equal(new[] { hit }, found.Colliding[a]);
            Assert.False(found.Colliding.ContainsKey(other));
        }

        [Fact]
        public void ThresholdReportsOnlyPartsCloserThanIt()
        {
            var a = CoreSession.Box("a-threshold", CoreSession.At(10, 0, 5));
            var near = CoreSession.Box("near", CoreSession.At(10.3, 0, 5));
            var far = CoreSession.Box("far", CoreSession.At(12, 0, 5));

            CollisionDiagnosis.Create("within", new List<Part> { a }, new List<Part> { near }, (Length)(m)0.5, true, out var within);
            CollisionDiagnosis.Create("beyond", new List<Part> { a }, new List<Part> { far }, (Length)(m)0.5, true, out var beyond);

            Assert.IsType<CollisionDiagnostic>(within.DiagnoseState(null, null));
            Assert.Null(beyond.DiagnoseState(null, null));
        }

        [Fact]
        public void PlateOfTwoFacesIsCheckedAgainstABoxAboveIt()
        {
            var plateMesh = new Mesh(
                new[] { new Vector3D(39.5, -0.5, 0), new Vector3D(40.5, -0.5, 0), new Vector3D(40.5, 0.5, 0), new Vector3D(39.5, 0.5, 0) },
                new[] { new MeshFace(0, 1, 2), new MeshFace(0, 2, 3) });
            Part instance = null;
            Part.Create(ref instance, "plate", CoreSession.At(40, 0, 0), new List<Mesh> { plateMesh }, null, out var plate);
            var above = CoreSession.Box("above", CoreSession.At(40, 0, 0.3));

            CollisionDiagnosis.Create("plate", new List<Part> { plate }, new List<Part> { above }, (Length)(m)0.5, true, out var diagnosis);

            Assert.IsType<CollisionDiagnostic>(diagnosis.DiagnoseState(null, null));
        }
    }
}
