/*
 * Implements a four-component quaternion value type (Real, X, Y, Z) used both as a rotation and as
 * a point, with construction, arithmetic, logarithm and exponential, powers, and linear and
 * spherical interpolation. Most constructors and arithmetic methods accept a normalize flag, and
 * the operator overloads use its default of true, so results of +, -, * and / come back scaled to
 * unit length. Norm, Length and Components are filled in lazily and cached in private fields,
 * which every constructor resets or fills. Only the four public components are serialized through
 * the DataContract.
 */
using RENDALOR.Spatial;
using RENDALOR.Units.Angle;
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RENDALOR.Numerics
{
	[DataContract]
	public partial struct Quaternion : IPosition, IRotation, ISpatialObject, ISpatialObject0D, IEquatable<Quaternion>
	{
		private const double TwoPi = 2 * Math.PI;
		/// <summary>
		/// Cache flags and values behind Norm, Length and Components; each constructor must set or
		/// clear all of them, because a stale flag would return another quaternion's cached value.
		/// </summary>
		private bool _isNormComputed;
		private double _norm;
		private bool _isLengthComputed;
		private double _length;
		private bool _areComponentsSet;
		private double[] _components;
		/// <summary>
		/// Only these four components carry DataMember, so the caches are rebuilt lazily after
		/// deserialization.
		/// </summary>
		[DataMember
		]public readonly double Real, X, Y, Z;

		public static readonly Quaternion Zero, Unit;

		/// <summary>
		/// Returned by ParameterDimensions; zero matches the zero-dimensional spatial interface
		/// this struct implements.
		/// </summary>
		private const int _parameterDimensions = 0;

		private const double SlerpEpsilon = 1e-08;

		private static double GetLength(double norm) => Math.Sqrt(norm);

		/// <summary>
		/// Squared length of the four components; GetLength takes its square root.
		/// </summary>
		private static double GetNorm(double real, double x, double y, double z) => 
			(x * x) + (y * y) + (z * z) + (real * real);

		public override string ToString()
		{
			// Any NaN component makes the text a fixed marker instead of numbers; components are
			// rounded to 8 decimals.
			if (IsValid)
			{
				return string.Format(
					"[R: {0}, X: {1}, Y: {2}, Z: {3}]",
					Math.Round(Real, 8), Math.Round(X, 8), Math.Round(Y, 8), Math.Round(Z, 8));
			}

			return "Invalid Quaternion";
		}

		public rad DistanceTo(in Quaternion quaternion)
		{
			// Despite its name, this holds the arc cosine of the dot product, an angle. DotProduct
			// snaps values near ±1 to exactly ±1, so a NaN here means the dot lay outside [-1, 1].
			var cosTheta = Math.Acos(DotProduct(quaternion));

			if (double.IsNaN(cosTheta))
			{
				return (rad)0;
			}

			if (Units.Angle.Angle.Equal(cosTheta, 0))
			{
				return (rad)0;
			}
			// The real part of conj(this) * other equals the 4D dot product of the two
			// quaternions, so the ±1 checks below catch identical or sign-flipped rotations.
			double magProd = Conjugate(false).Multiply(quaternion).Real;

			if (MathNet.Numerics.Precision.AlmostEqual(magProd, 1))
                return (rad)0;

			if (MathNet.Numerics.Precision.AlmostEqual(magProd, -1))
				return (rad)0;
			// Doubling the half-angle gives a rotation angle in [0, 2π]; angles above π are folded
			// to negative ones. Example: magProd -0.5 gives 2 * 2.094 = 4.189, returned as -(6.283
			// - 4.189) = -2.094.
			rad sign = (rad)(2 * Math.Acos(magProd));
			if (sign > (rad)Math.PI)
				return -((rad)TwoPi - sign);
			return sign;
		}
		public Quaternion(Vector3D axis, rad angle) : this(ref axis, angle)
		{
		}

		/// <summary>
		/// Axis-angle form (cos(θ/2), sin(θ/2)·axis) with the axis normalized first. Example: 90°
		/// about Z gives (0.7071, 0, 0, 0.7071). The result is stored without a normalize pass.
		/// </summary>
		public Quaternion(ref Vector3D axis, rad angle)
		{
			// Clears every field, including the component cache, before the components are
			// assigned.
			this = default;
			var unit = axis.Normalize();

			var sinAngle = Math.Sin(angle.Value / 2);

			Real = Math.Cos(angle.Value / 2);
			X = (unit.X * sinAngle);
			Y = (unit.Y * sinAngle);
			Z = (unit.Z * sinAngle);

			_norm = _length = 0;
			_isNormComputed = _isLengthComputed = false;
		}

		public Quaternion(RotationMatrix rotationMatrix)
		{
			// Entry mij is row i, column j, where column j is the matrix's X, Y or Z vector.
			double m00 = rotationMatrix.X.X, m01 = rotationMatrix.Y.X, m02 = rotationMatrix.Z.X,
				m10 = rotationMatrix.X.Y, m11 = rotationMatrix.Y.Y, m12 = rotationMatrix.Z.Y,
				m20 = rotationMatrix.X.Z, m21 = rotationMatrix.Y.Z, m22 = rotationMatrix.Z.Z;


			double tr = 0.0;
			double x = 1.0;
			double y = 0.0;
			double z = 0.0;
			double s = 0.0;

			// A trace of 3 or more is taken as the exact identity instead of being computed from
			// zero differences.
			if (m00 + m11 + m22 >= 3)
			{
				// trace of 3 means the identity rotation: w = 1, x = y = z = 0
				tr = 1;
				x = 0;
				y = 0;
				z = 0;
			}
			else if (m00 + m11 + m22 + 1 > 1e-4)
			{
				s = Math.Sqrt(m00 + m11 + m22 + 1) * 2;
				tr = 0.25 * s;
				x = (m21 - m12) / s;
				y = (m02 - m20) / s;
				z = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				// Row 0:
				s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
				tr = (m21 - m12) / s;
				x = 0.25 * s;
				y = (m01 + m10) / s;
				z = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
				tr = (m02 - m20) / s;
				x = (m01 + m10) / s;
				y = 0.25 * s;
				z = (m12 + m21) / s;
			}
			else
			{
				s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
				tr = (m10 - m01) / s;
				x = (m02 + m20) / s;
				y = (m12 + m21) / s;
				z = 0.25 * s;
			}

			// Components go in exactly as computed, with no normalization.
			Real = tr;
			X = x;
			Y = y;
			Z = z;

			_areComponentsSet = false;
			_components = null;

			_norm = _length = 0;
			_isNormComputed = _isLengthComputed = false;
		}

		/// <summary>
		/// An axis value other than X, Y or Z returns the identity Unit.
		/// </summary>
		private static Quaternion RotateBy(Axis axis, rad angle)
		{
			Quaternion resultant = default;
			switch (axis)
			{
				case Axis.X:
					resultant = RotateByX(angle.Value);
					break;

				case Axis.Y:
					resultant = RotateByY(angle.Value);
					break;

				case Axis.Z:
					resultant = RotateByZ(angle.Value);
					break;

				default:
					resultant = Unit;
					break;
			}

			return resultant;
		}

		/// <summary>
		/// Single-axis half-angle rotation; because cos² + sin² = 1, the normalizing constructor
		/// leaves these values unchanged.
		/// </summary>
		private static Quaternion RotateByY(double angle)
		{
			var c = Math.Cos(angle / 2);
			var s = Math.Sin(angle / 2);

			return new Quaternion(c, 0.0, s, 0.0, true);
		}
		private static Quaternion RotateByX(double angle)
		{
			var c = Math.Cos(angle / 2);
			var s = Math.Sin(angle / 2);

			return new Quaternion(c, s, 0.0, 0.0, true);
		}

		private static Quaternion RotateByZ(double angle)
		{
			var c = Math.Cos(angle / 2);
			var s = Math.Sin(angle / 2);

			return new Quaternion(c, 0.0, 0.0, s, true);
		}

		/// <summary>
		/// Conversions delegate to constructors of the target types; the Euler form is requested
		/// with axis order Z, Y, X.
		/// </summary>
		public static explicit operator Vector3D(Quaternion quaternion) => new Vector3D(quaternion);

		public static explicit operator RotationMatrix(Quaternion quaternion) => new RotationMatrix(quaternion);

		public static explicit operator EulerRotation(Quaternion quaternion)
			=> new EulerRotation(quaternion, Axis.Z, Axis.Y, Axis.X);

		/// <summary>
		/// Copy constructor; it normalizes unless told otherwise, and Normalize() relies on that.
		/// </summary>
		public Quaternion(in Quaternion quaternion, bool normalize = true) : this(quaternion.Real, quaternion.X, quaternion.Y, quaternion.Z, normalize) { }

		[JsonConstructor]
		public Quaternion(double real, double x, double y, double z, bool normalize = true)
		{
			if (normalize)
			{
				double norm, length;
				_components = Normalize(real, x, y, z, out norm, out length);
				_areComponentsSet = true;
				Real = _components[0];
				X = _components[1];
				Y = _components[2];
				Z = _components[3];
				_norm = norm;
				_length = length;
				_isNormComputed = true;
				_isLengthComputed = true;
			}
			else
			{
				Real = real;
				X = x;
				Y = y;
				Z = z;
				_areComponentsSet = false;
				_components = null;
				_norm = _length = 0;
				_isNormComputed = _isLengthComputed = false;
			}
		}

		/// <summary>
		/// Takes elements 0 to 3 as Real, X, Y, Z without normalizing; an array shorter than four
		/// elements throws when indexed.
		/// </summary>
		public Quaternion(double[] components)
		{
			Real = components[0];
			X = components[1];
			Y = components[2];
			Z = components[3];
			_components = null;
			_areComponentsSet = false;
			_norm = _length = 0;
			_isNormComputed = _isLengthComputed = false;
		}

		/// <summary>
		/// Builds a pure quaternion with Real = 0 from a position. By default the vector is scaled
		/// to unit length, so pass false to keep the position's magnitude.
		/// </summary>
		public Quaternion(Vector3D position, bool normalize = true)
		{
			if (normalize)
			{
				double norm, length;
				_components = Normalize(0, position.X, position.Y, position.Z, out norm, out length);
				_areComponentsSet = true;
				Real = _components[0];
				X = _components[1];
				Y = _components[2];
				Z = _components[3];
				_norm = norm;
				_length = length;
				_isNormComputed = true;
				_isLengthComputed = true;
			}
			else
			{
				Real = 0;
				X = position.X;
				Y = position.Y;
				Z = position.Z;
				_areComponentsSet = false;
				_components = null;
				_norm = _length = 0;
				_isNormComputed = _isLengthComputed = false;
			}
		}

		public double[] Components
		{
			// Builds the array once on first access and afterwards returns the same array
			// instance.
			get
			{
				if (_areComponentsSet == false)
				{
					_components = new double[4];
					_components[0] = Real;
					_components[1] = X;
					_components[2] = Y;
					_components[3] = Z;
					_areComponentsSet = true;
				}

				return _components;
			}
		}

		public double Length
		{
			get
			{
				// Length is derived from Norm, so reading it also fills the Norm cache.
				if (_isLengthComputed == false)
				{
					_length = GetLength(Norm);
					_isLengthComputed = true;
				}

				return _length;
			}
		}

		public double Norm
		{
			get
			{
				if (_isNormComputed == false)
				{
					_norm = GetNorm(Real, X, Y, Z);
					_isNormComputed = true;
				}

				return _norm;
			}
		}

		/// <summary>
		/// Angle whose cosine is Real / Length. For the zero quaternion this is 0/0, giving NaN.
		/// </summary>
		public double Phi => Math.Acos(Real / Length);

		/// <summary>
		/// Uses the Absolute unit helper's tolerance, not the MathNet tolerance used by Equals.
		/// </summary>
		public bool IsUnitQuaternion => Units.Absolute.Absolute.Equal(Length, 1);

		public int ParameterDimensions => _parameterDimensions;

		public bool IsValid
		{
			get
			{
				// Only NaN is checked; infinite components still count as valid.
				if (Double.IsNaN(Real) == false &&
					Double.IsNaN(X) == false &&
					Double.IsNaN(Y) == false &&
					Double.IsNaN(Z) == false)
				{
					return true;
				}

				return false;
			}
		}

		public bool Equals(Quaternion quaternion, int precision)
		{
			return Equals(this, quaternion, precision);
		}

		public override bool Equals(object obj)
		{
			if (obj is Quaternion)
			{
				var quaternion = (Quaternion)obj;
				// Uses the default precision of 8.
				return Equals(this, quaternion);
			}
			return false;
		}


		public override int GetHashCode()
		{
			// Sum of the four component hashes.
			return X.GetHashCode() + Y.GetHashCode() + Z.GetHashCode() + Real.GetHashCode();
		}

		/// <summary>
		/// Component-wise comparison through MathNet's AlmostEqual overload that takes an integer
		/// precision.
		/// </summary>
		public static bool Equals(in Quaternion first, in Quaternion second, int precision = 8)
		{
			return
				(
					MathNet.Numerics.Precision.AlmostEqual(first.Real, second.Real, precision) &&
					MathNet.Numerics.Precision.AlmostEqual(first.X, second.X, precision) &&
					MathNet.Numerics.Precision.AlmostEqual(first.Y, second.Y, precision) &&
					MathNet.Numerics.Precision.AlmostEqual(first.Z, second.Z, precision)
				);
		}

		/// <summary>
		/// q and -q describe the same rotation, so a match against the negated second also counts.
		/// </summary>
		public static bool Equivalent(in Quaternion first, in Quaternion second, int precision = 8)
		{
			return Equals(first, second, precision) || Equals(first, second.Negate(), precision);
		}

		/// <summary>
		/// Compares with the Absolute unit helper, a different tolerance routine from
		/// Equals(Quaternion).
		/// </summary>
		public static bool operator ==(in Quaternion first, in Quaternion second)
		{
			return
				(
					Units.Absolute.Absolute.Equal(first.Real, second.Real) &&
					Units.Absolute.Absolute.Equal(first.X, second.X) &&
					Units.Absolute.Absolute.Equal(first.Y, second.Y) &&
					Units.Absolute.Absolute.Equal(first.Z, second.Z)
				);
		}

		public static bool operator !=(in Quaternion first, in Quaternion second) => !(first == second);

		public bool Equals(Quaternion quaternion) => Equals(this, quaternion);

		private static double[] Normalize(double real, double x, double y, double z, out double norm,
			out double length)
		{
			double[] result = default;
			norm = GetNorm(real, x, y, z);
			length = GetLength(norm);
			result = new double[4];

            // Values already near unit length are returned as given. Values near zero length are
            // also returned unscaled, so the zero quaternion never divides by zero.
            if (MathNet.Numerics.Precision.AlmostEqual(length, 1) ||
                MathNet.Numerics.Precision.AlmostEqual(length, 0))
            {
                result[0] = real;
                result[1] = x;
                result[2] = y;
                result[3] = z;
                return result;
            }

			result[0] = real / length;
			result[1] = x / length;
			result[2] = y / length;
			result[3] = z / length;

			return result;
		}

		public Quaternion Normalize()
		{
			return new Quaternion(this);
		}

		/// <summary>
		/// Natural log divided by ln(base); base 1 gives a divisor near zero and Divide throws
		/// DivideByZeroException.
		/// </summary>
		public Quaternion Log(double @base)
		{
			return Ln().Divide(Math.Log(@base), false);
		}

		public Quaternion Ln()
		{
			// Unit direction of the vector part (normalized by the constructor) scaled by Phi,
			// plus ln(Length) on the real part. Example: a unit quaternion (cos a, sin a·n) yields
			// (0, a·n).
			var log = new Quaternion(0.0, X, Y, Z);

			log = log.Multiply(Phi, false);

			return log.Add(Math.Log(Length), false);
		}

		public Quaternion Exp()
		{
			var square = 0.0;
			// Despite its name, square holds |v|, the square root of the vector part's squared
			// length. A zero vector part skips the sine term and leaves (cos 0 = 1, 0, 0, 0)
			// before scaling by e^Real.
			var exp = new Quaternion(0.0, X, Y, Z, false);

			if (exp.Norm > 0.0)
			{
				square = Math.Sqrt(exp.Norm);
				exp = exp.Normalize();
				exp = exp.Multiply(Math.Sin(square), false);
			}

			exp = exp.Add(Math.Cos(square), false);

			return exp.Multiply(Math.Exp(Real), false);
		}

		/// <summary>
		/// The conjugate is normalized by default, which Inverse and Divide then use.
		/// </summary>
		public Quaternion Conjugate(bool normalize = true)
		{
			return new Quaternion(Real, -X, -Y, -Z, normalize);
		}

		/// <summary>
		/// Returns the normalized conjugate.
		/// </summary>
		public Quaternion Inverse()
		{
			return Conjugate();
		}

		public Quaternion Interpolate(Quaternion end, double parameter)
		{
			return Interpolate(this, end, parameter);
		}

		public Quaternion Interpolate(in Quaternion end, double parameter)
		{
			return Interpolate(this, end, parameter);
		}

		public static Quaternion Interpolate(in Quaternion start, in Quaternion end, double parameter)
		{
			// scaleStart weights end and scaleEnd weights start. For a parameter of 0.25, start
			// gets 0.75 and end gets 0.25.
			double scaleStart = parameter, scaleEnd = 1 - scaleStart;
			// This default subtracts end, i.e. blends with -end. It is kept when the dot product
			// is negative, so the blend takes the shorter path between the two equivalent signs.
			double x = scaleEnd * start.X - scaleStart * end.X,
				y = scaleEnd * start.Y - scaleStart * end.Y,
				z = scaleEnd * start.Z - scaleStart * end.Z,
				real = scaleEnd * start.Real - scaleStart * end.Real;

			if (DotProduct(start, end) >= 0)
			{
				x = scaleEnd * start.X + scaleStart * end.X;
				y = scaleEnd * start.Y + scaleStart * end.Y;
				z = scaleEnd * start.Z + scaleStart * end.Z;
				real = scaleEnd * start.Real + scaleStart * end.Real;
			}

			// Rescales the linear blend back to unit length.
			double inverseLength = 1 / Math.Sqrt(
					x * x +
					y * y +
					z * z +
					real * real
				);
			x *= inverseLength;
			y *= inverseLength;
			z *= inverseLength;
			real *= inverseLength;

			return new Quaternion(real, x, y, z);
		}

		public Quaternion InterpolateSpherical(in Quaternion end, double parameter)
		{
			return InterpolateSpherical(this, end, parameter);
		}

		public static Quaternion InterpolateSpherical(in Quaternion start, in Quaternion end, double parameter)
		{
			var scale = 1 - parameter;

			// A negative cosine flips the sign of end's weight, taking the shorter arc between q
			// and -q.
			var angleCosine = DotProduct(start, end);
			var clockwise = false;

			if (angleCosine < 0.0d)
			{
				angleCosine = -angleCosine;
				clockwise = true;
			}

			// Near-parallel inputs fall through to plain linear weights (1 - t, t), avoiding
			// division by sin(phi) ≈ 0. Example: cosine 0 and t = 0.5 give phi = π/2 and both
			// weights sin(π/4) = 0.7071.
			if (angleCosine <= 0.99999999)
			{
				var phi = Math.Acos(angleCosine);
				var inversePhiSine = 1 / Math.Sin(phi);
				scale = Math.Sin(((1 - parameter) * phi)) * inversePhiSine;
				parameter = (clockwise == false) ? Math.Sin((parameter * phi)) * inversePhiSine :
					-Math.Sin((parameter * phi)) * inversePhiSine;
			}
			else if (clockwise)
			{
				parameter = -parameter;
			}

			var x = scale * start.X + parameter * end.X;
			var y = scale * start.Y + parameter * end.Y;
			var z = scale * start.Z + parameter * end.Z;
			var real = scale * start.Real + parameter * end.Real;

			return new Quaternion(real, x, y, z);
		}

		public Quaternion InterpolateBlend(Quaternion end, double parameter)
		{
			return InterpolateBlend(this, end, parameter);
		}

		public static Quaternion InterpolateBlend(Quaternion start, Quaternion end, double parameter)
		{
			// Equal inputs return start unchanged. Otherwise the parameter is reshaped by
			// Helpers.BlendPolynomialAt before the linear interpolation.
			return !(start.Equals(end)) ? start.Interpolate(end, Helpers.BlendPolynomialAt(parameter)) : start;
		}

		/// <summary>
		/// Running mean: the i-th element (zero-based) is blended in with weight 1/(i + 1), so
		/// three inputs use 1/2 then 1/3. Null or empty input returns default, the all-zero
		/// quaternion, not Unit.
		/// </summary>
		public static Quaternion Average(params Quaternion[] quaternions)
		{
			var average = default(Quaternion);

			if (quaternions != null)
			{
				if (quaternions.Length > 0)
				{
					average = quaternions[0];

					for (var i = 1; i < quaternions.Length; i++)
					{
						average = average.Interpolate(quaternions[i], (1.0 / (i + 1)));
					}
				}
			}

			return average;
		}

		public Quaternion Negate()
		{
			return Negate(this);
		}

		public static Quaternion Negate(in Quaternion quaternion)
		{
			return new Quaternion(-quaternion.Real, -quaternion.X, -quaternion.Y, -quaternion.Z, false);
		}

		/// <summary>
		/// The real part of this * conj(from) is their dot product. When it is zero or negative,
		/// the negated copy is returned, so the result lies in the same hemisphere as from.
		/// </summary>
		public Quaternion NegateFrom(Quaternion from)
		{
			var negativeFrom = from.Conjugate();

			if (Multiply(negativeFrom).Real <= 0.0d)
			{
				return Negate();
			}

			return this;
		}

		public static Quaternion operator -(in Quaternion quaternion)
		{
			return Negate(quaternion);
		}

		public Quaternion Add(in Quaternion quaternion, bool normalize = true)
		{
			return Add(this, quaternion, normalize);
		}

		public static Quaternion Add(in Quaternion first, in Quaternion second, bool normalize = true)
		{
			// Component-wise sum, normalized by default; the + operator therefore yields a unit
			// quaternion.
			return new Quaternion(first.Real + second.Real, first.X + second.X, first.Y + second.Y,
				first.Z + second.Z, normalize);
		}

		public static Quaternion operator +(in Quaternion first, in Quaternion second)
		{
			return Add(first, second);
		}

		/// <summary>
		/// The scalar is added to the real part only.
		/// </summary>
		public Quaternion Add(double scalar, bool normalize = true)
		{
			return new Quaternion(Real + scalar, X, Y, Z, normalize);
		}

		public static Quaternion operator +(in Quaternion quaternion, double scalar)
		{
			Quaternion first = quaternion;
			return first.Add(scalar);
		}

		public static Quaternion operator +(double scalar, in Quaternion quaternion)
		{
			Quaternion first = quaternion;
			return first.Add(scalar);
		}

		public Quaternion Subtract(in Quaternion quaternion, bool normalize = true)
		{
			return Subtract(this, quaternion, normalize);
		}

		public static Quaternion Subtract(in Quaternion first, in Quaternion second, bool normalize = true)
		{
			return new Quaternion(first.Real - second.Real, first.X - second.X, first.Y - second.Y,
				first.Z - second.Z, normalize);
		}

		public static Quaternion operator -(in Quaternion first, in Quaternion second)
		{
			return Subtract(first, second);
		}

		public Quaternion Subtract(double scalar, bool normalize = true)
		{
			return new Quaternion(Real - scalar, X, Y, Z, normalize);
		}

		public static Quaternion operator -(in Quaternion quaternion, double scalar)
		{
			Quaternion first = quaternion;
			return first.Subtract(scalar);
		}

		public Quaternion Multiply(in Quaternion quaternion, bool normalize = true)
		{
			return Multiply(this, quaternion, normalize);
		}

		public static Quaternion Multiply(in Quaternion first, in Quaternion second, bool normalize = true)
		{
			var firstReal = first.Real;
			var firstBx = first.X;
			var firstBy = first.Y;
			var firstBz = first.Z;
			var secondReal = second.Real;
			var secondBx = second.X;
			var secondBy = second.Y;
			var secondBz = second.Z;

			// Hamilton product first * second. Example: i * j puts firstBx * secondBy = 1 into bz,
			// giving k.
			var bx = firstBx * secondReal + firstBy * secondBz - firstBz * secondBy + firstReal * secondBx;
			
			var by = -firstBx * secondBz + firstBy * secondReal + firstBz * secondBx + firstReal * secondBy;

			var bz = firstBx * secondBy - firstBy * secondBx + firstBz * secondReal + firstReal * secondBz;

			var scalar = (-firstBx * secondBx) - (firstBy * secondBy) - (firstBz * secondBz) 
                + (firstReal * secondReal);

			return new Quaternion(scalar, bx, by, bz, normalize);
		}

		public static Quaternion operator *(in Quaternion first, in Quaternion second)
		{
			return Multiply(first, second);
		}

		public Quaternion MultiplyComponentwise(in Quaternion quaternion)
		{
			return MultiplyComponentwise(this, quaternion);
		}

		public static Quaternion MultiplyComponentwise(in Quaternion first, in Quaternion second)
		{
			// Plain per-component product, never normalized.
			return new Quaternion(first.Real * second.Real, first.X * second.X, first.Y * second.Y,
				first.Z * second.Z, false);
		}

		public Quaternion Multiply(double scalar, bool normalize = true)
		{
			return new Quaternion(scalar * Real, scalar * X, scalar * Y, scalar * Z, normalize);
		}

		public static Quaternion operator *(in Quaternion quaternion, double scalar)
		{
			Quaternion first = quaternion;
			return first.Multiply(scalar);
		}

		public static Quaternion operator *(double scalar, in Quaternion quaternion)
		{
			Quaternion first = quaternion;
			return first.Multiply(scalar);
		}

		public double DotProduct(in Quaternion quaternion)
		{
			return DotProduct(this, quaternion);
		}

		public static double DotProduct(in Quaternion first, in Quaternion second)
		{
			var cosAngle = first.Real * second.Real +
						   first.X * second.X +
						   first.Y * second.Y +
						   first.Z * second.Z;

			// Values within tolerance of ±1 are snapped to exactly ±1, keeping Math.Acos inside
			// its domain in callers.
			if (MathNet.Numerics.Precision.AlmostEqual(Math.Abs(cosAngle), 1))
			{
				return Math.Sign(cosAngle);
			}

			return cosAngle;
		}

		public Quaternion Divide(in Quaternion quaternion, bool normalize = true)
		{
			return Divide(this, quaternion, normalize);
		}

		public static Quaternion Divide(in Quaternion first, in Quaternion second, bool normalize = true)
		{
			// Division is multiplication by the normalized conjugate of the divisor.
			var inverseSecond = second.Inverse();
			return Multiply(first, inverseSecond, normalize);
		}

		public static Quaternion operator /(in Quaternion first, in Quaternion second)
		{
			return Divide(first, second);
		}

		public Quaternion DivideComponentwise(in Quaternion quaternion)
		{
			return DivideComponentwise(this, quaternion);
		}

		public static Quaternion DivideComponentwise(in Quaternion first, in Quaternion second)
		{
			// Per-component quotient; a zero divisor component yields an infinity or NaN under
			// IEEE double rules.
			return new Quaternion(first.Real / second.Real, first.X / second.X, first.Y / second.Y,
				first.Z / second.Z, false);
		}

		public Quaternion Divide(double scalar, bool normalize = true)
		{
			// Divisors near zero throw DivideByZeroException instead of producing infinities.
			if (MathNet.Numerics.Precision.AlmostEqual(scalar, 0))
			{
				throw new DivideByZeroException("Quaternion division failed");
			}

			return new Quaternion(Real / scalar, X / scalar, Y / scalar, Z / scalar, normalize);
		}

		public static Quaternion operator /(in Quaternion quaternion, double scalar)
		{
			Quaternion first = quaternion;
			return first.Divide(scalar);
		}

		/// <summary>
		/// Polar form: the unit vector direction is multiplied by sin(power·Phi), cos(power·Phi) is
		/// added to the real part, and the result is scaled by Length^power.
		/// </summary>
		public Quaternion Power(double power)
		{
			Quaternion exponential;
			// The angle Phi is scaled by the power around the unit direction of the vector
			// part.
			var scalar = power * Phi;
			exponential = new Quaternion(0.0, X, Y, Z);
			exponential = exponential.Multiply(Math.Sin(scalar), false);
			exponential = exponential.Add(Math.Cos(scalar), false);

			return exponential.Multiply(Math.Pow(Length, power), false);
		}

		public Quaternion Power(in Quaternion power)
		{
			// Computes exp(power * ln(this)), with power on the left of the product.
			var quaternion = power;
			var logQuat = Ln();
			quaternion = quaternion.Multiply(logQuat, false);

			return quaternion.Exp();
		}

		public static Quaternion operator ^(in Quaternion quaternion, double power)
		{
			Quaternion first = quaternion;
			return first.Power(power);
		}

		public static Quaternion operator ^(in Quaternion firstQuaternion, in Quaternion secondQuaternion)
		{
			Quaternion first = firstQuaternion;
			return first.Power(secondQuaternion);
		}

		/// <summary>
		/// Both constants pass the normalize step unchanged, since Zero has length 0 and Unit has
		/// length 1.
		/// </summary>
		static Quaternion()
		{
			Zero = new Quaternion(0, 0, 0, 0);
			Unit = new Quaternion(1, 0, 0, 0);
		}


		#region IPosition Interface Implementation

		/// <summary>
		/// Treats both values as points: only the vector parts are compared and Real is ignored.
		/// Any type other than Quaternion or Vector3D gives NaN.
		/// </summary>
		double Spatial.ISpatialObject0D.DistanceTo(Spatial.ISpatialObject0D other)
		{
			switch (other)
			{
				case Quaternion quaternion:
				{
					var first = new Vector3D(X, Y, Z);
					var second = new Vector3D(quaternion.X, quaternion.Y, quaternion.Z);
					return first.DistanceTo(second).Value;
				}
				case Vector3D vector3D:
				{
					var first = new Vector3D(X, Y, Z);
					var second = vector3D;
					return first.DistanceTo(second).Value;
				}
				default:
					return Double.NaN;
			}
		}

		#endregion
	}
}
