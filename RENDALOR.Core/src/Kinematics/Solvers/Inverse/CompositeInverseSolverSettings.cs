using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Helpers;
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;

namespace RENDALOR.Kinematics.Solvers.Inverse
{
    public class CompositeInverseSolverSettings : InverseSolverSettings, IEquatable<CompositeInverseSolverSettings> 
    {
        public override bool IsComposite { get; } = true;
        private InverseSolverSettings primarySolverSettings;
        private List<InverseSolverSettings> secondariesSolverSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeInverseSolverSettings"/> class.
        /// </summary>
        /// <param name="kinematicGraph">The mechanism's kinematic graph.</param>
        /// <param name="solvingStrategy">A reference to the mechanism solving strategy.</param>
        /// <param name="primarySettings">The primary settings.</param>
        /// <param name="secondariesSettings">The secondaries settings.</param>
        public CompositeInverseSolverSettings(KinematicGraph kinematicGraph, MechanismGroupSolvingStrategy solvingStrategy, InverseSolverSettings primarySettings, List<InverseSolverSettings> secondariesSettings)
            : base (kinematicGraph, solvingStrategy)
        {
            // The inputs are cloned, so later edits to the caller's instances do not reach this
            // composite.
            primarySolverSettings = (InverseSolverSettings)primarySettings.Clone();
            secondariesSolverSettings = secondariesSettings.Select(s => (InverseSolverSettings)(s.Clone())).ToList();
            
            // Validation runs against the full graph before AffectSolverSettings rebinds each
            // child to its mechanical group.
            ValidateSolvedTargets(this.KinematicGraph);
            AffectSolverSettings(this.KinematicGraph);
        }

        protected CompositeInverseSolverSettings(CompositeInverseSolverSettings clonee)
            : base (clonee)
        {
            this.KinematicGraph = clonee.KinematicGraph;

            SolvingStrategy = clonee.SolvingStrategy;

            // The null-conditional lets an instance with unset children be cloned, and the copy
            // keeps those nulls.
            this.primarySolverSettings = (InverseSolverSettings)clonee.PrimarySolverSettings?.Clone();
            
            this.secondariesSolverSettings = clonee.SecondariesSolverSettings?.Select(s => (InverseSolverSettings)(s.Clone())).ToList();
        }
        

        /// <summary>
        /// Gets or sets the primary solver settings.
        /// </summary>
        /// <value>
        /// The primary solver settings used for this mechanism or mechanical group of a composite mechanism.
        /// </value>
        public InverseSolverSettings PrimarySolverSettings
        {
            get
            {
                return primarySolverSettings;
            }
            set
            {
                primarySolverSettings = value;
                // InitialJointPositions and IsValid are computed from the children, so replacing a
                // child must also notify both.
                OnPropertyChanged(nameof(InitialJointPositions));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(PrimarySolverSettings));
            }
        }

        /// <summary>
        /// Gets or sets the secondary solver settings.
        /// </summary>
        /// <value>
        /// The secondary solver settings used for any mechanical group of a composite mechanism other 
        /// than the one for which the primary setting is used.
        /// </value>
        public List<InverseSolverSettings> SecondariesSolverSettings
        {
            get
            {
                return secondariesSolverSettings;
            }
            set
            {
                secondariesSolverSettings = value;
                OnPropertyChanged(nameof(InitialJointPositions));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(SecondariesSolverSettings));
            }
        }

        /// <summary>
        /// Gets the composition of the initial joint positions for all content of this composite mechanism.
        /// </summary>
        /// <value>
        /// The initial joint positions.
        /// </value>
        public override JointPositions InitialJointPositions
        {
            get
            {
                // Rebuilt on every read, not cached. Edits inside a child's own settings are seen
                // without a notification here.
                return GetInitialJointPositions();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public override bool IsValid
        {
            get
            {
                // With an empty secondary list, All returns true, so validity is then the
                // primary's alone.
                return PrimarySolverSettings.IsValid && SecondariesSolverSettings.All(s => s.IsValid);
            }
        }

        /// <summary>
        /// Gets the composition of the equivalent mechanism's initial joint positions for all content mechanism.
        /// </summary>
        /// <returns></returns>
        /// To avoid any issue while concatenating the primary initial joint positions with secondaries, 
        /// the method creates a new instance of those after ensuring order in declared active joints. Indeed, 
        /// a new gear could be introduced with a joint index below that of the last joint from the primary, 
        /// while in the list of joint positions, this gear position should be before any secondary listed first. 
        private JointPositions GetInitialJointPositions()
        {
            var solutions = new List<double>();

            solutions.AddRange(this.PrimarySolverSettings.InitialJointPositions.Values.ToList());
            foreach (var secSettings in this.SecondariesSolverSettings)
            {
                solutions.AddRange(secSettings.InitialJointPositions.Values.ToList());
            }

            // Values are laid out primary first, then each secondary in list order, and nested
            // composites apply the same order. For example, a primary with 6 values and
            // secondaries with 1 and 2 give 9 values in that order. Decompose walks the tree in
            // the same order.
            return new JointPositions(KinematicGraph.ActiveJoints, solutions.ToArray(), true);
        }

        /// <summary>
        /// Assigns the given programmed target to appropriate inverse solver settings.
        /// </summary>
        /// <param name="mechanismIdentifier">The mechanism identifier for this solver settings</param>
        /// <param name="currentJointPositions">The current joint positions.</param>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        /// This method assigns a programmed target as opposed to an inline target.
        public override bool AssignProgrammedTarget(Identifier mechanismIdentifier, JointPositions currentJointPositions, Target target)
        {
            // The first match wins and the primary has priority. A null child is skipped, and `==
            // true` treats a null result as not assigned. Both AssignTarget overloads follow the
            // same rule.
            if (PrimarySolverSettings?.AssignProgrammedTarget(mechanismIdentifier, currentJointPositions, target) == true)
            {
                return true;
            }

            foreach (var kg in SecondariesSolverSettings)
            {

                if (kg?.AssignProgrammedTarget(mechanismIdentifier, currentJointPositions, target) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Assigns the given solved target to appropriate inverse solver settings.
        /// </summary>
        /// <param name="mechanismIdentifier">The mechanism identifier for this solver settings</param>
        /// <param name="initialJointPositions">The initial joint positions.</param>
        /// <param name="solvedJointPositions">The solved joint positions.</param>
        /// <returns></returns>
        public override bool AssignTarget(Identifier mechanismIdentifier, JointPositions initialJointPositions, JointPositions solvedJointPositions)
        {
            if (PrimarySolverSettings?.AssignTarget(mechanismIdentifier, initialJointPositions, solvedJointPositions) == true)
            {
                return true;
            }

            foreach (var kg in SecondariesSolverSettings)
            {

                if (kg?.AssignTarget(mechanismIdentifier, initialJointPositions, solvedJointPositions) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Assigns the given target to appropriate inverse solver settings.
        /// </summary>
        /// <param name="mechanismIdentifier">The mechanism identifier for this solver settings</param>
        /// <param name="initialJointPositions">The initial joint positions.</param>
        /// <param name="target">The target.</param>
        /// <param name="referencedTargetHost">The host of a movable reference mechanism, if the target references one.</param>
        /// <returns>
        ///   <c>true</c> if the target was assigned to the appropriate inverse solver settings; otherwise, <c>false</c>.
        /// </returns>
        public override bool AssignTarget(Identifier mechanismIdentifier, JointPositions initialJointPositions, IEligibleForFkReturn target, Reference referencedTargetHost = null)
        {
            // The movable-reference test is done once, against this composite's graph. The result
            // is passed down so nested settings do not re-evaluate it against their own subgraph.
            var isReferenceOnMechanism = KinematicGraph.IsReferenceMovable(referencedTargetHost);
            return AssignTarget(mechanismIdentifier, initialJointPositions, target, referencedTargetHost, isReferenceOnMechanism);
        }

        internal override bool AssignTarget(Identifier mechanismIdentifier, JointPositions initialJointPositions, IEligibleForFkReturn target, Reference referencedTargetHost, bool isReferenceOnMechanism)
        {
            if (PrimarySolverSettings?.AssignTarget(mechanismIdentifier, initialJointPositions, target, referencedTargetHost, isReferenceOnMechanism) == true)
            {
                return true;
            }

            foreach (var kg in SecondariesSolverSettings)
            {

                if (kg?.AssignTarget(mechanismIdentifier, initialJointPositions, target, referencedTargetHost, isReferenceOnMechanism) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Validates solved target.
        /// </summary>
        /// <param name="mechanicalGroupKinematicGraph">The kinematic graph of the mechanism or any of the mechanical groups of a composite mechanism.</param>
        private void ValidateSolvedTargets(KinematicGraph mechanicalGroupKinematicGraph)
        {
            ValidateSolvedTarget(mechanicalGroupKinematicGraph);
        }

        /// <summary>
        /// Validates solved target.
        /// </summary>
        /// <param name="mechanicalGroupKinematicGraph">The kinematic graph of the mechanism or any of the mechanical groups of a composite mechanism.</param>
        internal override void ValidateSolvedTarget(KinematicGraph mechanicalGroupKinematicGraph)
        {
            PrimarySolverSettings.ValidateSolvedTarget(mechanicalGroupKinematicGraph);

            foreach (var kg in SecondariesSolverSettings)
            {
                kg.ValidateSolvedTarget(mechanicalGroupKinematicGraph);
            }
        }

        /// <summary>
        /// Rebinds each child's graph to the instance in this graph's MechanicalGroups that has the
        /// same identity. If no group matches, FirstOrDefault leaves the child's graph null. The
        /// recursive call then returns at the null check, so nothing below it is rebound.
        /// </summary>
        private void AffectSolverSettings(KinematicGraph kinematicGraph)
        {
            // If any of these is null, nothing is rebound and the children keep the graphs they
            // were cloned with.
            if (kinematicGraph == null || PrimarySolverSettings == null || SecondariesSolverSettings == null)
            {
                return;
            }

            KinematicGraph = kinematicGraph;

            PrimarySolverSettings.KinematicGraph = KinematicGraph.MechanicalGroups.FirstOrDefault(mG =>
                mG.Identity.Equals(PrimarySolverSettings.KinematicGraph.Identity));

            if (PrimarySolverSettings is CompositeInverseSolverSettings cPrimarySettings)
            {
                // Recursion uses the child's newly bound group graph, so deeper levels match
                // against that group's own MechanicalGroups.
                cPrimarySettings.AffectSolverSettings(PrimarySolverSettings.KinematicGraph);
            }

            
            foreach (var secondarySettingOfSomeMechanismGroup in SecondariesSolverSettings)
            {
                var secondarySettings = secondarySettingOfSomeMechanismGroup;
                secondarySettings.KinematicGraph = KinematicGraph.MechanicalGroups.FirstOrDefault(mG => 
                    mG.Identity.Equals(secondarySettings.KinematicGraph.Identity));

                if (secondarySettings is CompositeInverseSolverSettings cSecondarySettings)
                {
                    cSecondarySettings.AffectSolverSettings(secondarySettings.KinematicGraph);
                }
            }
        }

        /// <summary>
        /// Entry point at the top level: it passes itself as the global settings, so every nested
        /// group resolves against this outermost composite.
        /// </summary>
        public override void ResolveTargets()
        {
            // Groups with RelativeRobot morphology, or those with exactly one secondary whose
            // graph has a stationary tool, resolve the secondaries before the primary; all others
            // resolve the primary first. This test must stay identical to the ones in the internal
            // ResolveTargets overload and in TryGetCoordinatedSettings.
            if (KinematicGraph.GroupMorphology == MechanismGroupMorphology.Horizontal ||
                (SecondariesSolverSettings.Count == 1 && SecondariesSolverSettings[0].KinematicGraph.HasStationaryTool))
            {
                foreach (var sSettings in SecondariesSolverSettings)
                {
                    sSettings.ResolveTargets(this);
                }

                PrimarySolverSettings.ResolveTargets(this);
                return;
            }

            PrimarySolverSettings.ResolveTargets(this);
            foreach (var sSettings in SecondariesSolverSettings)
            {
                sSettings.ResolveTargets(this);
            }
        }

        /// <summary>
        /// Called from an enclosing composite. It forwards the global settings it receives rather
        /// than itself, so nested composites never replace the outermost one.
        /// </summary>
        internal override void ResolveTargets(InverseSolverSettings globalInverseSolverSettings)
        {
            if (KinematicGraph.GroupMorphology == MechanismGroupMorphology.Horizontal ||
                (SecondariesSolverSettings.Count == 1 && SecondariesSolverSettings[0].KinematicGraph.HasStationaryTool))
            {
                foreach (var sSettings in SecondariesSolverSettings)
                {
                    sSettings.ResolveTargets(globalInverseSolverSettings);
                }

                PrimarySolverSettings.ResolveTargets(globalInverseSolverSettings);
                return;
            }

            PrimarySolverSettings.ResolveTargets(globalInverseSolverSettings);
            foreach (var sSettings in SecondariesSolverSettings)
            {
                sSettings.ResolveTargets(globalInverseSolverSettings);
            }
        }
        
        internal override bool TryGetCoordinatedSettings(KinematicGraph kinematicActor, out List<InverseSolverSettings> coordinatedSettings, List<InverseSolverSettings> parentSecondarySettings = null)
        {
            // Stays null whenever the method returns false.
            coordinatedSettings = null;
            
            // The actor is this level's primary. Its coordinated settings are the secondaries, and
            // a RelativeRobot composite secondary is replaced by its own secondaries, one level
            // deep only. For example, secondaries [A, R(B, C)] give [A, B, C].
            if (PrimarySolverSettings.KinematicGraph.Identity.Equals(kinematicActor.Identity)) // Not a group solving
            {
                var groups = new List<InverseSolverSettings>();
                foreach (var setting in SecondariesSolverSettings)
                {
                    var settingAsComposite = setting as CompositeInverseSolverSettings;
                    if (settingAsComposite?.KinematicGraph.GroupMorphology is MechanismGroupMorphology.Horizontal)
                    {
                        groups.AddRange(settingAsComposite.SecondariesSolverSettings);
                    }
                    else
                    {
                        groups.Add(setting);
                    }
                }
                coordinatedSettings = groups;
                return true;
            }

            // This level's secondaries are handed down, so a nested composite whose actor is one
            // of its own secondaries can answer with them.
            if (PrimarySolverSettings.TryGetCoordinatedSettings(kinematicActor, out var primaryCoordinatedSettings, SecondariesSolverSettings) == true)
            {
                coordinatedSettings = primaryCoordinatedSettings;
                return true;
            }

            foreach (var kg in SecondariesSolverSettings)
            {
                // The parent list is only non-null on the primary chain, because the recursive
                // call below omits it. So this branch never fires inside a secondary subtree.
                if (parentSecondarySettings != null && kg.KinematicGraph.Identity.Equals(kinematicActor.Identity))
                {
                    if (KinematicGraph.GroupMorphology == MechanismGroupMorphology.Horizontal ||
                        (SecondariesSolverSettings.Count == 1 && SecondariesSolverSettings[0].KinematicGraph.HasStationaryTool))
                    {
                        coordinatedSettings = parentSecondarySettings;
                        return true;
                    }
                }
                
                if (kg.TryGetCoordinatedSettings(kinematicActor, out var secondaryCoordinatedSettings))
                {
                    coordinatedSettings = secondaryCoordinatedSettings;
                    return true;
                }
            }

            return false;
        }

        internal override InverseSolverSettings GetInverseSolverSettings(KinematicGraph kinematicActor)
        {
            // Depth-first search, primary before secondaries. The first non-null result is
            // returned, or null when no branch owns the actor.
            InverseSolverSettings isSettings = PrimarySolverSettings.GetInverseSolverSettings(kinematicActor);

            if (isSettings != null)
            {
                return isSettings;
            }

            foreach (var kg in SecondariesSolverSettings)
            {
                if ((isSettings = kg.GetInverseSolverSettings(kinematicActor)) == null)
                {
                    continue;
                }

                return isSettings;
            }

            return null;
        }

        /// <summary>
        /// Flattens the tree into its non-composite leaves: primary subtree first, then each
        /// secondary subtree in list order.
        /// </summary>
        internal override List<InverseSolverSettings> Decompose()
        {
            var decomposedSettings = new List<InverseSolverSettings>();

            decomposedSettings.AddRange(PrimarySolverSettings.Decompose());

            foreach (var secondarySettings in SecondariesSolverSettings)
            {
                decomposedSettings.AddRange(secondarySettings.Decompose());
            }

            return decomposedSettings;
        }

        #region Cloneable

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override SettingsBase Clone() => new CompositeInverseSolverSettings(this);

        #endregion

        #region IEquatable

        /// <summary>
        /// A non-composite argument becomes null through the cast and so compares unequal.
        /// </summary>
        public override bool Equals(InverseSolverSettings other) => Equals(other as CompositeInverseSolverSettings);

        public bool Equals(CompositeInverseSolverSettings? other) 
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return
                Equals(KinematicGraph, other.KinematicGraph) &&
                Equals(SolvingStrategy, other.SolvingStrategy) &&
                Equals(PrimarySolverSettings, other.PrimarySolverSettings) &&
                (other.SecondariesSolverSettings == null
                    ? SecondariesSolverSettings == null
                    : SecondariesSolverSettings != null &&
                      SecondariesSolverSettings.ContentEquals<InverseSolverSettings>(other.SecondariesSolverSettings));
        }

        public override bool Equals(object? obj) => Equals(obj as CompositeInverseSolverSettings);

        #endregion
    }
}
