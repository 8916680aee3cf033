using System.Collections.Generic;
using RENDALOR.Objects;
using RENDALOR.Objects.Cells;
using RENDALOR.Objects.Parts;
using RENDALOR.Runtime;
using Xunit;

namespace RENDALOR.Tests.Core.Objects
{
    [Collection("Core session")]
    public class CellTests
    {
        public CellTests() => CoreSession.Start();

        [Fact]
        public void CellCreatedInASessionPlacesAndDisposesWithoutTouchingTheSessionGraphs()
        {
            var part = CoreSession.Box("cell block", CoreSession.At(0, 0, 0));
            Cell.Create("cell", null, null, null, new List<Part> { part }, null, null, out var cell);

            Cell.Place(ref cell, null, out var placed, out _, out _, out _, out _, out _, out _, out _);
            cell.Dispose();

            Assert.Contains(part, placed);
            Assert.True(Session.Current.ObjectGraph.ContainsVertex(part));
        }
    }
}
