using System;
using System.Collections.Generic;
using RENDALOR.Spatial.Intersections;
using RENDALOR.Numerics;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;

namespace RENDALOR.Spatial.Curves;

public partial struct Circle
{
  /// <summary>
  /// A circle in the XY plane of <paramref name="frame"/>, centred on its origin. Parameter 0 (the seam) lies on
  /// the frame's X axis and the circle turns towards its Y axis. Both orientations are the identity.
  /// </summary>
  public Circle(MatrixFrame frame, m radius) : this(frame, radius, Quaternion.Unit, Quaternion.Unit)
  {
  }

  public Circle(MatrixFrame frame, m radius, Quaternion rotationAtStart, Quaternion rotationAtEnd)
  {
    Frame = frame;
    Radius = radius;
    RotationAtStart = rotationAtStart;
    RotationAtEnd = rotationAtEnd;
    Length = (m)(TwoPi.Value * radius.Value);
    Rotation = TwoPi;
    _seam = frame.Position + frame.Rotation.X * radius.Value;
  }

  /// <summary>
  /// The circle through three points. The seam is at <paramref name="from"/> and the circle turns from it through
  /// <paramref name="through"/> towards <paramref name="to"/>. Collinear points give an invalid circle.
  /// </summary>
  public Circle(Vector3D from, Vector3D through, Vector3D to) : this(FrameThrough(from, through, to, out var radius), radius)
  {
  }

  private static MatrixFrame FrameThrough(Vector3D from, Vector3D through, Vector3D to, out m radius)
  {
    // Circumcentre of the triangle from, through, to.
    var a = from - to;
    var b = through - to;
    var normal = Vector3D.CrossProduct(a, b);
    var denominator = 2 * normal.SquaredNorm;
    var center = to + Vector3D.CrossProduct(b * a.SquaredNorm - a * b.SquaredNorm, normal) / denominator;

    radius = (m)new Vector3D(center, from).Magnitude;

    var xAxis = new Vector3D(center, from).Normalize();
    // from → through → to runs counter-clockwise about the normal of (from - to) × (through - to).
    var zAxis = normal.Normalize();

    return new MatrixFrame(center, xAxis, Vector3D.CrossProduct(zAxis, xAxis), zAxis, true);
  }

  /// <summary>
  /// The position at the parameter, 0 to 1 going once round from the seam.
  /// </summary>
  public Vector3D PositionAt(double parameter)
  {
    var angle = parameter * TwoPi.Value;

    return Frame.Position + (Frame.Rotation.X * Math.Cos(angle) + Frame.Rotation.Y * Math.Sin(angle)) * Radius.Value;
  }

  /// <summary>
  /// The unit tangent at the parameter, in the direction of travel.
  /// </summary>
  public Vector3D TangentAt(double parameter)
  {
    var angle = parameter * TwoPi.Value;

    return Frame.Rotation.Y * Math.Cos(angle) - Frame.Rotation.X * Math.Sin(angle);
  }

  /// <summary>
  /// The parameter in [0, 1) of the point of the circle closest to <paramref name="point"/>, from the angle of its
  /// projection on the circle plane. The centre itself gives 0.
  /// </summary>
  public double Reparametrize(Vector3D point)
  {
    var local = point - Frame.Position;
    var angle = Math.Atan2(Vector3D.DotProduct(local, Frame.Rotation.Y), Vector3D.DotProduct(local, Frame.Rotation.X));

    if (angle < 0) angle += TwoPi.Value;

    return angle / TwoPi.Value;
  }

  /// <summary>
  /// The point of the circle closest to <paramref name="point"/>.
  /// </summary>
  public Vector3D Pull(Vector3D point) => PositionAt(Reparametrize(point));

  /// <summary>
  /// Points where the segment meets the circle: where it crosses the circle plane on the circle, or, for a segment
  /// lying in the plane, where it cuts the circle.
  /// </summary>
  private IEnumerable<Intersection> IntersectSegment(Line line)
  {
    var tolerance = Units.Length.Length.DefaultEpsilon;
    var normal = Frame.Rotation.Z;
    var start = line.PositionAtStart;
    var span = line.Span;
    var across = Vector3D.DotProduct(normal, span);
    var height = Vector3D.DotProduct(normal, start - Center);
    var parameters = new List<double>();

    if (Math.Abs(across) > 1e-12)
    {
      var t = -height / across;
      if (Math.Abs(start.Interpolate(line.PositionAtEnd, t).DistanceTo(Center).Value - Radius.Value) < tolerance)
        parameters.Add(t);
    }
    else if (Math.Abs(height) < tolerance)
    {
      // |start + t·span - center|² = r²
      var offset = start - Center;
      var a = span.SquaredNorm;
      var b = 2 * Vector3D.DotProduct(offset, span);
      var c = offset.SquaredNorm - Radius.Value * Radius.Value;
      var discriminant = b * b - 4 * a * c;

      if (a > 0 && discriminant >= 0)
      {
        var root = Math.Sqrt(discriminant);
        parameters.Add((-b - root) / (2 * a));
        if (root > 0) parameters.Add((-b + root) / (2 * a));
      }
    }

    foreach (var t in parameters)
      if (t >= -tolerance && t <= 1 + tolerance)
        yield return new Intersection(start + span * t);
  }
}
