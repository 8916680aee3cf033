using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Numerics;
using RENDALOR.Spatial.Intersections;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;

namespace RENDALOR.Spatial.Curves;

[DataContract]
public partial struct Circle : ISpatialObject, ISpatialObject1D, IIntersectable<Line>, IIntersectable<Arc>, IIntersectable<Circle>, IIntersectable<MatrixFrame>, IEquatable<Circle>, ICurve
{
  private const string CircleComponent = "{DA6CFE07-49EE-4136-9D71-5326FF4A28A9}";
  private const string EvaluateCircle = "f17c82ab-d0d2-44f8-a00b-a717c340ba1b";

  internal static readonly rad TwoPi = (rad)(Math.PI * 2);

  public Vector3D PositionAt(m distance) => PositionAt(ParameterAt(distance));

  /// <summary>
  /// Interpolates orientation between RotationAtStart and RotationAtEnd while spinning about the
  /// frame Z axis, so the frame at parameter t follows the circle. Parameter 0 yields
  /// RotationAtStart.
  /// </summary>
  public Quaternion RotationAt(double parameter)
  {
    var differenceQuaternion = RotationAtEnd.NegateFrom(RotationAtStart);
    var angleBetweenQuaternions = Math.Acos(RotationAtStart.DotProduct(differenceQuaternion));

    // A quaternion dot product gives half the rotation angle, so it is doubled to get the angle
    // actually turned. For example, a dot of cos(0.5) gives 0.5, so 1.0 rad is turned.
    var rotationAngle = 2 * angleBetweenQuaternions;

    // When start and end orientations coincide the relative angle is zero, and the start
    // orientation is returned for every parameter without building any axis rotation.
    if (Units.Absolute.Absolute.Equal(angleBetweenQuaternions, 0))
      return RotationAtStart;

    var radialDirectionQuaternion = new Quaternion(Frame.Rotation.Z, (rad)new Angle((rad)rotationAngle));

    var normalizedRadialDirectionAtStart =
      radialDirectionQuaternion.Multiply(differenceQuaternion, false);
    var normalizedRadialDirectionAtEnd =
      normalizedRadialDirectionAtStart.Multiply(radialDirectionQuaternion.Conjugate(false), true);

    // The tangential spin runs about the negated frame Z axis, opposite to the radial rotation
    // built above.
    var tangentialAxis = -Frame.Rotation.Z;
    var tangentialDirectionQuaternion =
      new Quaternion(tangentialAxis, (rad)new Angle((rad)(parameter * rotationAngle)));

    var radialDirectionVector = RotationAtStart.Interpolate(normalizedRadialDirectionAtEnd, parameter);
    var directionAtPosition = tangentialDirectionQuaternion.Multiply(radialDirectionVector, false);

    // Conjugating on the right completes a sandwich product, expressing the interpolated
    // orientation in the rotated tangential frame.
    var directionQuaternion = directionAtPosition.Multiply(tangentialDirectionQuaternion.Conjugate(false), true);

    return directionQuaternion;
  }

  public Quaternion RotationAt(rad distance) => RotationAt(ParameterAt(distance));

  /// <summary>
  /// Divides by the circumference, so a zero Length gives infinity or NaN. Unlike the angle
  /// overload, the result is not clamped to [0..1]. For example, with Length 6.28 m, 3.14 m gives
  /// 0.5.
  /// </summary>
  public double ParameterAt(m distance) => distance.Value / Length.Value;

  /// <summary>
  /// Clamps to [0..1]: angles above Rotation give 1 and negative angles give 0. For example, with
  /// Rotation 2π, π gives 0.5.
  /// </summary>
  public double ParameterAt(rad distance) => distance > Rotation ? 1 : (distance < (rad)0 ? 0 : distance.Value / Rotation.Value);

  public TrimmedCurve Reparametrize(ICurve other) =>
    new(this, Reparametrize(other.PositionAtStart), Reparametrize(other.PositionAtEnd));

  /// <summary>
  /// Assumes a constant speed, so the length is the difference of the parameters scaled by the
  /// circumference. A reversed pair gives zero rather than a negative length. samplingNumber is not
  /// used.
  /// </summary>
  public m LengthFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 0) =>
    entryPositionParameter <= exitPositionParameter
      ? (m)((exitPositionParameter * Length.Value) - (entryPositionParameter * Length.Value))
      : (m)0;

  /// <summary>
  /// The distance between the orientations at the two parameters, not the arc angle between them.
  /// Parameter order does not change the sign.
  /// </summary>
  public rad RotationFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 0)
  {
    var start = RotationAt(entryPositionParameter);
    var end = RotationAt(exitPositionParameter);
    return start.DistanceTo(end);
  }

  /// <summary>
  /// Only Vector3D points are handled; any other point type yields null.
  /// </summary>
  ISpatialObject0D ISpatialObject1D.Pull(ISpatialObject0D other) =>
    other is not Vector3D v ? null : (ISpatialObject0D)Pull(v);

  /// <summary>
  /// Returns NaN for point types other than Vector3D, so callers must check with double.IsNaN.
  /// </summary>
  double ISpatialObject1D.Reparametrize(ISpatialObject0D other) => other is Vector3D v
    ? Reparametrize(v)
    : double.NaN;

  /// <summary>
  /// Only ICurve instances can be reparametrized; other one-dimensional objects yield null.
  /// </summary>
  ISpatialObject1D ISpatialObject1D.Reparametrize(ISpatialObject1D other) =>
    other is not ICurve other1 ? null : (ISpatialObject1D)Reparametrize(other1);

  #region Static methods for interop

  /// <summary>
  ///   Creates a <see cref="Circle" /> oriented by <see cref="MatrixFrame" />, with <paramref name="radius" />.
  /// </summary>
  /// <param name="frame">
  ///   <see cref="MatrixFrame" /> orienting the
  ///   <see cref="Circle" /> position and direction.
  /// </param>
  /// <param name="radius"> Stretches the <see cref="Circle" />. </param>
  /// <param name="circle"> Output validated inputs for <see cref="Circle" />. </param>
  public static void Create(MatrixFrame frame, Length radius, out Circle circle) =>
    circle = new Circle(frame, (m)radius);

  /// <summary>
  ///   Creates a <see cref="Circle" /> through three <see cref="IPosition" /> (<paramref name="from" />,
  ///   <paramref name="through" />,
  ///   <paramref name="to" />).
  /// </summary>
  /// <param name="from"> <see cref="IPosition" /> of the <see cref="Circle" /> start. </param>
  /// <param name="through"> (Arbitrary) <see cref="IPosition" /> on the <see cref="Circle" />. </param>
  /// <param name="to"> <see cref="IPosition" /> of the <see cref="Circle" /> end. </param>
  /// <param name="circle"> Output validated inputs for <see cref="Circle" />. </param>
  public static void Create(IPosition from, IPosition through, IPosition to, out Circle circle) =>
    circle = new Circle((Vector3D)from, (Vector3D)through, (Vector3D)to);

  /// <summary>
  ///   Retrieves the properties of a <see cref="Circle" />.
  /// </summary>
  /// <param name="circle"> <see cref="Circle" /> to retrieve properties from. </param>
  /// <param name="start"> <see cref="MatrixFrame" /> at start of <see cref="Circle" />. </param>
  /// <param name="end"> <see cref="MatrixFrame" /> at end of <see cref="Circle" />. </param>
  /// <param name="length"> Circumference of the <see cref="Circle" />. </param>
  /// <param name="rotation"> The rotation of the <see cref="Circle" />. </param>
  /// <param name="center">The position of the <see cref="Circle"/> center.</param>
  /// <param name="radius">The radius of the <see cref="Circle"/>.</param>
  public static void GetProperties(Circle circle, out MatrixFrame start, out MatrixFrame end, out Length length,
    out Angle rotation, out IPosition center, out Length radius)
  {
    var startPosition = circle.PositionAtStart;
    var startRotation = new RotationMatrix(circle.RotationAtStart);

    start = new MatrixFrame(startPosition, startRotation);

    var endPosition = circle.PositionAtEnd;
    var endRotation = new RotationMatrix(circle.RotationAtEnd);

    end = new MatrixFrame(endPosition, endRotation);

    length = (Length)circle.Length;

    rotation = (Angle)circle.Rotation;

    center = circle.Center;

    radius = (Length)circle.Radius;
  }

  /// <summary>
  ///   Retrieves the position and orientation of a <see cref="Circle" /> at normalized parameter <paramref name="t" />.
  /// </summary>
  /// <param name="circle"> <see cref="Circle" /> to retrieve position and orientation from. </param>
  /// <param name="t"> Normalized parameter [0..1] to retrieve orientation and position from. </param>
  /// <param name="frame"> Output position and orientation. </param>
  public static void At(Circle circle, double t, out MatrixFrame frame)
  {
    var position = circle.PositionAt(t);
    var rotation = new RotationMatrix(circle.RotationAt(t));

    frame = new MatrixFrame(position, rotation);
  }

  /// <summary>
  ///   Retrieves the position of a <see cref="Circle" /> at <paramref name="length" /> [0..<see cref="Circle.Length" />].
  /// </summary>
  /// <param name="circle"> <see cref="Circle" /> to retrieve position from. </param>
  /// <param name="length">
  ///   Length [0..<see cref="Circle.Length" />] along the <see cref="Circle" />
  ///   to retrieve position from.
  /// </param>
  /// <param name="position"> Output position. </param>
  public static void At(Circle circle, Length length, out IPosition position) =>
    position = circle.PositionAt((m)length);

  /// <summary>
  ///   Retrieves the orientation of a <see cref="Circle" /> at <paramref name="angle" /> [0..<see cref="Circle.Rotation" />].
  /// </summary>
  /// <param name="circle"> <see cref="Circle" /> to retrieve orientation from. </param>
  /// <param name="angle">
  ///   <see cref="Angle" /> [0..<see cref="Circle.Rotation" />] along the <see cref="Circle" />
  ///   to retrieve orientation from.
  /// </param>
  /// <param name="rotation"> Output orientation. </param>
  public static void At(Circle circle, Angle angle, out MatrixFrame rotation)
  {
    // Only the orientation is meaningful here; the position is left at Vector3D.Default, not the
    // point on the circle.
    var position = Vector3D.Default;
    var frame = new RotationMatrix(circle.RotationAt((rad)angle));

    rotation = new MatrixFrame(position, frame);
  }

  public static void At(Circle circle, Length length, out double t) => t = circle.ParameterAt((m)length);

  public static void At(Circle circle, Angle angle, out double t) => t = circle.ParameterAt((rad)angle);

  /// <summary>
  ///   Retrieves the normalized parameter and point closest to <paramref name="point" /> on <see cref="Circle" />
  /// </summary>
  /// <param name="circle"> Point will be closest to this <see cref="Circle" />. </param>
  /// <param name="point"> Point of origin for calculating closest point on the <see cref="Circle" />. </param>
  /// <param name="t"> Normalized parameter [0..1] </param>
  /// <param name="p">Point closest to <paramref name="point"/> on <see cref="Circle"/>.</param>
  public static void Closest(Circle circle, IPosition point, out double t, out IPosition p)
  {
    var v = (Vector3D)point;

    t = circle.Reparametrize(v);
    p = circle.Pull(v);
  }

  #endregion Static methods for interop

  #region Constructors

  public Circle(Circle circle) : this(circle.Frame, circle.Radius, circle.RotationAtStart, circle.RotationAtEnd)
  {
  }

  #endregion Constructors

  #region Properties & Fields

  /// <summary>
  /// Start and end share this single seam point, because a closed circle begins and ends at the
  /// same place.
  /// </summary>
  private Vector3D _seam;

  /// <summary>
  /// A circle is usable only with a valid frame, valid start and end orientations, and a strictly
  /// positive Rotation and Radius.
  /// </summary>
  public bool IsValid => Frame != null && Frame.IsValid && RotationAtStart.IsValid && RotationAtEnd.IsValid &&
                         Rotation > 0 && Radius > 0;

  public bool IsClosed => _isClosed;

  public Vector3D PositionAtStart => _seam;

  public Vector3D PositionAtEnd => _seam;

  private const bool _isClosed = true;

  public Quaternion RotationAtStart { readonly get; private set; }
  public Quaternion RotationAtEnd { readonly get; private set; }

  public m Length { readonly get; private set; }
  /// <summary>
  /// This has no setter, so it keeps whatever value the constructors assign and is never changed
  /// afterwards.
  /// </summary>
  public readonly rad Rotation { get; }

  /// <summary>
  /// Only Frame and Radius are marked DataMember, so the seam, orientations, Length and Rotation
  /// are not serialized.
  /// </summary>
  [DataMember]
  public MatrixFrame Frame { readonly get; private set; }

  public Vector3D Center => Frame.Position;

  [DataMember]
  public m Radius { readonly get; private set; }

  public int ParameterDimensions => _parameterDimensions;

  private const int _parameterDimensions = 1;

  #endregion Properties & Fields

  #region Overrides

  public override string ToString() => "Circle";

  #endregion Overrides

  #region Implementations

  public ICurve Relocate(MatrixFrame reference, MatrixFrame target)
  {
    // The start and end orientations are relocated through frames placed at the seam, so each
    // orientation is carried by the same transform as the circle frame.
    var startFrame =
      new MatrixFrame(PositionAtStart, new RotationMatrix(RotationAtStart))
        .Relocate(reference, target);

    var endFrame =
      new MatrixFrame(PositionAtEnd, new RotationMatrix(RotationAtEnd))
        .Relocate(reference, target);

    return new Circle(
      Frame.Relocate(reference, target),
      Radius,
      new Quaternion(startFrame.Rotation),
      new Quaternion(endFrame.Rotation));
  }

  /// <summary>
  /// Translating is expressed as a relocation from the current frame to a shifted copy of it.
  /// </summary>
  public ICurve Translate(Vector3D vector) => Relocate(Frame, Frame.Translate(vector));

  /// <summary>
  /// Rotates about the Z axis of the given frame by relocating into that frame turned by the angle.
  /// </summary>
  public ICurve Rotate(MatrixFrame frame, rad angle) => Relocate(frame, frame.RotateAroundZ(angle, false));

  /// <summary>
  /// Swaps X and Y and negates all axes, which reverses the direction of travel. Start and end
  /// orientations swap as well, and each is conjugated only when it is valid and transformRotation
  /// is set.
  /// </summary>
  public ICurve Flip(bool transformRotation) =>
    new Circle(
      new MatrixFrame(Frame.Position,
        new RotationMatrix(-Frame.Rotation.Y, -Frame.Rotation.X, -Frame.Rotation.Z, true)),
      Radius,
      RotationAtEnd.IsValid && transformRotation
        ? RotationAtEnd.Conjugate(true)
        : RotationAtEnd,
      RotationAtStart.IsValid && transformRotation
        ? RotationAtStart.Conjugate(true)
        : RotationAtStart);

  /// <summary>
  /// Compares only stored state. Length and Rotation take no part, so two circles that differ only
  /// in those compare equal.
  /// </summary>
  public bool Equals(Circle other) =>
    Equals(Frame, other.Frame) && _seam.Equals(other._seam) && Radius.Equals(other.Radius) &&
    RotationAtStart.Equals(other.RotationAtStart) && RotationAtEnd.Equals(other.RotationAtEnd);

  public override bool Equals(object obj) => obj is Circle circle && Equals(circle);

  /// <summary>
  /// Combines the same members Equals uses, with a null Frame hashing as zero. The 397 multiplier
  /// spreads the bits, and unchecked lets overflow wrap around.
  /// </summary>
  public override int GetHashCode()
  {
    unchecked
    {
      var hashCode = Frame?.GetHashCode() ?? 0;
      hashCode = (hashCode * 397) ^ _seam.GetHashCode();
      hashCode = (hashCode * 397) ^ Radius.GetHashCode();
      hashCode = (hashCode * 397) ^ RotationAtStart.GetHashCode();
      hashCode = (hashCode * 397) ^ RotationAtEnd.GetHashCode();

      return hashCode;
    }
  }

  #endregion Implementations

  #region Intersections

  public IEnumerable<Intersection> Intersect(Circle circle)
  {
    var algo = new CircleCircleIntersection(this, circle);
    var thisCircle = this;

    return algo.Intersections.Select(p => (Vector3D)p.Result).Select(p =>
    {
      // Each point carries the pool's linear precision, so later comparisons treat points within
      // that distance as the same.
      var position = new Intersection.Point(p, GeometricaDataPool.Tolerance.LinearPrecision);
      return new Intersection(position, thisCircle, circle);
    });
  }

  /// <summary>
  /// The arc computes the intersection, and the events are inverted so this circle is reported as
  /// the first participant.
  /// </summary>
  public IEnumerable<Intersection> Intersect(Arc arc) => arc.Intersect(this).Select(i => i.InvertEvents());

  public IEnumerable<Intersection> Intersect(Line line) => IntersectSegment(line);

  /// <summary>
  /// Intersects the circle frame with the given frame, then intersects the circle with each
  /// resulting line. Parallel frames yield nothing.
  /// </summary>
  public IEnumerable<Intersection> Intersect(MatrixFrame frame)
  {
    foreach (var frameIntersection in Frame.Intersect(frame))
      foreach (var intersection in Intersect((Line)frameIntersection.Result))
        yield return intersection;
  }

  #endregion
}
