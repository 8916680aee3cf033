using System.Collections.Generic;
using System.Linq;
using RENDALOR.Motion.Settings;
using RENDALOR.Spatial;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Xunit;

namespace RENDALOR.Tests.Core.Motion
{
    [Collection("Core session")]
    public class TargetTests
    {
        public TargetTests() => CoreSession.Start();

        private static Target At(double x) => new Target(CoreSession.At(x, 0, 0), null, "T" + x);

        private static MatrixFrame End(Target t) => t.Frame.CartesianFrame.LocationInWorld();

        [Fact]
        public void TargetsFromFramesTakeTheFirstAliasNumbered()
        {
            Target.CartesianTarget(new List<string> { "P" }, new List<MatrixFrame> { CoreSession.At(1, 0, 0), CoreSession.At(2, 0, 0) }, null, true, out var targets);

            Assert.Equal(new[] { "P0", "P1" }, targets.Select(t => t.Identity.Alias));
            Assert.True(End(targets[1]).Equals(CoreSession.At(2, 0, 0), 9));
        }

        [Fact]
        public void TransformMovesACopyOfTheTarget()
        {
            var original = At(1);

            Target.Transform(original, "moved", (m)0.5, (m)0, (m)0.25, (rad)0, (rad)0, (rad)0, null, out var moved);

            Assert.Equal("moved", moved.Identity.Alias);
            Assert.True(End(moved).Equals(CoreSession.At(1.5, 0, 0.25), 9));
            Assert.True(End(original).Equals(CoreSession.At(1, 0, 0), 9));
        }

        [Fact]
        public void FlipToAlignTurnsTheAxisTowardsTheDirection()
        {
            Target.FlipToAlign(At(1), null, new Vector3D(0, 0, -1), Axis.Z, out var flipped);

            Assert.Equal(-1, End(flipped).Rotation.Z.Z, 9);
            Assert.True(End(flipped).Position.Equals(new Vector3D(1, 0, 0), 9));
        }

        [Fact]
        public void FilterDropsTargetsCloserThanTheToleranceToTheLastKept()
        {
            var targets = new[] { 0, 0.004, 0.008, 0.012 }.Select(At).ToList();

            Target.Filter(targets, (m)0.01, (rad)0, out var remaining, out var discarded, out var mask);

            Assert.Equal(new[] { targets[0], targets[3] }, remaining);
            Assert.Equal(new[] { true, false, false, true }, mask);
        }

        [Fact]
        public void FilterKeepsASingleTarget()
        {
            var targets = new List<Target> { At(1) };

            Target.Filter(targets, (m)0.01, (rad)0, out var remaining, out var discarded, out var mask);

            Assert.Equal(targets, remaining);
            Assert.Empty(discarded);
            Assert.Equal(new[] { true }, mask);
        }

        [Fact]
        public void SetPropertiesGivesAWaypointThatMakesTheTargetAnArc()
        {
            Target.SetProperties(At(1), "arc", CoreSession.At(0.5, 0.5, 0), CoreSession.At(0, 1, 0), null, out var arc);

            Target.GetProperties(arc, out var alias, out _, out var wayFrame, out var endFrame, out _, out var isArc);

            Assert.Equal("arc", alias);
            Assert.True(isArc);
            Assert.True(wayFrame.Equals(CoreSession.At(0.5, 0.5, 0), 9));
            Assert.True(endFrame.Equals(CoreSession.At(0, 1, 0), 9));
        }
    }
}
