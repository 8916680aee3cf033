/*
 * Merges mechanical groups into one kinematic graph and derives the inverse solver settings for
 * it, and exposes the group's morphology, positioner type, virtual mechanism lists and solving
 * hierarchy as properties that raise change notices. Combine first chains the groups' vertex maps
 * so that a vertex replaced by several groups ends up as one shared object. It then returns a
 * plain graph when there are no settings, or hands off to NestSubMechanisms. NestSubMechanisms
 * recurses through composite settings, placing the primary sub-mechanism first and then one per
 * secondary constraint. For each leaf setting it picks the group whose Identity matches.
 */
using RENDALOR.Alerts;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Kinematics
{
    using SolverManagers;

    public partial class KinematicGraph : Mechanism
    {
        // Backing fields of the virtual mechanism lists below.
        private List<KinematicGraph> _virtualMainChainMechanisms;
        private List<KinematicGraph> _virtualSubMechanisms;
        private List<KinematicGraph> _virtualLoopChainMechanisms;

        /// <summary>
        /// Equal values are ignored, and a real change also notifies IsManipulatorOnTrack because
        /// that getter reads GroupMorphology.
        /// </summary>
        public MechanismGroupMorphology? GroupMorphology
        {
            get => _groupMorphology;
            private set
            {
                if(_groupMorphology == value)
                    return;

                _groupMorphology = value;
                OnPropertyChanged(nameof(GroupMorphology));
                OnPropertyChanged(nameof(IsManipulatorOnTrack));
            }
        }

        /// <summary>
        /// A real change also raises a notice for IsManipulatorOnTrack, before the notice for
        /// PositionerType itself.
        /// </summary>
        public PositionerType PositionerType
        {
            get => _groupPosition;
            private set
            {
                if(_groupPosition == value)
                    return;

                _groupPosition = value;
                OnPropertyChanged(nameof(IsManipulatorOnTrack));
                OnPropertyChanged(nameof(PositionerType));
            }
        }

        public List<KinematicGraph> VirtualMainChainMechanisms
        {
            get => _virtualMainChainMechanisms;
            set
            {
                // List<T> does not override Equals, so this is a reference check: assigning a
                // different list with the same items still notifies.
                if(Equals(_virtualMainChainMechanisms, value))
                    return;

                _virtualMainChainMechanisms = value;
                OnPropertyChanged(nameof(VirtualMainChainMechanisms));
            }
        }

        public List<KinematicGraph> VirtualSubMechanisms
        {
            get => _virtualSubMechanisms;
            set
            {
                if(Equals(_virtualSubMechanisms, value))
                    return;

                _virtualSubMechanisms = value;
                OnPropertyChanged(nameof(VirtualSubMechanisms));
            }
        }

        public List<KinematicGraph> VirtualLoopChainMechanisms
        {
            get => _virtualLoopChainMechanisms;
            set
            {
                if(Equals(_virtualLoopChainMechanisms, value))
                    return;

                _virtualLoopChainMechanisms = value;
                OnPropertyChanged(nameof(VirtualLoopChainMechanisms));
            }
        }

        public MechanismGroupSolvingHierarchy SolvingHierarchy
        {
            get => _hierarchy;
            set
            {
                if(_hierarchy == value)
                    return;

                _hierarchy = value;
                OnPropertyChanged(nameof(SolvingHierarchy));
            }
        }

        protected internal override bool MaintainSessionGraph
        {
            get => _maintainSessionGraph;
            set
            {
                if(_maintainSessionGraph == value)
                    return;

                _maintainSessionGraph = value;
                OnPropertyChanged(nameof(MaintainSessionGraph));
            }
        }


        /// <summary>
        /// Takes the first entry of Connections, so the graph needs at least one connection.
        /// </summary>
        public Connection KinematicGraphFlange => Connections[0];

        public bool IsManipulatorOnTrack
        {
            get
            {
                // Needs exactly two vertically stacked groups with a prismatic first group. For
                // example, a second group of six revolute joints gives true, while a second group
                // with three joints, or with any non-revolute joint, gives false.
                if(MechanicalGroups.Count == 2 && GroupMorphology == MechanismGroupMorphology.Vertical && MechanicalGroups[0].PositionerType == PositionerType.Prismatic && MechanicalGroups[1].ActiveJoints.Count >= 4)
                    return MechanicalGroups[1].ActiveJoints.All(joint => joint.Type == JointType.Revolute);
                else
                    return false;
            }
        }


        public static KinematicGraph Combine(List<KinematicGraph> mechanicalGroups, KinematicSettings kinematicSettings, out InverseSolverSettings solverSettings)
        {
            // With one group, settings are converted against that group, and the result is null
            // when kinematicSettings is null. Composite settings then replace that value through
            // the out parameter of NestSubMechanisms.
            if(mechanicalGroups.Count == 1)
            {
                solverSettings = kinematicSettings?.ToInverseSolverSettings(mechanicalGroups[0]);

                if(kinematicSettings is CompositeKinematicSettings)
                    return NestSubMechanisms(mechanicalGroups, kinematicSettings, out solverSettings);
                else
                    return mechanicalGroups[0];
            }
            else if(kinematicSettings is { } && !(kinematicSettings is CompositeKinematicSettings))
                return NestSubMechanisms(mechanicalGroups, kinematicSettings, out solverSettings);
            else
            {
                // Maps each original vertex to its replacement and gathers the maps of all groups
                // processed so far.
                var vertexMap = new Dictionary<IObjectGraphVertex, IObjectGraphVertex>();

                foreach(var mechanicalGroup in mechanicalGroups)
                {
                    // Skipped for the first group. A later group whose replaced vertex was already
                    // mapped by an earlier group to a different object switches to the earlier
                    // object, so all groups share one instance. The loop walks a copy of the map
                    // taken before any replacement.
                    if(vertexMap.Count > 0)
                        foreach(var oldNew in mechanicalGroup._vertexMap.ToList())
                        {
                            if(vertexMap.TryGetValue(oldNew.Key, out var newObject))
                                if(!ReferenceEquals(oldNew.Value, newObject))
                                    mechanicalGroup.ReplaceVertex(oldNew.Value, newObject);
                        }

                    // Records this group's mappings; a key already present is overwritten by the
                    // later group.
                    foreach(var old_New in mechanicalGroup._vertexMap)
                        vertexMap[old_New.Key] = old_New.Value;
                }

                // Reached only with null or composite settings, after the groups' vertices have
                // been reconciled.
                if(kinematicSettings is { })
                    return NestSubMechanisms(mechanicalGroups, kinematicSettings, out solverSettings);

                // Without settings there are no solver settings, and every group goes into a
                // single new graph.
                solverSettings = null;
                return new KinematicGraph(mechanicalGroups);
            }
        }
        private static KinematicGraph NestSubMechanisms(List<KinematicGraph> mechanicalGroups, KinematicSettings kinematicSettings, out InverseSolverSettings solverSettings)
        {
            // Recursive calls hand down the primary and secondary constraints, so a null one among
            // them also ends here with ArgumentInvalidAlert.
            if(kinematicSettings is null)
                throw new ArgumentInvalidAlert("Kinematic settings must be provided.", nameof(kinematicSettings));

            if(kinematicSettings is CompositeKinematicSettings rootComposite)
            {
                // Capacity covers one primary plus each secondary constraint.
                var subMechanismsList = new List<KinematicGraph>(1 + rootComposite.SecondariesConstraints.Count);
                // The primary may itself be composite, so it recurses. Its solver settings are
                // kept apart from the secondaries' settings, which follow in the same order as
                // their sub-mechanisms.
                var primaryGroup = NestSubMechanisms(mechanicalGroups, rootComposite.PrimaryConstraints, out var primaryInverseSettings);
                subMechanismsList.Add(primaryGroup);

                var subMechanismsInverseSettings = new List<InverseSolverSettings>(rootComposite.SecondariesConstraints.Count);

                foreach(var constraint in rootComposite.SecondariesConstraints)
                {
                    subMechanismsList.Add(NestSubMechanisms(mechanicalGroups, constraint, out var secondaryInverseSettings));
                    subMechanismsInverseSettings.Add(secondaryInverseSettings);
                }

                // The combined graph is built over the nested sub-mechanisms rather than over the
                // raw groups.
                var combined = new KinematicGraph(subMechanismsList);
                solverSettings = new CompositeInverseSolverSettings(combined, rootComposite.SolvingStrategy, primaryInverseSettings, subMechanismsInverseSettings);

                return combined;
            }
            else
            {
                // Leaf case: picks the first group whose Identity equals the setting's
                // MechanismIdentifier. If none matches, targetGroup is null, that null is passed
                // to ToInverseSolverSettings, and it is also returned.
                var targetGroup = mechanicalGroups.FirstOrDefault(mechanicalGroupHasKinematicConstraint);
                solverSettings = kinematicSettings.ToInverseSolverSettings(targetGroup);
                return targetGroup;

                bool mechanicalGroupHasKinematicConstraint(KinematicGraph mechanicalGroup) => Equals(mechanicalGroup.Identity, kinematicSettings.MechanismIdentifier);
            }
        }
    }
}
