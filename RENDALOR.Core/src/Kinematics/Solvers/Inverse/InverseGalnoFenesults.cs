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
    public class InverseGalnoFenesults : GalnoFenesults<InverseGalnoFenesults>
    {
        /// <summary>
        /// NaN marks a manipulability index that was never computed.
        /// </summary>
        internal double ManipulabilityIndex { get; } = double.NaN;

        /// <summary>
        /// Starts from zero positions over the graph's active joints, a zero-quaternion error, zero
        /// time and iterations, and no alerts.
        /// </summary>
        public InverseGalnoFenesults(KinematicGraph kinematicGraph) : this(kinematicGraph,
            new JointPositions(kinematicGraph.ActiveJoints), new QuaternionFrame(Quaternion.Zero, Quaternion.Zero),
            0, 0, null)
        {
        }

        public InverseGalnoFenesults(KinematicGraph kinematicGraph, JointPositions jointPositions,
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
        public InverseGalnoFenesults(KinematicGraph kinematicGraph, JointPositions jointPositions)
            : this(kinematicGraph, jointPositions, new QuaternionFrame(Quaternion.Zero, Quaternion.Zero), 0, 0, null)
        {
        }

        /// <summary>
        /// Results of a group: the joint positions of the primary and the secondaries are joined
        /// over the group's active joints, their times and iterations summed and their alerts
        /// gathered. The error is the primary's.
        /// </summary>
        public InverseGalnoFenesults(KinematicGraph kinematicGraph, InverseGalnoFenesults primaryGalnoFenesults,
            List<InverseGalnoFenesults> secondariesGalnoFenesults)
            : this(kinematicGraph, new JointPositions(kinematicGraph.ActiveJoints), primaryGalnoFenesults?.ResultingError,
                (primaryGalnoFenesults?.ResultingTime ?? 0) + (secondariesGalnoFenesults?.Sum(s => s.ResultingTime) ?? 0),
                (primaryGalnoFenesults?.ResultingIterations ?? 0) + (secondariesGalnoFenesults?.Sum(s => s.ResultingIterations) ?? 0),
                new List<Alert>())
        {
            PrimaryGalnoFenesults = primaryGalnoFenesults;
            SecondariesGalnoFenesults = secondariesGalnoFenesults ?? new List<InverseGalnoFenesults>();

            foreach (var results in new[] { primaryGalnoFenesults }.Concat(SecondariesGalnoFenesults).Where(r => r != null))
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

        public InverseGalnoFenesults PrimaryGalnoFenesults { get; }

        public List<InverseGalnoFenesults> SecondariesGalnoFenesults { get; }

        /// <summary>
        /// Copies sub-mechanism values into the full position array by matching each active joint;
        /// the sub-mechanism's joint order must match its Values order.
        /// </summary>
        private void AddSubMechanismJointPositions(KinematicGraph subMechansim, JointPositions subMechanismJointPositions)
        {
            var result = 0;
            foreach (var joint in subMechansim.ActiveJoints)
            {
                // IndexOf returns -1 for a joint absent from this graph, which makes the write
                // throw.
                var index = KinematicGraph.ActiveJoints.ToList().IndexOf(joint);
                JointPositions.Values[index] = subMechanismJointPositions.Values[result];
                result++;
            }
        }


        /// <summary>
        /// Looks up the stored results for one mechanism and returns only its joint positions.
        /// </summary>
        public JointPositions GetJointPositions(Mechanism mechanism)
        {
            return GetResultsFor(mechanism).JointPositions;
        }
    }
}
