/*
 * Turns a Rhino curve into a list of motion targets and supplies the curve geometry helpers behind
 * that conversion. GetTargets first rationalizes the curve: Discretize keeps lines, keeps or
 * splits arcs, and replaces free-form spans either by polylines or, through GetSplineSections,
 * RecursiveSolveBiArc and SolveBiArc, by chains of tangent arc pairs. The rationalized trace is
 * then broken into segments by RecursiveExplode and Explode. Each segment yields start, end and
 * arc-middle frames that can be aligned to a guide and are expressed relative to a reference
 * frame. A separate check, IsContinuous, compares two curves' ends for gap, tangent angle and
 * shared plane.
 */
using RENDALOR.Alerts;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using MathNet.Numerics;
using Rhino.Geometry;
using Mesh = Rhino.Geometry.Mesh;
using Rhino.Geometry.Intersect;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers
{
    /// <summary>
    /// Several helpers read tolerances from Rhino.RhinoDoc.ActiveDoc, so Join, GetSplineSections,
    /// Rationalize and Explode (after its first step) need an active Rhino document.
    /// </summary>
    public static class CurveHelpers
    {
        /// <summary>
        /// Non-extension wrapper around IsContinuous that hands every partial result back through
        /// out parameters; the tolerances are passed through unchanged.
        /// </summary>
        public static void AreCurvesContinuous(
            Curve a,
            Curve b,
            [Default(0.0001)] Length position,
            [Default(null)] Angle tangency,
            [Default(null)] Angle planarity,
            out bool isContinuous,
            out bool isPositionContinuous,
            out bool isTangencyContinuous,
            out bool isCoplanar)
        {
            isContinuous = a.IsContinuous(
                b,
                out isPositionContinuous,
                out isTangencyContinuous,
                out isCoplanar,
                position,
                tangency,
                planarity);
        }

        /// <summary>
        /// Checks whether two curves can be read as one continuous path by comparing their ends.
        /// Any pairing of ends counts, so the curves may meet start to start, end to end or in
        /// either end-to-start order. Each of the three tests passes when its tolerance is null,
        /// and the return value is true only when all three pass.
        /// </summary>
        public static bool IsContinuous(this Curve curve,
                                        Curve other,
                                        out bool isPositionContinuous,
                                        out bool isTangencyContinuous,
                                        out bool isCoplanar,
                                        Length positionTolerance = null,
                                        Angle tangencyTolerance = null,
                                        Angle planarityTolerance = null)
        {
            #region Preconditioning
            Point3d
                originA = curve.PointAtStart,
                endA = curve.PointAtEnd,
                originB = other.PointAtStart,
                endB = other.PointAtEnd;

            // Distances for the pairs start-start, start-end, end-start and end-end; index i here
            // matches index i in domainA and domainB, so the tangent test can look up the
            // parameters of the same pair.
            var distances = new List<double>
            {
                originA.DistanceTo(originB),
                originA.DistanceTo(endB),
                endA.DistanceTo(originB),
                endA.DistanceTo(endB)
            };

            // Parameters of the ends used by each pair: A's start twice and then its end twice,
            // while B alternates between start and end.
            double[] domainA, domainB;
            domainA = new double[4]
            {
                curve.Domain.T0,
                curve.Domain.T0,
                curve.Domain.T1,
                curve.Domain.T1
            };
            domainB = new double[4]
            {
                other.Domain.T0,
                other.Domain.T1,
                other.Domain.T0,
                other.Domain.T1
            };

            // The nearest pair of ends stands for the place where the curves meet.
            double minDistance = distances.Min();

            // Example: ends 0.00005 apart with a 0.0001 tolerance give true; with a null tolerance
            // the gap is not checked at all.
            isPositionContinuous = (positionTolerance is null
                                    || minDistance <= RENDALOR.Runtime.Converters.Converter<Length, double>.From(positionTolerance));

            // Without a tangency tolerance, tangency is treated as met. When there is one, the
            // nearest pair of ends decides it.
            isTangencyContinuous = (tangencyTolerance is null);

            double angle;
            if (!isTangencyContinuous)
            {
                // Pairs are tried in list order and the loop stops at the first one that decides
                // the result, which at the latest is the first pair whose distance equals
                // minDistance.
                for (int i = 0; i < distances.Count; i++)
                {
                    angle = Math.Abs(Vector3d.VectorAngle(
                        curve.TangentAt(domainA[i]),
                        other.TangentAt(domainB[i])));

                    if (angle > Math.PI)
                    {
                        angle = (2 * Math.PI) - angle;
                    }

                    // Opposed tangents count as tangent for any pair, nearest or not. When two
                    // curves meet start to start or end to end and continue smoothly, their
                    // tangents are opposed in exactly this way.
                    if (Precision.AlmostEqual(angle, Math.PI))
                    {
                        isTangencyContinuous = true;
                        break;
                    }
                    else if (Precision.AlmostEqual(distances[i], minDistance, double.Epsilon))
                    {
                        if (angle > RENDALOR.Runtime.Converters.Converter<Angle, double>.From(tangencyTolerance))
                        {
                            isTangencyContinuous = false;
                            break;
                        }

                        isTangencyContinuous = true;
                        break;
                    }
                }
            }

            // Both curves must lie in a plane, and the normals of those planes must be parallel or
            // opposed within the angle tolerance; the offset between the planes is not compared.
            if (!(planarityTolerance is null))
            {
                if (curve.TryGetPlane(out var planeA)
                    && other.TryGetPlane(out var planeB))
                {
                    Vector3d normalA = planeA.ZAxis;
                    // IsParallelTo gives 1 for parallel and -1 for opposed vectors, so the
                    // absolute value accepts either orientation of the normal.
                    isCoplanar = Math.Abs(normalA.IsParallelTo(planeB.ZAxis,
                                            RENDALOR.Runtime.Converters.Converter<Angle, double>.From(planarityTolerance.Value))) == 1;
                }
                else
                {
                    // Once a planarity tolerance is given, a curve with no plane fails the
                    // coplanarity test.
                    isCoplanar = false;
                }
            }
            else
            {
                isCoplanar = true;
            }

            #endregion

            return isPositionContinuous
                && isTangencyContinuous
                && isCoplanar;
        }

        /// <summary>
        /// Builds the motion targets for a curve. The curve is rationalized into lines and arcs and
        /// exploded into segments. Each segment adds a target at its end; the first segment also
        /// adds a start target, and arcs add a middle waypoint. With both entry and exit given,
        /// orientation turns from entry to exit in proportion to the length travelled; otherwise
        /// the planes face down the world Z axis. The out trace receives the rationalized curve,
        /// and a null curve returns null.
        /// </summary>
        public static List<Target> GetTargets(
            this Curve curve,
            CurveDiscretization discretization,
            double resolution,
            Plane? entry,
            Plane? exit,
            out Curve trace,
            GeometryBase guide = null,
            Axis orientedAxis = Axis.Z,
            bool flip = false,
            Reference reference = null,
            bool inWorld = true,
            string name = "Curve")
        {
            trace = null;

            if (curve is null)
            {
                return null;
            }

            // Resolution below Length.DefaultEpsilon is raised to it, so Rationalize is not handed
            // a zero or negative tolerance from here.
            if (resolution < Length.DefaultEpsilon)
            {
                resolution = Length.DefaultEpsilon;
            }

            // Rationalize throws an alert for an invalid curve or when no discretized result can
            // be built.
            trace = curve.Rationalize(discretization, resolution);

            if (reference is null)
            {
                // Without a reference, targets are expressed relative to the root of the current
                // session's object graph.
                reference = (Reference)Session.Current.ObjectGraph.Root;
            }

            // Stays identity when the reference sits at world XY or has no valid location, so the
            // planes are then used as they are.
            Transform worldToOriginPosition = Transform.Identity;
            Plane originPositionInWorld = RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.From(reference.LocationInWorld(true));

            if (originPositionInWorld.IsValid
                && originPositionInWorld != Plane.Unset
                && originPositionInWorld != Plane.WorldXY)
            {
                // Maps world coordinates into the reference frame. Each target plane passes
                // through this mapping before it is stored, so stored frames are relative to the
                // reference.
                worldToOriginPosition = Transform.PlaneToPlane(originPositionInWorld, Plane.WorldXY);

                // With inWorld false, the curve is taken as given in reference coordinates and is
                // first moved out to its place in the world, so the later mapping back returns
                // those original coordinates.
                if (!inWorld)
                {
                    trace.Transform(Transform.PlaneToPlane(Plane.WorldXY, originPositionInWorld));
                }
            }

            List<Target> result = new List<Target>();

            Curve current;
            Quaternion q;
            // isSeedBound needs both entry and exit planes; a single one is ignored.
            bool isSeedBound = entry.HasValue && exit.HasValue,
                isUsingSurfaceGuide;
            double secondaryRotationIncrement;
            Vector3d axis;
            isUsingSurfaceGuide = (guide != null) && (guide.IsValid);

            if (isSeedBound)
            {
                // The rotation that takes the entry plane to the exit plane, as one angle about
                // one axis; this total angle is spread over the curve by length.
                q = Quaternion.Rotation(entry.Value, exit.Value);
                q.GetRotation(out secondaryRotationIncrement, out axis);
            }
            else
            {
                secondaryRotationIncrement = 0.0;
                axis = Vector3d.Zero;
            }

            // totalLength is the summed length of all segments, and lengthBefore tracks the length
            // already passed, so each segment knows where its share of the rotation starts.
            List<Curve> segments = trace.RecursiveExplode();
            int count = 0;
            double totalLength = segments.Sum(s => s.GetLength()),
                lengthBefore = 0.0;

            while (count < segments.Count)
            {
                current = segments[count];

                // start is built only for the first segment, because every later segment starts
                // where the previous one ended; middle is built only for arcs.
                Plane
                    start = Plane.Unset,
                    middle = Plane.Unset,
                    end;

                // With the domain normalized to [0, 1], parameter 0.5 is the middle of the segment
                // and rotation grows linearly along it. Each segment continues the rotation from
                // where the previous one ended, in proportion to its length.
                current.Normalize(0.0, 1.0);

                double segmentLength = current.GetLength();
                Plane segmentEntry = Plane.Unset;
                double segmentAngle = 0.0;

                // Example: with total length 100 and total rotation 90°, a segment 25 long that
                // starts after 50 has its segmentEntry turned 45° and a segmentAngle of 22.5°, so
                // its planes run from 45° to 67.5°.
                if (isSeedBound)
                {
                    segmentEntry = entry.Value;
                    segmentEntry.Rotate(secondaryRotationIncrement * lengthBefore / totalLength, axis, segmentEntry.Origin);
                    segmentAngle = secondaryRotationIncrement * segmentLength / totalLength;
                }

                // Updated after the entry rotation is computed, so this segment's rotation starts
                // from the length before it rather than after it.
                lengthBefore += segmentLength;

                if (count == 0)
                {
                    // Unseeded planes sit at the curve point with their normal along -Z, facing
                    // downward.
                    start = isSeedBound
                        ? PlaneAtNormalizedParameter(current, current.Domain.T0, segmentAngle, axis, segmentEntry)
                        : new Plane(current.PointAtStart, -Vector3d.ZAxis);
                }

                // Arcs get a middle plane, which is stored later as a waypoint, so the target
                // carries a third point on the arc.
                if (current.IsArc())
                {
                    middle = isSeedBound
                        ? PlaneAtNormalizedParameter(current, 0.5, segmentAngle, axis, segmentEntry)
                        : new Plane(current.PointAt(0.5), -Vector3d.ZAxis);
                }

                // Because the domain is normalized, T1 is 1 and the end plane carries the full
                // segmentAngle.
                end = isSeedBound
                    ? PlaneAtNormalizedParameter(current, current.Domain.T1, segmentAngle, axis, segmentEntry)
                    : new Plane(current.PointAtEnd, -Vector3d.ZAxis);

                // The guide decides the direction of orientedAxis for every plane built in this
                // segment; planes still at Plane.Unset are left untouched.
                if (isUsingSurfaceGuide)
                {
                    Surface guideSurface = guide as Surface;
                    // A surface is converted to a Brep so surfaces and Breps share one alignment
                    // call. The checks run in the order surface or Brep, mesh, curve, point, and a
                    // guide of any other type leaves the planes unchanged.
                    Brep guideBrep = guideSurface != null ? guideSurface.ToBrep() : guide as Brep;
                    Mesh guideMesh = guide as Mesh;
                    Curve guideCrv = guide as Curve;
                    Point guidePoint = guide as Point;

                    if (guideSurface != null || guideBrep != null)
                    {
                        if (start != Plane.Unset)
                        {
                            start = PlaneHelpers.AlignAxisNormalTo(start, orientedAxis, flip, guideBrep, false);
                        }

                        if (middle != Plane.Unset)
                        {
                            middle = PlaneHelpers.AlignAxisNormalTo(middle, orientedAxis, flip, guideBrep, false);
                        }

                        end = PlaneHelpers.AlignAxisNormalTo(end, orientedAxis, flip, guideBrep, false);
                    }
                    else if (guideMesh != null)
                    {
                        if (start != Plane.Unset)
                        {
                            start = PlaneHelpers.AlignAxisNormalTo(start, orientedAxis, flip, guideMesh, false);
                        }

                        if (middle != Plane.Unset)
                        {
                            middle = PlaneHelpers.AlignAxisNormalTo(middle, orientedAxis, flip, guideMesh, false);
                        }

                        end = PlaneHelpers.AlignAxisNormalTo(end, orientedAxis, flip, guideMesh, false);
                    }
                    else if (guideCrv != null)
                    {
                        if (start != Plane.Unset)
                        {
                            start = PlaneHelpers.AlignAxisTangentTo(start, orientedAxis, flip, guideCrv, false, out _, out _);
                        }

                        if (middle != Plane.Unset)
                        {
                            middle = PlaneHelpers.AlignAxisTangentTo(middle, orientedAxis, flip, guideCrv, false, out _, out _);
                        }

                        end = PlaneHelpers.AlignAxisTangentTo(end, orientedAxis, flip, guideCrv, false, out _, out _);
                    }
                    else if (guidePoint != null)
                    {
                        // For a point guide, each plane is handed the vector from its own origin
                        // to that point.
                        Point3d location = guidePoint.Location;

                        if (start != Plane.Unset)
                        {
                            start = PlaneHelpers.AlignAxis(start, orientedAxis, flip, location - start.Origin, false);
                        }

                        if (middle != Plane.Unset)
                        {
                            middle = PlaneHelpers.AlignAxis(middle, orientedAxis, flip, location - middle.Origin, false);
                        }

                        end = PlaneHelpers.AlignAxis(end, orientedAxis, flip, location - end.Origin, false);
                    }
                }

                // Tested before middle is transformed; a middle plane exists only for arc
                // segments.
                bool isUsingMiddleCheckPoint = (middle != Plane.Unset);
                // Example: with the default name, the first segment yields Curve_0_Start,
                // Curve_0_End and, for an arc, Curve_0_Mid.
                string targetRootName = $"{name}_{count}";

                // Only the first segment adds a separate start target, and it goes into the list
                // before that segment's end target.
                if (start != Plane.Unset)
                {
                    start.Transform(worldToOriginPosition);
                    result.Add(new Target(new CompositeFrame(
                        new ReferencedFrame(reference, RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.To(start), false),
                        $"{targetRootName}_Start")));
                }

                // Each segment adds exactly one end target, so the list holds one target per
                // segment plus the first start target.
                end.Transform(worldToOriginPosition);
                CompositeFrame cf = new CompositeFrame(
                    new ReferencedFrame(reference, RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.To(end), false),
                    $"{targetRootName}_End");
                Target target = new Target(cf);

                // The arc middle is not a target of its own but a waypoint on the end target,
                // passed on the way to that end.
                if (isUsingMiddleCheckPoint)
                {
                    middle.Transform(worldToOriginPosition);
                    target.Waypoints = new List<CompositeFrame>
                    {
                        new CompositeFrame(
                            new ReferencedFrame(reference, RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.To(middle), false),
                            $"{targetRootName}_Mid")
                    };
                }

                result.Add(target);
                count++;
            }

            return result;
        }

        /// <summary>
        /// Flattens a curve into its simplest pieces. Nested PolyCurves are exploded again,
        /// polyline curves are split into line segments, and every other piece is kept as it is.
        /// </summary>
        public static List<Curve> RecursiveExplode(this Curve curve)
        {
            List<Curve> result = new List<Curve>(),
                        explodedCrvs = curve.Explode();

            foreach (Curve crv0 in explodedCrvs)
            {
                PolyCurve c = crv0 as PolyCurve;

                if (c is null)
                {
                    if (crv0 is PolylineCurve pc)
                    {
                        // If DuplicateSegments yields nothing, the polyline is read out and its
                        // segments are rebuilt as NURBS lines; a polyline that cannot be read adds
                        // nothing.
                        var segments = pc.DuplicateSegments();

                        if (segments.Length < 1)
                        {
                            if (pc.TryGetPolyline(out Polyline polyline))
                            {
                                result.AddRange(polyline.GetSegments()
                                    .Select(s => s.ToNurbsCurve()));
                            }
                        }
                        else
                            result.AddRange(segments);
                    }
                    else
                        result.Add(crv0);
                }
                else
                    result.AddRange(c.RecursiveExplode());
            }

            return result;
        }

        /// <summary>
        /// Splits a curve into pieces, either its own segments or spans cut at each G1 (tangent)
        /// discontinuity.
        /// </summary>
        public static List<Curve> Explode(this Curve curve)
        {
            double start;
            double next;

            Curve crvSegment;
            List<Curve> crvSections;

            // If DuplicateSegments splits the curve, its segments are returned directly; the
            // discontinuity scan below handles the rest.
            Curve[] segments = curve.DuplicateSegments();

            if (segments != null && segments.Length != 0)
            {
                return segments.ToList();
            }

            crvSections = new List<Curve>();
            start = curve.Domain.Min;
            double docTolerance = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            Interval interval;

            while (start < curve.Domain.Max)
            {
                // When no further discontinuity exists, the rest of the domain becomes the last
                // piece.
                if (!curve.GetNextDiscontinuity(Continuity.G1_continuous, start, double.MaxValue, out next))
                {
                    interval = new Interval(start, curve.Domain.Max);
                    crvSegment = curve.Trim(interval);
                    crvSections.Add(crvSegment);
                    break;
                }

                interval = new Interval(start, next);
                // Spans no longer than the model tolerance are dropped as slivers.
                if (interval.Length > docTolerance)
                {
                    crvSegment = curve.Trim(interval);
                    crvSections.Add(crvSegment);
                }

                // The next search starts one tolerance past the found kink, so the same
                // discontinuity is not found again and the loop keeps moving forward.
                start = next + docTolerance;
            }

            return crvSections;
        }

        /// <summary>
        /// Joins curves at the model tolerance and repeats while a pass reduces the count. It stops
        /// once a pass leaves as many curves as before or only one remains, and an input of zero or
        /// one curve comes back as a new list without joining.
        /// </summary>
        public static List<Curve> Join(this Curve[] toJoin, bool keepDirection = false)
        {
            int count = -1;
            List<Curve> result = new List<Curve>(toJoin);

            while (result.Count > 1)
            {
                count = result.Count;
                result = Curve.JoinCurves(toJoin, Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, keepDirection).ToList();

                if (result.Count >= count)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Polygon through the NURBS control points of the curve.
        /// </summary>
        private static Polyline ControlPolygon(this Curve curve)
        {
           return curve.ToNurbsCurve().Points.ControlPolygon();
        }

        /// <summary>
        /// Splits a curve where it crosses its own control polygon and recurses into each piece. A
        /// piece stops being split once it meets its polygon no time or exactly twice, or the split
        /// yields no new pieces. Discretize fits biarcs to the resulting sections.
        /// </summary>
        private static List<Curve> GetSplineSections(this Curve curve)
        {
            List<Curve> sections = new List<Curve>();
            double tolerance =  Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            CurveIntersections intersections = Intersection.CurveCurve(curve, curve.ControlPolygon().ToNurbsCurve(), tolerance, tolerance);

            // Zero or exactly two intersections keep the curve whole, and so does a failed
            // intersection.
            if (intersections is null
                || intersections.Count < 1
                || intersections.Count == 2)
            {
                sections.Add(curve);
                return sections;
            }

            // ParameterA holds the split parameters on the curve itself rather than on the
            // polygon.
            var splitParams = intersections.Select(intersection => intersection.ParameterA).ToList();
            List<Curve> splitCurves = curve.Split(splitParams).ToList();

            if (splitCurves.Count <= 1)
            {
                sections.Add(curve);
                return sections;
            }

            foreach (var item in splitCurves)
            {
                sections.AddRange(item.GetSplineSections());
            }

            return sections;
        }

        /// <summary>
        /// PolyCurve variant: the segment parameter is turned into a parameter of the whole
        /// PolyCurve, and that parameter then scales the rotation and places the origin.
        /// </summary>
        private static Plane PlaneAtNormalizedParameter(
            PolyCurve curve,
            int segmentID,
            double parameter,
            double angle,
            Vector3d axis,
            Plane entry)
        {
            double absoluteParameter = curve.PolyCurveParameter(segmentID, parameter);
            Plane result = new Plane(entry);
            result.Rotate(angle * absoluteParameter, axis, result.Origin);
            result.Origin = curve.PointAt(absoluteParameter);
            return result;
        }

        /// <summary>
        /// Returns the entry plane turned by angle·parameter about axis, then moved so its origin
        /// lies at the curve point for parameter. Example: angle 0.4 rad at parameter 0.5 gives a
        /// 0.2 rad turn. The parameter is used directly, so it reads as a fraction of the rotation
        /// only on a [0, 1] domain, which GetTargets sets before calling.
        /// </summary>
        public static Plane PlaneAtNormalizedParameter(
            Curve curve,
            double parameter,
            double angle,
            Vector3d axis,
            Plane entry)
        {
            Plane result = new Plane(entry);
            // The rotation happens about the entry origin before the origin is moved, so the
            // rotation decides only the orientation.
            result.Rotate(angle * parameter, axis, result.Origin);
            result.Origin = curve.PointAt(parameter);
            return result;
        }

        /// <summary>
        /// Reparameterizes the curve in place to the domain [0, 1] without changing its shape, so
        /// parameter 0.5 is the midpoint of the domain.
        /// </summary>
        public static void Normalize(
            this Curve curve,
            double t0 = 0.0,
            double t1 = 1.0)
        {
            curve.Domain = new Interval(0.0, 1.0);
        }

        /// <summary>
        /// Turns a curve into a trace of lines and arcs within tolerance, then simplifies it with
        /// the document's absolute and angle tolerances. A null or invalid curve and a non-positive
        /// tolerance raise an alert.
        /// </summary>
        private static Curve Rationalize(this Curve curve, CurveDiscretization discretization, double tolerance)
        {
            if (curve?.IsValid == true)
            {
                // Thresholds for Discretize. An arc piece whose chord or start-to-middle distance
                // is below minArcPointDistance, or whose shape angle is below minArcWaypointAngle,
                // is replaced by a polyline.
                double minArcPointDistance = RENDALOR.Runtime.Converters.Converter<m, double>.From((m)(mm)0.15),
                       minArcWaypointAngle = ((rad)(deg)2.0).Value;

                if (tolerance <= 0)
                {
                    throw new ArgumentInvalidAlert(
                        AlertTopics.Modeling,
                        AlertLevel.Error,
                        "Motion action generation from curve failed.",
                        "resolution");
                }

                Curve result = Discretize(
                    curve,
                    discretization,
                    tolerance,
                    minArcPointDistance,
                    minArcWaypointAngle,
                    out List<Arc> arcs);

                // If discretizing gave nothing usable but arcs were collected, those arcs are
                // joined into the result instead.
                if ((result is null || !result.IsValid) && arcs?.Count > 0)
                {
                    result = (PolyCurve)Curve.JoinCurves(arcs.Select(arc => arc.ToNurbsCurve())).FirstOrDefault();
                }

                if (result is null)
                {
                    throw new Alert(
                        AlertTopics.Modeling,
                        AlertLevel.Error,
                        "Target generation from curve failed.",
                        nameof(curve));
                }

                // Simplify can return null, in which case the unsimplified result is kept.
                return result.Simplify(
                    CurveSimplifyOptions.All,
                    Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                    Rhino.RhinoDoc.ActiveDoc.ModelAngleToleranceRadians) ?? result;
            }

            throw new ArgumentInvalidAlert(
                AlertTopics.Modeling,
                AlertLevel.Error,
                "Motion action generation from curve failed.",
                nameof(curve));
        }

        /// <summary>
        /// Polyline approximation whose deviation from the curve is held to half the given
        /// tolerance; the other limits are passed as zero, and the start point is kept.
        /// </summary>
        public static PolylineCurve ToPolyline(this Curve curve, double tolerance)
            => curve.ToPolyline(0, 1, 0, 0, 0, tolerance / 2.0, 0, 0, true);

        /// <summary>
        /// Recursive core of Rationalize. Polylines come back as one NURBS curve, and PolyCurves
        /// are flattened with each piece handled by kind. Arcs are split into pieces of at most
        /// 180° and then kept or turned into polylines. Other curves become polylines in Lines mode
        /// or chains of biarcs in ArcsAndLines mode.
        /// </summary>
        private static Curve Discretize(this Curve originalCurve, CurveDiscretization discretization, double tolerance, double minArcPointDistance, double minArcWaypointAngle, out List<Arc> arcs)
        {
            // Largest arc angle, in degrees, that is kept as a single piece.
            const double waypointAngleLimit = 180.0;

            Polyline polyline;
            PolyCurve result;
            List<Curve> curves;
            ArcCurve arc;
            Arc segmentArc;

            arcs = new List<Arc>();

            if (originalCurve is null)
            {
                return null;
            }

            // A curve that is already a polyline, including a straight line, needs no conversion.
            if (originalCurve.TryGetPolyline(out polyline))
            {
                return polyline.ToNurbsCurve();
            }

            result = new PolyCurve();

            if (originalCurve is PolyCurve pCrv)
            {
                // RemoveNesting flattens nested PolyCurves in place before the pieces are walked.
                pCrv.RemoveNesting();

                foreach (var seg in pCrv.RecursiveExplode())
                {
                    // Arcs and free-form pieces recurse with the same settings, while straight
                    // pieces are appended as they are.
                    if (seg.IsArc())
                    {
                        result.Append(Discretize(
                            seg,
                            discretization,
                            tolerance,
                            minArcPointDistance,
                            minArcWaypointAngle,
                            out List<Arc> segArcs));

                        if (segArcs.Count > 0)
                        {
                            arcs.AddRange(segArcs);
                        }
                    }
                    else if (seg.IsLinear())
                    {
                        result.Append(seg);
                    }
                    else
                    {
                        result.Append(Discretize(
                            seg,
                            discretization,
                            tolerance,
                            minArcPointDistance,
                            minArcWaypointAngle,
                            out List<Arc> segArcs));

                        if (segArcs.Count > 0)
                        {
                            arcs.AddRange(segArcs);
                        }
                    }
                }

                return result;
            }

            if (originalCurve.TryGetArc(out Arc originalArc))
            {
                curves = new List<Curve>();
                arc = originalCurve as ArcCurve;
                var waypointAngle = ((rad)(deg)waypointAngleLimit).Value;

                // Only ArcCurve instances are split; an arc-shaped curve of another type goes
                // through whole. Example: a 270° arc gives ceil(270/180) = 2 pieces of 135° each,
                // and a full 360° circle gives 2 pieces of 180°.
                if (arc != null && originalArc.Angle >= waypointAngle)
                {
                    double segmentCount = Math.Ceiling(Math.Abs(originalArc.AngleDomain.Length) / waypointAngle);
                    double step = arc.Domain.Length / segmentCount;

                    List<double> t = new List<double>()
                    {
                        arc.Domain.Min
                    };

                    for (int i = 1; i < segmentCount; i++)
                    {
                        // The parameters are i·step from the start of the arc's domain.
                        t.Add(arc.Domain.Min + i * step);
                    }

                    t.Add(arc.Domain.Max);

                    curves.AddRange(arc.Split(t));
                }
                else
                {
                    curves.Add(originalCurve);
                }

                foreach (var segment in curves)
                {
                    if (segment.TryGetArc(out segmentArc))
                    {
                        var startPoint = segmentArc.StartPoint;

                        Point3d
                            end = segmentArc.EndPoint,
                            mid = segmentArc.MidPoint;

                        // isTooShallow measures the angle at the start point between the chord and
                        // the line to the arc's middle. By the inscribed angle theorem this is a
                        // quarter of the arc's sweep, so with the 2° value from Rationalize, arcs
                        // sweeping less than about 8° are replaced.
                        bool
                            isTooShort0 = (startPoint.DistanceTo(end) < minArcPointDistance),
                            isTooShort1 = (startPoint.DistanceTo(mid) < minArcPointDistance),
                            isTooShallow = (Math.Abs(Vector3d.VectorAngle(end - startPoint, mid - startPoint)) < minArcWaypointAngle);

                        // Lines mode, or an arc too small or too flat to be given by three
                        // well-separated points, becomes a polyline; every other arc is kept as a
                        // true arc.
                        if (discretization == CurveDiscretization.Lines
                            || isTooShort0
                            || isTooShort1
                            || isTooShallow)
                        {
                            result.Append(ToPolyline(segmentArc.ToNurbsCurve(), tolerance));
                        }
                        else
                        {
                           result.Append(segmentArc);
                        }
                    }
                    else
                    {
                        result.Append(segment);
                    }
                }

                return result;
            }

            // In Lines mode a free-form curve becomes one polyline within tolerance.
            if (discretization == CurveDiscretization.Lines)
            {
                result.Append(ToPolyline(originalCurve.ToNurbsCurve(), tolerance));
            }
            else if (discretization == CurveDiscretization.ArcsAndLines)
            {
                Curve[] segments = originalCurve.DuplicateSegments();

                // A curve made of several segments recurses per segment, while a single-segment
                // curve is cut into sections and fitted with biarcs.
                if (segments.Length > 1)
                {
                    foreach (var crv in segments)
                    {
                        result.Append(Discretize(
                            crv,
                            discretization,
                            tolerance,
                            minArcPointDistance,
                            minArcWaypointAngle,
                            out List<Arc> segArcs));

                        if (segArcs.Count > 0)
                        {
                            arcs.AddRange(segArcs);
                        }
                    }
                }
                else
                {
                    List<Curve> sections = originalCurve.GetSplineSections();
                    // Each section index gets an empty list first, so a section that is null or
                    // whose fit fails adds nothing instead of leaving a key missing.
                    ConcurrentDictionary<int, List<Curve>> sectionResults = new ConcurrentDictionary<int, List<Curve>>();

                    for (int nSection = 0; nSection < sections.Count; nSection++)
                    {
                        sectionResults[nSection] = new List<Curve>();
                    }

                    // Sections are fitted in parallel; each task writes only its own index, and
                    // the results are appended after the loop.
                    Parallel.For(0, sections.Count, RENDALOR.Runtime.DefaultSettings.Current.ParallelOptions, nSection =>
                    {
                        var section = sections[nSection];

                        if (section == null)
                        {
                            return;
                        }

                        // Fitting starts with the whole section as a single span from its domain
                        // start to its domain end.
                        List<Curve> pieces = RecursiveSolveBiArc(section, tolerance, new List<double>()
                        {
                            section.Domain.Min, section.Domain.Max
                        }, out _);

                        if (pieces == null || pieces.Count <= 0)
                        {
                            return;
                        }

                        sectionResults[nSection] = pieces;
                    });

                    foreach (var crvs in sectionResults.Values)
                    {
                        foreach (var crv in crvs)
                        {
                            // Arcs of 180° or more that come back from the fit are halved at their
                            // domain middle before being appended.
                            if (crv is ArcCurve arcCurve && arcCurve.AngleDegrees >= waypointAngleLimit)
                            {
                                foreach (var half in arcCurve.Split(arcCurve.Domain.Mid))
                                {
                                    result.Append(half);
                                }
                            }
                            else
                            {
                                result.Append(crv);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Fits biarcs to a curve span by span. Each interval between consecutive splitParams is
        /// trimmed out and replaced by one biarc if the biarc stays close enough; otherwise it is
        /// cut further around its worst point and fitted again. Pieces come back in parameter
        /// order.
        /// </summary>
        private static List<Curve> RecursiveSolveBiArc(Curve section, double tolerance, List<double> splitParams, out List<Arc> arcs)
        {
            List<Curve> pieces = new List<Curve>();

            // Acceptance factor: a biarc is kept when twice its largest sampled deviation is
            // within tolerance, that is, when the deviation is at most half the tolerance.
            // Example: with tolerance 0.1, a fit off by 0.04 is kept and one off by 0.06 is split.
            var division = 2.0;
            var n = 0;

            arcs = new List<Arc>();

            while (n < splitParams.Count - 1)
            {
                Curve crv = section.Trim(splitParams[n], splitParams[n + 1]);
                double tA = crv.Domain.Min, tB = crv.Domain.Max;

                // Uses only the span's end points and end tangents, so the biarc matches the
                // span's position and direction at both ends.
                if (SolveBiArc(
                    crv.PointAtStart,
                    crv.TangentAtStart,
                    crv.PointAtEnd,
                    crv.TangentAtEnd,
                    out Arc arcA,
                    out Arc arcB,
                    out Curve rounded))
                {
                    // Samples the span at six points (five divisions with both ends included) and
                    // records where on the span the largest gap to the biarc occurs.
                    GetApproximativeDistancesBetweenCurves(
                        crv,
                        rounded,
                        5,
                        out double smallestDist,
                        out double largestDist,
                        out double closeParamA0,
                        out double closeParamB0,
                        out double furtherParamA0,
                        out double furtherParamB0);

                    if (largestDist * division <= tolerance)
                    {
                        arcs.Add(arcA);
                        arcs.Add(arcB);
                        pieces.Add(rounded);
                    }
                    else
                    {
                        // The span is cut at the worst sample and at the midpoints on either side
                        // of it. Example: on a domain from 0 to 1 with the worst gap at 0.6, the
                        // split parameters are 0, 0.3, 0.6, 0.8 and 1, giving four new spans.
                        pieces.AddRange(RecursiveSolveBiArc(crv, tolerance, new List<double>()
                        {
                            tA, tA + (furtherParamA0 - tA) / 2.0,
                            furtherParamA0,
                            furtherParamA0 + (tB - furtherParamA0) / 2.0,
                            tB
                        }, out List<Arc> arcList));

                        if (arcList.Count > 0)
                        {
                            arcs.AddRange(arcList);
                        }
                    }
                }
                else
                {
                    // When no biarc can be solved, the trimmed piece is added as it is.
                    pieces.Add(crv);
                }

                n++;
            }

            return pieces;
        }

        /// <summary>
        /// Estimates the gap between two curves by dividing curveA into testPoints equal-length
        /// parts, ends included, and measuring each division point to its closest point on curveB.
        /// It returns the smallest and largest gaps with the matching parameters on both curves;
        /// those parameters stay NaN if no point is measured.
        /// </summary>
        private static void GetApproximativeDistancesBetweenCurves(Curve curveA, Curve curveB, int testPoints, out double min, out double max, out double minA, out double minB, out double maxA, out double maxB)
        {
            min = double.MaxValue;
            max = double.MinValue;
            minA = double.NaN;
            minB = double.NaN;
            maxA = double.NaN;
            maxB = double.NaN;
            var parameters = curveA.DivideByCount(testPoints, true, out var points);

            int n = 0;
            Point3d point;
            double t, d;

            while (n < points.Length)
            {
                point = points[n];
                curveB.ClosestPoint(point, out t);
                d = point.DistanceTo(curveB.PointAt(t));

                // Strict comparisons keep the first point found when several points share the same
                // gap.
                if (d < min)
                {
                    min = d;
                    minA = parameters[n];
                    minB = t;
                }

                if (d > max)
                {
                    max = d;
                    maxA = parameters[n];
                    maxB = t;
                }

                n++;
            }
        }

        /// <summary>
        /// Maps a weight onto a logarithmic ratio between 0.001 and 1000. The weight is clamped to
        /// [0, 1], scaled to an exponent from -3 to 3, and used as a power of ten. Examples: 0
        /// gives 0.001, 0.5 gives 1 and 1 gives 1000.
        /// </summary>
        private static double ToRatio(double factor)
        {
            factor = Math.Max(factor, 0.0);

            while (factor > 1)
            {
                factor = Math.Min(factor, 1.0);
            }

            factor = -3.0 + factor * 6.0;

            return Math.Pow(10.0, factor);
        }

        /// <summary>
        /// The second arc is built from the end point back toward the junction, so it is reversed
        /// to run from the junction to the end before being appended. Because Arc is a struct, the
        /// caller's copy stays unreversed.
        /// </summary>
        private static PolyCurve JoinArcs(Arc a, Arc b)
        {
            b.Reverse();
            PolyCurve result = new PolyCurve();
            result.Append(a);
            result.Append(b);
            return result;
        }

        /// <summary>
        /// Default overload with weight 0.5, which ToRatio turns into a ratio of 1, giving both
        /// handles equal length.
        /// </summary>
        private static bool SolveBiArc(
            Point3d startPoint,
            Vector3d startTangent,
            Point3d endPoint,
            Vector3d endTangent,
            out Arc firstSegment,
            out Arc secondSegment,
            out Curve solution)
            => SolveBiArc(
                startPoint,
                startTangent,
                endPoint,
                endTangent,
                0.5,
                out firstSegment,
                out secondSegment,
                out solution);


        /// <summary>
        /// Builds a biarc: two arcs that meet tangentially, leave startPoint along startTangent and
        /// reach endPoint along endTangent. It returns false on invalid or near-zero input, or when
        /// no positive handle length exists. On success, solution holds the joined curve, which for
        /// parallel tangents can also be a single line or a single arc.
        /// </summary>
        private static bool SolveBiArc(
            Point3d startPoint,
            Vector3d startTangent,
            Point3d endPoint,
            Vector3d endTangent,
            double weight,
            out Arc firstSegment,
            out Arc secondSegment,
            out Curve solution)
        {
            firstSegment = Arc.Unset;
            secondSegment = Arc.Unset;
            solution = null;

            if (!startPoint.IsValid
                || !endPoint.IsValid
                || !startTangent.IsValid
                || !endTangent.IsValid)
            {
                return false;
            }

            // Tangents shorter than 1e-12 give no direction and could not be unitized.
            if (startTangent.IsTiny(1e-12) || endTangent.IsTiny(1e-12))
            {
                return false;
            }

            startTangent.Unitize();
            endTangent.Unitize();

            // chord points from the end back to the start, and the quadratic below is written for
            // this direction.
            Vector3d chord = startPoint - endPoint;

            if (chord.IsTiny(1e-12))
            {
                return false;
            }

            // ratio makes the first handle ratio·s long and the second s long.
            double ratio = ToRatio(weight);
            double tolerance = 0.0001;

            // With parallel tangents and the start tangent pointing from start toward end,
            // opposite to chord, both points and both tangents lie on one line, so a line is
            // returned.
            if (startTangent.IsParallelTo(endTangent, tolerance) == 1)
            {
                if (startTangent.IsParallelTo(chord, tolerance) == -1)
                {
                    solution = new LineCurve(startPoint, endPoint);
                    return true;
                }

                // Otherwise a single arc may fit: it starts at startPoint along startTangent,
                // passes through endPoint, and is used only if its end tangent matches endTangent.
                Arc single = new Arc(startPoint, startTangent, endPoint);

                if (single.IsValid)
                {
                    Vector3d singleEndTangent = single.TangentAt(single.AngleDomain.Max);

                    if (singleEndTangent.IsParallelTo(endTangent, tolerance) == 1)
                    {
                        firstSegment = single;
                        secondSegment = single;
                        // Both arc outputs are copies of the single arc trimmed to the fractions
                        // [0, weight] and [weight, 1] of its angle, while solution keeps the whole
                        // arc.
                        firstSegment.Trim(single.AngleDomain.ParameterIntervalAt(new Interval(0.0, weight)));
                        secondSegment.Trim(single.AngleDomain.ParameterIntervalAt(new Interval(weight, 1.0)));
                        solution = new ArcCurve(single);
                        return true;
                    }
                }
            }

            // Handle tips at ratio·s and s from each end must lie (ratio + 1)·s apart, so that a
            // junction sits at equal tangent distance from both. Squaring |−chord − s(ratio·t1 +
            // t2)| = (ratio + 1)·s, with t1 and t2 the unit tangents, gives a·s² + b·s + c = 0
            // with these coefficients.
            double a = ratio * 2.0 * (startTangent * endTangent - 1.0);
            double b = chord * 2.0 * (startTangent * ratio + endTangent);
            double c = chord * chord;

            // Equal tangents make a zero and the equation linear; unless the line or single-arc
            // case above handled them, those inputs return false here.
            if (Math.Abs(a) < 1e-12)
            {
                return false;
            }

            double disc = b * b - 4.0 * a * c;

            // A negative discriminant means no real handle length exists.
            if (disc < 0.0)
            {
                return false;
            }

            disc = Math.Sqrt(disc);

            double rc = 1.0 / (2.0 * a);
            // With a zero discriminant the loop runs once, for sign -1; otherwise it tries both
            // roots, starting with sign -1.
            int last = disc > 0.0 ? 2 : 0;

            for (int sign = -1; sign < last; sign += 2)
            {
                double s = (-b + sign * disc) * rc;

                // Handles must point forward along the tangents, so non-positive roots are
                // skipped.
                if (s <= 0.0)
                {
                    continue;
                }

                Line handleLine = new Line(startPoint + startTangent * s * ratio, endPoint - endTangent * s);
                // The handle line runs from the first tip to the second and is ratio·s + s long,
                // so the fraction ratio/(1 + ratio) lands at distance ratio·s from the first tip,
                // where both arcs can meet. Example: ratio 1 picks the midpoint of the handle
                // line.
                Point3d mid = handleLine.PointAt((ratio * s) / (s + ratio * s));

                // A junction lying on an end point would leave a degenerate arc, so a fallback
                // pair of arcs is built from the chord instead.
                if (mid.DistanceTo(endPoint) <= 1e-12 || mid.DistanceTo(startPoint) <= 1e-12)
                {
                    firstSegment = new Arc(startPoint, startTangent, startPoint + (chord * 0.5));
                    secondSegment = new Arc(endPoint, -endTangent, endPoint + (chord * 0.5));
                    solution = JoinArcs(firstSegment, secondSegment);
                    return solution != null;
                }

                // Each arc is built from an end point, its tangent and the junction; the second
                // starts at endPoint with the reversed end tangent and runs back to the junction.
                firstSegment = new Arc(startPoint, startTangent, mid);

                // An invalid arc moves the loop on to the other root.
                if (!firstSegment.IsValid)
                {
                    continue;
                }

                secondSegment = new Arc(endPoint, -endTangent, mid);

                if (!secondSegment.IsValid)
                {
                    continue;
                }

                solution = JoinArcs(firstSegment, secondSegment);
                return true;
            }

            // Reached only when neither root produced two valid arcs; solution is then still null,
            // so false is returned.
            return solution != null;
        }
    }
}
