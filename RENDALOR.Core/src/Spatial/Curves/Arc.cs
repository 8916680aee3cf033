/*
 * Models a circular arc as a parameter interval on a host circle, and carries its own start and
 * end orientations that are blended along the curve. Arc parameters 0..1 map linearly onto the
 * host's full-turn parameter through the interval in Angle. Positions come from the host circle,
 * but the end positions, length and rotation are cached when the arc is built. Intersections are
 * computed on the host circle and then filtered to the swept interval. The static out-parameter
 * methods and the Trim methods wrap these operations, and each change of geometry returns a new
 * Arc instead of mutating this one.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Settings;
using RENDALOR.Numerics;
using RENDALOR.Spatial.Intersections;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using MathNet.Numerics;
using Quaternion = RENDALOR.Numerics.Quaternion;

namespace RENDALOR.Spatial.Curves
{
    public partial struct Arc : ISpatialObject1D, ICurve, IIntersectable<Line>, IIntersectable<Arc>, IIntersectable<Circle>,
                                IIntersectable<MatrixFrame>, IPrimitiveSectionGeometry, IEquatable<Arc>
    {
        private readonly Vector3D _positionAtStart;
        private readonly Vector3D _positionAtEnd;
        private Quaternion _rotationAtStart;
        private Quaternion _rotationAtEnd;
        private readonly m _length;
        private readonly rad _rotation;
        private Circle _host;
        private UnitizedInterval<rad> _angle;

        private const string ArcComponent = "{2C7E26CA-EF1E-4BA0-A160-1ABD8A173EF2}";
        private const string EvaluateArc   = "7224e4d9-7d5d-4aa2-8f55-14d0b12edf94";

        private const int _parameterDimensions = 1;

        /// <summary>
        /// Host parameter 1 is a full turn, so the arc parameter is scaled by the sweep and offset
        /// by the start angle, then divided by 2π; e.g. T0 = π/2, sweep π, parameter 0.5 gives (π/2
        /// + π/2)/2π = 0.5.
        /// </summary>
        private double ParameterOnHost(double parameter) => Angle.T0.Value / Circle.TwoPi.Value +
                                                            Angle.Length.Value * parameter / Circle.TwoPi.Value;
        /// <summary>
        /// Inverse of ParameterOnHost; host points outside the swept interval map below 0 or above
        /// 1.
        /// </summary>
        private double ParameterFromHost(double parameter) => (parameter * Circle.TwoPi.Value - Angle.T0.Value) /
                                                              Angle.Length.Value;

        public Vector3D PositionAt(double parameter)
        {
            // Out-of-range parameters return the cached end positions rather than following the
            // host circle past the arc's ends.
            if (parameter > 1)
                return PositionAtEnd;
            if (parameter < 0)
                return PositionAtStart;

            return Host.PositionAt(ParameterOnHost(parameter));
        }
        public Vector3D PositionAt(m distance)
        {
            // A zero-length arc has no meaningful fraction, so it returns the start and avoids
            // dividing by zero below.
            if (Length.Value.AlmostEqual(0))
                return PositionAtStart;

            if (distance > Length)
                return PositionAtEnd;
            if (distance < (m) 0)
                return PositionAtStart;

            return Host.PositionAt(ParameterOnHost(distance.Value / Length.Value));
        }

        public Quaternion RotationAt(double parameter)
        {
            // The end rotation is taken through NegateFrom relative to the start before any of the
            // comparisons and interpolation below.
            var end = RotationAtEnd.NegateFrom(RotationAtStart);

            if (parameter > 1)
                return end;

            if (parameter < 0)
                return RotationAtStart;

            rad angle = Rotation;

            if (angle.Value.AlmostEqual(0))
                return RotationAtStart;

            // For unit quaternions the dot product is the cosine of half the rotation angle
            // between them, which is why the result is doubled.
            double halfAngle = System.Math.Acos(RotationAtStart.DotProduct(end));

            if (Absolute.Equal(halfAngle, 0))
                return RotationAtStart;

            double fullAngle = 2 * halfAngle;

            // The end rotation is conjugated by a turn about the frame's Z axis through the full
            // angle, and the interpolated result is later turned back about -Z by the fraction
            // reached so far. At parameter 0 the counter-rotation is zero and the start comes
            // back; at 1 it cancels arcRotation and the end comes back.
            var arcRotation = new Quaternion(Frame.Rotation.Z,
                                             (rad) new RENDALOR.Units.Angle.Angle((rad) fullAngle));
            var relativeEnd = arcRotation.Multiply(end, false)
                                         .Multiply(arcRotation.Conjugate(false), true);

            var counterRotation = new Quaternion(-Frame.Rotation.Z,
                                                 (rad) new RENDALOR.Units.Angle.Angle((rad) (parameter * fullAngle)));
            var interpolated = RotationAtStart.Interpolate(relativeEnd, parameter);

            return counterRotation.Multiply(interpolated, false)
                                  .Multiply(counterRotation.Conjugate(false), true);
        }

        /// <summary>
        /// Maps an orientation angle to the fraction of the total Rotation, so equal angle steps
        /// give equal parameter steps.
        /// </summary>
        public Quaternion RotationAt(rad distance) => RotationAt(ParameterAt(distance));

        public Vector3D TangentAt(double parameter) => Host.TangentAt(ParameterOnHost(parameter));

        /// <summary>
        /// Distances are clamped to 0..1 along the cached Length; e.g. Length 2 m and distance 0.5
        /// m give 0.25.
        /// </summary>
        public double ParameterAt(m distance)
        {
            var length = Length;

            if (length.Value.AlmostEqual(0))
                return 0;

            if (distance > length)
                return 1;

            if(distance < (m) 0)
                return 0;

            return distance.Value / Length.Value;
        }
        /// <summary>
        /// The angular counterpart of ParameterAt(m): the angle is clamped and divided by the total
        /// Rotation, and a near-zero Rotation returns 0.
        /// </summary>
        public double ParameterAt(rad distance)
        {
            var angle = Rotation;

            if (angle.Value.AlmostEqual(0))
                return 0;

            if (distance > Rotation)
                return 1;

            if(distance < (rad) 0)
                return 0;

            return distance.Value / Rotation.Value;
        }

        /// <summary>
        /// Gives the parameter at which the straight chord from the start, or from the end, equals
        /// the given radius. By the law of cosines, cos θ = 1 − ½(c/R)². For example, R = 1 and c =
        /// 1 give θ = π/3, so a sweep of π gives 1/3, or 2/3 from the end. The result is not
        /// clamped, and a chord longer than 2R makes Acos return NaN.
        /// </summary>
        public double ParameterAtArcDistance(bool fromEnd, m radius)
        {
            var angle = Angle.Length;
            if (angle.Value.AlmostEqual(0))
                return 0;

            var radiusOnHost = Radius;
            if (radiusOnHost.Value.AlmostEqual(0))
                return 0;

            var radialPar = System.Math.Acos(1.0 - 0.5 * System.Math.Pow(radius.Value / radiusOnHost.Value, 2)) /
                            angle.Value;
            return fromEnd ? 1 - radialPar : radialPar;
        }

        /// <summary>
        /// The host projection is converted back to arc parameters, so points beyond the sweep give
        /// values outside 0..1.
        /// </summary>
        public double Reparametrize(Vector3D point)
        {
            return ParameterFromHost(Host.Reparametrize(point));
        }
        /// <summary>
        /// The resulting TrimmedCurve spans the parameters of the projections of the other curve's
        /// two end points on this arc.
        /// </summary>
        public TrimmedCurve Reparametrize(ICurve other)
        {
            return new TrimmedCurve(this, Reparametrize(other.PositionAtStart), Reparametrize(other.PositionAtEnd));
        }
        /// <summary>
        /// Beyond-range projections snap to an endpoint by the sign of the parameter, not by
        /// comparing distances to the two ends.
        /// </summary>
        public Vector3D Pull(Vector3D point)
        {
            double parameter = Reparametrize(point);

            if (parameter >= 0 && parameter <= 1)
                return PositionAt(parameter);

            return parameter < 0 ? PositionAtStart : PositionAtEnd;
        }

        /// <summary>
        /// Length is taken as linear in the parameter, which holds on a circle; an entry after the
        /// exit collapses to the exit and gives zero. For example, Length 3 m, entry 0.2 and exit
        /// 0.5 give 0.9 m.
        /// </summary>
        public m LengthFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 0)
        {
            m length = (m) 0;

            if (entryPositionParameter > exitPositionParameter)
                entryPositionParameter = exitPositionParameter;

            length = (m) (exitPositionParameter * Length.Value - entryPositionParameter * Length.Value);

            return length;
        }
        /// <summary>
        /// Measures the quaternion distance between the interpolated orientations at the two
        /// parameters.
        /// </summary>
        public rad RotationFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 0)
        {
            var entryRot = RotationAt(entryPositionParameter);
            var exitRot = RotationAt(exitPositionParameter);

            return entryRot.DistanceTo(exitRot);
        }

        /// <summary>
        /// Only Vector3D inputs are handled here; any other point type gives null.
        /// </summary>
        ISpatialObject0D ISpatialObject1D.Pull(ISpatialObject0D other)
        {
            if (other is Vector3D point)
            {
                return Pull(point);
            }

            return null;
        }
        /// <summary>
        /// A non-Vector3D point yields NaN instead of a parameter.
        /// </summary>
        double ISpatialObject1D.Reparametrize(ISpatialObject0D other)
        {
            if (other is Vector3D point)
            {
                return Reparametrize(point);
            }
            return double.NaN;
        }
        ISpatialObject1D ISpatialObject1D.Reparametrize(ISpatialObject1D other)
        {
            if (other is ICurve curve)
            {
                return Reparametrize(curve);
            }

            return null;
        }

        /// <summary>
        /// Builds the arc through three points, with orientations taken from the rotations of the
        /// start and end frames.
        /// </summary>
        public static void Create(MatrixFrame from, IPosition through, MatrixFrame to, out Arc arc)
        {
            arc = new Arc(from.Position,
                          (Vector3D) through,
                          to.Position,
                          new RENDALOR.Numerics.Quaternion(from.Rotation),
                          new RENDALOR.Numerics.Quaternion(to.Rotation));
        }
        public static void Create(Circle circle, RENDALOR.Units.Angle.Angle from, RENDALOR.Units.Angle.Angle to, out Arc arc)
        {
            arc = new Arc(circle, (rad) from, (rad) to);
        }

        /// <summary>
        /// Unpacks the cached properties into the public unit types, pairing each end position with
        /// its rotation as a frame.
        /// </summary>
        public static void GetProperties(Arc arc, out MatrixFrame start, out MatrixFrame end,
                                         out Length length, out RENDALOR.Units.Angle.Angle rotation, out MatrixFrame frame,
                                         out Length radius)
        {
            start = new MatrixFrame(arc.PositionAtStart, new RotationMatrix(arc.RotationAtStart));
            end = new MatrixFrame(arc.PositionAtEnd, new RotationMatrix(arc.RotationAtEnd));
            length = (RENDALOR.Units.Length.Length) arc.Length;
            rotation = (RENDALOR.Units.Angle.Angle) arc.Rotation;
            frame = arc.Frame;
            radius = (RENDALOR.Units.Length.Length) arc.Radius;
        }

        public static void At(Arc arc, double t, out MatrixFrame frame)
        {
            frame = new MatrixFrame(arc.PositionAt(t), new RotationMatrix(arc.RotationAt(t)));
        }
        public static void At(Arc arc, Length length, out IPosition position)
        {
            position = arc.PositionAt((m) length);
        }
        /// <summary>
        /// Only the orientation is meaningful here, so the frame is placed at Vector3D.Default.
        /// </summary>
        public static void At(Arc arc, RENDALOR.Units.Angle.Angle angle, out MatrixFrame rotation)
        {
            rotation = new MatrixFrame(Vector3D.Default, new RotationMatrix(arc.RotationAt((rad) angle)));
        }
        public static void At(Arc arc, Length length, out double t)
        {
            t = arc.ParameterAt((m) length);
        }
        public static void At(Arc arc, RENDALOR.Units.Angle.Angle angle, out double t)
        {
            t = arc.ParameterAt((rad) angle);
        }

        /// <summary>
        /// t is the unclamped projection parameter, while p is clamped to the arc by Pull, so the
        /// two can disagree when the point lies beyond an end.
        /// </summary>
        public static void Closest(Arc arc, IPosition point, out double t, out IPosition p)
        {
            var vector = (Vector3D) point;
            t = arc.Reparametrize(vector);
            p = arc.Pull(vector);
        }

        public Arc(Circle circle, UnitizedInterval<rad> angle,
                   Quaternion? startRotation = null, Quaternion? endRotation = null) :
            this(circle, angle.T0, angle.T1, startRotation, endRotation)
        {
        }
        /// <summary>
        /// Length is sweep times radius; e.g. radius 2 m and sweep π/2 give π m. Missing rotations
        /// default to Quaternion.Unit, and any rotation that is not a unit quaternion throws
        /// ArgumentInvalidAlert.
        /// </summary>
        public Arc(Circle circle, rad from, rad to,
                   Quaternion? startRotation = null, Quaternion? endRotation = null)
        {
            Host = circle;
            Angle = new UnitizedInterval<rad>(from, to);
            _length = (m) (Angle.Length.Value * circle.Radius.Value);

            RotationAtStart = startRotation ?? Quaternion.Unit;
            RotationAtEnd = endRotation ?? Quaternion.Unit;

            if (!RotationAtStart.IsUnitQuaternion || !RotationAtEnd.IsUnitQuaternion)
                throw new ArgumentInvalidAlert("Arc creation failed.", "rotation");

            _rotation = (rad) System.Math.Abs(RotationAtStart.DistanceTo(RotationAtEnd).Value);

            // A struct's fields must all be assigned before an instance method such as PositionAt
            // can be called, so the positions are zeroed first. PositionAt(0) and PositionAt(1)
            // then take the host path, not the cached-end branches.
            _positionAtStart = Vector3D.Default;
            _positionAtEnd = Vector3D.Default;

            _positionAtStart = PositionAt(0);
            _positionAtEnd = PositionAt(1);
        }
        public Arc(Arc arc) : this(arc.Host, arc.Angle, arc.RotationAtStart, arc.RotationAtEnd) { }

        public bool IsValid => Host.IsValid &&
                               Radius > (m) 0 &&
                               Angle.Length > (rad) 0 &&
                               RotationAtStart.IsValid &&
                               RotationAtEnd.IsValid &&
                               Frame.IsValid;

        /// <summary>
        /// Returns true of arc start and end position equals 
        /// </summary>
        public bool IsClosed => PositionAtStart.Equals(PositionAtEnd);

        public readonly Vector3D PositionAtStart => _positionAtStart;
        public readonly Vector3D PositionAtEnd => _positionAtEnd;

        public Quaternion RotationAtStart
        {
            readonly get => _rotationAtStart; private set => _rotationAtStart = value;
        }
        public Quaternion RotationAtEnd
        {
            readonly get => _rotationAtEnd; private set => _rotationAtEnd = value;
        }

        /// <summary>
        /// Length and Rotation are fixed at construction; the private setters and readonly fields
        /// leave no way to change them afterwards.
        /// </summary>
        public readonly m Length => _length;
        public readonly rad Rotation => _rotation;
        
        [DataMember]
        public Circle Host
        {
            readonly get => _host; private set => _host = value;
        }
        public MatrixFrame Frame => Host.Frame;
        public Vector3D Center => Host.Center;
        public m Radius => Host.Radius;
        
        [DataMember]
        public UnitizedInterval<rad> Angle
        {
            readonly get => _angle; private set => _angle = value;
        }

        public int ParameterDimensions => _parameterDimensions;

        public override string ToString() => nameof(Arc);

        /// <summary>
        /// Both end frames and the host circle are moved, and the original Angle interval is
        /// reused, so the new end positions are recomputed from the relocated host.
        /// </summary>
        public ICurve Relocate(MatrixFrame reference, MatrixFrame target)
        {
            var entry = new MatrixFrame(PositionAtStart, new RotationMatrix(RotationAtStart))
                .Relocate(reference, target);

            var exit = new MatrixFrame(PositionAtEnd, new RotationMatrix(RotationAtEnd))
                .Relocate(reference, target);

            var host = Host;
            return new Arc((Circle) host.Relocate(reference, target), Angle,
                           new RENDALOR.Numerics.Quaternion(entry.Rotation),
                           new RENDALOR.Numerics.Quaternion(exit.Rotation));
        }
        /// <summary>
        /// Translation is expressed as a relocation from the arc's own frame to that frame shifted
        /// by the vector.
        /// </summary>
        public ICurve Translate(Vector3D vector)
        {
            var frame = Frame;
            return Relocate(frame, frame.Translate(vector));
        }
        public ICurve Rotate(MatrixFrame frame, rad angle)
            => Relocate(frame, frame.RotateAroundZ(angle, false));

        /// <summary>
        /// Builds a reversed arc through the end, the midpoint and the start. The end and start
        /// rotations swap places, and each is conjugated only when transformRotation is set and
        /// that rotation is valid.
        /// </summary>
        public ICurve Flip(bool transformRotation)
        {
            RENDALOR.Numerics.Quaternion? end = RotationAtEnd.IsValid & transformRotation ?
                                               RotationAtEnd.Conjugate(true) :
                                               RotationAtEnd;

            RENDALOR.Numerics.Quaternion? start = RotationAtStart.IsValid & transformRotation ?
                                                 RotationAtStart.Conjugate(true) :
                                                 RotationAtStart;

            return new Arc(PositionAtEnd, PositionAt(0.5), PositionAtStart, end, start);
        }

        public bool Equals(Arc other)
        {
            return Host.Equals(other.Host) &&
                   object.Equals(Angle, other.Angle) &&
                   PositionAtStart.Equals(other.PositionAtStart) &&
                   PositionAtEnd.Equals(other.PositionAtEnd) &&
                   RotationAtStart.Equals(other.RotationAtStart) &&
                   RotationAtEnd.Equals(other.RotationAtEnd);
        }
        public override bool Equals(object obj)
        {
            if (obj is Arc arc) return Equals(arc);

            return false;
        }
        /// <summary>
        /// Fields are mixed with the usual multiply-by-397 pattern inside unchecked, so overflow
        /// wraps. A null Angle makes the lifted XOR null, and ?? 0 then resets the accumulated hash
        /// to 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Host.GetHashCode() * 397;
                hashCode = ((hashCode ^ Angle?.GetHashCode()) ?? 0) * 397;
                hashCode = (hashCode ^ PositionAtStart.GetHashCode()) * 397;
                hashCode = (hashCode ^ PositionAtEnd.GetHashCode()) * 397;
                hashCode = (hashCode ^ RotationAtStart.GetHashCode()) * 397;
                hashCode = hashCode ^ RotationAtEnd.GetHashCode();
                return hashCode;
            }
        }

        public System.Collections.Generic.IEnumerable<Intersection> Intersect(Arc arc)
        {
            // A struct's lambda cannot capture this, so a copy is captured for the IsContained
            // filter. The same applies in each Intersect below.
            var thisArc = this;
            var circle = Host;
            return circle.Intersect(arc.Host)
                         .Where(i => thisArc.IsContained(i));
        }
        public System.Collections.Generic.IEnumerable<Intersection> Intersect(Circle circle)
        {
            var arc = this;
            return Host.Intersect(circle)
                       .Where(i => arc.IsContained(i));
        }
        public System.Collections.Generic.IEnumerable<Intersection> Intersect(Line line)
        {
            var arc = this;
            var circle = Host;
            return circle.Intersect(line)
                         .Where(i => arc.IsContained(i));
        }
        public System.Collections.Generic.IEnumerable<Intersection> Intersect(MatrixFrame frame)
        {
            var arc = this;
            var circle = Host;
            return circle.Intersect(frame)
                         .Where(i => arc.IsContained(i));
        }
        /// <summary>
        /// The host parameter of the hit is scaled by 2π back to an angle and tested against the
        /// swept interval.
        /// </summary>
        private bool IsContained(Intersection intersection)
        {
            var curvePar = (Intersection0DIn1D) intersection.GetResultOnA(this);
            return Angle.Contains((rad) (curvePar.Parameter * System.Math.PI * 2), false, false);
        }

        /// <summary>
        /// Each end of the kept section is limited by a position blend, given as a chord distance,
        /// and by an orientation blend, given as an angle. The later start and earlier end are
        /// kept, so both blends are respected. For example, R = 1, sweep π, 1 m position blends and
        /// zero orientation blends give 1/3 and 2/3.
        /// </summary>
        public IPrimitiveSectionGeometry Trim(BlendSettings startBlend, BlendSettings endBlend,
                                              out double previousExitParameter, out double entryParameter)
        {
            double previous;
            double entry;

            // Parameters from start blend
            double posInterval1 = ParameterAtArcDistance(false, (m) startBlend.PositionBlend);

            previous = posInterval1;

            // Parameters from end blend
            if (startBlend.PositionBlend.Value.Equals(endBlend.PositionBlend.Value))
            {
                // With equal blends the end parameter mirrors the start, because the chord
                // condition is symmetric about the middle.
                entry = 1.0 - posInterval1;
            }
            else
            {
                entry = ParameterAtArcDistance(true, (m) endBlend.PositionBlend);
            }

            double rotInterval1 = ParameterAt((rad) startBlend.OrientationBlend);

            // A zero result means the arc has no sweep or radius, so the section is allowed to run
            // to the arc's end.
            if (entry.Equals(0.0))
            {
                entry = 1.0;
            }

            double rotInterval2 = ParameterAt(Rotation - (rad) endBlend.OrientationBlend);

            // ParameterAt returns 0 when Rotation is near zero or the blend exceeds the whole
            // Rotation; either case falls back to the full end.
            if (rotInterval2.Equals(0.0))
            {
                rotInterval2 = 1.0;
            }

            // Choose the safer parameter value
            previousExitParameter = System.Math.Max(previous, rotInterval1);
            entryParameter = System.Math.Min(entry, rotInterval2);

            var position = PositionAt(previousExitParameter);

            // The through point of the new arc is taken at the midpoint of the kept parameter
            // interval.
            var trimInterval = new UnitizedInterval<abs>((abs) previousExitParameter, (abs) entryParameter);

            return new Arc(position, PositionAt(trimInterval.Mid.Value), PositionAt(entryParameter),
                           RotationAt(previousExitParameter), RotationAt(entryParameter));
        }

        /// <summary>
        /// Trims one end only, using the same max/min choice between position and orientation as
        /// the two-sided Trim. The through point is fixed at parameter 0.1, or 0.9 when the start
        /// is trimmed.
        /// </summary>
        public IPrimitiveSectionGeometry Trim(BlendSettings settings, bool atEnd, out double parameter)
        {
            double position;
            double orientation;

            if (atEnd)
            {
                position = ParameterAtArcDistance(true, (m) settings.PositionBlend);
                orientation = ParameterAt(Rotation - (rad) settings.OrientationBlend);

                if (position.Equals(0.0))
                {
                    position = 1.0;
                }

                if (orientation.Equals(0.0))
                {
                    orientation = 1.0;
                }

                parameter = System.Math.Min(position, orientation);

                return new Arc(PositionAtStart, PositionAt(0.1), PositionAt(parameter),
                               RotationAtStart, RotationAt(parameter));
            }

            position = ParameterAtArcDistance(false, (m) settings.PositionBlend);
            orientation = ParameterAt((rad) settings.OrientationBlend);

            parameter = System.Math.Max(position, orientation);

            return new Arc(PositionAt(parameter), PositionAt(0.9), PositionAtEnd,
                           RotationAt(parameter), RotationAtEnd);
        }
    }
}
