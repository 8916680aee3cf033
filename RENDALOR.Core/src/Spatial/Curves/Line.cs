using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Settings;
using RENDALOR.Numerics;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial.Intersections;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Math = System.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Spatial.Curves
{
    /// <summary>
    ///     A line curve.
    /// </summary>
    [DataContract]
    public partial class Line : ISpatialObject, ISpatialObject1D, IIntersectable<Line>, IIntersectable<Arc>,
        IIntersectable<Circle>, IIntersectable<MatrixFrame>, IEquatable<Line>, ICurve, IPrimitiveSectionGeometry,
        ISectionGeometry
    {
        #region Constants

        private const string LineComponent = "{F243D541-1C01-41E6-9E88-4333466611DD}";
        private const string LineIntersectionComponent = "{FA6076DA-4043-43E0-AE8C-83F1F5ED1A97}";
        private const string EvaluateLine = "200cbc28-77d6-41cb-b169-34f77ebd04e4";
        private const string ClosestPointOnLine = "7077a5cb-e441-40ca-99cf-438ab5f1666e";
        private const int _parameterDimensions = 1;

        #endregion

        #region Private fields

        private Vector3D _direction;
        private Metre _length;
        private Vector3D _span;
        private bool _isSpanComputed, _isDirectionComputed, _isLengthComputed;

        #endregion

        #region Public methods

        /// <summary>
        ///     Returns the position at the specified distance.
        /// </summary>
        /// <remarks>Distance is clamped to [0, Length].</remarks>
        public Vector3D PositionAt(Metre distance)
        {
            return PositionAt(ParameterAt(distance));
        }

        /// <summary>
        ///     Returns the position at the specified distance.
        /// </summary>
        /// <param name="distance">Distance from start.</param>
        /// <param name="strict">If <see langword="true" />, ensures that <paramref name="distance" /> is within [0, Length].</param>
        public Vector3D PositionAt(Metre distance, bool strict)
        {
            return strict is false ? PositionAt(ParameterAt(distance, false), false) : PositionAt(ParameterAt(distance));
        }

        /// <summary>
        ///     Returns the orientation at the parameter [0, 1] using quaternion slerp.
        /// </summary>
        public Quaternion RotationAt(double parameter)
        {
            #region Contract

            // Parameters outside [0, 1] return the stored end orientations exactly instead of
            // extrapolating the slerp.
            if (parameter > 1)
            {
                return RotationAtEnd;
            }

            if (parameter < 0)
            {
                return RotationAtStart;
            }

            #endregion

            Quaternion start = RotationAtStart;

            return start.Interpolate(RotationAtEnd, parameter);
        }

        /// <summary>
        ///     Returns the orientation at the specified distance.
        /// </summary>
        /// <remarks>Distance is clamped to [0, Length].</remarks>
        public Quaternion RotationAt(rad distance)
        {
            // The angle is first mapped to a parameter through the total rotation change, so it is
            // clamped to [0, Rotation].
            return RotationAt(ParameterAt(distance));
        }

        /// <summary>
        ///     Returns the tangent at the given position.
        /// </summary>
        /// <param name="parameter"></param>
        public Vector3D TangentAt(double parameter)
        {
            return Direction;
        }

        /// <summary>
        ///     Returns the parameter at the specified distance.
        /// </summary>
        /// <remarks>Distance is clamped to [0, parameterSpan].</remarks>
        public double ParameterAt(Metre distance)
        {
            #region Contract

            // The range checks run before the zero-length check. On a zero-length line any
            // positive distance therefore returns 1, while 0 returns 0.
            if (distance > Length)
            {
                return 1;
            }

            if (distance < 0)
            {
                return 0;
            }

            // This avoids dividing by a zero length, which would give NaN or infinity.
            if (MathNet.Numerics.Precision.AlmostEqual(Length.Value, 0))
            {
                return 0;
            }
            #endregion
            
            // For example, 1 m on a 4 m line gives 0.25.
            return distance.Value / Length.Value;
        }

        /// <summary>
        ///     Returns the parameter at the specified distance.
        /// </summary>
        /// <param name="distance">Distance from start.</param>
        /// <param name="strict">If <see langword="true" />, ensures that <paramref name="distance" /> is within [0, Length].</param>
        public double ParameterAt(Metre distance, bool strict)
        {
            // The non-strict path neither clamps nor guards zero length: 6 m on a 4 m line gives
            // 1.5, and a zero-length line gives NaN or infinity.
            return strict is false ? distance.Value / Length.Value : ParameterAt(distance);
        }

        /// <summary>
        ///     Returns the parameter at the specified orientation change.
        /// </summary>
        /// <remarks>Distance is clamped to [0, Length].</remarks>
        public double ParameterAt(rad distance)
        {
            #region Contract

            // As with distances, the range checks come first. A line with no orientation change
            // maps any positive angle to 1 and 0 to 0.
            if (distance > Rotation)
            {
                return 1;
            }

            if (distance < 0)
            {
                return 0;
            }

            if (MathNet.Numerics.Precision.AlmostEqual(Rotation.Value, 0))
            {
                return 0;
            }

            #endregion
            
            // For example, 0.2 rad on a line rotating 0.8 rad gives 0.25.
            return distance.Value / Rotation.Value;
        }

        /// <summary>
        ///     Projects the given point onto the curve.
        /// </summary>
        public double Reparametrize(Vector3D point)
        {
            return ClosestParameter(point, true);
        }

        /// <summary>
        ///     Projects the geometry at the proper parametrization on the curve.
        /// </summary>
        public TrimmedCurve Reparametrize(ICurve other)
        {
            // Only the other curve's endpoints are projected, so its shape between them does not
            // affect the result.
            return new TrimmedCurve(this, Reparametrize(other.PositionAtStart), Reparametrize(other.PositionAtEnd));
        }

        /// <summary>
        ///     Returns the closest parameter to the given point.
        /// </summary>
        public double ClosestParameter(Vector3D point, bool strict)
        {
            return ClosestParameter(ref point, strict);
        }
        
        /// <summary>
        ///     Pulls the given point onto the curve at the closest position.
        /// </summary>
        public Vector3D Pull(Vector3D point)
        {
            return ClosestPosition(point, true);
        }

        public Vector3D ClosestPosition(ref Vector3D point, bool strict)
        {
            return PositionAt(ClosestParameter(ref point, strict));
        }

        /// <summary>
        ///     Returns the closest position to the given point.
        /// </summary>
        public Vector3D ClosestPosition(Vector3D point, bool strict)
        {
            return ClosestPosition(ref point, strict);
        }

        /// <summary>
        ///     Computes the length spanned by the curve between two positions.
        /// </summary>
        /// <remarks>
        ///     Length does not take into account the orientations defined in the instance.
        /// </remarks>
        public Metre LengthFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 0)
        {
            #region Contract

            // Reversed parameters yield zero rather than a negative length.
            if (entryPositionParameter > exitPositionParameter)
            {
                return (Metre) 0;
            }
            
            #endregion
            
            // The parameters are not clamped. On a 4 m line, 0.25 to 0.75 gives 2 m.
            return (Metre) (exitPositionParameter * Length.Value - entryPositionParameter * Length.Value);
        }

        /// <summary>
        ///     Computes the rotation change between two positions using the provided sampling number or the formulated values.
        /// </summary>
        public rad RotationFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 0)
        {
            // RotationAt clamps both parameters, so values outside [0, 1] measure from the end
            // orientations.
            Quaternion from = RotationAt(entryPositionParameter);
            Quaternion to = RotationAt(exitPositionParameter);
            return from.DistanceTo(to);
        }
        #endregion
        
        #region ISpatialObject1D interface

        ISpatialObject0D ISpatialObject1D.Pull(ISpatialObject0D other)
        {
            #region Contract

            // Inputs that are not a Vector3D give null rather than an exception.
            if (other is not Vector3D positionOnSegment)
            {
                return null;
            }

            #endregion

            return (ISpatialObject0D)Pull(positionOnSegment);
        }

        double ISpatialObject1D.Reparametrize(ISpatialObject0D other)
        {
            // NaN signals an input that is not a Vector3D.
            return other is Vector3D positionOnLine ? Reparametrize(positionOnLine) : double.NaN;
        }

        ISpatialObject1D ISpatialObject1D.Reparametrize(ISpatialObject1D other)
        {
            #region Contract

            // Inputs that are not an ICurve give null.
            if (other is not ICurve curve)
            {
                return null;
            }

            #endregion
            
            return (ISpatialObject1D) Reparametrize(curve);
        }
        #endregion

        #region State visitors

        /// <summary>
        ///     Initializes a new instance.
        /// </summary>
        /// <param name="from">Entry state.</param>
        /// <param name="to">Exit state.</param>
        public static void Create(IPosition from, IPosition to, out Line line)
        {
            // No orientations are given, so the line carries only positions.
            line = new Line((Vector3D)from, (Vector3D)to, null, null);
        }

        /// <summary>
        ///     Initializes a new instance.
        /// </summary>
        public static void Create(
            MatrixFrame from,
            IDirection direction,
            Length length,
            out Line line
        )
        {
            // The end position follows from the direction and length instead of a second frame.
            line = new Line(
                from.Position,
                (Vector3D)direction,
                (Metre)length,
                null,
                null
            );
        }

        /// <summary>
        ///     Initializes a new instance.
        /// </summary>
        public static void Create(
            MatrixFrame from,
            MatrixFrame to,
            out Line line
        )
        {
            line = new Line(
                from.Position,
                to.Position,
                new Quaternion(from.Rotation),
                new Quaternion(to.Rotation)
            );
        }

        /// <summary>
        ///     Initializes a new instance.
        /// </summary>
        public static void Create(
            MatrixFrame from,
            IDirection direction,
            Length length,
            MatrixFrame endRotation,
            out Line line
        )
        {
            line = new Line(
                from.Position,
                (Vector3D)direction,
                (Metre)length,
                new Quaternion(from.Rotation),
                new Quaternion(endRotation.Rotation)
            );
        }

        /// <summary>
        ///     Gets the properties of this object.
        /// </summary>
        public static void GetProperties(
            Line line,
            out MatrixFrame start,
            out MatrixFrame end,
            out Length length,
            out Angle rotation
        )
        {
            start = new MatrixFrame(
                line.PositionAtStart,
                new RotationMatrix(line.RotationAtStart)
            );
            end = new MatrixFrame(
                line.PositionAtEnd,
                new RotationMatrix(line.RotationAtEnd)
            );
            length = line.Length;
            rotation = line.Rotation;
        }

        /// <summary>
        ///     Evaluates the provided object at the specified coordinate system.
        /// </summary>
        /// <remarks>Point is clamped to [0, 1].</remarks>
        public static void At(Line line, double t, out MatrixFrame frame)
        {
            frame = new MatrixFrame(
                line.PositionAt(t),
                new RotationMatrix(line.RotationAt(t))
            );
        }

        /// <summary>
        ///     Evaluates current object at the specified distance.
        /// </summary>
        /// <param name="line">Line to set state to.</param>
        /// <param name="length">Distance from start to evaluate.</param>
        /// <param name="position">Resolved position.</param>
        public static void At(Line line, Length length, out IPosition position)
        {
            position = (IPosition)line.PositionAt((Metre)length);
        }

        /// <summary>
        ///     Evaluates current object at the specified distance.
        /// </summary>
        /// <param name="line">Line to set state to.</param>
        /// <param name="angle">Angle from start to evaluate.</param>
        /// <param name="rotation">Resolved matrix frame representing the stage and rotation.</param>
        public static void At(Line line, Angle angle, out MatrixFrame rotation)
        {
            rotation = new MatrixFrame(
                Vector3D.Default,
                new RotationMatrix(line.RotationAt((rad)angle))
            );
        }

        /// <summary>
        ///     Evaluates current object at the specified distance.
        /// </summary>
        /// <param name="line">Line to set state to.</param>
        /// <param name="length">Distance from start to evaluate.</param>
        /// <param name="t">Point where line has been evaluated.</param>
        public static void At(Line line, Length length, out double t)
        {
            // The explicit Metre cast selects the distance overload, which clamps to [0, Length],
            // rather than the parameter overload.
            t = line.ParameterAt((Metre)length);
        }

        /// <summary>
        ///     Evaluates current object at the specified distance.
        /// </summary>
        /// <param name="line">Line to set state to.</param>
        /// <param name="angle">Angle from start to evaluate.</param>
        /// <param name="t">Point where line has been evaluated.</param>
        public static void At(Line line, Angle angle, out double t)
        {
            // The rad cast selects the orientation-change overload, which clamps to [0, Rotation].
            t = line.ParameterAt((rad)angle);
        }
        
        /// <summary>
        ///     Computes the closest point on the shape to the <paramref name="point" />.
        /// </summary>
        public static void Closest(Line line, IPosition point, out double t, out IPosition p)
        {
            Vector3D vPoint = (Vector3D)point;

            // The point is projected twice, once for the parameter and once for the position.
            t = line.Reparametrize(vPoint);
            p = (IPosition)line.Pull(vPoint);
        }
        
                
        /// <summary>
        ///     Evaluates the closest point between lines A and B to the current object.
        /// </summary>
        /// <param name="lineA">Line A whose CS is from.</param>
        /// <param name="lineB">Line B whose CS is to.</param>
        /// <param name="strict">Bool flag</param>
        /// <param name="tA">t position in geometry A.</param>
        /// <param name="tB">t position in geometry B.</param>
        /// <param name="p">Point in geometry A that is closest to geometry B.</param>
        /// <param name="distance">Distance from point p to geometry B.</param>
        public static void Closest(
            Line lineA,
                Line lineB,
            [Default(true)] bool strict,
            out double tA,
            out double tB,
            out IPosition p,
            out double distance
            )
        {
            Intersection intersection = lineA.ClosestPoint(lineB, out Metre l, strict);
            // The distance from ClosestPoint is squared, as in Intersect, hence the square root.
            distance = Math.Sqrt(l.Value);
            tA = ((Intersection0DIn1D) intersection.GetResultOnA(lineA)).Parameter;
            tB = ((Intersection0DIn1D) intersection.GetResultOnB(lineB)).Parameter;
            p = (IPosition)(Vector3D)intersection.Result;
        }
        
        
        /// <summary>
        ///     Gets the intersection between lines.
        /// </summary>
        /// <param name="lineA">Line A.</param>
        /// <param name="lineB">Line B.</param>
        /// <param name="p">Result position.</param>
        public static void Intersect(
            Line lineA,
            Line lineB,
            out IPosition p
            )
        {
            Intersection? intersection = lineA.Intersect(lineB).FirstOrDefault();

            // When the lines do not meet, p is Vector3D.Default, so a miss cannot be told apart
            // from a hit at that position.
            p = intersection != null ? (IPosition)(Vector3D)intersection.Result : (IPosition)Vector3D.Default;
        }
        #endregion
    }

    ///<inheritdoc cref="ICurve"/>
    public partial class Line
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance with positions and orientations from a pair of <see cref="QuaternionFrame" />.
        /// </summary>
        public Line(QuaternionFrame from, QuaternionFrame to) : this(
            from.Position,
            to.Position,
            from.Rotation,
            to.Rotation
        )
        {
        }
        
        /// <summary>
        ///     Initializes a new instance with from copy.
        /// </summary>
        public Line(Line line) : this(
            line.PositionAtStart,
            line.PositionAtEnd,
            line.RotationAtStart,
            line.RotationAtEnd
        )
        {
        }
        #endregion

        #region Properties

        /// <summary>
        ///     Indicator that this object is valid.
        /// </summary>
        public bool IsValid =>
            PositionAtStart.IsValid && PositionAtEnd.IsValid && RotationAtStart.IsValid &&
            RotationAtEnd.IsValid && Length > 0 && Rotation >= 0;

        /// <summary>
        ///     Indicator that this object is closed.
        /// </summary>
        public bool IsClosed => false;

        /// <summary>
        ///     Position at start.
        /// </summary>
        [DataMember]
        public Vector3D PositionAtStart
        {
            get;
            private set;
        }

        /// <summary>
        ///     Position at end.
        /// </summary>
        [DataMember]
        public Vector3D PositionAtEnd
        {
            get;
            private set;
        }

        /// <summary>
        ///     Orientation at start.
        /// </summary>
        [DataMember]
        public Quaternion RotationAtStart
        {
            get;
            private set;
        }

        /// <summary>
        ///     Orientation at end.
        /// </summary>
        [DataMember]
        public Quaternion RotationAtEnd
        {
            get;
            private set;
        }

        /// <summary>
        ///     Total length of this object.
        /// </summary>
        public Metre Length
        {
            get
            {
                // Length is computed from Span once and cached. The positions have private
                // setters, so the cache only needs computing once.
                if(!_isLengthComputed) {
                    ComputeLength();
                }

                return _length;
            }
        }

        private void ComputeLength()
        {
            _length = (Metre)Span.Magnitude;
            _isLengthComputed = true;
        }

        /// <summary>
        ///     Total rotation change of this object.
        /// </summary>
        public rad Rotation
        {
            get;
        }

        /// <summary>
        ///     Direction of this object.
        /// </summary>
        public Vector3D Direction
        {
            get
            {
                // Direction is the normalized Span, cached on first use like Length.
                if(!_isDirectionComputed) {
                    ComputeDirection();
                }

                return _direction;
            }
        }

        private void ComputeDirection()
        {
            _direction = Span.Normalize();
            _isDirectionComputed = true;
        }

        /// <summary>
        ///     Span of this object.
        /// </summary>
        public Vector3D Span
        {
            get
            {
                if(!_isSpanComputed) {
                    ComputeSpan();
                }

                return _span;
            }
        }

        #endregion

        #region ISpatialObject1D interface

        /// <summary>
        ///     Basic information about how many parameters are necessary to define this shape.
        /// </summary>
        public int ParameterDimensions => 1;

        #endregion

        #region Public methods

        public override string ToString()
        {
            return $"Line";
        }

        public ICurve Relocate(
            MatrixFrame reference,
            MatrixFrame target    
        )
        {
            // Each endpoint is relocated as a full frame, so position and orientation move
            // together and stay consistent.
            MatrixFrame relocated1 = new MatrixFrame(
                    PositionAtStart,
                    new RotationMatrix(RotationAtStart)
            ).Relocate(
                reference,
                target
            );
                
            MatrixFrame relocated2 = new MatrixFrame(
                PositionAtEnd,
                new RotationMatrix(RotationAtEnd)
            ).Relocate(
                reference,
                target
            );

            return new Line(
                relocated1.Position,
                relocated2.Position,
                new Quaternion(relocated1.Rotation),
                new Quaternion(relocated2.Rotation)
            );
        }

        public ICurve Translate(Vector3D vector)
        {
            // The midpoint frame serves only as a reference; moving it by the vector relocates
            // both endpoints by the same transform.
            MatrixFrame reference = new MatrixFrame(PositionAt(.5), new RotationMatrix(RotationAt(.5)));

            return Relocate(
                reference,
                reference.Translate(vector)
            );
        }

        public ICurve Rotate(
            MatrixFrame frame,
            rad angle
        )
        {
            // The line is rotated about the Z axis of the given frame.
            return Relocate(
                frame,
                frame.RotateAroundZ(angle)
            );
        }

        public ICurve Flip(bool transformRotation)
        {
            // Flipping swaps the ends. With transformRotation set, valid orientations are
            // conjugated and invalid ones are kept unchanged.
            Quaternion? rotationAtEnd = RotationAtEnd.IsValid & transformRotation ? RotationAtEnd.Conjugate() : RotationAtEnd;
            Quaternion? rotationAtStart = RotationAtStart.IsValid & transformRotation ? RotationAtStart.Conjugate() : RotationAtStart;

            return new Line(
                PositionAtEnd,
                PositionAtStart,
                rotationAtEnd,
                rotationAtStart
            );
        }

        public bool Equals(Line other)
        {
            if (other is null)
            {
                return false;
            }

            // Equality compares the four stored members exactly. The cached span, direction and
            // length are not part of it.
            return ReferenceEquals(this, other) ||
                   PositionAtStart.Equals(other.PositionAtStart) &&
                   PositionAtEnd.Equals(other.PositionAtEnd) &&
                   RotationAtStart.Equals(other.RotationAtStart) &&
                   RotationAtEnd.Equals(other.RotationAtEnd);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Line);
        }

        public override int GetHashCode()
        {
            // The hash combines the same four members that Equals compares, using 397 as the
            // multiplier, so equal lines hash alike.
            return (((PositionAtStart.GetHashCode() * 397) ^ PositionAtEnd.GetHashCode()) * 397 ^
                    RotationAtStart.GetHashCode()) * 397 ^ RotationAtEnd.GetHashCode();
        }
        #endregion

        #region IIntersectable

        public IEnumerable<Intersection> Intersect
            (Line other)
        {
            // The public overload always uses the strict, range-limited closest point.
            return this.Intersect(other, true);
        }

        public IEnumerable<Intersection> Intersect
            (Line other, bool strict)
        {
            Intersection result = ClosestPoint(other, out Metre distanceOnLine, strict);

            // The squared closest distance is compared with the squared epsilon, so lines closer
            // than DefaultEpsilon count as meeting. At most one intersection is yielded.
            if (distanceOnLine <= (Metre)(Units.Length.Length.DefaultEpsilon * Units.Length.Length.DefaultEpsilon))
            {
                yield return result;
            }
        }

        public IEnumerable<Intersection> Intersect(Circle circle)
        {
            // The work is delegated to the other shape. The events are inverted so the results
            // describe this line as the first object.
            return from result in circle.Intersect(this) select result.InvertEvents();
        }

        public IEnumerable<Intersection> Intersect(Arc arc)
        {
            return from result in arc.Intersect(this) select result.InvertEvents();
        }

        public IEnumerable<Intersection> Intersect(MatrixFrame frame)
        {
            return from result in frame.Intersect(this) select result.InvertEvents();
        }
        #endregion

        #region Trimming

        /// <summary>
        ///     Trims a primitive path section keeping a portion advancing from entry (parameter range: 0 to 0.5) and from exit
        ///     (parameter space: 0.5 to 1).
        /// </summary>
        public IPrimitiveSectionGeometry Trim(BlendSettings startBlend, BlendSettings endBlend, out double previousExitParameter, out double entryParameter)
        {
            double exitStart = ParameterAt((Metre)startBlend.PositionBlend); 

                // With no start position blend (exitStart is 0), the start cut comes from the
                // orientation blend instead. Otherwise transStart stays 0 and the position cut
                // wins in the Max below. For example, on a 4 m line a 1 m position blend gives
                // exitStart 0.25.
                double transStart = exitStart == 0 ? 
                        ParameterAt((rad)startBlend.OrientationBlend) : 
                        0;
                
                // On a 4 m line a 1 m end position blend gives enterStart 0.75. A blend of zero or
                // less gives exactly 1, because ParameterAt returns Length / Length at the upper
                // bound.
                double enterStart = ParameterAt(Length - (Metre)endBlend.PositionBlend);
                
                // The end orientation blend is used only when there is no end position blend,
                // mirroring the start side.
                double enterEnd = enterStart == 1 ? 
                        ParameterAt(Rotation - (rad)endBlend.OrientationBlend) : 
                        1;
                
                // The larger start cut and the smaller end cut are kept, so whichever blend is
                // active at each end is fully removed.
                previousExitParameter = Math.Max(exitStart, transStart);
                entryParameter = Math.Min(enterStart, enterEnd);

                return new Line(
                    PositionAt(previousExitParameter),
                    PositionAt(entryParameter),
                    RotationAt(previousExitParameter),
                    RotationAt(entryParameter)
                );
        }
    
        /// <summary>
        ///     Cuts the line up to a given parameter away from the end.
        /// </summary>
        public IPrimitiveSectionGeometry Trim(BlendSettings settings, bool atEnd, out double parameter)
        {
            double a, b;
            
            if(atEnd) {
                // At the end, both blends are measured back from parameter 1. For example, a 1 m
                // blend on a 4 m line gives a = 0.75, and a 0.4 rad blend on a 0.8 rad line gives
                // b = 0.5.
                a = 1 - ParameterAt((Metre)settings.PositionBlend);
                b = 1 - ParameterAt((rad)settings.OrientationBlend);
                // The smaller parameter makes the cut satisfy both the position and the
                // orientation blend; in the example above it is 0.5. An orientation blend of 0
                // gives b = 1, so only the position blend acts.
                parameter = Math.Min(a, b);

                return new Line(
                    new Vector3D(PositionAtStart),
                    PositionAt(parameter),
                    new Quaternion(RotationAtStart),
                    RotationAt(parameter)
                );
            }

            a = ParameterAt((Metre)settings.PositionBlend);
            b = ParameterAt((rad)settings.OrientationBlend);
            // At the start the larger parameter satisfies both blends, symmetric to the end case.
            parameter = Math.Max(a, b);
            
            return new Line(
                PositionAt(parameter),
                new Vector3D(PositionAtEnd),
                RotationAt(parameter),
                new Quaternion(RotationAtEnd)
            );
        }
        #endregion
    }
}
