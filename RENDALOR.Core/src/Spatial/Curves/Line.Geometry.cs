using RENDALOR.Numerics;
using RENDALOR.Spatial.Intersections;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Math = System.Math;

namespace RENDALOR.Spatial.Curves
{
    public partial class Line
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance from two positions. Missing orientations are the identity.
        /// </summary>
        public Line(Vector3D from, Vector3D to, Quaternion? rotationAtStart = null, Quaternion? rotationAtEnd = null)
        {
            PositionAtStart = from;
            PositionAtEnd = to;
            RotationAtStart = rotationAtStart ?? Quaternion.Unit;
            RotationAtEnd = rotationAtEnd ?? Quaternion.Unit;

            // Total orientation change between the ends; ParameterAt(rad) divides by it.
            Rotation = (rad)Math.Abs(RotationAtStart.DistanceTo(RotationAtEnd).Value);
        }

        /// <summary>
        ///     Initializes a new instance that runs <paramref name="length" /> along <paramref name="direction" />.
        /// </summary>
        public Line(Vector3D from, Vector3D direction, Metre length, Quaternion? rotationAtStart = null,
            Quaternion? rotationAtEnd = null)
            : this(from, from + direction.Normalize() * length.Value, rotationAtStart, rotationAtEnd)
        {
        }

        #endregion

        /// <summary>
        ///     Returns the position at the parameter, clamped to [0, 1].
        /// </summary>
        public Vector3D PositionAt(double parameter) => PositionAt(parameter, true);

        /// <summary>
        ///     Returns the position at the parameter; with <paramref name="strict" /> it is clamped to [0, 1].
        /// </summary>
        public Vector3D PositionAt(double parameter, bool strict)
        {
            if (strict) parameter = parameter.Clamp(0, 1);

            return PositionAtStart + Span * parameter;
        }

        /// <summary>
        ///     Parameter of the point of the line closest to <paramref name="point" />; with <paramref name="strict" />
        ///     it is clamped to [0, 1]. A zero-length line gives 0.
        /// </summary>
        public double ClosestParameter(ref Vector3D point, bool strict)
        {
            var squaredLength = Span.SquaredNorm;

            if (squaredLength.Equals(0d)) return 0;

            var parameter = Vector3D.DotProduct(point - PositionAtStart, Span) / squaredLength;

            return strict ? parameter.Clamp(0, 1) : parameter;
        }

        /// <summary>
        ///     The point of this line closest to <paramref name="other" />, as an intersection of both lines.
        ///     <paramref name="distance" /> is the squared distance between the two closest points.
        /// </summary>
        public Intersection ClosestPoint(Line other, out Metre distance, bool strict)
        {
            // Closest points of two segments (or lines when not strict): s on this, t on other.
            var d1 = Span;
            var d2 = other.Span;
            var r = PositionAtStart - other.PositionAtStart;
            var a = d1.SquaredNorm;
            var e = d2.SquaredNorm;
            var f = Vector3D.DotProduct(d2, r);
            double s, t;

            if (a.Equals(0d) && e.Equals(0d))
            {
                s = t = 0;
            }
            else if (a.Equals(0d))
            {
                s = 0;
                t = f / e;
            }
            else
            {
                var c = Vector3D.DotProduct(d1, r);

                if (e.Equals(0d))
                {
                    t = 0;
                    s = -c / a;
                }
                else
                {
                    var b = Vector3D.DotProduct(d1, d2);
                    var denominator = a * e - b * b;

                    // Parallel lines: any s works, the start is taken.
                    s = denominator > 1e-15 ? (b * f - c * e) / denominator : 0;
                    if (strict) s = s.Clamp(0, 1);
                    t = (b * s + f) / e;

                    if (strict && (t < 0 || t > 1))
                    {
                        t = t.Clamp(0, 1);
                        s = (t * b - c) / a;
                    }
                }
            }

            if (strict)
            {
                s = s.Clamp(0, 1);
                t = t.Clamp(0, 1);
            }

            var onThis = PositionAtStart + d1 * s;
            var onOther = other.PositionAtStart + d2 * t;

            distance = onThis.SquaredDistanceTo(onOther);

            return new Intersection(onThis);
        }

        private void ComputeSpan()
        {
            _span = new Vector3D(PositionAtStart, PositionAtEnd);
            _isSpanComputed = true;
        }
    }
}
