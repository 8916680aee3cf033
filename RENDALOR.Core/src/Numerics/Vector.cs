/*
 * Wraps a double array as a value-type vector with lazily cached L1 and L2 norms, element-wise
 * arithmetic with vectors and scalars, and conversions to and from Math.NET vectors. The
 * arithmetic methods build a fresh result through the indexer and leave the operands untouched;
 * the operators only forward to those methods. Because the struct copies just the array reference,
 * copies share their elements, but each copy keeps its own norm cache fields. The indexer setter
 * clears the cache only of the instance it writes through.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

using RENDALOR.Alerts;
using RENDALOR.Resources;

using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;

using Newtonsoft.Json;

namespace RENDALOR.Numerics
{
    [DataContract]
    public struct Vector
    {
        public override string ToString()
        {
            // Entries are rounded to 8 decimals for display only, so {1.123456789, 2} prints as
            // "[1.12345679, 2]". A null or empty array prints as invalid.
            return IsValid ? "[" + string.Join(", ", Values.Select(v => Math.Round(v, 8))) + "]" : "Invalid Vector";
        }

        /// <summary>
        /// From a generic Math.NET vector, the storage is turned into an array with ToArray. The
        /// DenseVector conversions pass the Values array to or from the DenseVector.
        /// </summary>
        public static implicit operator Vector(MathNet.Numerics.LinearAlgebra.Vector<double> vector) => new Vector(vector.Storage.ToArray());
        public static implicit operator Vector(DenseVector vector) => new Vector(vector.Values);
        public static implicit operator DenseVector(Vector vector) => new DenseVector(vector.Values);

        /// <summary>
        /// Default is a one-element zero vector, unlike default(Vector), whose null Values makes
        /// IsValid false.
        /// </summary>
        public static Vector Default => new Vector(1);

        public Vector(int dimension)
        {
            // A dimension below 1 is rejected, so vectors built this way always pass IsValid.
            if (dimension < 1)
            {
                throw new ArgumentInvalidAlert(AlertTopics.Argument, Alerts.AlertLevel.Error,
                    "Vector construction failed.", "dimension");
            }

            Values = new double[dimension];
            _isL1NormComputed = false;
            _isL2NormComputed = false;
            _l1Norm = 0;
            _l2Norm = 0;
        }

        [JsonConstructor]
        public Vector(params double[] values)
        {
            Values = values;
            _isL1NormComputed = false;
            _isL2NormComputed = false;
            _l1Norm = 0;
            _l2Norm = 0;
        }

        /// <summary>
        /// Values is the only member marked for serialization; the cache fields are not marked.
        /// </summary>
        [DataMember]
        public double[] Values { get; private set; }

        public bool IsValid => Values != null
                               && Values.Length != 0;

        #region Vector Norms

        public double ManhattanNorm
        {
            get
            {
                // The L1 and L2 norms are cached on first read and reset when the indexer writes
                // an entry.
                if (!_isL1NormComputed)
                {
                    var values = Values;
                    double value;

                    for (int valueIndex = 0; valueIndex < values.Length; valueIndex++)
                    {
                        value = values[valueIndex];
                        // Adds onto _l1Norm itself, which relies on it starting at 0 from the
                        // constructors and the indexer.
                        _l1Norm += Math.Abs(value);
                    }

                    _isL1NormComputed = true;
                }

                return _l1Norm;
            }
        }

        public double EuclideanNorm
        {
            get
            {
                double sum;
                double value;

                if (!_isL2NormComputed)
                {
                    sum = 0;

                    // Unlike ManhattanNorm, this sum starts in a local variable, which is why the
                    // indexer does not need to reset _l2Norm. For example, {3, 4} gives sqrt(9 +
                    // 16) = 5.
                    for (int valueIndex = 0; valueIndex < Count; valueIndex++)
                    {
                        value = Values[valueIndex];
                        sum += value * value;
                    }

                    _l2Norm = Math.Sqrt(sum);
                    _isL2NormComputed = true;
                }

                return _l2Norm;
            }
        }

        #endregion

        public int Count => Values.Length;

        public double this[int i]
        {
            get => Values[i];
            set
            {
                // Clearing both flags makes the next read of either norm recompute from the
                // updated entries.
                Values[i] = value;
                _isL1NormComputed = false;
                _isL2NormComputed = false;
                _l1Norm = 0;
            }
        }

        public double At(int index)
        {
            return Values[index];
        }

        public double Norm(double p)
        {
            double sum;
            double[] values;
            int valueIndex;
            double value;

            if (p < 0.0)
            {
                throw new ArgumentOutOfRangeException(nameof(p), "Norm computation failed.");
            }

            // For p of 1 or 2, within the AlmostEqual tolerance, the cached norms are reused. Any
            // other p sums |x|^p and takes the p-th root, so p = 3 on {1, 2} gives (1 + 8)^(1/3),
            // about 2.08.
            if (Precision.AlmostEqual(p, 1.0))
            {
                return ManhattanNorm;
            }

            if (Precision.AlmostEqual(p, 2.0))
            {
                return EuclideanNorm;
            }

            if (double.IsPositiveInfinity(p))
            {
                throw new NotImplementedException();
            }

            sum = 0.0;
            values = Values;
            valueIndex = 0;

            for (; valueIndex < values.Length; valueIndex++)
            {
                value = values[valueIndex];
                sum += Math.Pow(Math.Abs(value), p);
            }

            return Math.Pow(sum, 1.0 / p);
        }

        /// <summary>
        /// Divides each entry by the supplied norm rather than computing one, so {3, 4} with norm 5
        /// gives {0.6, 0.8}. A norm near 1 or near 0 returns this vector as is, sharing its array,
        /// which avoids a no-op pass or a division by zero.
        /// </summary>
        public Vector Normalize(double norm)
        {
            double[] normalizedVector;

            if (Precision.AlmostEqual(norm, 1))
            {
                return this;
            }

            if (Precision.AlmostEqual(norm, 0))
            {
                return this;
            }

            normalizedVector = new double[Count];
            for (int i = 0; i < Values.Length; i++)
            {
                normalizedVector[i] = Values[i] / norm;
            }

            return new Vector(normalizedVector);
        }

        /// <summary>
        /// Like Add, Subtract, Multiply and Divide, this allocates through new Vector(Count), so an
        /// empty vector throws from that constructor.
        /// </summary>
        public Vector Negate()
        {
            var negativeVector = new Vector(Count);
            for (int i = 0; i < Values.Length; i++)
            {
                negativeVector[i] = -1 * Values[i];
            }

            return negativeVector;
        }

        public static Vector operator -(Vector vector)
        {
            return vector.Negate();
        }

        public Vector Add(Vector vector)
        {
            Vector result;

            // Mismatched lengths throw before any allocation. Otherwise a new vector holds the
            // sums, e.g. {1, 2} + {3, 4} = {4, 6}.
            if (vector.Count == Count)
            {
                result = new Vector(Count);
            }
            else
            {
                throw new ArgumentOutOfRangeException("index", "Vector addition failed.");
            }

            for (int i = 0; i < Values.Length; i++)
            {
                result[i] = Values[i] + vector[i];
            }

            return result;
        }

        public Vector Add(double scalar)
        {
            var result = new Vector(Count);
            for (int i = 0; i < Values.Length; i++)
            {
                result[i] = Values[i] + scalar;
            }

            return result;
        }

        public static Vector operator +(Vector firstVector, Vector secondVector)
        {
            return firstVector.Add(secondVector);
        }

        public static Vector operator +(Vector vector, double scalar)
        {
            return vector.Add(scalar);
        }

        /// <summary>
        /// Scalar addition commutes, so both operand orders share Add(double). Subtraction is
        /// defined only as vector minus scalar.
        /// </summary>
        public static Vector operator +(double scalar, Vector vector)
        {
            return vector.Add(scalar);
        }

        public Vector Subtract(Vector vector)
        {
            Vector result;

            if (vector.Count == Count)
            {
                result = new Vector(Count);
            }
            else
            {
                throw new ArgumentOutOfRangeException("index", "Vector subtraction failed.");
            }

            for (int i = 0; i < Values.Length; i++)
            {
                result[i] = Values[i] - vector[i];
            }

            return result;
        }

        public Vector Subtract(double scalar)
        {
            var result = new Vector(Count);
            for (int i = 0; i < Values.Length; i++)
            {
                result[i] = Values[i] - scalar;
            }

            return result;
        }

        public static Vector operator -(Vector firstVector, Vector secondVector)
        {
            return firstVector.Subtract(secondVector);
        }

        public static Vector operator -(Vector firstVector, double scalar)
        {
            return firstVector.Subtract(scalar);
        }

        public double DotProduct(Vector vector)
        {
            double sum;

            // Lengths must match. For example, {1, 2} · {3, 4} = 3 + 8 = 11.
            if (vector.Count == Count)
            {
                sum = 0;
            }
            else
            {
                throw new ArgumentException("Dot product failed.", nameof(vector));
            }

            for (int index = 0; index < Count; ++index)
            {
                sum += (vector.Values[index] * Values[index]);
            }

            return sum;
        }

        public Vector Multiply(double scalar)
        {
            var result = new Vector(Count);
            for (int i = 0; i < Values.Length; i++)
            {
                result[i] = Values[i] * scalar;
            }

            return result;
        }

        public static Vector operator *(Vector vector, double scalar)
        {
            return vector.Multiply(scalar);
        }

        public static Vector operator *(double scalar, Vector vector)
        {
            return vector.Multiply(scalar);
        }

        public Vector Divide(double scalar)
        {
            Vector result;

            // Divisors within the AlmostEqual tolerance of 0 are refused, not only exact 0,
            // because dividing would otherwise produce infinities or NaN.
            if (!Precision.AlmostEqual(scalar, 0))
            {
                result = new Vector(Count);
            }
            else
            {
                throw new DivideByZeroException("Vector division failed.");
            }

            for (int i = 0; i < Values.Length; i++)
            {
                result[i] = Values[i] / scalar;
            }

            return result;
        }

        public static Vector operator /(Vector vector, double scalar)
        {
            return vector.Divide(scalar);
        }

        /// <summary>
        /// Requires every vector to share the first one's length, sums them and divides by the
        /// count, so {1, 3} and {3, 5} average to {2, 4}. A null array returns default(Vector),
        /// which is invalid.
        /// </summary>
        public static Vector Average(params Vector[] vectors)
        {
            int dimension;
            Vector sum;
            Vector[] vectorsReference;
            int i;
            Vector current;

            if (vectors != null)
            {
                dimension = vectors[0].Count;

                if (vectors.Any(v => v.Count != dimension))
                {
                    throw new ArgumentInvalidAlert(AlertTopics.Argument, Alerts.AlertLevel.Error, "Average Failed", "Vector dimensions are not identical.");
                }

                sum = new Vector(dimension);

                if (vectors.Length >= 1)
                {
                    vectorsReference = vectors;
                    i = 0;

                    for (; i < vectorsReference.Length; i++)
                    {
                        current = vectorsReference[i];
                        // Each += goes through operator +, which allocates a new vector per step.
                        // The length check above guarantees it will not throw on a mismatch.
                        sum += current;
                    }
                }

                return sum / vectors.Length;
            }

            return default;
        }

        /// <summary>
        /// The cached norm values are meaningful only while the matching flag is set. Both
        /// constructors and default(Vector) start them at 0 with the flags false.
        /// </summary>
        private double _l1Norm;
        private double _l2Norm;
        private bool _isL1NormComputed;
        private bool _isL2NormComputed;
    }
}
