using RENDALOR.Numerics;
using RENDALOR.Spatial;
using Xunit;

namespace RENDALOR.Tests.Core.Numerics
{
    public class DualQuaternionTests
    {
        static DualQuaternion Shift(double x) => new DualQuaternion(new QuaternionFrame(new Vector3D(x, 0, 0), Quaternion.Unit));

        static double ShiftOf(DualQuaternion dualQuaternion) => new QuaternionFrame(dualQuaternion).Position.X;

        [Fact]
        public void Sum_difference_and_scaling_keep_the_translation()
        {
            // The sum of two shifts along x blends them; scaling or negating keeps the shift.
            Assert.Equal(3, ShiftOf(Shift(2) + Shift(4)), 9);
            Assert.Equal(3, ShiftOf(Shift(2) - Shift(4) * -1), 9);
            Assert.Equal(1, ShiftOf(Shift(1) * 2), 9);
        }

        [Fact]
        public void Difference_takes_the_right_operand_from_the_left()
        {
            Assert.Equal(4, ShiftOf(Shift(4) - Shift(2) + Shift(2)), 9);
        }
    }
}
