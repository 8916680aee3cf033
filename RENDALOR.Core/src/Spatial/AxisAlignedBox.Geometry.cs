using RENDALOR.Spatial.Curves;
using RENDALOR.Spatial.Intersections;

namespace RENDALOR.Spatial
{
  public partial class AxisAlignedBox
  {
    public AxisAlignedBox(double minimumX, double minimumY, double minimumZ, double maximumX, double maximumY, double maximumZ)
    {
      Minimum = new Vector3D(minimumX, minimumY, minimumZ);
      Maximum = new Vector3D(maximumX, maximumY, maximumZ);
      UpdateComputedProperties();
    }

    /// <summary>
    /// Moves the box by <paramref name="vector"/>.
    /// </summary>
    public void Translate(Vector3D vector)
    {
      Minimum += vector;
      Maximum += vector;
      UpdateComputedProperties();
    }

    /// <summary>
    /// Clips the segment against the six slab planes of the box (Liang-Barsky). Gives the part of the segment
    /// inside the box, a point when it only touches, or null when it misses.
    /// </summary>
    private Intersection DoClipping(ref Line line)
    {
      var start = line.PositionAtStart;
      var span = line.Span;
      double t0 = 0.0, t1 = 1.0;

      if (!(Clip(span.X, Minimum.X - start.X, ref t0, ref t1) && Clip(-span.X, start.X - Maximum.X, ref t0, ref t1) &&
            Clip(span.Y, Minimum.Y - start.Y, ref t0, ref t1) && Clip(-span.Y, start.Y - Maximum.Y, ref t0, ref t1) &&
            Clip(span.Z, Minimum.Z - start.Z, ref t0, ref t1) && Clip(-span.Z, start.Z - Maximum.Z, ref t0, ref t1)) ||
          t0 > t1)
      {
        return null;
      }

      var entry = start + span * t0;
      var exit = start + span * t1;

      return entry.Equals(exit) ? new Intersection(entry) : new Intersection(new Line(entry, exit));
    }
  }
}
