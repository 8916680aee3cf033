/*
 * Stores three angles about three named axes plus an intrinsic or extrinsic flag, and turns
 * rotation matrices into that form. Quaternion and rotation-vector inputs are first turned into a
 * RotationMatrix and then go through the same matrix constructor. That constructor reads nine
 * matrix entries and picks closed-form angle formulas by the three-letter axis sequence, with two
 * gimbal-lock branches per sequence that fix the third angle at zero. The reverse conversions are
 * explicit casts that pass the struct to the target type's constructor. Equality comes in an exact
 * form, which the operators and hash code follow, and a precision-based form.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Numerics;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;

namespace RENDALOR.Spatial
{
    /// <summary>
    ///     Struct representing triple Euler rotations. Default initialisation is Z-Y-X intrinsic rotations.
    /// </summary>
    [DataContract]
    public struct EulerRotation : IRotation, IEquatable<EulerRotation>
    {
        /// <summary>
        ///     Default representation of a Euler rotation.
        /// </summary>
        public static readonly EulerRotation Default;

        /// <summary>
        /// Angles in radians, applied in the order First, Second, Third about the matching axes; a
        /// NaN in any of them makes IsValid false.
        /// </summary>
        [DataMember] public rad FirstAngle { get; }
        [DataMember] public rad SecondAngle { get; }
        [DataMember] public rad ThirdAngle { get; }
        /// <summary>
        /// Only the twelve sequences in the matrix constructor's switch can come from a matrix, but
        /// the explicit constructor accepts any combination of axes.
        /// </summary>
        [DataMember] public Axis FirstAxis { get; }
        [DataMember] public Axis SecondAxis { get; }
        [DataMember] public Axis ThirdAxis { get; }
        /// <summary>
        /// The caller chooses this in the explicit constructor, but it is derived from the axes
        /// when built from a matrix; ToString uses it to decide on prime marks.
        /// </summary>
        [DataMember] public RotationConvention Convention { get; }

        /// <summary>
        ///     Precision of angle printing.
        /// </summary>
        private static readonly int _displayPrecision;


        /// <summary>
        ///     Explicit constructor.
        /// </summary>
        public EulerRotation
        (
            rad firstAngle,
            rad secondAngle,
            rad thirdAngle,
            Axis firstAxis = Axis.Z,
            Axis secondAxis = Axis.Y,
            Axis thirdAxis = Axis.X,
            RotationConvention convention = RotationConvention.Intrinsic
        )
        {
            // Values are stored as given with no range or axis check, so angles beyond ±π and
            // repeated adjacent axes are kept unchanged.
            FirstAngle = firstAngle;
            SecondAngle = secondAngle;
            ThirdAngle = thirdAngle;

            FirstAxis = firstAxis;
            SecondAxis = secondAxis;
            ThirdAxis = thirdAxis;
            Convention = convention;
        }

        /// <summary>
        ///     Initialise from a quaternion, through its rotation matrix.
        /// </summary>
        public EulerRotation(RENDALOR.Numerics.Quaternion quaternion, Axis firstAxis = Axis.Z, Axis secondAxis = Axis.Y,
            Axis thirdAxis = Axis.X) : this(new RotationMatrix(quaternion), firstAxis, secondAxis, thirdAxis)
        {
        }

        /// <summary>
        ///     Initialise from a rotation vector (axis scaled by the angle in radians).
        /// </summary>
        public EulerRotation(Vector3D rotationVector, Axis firstAxis = Axis.Z, Axis secondAxis = Axis.Y,
            Axis thirdAxis = Axis.X) : this(new RotationMatrix(rotationVector, false), firstAxis, secondAxis, thirdAxis)
        {
        }

        /// <summary>
        ///     Initialise from a rotation matrix.
        /// </summary>
        public EulerRotation(RotationMatrix rotationMatrix, Axis firstAxis = Axis.Z, Axis secondAxis = Axis.Y,
            Axis thirdAxis = Axis.X)
        {
            // Invalid matrices are rejected before any entry is read, so the atan2, asin and acos
            // formulas below only see matrices that pass RotationMatrix's own check.
            if (rotationMatrix.IsValid == false)
            {
                throw new ArgumentInvalidAlert("Matrix to Euler rotation conversion failed.", "rotation matrix");
            }

            // Joins the enum names, so Z, Y, X becomes "ZYX"; this string selects the formula set
            // in the switch below.
            var eulerSequence = string.Join("", firstAxis, secondAxis, thirdAxis);

            FirstAxis = firstAxis;
            SecondAxis = secondAxis;
            ThirdAxis = thirdAxis;

            // Sequences whose first and third axes match, such as ZYZ, are labelled Extrinsic and
            // all others Intrinsic; for every matrix-derived rotation the axis arguments decide
            // this, not a parameter.
            Convention = firstAxis == thirdAxis ? RotationConvention.Extrinsic : RotationConvention.Intrinsic;

            // A struct constructor must assign every property before it returns; every case that
            // does not throw overwrites these zeros.
            FirstAngle = 0.0;
            SecondAngle = 0.0;
            ThirdAngle = 0.0;

            // Each rij is component j of the matrix's i-th vector member (X, Y, Z), so r21 is Y.X;
            // every formula below indexes entries by this mapping.
            var r11 = rotationMatrix.X.X;
            var r21 = rotationMatrix.Y.X;
            var r31 = rotationMatrix.Z.X;
            var r12 = rotationMatrix.X.Y;
            var r22 = rotationMatrix.Y.Y;
            var r32 = rotationMatrix.Z.Y;
            var r13 = rotationMatrix.X.Z;
            var r23 = rotationMatrix.Y.Z;
            var r33 = rotationMatrix.Z.Z;

            switch (eulerSequence)
            {
                case "XYZ":
                    // When the pivot entry is within Absolute.DefaultEpsilon of +1 or -1, the
                    // middle angle sits at ±π/2 and the first and third rotations act about the
                    // same axis, so only their combination is defined. The code sets the third
                    // angle to 0 and puts the whole combined turn into the first angle. Every
                    // three-distinct-axis case below follows this pattern with its own pivot
                    // entry.
                    if (Precision.AlmostEqual(r31, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(r12, r22);
                        SecondAngle = Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r31, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(r12, r22);
                        SecondAngle = -Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        // General case: the middle angle comes from asin of the pivot, so it lies
                        // in [-π/2, π/2], and atan2 gives the outer angles in (-π, π]. For the
                        // identity matrix r32 = 0, r33 = 1, r31 = 0, r21 = 0 and r11 = 1, so all
                        // three angles come out as zero.
                        FirstAngle = Math.Atan2(-r32, r33);
                        SecondAngle = Math.Asin(r31);
                        ThirdAngle = Math.Atan2(-r21, r11);
                    }

                    break;
                case "XZY":
                    if (Precision.AlmostEqual(r21, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(-r13, r33);
                        SecondAngle = -Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r21, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(-r13, r33);
                        SecondAngle = Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        FirstAngle = Math.Atan2(r23, r22);
                        SecondAngle = Math.Asin(-r21);
                        ThirdAngle = Math.Atan2(r31, r11);
                    }

                    break;
                case "YXZ":
                    if (Precision.AlmostEqual(r32, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(-r21, r11);
                        SecondAngle = -Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r32, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(-r21, r11);
                        SecondAngle = Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        FirstAngle = Math.Atan2(r31, r33);
                        SecondAngle = Math.Asin(-r32);
                        ThirdAngle = Math.Atan2(r12, r22);
                    }

                    break;
                case "YZX":
                    if (Precision.AlmostEqual(r12, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(r23, r33);
                        SecondAngle = Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r12, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(r23, r33);
                        SecondAngle = -Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        FirstAngle = Math.Atan2(-r13, r11);
                        SecondAngle = Math.Asin(r12);
                        ThirdAngle = Math.Atan2(-r32, r22);
                    }

                    break;
                case "ZXY":
                    if (Precision.AlmostEqual(r23, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(r31, r11);
                        SecondAngle = Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r23, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(r31, r11);
                        SecondAngle = -Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        FirstAngle = Math.Atan2(-r21, r22);
                        SecondAngle = Math.Asin(r23);
                        ThirdAngle = Math.Atan2(-r13, r33);
                    }

                    break;
                // For the default sequence the pivot is r13 and the middle angle is asin(-r13);
                // for example, r13 = -1 takes the second branch and sets SecondAngle to π/2.
                case "ZYX":
                    if (Precision.AlmostEqual(r13, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(-r32, r22);
                        SecondAngle = -Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r13, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(-r32, r22);
                        SecondAngle = Math.PI / 2.0;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        FirstAngle = Math.Atan2(r12, r11);
                        SecondAngle = Math.Asin(-r13);
                        ThirdAngle = Math.Atan2(r23, r33);
                    }

                    break;
                // Sequences with the first axis repeated use acos of the diagonal entry for that
                // axis, so the middle angle lies in [0, π]. Lock therefore happens at 0 and π
                // rather than ±π/2, again with the third angle set to 0.
                case "XYX":
                    if (Precision.AlmostEqual(r11, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(-r32, r22);
                        SecondAngle = 0.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r11, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(-r32, r22);
                        // In the π branch the first angle is the negated atan2 of the same two
                        // entries used in the 0 branch, and the third angle stays 0.
                        SecondAngle = Math.PI;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        FirstAngle = Math.Atan2(r12, -r13);
                        SecondAngle = Math.Acos(r11);
                        ThirdAngle = Math.Atan2(r21, r31);
                    }

                    break;
                case "XZX":
                    if (Precision.AlmostEqual(r11, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(r23, r33);
                        SecondAngle = 0.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r11, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(r23, r33);
                        SecondAngle = Math.PI;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        FirstAngle = Math.Atan2(r13, r12);
                        SecondAngle = Math.Acos(r11);
                        ThirdAngle = Math.Atan2(r31, -r21);
                    }

                    break;
                case "YXY":
                    if (Precision.AlmostEqual(r22, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(r31, r11);
                        SecondAngle = 0.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r22, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(r31, r11);
                        SecondAngle = Math.PI;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        FirstAngle = Math.Atan2(r21, r23);
                        SecondAngle = Math.Acos(r22);
                        ThirdAngle = Math.Atan2(r12, -r32);
                    }

                    break;
                case "YZY":
                    if (Precision.AlmostEqual(r22, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(-r13, r33);
                        SecondAngle = 0.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r22, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(-r13, r33);
                        SecondAngle = Math.PI;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        FirstAngle = Math.Atan2(r23, -r21);
                        SecondAngle = Math.Acos(r22);
                        ThirdAngle = Math.Atan2(r32, r12);
                    }

                    break;
                case "ZXZ":
                    if (Precision.AlmostEqual(r33, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(-r21, r11);
                        SecondAngle = 0.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r33, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(-r21, r11);
                        SecondAngle = Math.PI;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        FirstAngle = Math.Atan2(r31, -r32);
                        SecondAngle = Math.Acos(r33);
                        ThirdAngle = Math.Atan2(r13, r23);
                    }

                    break;
                // ZYZ with the identity matrix: r33 = 1 takes the first branch, so all three
                // angles are zero, from atan2(0, 1) and the constants.
                case "ZYZ":
                    if (Precision.AlmostEqual(r33, 1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = Math.Atan2(r12, r22);
                        SecondAngle = 0.0;
                        ThirdAngle = 0.0;
                    }
                    else if (Precision.AlmostEqual(r33, -1.0, Absolute.DefaultEpsilon))
                    {
                        FirstAngle = -Math.Atan2(r12, r22);
                        SecondAngle = Math.PI;
                        ThirdAngle = 0.0;
                    }
                    else
                    {
                        FirstAngle = Math.Atan2(r32, r31);
                        SecondAngle = Math.Acos(r33);
                        ThirdAngle = Math.Atan2(r23, -r13);
                    }

                    break;
                // Any other sequence throws NotSupportedException, including those with an axis
                // repeated back to back such as "ZZY".
                default:
                    throw new NotSupportedException("Euler axis combination " + eulerSequence +
                                                    " is not supported. Should you need this, and feel it is a " +
                                                    "mistake, please contact a member of the RENDALOR Robotics team.");
            }
        }

        /// <summary>
        /// Only NaN makes a rotation invalid; infinite angles or angles beyond ±π still count as
        /// valid.
        /// </summary>
        public bool IsValid => !(double.IsNaN(FirstAngle.Value) ||
                                 double.IsNaN(SecondAngle.Value) ||
                                 double.IsNaN(ThirdAngle.Value));

        /// <summary>
        /// Intrinsic rotations mark the second axis with ' and the third with '', the usual prime
        /// notation, and every angle is rounded to _displayPrecision decimals. Default prints as
        /// [Z:0, Y':0, X'':0].
        /// </summary>
        public override string ToString() =>
            IsValid
                ? $"[{FirstAxis}:{Math.Round(FirstAngle.Value, _displayPrecision)}, " +
                  $"{SecondAxis}{(Convention == RotationConvention.Intrinsic ? "'" : "")}:{Math.Round(SecondAngle.Value, _displayPrecision)}, " +
                  $"{ThirdAxis}{(Convention == RotationConvention.Intrinsic ? "''" : "")}:{Math.Round(ThirdAngle.Value, _displayPrecision)}]"
                : "Invalid Euler Rotation";

        /// <summary>
        /// No math happens in these casts; the conversion lives in the constructor of each target
        /// type that takes an EulerRotation.
        /// </summary>
        public static explicit operator RENDALOR.Numerics.Quaternion(EulerRotation eulerRotation) =>
            new RENDALOR.Numerics.Quaternion(eulerRotation);

        public static explicit operator Vector3D(EulerRotation eulerRotation) => new Vector3D(eulerRotation);

        public static explicit operator RotationMatrix(EulerRotation eulerRotation) =>
            new RotationMatrix(eulerRotation);

        /// <summary>
        /// Compares angles, axes and convention exactly. Two rotations that describe the same
        /// orientation with different sequences, or with angles that differ by 2π, compare unequal.
        /// </summary>
        public bool Equals(EulerRotation other) =>
            FirstAngle.Equals(other.FirstAngle)
            && SecondAngle.Equals(other.SecondAngle)
            && ThirdAngle.Equals(other.ThirdAngle)
            && FirstAxis == other.FirstAxis
            && SecondAxis == other.SecondAxis
            && ThirdAxis == other.ThirdAxis
            && Convention == other.Convention;

        /// <summary>
        /// Tolerant form: angles are compared with MathNet's Precision.AlmostEqual using the given
        /// precision argument, while axes and convention must still match exactly. GetHashCode does
        /// not follow this overload, so rotations equal here can hash differently.
        /// </summary>
        public bool Equals(EulerRotation other, int precision) =>
            Precision.AlmostEqual(FirstAngle.Value, other.FirstAngle.Value, precision)
            && Precision.AlmostEqual(SecondAngle.Value, other.SecondAngle.Value, precision)
            && Precision.AlmostEqual(ThirdAngle.Value, other.ThirdAngle.Value, precision)
            && FirstAxis == other.FirstAxis
            && SecondAxis == other.SecondAxis
            && ThirdAxis == other.ThirdAxis
            && Convention == other.Convention;

        /// <summary>
        /// The null check returns false before the type test, and the pattern then matches only
        /// boxed EulerRotation values, not other IRotation types.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is EulerRotation rotation && Equals(rotation);
        }

        /// <summary>
        /// Mixes all seven fields that Equals(EulerRotation) compares, keeping hashes consistent
        /// with == and !=; unchecked lets the products wrap on overflow instead of throwing in a
        /// checked build.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = FirstAngle.GetHashCode();
                // Multiplying the running value by 397 before each XOR makes the order of fields
                // matter, so swapping the first and second angle values changes the hash.
                hashCode = (hashCode * 397) ^ SecondAngle.GetHashCode();
                hashCode = (hashCode * 397) ^ ThirdAngle.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)FirstAxis;
                hashCode = (hashCode * 397) ^ (int)SecondAxis;
                hashCode = (hashCode * 397) ^ (int)ThirdAxis;
                hashCode = (hashCode * 397) ^ (int)Convention;
                return hashCode;
            }
        }

        /// <summary>
        /// Runs once, before any static member is accessed or an instance constructor runs, and
        /// sets the zero Z-Y-X rotation and eight decimal places for ToString.
        /// </summary>
        static EulerRotation()
        {
            // The convention argument is left out here, so Default takes the Intrinsic default.
            Default = new EulerRotation(0.0, 0.0, 0.0, Axis.Z, Axis.Y, Axis.X);
            _displayPrecision = 8;
        }

        /// <summary>
        /// Both operators use the exact Equals, so the precision overload never affects == or !=.
        /// </summary>
        public static bool operator ==(EulerRotation left, EulerRotation right) => left.Equals(right);

        public static bool operator !=(EulerRotation left, EulerRotation right) => !left.Equals(right);
    }
}
