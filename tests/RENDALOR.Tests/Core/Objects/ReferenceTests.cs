using System.Linq;
using RENDALOR.Objects;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using Xunit;

namespace RENDALOR.Tests.Core.Objects
{
    [Collection("Core session")]
    public class ReferenceTests
    {
        public ReferenceTests() => CoreSession.Start();

        [Fact]
        public void ReferenceOnAParentKeepsItsWorldFrameAndFollowsTheParent()
        {
            var parent = CoreSession.Box("reference parent", CoreSession.At(1, 1, 0));
            Reference instance = null;

            Reference.Create(ref instance, "reference", CoreSession.At(1, 1, 2), parent, true, out var reference);
            Assert.True(reference.LocationInWorld().Equals(CoreSession.At(1, 1, 2), 9));

            RENDALOR.Objects.Parts.Part moved = null; IObjectGraphEdge prior = null, old = null;
            RENDALOR.Objects.Parts.Part.Relocate(ref moved, ref prior, ref old, parent, CoreSession.At(4, 1, 0), out _);
            Assert.True(reference.LocationInWorld().Equals(CoreSession.At(4, 1, 2), 9));
        }

        [Fact]
        public void ConnectionPlacesThePartOnItsSourceAndReplacesItsRootLink()
        {
            Reference cached = null;
            Reference.Create(ref cached, "connection source", CoreSession.At(0, 0, 3), out var reference);
            var part = CoreSession.Box("connected", CoreSession.At(5, 5, 5));
            IObjectGraphEdge instance = null;

            Connection.Create(ref instance, "link", reference, part, CoreSession.At(0, 1, 3), true, false, out var connection);

            Assert.Same(connection, Session.Current.ObjectGraph.InEdges(part).Single());
            Assert.True(part.LocationInWorld().Equals(CoreSession.At(0, 1, 3), 9));
        }
    }
}
