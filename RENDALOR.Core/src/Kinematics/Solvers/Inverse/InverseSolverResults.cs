/*
 * Holds the outcome of an inverse solve on a kinematic graph: joint positions, the remaining error
 * as a quaternion frame, time and iterations, with alerts kept through the base type. Single
 * results come from the fixed-value constructors. A group's results are built from a primary and
 * any secondary results: their joint positions are written into the group's array by matching
 * active joints, and their times, iterations and alerts are combined. GetJointPositions then
 * returns the joint positions of the results the base type finds for one mechanism.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Motion;
using RENDALOR.Numerics;

namespace RENDALOR.Kinematics.Solvers.Inverse
{
    public class InverseSolverResults : SolverResults<InverseSolverResults>
    {
        internal double ManipulabilityIndex { get; } = double.NaN;

        /// <summary>
        /// Empty results hold joint positions built for the graph's active joints, a zero error
        /// frame, no time, no iterations and no alerts.
        /// </summary>
        public InverseSolverResults(KinematicGraph kinematicGraph) : this(kinematicGraph,
            new JointPositions(kinematicGraph.ActiveJoints), new QuaternionFrame(Quaternion.Zero, Quaternion.Zero),
            0, 0, null)
        {
        }

        public InverseSolverResults(KinematicGraph kinematicGraph, JointPositions jointPositions,
            QuaternionFrame resultingError, double resultingTime, int resultingIterations,
            List<Alert> alerts) : base(kinematicGraph, alerts)
        {
            JointPositions = jointPositions;
            ResultingError = resultingError;
            ResultingTime = resultingTime;
            ResultingIterations = resultingIterations;
        }

        /// <summary>
        /// Results that are the given joint positions, reached without solving.
        /// </summary>
        public InverseSolverResults(KinematicGraph kinematicGraph, JointPositions jointPositions)
            : this(kinematicGraph, jointPositions, new QuaternionFrame(Quaternion.Zero, Quaternion.Zero), 0, 0, null)
        {
        }

        /// <summary>
        /// Results of a group: the joint positions of the primary and the secondaries are joined
        /// over the group's active joints, their times and iterations summed and their alerts
        /// gathered. The error is the primary's.
        /// </summary>
        public InverseSolverResults(KinematicGraph kinematicGraph, InverseSolverResults primarySolverResults,
            List<InverseSolverResults> secondariesSolverResults)
            : this(kinematicGraph, new JointPositions(kinematicGraph.ActiveJoints), primarySolverResults?.ResultingError,
                (primarySolverResults?.ResultingTime ?? 0) + (secondariesSolverResults?.Sum(s => s.ResultingTime) ?? 0),
                (primarySolverResults?.ResultingIterations ?? 0) + (secondariesSolverResults?.Sum(s => s.ResultingIterations) ?? 0),
                new List<Alert>())
        {
            PrimarySolverResults = primarySolverResults;
            // A null secondaries list is stored as an empty list.
            SecondariesSolverResults = secondariesSolverResults ?? new List<InverseSolverResults>();

            // The primary comes first and null entries are skipped. When the primary and a
            // secondary share a joint, the secondary's value is written last and therefore wins.
            foreach (var results in new[] { primarySolverResults }.Concat(SecondariesSolverResults).Where(r => r != null))
            {
                if (results.JointPositions != null)
                    AddSubMechanismJointPositions(results.KinematicGraph, results.JointPositions);
                if (results.Alerts != null)
                    Alerts.AddRange(results.Alerts);
                AddNestedResults(results);
            }
        }

        public JointPositions JointPositions { get; }
        public QuaternionFrame ResultingError { get; }
        public double ResultingTime { get; }
        public int ResultingIterations { get; }

        public InverseSolverResults PrimarySolverResults { get; }

        public List<InverseSolverResults> SecondariesSolverResults { get; }

        /// <summary>
        /// Writes sub-mechanism values into the group array by joint identity rather than by
        /// position. For example, with group active joints [a, b, c] and sub joints [c, a] holding
        /// [0.5, 1.2], Values[2] becomes 0.5 and Values[0] becomes 1.2. Every sub joint must be
        /// among the group's active joints, because an IndexOf result of -1 makes the write throw.
        /// </summary>
        private void AddSubMechanismJointPositions(KinematicGraph subMechansim, JointPositions subMechanismJointPositions)
        {
            // Indexes the sub-mechanism's values, which follow the order of its own active joints.
            var result = 0;
            foreach (var joint in subMechansim.ActiveJoints)
            {
                var index = KinematicGraph.ActiveJoints.ToList().IndexOf(joint);
                JointPositions.Values[index] = subMechanismJointPositions.Values[result];
                result++;
            }
        }


        /// <summary>
        /// Returns the joint positions of the results the base type's GetResultsFor finds for the
        /// given mechanism.
        /// </summary>
        public JointPositions GetJointPositions(Mechanism mechanism)
        {
            return GetResultsFor(mechanism).JointPositions;
        }
    }
}
