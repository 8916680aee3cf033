using System.Collections.Generic;
using RENDALOR.Diagnosis.Collisions;
using RENDALOR.Objects.Parts;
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
    }
}
