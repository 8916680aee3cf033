/*
 * A rigid frame is held as a 3D position plus a rotation quaternion, with conversion to and from
 * MatrixFrame, composition, inversion, blending and averaging. The static ToMatrixFrame and
 * Decompose overloads are the entry points named by the function attributes; they move between a
 * MatrixFrame and raw quaternion components, optionally relative to a reference frame. Transform,
 * Multiply and Inverse rotate a position by the sandwich q·p·q* on its quaternion form and then
 * add translations. PositionQuaternion lazily caches that quaternion form, and the Position setter
 * clears the cache so the two never disagree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Numerics;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Newtonsoft.Json;
using FunctionAttribute = RENDALOR.Reflection.Attributes.FunctionAttribute;

namespace RENDALOR.Spatial
{
    [DataContract]
    public partial class QuaternionFrame : ITransformable, ITransformation, IFrame<QuaternionFrame, Vector3D, RENDALOR.Numerics.Quaternion>, IHAL_Transformable<QuaternionFrame, QuaternionFrame, Vector3D, RENDALOR.Numerics.Quaternion>, IEligibleForFkReturn
    {
        #region Fields

        /// <summary>
        /// Identifier shared by the FunctionSet attributes of the three ToMatrixFrame overloads,
        /// which places them in one set.
        /// </summary>
        private const string QuaternionFrameSet = "3b2817ac-8c5b-444e-b422-73028c6de1a1";

        /// <summary>
        /// Null means the cache is empty or stale; it is filled on the first read of
        /// PositionQuaternion and reset by the Position setter, and Rotation never touches it.
        /// </summary>
        private RENDALOR.Numerics.Quaternion? _positionQuaternion;
        private Vector3D _position;

        #endregion Fields

        #region Constructors

        public QuaternionFrame()
        {
        }

        /// <summary>
        /// Passes normalize false, so the copy keeps the source rotation exactly; a null argument
        /// throws when its Position is read.
        /// </summary>
        public QuaternionFrame(QuaternionFrame quaternionFrame) : this(quaternionFrame.Position, quaternionFrame.Rotation, false)
        {
        }

        /// <summary>
        /// The matrix is turned into a quaternion first, and normalize defaults to true.
        /// </summary>
        public QuaternionFrame(Vector3D position, RotationMatrix rotation, bool normalize = true)
            : this(position, new RENDALOR.Numerics.Quaternion(rotation), normalize)
        {
        }

        /// <summary>
        /// Only X, Y and Z of the position quaternion are kept, so its real part is discarded.
        /// </summary>
        public QuaternionFrame(RENDALOR.Numerics.Quaternion position, RENDALOR.Numerics.Quaternion rotation, bool normalize = true)
            : this(new Vector3D(position.X, position.Y, position.Z), rotation, normalize)
        {
        }

        public QuaternionFrame(MatrixFrame frame) : this(frame.Position, frame.Rotation, false)
        {
        }

        #endregion Constructors

        #region Entry Points

        [FunctionSuite("{3B6D71E3-31C4-48FB-9406-1BA60015A674}")]
        [Function("{7376FE8A-4128-4D53-A56B-6A3C4786BCE3}", "Quaternion Frame", "Quaternion Frame", "", 0, "", false, null)]
        [FunctionSet(QuaternionFrameSet, "Quaternion Frame", "Quaternion Frame", "Creates a frame with a rotation specified as a quaternion.", 2, "", null)]
        public static void ToMatrixFrame([Default(null)] IPosition origin,
            [Default(1d)] double qw, [Default(0d)] double qx, [Default(0d)] double qy, [Default(0d)] double qz,
            [Default(null)] MatrixFrame reference, out MatrixFrame frame)
        {
            // A null origin falls back to Vector3D.Default.
            Vector3D _origin = (Vector3D?)origin ?? Vector3D.Default;
            var _reference = reference;
            // With no reference the identity frame is used, so the result is the bare origin and
            // rotation.
            if (_reference == null)
                _reference = MatrixFrame.Identity;

            // The frame is built in local terms and then moved by Transform(_reference), so origin
            // and rotation are read relative to the reference.
            frame = new MatrixFrame(_origin, new RotationMatrix(new RENDALOR.Numerics.Quaternion(qw, qx, qy, qz, true)))
                .Transform(_reference);
        }

        [Function("{062E3308-DB15-43AC-9F38-349CC783C0F6}", "Quaternion Frame", "Quaternion Frame", "", 1, "", false, null)]
        [FunctionSet(QuaternionFrameSet)]
        public static void ToMatrixFrame([Default(0d)] Length x, [Default(0d)] Length y, [Default(0d)] Length z,
            [Default(1d)] double qw, [Default(0d)] double qx, [Default(0d)] double qy, [Default(0d)] double qz,
            [Default(null)] MatrixFrame reference, out MatrixFrame frame)
        {
            // Casting each Length to Metre means the vector is always built in metres, whatever
            // unit the caller supplied.
            ToMatrixFrame(new Vector3D((Metre)x, (Metre)y, (Metre)z), qw, qx, qy, qz, reference, out frame);
        }

        [FunctionSet(QuaternionFrameSet)]
        [Function("{F6B8248A-D1E2-49D9-A139-295C8B2AD1AC}", "Quaternion Frame", "Quaternion Frame", "", 2, "", false, null)]
        public static void ToMatrixFrame(
            [Default(1d)] double dw, [Default(0d)] double dx, [Default(0d)] double dy, [Default(0d)] double dz,
            [Default(1d)] double rw, [Default(0d)] double rx, [Default(0d)] double ry, [Default(0d)] double rz,
            [Default(null)] MatrixFrame reference, out MatrixFrame frame)
        {
            // The position goes through the quaternion constructor, which drops dw; for example
            // dw=5, dx=1, dy=2, dz=3 gives position (1, 2, 3).
            var quatFrame = new QuaternionFrame(new RENDALOR.Numerics.Quaternion(dw, dx, dy, dz, false), new RENDALOR.Numerics.Quaternion(rw, rx, ry, rz, true), true);

            // Unlike the origin overload, a null reference skips the transform instead of
            // transforming by identity.
            frame = reference == null ? new MatrixFrame(quatFrame) : new MatrixFrame(quatFrame).Transform(reference);
        }

        [Function("dfe5292e-07f7-4f4a-a934-717079b2b64b", "Quaternion Frame", "Quaternion Frame", "", 0, "", false, null)]
        [FunctionSet("55a09d58-c018-49df-b8ab-ae49549e8f9d", "Quaternion Frame", "Quaternion Frame", "Converts a matrix frame to a frame with a rotation specified as a quaternion.", 2, "", null)]
        [FunctionSuite("a5886f51-51cb-41db-bc90-63f01e6f159b")]
        [FunctionSubcategory("79c0dc9d-80a6-4d7f-90e7-ffebf23a4368")]
        public static void Decompose(MatrixFrame frame, [Default(null)] MatrixFrame reference, out IPosition origin, out double qw, out double qx, out double qy, out double qz)
        {
            // Transforming by the reference's inverse mirrors ToMatrixFrame, so the returned
            // components are relative to the reference.
            if (reference != null)
                frame = frame.Transform(reference.Inverse());

            origin = frame.Position;
            // A quaternion and its negation describe the same rotation, so the four values may
            // come back with every sign flipped compared with those given to ToMatrixFrame.
            var quaternion = new RENDALOR.Numerics.Quaternion(frame.Rotation);

            qw = quaternion.Real;
            qx = quaternion.X;
            qy = quaternion.Y;
            qz = quaternion.Z;
        }

        [FunctionSet("55a09d58-c018-49df-b8ab-ae49549e8f9d")]
        [Function("{AD428732-D01A-4DD4-AE94-75AE16369849}", "Quaternion Frame", "Quaternion Frame", "", 1, "", false, null)]
        public static void Decompose(MatrixFrame frame, [Default(null)] MatrixFrame reference,
            out double dw, out double dx, out double dy, out double dz,
            out double rw, out double rx, out double ry, out double rz)
        {
            if (reference != null)
                frame = frame.Transform(reference.Inverse());

            // Built with normalize false, so the quaternion keeps the position's length instead of
            // being scaled.
            var position = new RENDALOR.Numerics.Quaternion(frame.Position, false);
            var rotation = new RENDALOR.Numerics.Quaternion(frame.Rotation);

            dw = position.Real;
            dx = position.X;
            dy = position.Y;
            dz = position.Z;

            rw = rotation.Real;
            rx = rotation.X;
            ry = rotation.Y;
            rz = rotation.Z;
        }

        #endregion Entry Points

        public override string ToString()
        {
            // An invalid position or rotation gives a fixed text instead of printing the values.
            if (IsValid)
                return $"P: {Position} " + Environment.NewLine + $"R: {Rotation}";

            return "Invalid Quaternion Frame";
        }

        public Vector GetVector()
        {
            return new Vector(ToValueArray());
        }

        public double[] ToValueArray()
        {
            // Seven values in a fixed order: position X, Y, Z, then rotation real, X, Y, Z;
            // GetVector relies on this layout.
            return new double[] { Position.X, Position.Y, Position.Z, Rotation.Real, Rotation.X, Rotation.Y, Rotation.Z };
        }

        public IEligibleForFkReturn FromMatrix(MatrixFrame matrix)
        {
            return new QuaternionFrame(matrix);
        }

        public IEligibleForFkReturn FromDualQuaternion(RENDALOR.Numerics.DualQuaternion dualQuaternion)
        {
            return new QuaternionFrame(dualQuaternion);
        }

        /// <summary>
        /// The type tests run in turn, and an argument that matches none, or null, yields null. A
        /// QuaternionFrame argument is returned as the same instance, not a copy.
        /// </summary>
        public static QuaternionFrame Convert(IEligibleForFkReturn frame)
        {
            QuaternionFrame newFrame = null;

            if (frame is MatrixFrame matrix)
                newFrame = new QuaternionFrame(matrix);

            if (frame is RENDALOR.Numerics.DualQuaternion dualQuaternion)
                newFrame = new QuaternionFrame(dualQuaternion);

            if (frame is QuaternionFrame quaternion)
                newFrame = quaternion;

            return newFrame;
        }

        /// <summary>
        /// Builds Rz(Rz1) followed by a translation of Tz1 along z and Tx2 along the rotated x,
        /// then Rx(Rx2). The rotation is the product of the z and x half-angle quaternions. For
        /// example Rz1=π/2, Tx2=1, Tz1=0.5 gives position (0, 1, 0.5).
        /// </summary>
        private static QuaternionFrame DHFrameToQuaternionFrame(DHParameters dhFrame)
        {
            double alphaI = dhFrame.Rz1.Value,
                alphaI_1 = dhFrame.Rx2.Value,
                aI_1 = dhFrame.Tz1.Value,
                aI = dhFrame.Tx2.Value;

            var c_alpha = Math.Cos(alphaI);
            var s_alpha = Math.Sin(alphaI);
            var c_alpha_2 = Math.Cos(alphaI / 2);

            var c_alpha_I_1 = Math.Cos(alphaI_1 / 2);
            var s_alpha_I_1 = Math.Sin(alphaI_1 / 2);
            var s_alpha_2 = Math.Sin(alphaI / 2);

            var position = new Vector3D(aI * c_alpha, aI * s_alpha, aI_1);
            var rotation = new RENDALOR.Numerics.Quaternion(c_alpha_2 * c_alpha_I_1, c_alpha_2 * s_alpha_I_1, s_alpha_2 * s_alpha_I_1, c_alpha_I_1 * s_alpha_2, true);

            return new QuaternionFrame(position, rotation, true);
        }

        /// <summary>
        /// Builds Rx(Rx1), then a translation of Tx1 along x and Tz2 along the rotated z, then
        /// Rz(Rz2); the rotation is the x half-angle quaternion times the z one. For example
        /// Rx1=π/2, Tx1=2, Tz2=3 gives position (2, −3, 0).
        /// </summary>
        private static QuaternionFrame ModifiedDHFrameToQuaternionFrame(ModifiedDHParameters dhFrame)
        {
            var alphaI_1 = dhFrame.Rx1.Value;
            var alphaI   = dhFrame.Rz2.Value;
            var aI_1     = dhFrame.Tx1.Value;
            var aI       = dhFrame.Tz2.Value;

            var c_alpha   = Math.Cos(alphaI_1);
            var s_alpha   = Math.Sin(alphaI_1);
            var s_alpha_2 = Math.Sin(alphaI_1 / 2);

            var c_alpha_I = Math.Cos(alphaI / 2);
            var s_alpha_I = Math.Sin(alphaI / 2);
            var c_alpha_2 = Math.Cos(alphaI_1 / 2);

            var position = new Vector3D(aI_1, -aI * s_alpha, aI * c_alpha);
            var rotation = new RENDALOR.Numerics.Quaternion(c_alpha_2 * c_alpha_I, s_alpha_2 * c_alpha_I, -s_alpha_2 * s_alpha_I, c_alpha_2 * s_alpha_I, true);

            return new QuaternionFrame(position, rotation, true);
        }

        #region Properties

        /// <summary>
        /// The QuaternionFrame position as a <see cref="Quaternion"/>.
        /// </summary>
        [Browsable(false)]
        public RENDALOR.Numerics.Quaternion PositionQuaternion
        {
            get
            {
                if (_positionQuaternion.HasValue)
                    return _positionQuaternion.Value;

                // The assignment stores the new quaternion and returns it in one step, so later
                // reads skip the conversion.
                return (_positionQuaternion = new RENDALOR.Numerics.Quaternion(_position, false)).Value;
            }
        }

        [DataMember]
        public Vector3D Position
        {
            get => _position;
            set
            {
                _position = value;
                // Clears the cached quaternion so the next PositionQuaternion read rebuilds it
                // from the new position.
                _positionQuaternion = null;
            }
        }

        [DataMember]
        public RENDALOR.Numerics.Quaternion Rotation { get; set; }

        /// <summary>
        /// Both parts must be valid; ToString uses this to decide what to print.
        /// </summary>
        [Browsable(false)]
        public bool IsValid => Position.IsValid && Rotation.IsValid;

        #endregion Properties

        #region Equatables

        public bool Equals(QuaternionFrame other, int precision)
        {
            // Rotation is compared before position, and a null argument throws because there is no
            // null check.
            return Rotation.Equals(other.Rotation, precision) && Position.Equals(other.Position, precision);
        }

        public override bool Equals(object other)
        {
            // The as cast turns any non-QuaternionFrame into null, which then gives false.
            return Equals(other as QuaternionFrame);
        }

        public bool Equals(QuaternionFrame other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return Position.Equals(other.Position)
                && Rotation.Equals(other.Rotation);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap on overflow instead of throwing; position
            // and rotation hashes are mixed so equal frames hash alike.
            unchecked
            {
                var hashCode = Position.GetHashCode();
                hashCode = (hashCode * 397) ^ Rotation.GetHashCode();
                return hashCode;
            }
        }

        #endregion Equatables

        #region Operators

        public QuaternionFrame Inverse()
        {
            // For a unit rotation the conjugate is its inverse.
            var rotation = Rotation.Conjugate(true);

            var prevPositionQuaternion = PositionQuaternion;
            prevPositionQuaternion = prevPositionQuaternion.Conjugate(false);

            // Computes r*·p*·r, the old position rotated back and negated. For example position
            // (1, 0, 0) with the identity rotation inverts to (−1, 0, 0).
            var position = rotation.Multiply(prevPositionQuaternion, false).Multiply(Rotation, false);

            return new QuaternionFrame(position, rotation, true);
        }

        public QuaternionFrame Multiply(QuaternionFrame quaternionFrame, bool normalize = true)
        {
            // Rotates the other frame's position into this frame's orientation before it is added
            // to this position.
            var outerPositionQuaternion = Rotation.Multiply(quaternionFrame.PositionQuaternion, false).Multiply(Rotation.Conjugate(false), false);

            var position = PositionQuaternion.Add(outerPositionQuaternion, false);
            // The real part is reset to zero so only the vector part becomes the new position.
            var position3d = new RENDALOR.Numerics.Quaternion(0, position.X, position.Y, position.Z, false);

            // For example, this at (1, 0, 0) rotated 90° about z times another at (1, 0, 0) with
            // identity rotation gives position (1, 1, 0) and the same 90° rotation.
            var rotation = Rotation.Multiply(quaternionFrame.Rotation, normalize);

            return new QuaternionFrame(position3d, rotation, normalize);
        }

        /// <summary>
        /// Reads only the argument frames; this instance's own values play no part in the result.
        /// </summary>
        public QuaternionFrame Average(IEnumerable<QuaternionFrame> quaternionFrames)
        {
            var rotation = RENDALOR.Numerics.Quaternion.Zero;
            var position = Vector3D.Default;

            var numFrames = 1.0;
            foreach (var frame in quaternionFrames)
            {
                position = position.Add(frame.Position);
                // The interpolation fraction is 1/n: 1 for the first frame, replacing the Zero
                // start, then 1/2, 1/3 and so on, giving a running mean of the rotations.
                rotation = rotation.Interpolate(frame.Rotation, 1.0 / numFrames);

                numFrames++;
            }

            // numFrames ends one past the number of frames seen, hence the minus one.
            position = position.Divide(numFrames - 1);

            return new QuaternionFrame(position, rotation, true);
        }

        public static QuaternionFrame InterpolateBlend(QuaternionFrame start, QuaternionFrame end, double parameter)
        {
            // Position and rotation are blended separately with the same parameter, and the
            // rotation is normalized afterwards.
            return new QuaternionFrame(
                Vector3D.InterpolateBlend(start.Position, end.Position, parameter),
                Numerics.Quaternion.InterpolateBlend(start.Rotation, end.Rotation, parameter), true);
        }

        public QuaternionFrame Relocate(QuaternionFrame reference, QuaternionFrame target)
        {
            // Expresses this frame relative to reference, then re-anchors that relative pose on
            // target.
            return target.Multiply(reference.Inverse().Multiply(this));
        }

        public QuaternionFrame RotateAroundZ(rad angle)
        {
            // Rotates the frame about its own z axis while keeping its position.
            return Rotate(this, angle);
        }

        /// <summary>
        /// Rotates this frame by the quaternion rotation provided.
        /// </summary>
        /// <param name="rotation">The rotation applied to this frame.</param>
        public QuaternionFrame Rotate(Numerics.Quaternion rotation)
        {
            // A pure rotation used as the outer transformation turns both orientation and position
            // about the origin of the enclosing frame.
            return Transform(new QuaternionFrame(Numerics.Quaternion.Zero, rotation, normalize: false));
        }

        public QuaternionFrame Rotate(QuaternionFrame frame, rad angle)
        {
            // The rotated copy keeps the frame's position, so Relocate spins this frame about that
            // frame's own z axis.
            return Relocate(frame, new QuaternionFrame(frame.Position, new RotationMatrix(frame.Rotation).RotateAroundZ(angle), normalize: false));
        }

        public QuaternionFrame Translate(Vector3D vector)
        {
            // The unit rotation leaves orientation unchanged, so the vector is added in the
            // enclosing frame's axes.
            return Transform(new QuaternionFrame(vector, Numerics.Quaternion.Unit, normalize: false));
        }

        public QuaternionFrame Translate(QuaternionFrame frame, Metre distance)
        {
            // Rotating the unit z quaternion gives the frame's z axis in outer coordinates; with
            // the identity rotation it is (0, 0, 1), so a distance of 2 moves by (0, 0, 2).
            var axis = frame.Rotation.Multiply(new RENDALOR.Numerics.Quaternion(0.0, 0.0, 0.0, 1.0, false), false)
                .Multiply(frame.Rotation.Conjugate(false), false);

            return Transform(new QuaternionFrame(new Vector3D(distance.Value * axis.X, distance.Value * axis.Y, distance.Value * axis.Z), Numerics.Quaternion.Unit, normalize: false));
        }

        public QuaternionFrame TranslateAlongZ(Metre distance)
        {
            return Translate(this, distance);
        }

        public QuaternionFrame Transform(QuaternionFrame transformation)
        {
            // The argument acts as the outer frame, so the result matches
            // transformation.Multiply(this) apart from where normalization happens.
            var rotatedPosition = transformation.Rotation.Multiply(PositionQuaternion, false)
                .Multiply(transformation.Rotation.Conjugate(false), false);

            var translatedPosition = transformation.PositionQuaternion.Add(rotatedPosition, false);

            var position = new RENDALOR.Numerics.Quaternion(0.0, translatedPosition.X, translatedPosition.Y, translatedPosition.Z, false);
            // The rotation is normalized here, which is why the constructor below is told not to
            // normalize again.
            var rotation = transformation.Rotation.Multiply(Rotation, true);

            return new QuaternionFrame(position, rotation, normalize: false);
        }

        #endregion Operators
    }
}
