using System.Collections.Generic;

using RENDALOR.Motion;
using RENDALOR.Numerics;
using RENDALOR.Objects.Mechanisms;

namespace RENDALOR.Kinematics.Solvers.Forward
{
    public partial class ForwardSolverSettings
    {
        /// <summary>
        /// Settings to place the graph at the given joint positions. A null root frame starts the
        /// graph at its base location. The joint positions are handed on to each mechanical group.
        /// </summary>
        public ForwardSolverSettings(KinematicGraph kinematicGraph, JointPositions jointPositions, IEligibleForFkReturn rootFrame = null, bool solveAdditionalSubMechanisms = true)
        {
            KinematicGraph = kinematicGraph;
            JointPositions = jointPositions;
            RootFrame = rootFrame != null ? DualQuaternion.Convert(rootFrame) : null;
            SolveAdditionalSubMechanisms = solveAdditionalSubMechanisms;
            MechanicalGroupSettings = new Dictionary<KinematicGraph, ForwardSolverSettings>();
            if (kinematicGraph != null)
                DispatchJointPositions();
        }

        public KinematicGraph KinematicGraph { get; set; }

        public JointPositions JointPositions { get; set; }

        public DualQuaternion RootFrame { get; set; }

        public Dictionary<KinematicGraph, ForwardSolverSettings> MechanicalGroupSettings { get; }

        internal bool SolveAdditionalSubMechanisms { get; set; }

        /// <summary>
        /// Adds a sub-mechanism to be solved; the key is the kinematic graph of the sub-mechanism.
        /// </summary>
        public void AddSubMechanismSettings(ForwardSolverSettings subMechanismSettings)
        {
            // Keyed by the sub-mechanism's graph, so adding settings for the same graph again
            // replaces the earlier entry.
            MechanicalGroupSettings[subMechanismSettings.KinematicGraph] = subMechanismSettings;

            // The sub-mechanism's joint positions are folded into this mechanism's set, keeping
            // JointPositions in line with the registered sub-settings.
            JointPositions = KinematicGraph.UpdateJointPosition(JointPositions, subMechanismSettings.JointPositions, subMechanismSettings.KinematicGraph);
        }

        /// <summary>
        /// Takes the settings for its own graph as well as any nested sub-mechanisms.
        /// </summary>
        internal void DispatchJointPositions()
        {
            // Without joint positions there is nothing to pass down, and existing group settings
            // stay as they are.
            if (JointPositions is null) return;

            foreach (var mechanicalGroup in KinematicGraph.MechanicalGroups)
            {
                // Each mechanical group gets fresh settings from its slice of the joint positions,
                // replacing any earlier entry; no return object is passed yet.
                MechanicalGroupSettings[mechanicalGroup] = new ForwardSolverSettings(mechanicalGroup, KinematicGraph.GetSubMechanismJointPosition(JointPositions, mechanicalGroup.Identity), (IEligibleForFkReturn)null, true); // we cannot pass in results as this time

                // Recursion carries positions down through every nested level of mechanical
                // groups.
                MechanicalGroupSettings[mechanicalGroup].DispatchJointPositions();

            }
        }
    }
}
