using System.Collections.Generic;
using System.Linq;
using RENDALOR.Objects;
using RENDALOR.Objects.Parts;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using Xunit;

namespace RENDALOR.Tests.Core.Objects
{
    /// <summary>Starts the client the way the add-in does, minus host, sign-in and catalogs.</summary>
    internal static class CoreSession
    {
        private static readonly object Gate = new object();

        public static Session Start()
        {
            lock (Gate)
            {
                if (Client.Instance?.ActiveSession == null)
                    new Client(ClientBootSettings.Minimal).Start();
                return Session.Current;
            }
        }

        public static MatrixFrame At(double x, double y, double z) => new MatrixFrame(new Vector3D(x, y, z), RotationMatrix.Identity);

        public static Part Box(string alias, MatrixFrame frame, double size = 0.2)
        {
            Part part = null;
            // Bodies are drawn in world coordinates, as the host hands them in.
            Part.Create(ref part, alias, frame, new List<Mesh> { Mesh.CreateCenterBox(frame, size, size, size) }, null, out var created);
            return created;
        }
    }

    [Collection("Core session")]
    public class PartTests
    {
        public PartTests() => CoreSession.Start();

        [Fact]
        public void MechanicalPartStandsInTheGraphAtItsFrame()
        {
            var part = CoreSession.Box("block", CoreSession.At(1, 2, 3));

            Assert.True(Session.Current.ObjectGraph.ContainsVertex(part));
            Assert.True(part.LocationInWorld().Equals(CoreSession.At(1, 2, 3), 9));
        }

        [Fact]
        public void AttachHangsTheChildOnItsParentAndRelocatesWithIt()
        {
            var parent = CoreSession.Box("parent", CoreSession.At(1, 0, 0));
            var child = CoreSession.Box("child", CoreSession.At(1, 1, 0));
            Part attached = null; IObjectGraphEdge prior = null, old = null;

            Part.Attach(ref attached, ref prior, ref old, parent, child, CoreSession.At(1, 1, 0), true, out var part, out var connection);
            Part moved = null; IObjectGraphEdge movedPrior = null, movedOld = null;
            Part.Relocate(ref moved, ref movedPrior, ref movedOld, parent, CoreSession.At(0, 0, 5), out _);

            Assert.Same(parent, connection.Source);
            Assert.Single(Session.Current.ObjectGraph.InEdges(child));
            Assert.True(child.LocationInWorld().Equals(CoreSession.At(0, 1, 5), 9));
        }

        [Fact]
        public void ConnectMovesTheChildOffItsFormerParent()
        {
            var table = CoreSession.Box("former parent", CoreSession.At(2, 2, 0));
            var other = CoreSession.Box("new parent", CoreSession.At(3, 2, 0));
            var child = CoreSession.Box("moved child", CoreSession.At(2, 2, 1));
            Part attached = null; IObjectGraphEdge prior = null, old = null;
            Part.Attach(ref attached, ref prior, ref old, table, child, CoreSession.At(2, 2, 1), true, out _, out _);

            Assert.True(Session.Current.ObjectGraph.Connect(other, child, out var edge));

            Assert.Same(edge, Session.Current.ObjectGraph.InEdges(child).Single());
            Assert.True(child.LocationInWorld().Equals(CoreSession.At(2, 2, 1), 9));
        }

        [Fact]
        public void RemovingTheParentLeavesTheChildOnTheRootWhereItWas()
        {
            var parent = CoreSession.Box("removed parent", CoreSession.At(4, 0, 0));
            var child = CoreSession.Box("orphaned child", CoreSession.At(4, 0, 1));
            Part attached = null; IObjectGraphEdge prior = null, old = null;
            Part.Attach(ref attached, ref prior, ref old, parent, child, CoreSession.At(4, 0, 1), true, out _, out _);

            Session.Current.ObjectGraph.RemoveVertex(parent);

            Assert.Same(Session.Current.ObjectGraph.Root, Session.Current.ObjectGraph.InEdges(child).Single().Source);
            Assert.True(child.LocationInWorld().Equals(CoreSession.At(4, 0, 1), 9));
        }

        [Fact]
        public void CloneAndRelocateLeavesTheOriginalInPlace()
        {
            var original = CoreSession.Box("original", CoreSession.At(0, 0, 1));
            Part instance = null; IObjectGraphEdge prior = null, old = null;

            Part.CloneAndRelocate(ref instance, ref prior, ref old, original, CoreSession.At(2, 0, 1), out var clone);

            Assert.NotSame(original, clone);
            Assert.True(clone.LocationInWorld().Equals(CoreSession.At(2, 0, 1), 9));
            Assert.True(original.LocationInWorld().Equals(CoreSession.At(0, 0, 1), 9));
        }
    }
}
