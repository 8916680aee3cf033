/*
 * Models an axis-aligned box by its Minimum and Maximum corners, with Center, Extents and a cached
 * array of eight corners derived from those two bounds. The constructors shown reorder or offset
 * their inputs and then delegate to a six-coordinate form. The static CreateBoundingBox overloads
 * reduce points, mesh vertices, a single face or a transformed box to the tightest enclosing box.
 * Contain grows a box in place and then calls UpdateComputedProperties so the derived values stay
 * in step with the bounds. Equality and hashing look only at Minimum and Maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR;
using RENDALOR.Numerics;
using RENDALOR.Spatial.Curves;
using RENDALOR.Spatial.Intersections;
using RENDALOR.Units.Length;

namespace RENDALOR.Spatial
{
  public partial class AxisAlignedBox : IEquatable<AxisAlignedBox>, ICloneable<AxisAlignedBox>, IIntersectable<Line>
  {
    /// <summary>
    /// Corner cache filled by UpdateComputedProperties; while it is null, GetCorner computes each
    /// corner on demand instead.
    /// </summary>
    private Vector3D[] _corners;

    /// <summary>
    /// A degenerate box collapsed to a point at the origin, since every size is 0.
    /// </summary>
    public static readonly AxisAlignedBox Zero = new AxisAlignedBox(0.0);

    public static readonly AxisAlignedBox UnitPositive = new AxisAlignedBox(1.0);

    public Vector3D Minimum { get; private set; }

    public Vector3D Maximum { get; private set; }

    public Vector3D Center { get; private set; }

    public Vector3D Extents { get; private set; }

    public AxisAlignedBox(double cubeSize)
      : this(0.0, 0.0, 0.0, cubeSize, cubeSize, cubeSize)
    {
    }

    public AxisAlignedBox(double width, double height, double depth)
      : this(0.0, 0.0, 0.0, width, height, depth)
    {
    }

    /// <summary>
    /// Taking the per-axis Min and Max lets the corners arrive in any order; for example (2,0,5)
    /// and (1,3,4) give Minimum (1,0,4) and Maximum (2,3,5).
    /// </summary>
    public AxisAlignedBox(Vector3D minimum, Vector3D maximum)
      : this(Math.Min(minimum.X, maximum.X), Math.Min(minimum.Y, maximum.Y), Math.Min(minimum.Z, maximum.Z), Math.Max(minimum.X, maximum.X), Math.Max(minimum.Y, maximum.Y), Math.Max(minimum.Z, maximum.Z))
    {
    }

    public AxisAlignedBox(Vector3D center, double width, double height, double depth)
      : this(width, height, depth)
    {
      // The box is first built at the origin and then moved by center minus half of each size; for
      // center X 10 and width 4, the X offset is 8.
      Translate(new Vector3D(center.X - 0.5 * width, center.Y - 0.5 * height, center.Z - 0.5 * depth));
    }

    protected AxisAlignedBox(AxisAlignedBox clonee)
      : this(clonee.Minimum, clonee.Maximum)
    {
    }

    public static AxisAlignedBox CreateBoundingBox(params Vector3D[] points)
    {
      // Null input yields null rather than an exception.
      if (points == null)
      {
        return null;
      }

      if (points.Length == 0)
      {
        // A clone is returned so that a caller who later grows the result with Contain does not
        // change the shared Zero instance.
        return Zero.Clone();
      }

      // Both minimum and maximum are seeded from the first point, and the loop skips it; a single
      // point therefore gives a zero-size box at that point.
      double minX = points[0].X;
      double minY = points[0].Y;
      double minZ = points[0].Z;
      double maxX = minX;
      double maxY = points[0].Y;
      double maxZ = points[0].Z;
      foreach (Vector3D point in points.Skip(1))
      {
        if (point.X < minX)
        {
          minX = point.X;
        }

        if (point.Y < minY)
        {
          minY = point.Y;
        }

        if (point.Z < minZ)
        {
          minZ = point.Z;
        }

        if (point.X > maxX)
        {
          maxX = point.X;
        }

        if (point.Y > maxY)
        {
          maxY = point.Y;
        }

        if (point.Z > maxZ)
        {
          maxZ = point.Z;
        }
      }

      return new AxisAlignedBox(minX, minY, minZ, maxX, maxY, maxZ);
    }

    public static AxisAlignedBox CreateBoundingBox(Mesh mesh)
    {
      return CreateBoundingBox(mesh.Vertices.Vertices);
    }

    public static AxisAlignedBox CreateBoundingBox(Mesh mesh, MeshFace face)
    {
      return CreateBoundingBox(mesh.Vertices[face.A], mesh.Vertices[face.B], mesh.Vertices[face.C]);
    }

    public static AxisAlignedBox CreateBoundingBox(Mesh mesh, int faceIndex)
    {
      return CreateBoundingBox(mesh, mesh.Faces[faceIndex]);
    }

    public static AxisAlignedBox CreateBoundingBox(AxisAlignedBox box, MatrixFrame transformation)
    {
      // With no transformation, the result is an unchanged copy of the box.
      if (transformation == null)
      {
        return box.Clone();
      }

      // All eight corners are transformed and re-boxed, because under rotation any corner can
      // become an extreme; the result can be larger than the original box.
      var corners = new Vector3D[8];
      for (int i = 0; i < 8; i++)
      {
        corners[i] = box.GetCorner(i).Transform(transformation);
      }

      return CreateBoundingBox(corners);
    }

    public void Contain(Vector3D point)
    {
      // Each bound only ever moves outward, so a box never shrinks here.
      Minimum = new Vector3D(Math.Min(Minimum.X, point.X), Math.Min(Minimum.Y, point.Y), Math.Min(Minimum.Z, point.Z));
      Maximum = new Vector3D(Math.Max(Maximum.X, point.X), Math.Max(Maximum.Y, point.Y), Math.Max(Maximum.Z, point.Z));
      UpdateComputedProperties();
    }

    public void Contain(AxisAlignedBox box)
    {
      Minimum = new Vector3D(Math.Min(Minimum.X, box.Minimum.X), Math.Min(Minimum.Y, box.Minimum.Y), Math.Min(Minimum.Z, box.Minimum.Z));
      Maximum = new Vector3D(Math.Max(Maximum.X, box.Maximum.X), Math.Max(Maximum.Y, box.Maximum.Y), Math.Max(Maximum.Z, box.Maximum.Z));
      UpdateComputedProperties();
    }

    public bool Contains(Vector3D point)
    {
      // Every comparison is inclusive, so a point lying exactly on a face counts as contained.
      if (Minimum.X <= point.X && Maximum.X >= point.X && Minimum.Y <= point.Y && Maximum.Y >= point.Y && Minimum.Z <= point.Z)
      {
        return Maximum.Z >= point.Z;
      }

      return false;
    }

    public bool Intersects(AxisAlignedBox box)
    {
      // Strict comparisons mean that boxes which only touch at a face, edge or corner do not
      // intersect; a null box gives false.
      if (box != null && box.Maximum.X > Minimum.X && box.Minimum.X < Maximum.X && box.Maximum.Y > Minimum.Y && box.Minimum.Y < Maximum.Y && box.Maximum.Z > Minimum.Z)
      {
        return box.Minimum.Z < Maximum.Z;
      }

      return false;
    }

    public IEnumerable<Intersection> Intersect(Line other)
    {
      // The single result of DoClipping is wrapped as a one-element sequence.
      yield return DoClipping(ref other);
    }

    /// <summary>
    /// One slab step of parametric line clipping that narrows [t0, t1]: a positive denom can raise
    /// t0 and a negative one can lower t1. For example, with denom 2, numer 1 and the range [0, 1],
    /// the test 1 - 2 = -1 passes and t0 becomes 0.5.
    /// </summary>
    private static bool Clip(double denom, double numer, ref double t0, ref double t1)
    {
      if (denom > 0.0)
      {
        // The step is rejected only when numer/denom exceeds t1 by more than the tolerance, so
        // near-grazing lines are kept.
        if (numer - denom * t1 > Length.DefaultEpsilon)
        {
          return false;
        }

        if (numer > denom * t0)
        {
          t0 = numer / denom;
        }

        return true;
      }

      // A zero (or NaN) denom means the line runs parallel to this slab; it is kept only when
      // numer is not positive.
      if (!(denom < 0.0))
      {
        return numer <= 0.0;
      }

      // Because denom is negative, this condition means numer/denom lies below t0 by more than the
      // tolerance.
      if (numer - denom * t0 > Length.DefaultEpsilon)
      {
        return false;
      }

      if (numer > denom * t1)
      {
        t1 = numer / denom;
      }

      return true;
    }

    public double Distance(Vector3D point)
    {
      return Math.Sqrt(DistanceSquared(point));
    }

    public double DistanceSquared(Vector3D point)
    {
      double dx;
      // Each axis contributes its gap to the nearer face and 0 when inside that span; for a box
      // spanning X 0..2, a point at X 5 gives dx 3.
      if (point.X >= Minimum.X)
      {
        dx = point.X > Maximum.X ? point.X - Maximum.X : 0.0;
      }
      else
      {
        dx = Minimum.X - point.X;
      }

      double dy = ((point.Y < Minimum.Y) ? (Minimum.Y - point.Y) : ((point.Y > Maximum.Y) ? (point.Y - Maximum.Y) : 0.0));
      double dz = ((point.Z < Minimum.Z) ? (Minimum.Z - point.Z) : ((point.Z > Maximum.Z) ? (point.Z - Maximum.Z) : 0.0));
      return dx * dx + dy * dy + dz * dz;
    }

    public double DistanceSquared(AxisAlignedBox other)
    {
      // This expression equals twice the gap between the boxes: twice the center distance minus
      // the two full widths. For X 0..2 and 5..6 it is |11 - 2| - 3 = 6, and the 0.25 factor later
      // turns 36 into the squared gap 9.
      double dx = Math.Abs(other.Minimum.X + other.Maximum.X - (Minimum.X + Maximum.X)) - (Maximum.X - Minimum.X + (other.Maximum.X - other.Minimum.X));
      double dy = Math.Abs(other.Minimum.Y + other.Maximum.Y - (Minimum.Y + Maximum.Y)) - (Maximum.Y - Minimum.Y + (other.Maximum.Y - other.Minimum.Y));
      double dz = Math.Abs(other.Minimum.Z + other.Maximum.Z - (Minimum.Z + Maximum.Z)) - (Maximum.Z - Minimum.Z + (other.Maximum.Z - other.Minimum.Z));
      if (dx < 0.0)
      {
        dx = 0.0;
      }

      if (dy < 0.0)
      {
        dy = 0.0;
      }

      if (dz < 0.0)
      {
        dz = 0.0;
      }

      return 0.25 * (dx * dx + dy * dy + dz * dz);
    }

    public Vector3D ClosestPoint(Vector3D point, bool volumetric = true)
    {
      // Clamping yields the nearest point of the solid box, and an inside point stays where it is.
      var clampedPoint = new Vector3D(point.X.Clamp(Minimum.X, Maximum.X), point.Y.Clamp(Minimum.Y, Maximum.Y), point.Z.Clamp(Minimum.Z, Maximum.Z));
      var nearestDistance = double.MaxValue;
      var nearestFaceValue = 0.0;
      var nearestFace = 0;
      // Face codes are 2i for Maximum and 2i+1 for Minimum on axis i. Strict < keeps the first
      // face found on ties, so X is preferred over Y and Y over Z, and the maximum face over the
      // minimum one.
      for (var i = 0; i < 3; i++)
      {
        var clamped = clampedPoint[i];
        var faceValue = Maximum[i];
        var distance = Math.Abs(faceValue - clamped);
        if (distance < nearestDistance)
        {
          nearestDistance = distance;
          nearestFaceValue = faceValue;
          nearestFace = i * 2;
        }

        faceValue = Minimum[i];
        distance = Math.Abs(faceValue - clamped);
        if (distance < nearestDistance)
        {
          nearestDistance = distance;
          nearestFaceValue = faceValue;
          nearestFace = i * 2 + 1;
        }
      }

      if (volumetric)
      {
        return clampedPoint;
      }

      // Codes 0 and 1 snap X, 4 and 5 snap Z, and the rest snap Y. For a box spanning 0..10 and
      // point (1,5,5), the face is code 1 and the result is (0,5,5).
      if (nearestFace < 2)
      {
        return new Vector3D(nearestFaceValue, clampedPoint.Y, clampedPoint.Z);
      }

      if (nearestFace >= 4)
      {
        return new Vector3D(clampedPoint.X, clampedPoint.Y, nearestFaceValue);
      }

      return new Vector3D(clampedPoint.X, nearestFaceValue, clampedPoint.Z);
    }

    public Vector3D GetCorner(int index)
    {
      return _corners?[index] ?? CalculateCorner(index);
    }

    private Vector3D CalculateCorner(int index)
    {
      // Indices 0 to 3 walk the minimum-Z face in the order (min,min), (max,min), (max,max),
      // (min,max) in X and Y; indices 4 to 7 repeat that order at maximum Z.
      double x = (((index & 1) != 0 ^ (index & 2) != 0) ? Maximum.X : Minimum.X);
      double y = ((index / 2 % 2 == 0) ? Minimum.Y : Maximum.Y);
      double z = ((index < 4) ? Minimum.Z : Maximum.Z);
      return new Vector3D(x, y, z);
    }

    private void UpdateComputedProperties()
    {
      // Center is the midpoint of the bounds and Extents is half the size along each axis.
      Center = new Vector3D(0.5 * (Minimum.X + Maximum.X), 0.5 * (Minimum.Y + Maximum.Y), 0.5 * (Minimum.Z + Maximum.Z));
      Extents = new Vector3D((Maximum.X - Minimum.X) * 0.5, (Maximum.Y - Minimum.Y) * 0.5, (Maximum.Z - Minimum.Z) * 0.5);
      _corners = new Vector3D[8];
      for (var i = 0; i < 8; i++)
      {
        _corners[i] = CalculateCorner(i);
      }
    }

    public AxisAlignedBox Clone()
    {
      // Copies go through the normalizing constructor using this box's bounds.
      return new AxisAlignedBox(this);
    }

    public bool Equals(AxisAlignedBox other)
    {
      if ((object)other == null)
      {
        return false;
      }

      if ((object)this == (object)other)
      {
        return true;
      }

      if (!Minimum.Equals(other.Minimum))
      {
        return false;
      }

      return Maximum.Equals(other.Maximum);
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as AxisAlignedBox);
    }

    public override int GetHashCode()
    {
      // Equal boxes have equal bounds, so they hash alike, which keeps this consistent with
      // Equals.
      return Minimum.GetHashCode() * 397 ^ Maximum.GetHashCode();
    }
  }
}
