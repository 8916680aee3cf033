/*
 * Builds Hermite cubic splines between consecutive samples of a motion sequence and stores each
 * segment's splines on the sample where the segment starts. The entry point wraps the samples in a
 * SequenceSampleCollection and estimates a slope at every knot for joint positions, joint speeds
 * and joint accelerations, and for scalar position and orientation with their speeds and
 * accelerations. It then builds a cubic for each channel over each segment from the two end values
 * and these slopes. Interior slopes are a sign-checked harmonic mean of the neighbouring secants;
 * end slopes come from the solved motion state or, for the highest derivative, from the first or
 * last secant. Three further routines build joint-position splines alone from the timeline
 * samples, using the same harmonic-mean rule, monotonicity-limited averaged tangents, or knot
 * speeds from a tridiagonal system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Discretization;
using RENDALOR.Numerics;
using RENDALOR.Units;
using Time = RENDALOR.Units.Time;

namespace RENDALOR.Motion.Geometry
{
    class MotionSequenceSplines
    {
        /// <summary>
        /// Entry point; the trajectory flag is only passed on to the SequenceSampleCollection that
        /// supplies the samples.
        /// </summary>
        internal static void SolvesMotionSequenceSplines(Sequence sequence, bool trajectory)
        {
            SolvesConstrainedMotionsSplines(sequence, trajectory);
        }
        /// <summary>
        /// Needs at least two samples, since index 1 is read for the joint count and the first
        /// secant. A sample's displacement and delta time describe the segment ending at that
        /// sample, so segment n runs from sample n-1 to sample n over h[n], and h[0] is never used
        /// as a duration.
        /// </summary>
        private static void SolvesConstrainedMotionsSplines(Sequence sequence, bool trajectory)
        {
            var samples = new SequenceSampleCollection(sequence, trajectory);
            var s0 = samples[0];
            var sf = samples[samples.Count - 1];
            // h[n] is the duration of the segment that ends at sample n.
            var h = samples.Select(s => s.SolvedMotionState.DeltaTime.Value).ToArray();

            var outQ = samples.Select(s => s.JointDisplacements).ToList();
            var outSp = samples.Select(s => s.JointSpeedDisplacements).ToList();
            var outSa = samples.Select(s => s.JointAccelerationDisplacements).ToList();
            // Joint count is taken from sample 1 because sample 0's displacement has no segment
            // before it.
            var nJoints = outQ[1].Length;

            // Each slope list gets one entry per sample: the start value here, one per interior
            // knot from the loop, and the end value after it.
            var outSpeeds = new List<double[]> { s0.SolvedMotionState.JointSpeeds.Values };
            var outAccelerations = new List<double[]> { s0.SolvedMotionState.JointAccelerations.Values };
            var outJerks = new List<double[]>();

            // At the first knot the jerk slope is the secant of the first segment, its
            // acceleration change divided by its duration.
            var accj0 = new double[nJoints];
            for (var j = 0; j < nJoints; j++)
            {
                accj0[j] = outSa[1][j] / h[1];
            }

            outJerks.Add(accj0);

            // Interior knot n is scored from segment n (ending at n) and segment n+1 (starting at
            // n), for each derivative level.
            for (var n = 1; n < samples.Count - 1; n++)
            {
                var speeds = new double[nJoints];
                var accelerations = new double[nJoints];
                var jerks = new double[nJoints];

                var currentDuration = h[n];
                var nextDuration = h[n + 1];

                for (var j = 0; j < nJoints; j++)
                {
                    speeds[j] = ComputesSlope(outQ[n][j], currentDuration, outQ[n + 1][j], nextDuration);
                    accelerations[j] = ComputesSlope(outSp[n][j], currentDuration, outSp[n + 1][j], nextDuration);
                    jerks[j] = ComputesSlope(outSa[n][j], currentDuration, outSa[n + 1][j], nextDuration);
                }

                outSpeeds.Add(speeds);
                outAccelerations.Add(accelerations);
                outJerks.Add(jerks);
            }

            // End speeds and accelerations come from the final solved state rather than from the
            // data, matching how the start was seeded.
            outSpeeds.Add(sf.SolvedMotionState.JointSpeeds.Values);
            outAccelerations.Add(sf.SolvedMotionState.JointAccelerations.Values);

            // As at the start, the last jerk slope is the last segment's acceleration change
            // divided by its duration.
            var accjp1 = new double[nJoints];
            for (var j = 0; j < nJoints; j++)
            {
                accjp1[j] = outSa[outSa.Count - 1][j] / h[h.Length - 1];
            }

            outJerks.Add(accjp1);

            // The same scheme is repeated for the scalar position and orientation channels, one
            // value per sample.
            var qi = samples.Select(s => s.PositionDisplacement.Value).ToList();
            var thetai = samples.Select(s => s.OrientationDisplacement.Value).ToList();
            var vi = samples.Select(s => s.PositionSpeedDisplacement.Value).ToList();
            var omegai = samples.Select(s => s.OrientationSpeedDisplacement.Value).ToList();
            var ai = samples.Select(s => s.PositionAccelerationDisplacement.Value).ToList();
            var alphai = samples.Select(s => s.OrientationAccelerationDisplacement.Value).ToList();

            var vel = new List<double> { s0.SolvedMotionState.PositionSpeed.Value };
            var omega = new List<double> { s0.SolvedMotionState.OrientationSpeed.Value };

            var acc = new List<double> { s0.SolvedMotionState.PositionAcceleration.Value };
            var gamma = new List<double> { s0.SolvedMotionState.OrientationAcceleration.Value };

            // snap and beta take the place of jerk for position and orientation and are seeded the
            // same way, from the first secant.
            var snap = new List<double> { ai[1] / h[1] };
            var beta = new List<double> { alphai[1] / h[1] };


            for (var np1 = 1; np1 < samples.Count - 1; np1++)
            {
                vel.Add(ComputesSlope(qi[np1], h[np1], qi[np1 + 1], h[np1 + 1]));
                omega.Add(ComputesSlope(thetai[np1], h[np1], thetai[np1 + 1], h[np1 + 1]));
                acc.Add(ComputesSlope(vi[np1], h[np1], vi[np1 + 1], h[np1 + 1]));
                gamma.Add(ComputesSlope(omegai[np1], h[np1], omegai[np1 + 1], h[np1 + 1]));
                snap.Add(ComputesSlope(ai[np1], h[np1], ai[np1 + 1], h[np1 + 1]));
                beta.Add(ComputesSlope(alphai[np1], h[np1], alphai[np1 + 1], h[np1 + 1]));
            }

            vel.Add(sf.SolvedMotionState.PositionSpeed.Value);
            omega.Add(sf.SolvedMotionState.OrientationSpeed.Value);

            acc.Add(sf.SolvedMotionState.PositionAcceleration.Value);
            gamma.Add(sf.SolvedMotionState.OrientationAcceleration.Value);

            snap.Add(ai[ai.Count - 1] / h[h.Length - 1]);
            beta.Add(alphai[alphai.Count - 1] / h[h.Length - 1]);

            // Running totals start from sample 0's displacement and gain each later sample's
            // displacement, giving the end values of each position and orientation cubic.
            var position = s0.PositionDisplacement.Value;
            var orientation = s0.OrientationDisplacement.Value;

            // index counts segments, so segment index uses slopes index and index + 1 and duration
            // h[index + 1]; s1 trails s2 by one sample.
            var index = 0;
            var s1 = s0;
            foreach (var s2 in samples)
            {
                // Sample 0 is skipped by reference because it only opens the first segment.
                if (ReferenceEquals(s2, s0))
                {
                    continue;
                }

                var duration = h[index + 1];

                // Three cubics per joint set: positions using speed slopes, speeds using
                // acceleration slopes, and accelerations using jerk slopes.
                var Tsq = new JointCubicPolynomials(
                    s1.JointPositions.Values,
                    s2.JointPositions.Values,
                    duration,
                    outSpeeds[index],
                    outSpeeds[index + 1]);
                var Tsv = new JointCubicPolynomials(
                    s1.SolvedMotionState.JointSpeeds.Values,
                    s2.SolvedMotionState.JointSpeeds.Values,
                    duration,
                    outAccelerations[index],
                    outAccelerations[index + 1]);
                var Tsa = new JointCubicPolynomials(
                    s1.SolvedMotionState.JointAccelerations.Values,
                    s2.SolvedMotionState.JointAccelerations.Values,
                    duration,
                    outJerks[index],
                    outJerks[index + 1]);

                // The end value is built from the running total before it is advanced, so start
                // and end differ by exactly this sample's displacement.
                var Tq = new CubicPolynomial(
                    position,
                    position + s2.PositionDisplacement.Value,
                    (Time.s)duration,
                    vel[index],
                    vel[index + 1]);
                // Advancing after the cubic is built keeps the next segment's start equal to this
                // one's end.
                position = position + s2.PositionDisplacement.Value;

                var Tth = new CubicPolynomial(
                    orientation,
                    orientation + s2.OrientationDisplacement.Value,
                    (Time.s)duration,
                    omega[index],
                    omega[index + 1]);
                orientation = orientation + s2.OrientationDisplacement.Value;

                // Speed and acceleration cubics use the solved state values directly, not
                // accumulated displacements.
                var Tv = new CubicPolynomial(
                    s1.SolvedMotionState.PositionSpeed.Value,
                    s2.SolvedMotionState.PositionSpeed.Value,
                    (Time.s)duration,
                    acc[index],
                    acc[index + 1]);
                var Tw = new CubicPolynomial(
                    s1.SolvedMotionState.OrientationSpeed.Value,
                    s2.SolvedMotionState.OrientationSpeed.Value,
                    (Time.s)duration,
                    gamma[index],
                    gamma[index + 1]);
                var Ta = new CubicPolynomial(
                    s1.SolvedMotionState.PositionAcceleration.Value,
                    s2.SolvedMotionState.PositionAcceleration.Value,
                    (Time.s)duration,
                    snap[index],
                    snap[index + 1]);
                var Tal = new CubicPolynomial(
                    s1.SolvedMotionState.OrientationAcceleration.Value,
                    s2.SolvedMotionState.OrientationAcceleration.Value,
                    (Time.s)duration,
                    beta[index],
                    beta[index + 1]);

                // Splines are stored on the segment's starting sample, so the last sample never
                // receives any.
                s1.MotionSplines = new MotionSplines(Tsq, Tsv, Tsa, Tq, Tv, Ta, Tth, Tw, Tal);

                s1 = s2;
                index++;
            }
        }
        /// <summary>
        /// Returns the knot slope as a harmonic mean of the two adjacent secants: 2 / (h1/d1 +
        /// h2/d2). For example d1 = 2 over h1 = 1 and d2 = 2 over h2 = 2 give secants 2 and 1, and
        /// 2 / (0.5 + 1) ≈ 1.33.
        /// </summary>
        private static double ComputesSlope(double currentDisplacement, double currentDuration,
            double nextDisplacement, double nextDuration)
        {
            var slope = 0d;
            // A zero incoming displacement means a flat segment, so the slope stays 0 and the
            // division by d1 is never reached.
            if (!currentDisplacement.Equals(0d))
            {
                var nextSign = Math.Sign(nextDisplacement);
                // Opposite signs mark a local extremum, and a zero next displacement also lands
                // here because its sign 0 differs from ±1, so the division by zero is avoided and
                // the slope is 0.
                if (!nextSign.Equals(Math.Sign(currentDisplacement)))
                {
                    return slope;
                }
                // With equal signs both terms share that sign, so the result keeps it and lies
                // between the two secants.
                slope = 2d / (currentDuration / currentDisplacement + nextDuration / nextDisplacement);
            }
            return slope;
        }
        /// <summary>
        /// Builds only joint-position splines from the timeline samples, using the same
        /// sign-checked harmonic-mean knot speeds as ComputesSlope, written inline.
        /// </summary>
        private static void SolvesConstrainedJointSplines(Sequence sequence)
        {
            {
                var s = sequence.Timeline.SequenceSamples.ToList();
                var h = s.Select(sample => sample.SolvedMotionState.DeltaTime.Value).ToArray();
                var q = s.Select(sample => sample.JointDisplacements).ToList();
                var d = new List<double[]> { s[0].SolvedMotionState.JointSpeeds.Values };
                var e = 1;
                // Interior knots only; the first and last knot speeds come from the solved motion
                // state.
                while (e < s.Count - 1)
                {
                    var speeds = new double[q[1].Length];
                    var qi = q[e];
                    var qip1 = q[e + 1];
                    var currentDuration = h[e];
                    var nextDuration = h[e + 1];
                    for (var k = 0; k < q[1].Length; k++)
                    {
                        // A flat incoming segment gives a zero knot speed, before any division by
                        // qi[k].
                        if (qi[k].Equals(0d))
                        {
                            speeds[k] = 0d;
                            continue;
                        }
                        var nextSign = Math.Sign(qip1[k]);
                        if (!nextSign.Equals(Math.Sign(qi[k])))
                        {
                            speeds[k] = 0d;
                        }
                        else
                        {
                            speeds[k] = 2d / (nextDuration / qip1[k] + currentDuration / qi[k]);
                        }
                    }
                    d.Add(speeds);
                    e++;
                }
                // The end speed closes the list so that d holds one speed array per sample.
                d.Add(s[s.Count - 1].SolvedMotionState.JointSpeeds.Values);
                {
                    var m = 0;
                    while (m < s.Count - 1)
                    {
                        // Segment m runs from sample m to m+1 over h[m + 1]; the remaining spline
                        // slots stay null.
                        var jointPositionSplines = new JointCubicPolynomials(s[m].JointPositions.Values,
                            s[m + 1].JointPositions.Values, h[m + 1], d[m], d[m + 1]);
                        s[m].MotionSplines = new MotionSplines(jointPositionSplines, null, null, null, null, null, null, null, null);
                        m++;
                    }
                }
            }
        }
        /// <summary>
        /// Builds joint-position splines with monotonicity-limited tangents, starting at rest at
        /// the first knot and ending at rest at the last.
        /// </summary>
        private static void SolvesMonotoneJointSplines(Sequence sequence)
        {
            var s = sequence.Timeline.SequenceSamples.ToList();
            var h = s.Select(sample => sample.SolvedMotionState.DeltaTime.Value).ToArray();
            var q = s.Select(sample => sample.JointDisplacements).ToList();
            var d = new List<double[]>();
            // d[i] is the secant of segment i (sample i to i+1), so d has one entry fewer than the
            // samples.
            for (var e = 1; e < s.Count; e++)
            {
                var secants = new double[q[1].Length];
                var qi = q[e];
                var duration = h[e];
                for (var j = 0; j < q[1].Length; j++)
                {
                    secants[j] = qi[j] / duration;
                }
                d.Add(secants);
            }
            // Interior tangents average the two secants when their signs match and are 0
            // otherwise; the end tangents first copy the end secants.
            var tangents = new List<double[]> { d[0].ToArray() };
            for (var e = 1; e < s.Count - 1; e++)
            {
                var tangent = new double[q[1].Length];
                for (var j = 0; j < q[1].Length; j++)
                {
                    var previousSign = Math.Sign(d[e - 1][j]);
                    if (previousSign.Equals(Math.Sign(d[e][j])))
                    {
                        tangent[j] = (d[e - 1][j] + d[e][j]) / 2d;
                    }
                    else
                    {
                        tangent[j] = 0d;
                    }
                }
                tangents.Add(tangent);
            }
            // ToArray copies the secant so that later changes to the tangents leave d untouched.
            tangents.Add(d[d.Count - 1].ToArray());
            // The first tangent is then forced to 0, overriding the copied secant.
            for (var j = 0; j < q[1].Length; j++)
            {
                tangents[0][j] = 0d;
            }
            // A flat segment zeroes both of its end tangents, so its cubic stays flat and the
            // later division by delta is never reached with delta 0.
            for (var e = 0; e < s.Count - 1; e++)
            {
                for (var j = 0; j < q[1].Length; j++)
                {
                    if (d[e][j].Equals(0d))
                    {
                        tangents[e][j] = 0d;
                        tangents[e + 1][j] = 0d;
                    }
                }
            }
            // Start and end speeds are copied per segment and limited separately, so a segment's
            // end speed and the next segment's start speed can differ at a shared knot.
            var startSpeeds = new List<double[]>();
            var endSpeeds = new List<double[]>();
            for (var e = 0; e < s.Count - 1; e++)
            {
                startSpeeds.Add(tangents[e].ToArray());
                endSpeeds.Add(tangents[e + 1].ToArray());
                for (var j = 0; j < q[1].Length; j++)
                {
                    var A = tangents[e][j];
                    var B = tangents[e + 1][j];
                    var delta = d[e][j];
                    // Both tangents 0 covers every flat segment, which keeps delta nonzero below.
                    if (A.Equals(0d) && B.Equals(0d))
                    {
                        continue;
                    }
                    // alpha and beta are the tangents relative to the secant; negative ratios are
                    // clamped to 0 to rule out reversing direction inside the segment.
                    var alpha = A / delta;
                    var beta = B / delta;
                    if (alpha < 0d)
                    {
                        alpha = 0d;
                    }
                    if (beta < 0d)
                    {
                        beta = 0d;
                    }
                    var l = 1d;
                    // Vectors outside a radius of 2 are scaled onto it. For example A = B = 3 with
                    // delta = 1 gives l = 2 / √18 ≈ 0.47, so both speeds become about 1.41.
                    if (alpha * alpha + beta * beta > 4d)
                    {
                        l = 2d / Math.Sqrt(alpha * alpha + beta * beta);
                    }
                    startSpeeds[e][j] = l * alpha * delta;
                    endSpeeds[e][j] = l * beta * delta;
                }
            }
            // The final segment always ends at rest, whatever the limiter produced.
            for (var j = 0; j < q[1].Length; j++)
            {
                endSpeeds[endSpeeds.Count - 1][j] = 0d;
            }
            {
                var nSample = 0;
                while (nSample < s.Count - 1)
                {
                    var jointPositionSplines = new JointCubicPolynomials(s[nSample].JointPositions.Values,
                        s[nSample + 1].JointPositions.Values, h[nSample + 1], startSpeeds[nSample], endSpeeds[nSample]);
                    s[nSample].MotionSplines = new MotionSplines(jointPositionSplines, null, null, null, null, null, null, null, null);
                    nSample++;
                }
            }
        }
        /// <summary>
        /// Solves a tridiagonal system per joint for the interior knot speeds of a C2 cubic spline
        /// through the absolute joint positions, with the first and last speeds fixed by the solved
        /// motion state.
        /// </summary>
        private static void SolvesNaturalJointSplines(Sequence sequence)
        {
            var s = sequence.Timeline.SequenceSamples.ToList();
            var h = s.Select(sample => sample.SolvedMotionState.DeltaTime.Value).ToArray();
            var q = s.Select(sample => sample.JointPositions.Values).ToList();
            var d = new List<double[]>();
            // e is the number of interior knots; with exactly two samples no system is built and
            // the single segment uses the boundary speeds.
            var e = s.Count - 2;
            if (e != 0)
            {
                var diagonal = new double[e];
                var upperDiagonal = new double[e - 1];
                var lowerDiagonal = new double[e - 1];
                for (var k = 0; k < e; k++)
                {
                    // Row k belongs to interior knot k + 1, whose neighbouring segments last h[k +
                    // 1] and h[k + 2].
                    diagonal[k] = 2 * (h[k + 1] + h[k + 2]);
                }
                for (var k = 0; k < e - 1; k++)
                {
                    upperDiagonal[k] = h[k + 1];
                    lowerDiagonal[k] = h[k + 3];
                }
                var matrix = new RENDALOR.Numerics.TriDiagonalMatrix(diagonal, upperDiagonal, lowerDiagonal);
                for (var j = 0; j < q[0].Length; j++)
                {
                    var startSpeed = s[0].SolvedMotionState.JointSpeeds.Values[j];
                    var endSpeed = s[s.Count - 1].SolvedMotionState.JointSpeeds.Values[j];
                    var rightHandSide = new double[e];
                    // Each row is 3 / (h1·h2) times the durations-squared-weighted position
                    // differences on either side of its knot.
                    for (var r = 0; r < e; r++)
                    {
                        var t = h[r + 1] * h[r + 2];
                        // A zero duration product would divide by zero, so that row's right-hand
                        // side is set to 0.
                        if (t.Equals(0d))
                        {
                            rightHandSide[r] = 0;
                        }
                        else
                        {
                            rightHandSide[r] = 3d / t * (Math.Pow(h[r + 1], 2) * (q[r + 2][j] - q[r + 1][j]) + Math.Pow(h[r + 2], 2) * (q[r + 1][j] - q[r][j]));
                        }
                        // NaN is still possible from the position data, so it is also replaced by
                        // 0 to keep the solve finite.
                        if (double.IsNaN(rightHandSide[r]))
                        {
                            rightHandSide[r] = 0;
                        }
                        // The known end speeds are moved onto the right-hand side of the first and
                        // last rows. With a single interior knot, both terms are applied to the
                        // one row.
                        if (r == 0)
                        {
                            rightHandSide[r] = rightHandSide[r] - h[r + 2] * startSpeed;
                        }
                        if (r == e - 1)
                        {
                            rightHandSide[r] = rightHandSide[r] - h[e] * endSpeed;
                        }
                    }
                    // d is indexed by joint first, then by interior knot.
                    d.Add(matrix.Solve(rightHandSide));
                }
            }
            // Segment nSample uses the start speed from the solved state or interior knot nSample
            // - 1, and the end speed from interior knot nSample or the solved state.
            for (var nSample = 0; nSample < s.Count - 1; nSample++)
            {
                // Interior speeds are gathered across joints by reading the same knot position
                // from each joint's solution.
                var startSpeeds = nSample == 0 ? s[0].SolvedMotionState.JointSpeeds.Values : d.Select(st => st[nSample - 1]).ToArray();
                var endSpeeds = nSample == s.Count - 2 ? s[s.Count - 1].SolvedMotionState.JointSpeeds.Values : d.Select(st => st[nSample]).ToArray();
                var jointPositionSplines = new JointCubicPolynomials(s[nSample].JointPositions.Values,
                    s[nSample + 1].JointPositions.Values, h[nSample + 1], startSpeeds, endSpeeds);
                s[nSample].MotionSplines = new MotionSplines(jointPositionSplines, null, null, null, null, null, null, null, null);
            }
        }
    }
}
