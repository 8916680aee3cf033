using System;
using System.Collections.Generic;
using RENDALOR.Spatial.Curves;

namespace RENDALOR.Spatial.Intersections
{
    /// <summary>
    /// Tolerances shared by the intersection algorithms.
    /// </summary>
    public static class GeometricaDataPool
    {
        public static class Tolerance
        {
            /// <summary>
            /// Distance below which two points are the same, in metres.
            /// </summary>
            public static double LinearPrecision => Units.Length.Length.DefaultEpsilon;
        }
    }

    /// <summary>
    /// Points where two circles meet: in the common plane for coplanar circles, else where the first circle crosses
    /// the plane of the second and the crossing lies on the second. Coincident circles give no points.
    /// </summary>
    public class CircleCircleIntersection
    {
        public CircleCircleIntersection(Circle first, Circle second)
        {
            var tolerance = GeometricaDataPool.Tolerance.LinearPrecision;
            var points = new List<Vector3D>();
            var normal = second.Frame.Rotation.Z;
            var centerOffset = first.Center - second.Center;
            var r1 = first.Radius.Value;
            var r2 = second.Radius.Value;

            if (Vector3D.CrossProduct(first.Frame.Rotation.Z, normal).Magnitude < tolerance)
            {
                // Parallel planes: only coplanar circles can meet.
                if (Math.Abs(Vector3D.DotProduct(centerOffset, normal)) < tolerance)
                {
                    var d = centerOffset.Magnitude;

                    if (d > tolerance && d <= r1 + r2 + tolerance && d >= Math.Abs(r1 - r2) - tolerance)
                    {
                        var towards = (second.Center - first.Center) / d;
                        var a = (r1 * r1 - r2 * r2 + d * d) / (2 * d);
                        var h = Math.Sqrt(Math.Max(0, r1 * r1 - a * a));
                        var middle = first.Center + towards * a;
                        var across = Vector3D.CrossProduct(normal, towards);

                        points.Add(middle + across * h);
                        if (h > tolerance) points.Add(middle - across * h);
                    }
                }
            }
            else
            {
                // a·cosθ + b·sinθ = c where the first circle crosses the second plane.
                var a = r1 * Vector3D.DotProduct(normal, first.Frame.Rotation.X);
                var b = r1 * Vector3D.DotProduct(normal, first.Frame.Rotation.Y);
                var c = -Vector3D.DotProduct(normal, centerOffset);
                var amplitude = Math.Sqrt(a * a + b * b);

                if (amplitude > 0 && Math.Abs(c) <= amplitude + tolerance)
                {
                    var phase = Math.Atan2(b, a);
                    var spread = Math.Acos(Math.Max(-1, Math.Min(1, c / amplitude)));

                    foreach (var angle in spread > 1e-12 ? new[] { phase + spread, phase - spread } : new[] { phase })
                    {
                        var point = first.PositionAt(angle / (2 * Math.PI));

                        if (Math.Abs(point.DistanceTo(second.Center).Value - r2) < tolerance)
                            points.Add(point);
                    }
                }
            }

            foreach (var point in points)
                Intersections.Add(new Intersection(point));
        }

        public List<Intersection> Intersections { get; } = new List<Intersection>();
    }
}
