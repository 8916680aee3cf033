/*
 * Reports per-action timings and displacements of a solved procedure as Grasshopper outputs, and
 * writes trajectory samples of procedures to CSV files. GetSolvedProcedureProperties walks the
 * procedure's simulation graph, sequence by sequence and action by action, and fills parallel
 * lists plus data trees whose branch index is the action's position in that flattened order.
 * ExportToCSV builds a header from its flags, then writes one row per trajectory sample of each
 * motion action, with one file per procedure. The GetValues overloads turn frames, vectors and
 * joint measurements into rounded invariant-culture strings. Linear values are divided by scale,
 * and revolute values can be converted to degrees.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using RENDALOR.Alerts;
using RENDALOR.Control;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Executors;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Simulation;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Time;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;
using RENDALOR.Spatial;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion;
using RENDALOR.Motion.Planning;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Simulation
{
    public static class SolutionProperties
    {
        private const string SolutionPropertiesSuite = "{39B37D68-9FD7-4F36-81C2-55ABCB503770}";

        /// <summary>
        /// Each list output holds one entry per action, and the trees use path {n} for the n-th
        /// action counted across all sequences, so an index in any output refers to the same action
        /// everywhere.
        /// </summary>
        public static void GetSolvedProcedureProperties(
            [DefaultAttribute(null)] RENDALOR.Simulation.Solution solution,
            [DefaultAttribute(null)] Procedure procedure,
            out Time totalDuration,
            out List<string> action,
            out List<Time> startTime,
            out List<Time> duration,
            out List<RENDALOR.Units.Length.Length> positionDisplacement,
            out List<Angle> orientationDisplacement,
            out DataTree<GH_Number> jointDisplacement,
            out DataTree<string> notifications)
        {
            // A null procedure makes the ?. chain yield null, so eligible is false and
            // totalDuration stays null.
            var eligible = procedure?.SimulationGraph != null && procedure.IsSolved && procedure.HasExplicitExecution;

            if (!eligible)
                totalDuration = null;
            else
                totalDuration = (Time)procedure.Duration;

            // Every out parameter must be assigned before the early return or the throw below, so
            // all of them start as null.
            action = null;
            startTime = null;
            duration = null;
            positionDisplacement = null;
            orientationDisplacement = null;
            jointDisplacement = null;
            notifications = null;

            // A missing procedure counts as no input and returns quietly with null outputs. A
            // procedure that is present but not eligible is an error instead.
            if (procedure == null)
                return;

            if (!eligible)
                throw new Alert(AlertTopics.Argument, AlertLevel.Error, "Ineligible procedure", "The specified procedure is not a solved procedure.");

            action = new List<string>();
            startTime = new List<Time>();
            duration = new List<Time>();
            positionDisplacement = new List<RENDALOR.Units.Length.Length>();
            orientationDisplacement = new List<Angle>();
            
            jointDisplacement = new DataTree<GH_Number>();

            notifications = new DataTree<string>();

            // The counter is not reset per sequence: sequences of 2 and 3 actions give paths {0}
            // to {4}.
            var branch = 0;

            foreach (var sequence in procedure.SimulationGraph.Sequences)
            {
                foreach (var sequenceAction in sequence.Actions)
                {
                    var path = new GH_Path(branch);

                    action.Add(sequenceAction.ToString());
                    startTime.Add(sequenceAction.StartTime);
                    // Actions that do not implement IKnownDurationAction report a duration of zero
                    // seconds.
                    duration.Add((Time)(sequenceAction is RENDALOR.Procedures.Actions.IKnownDurationAction ka ? ka.Duration : (RENDALOR.Units.Time.s)0d));

                    // The lifted comparison is false when Notifications is null, so neither a null
                    // nor an empty collection adds a branch here.
                    if (sequenceAction.Notifications?.Count > 0)
                        notifications.AddRange(from a in sequenceAction.Notifications select a.ToString(), path);

                    // For motion actions, the per-sample displacements are summed over the whole
                    // timeline. For example, samples with position displacements 0.1 and 0.2 give
                    // 0.3 m.
                    if (sequenceAction is MotionAction ma)
                    {
                        // The accumulator has one slot per degree of freedom of the actor. A
                        // sample's JointDisplacements array must not be longer than that, or the
                        // indexing below throws.
                        var jointDisplacements = new List<double>(Enumerable.Repeat(0d, ma.Actor.DegreesOfFreedom));
                        double linearDisplacement = 0;
                        double angularDisplacement = 0;

                        foreach (var sample in ma.Timeline.TrajectorySamples)
                        {
                            // A sample without joint displacements adds nothing to the joints but
                            // still adds to the linear and angular totals.
                            if (sample.JointDisplacements != null)
                                for (int i = 0; i < sample.JointDisplacements.Length; i++)
                                    jointDisplacements[i] += sample.JointDisplacements[i];

                            linearDisplacement += sample.PositionDisplacement.Value;
                            angularDisplacement += sample.OrientationDisplacement.Value;
                        }

                        // The raw sums are wrapped as metres and radians.
                        positionDisplacement.Add(new RENDALOR.Units.Length.Length((RENDALOR.Units.Length.m)linearDisplacement));
                        orientationDisplacement.Add(new Angle((RENDALOR.Units.Angle.rad)angularDisplacement));
                        jointDisplacement.AddRange(from j in jointDisplacements select new GH_Number(j), path);
                    }
                    else
                    {
                        // Non-motion actions still get zero entries so that these lists stay the
                        // same length as action and startTime.
                        positionDisplacement.Add(new RENDALOR.Units.Length.Length((RENDALOR.Units.Length.m)0d));
                        orientationDisplacement.Add(new Angle((RENDALOR.Units.Angle.rad)0d));

                        // The empty lists are appended at this action's path, so branches
                        // stay aligned with the branch index used above.
                        jointDisplacement.AddRange(new List<GH_Number>(), path);
                        notifications.AddRange(new List<string>(), path);
                    }

                    // Advanced once per action of any kind, which keeps the paths in step with the
                    // list indices.
                    branch++;
                }
            }
        }

        /// <summary>
        /// Does nothing and returns a null csv unless export is true. Otherwise it writes one file
        /// per procedure into the path folder and returns the written file paths in csv, in
        /// procedure order.
        /// </summary>
        public static void ExportToCSV(
            Solution solution,
            [DefaultAttribute(null)] List<Procedure> procedure,
            [DefaultAttribute(false)] bool actorBasePosition,
            [DefaultAttribute(false)] bool programmedPosition,
            [DefaultAttribute(true)] bool solvedPosition,
            [DefaultAttribute(false)] bool solvedRelativePosition,
            [DefaultAttribute(false)] bool positionSpeed,
            [DefaultAttribute(false)] bool orientationSpeed,
            [DefaultAttribute(false)] bool positionAcceleration,
            [DefaultAttribute(false)] bool orientationAcceleration,
            [DefaultAttribute(true)] bool jointPosition,
            [DefaultAttribute(false)] bool jointSpeeds,
            [DefaultAttribute(false)] bool jointAccelerations,
            [DefaultAttribute(false)] bool jointDisplacements,
            [DefaultAttribute(0.001)] double scale,
            [DefaultAttribute(3)] int decimalPlaces,
            [DefaultAttribute(true)] bool anglesInDegrees,
            [DefaultAttribute(4)] int angleDecimalPlaces,
            string path,
            bool export,
            out List<string> csv)
        {
            csv = null;

            if (!export)
                return;

            csv = new List<string>();

            // The whole solution must be complete before anything is written. Otherwise an Alert
            // is thrown.
            if (!solution.IsComplete)
                throw new Alert(AlertTopics.Argument, AlertLevel.Error, "Unsolved procedures", "The solution contains unsolved procedure.");

            var procedures = new List<Procedure>();

            // A non-empty procedure list limits the export to those procedures. A null or empty
            // list exports every procedure of every RobotController in the control group.
            if (procedure != null && procedure.Count > 0)
                procedures.AddRange(procedure);
            else
                foreach (var controller in solution.ControlGroup.Controllers.OfType<RobotController>())
                    foreach (var controllerProcedure in controller.ProcedureManager.Procedures)
                        procedures.Add(controllerProcedure);

            // Holds the file names already chosen in this call, so that two procedures with the
            // same alias still get distinct files.
            var names = new Dictionary<Procedure, string>();

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            var extension = ".csv";

            foreach (var exportedProcedure in procedures)
            {
                var name = exportedProcedure.Identity.Alias;
                // An empty alias falls back to "Procedure". The helper is given the allowed
                // letters and digits and the names taken so far.
                name = StringHelpers.EnsureIsSafeAndUnique(string.IsNullOrEmpty(name) ? "Procedure" : name, "Procedure", "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", Int32.MaxValue, names.Values.ToList(), null, 0, false);
                names[exportedProcedure] = name;

                var filePath = Path.Combine(path, name + extension);
                var itemTitle = string.Empty;

                var line = new StringBuilder();
                // Action and Time always come first. The optional column groups follow in a fixed
                // order, which the row-building code below repeats exactly, so header and values
                // line up.
                var values = new List<string>{ "Action", "Time" };

                // Each position flag adds three columns, X, Y and Z, because frames are exported
                // as position only.
                if (actorBasePosition)
                {
                    itemTitle = "(Actor Base)";
                    values.AddRange(from t in new List<string> { "X", "Y", "Z" } select t + " " + itemTitle);
                }

                if (programmedPosition)
                {
                    itemTitle = "(Programmed Target)";
                    values.AddRange(from t in new List<string> { "X", "Y", "Z" } select t + " " + itemTitle);
                }

                if (solvedPosition)
                {
                    itemTitle = "(Solved Target)";
                    values.AddRange(from t in new List<string> { "X", "Y", "Z" } select t + " " + itemTitle);
                }

                if (solvedRelativePosition)
                {
                    itemTitle = "(Solved Relative Target)";
                    values.AddRange(from t in new List<string> { "X", "Y", "Z" } select t + " " + itemTitle);
                }

                // The actor must be a Mechanism, or the cast throws. Its active joint aliases name
                // the columns of every joint group.
                var jointNames = (from j in ((Mechanism)exportedProcedure.Actor).ActiveJoints select j.Identity.Alias).ToList();

                if (positionSpeed)
                    values.Add("Position Speed");

                if (orientationSpeed)
                    values.Add("Orientation Speed");

                if (positionAcceleration)
                    values.Add("Position Acceleration");

                if (orientationAcceleration)
                    values.Add("Orientation Acceleration");

                if (jointPosition)
                {
                    itemTitle = "Position";
                    values.AddRange(from t in jointNames select t + " " + itemTitle);
                }

                if (jointSpeeds)
                {
                    itemTitle = "Speed";
                    values.AddRange(from t in jointNames select t + " " + itemTitle);
                }

                if (jointAccelerations)
                {
                    itemTitle = "Acceleration";
                    values.AddRange(from t in jointNames select t + " " + itemTitle);
                }

                if (jointDisplacements)
                {
                    itemTitle = "Displacement";
                    values.AddRange(from t in jointNames select t + " " + itemTitle);
                }

                // Header line, joined with commas.
                line.AppendLine(String.Join(",", values));

                // Only MotionAction actions produce rows, one row per trajectory sample. Other
                // actions leave no trace in the file.
                foreach (var sequence in exportedProcedure.SimulationGraph.Sequences)
                    foreach (var action in sequence.Actions.OfType<MotionAction>())
                    {
                        var samples = action.Timeline.TrajectorySamples;

                        for (int i = 0; i < samples.Length; i++)
                        {
                            var sample = samples[i];
                            var debug = new List<string>();

                            // The action's name is written only on the samples at time zero and at
                            // the action's duration, which marks where each action starts and
                            // ends. Rows in between get an empty label.
                            debug.Add(sample.Time == (RENDALOR.Units.Time.s)0d || sample.Time == action.Duration ? action.ToString() : string.Empty);
                            // The time column is absolute: the action's start time plus the
                            // sample's local time. It is written unrounded.
                            debug.Add((action.StartTime + sample.Time).Value.ToString(CultureInfo.InvariantCulture));

                            if (actorBasePosition)
                                debug.AddRange(GetValues(sample.ActorBasePosition, scale, decimalPlaces, anglesInDegrees, angleDecimalPlaces));

                            if (programmedPosition)
                                debug.AddRange(GetValues(sample.ProgrammedPosition, scale, decimalPlaces, anglesInDegrees, angleDecimalPlaces));

                            if (solvedPosition)
                                debug.AddRange(GetValues(sample.SolvedPosition, scale, decimalPlaces, anglesInDegrees, angleDecimalPlaces));

                            if (solvedRelativePosition)
                                debug.AddRange(GetValues(sample.SolvedRelativePosition, scale, decimalPlaces, anglesInDegrees, angleDecimalPlaces));

                            // Linear speed and acceleration are divided by scale, like
                            // positions, so both kinds of columns use scale in the same
                            // direction.
                            if (positionSpeed)
                                debug.Add(Math.Round(sample.SolvedMotionState.PositionSpeed.Value / scale, decimalPlaces).ToString(CultureInfo.InvariantCulture));

                            // Angular speed is not divided by scale. It is only optionally
                            // converted and then rounded to angleDecimalPlaces.
                            if (orientationSpeed)
                            {
                                // Transform to degrees if requested
                                var value = sample.SolvedMotionState.OrientationSpeed.Value;

                                if (anglesInDegrees)
                                    value = ((RENDALOR.Units.Speed.deg_s)(RENDALOR.Units.Speed.rad_s)value).Value;

                                debug.Add(Math.Round(value, angleDecimalPlaces).ToString(CultureInfo.InvariantCulture));
                            }

                            // Same scaling as position speed.
                            if (positionAcceleration)
                                debug.Add(Math.Round(sample.SolvedMotionState.PositionAcceleration.Value / scale, decimalPlaces).ToString(CultureInfo.InvariantCulture));

                            if (orientationAcceleration)
                            {
                                // Transform to degrees if requested
                                var value = sample.SolvedMotionState.OrientationAcceleration.Value;

                                if (anglesInDegrees)
                                    value = ((RENDALOR.Units.Acceleration.deg_s2)(RENDALOR.Units.Acceleration.rad_s2)value).Value;

                                debug.Add(Math.Round(value, angleDecimalPlaces).ToString(CultureInfo.InvariantCulture));
                            }

                            if (jointPosition)
                                debug.AddRange(GetValues(sample.JointPositions, scale, decimalPlaces, anglesInDegrees, angleDecimalPlaces));

                            if (jointSpeeds)
                                debug.AddRange(GetValues(sample.SolvedMotionState.JointSpeeds, scale, decimalPlaces, anglesInDegrees, angleDecimalPlaces));

                            if (jointAccelerations)
                                debug.AddRange(GetValues(sample.SolvedMotionState.JointAccelerations, scale, decimalPlaces, anglesInDegrees, angleDecimalPlaces));

                            // The raw displacement array is wrapped with the sample actor's active
                            // joints so that GetValues can tell revolute joints from others. This
                            // sample's actor must also be a Mechanism.
                            if (jointDisplacements)
                                debug.AddRange(GetValues(new JointPositions(((Mechanism)sample.KinematicActor).ActiveJoints, sample.JointDisplacements, true), scale, decimalPlaces, anglesInDegrees, angleDecimalPlaces));

                            line.AppendLine(String.Join(",", debug));
                        }
                    }

                if (File.Exists(filePath))
                    File.Delete(filePath);

                // Numbers use the invariant culture, so the decimal separator never clashes with
                // the comma field separator.
                File.WriteAllText(filePath, line.ToString());

                // The path is recorded only after the file has been written, so csv lists only
                // files that were actually produced.
                csv.Add(filePath);
            }
        }

        /// <summary>
        /// Only the frame's position goes into the row, giving the three X/Y/Z values that match
        /// the header.
        /// </summary>
        private static List<string> GetValues(MatrixFrame frame, double scale, int decimalPlaces, bool anglesInDegrees, int angleDecimalPlaces)
        {
            var values = new List<string>();

            values.AddRange(GetValues(frame.Position, scale, decimalPlaces));

            return values;
        }

        /// <summary>
        /// Each coordinate is divided by scale and then rounded. With the default scale of 0.001, a
        /// value of 1.2345 becomes 1234.5.
        /// </summary>
        private static List<string> GetValues(Vector3D position, double scale, int decimalPlaces)
        {
            return new List<string>()
            {
                Math.Round(position.X / scale, decimalPlaces).ToString(CultureInfo.InvariantCulture),
                Math.Round(position.Y / scale, decimalPlaces).ToString(CultureInfo.InvariantCulture),
                Math.Round(position.Z / scale, decimalPlaces).ToString(CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Revolute joints count as angles: they are optionally converted from radians to degrees,
        /// never scaled, and rounded to angleDecimalPlaces. All other joint types are divided by
        /// scale and rounded to decimalPlaces. For example, 1.5708 rad in degrees gives 90.0002,
        /// and a prismatic 0.25 with scale 0.001 gives 250.
        /// </summary>
        private static List<string> GetValues(IJointMeasurements measurements, double scale, int decimalPlaces, bool anglesInDegrees, int angleDecimalPlaces)
        {
            var values = new List<string>();
            var i = 0;

            while (i < measurements.Count)
            {
                var value = measurements.Values[i];

                // The joint type at the same index decides the unit handling, so Values and
                // JointTypes must be index-aligned and cover Count entries.
                bool isAngle = measurements.JointTypes[i] == JointType.Revolute;

                if (isAngle && anglesInDegrees)
                {
                    var angle = (deg)(rad)value;

                    value = angle.Value;
                }

                if (isAngle)
                    values.Add(Math.Round(value, angleDecimalPlaces).ToString(CultureInfo.InvariantCulture));
                else
                    values.Add(Math.Round(value / scale, decimalPlaces).ToString(CultureInfo.InvariantCulture));

                i++;
            }

            return values;
        }
    }
}
