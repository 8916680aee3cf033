using System;
using RENDALOR.Spatial;
using RENDALOR.Units.Absolute;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Xunit;

namespace RENDALOR.Tests.Core.Spatial
{
    /// <summary>The frame components: each builds a frame from one formalism and decomposes it back.</summary>
    public class FrameTests
    {
        private static void Near(double x, double y, double z, object actual) =>
            Assert.True(new Vector3D(x, y, z).Equals((Vector3D)actual), $"expected [{x}, {y}, {z}], got {actual}");

        private static MatrixFrame Reference()
        {
            MatrixFrame.Create(new Vector3D(0.4, -0.2, 1), new Vector3D(0.3, -0.5, 0.8), null, out var reference);
            return reference;
        }

        [Fact]
        public void Axis_angle_frame_is_built_and_decomposed_back()
        {
            MatrixFrame.Create(new Vector3D(1, 2, 3), new Vector3D(0, 0, Math.PI / 2), null, out var frame);
            Near(1, 2, 3, frame.Position);
            Near(0, 1, 0, frame.Rotation.X);
            Near(-1, 0, 0, frame.Rotation.Y);
            Near(0, 0, 1, frame.Rotation.Z);

            var axis = new Vector3D(1, -2, 2).Normalize();
            MatrixFrame.Create(new Vector3D(0.1, 0.2, 0.3), (IDirection)axis, (rad)1.2, Reference(), out frame);
            MatrixFrame.Decompose(frame, Reference(), out IPosition origin, out IDirection backAxis, out Angle angle);
            Near(0.1, 0.2, 0.3, origin);
            Near(axis.X, axis.Y, axis.Z, backAxis);
            Assert.Equal(1.2, ((rad)angle).Value, 6);
        }

        [Fact]
        public void Matrix_frame_is_decomposed_into_origin_and_axes()
        {
            MatrixFrame.Create((Length)(m)0.5, (Length)(mm)250, (Length)(m)0, (abs)0, (abs)(Math.PI / 2), (abs)0, null, out var frame);
            MatrixFrame.Decompose(frame, null, out Length ox, out Length oy, out Length oz,
                out var xx, out var xy, out var xz, out var yx, out var yy, out var yz, out var zx, out var zy, out var zz);

            Assert.Equal(new[] { 0.5, 0.25, 0 }, new[] { ox.ToDouble(), oy.ToDouble(), oz.ToDouble() }, new Tol());
            // A quarter turn about Y: X goes to -Z, Z to X.
            Assert.Equal(new double[] { 0, 0, -1, 0, 1, 0, 1, 0, 0 }, new[] { xx, xy, xz, yx, yy, yz, zx, zy, zz }, new Tol());
        }

        [Fact]
        public void Quaternion_frame_is_built_and_decomposed_back()
        {
            var h = Math.Sqrt(0.5);
            QuaternionFrame.ToMatrixFrame(new Vector3D(1, 0, 2), h, h, 0, 0, null, out var frame);
            Near(1, 0, 2, frame.Position);
            Near(1, 0, 0, frame.Rotation.X);
            Near(0, 0, 1, frame.Rotation.Y);
            Near(0, -1, 0, frame.Rotation.Z);

            QuaternionFrame.ToMatrixFrame(new Vector3D(1, 0, 2), 0.5, -0.5, 0.5, 0.5, Reference(), out frame);
            QuaternionFrame.Decompose(frame, Reference(), out var origin, out var qw, out var qx, out var qy, out var qz);
            Near(1, 0, 2, origin);
            Assert.Equal(new[] { 0.5, -0.5, 0.5, 0.5 }, new[] { qw, qx, qy, qz }, new Tol());

            // The form with the position as a quaternion keeps the position's length.
            QuaternionFrame.Decompose(frame, null, out var dw, out var dx, out var dy, out var dz, out var rw, out var rx, out var ry, out var rz);
            QuaternionFrame.ToMatrixFrame(dw, dx, dy, dz, rw, rx, ry, rz, null, out var rebuilt);
            Assert.True(frame.Equals(rebuilt, 9), $"{frame} / {rebuilt}");
        }

        [Fact]
        public void Denavit_Hartenberg_frames_place_the_next_joint()
        {
            // Classic: Rz(θ)·Tz(d)·Tx(a)·Rx(α) with θ = α = 90°, d = 0.3 m, a = 0.5 m.
            DHParameters.ToMatrixFrame((deg)90, (m)0.3, (deg)90, (m)0.5, null, out var classic);
            var frame = classic;
            Near(0, 0.5, 0.3, frame.Position);
            Near(0, 1, 0, frame.Rotation.X);
            Near(0, 0, 1, frame.Rotation.Y);
            Near(1, 0, 0, frame.Rotation.Z);

            // Modified: Rx(α)·Tx(a)·Rz(θ)·Tz(d) with α = θ = 90°, a = 0.5 m, d = 0.2 m.
            ModifiedDHParameters.ToMatrixFrame((deg)90, (m)0.5, (deg)90, (m)0.2, null, out frame);
            Near(0.5, -0.2, 0, frame.Position);
            Near(0, 0, 1, frame.Rotation.X);
            Near(-1, 0, 0, frame.Rotation.Y);
            Near(0, -1, 0, frame.Rotation.Z);

            // A reference carries the frame along: reference · DH.
            DHParameters.ToMatrixFrame((deg)90, (m)0.3, (deg)90, (m)0.5, Reference(), out var placed);
            Assert.True(Reference().Multiply(classic).Equals(placed, 9), $"{placed}");
        }

        [Fact]
        public void Rotations_are_averaged_and_small_turns_kept_through_quaternions()
        {
            // No turn and a quarter turn about Z average to an eighth turn.
            var average = MatrixFrame.Average(MatrixFrame.Identity, MatrixFrame.Identity.RotateAroundZ((rad)(Math.PI / 2)));
            Near(Math.Sqrt(0.5), Math.Sqrt(0.5), 0, average.Rotation.X);

            // A turn of 0.005 rad is kept when the rotation becomes a quaternion.
            var small = new RENDALOR.Numerics.Quaternion(MatrixFrame.Identity.RotateAroundZ((rad)0.005).Rotation);
            Assert.Equal(0.005, 2 * Math.Asin(small.Z), 9);
        }

        private class Tol : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9;
            public int GetHashCode(double value) => 0;
        }
    }
}
