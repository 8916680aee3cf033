/*
 * Builds a serializable summary of a solved procedure with one entry per motion of its simulation
 * graph, in graph order. Each entry holds the motion's programmed and solved settings and its
 * solved target state, plus geometry and trajectory states when the data they need is present. A
 * separate static method writes the reports of a whole solution to a destination when asked.
 */
using RENDALOR.Communication;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.Motion.Planning
{
    /// <summary>
    /// Only members marked DataMember are serialized, and the motion report list is the only such
    /// member here.
    /// </summary>
    [DataContract]
    public class ProcedureSolvingReport
    {
        /// <summary>
        /// Reports how each motion of a procedure's simulation was solved, in order.
        /// </summary>
        /// <param name="procedure">The solved procedure.</param>
        public ProcedureSolvingReport(Procedures.Procedure procedure)
        {
            // A null procedure, or a procedure without a simulation graph, gives an empty list, so
            // the report holds zero entries instead of throwing.
            var motions = procedure?.SimulationGraph?.Motions ?? new List<Procedures.Actions.MotionAction>();
            MotionActionSolvingReports = new List<MotionActionSolvingReport>(motions.Count);

            for (var i = 0; i < motions.Count; i++)
            {
                var motion = motions[i];
                var programmedBlend = motion.Settings?.BlendSettings;
                var solvedBlend = motion.SolvedSettings?.BlendSettings;

                // The geometry state needs the geometry and both the programmed and solved blend
                // settings, and the trajectory state needs timeline key samples; if any of these
                // is missing, that field stays null.
                MotionActionSolvingReports.Add(new MotionActionSolvingReport
                {
                    Identity = motion.Identity,
                    ActionIndex = i,
                    InitialSettings = motion.Settings,
                    SolvedSettings = motion.SolvedSettings,
                    TargetState = motion.SolvedState,
                    GeometryState = motion.Geometry != null && programmedBlend != null && solvedBlend != null
                        ? new Discretization.GeometryState(motion.Geometry, programmedBlend, solvedBlend)
                        : null,
                    TrajectoryState = motion.Timeline?.KeySamples != null
                        ? new Discretization.TrajectoryState(motion.Timeline, motion.Settings)
                        : null,
                });
            }
        }

        [DataMember]
        public List<MotionActionSolvingReport> MotionActionSolvingReports { get; internal set; }

        public static void SerializeSolvingReport(string name,string destination, RENDALOR.Simulation.Solution solution, bool serialize)
        {
            // When serialize is false nothing is written.
            if (serialize)
            {
                Serialization.Helpers.SerializeSolvingReports(destination, name , solution);            
            }
        }
    }
}
