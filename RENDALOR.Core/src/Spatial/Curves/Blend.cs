using RENDALOR.Motion.Discretization;
using RENDALOR.Numerics;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Math = System.Math;

namespace RENDALOR.Spatial.Curves
{
    /// <summary>
    /// Blend section rounding the corner where one curve runs into the next. It leaves the first
    /// curve at its exit parameter and joins the second at its entry parameter: at each parameter
    /// it takes a point on the rest of the first curve and one on the start of the second, and
    /// passes from the one to the other with the blend polynomial, so it leaves and joins both
    /// curves along their own tangents.
    /// </summary>
    public class Blend : ICurve, ISectionGeometry
    {
        private const int _samplingNumber = 32;

        /// <summary>
        /// Creates the blend between two curves.
        /// </summary>
        /// <param name="first">The curve the blend leaves.</param>
        /// <param name="exitParameter">The parameter where the blend leaves the first curve.</param>
        /// <param name="second">The curve the blend joins.</param>
        /// <param name="entryParameter">The parameter where the blend joins the second curve.</param>
        public Blend(ICurve first, double exitParameter, ICurve second, double entryParameter)
        {
            First = first;
            ExitParameter = exitParameter;
            Second = second;
            EntryParameter = entryParameter;
        }

        public ICurve First { get; }
        public double ExitParameter { get; }
        public ICurve Second { get; }
        public double EntryParameter { get; }

        public bool IsValid => First != null && Second != null && PositionAtStart.IsValid && PositionAtEnd.IsValid;
        public int ParameterDimensions => 1;
        public bool IsClosed => false;

        public Vector3D PositionAtStart => PositionAt(0d);
        public Vector3D PositionAtEnd => PositionAt(1d);
        public Quaternion RotationAtStart => RotationAt(0d);
        public Quaternion RotationAtEnd => RotationAt(1d);
        public m Length => LengthFrom(0d, 1d, _samplingNumber);
        public rad Rotation => RotationFrom(0d, 1d, _samplingNumber);

        /// <summary>
        /// The parameter runs from 0 where the blend leaves the first curve to 1 where it joins
        /// the second.
        /// </summary>
        public Vector3D PositionAt(double parameter) =>
            Vector3D.InterpolateBlend(First.PositionAt(OnFirst(parameter)), Second.PositionAt(OnSecond(parameter)), parameter);

        public Quaternion RotationAt(double parameter) =>
            Quaternion.InterpolateBlend(First.RotationAt(OnFirst(parameter)), Second.RotationAt(OnSecond(parameter)), parameter);

        public Vector3D PositionAt(m distance) => PositionAt(ParameterAt(distance));
        public Quaternion RotationAt(rad distance) => RotationAt(ParameterAt(distance));

        /// <summary>
        /// Unit tangent, from the positions just before and after the parameter.
        /// </summary>
        public Vector3D TangentAt(double parameter)
        {
            const double step = 1d / (_samplingNumber * 16);
            var before = Math.Max(0d, parameter - step);
            var after = Math.Min(1d, parameter + step);
            return (PositionAt(after) - PositionAt(before)).Normalize();
        }

        /// <summary>
        /// Distances are measured on the sampled blend and clamped to its ends.
        /// </summary>
        public double ParameterAt(m distance) => ParameterAt(distance.Value, (a, b) => PositionAt(a).DistanceTo(PositionAt(b)).Value);
        public double ParameterAt(rad distance) => ParameterAt(distance.Value, (a, b) => Math.Abs(RotationAt(a).DistanceTo(RotationAt(b)).Value));

        /// <summary>
        /// The parameter of the point of the sampled blend closest to the given point.
        /// </summary>
        public double Reparametrize(Vector3D point)
        {
            var best = 0d;
            var bestDistance = double.MaxValue;
            var from = PositionAt(0d);
            for (var i = 0; i < _samplingNumber; i++)
            {
                var to = PositionAt((i + 1d) / _samplingNumber);
                var span = to - from;
                var squared = span.DotProduct(span);
                var local = squared > 0d ? Math.Max(0d, Math.Min(1d, (point - from).DotProduct(span) / squared)) : 0d;
                var distance = (from + span * local).DistanceTo(point).Value;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = (i + local) / _samplingNumber;
                }
                from = to;
            }
            return best;
        }

        public TrimmedCurve Reparametrize(ICurve other) => new TrimmedCurve(this, Reparametrize(other.PositionAtStart), Reparametrize(other.PositionAtEnd));

        public Vector3D Pull(Vector3D point) => PositionAt(Reparametrize(point));

        /// <summary>
        /// Sums the chords between samples; reversed parameters give zero.
        /// </summary>
        public m LengthFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 6) =>
            (m)SumFrom(entryPositionParameter, exitPositionParameter, samplingNumber, (a, b) => PositionAt(a).DistanceTo(PositionAt(b)).Value);

        public rad RotationFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 6) =>
            (rad)SumFrom(entryPositionParameter, exitPositionParameter, samplingNumber, (a, b) => Math.Abs(RotationAt(a).DistanceTo(RotationAt(b)).Value));

        public ICurve Relocate(MatrixFrame reference, MatrixFrame target) =>
            new Blend(First.Relocate(reference, target), ExitParameter, Second.Relocate(reference, target), EntryParameter);

        /// <summary>
        /// The flipped blend leaves the flipped second curve and joins the flipped first one.
        /// </summary>
        public ICurve Flip(bool transformRotation) =>
            new Blend(Second.Flip(transformRotation), 1d - EntryParameter, First.Flip(transformRotation), 1d - ExitParameter);

        ISpatialObject0D ISpatialObject1D.Pull(ISpatialObject0D other) => other is Vector3D vector ? (ISpatialObject0D)Pull(vector) : null;
        double ISpatialObject1D.Reparametrize(ISpatialObject0D other) => other is Vector3D vector ? Reparametrize(vector) : double.NaN;
        ISpatialObject1D ISpatialObject1D.Reparametrize(ISpatialObject1D other) => other is ICurve curve ? (ISpatialObject1D)Reparametrize(curve) : null;

        public override string ToString() => "Blend";

        /// <summary>
        /// The blend runs over the first curve from the exit parameter to its end.
        /// </summary>
        private double OnFirst(double parameter) => ExitParameter + parameter * (1d - ExitParameter);

        /// <summary>
        /// The blend runs over the second curve from its start to the entry parameter.
        /// </summary>
        private double OnSecond(double parameter) => parameter * EntryParameter;

        private static double SumFrom(double from, double to, int samplingNumber, System.Func<double, double, double> step)
        {
            if (from > to)
                return 0d;

            var count = Math.Max(1, samplingNumber);
            var sum = 0d;
            for (var i = 0; i < count; i++)
                sum += step(from + (to - from) * i / count, from + (to - from) * (i + 1) / count);
            return sum;
        }

        private double ParameterAt(double distance, System.Func<double, double, double> step)
        {
            if (distance <= 0d)
                return 0d;

            var walked = 0d;
            for (var i = 0; i < _samplingNumber; i++)
            {
                double a = (double)i / _samplingNumber, b = (i + 1d) / _samplingNumber;
                var length = step(a, b);
                if (walked + length >= distance)
                    return length > 0d ? a + (b - a) * (distance - walked) / length : a;
                walked += length;
            }
            return 1d;
        }
    }
}
